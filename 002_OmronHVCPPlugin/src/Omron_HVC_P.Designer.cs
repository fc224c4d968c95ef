namespace OmronHVCP_Plugin
{
    partial class Omron_HVC_P
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Omron_HVC_P));
            this.btnConfig = new System.Windows.Forms.Button();
            this.txtOption = new System.Windows.Forms.TextBox();
            this.ucHelpHover1 = new EZ_Builder.UCForms.UC.UCHelpHover();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnConfig
            // 
            this.btnConfig.Location = new System.Drawing.Point(58, 12);
            this.btnConfig.Name = "btnConfig";
            this.btnConfig.Size = new System.Drawing.Size(75, 23);
            this.btnConfig.TabIndex = 0;
            this.btnConfig.Text = "Configure";
            this.btnConfig.UseVisualStyleBackColor = true;
            this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
            // 
            // txtOption
            // 
            this.txtOption.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.txtOption.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtOption.Enabled = false;
            this.txtOption.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtOption.ForeColor = System.Drawing.SystemColors.Info;
            this.txtOption.Location = new System.Drawing.Point(1, 41);
            this.txtOption.Multiline = true;
            this.txtOption.Name = "txtOption";
            this.txtOption.Size = new System.Drawing.Size(183, 195);
            this.txtOption.TabIndex = 1;
            // 
            // ucHelpHover1
            // 
            this.ucHelpHover1.Location = new System.Drawing.Point(136, 15);
            this.ucHelpHover1.Margin = new System.Windows.Forms.Padding(0);
            this.ucHelpHover1.Name = "ucHelpHover1";
            this.ucHelpHover1.SetHelpText = resources.GetString("ucHelpHover1.SetHelpText");
            this.ucHelpHover1.Size = new System.Drawing.Size(20, 20);
            this.ucHelpHover1.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 26);
            this.label1.TabIndex = 3;
            this.label1.Text = "2nd\r\nCamera";
            // 
            // Omron_HVC_P
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(186, 238);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.ucHelpHover1);
            this.Controls.Add(this.txtOption);
            this.Controls.Add(this.btnConfig);
            this.Name = "Omron_HVC_P";
            this.Text = "Omron_HVC_P2";
            this.Load += new System.EventHandler(this.Omron_HVC_P_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button btnConfig;
        private System.Windows.Forms.TextBox txtOption;
        private EZ_Builder.UCForms.UC.UCHelpHover ucHelpHover1;
        private System.Windows.Forms.Label label1;
    }
}
