using GalneVan.Tools.SysCheckBox;
using GalneVan.Tools.SysComboBox;
using GalneVan.Tools.SysGroupBox;
using GalneVan.Tools.SysLabel;
namespace ExportModule.UserControls
{
    partial class DateStampControl
    {
        #region Private Methods

        private void InitializeComponent()
        {
            this.m_sysGrpDateBates = new SysGroupBox();
            this.stampCheckBox = new SysCheckBox();
            this.m_syslblDateFormat = new SysLabel();
            this.formatComboBox = new SysComboBox();
            this.m_syslblDatePosition = new SysLabel();
            this.positionComboBox = new SysComboBox();
            this.m_sysGrpDateBates.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_sysGrpDateBates
            // 
            this.m_sysGrpDateBates.Controls.Add(this.stampCheckBox);
            this.m_sysGrpDateBates.Controls.Add(this.m_syslblDateFormat);
            this.m_sysGrpDateBates.Controls.Add(this.formatComboBox);
            this.m_sysGrpDateBates.Controls.Add(this.m_syslblDatePosition);
            this.m_sysGrpDateBates.Controls.Add(this.positionComboBox);
            this.m_sysGrpDateBates.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.m_sysGrpDateBates.ForeColor = System.Drawing.Color.MidnightBlue;
            this.m_sysGrpDateBates.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.m_sysGrpDateBates.Location = new System.Drawing.Point(1, 2);
            this.m_sysGrpDateBates.Name = "sysGrpDateBates";
            this.m_sysGrpDateBates.Size = new System.Drawing.Size(622, 67);
            this.m_sysGrpDateBates.TabIndex = 2;
            this.m_sysGrpDateBates.TabStop = false;
            this.m_sysGrpDateBates.Text = "                            ";
            // 
            // stampCheckBox
            // 
            this.stampCheckBox.AutoSize = true;
            this.stampCheckBox.Location = new System.Drawing.Point(12, 0);
            this.stampCheckBox.Name = "sysChkDateStamp";
            this.stampCheckBox.Size = new System.Drawing.Size(15, 14);
            this.stampCheckBox.TabIndex = 11;
            this.stampCheckBox.UseVisualStyleBackColor = true;
            this.stampCheckBox.CheckedChanged += new System.EventHandler(this.m_sysChkDateStamp_CheckedChanged);
            // 
            // m_syslblDateFormat
            // 
            this.m_syslblDateFormat.AutoSize = true;
            this.m_syslblDateFormat.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_syslblDateFormat.Location = new System.Drawing.Point(371, 22);
            this.m_syslblDateFormat.Movable = false;
            this.m_syslblDateFormat.Name = "syslblDateFormat";
            this.m_syslblDateFormat.Size = new System.Drawing.Size(55, 13);
            this.m_syslblDateFormat.TabIndex = 10;
            this.m_syslblDateFormat.Text = "Format   :";
            // 
            // formatComboBox
            // 
            this.formatComboBox.FormattingEnabled = true;
            this.formatComboBox.Location = new System.Drawing.Point(446, 19);
            this.formatComboBox.Name = "sysCmbDateFormat";
            this.formatComboBox.Size = new System.Drawing.Size(159, 21);
            this.formatComboBox.TabIndex = 9;
            // 
            // m_syslblDatePosition
            // 
            this.m_syslblDatePosition.AutoSize = true;
            this.m_syslblDatePosition.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_syslblDatePosition.Location = new System.Drawing.Point(11, 24);
            this.m_syslblDatePosition.Movable = false;
            this.m_syslblDatePosition.Name = "syslblDatePosition";
            this.m_syslblDatePosition.Size = new System.Drawing.Size(79, 13);
            this.m_syslblDatePosition.TabIndex = 8;
            this.m_syslblDatePosition.Text = "Position         :";

            // 
            // positionComboBox
            // 
            this.positionComboBox.FormattingEnabled = true;
            this.positionComboBox.Location = new System.Drawing.Point(97, 19);
            this.positionComboBox.Name = "sysCmbDatePosition";
            this.positionComboBox.Size = new System.Drawing.Size(248, 21);
            this.positionComboBox.TabIndex = 7;
            // 
            // DateStampControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_sysGrpDateBates);
            this.Name = "DateStampControl";
            this.Size = new System.Drawing.Size(626, 73);
            this.m_sysGrpDateBates.ResumeLayout(false);
            this.m_sysGrpDateBates.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #region Variables Declaration

        private System.ComponentModel.IContainer components;
        private SysGroupBox m_sysGrpDateBates;
        private SysLabel m_syslblDateFormat;
        private SysLabel m_syslblDatePosition;
        internal SysComboBox positionComboBox;
        internal SysComboBox formatComboBox;
        internal SysCheckBox stampCheckBox;
        #endregion
    }
}
