using GalneVan.Tools.SysGroupBox;
using GalneVan.Tools.SysPictureBox;
using GalneVan.Tools.SysTextBox;

namespace ExportModule.UserControls
{
    partial class ExchangeExportControl
    {

        #region Private Methods

        private void InitializeComponent()
        {
            this.m_sysGrpBxAdmin = new SysGroupBox();
            this.m_sysPicBxGenerateCSV = new SysPictureBox();
            this.csvPathTextBox = new SysTextBox();
            this.explanationLabel = new System.Windows.Forms.Label();
            this.browseButton = new System.Windows.Forms.Button();
            this.m_linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.m_rdoBtnCsv = new System.Windows.Forms.RadioButton();
            this.mailboxRadio = new System.Windows.Forms.RadioButton();
            this.m_sysGrpBxAdmin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_sysPicBxGenerateCSV)).BeginInit();
            this.SuspendLayout();
            // 
            // m_sysGrpBxAdmin
            // 
            this.m_sysGrpBxAdmin.BackColor = System.Drawing.Color.Transparent;
            this.m_sysGrpBxAdmin.Controls.Add(this.m_sysPicBxGenerateCSV);
            this.m_sysGrpBxAdmin.Controls.Add(this.csvPathTextBox);
            this.m_sysGrpBxAdmin.Controls.Add(this.explanationLabel);
            this.m_sysGrpBxAdmin.Controls.Add(this.browseButton);
            this.m_sysGrpBxAdmin.Controls.Add(this.m_linkLabel1);
            this.m_sysGrpBxAdmin.Controls.Add(this.m_rdoBtnCsv);
            this.m_sysGrpBxAdmin.Controls.Add(this.mailboxRadio);
            this.m_sysGrpBxAdmin.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_sysGrpBxAdmin.ForeColor = System.Drawing.Color.MidnightBlue;
            this.m_sysGrpBxAdmin.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.m_sysGrpBxAdmin.Location = new System.Drawing.Point(3, 3);
            this.m_sysGrpBxAdmin.Name = "sysGrpBxAdmin";
            this.m_sysGrpBxAdmin.Size = new System.Drawing.Size(426, 123);
            this.m_sysGrpBxAdmin.TabIndex = 3;
            this.m_sysGrpBxAdmin.TabStop = false;
            this.m_sysGrpBxAdmin.Text = "Export Option";
            // 
            // m_sysPicBxGenerateCSV
            // 
            this.m_sysPicBxGenerateCSV.Location = new System.Drawing.Point(397, 57);
            this.m_sysPicBxGenerateCSV.Name = "sysGenerateCSVPicBx";
            this.m_sysPicBxGenerateCSV.Size = new System.Drawing.Size(16, 16);
            this.m_sysPicBxGenerateCSV.TabIndex = 8;
            this.m_sysPicBxGenerateCSV.TabStop = false;
            // 
            // csvPathTextBox
            // 
            this.csvPathTextBox.CueText = null;
            this.csvPathTextBox.Enabled = false;
            this.csvPathTextBox.Location = new System.Drawing.Point(12, 88);
            this.csvPathTextBox.Name = "txtExportToExchangeCSVFile";
            this.csvPathTextBox.Size = new System.Drawing.Size(222, 21);
            this.csvPathTextBox.TabIndex = 7;
            this.csvPathTextBox.TextChanged += new System.EventHandler(this.m_txtExportToCSVFile_TextChanged);
            // 
            // explanationLabel
            // 
            this.explanationLabel.AutoSize = true;
            this.explanationLabel.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.explanationLabel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.explanationLabel.Location = new System.Drawing.Point(35, 41);
            this.explanationLabel.Name = "lbl_MailboxExplanation";
            this.explanationLabel.Size = new System.Drawing.Size(272, 13);
            this.explanationLabel.TabIndex = 6;
            this.explanationLabel.Text = "(Enter Mailbox/Office 365 Account name on next page)";
            // 
            // browseButton
            // 
            this.browseButton.Enabled = false;
            this.browseButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.browseButton.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.browseButton.Location = new System.Drawing.Point(295, 84);
            this.browseButton.Name = "btnCsvBrowse";
            this.browseButton.Size = new System.Drawing.Size(114, 23);
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = "Browse";
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new System.EventHandler(this.btn_Browse_Click);
            // 
            // m_linkLabel1
            // 
            this.m_linkLabel1.AutoSize = true;
            this.m_linkLabel1.Enabled = false;
            this.m_linkLabel1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_linkLabel1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.m_linkLabel1.LinkColor = System.Drawing.Color.MidnightBlue;
            this.m_linkLabel1.Location = new System.Drawing.Point(292, 60);
            this.m_linkLabel1.Name = "linkLabel1";
            this.m_linkLabel1.Size = new System.Drawing.Size(99, 13);
            this.m_linkLabel1.TabIndex = 3;
            this.m_linkLabel1.TabStop = true;
            this.m_linkLabel1.Text = "Create Sample CSV";
            this.m_linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // m_rdoBtnCsv
            // 
            this.m_rdoBtnCsv.AutoSize = true;
            this.m_rdoBtnCsv.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_rdoBtnCsv.Location = new System.Drawing.Point(12, 58);
            this.m_rdoBtnCsv.Name = "rdoBtnCsv";
            this.m_rdoBtnCsv.Size = new System.Drawing.Size(304, 17);
            this.m_rdoBtnCsv.TabIndex = 2;
            this.m_rdoBtnCsv.Text = "Provide destination Mailbox/Office 365 Accounts from CSV";
            this.m_rdoBtnCsv.UseVisualStyleBackColor = true;
            this.m_rdoBtnCsv.Click += new System.EventHandler(this.m_rdoBtnCsv_Click);
            // 
            // mailboxRadio
            // 
            this.mailboxRadio.AutoSize = true;
            this.mailboxRadio.Checked = true;
            this.mailboxRadio.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mailboxRadio.Location = new System.Drawing.Point(12, 22);
            this.mailboxRadio.Name = "rdoBtnMailbox";
            this.mailboxRadio.Size = new System.Drawing.Size(147, 17);
            this.mailboxRadio.TabIndex = 0;
            this.mailboxRadio.TabStop = true;
            this.mailboxRadio.Text = "Enter Destination Mailbox";
            this.mailboxRadio.UseVisualStyleBackColor = true;
            this.mailboxRadio.CheckedChanged += new System.EventHandler(this.m_rdoBtnMailbox_CheckedChanged);
            this.mailboxRadio.Click += new System.EventHandler(this.m_rdoBtnCsv_Click);
            // 
            // ExchangeExportControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.m_sysGrpBxAdmin);
            this.Name = "ExchangeExportControl";
            this.Size = new System.Drawing.Size(429, 134);
            this.Validated += new System.EventHandler(this.ExchageExportControl_Validated);
            this.m_sysGrpBxAdmin.ResumeLayout(false);
            this.m_sysGrpBxAdmin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_sysPicBxGenerateCSV)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        #region Variables Declaration

        ExportSettings m_objExportSettings = new ExportSettings(true, null);
        public static Logger.ExceptionLogger m_objLogFile;
        ExportOptionView m_objExportOptionView = null;
        string m_uiClassName = "ExchangeExportControl";
        private System.ComponentModel.IContainer components = null;
        SysGroupBox m_sysGrpBxAdmin;

        internal System.Windows.Forms.RadioButton m_rdoBtnCsv;
        internal System.Windows.Forms.RadioButton mailboxRadio;
        internal System.Windows.Forms.Label explanationLabel;
        internal SysTextBox csvPathTextBox;
        internal System.Windows.Forms.Button browseButton;
        SysPictureBox m_sysPicBxGenerateCSV;
        private System.Windows.Forms.LinkLabel m_linkLabel1;
        #endregion
    }
}
