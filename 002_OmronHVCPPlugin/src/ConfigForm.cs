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
    public partial class ConfigForm : Form
    {
        EZ_Builder.Config.Sub.PluginV1 cf = null;

        public ConfigForm(EZ_Builder.Config.Sub.PluginV1 cf)
        {
            InitializeComponent();
            this.cf = cf;
            // The port list is editable, so a port that is not plugged in yet can be typed.
            cmbComPort.Items.AddRange(SerialPort.GetPortNames());
            cmbComPort.Text = Convert.ToString(cf.STORAGE["ComPort"]);
            cmbBaudRate.SelectedIndex = cmbBaudRate.Items.IndexOf(Convert.ToString(cf.STORAGE["BaudRate"]));
            txtPythonPath.Text = Convert.ToString(cf.STORAGE["PythonPath"]);
        }

        public EZ_Builder.Config.Sub.PluginV1 GetConfig
        {
            get { return cf; }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            Omron_HVC_P.comport = cmbComPort.Text;
            Omron_HVC_P.Comp = cmbComPort.Items.IndexOf(cmbComPort.Text).ToString();
            Omron_HVC_P.baudrate = cmbBaudRate.Text;
            Omron_HVC_P.baud = cmbBaudRate.SelectedIndex.ToString();
            Omron_HVC_P.pythonpath = txtPythonPath.Text;
            cf.STORAGE["ComPort"] = Omron_HVC_P.comport;
            cf.STORAGE["comp"] = Omron_HVC_P.Comp;
            cf.STORAGE["BaudRate"] = Omron_HVC_P.baudrate;
            cf.STORAGE["baud"] = Omron_HVC_P.baud;
            cf.STORAGE["PythonPath"] = Omron_HVC_P.pythonpath;
        }
    }
}
