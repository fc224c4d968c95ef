/*
 * Edits the camera's connection settings in a modal dialog. The constructor copies port, baud
 * rate, Python folder and album folder from the given configuration's STORAGE into the controls,
 * and adds the serial ports the machine reports to the port list. On OK, the click handler copies
 * the controls into static fields of Omron_HVC_P, then writes them back into that same STORAGE
 * together with the list positions of the port and the baud rate.
 */
using EZ_Builder.Config.Sub;
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace OmronHVCP_Plugin
{
    /// <summary>
    /// The settings dialog opened by the Configure button. OK writes the values into the
    /// configuration it was given and into the static fields that the next detection reads;
    /// Cancel changes neither.
    /// </summary>
    public class ConfigForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblComPort;
        private ComboBox cmbComPort;
        private Label lblBaudRate;
        private ComboBox cmbBaudRate;
        private Label lblPythonPath;
        private TextBox txtPythonPath;
        private Label lblAlbumPath;
        private TextBox txtAlbumPath;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// The configuration being edited; OK writes into this same object, and GetConfig returns
        /// it.
        /// </summary>
        PluginV1 cf = null;

        public ConfigForm(PluginV1 cf)
        {
            InitializeComponent();
            this.cf = cf;
            // The port list is editable, so a port that is not plugged in yet can be typed.
            cmbComPort.Items.AddRange(SerialPort.GetPortNames());
            // The STORAGE indexer throws when a key is absent, so the configuration must already
            // hold ComPort, BaudRate, PythonPath and AlbumPath.
            cmbComPort.Text = Convert.ToString(cf.STORAGE["ComPort"]);
            // If the stored rate is not one of the six listed, IndexOf returns -1 and nothing is
            // selected.
            cmbBaudRate.SelectedIndex = cmbBaudRate.Items.IndexOf(Convert.ToString(cf.STORAGE["BaudRate"]));
            txtPythonPath.Text = Convert.ToString(cf.STORAGE["PythonPath"]);
            txtAlbumPath.Text = Convert.ToString(cf.STORAGE["AlbumPath"]);
        }

        public PluginV1 GetConfig
        {
            get { return cf; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Omron_HVC_P.comport = cmbComPort.Text;
            // A port that is typed but not in the list gives -1, so a typed COM9 that the machine
            // does not report stores "-1".
            Omron_HVC_P.Comp = cmbComPort.Items.IndexOf(cmbComPort.Text).ToString();
            Omron_HVC_P.baudrate = cmbBaudRate.Text;
            // This is the position in the fixed rate list, so "115200" gives "2".
            Omron_HVC_P.baud = cmbBaudRate.SelectedIndex.ToString();
            Omron_HVC_P.pythonpath = txtPythonPath.Text;
            Omron_HVC_P.albumpath = txtAlbumPath.Text;
            cf.STORAGE["ComPort"] = Omron_HVC_P.comport;
            cf.STORAGE["comp"] = Omron_HVC_P.Comp;
            cf.STORAGE["BaudRate"] = Omron_HVC_P.baudrate;
            cf.STORAGE["baud"] = Omron_HVC_P.baud;
            cf.STORAGE["PythonPath"] = Omron_HVC_P.pythonpath;
            cf.STORAGE["AlbumPath"] = Omron_HVC_P.albumpath;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblComPort = new System.Windows.Forms.Label();
            this.cmbComPort = new System.Windows.Forms.ComboBox();
            this.lblBaudRate = new System.Windows.Forms.Label();
            this.cmbBaudRate = new System.Windows.Forms.ComboBox();
            this.lblPythonPath = new System.Windows.Forms.Label();
            this.txtPythonPath = new System.Windows.Forms.TextBox();
            this.lblAlbumPath = new System.Windows.Forms.Label();
            this.txtAlbumPath = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblComPort
            // 
            this.lblComPort.AutoSize = true;
            this.lblComPort.Location = new System.Drawing.Point(12, 15);
            this.lblComPort.Name = "lblComPort";
            this.lblComPort.Text = "COM Port";
            // 
            // cmbComPort
            // 
            this.cmbComPort.Location = new System.Drawing.Point(100, 12);
            this.cmbComPort.Name = "cmbComPort";
            this.cmbComPort.Size = new System.Drawing.Size(260, 21);
            this.cmbComPort.TabIndex = 0;
            // 
            // lblBaudRate
            // 
            this.lblBaudRate.AutoSize = true;
            this.lblBaudRate.Location = new System.Drawing.Point(12, 42);
            this.lblBaudRate.Name = "lblBaudRate";
            this.lblBaudRate.Text = "Baud Rate";
            // 
            // cmbBaudRate
            // 
            this.cmbBaudRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbBaudRate.Items.AddRange(new object[] {
            "9600",
            "38400",
            "115200",
            "230400",
            "460800",
            "921600"});
            this.cmbBaudRate.Location = new System.Drawing.Point(100, 39);
            this.cmbBaudRate.Name = "cmbBaudRate";
            this.cmbBaudRate.Size = new System.Drawing.Size(260, 21);
            this.cmbBaudRate.TabIndex = 1;
            // 
            // lblPythonPath
            // 
            this.lblPythonPath.AutoSize = true;
            this.lblPythonPath.Location = new System.Drawing.Point(12, 69);
            this.lblPythonPath.Name = "lblPythonPath";
            this.lblPythonPath.Text = "Python Path";
            // 
            // txtPythonPath
            // 
            this.txtPythonPath.Location = new System.Drawing.Point(100, 66);
            this.txtPythonPath.Name = "txtPythonPath";
            this.txtPythonPath.Size = new System.Drawing.Size(260, 20);
            this.txtPythonPath.TabIndex = 2;
            // 
            // lblAlbumPath
            // 
            this.lblAlbumPath.AutoSize = true;
            this.lblAlbumPath.Location = new System.Drawing.Point(12, 95);
            this.lblAlbumPath.Name = "lblAlbumPath";
            this.lblAlbumPath.Text = "Album Path";
            // 
            // txtAlbumPath
            // 
            this.txtAlbumPath.Location = new System.Drawing.Point(100, 92);
            this.txtAlbumPath.Name = "txtAlbumPath";
            this.txtAlbumPath.Size = new System.Drawing.Size(260, 20);
            this.txtAlbumPath.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(204, 124);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(285, 124);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ConfigForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(372, 159);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtAlbumPath);
            this.Controls.Add(this.lblAlbumPath);
            this.Controls.Add(this.txtPythonPath);
            this.Controls.Add(this.lblPythonPath);
            this.Controls.Add(this.cmbBaudRate);
            this.Controls.Add(this.lblBaudRate);
            this.Controls.Add(this.cmbComPort);
            this.Controls.Add(this.lblComPort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Omron HVC-P Settings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
