namespace ExportModule.UserControls
{
    partial class SplitControl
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
            this.sysPnlSplitPST = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGrpBxSplitPST = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLblSplitPST = new GalneVan.Tools.SysLabel.SysLabel();
            this.SplitTypeCombo = new System.Windows.Forms.ComboBox();
            this.SplitLimitInput = new System.Windows.Forms.NumericUpDown();
            this.sysChkPST_Split = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysPnlSplitPST.SuspendLayout();
            this.sysGrpBxSplitPST.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitLimitInput)).BeginInit();
            this.SuspendLayout();
            // 
            // sysPnlSplitPST
            // 
            this.sysPnlSplitPST.BackColor = System.Drawing.Color.Transparent;
            this.sysPnlSplitPST.Controls.Add(this.sysGrpBxSplitPST);
            this.sysPnlSplitPST.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlSplitPST.DoubleBuffer = false;
            this.sysPnlSplitPST.IsCurledEdge = false;
            this.sysPnlSplitPST.Location = new System.Drawing.Point(0, 0);
            this.sysPnlSplitPST.Movable = false;
            this.sysPnlSplitPST.Name = "sysPnlSplitPST";
            this.sysPnlSplitPST.PanelBorderColor = GalneVan.Tools.SysPanel.SysPanel.MyEnum.FrameColor1;
            this.sysPnlSplitPST.Size = new System.Drawing.Size(637, 122);
            this.sysPnlSplitPST.TabIndex = 0;
            // 
            // sysGrpBxSplitPST
            // 
            this.sysGrpBxSplitPST.BackColor = System.Drawing.Color.Transparent;
            this.sysGrpBxSplitPST.Controls.Add(this.sysLblSplitPST);
            this.sysGrpBxSplitPST.Controls.Add(this.SplitTypeCombo);
            this.sysGrpBxSplitPST.Controls.Add(this.SplitLimitInput);
            this.sysGrpBxSplitPST.Controls.Add(this.sysChkPST_Split);
            this.sysGrpBxSplitPST.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpBxSplitPST.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpBxSplitPST.Location = new System.Drawing.Point(0, 0);
            this.sysGrpBxSplitPST.Name = "sysGrpBxSplitPST";
            this.sysGrpBxSplitPST.Size = new System.Drawing.Size(637, 122);
            this.sysGrpBxSplitPST.TabIndex = 0;
            this.sysGrpBxSplitPST.TabStop = false;
            this.sysGrpBxSplitPST.Text = "                                    ";
            // 
            // sysLblSplitPST
            // 
            this.sysLblSplitPST.AutoSize = true;
            this.sysLblSplitPST.Location = new System.Drawing.Point(53, 49);
            this.sysLblSplitPST.Movable = false;
            this.sysLblSplitPST.Name = "sysLblSplitPST";
            this.sysLblSplitPST.Size = new System.Drawing.Size(82, 13);
            this.sysLblSplitPST.TabIndex = 17;
            this.sysLblSplitPST.Text = "Split PST After :";
            // 
            // cmbSplitType
            // 
            this.SplitTypeCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SplitTypeCombo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.SplitTypeCombo.FormattingEnabled = true;
            this.SplitTypeCombo.Items.AddRange(new object[] {
            "MB",
            "GB"});
            this.SplitTypeCombo.Location = new System.Drawing.Point(378, 46);
            this.SplitTypeCombo.Name = "cmbSplitType";
            this.SplitTypeCombo.Size = new System.Drawing.Size(82, 21);
            this.SplitTypeCombo.TabIndex = 2;
            this.SplitTypeCombo.SelectedIndexChanged += new System.EventHandler(this.CmbSplitType_SelectedIndexChanged);
            // 
            // numericUpDownSplitLimit
            // 
            this.SplitLimitInput.Location = new System.Drawing.Point(193, 47);
            this.SplitLimitInput.Margin = new System.Windows.Forms.Padding(0);
            this.SplitLimitInput.Maximum = new decimal(new int[] {
            46080,
            0,
            0,
            0});
            this.SplitLimitInput.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SplitLimitInput.Name = "numericUpDownSplitLimit";
            this.SplitLimitInput.Size = new System.Drawing.Size(100, 20);
            this.SplitLimitInput.TabIndex = 15;
            this.SplitLimitInput.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SplitLimitInput.ValueChanged += new System.EventHandler(this.NumericUpDownSplitLimit_ValueChanged);
            this.SplitLimitInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.NumericUpDownSplitLimit_KeyDown);
            this.SplitLimitInput.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NumericUpDownSplitLimit_KeyPress);
            this.SplitLimitInput.Validated += new System.EventHandler(this.NumericUpDownSplitLimit_Validated);
            // 
            // sysChkPST_Split
            // 
            this.sysChkPST_Split.AutoSize = true;
            this.sysChkPST_Split.Location = new System.Drawing.Point(13, 1);
            this.sysChkPST_Split.Name = "sysChkPST_Split";
            this.sysChkPST_Split.Size = new System.Drawing.Size(15, 14);
            this.sysChkPST_Split.TabIndex = 0;
            this.sysChkPST_Split.UseVisualStyleBackColor = true;
            this.sysChkPST_Split.CheckedChanged += new System.EventHandler(this.SysChkPST_Split_CheckedChanged);
            // 
            // SplitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.sysPnlSplitPST);
            this.Name = "SplitControl";
            this.Size = new System.Drawing.Size(637, 122);
            this.sysPnlSplitPST.ResumeLayout(false);
            this.sysGrpBxSplitPST.ResumeLayout(false);
            this.sysGrpBxSplitPST.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SplitLimitInput)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private GalneVan.Tools.SysPanel.SysPanel sysPnlSplitPST;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpBxSplitPST;
        public GalneVan.Tools.SysCheckBox.SysCheckBox sysChkPST_Split;
        private GalneVan.Tools.SysLabel.SysLabel sysLblSplitPST;
        internal System.Windows.Forms.ComboBox SplitTypeCombo;
        internal System.Windows.Forms.NumericUpDown SplitLimitInput;

        
    }
}
