namespace ExportModule.UserControls
{
    partial class Office365ExportControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysMainPanel = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTableLayoutPanel1 = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysGrpO365Impersonation = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysTextBox2 = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysTextBox1 = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysLabel2 = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLabel1 = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysChkUseImpersonation = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysMainPanel.SuspendLayout();
            this.sysTableLayoutPanel1.SuspendLayout();
            this.sysGrpO365Impersonation.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysMainPanel
            // 
            this.sysMainPanel.BackColor = System.Drawing.Color.White;
            this.sysMainPanel.Controls.Add(this.sysTableLayoutPanel1);
            this.sysMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysMainPanel.DoubleBuffer = false;
            this.sysMainPanel.IsCurledEdge = false;
            this.sysMainPanel.Location = new System.Drawing.Point(0, 0);
            this.sysMainPanel.Margin = new System.Windows.Forms.Padding(0);
            this.sysMainPanel.Movable = false;
            this.sysMainPanel.Name = "sysMainPanel";
            this.sysMainPanel.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysMainPanel.Size = new System.Drawing.Size(642, 406);
            this.sysMainPanel.TabIndex = 0;
            // 
            // sysTableLayoutPanel1
            // 
            this.sysTableLayoutPanel1.ColumnCount = 1;
            this.sysTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel1.Controls.Add(this.sysGrpO365Impersonation, 0, 0);
            this.sysTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysTableLayoutPanel1.Name = "sysTableLayoutPanel1";
            this.sysTableLayoutPanel1.RowCount = 2;
            this.sysTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.sysTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75F));
            this.sysTableLayoutPanel1.Size = new System.Drawing.Size(642, 406);
            this.sysTableLayoutPanel1.TabIndex = 0;
            // 
            // sysGrpO365Impersonation
            // 
            this.sysGrpO365Impersonation.Controls.Add(this.sysTextBox2);
            this.sysGrpO365Impersonation.Controls.Add(this.sysTextBox1);
            this.sysGrpO365Impersonation.Controls.Add(this.sysLabel2);
            this.sysGrpO365Impersonation.Controls.Add(this.sysLabel1);
            this.sysGrpO365Impersonation.Controls.Add(this.sysChkUseImpersonation);
            this.sysGrpO365Impersonation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpO365Impersonation.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpO365Impersonation.Location = new System.Drawing.Point(3, 3);
            this.sysGrpO365Impersonation.Name = "sysGrpO365Impersonation";
            this.sysGrpO365Impersonation.Size = new System.Drawing.Size(636, 95);
            this.sysGrpO365Impersonation.TabIndex = 0;
            this.sysGrpO365Impersonation.TabStop = false;
            this.sysGrpO365Impersonation.Text = "                                   ";
            // 
            // sysTextBox2
            // 
            this.sysTextBox2.CueText = null;
            this.sysTextBox2.UseSystemPasswordChar = true;
            this.sysTextBox2.Location = new System.Drawing.Point(177, 61);
            this.sysTextBox2.Name = "sysTextBox2";
            this.sysTextBox2.Size = new System.Drawing.Size(278, 20);
            this.sysTextBox2.TabIndex = 4;
            // 
            // sysTextBox1
            // 
            this.sysTextBox1.CueText = null;
            this.sysTextBox1.Location = new System.Drawing.Point(177, 28);
            this.sysTextBox1.Name = "sysTextBox1";
            this.sysTextBox1.Size = new System.Drawing.Size(278, 20);
            this.sysTextBox1.TabIndex = 3;
            // 
            // sysLabel2
            // 
            this.sysLabel2.AutoSize = true;
            this.sysLabel2.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel2.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLabel2.Location = new System.Drawing.Point(55, 64);
            this.sysLabel2.Movable = false;
            this.sysLabel2.Name = "sysLabel2";
            this.sysLabel2.Size = new System.Drawing.Size(98, 13);
            this.sysLabel2.TabIndex = 2;
            this.sysLabel2.Text = "Admin Password :";
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLabel1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLabel1.Location = new System.Drawing.Point(75, 31);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(78, 13);
            this.sysLabel1.TabIndex = 1;
            this.sysLabel1.Text = "Admin Name :";
            // 
            // sysChkUseImpersonation
            // 
            this.sysChkUseImpersonation.AutoSize = true;
            this.sysChkUseImpersonation.Enabled = false;
            this.sysChkUseImpersonation.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkUseImpersonation.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkUseImpersonation.Location = new System.Drawing.Point(12, 0);
            this.sysChkUseImpersonation.Name = "sysChkUseImpersonation";
            this.sysChkUseImpersonation.Size = new System.Drawing.Size(128, 17);
            this.sysChkUseImpersonation.TabIndex = 0;
            this.sysChkUseImpersonation.Text = "User Impersonation";
            this.sysChkUseImpersonation.UseVisualStyleBackColor = true;
            // 
            // Office365ExportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysMainPanel);
            this.Name = "Office365ExportControl";
            this.Size = new System.Drawing.Size(642, 406);
            this.sysMainPanel.ResumeLayout(false);
            this.sysTableLayoutPanel1.ResumeLayout(false);
            this.sysGrpO365Impersonation.ResumeLayout(false);
            this.sysGrpO365Impersonation.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private GalneVan.Tools.SysPanel.SysPanel sysMainPanel;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanel1;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpO365Impersonation;
        private GalneVan.Tools.SysLabel.SysLabel sysLabel1;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkUseImpersonation;
        private GalneVan.Tools.SysLabel.SysLabel sysLabel2;
        private GalneVan.Tools.SysTextBox.SysTextBox sysTextBox2;
        private GalneVan.Tools.SysTextBox.SysTextBox sysTextBox1;
    }
}
