namespace ExportModule.UserControls
{
    partial class PaperPreference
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
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.grbMargine = new System.Windows.Forms.GroupBox();
            this.grbPageFormat = new System.Windows.Forms.GroupBox();
            this.LandscapeRadio = new System.Windows.Forms.RadioButton();
            this.PortraitRadio = new System.Windows.Forms.RadioButton();
            this.grbPageSize = new System.Windows.Forms.GroupBox();
            this.cmBoxPageSize = new System.Windows.Forms.ComboBox();
            this.sysPanel1.SuspendLayout();
            this.grbMargine.SuspendLayout();
            this.grbPageFormat.SuspendLayout();
            this.grbPageSize.SuspendLayout();
            this.SuspendLayout();
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.grbMargine);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.FrameColor1;
            this.sysPanel1.Size = new System.Drawing.Size(629, 103);
            this.sysPanel1.TabIndex = 0;
            // 
            // grbMargine
            // 
            this.grbMargine.Controls.Add(this.grbPageFormat);
            this.grbMargine.Controls.Add(this.grbPageSize);
            this.grbMargine.Dock = System.Windows.Forms.DockStyle.Top;
            this.grbMargine.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbMargine.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grbMargine.Location = new System.Drawing.Point(0, 0);
            this.grbMargine.Margin = new System.Windows.Forms.Padding(0);
            this.grbMargine.Name = "grbMargine";
            this.grbMargine.Size = new System.Drawing.Size(629, 103);
            this.grbMargine.TabIndex = 4;
            this.grbMargine.TabStop = false;
            this.grbMargine.Text = "Paper Layout";
            // 
            // grbPageFormat
            // 
            this.grbPageFormat.Controls.Add(this.LandscapeRadio);
            this.grbPageFormat.Controls.Add(this.PortraitRadio);
            this.grbPageFormat.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbPageFormat.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grbPageFormat.Location = new System.Drawing.Point(24, 16);
            this.grbPageFormat.Name = "grbPageFormat";
            this.grbPageFormat.Size = new System.Drawing.Size(275, 73);
            this.grbPageFormat.TabIndex = 10;
            this.grbPageFormat.TabStop = false;
            this.grbPageFormat.Text = "Paper Orientation";
            // 
            // rdbLandscape
            // 
            this.LandscapeRadio.AutoSize = true;
            this.LandscapeRadio.Checked = true;
            this.LandscapeRadio.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.LandscapeRadio.ForeColor = System.Drawing.Color.MidnightBlue;
            this.LandscapeRadio.Location = new System.Drawing.Point(40, 20);
            this.LandscapeRadio.Name = "rdbLandscape";
            this.LandscapeRadio.Size = new System.Drawing.Size(79, 17);
            this.LandscapeRadio.TabIndex = 1;
            this.LandscapeRadio.TabStop = true;
            this.LandscapeRadio.Text = "Landscape";
            this.LandscapeRadio.UseVisualStyleBackColor = true;
            // 
            // rdbPortrait
            // 
            this.PortraitRadio.AutoSize = true;
            this.PortraitRadio.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.PortraitRadio.ForeColor = System.Drawing.Color.MidnightBlue;
            this.PortraitRadio.Location = new System.Drawing.Point(40, 43);
            this.PortraitRadio.Name = "rdbPortrait";
            this.PortraitRadio.Size = new System.Drawing.Size(63, 17);
            this.PortraitRadio.TabIndex = 0;
            this.PortraitRadio.Text = "Portrait";
            this.PortraitRadio.UseVisualStyleBackColor = true;
            // 
            // grbPageSize
            // 
            this.grbPageSize.Controls.Add(this.cmBoxPageSize);
            this.grbPageSize.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.grbPageSize.ForeColor = System.Drawing.Color.MidnightBlue;
            this.grbPageSize.Location = new System.Drawing.Point(311, 16);
            this.grbPageSize.Name = "grbPageSize";
            this.grbPageSize.Size = new System.Drawing.Size(295, 73);
            this.grbPageSize.TabIndex = 11;
            this.grbPageSize.TabStop = false;
            this.grbPageSize.Text = "Page Size";
            // 
            // cmBoxPageSize
            // 
            this.cmBoxPageSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmBoxPageSize.FormattingEnabled = true;
            this.cmBoxPageSize.Location = new System.Drawing.Point(55, 29);
            this.cmBoxPageSize.Name = "cmBoxPageSize";
            this.cmBoxPageSize.Size = new System.Drawing.Size(202, 21);
            this.cmBoxPageSize.TabIndex = 0;
            // 
            // PaperPreference
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysPanel1);
            this.Name = "PaperPreference";
            this.Size = new System.Drawing.Size(629, 103);
            this.sysPanel1.ResumeLayout(false);
            this.grbMargine.ResumeLayout(false);
            this.grbPageFormat.ResumeLayout(false);
            this.grbPageFormat.PerformLayout();
            this.grbPageSize.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private System.Windows.Forms.GroupBox grbMargine;
        private System.Windows.Forms.GroupBox grbPageFormat;
        internal System.Windows.Forms.RadioButton LandscapeRadio;
        internal System.Windows.Forms.RadioButton PortraitRadio;
        private System.Windows.Forms.GroupBox grbPageSize;
        internal System.Windows.Forms.ComboBox cmBoxPageSize;

        
    }
}
