namespace ExportModule.UserControls
{
    partial class LiveExchange
    {
        private System.ComponentModel.IContainer components = null;
        private GalneVan.Tools.SysPanel.SysPanel ExchangePanel;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel LiveExchangeLayout;
        private GalneVan.Tools.SysPanel.SysPanel AdminPanel;
        private GalneVan.Tools.SysGroupBox.SysGroupBox AdminGroup;
        private GalneVan.Tools.SysLabel.SysLabel ServerVersionLabel;
        private GalneVan.Tools.SysLabel.SysLabel AdminNameLabel;
        private GalneVan.Tools.SysLabel.SysLabel AdminPassLabel;
        internal System.Windows.Forms.ComboBox ExchangeVersionBox;
        internal GalneVan.Tools.SysTextBox.SysTextBox AdminNameBox;
        internal GalneVan.Tools.SysTextBox.SysTextBox AdminPassBox;
        internal GalneVan.Tools.SysLabel.SysLabel ServerVersionError;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox UseAdminCredentialCheck;
        private GalneVan.Tools.SysPanel.SysPanel IpAddressPanel;
        private GalneVan.Tools.SysGroupBox.SysGroupBox IpAddressGroup;
        private GalneVan.Tools.SysLabel.SysLabel InvalidIpLabel;
        private GalneVan.Tools.SysLabel.SysLabel ServerIpLabel;
        private GalneVan.Tools.SysLabel.SysLabel ActDirIpLabel;
        internal GalneVan.Tools.SysCheckBox.SysCheckBox SameAsAboveCheck;
        internal GalneVan.Tools.SysTextBox.SysTextBox ServerIpBox;
        internal GalneVan.Tools.SysTextBox.SysTextBox ActDirIpBox;
        private GalneVan.Tools.SysCheckBox.SysCheckBox SubdomainCheck;
        private System.Windows.Forms.Label ServerIpMandatoryMark;
        private System.Windows.Forms.Label ActDirIpMandatoryMark;
        private GalneVan.Tools.SysPictureBox.SysPictureBox ActDirIpPicture;
        private GalneVan.Tools.SysPictureBox.SysPictureBox ServerIpPicture;
        internal GalneVan.Tools.SysLabel.SysLabel ImpersonationNoteLabel;
        private System.Windows.Forms.LinkLabel HelpLink;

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
            this.ExchangePanel = new GalneVan.Tools.SysPanel.SysPanel();
            this.LiveExchangeLayout = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.AdminPanel = new GalneVan.Tools.SysPanel.SysPanel();
            this.AdminGroup = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.UseAdminCredentialCheck = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.ServerVersionError = new GalneVan.Tools.SysLabel.SysLabel();
            this.ServerVersionLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.AdminNameLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.AdminPassLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.ExchangeVersionBox = new System.Windows.Forms.ComboBox();
            this.AdminNameBox = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.AdminPassBox = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.IpAddressPanel = new GalneVan.Tools.SysPanel.SysPanel();
            this.IpAddressGroup = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.ActDirIpPicture = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.ServerIpPicture = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.ActDirIpMandatoryMark = new System.Windows.Forms.Label();
            this.ServerIpMandatoryMark = new System.Windows.Forms.Label();
            this.SubdomainCheck = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.InvalidIpLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.ServerIpLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.ActDirIpLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.SameAsAboveCheck = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.ServerIpBox = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.ActDirIpBox = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.ImpersonationNoteLabel = new GalneVan.Tools.SysLabel.SysLabel();
            this.HelpLink = new System.Windows.Forms.LinkLabel();
            this.ExchangePanel.SuspendLayout();
            this.LiveExchangeLayout.SuspendLayout();
            this.AdminPanel.SuspendLayout();
            this.AdminGroup.SuspendLayout();
            this.IpAddressPanel.SuspendLayout();
            this.IpAddressGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActDirIpPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServerIpPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // ExchangePanel
            // 
            this.ExchangePanel.BackColor = System.Drawing.Color.Transparent;
            this.ExchangePanel.Controls.Add(this.LiveExchangeLayout);
            this.ExchangePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ExchangePanel.DoubleBuffer = false;
            this.ExchangePanel.IsCurledEdge = false;
            this.ExchangePanel.Location = new System.Drawing.Point(0, 0);
            this.ExchangePanel.Movable = false;
            this.ExchangePanel.Name = "sysExchangePanel";
            this.ExchangePanel.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.ExchangePanel.Size = new System.Drawing.Size(726, 244);
            this.ExchangePanel.TabIndex = 0;
            // 
            // LiveExchangeLayout
            // 
            this.LiveExchangeLayout.BackColor = System.Drawing.Color.Transparent;
            this.LiveExchangeLayout.ColumnCount = 1;
            this.LiveExchangeLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.LiveExchangeLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.LiveExchangeLayout.Controls.Add(this.AdminPanel, 0, 0);
            this.LiveExchangeLayout.Controls.Add(this.IpAddressPanel, 0, 1);
            this.LiveExchangeLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LiveExchangeLayout.Location = new System.Drawing.Point(0, 0);
            this.LiveExchangeLayout.Margin = new System.Windows.Forms.Padding(0);
            this.LiveExchangeLayout.Name = "sysTblPnlLiveExchange";
            this.LiveExchangeLayout.RowCount = 2;
            this.LiveExchangeLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LiveExchangeLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.LiveExchangeLayout.Size = new System.Drawing.Size(726, 244);
            this.LiveExchangeLayout.TabIndex = 4;
            // 
            // AdminPanel
            // 
            this.AdminPanel.BackColor = System.Drawing.Color.Transparent;
            this.AdminPanel.Controls.Add(this.AdminGroup);
            this.AdminPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdminPanel.DoubleBuffer = false;
            this.AdminPanel.IsCurledEdge = false;
            this.AdminPanel.Location = new System.Drawing.Point(0, 0);
            this.AdminPanel.Margin = new System.Windows.Forms.Padding(0);
            this.AdminPanel.Movable = false;
            this.AdminPanel.Name = "sysPnlAdmin";
            this.AdminPanel.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.AdminPanel.Size = new System.Drawing.Size(726, 122);
            this.AdminPanel.TabIndex = 0;
            // 
            // AdminGroup
            // 
            this.AdminGroup.BackColor = System.Drawing.Color.White;
            this.AdminGroup.Controls.Add(this.HelpLink);
            this.AdminGroup.Controls.Add(this.ImpersonationNoteLabel);
            this.AdminGroup.Controls.Add(this.UseAdminCredentialCheck);
            this.AdminGroup.Controls.Add(this.ServerVersionError);
            this.AdminGroup.Controls.Add(this.ServerVersionLabel);
            this.AdminGroup.Controls.Add(this.AdminNameLabel);
            this.AdminGroup.Controls.Add(this.AdminPassLabel);
            this.AdminGroup.Controls.Add(this.ExchangeVersionBox);
            this.AdminGroup.Controls.Add(this.AdminNameBox);
            this.AdminGroup.Controls.Add(this.AdminPassBox);
            this.AdminGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdminGroup.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.AdminGroup.ForeColor = System.Drawing.Color.MidnightBlue;
            this.AdminGroup.GroupBoxBorderColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.AdminGroup.Location = new System.Drawing.Point(0, 0);
            this.AdminGroup.Name = "sysGrpBxAdmin";
            this.AdminGroup.Size = new System.Drawing.Size(726, 122);
            this.AdminGroup.TabIndex = 2;
            this.AdminGroup.TabStop = false;
            this.AdminGroup.Text = "        Use Admin Credentials";
            // 
            // UseAdminCredentialCheck
            // 
            this.UseAdminCredentialCheck.AutoSize = true;
            this.UseAdminCredentialCheck.Location = new System.Drawing.Point(14, 1);
            this.UseAdminCredentialCheck.Name = "sysChkUseAdminCredential";
            this.UseAdminCredentialCheck.Size = new System.Drawing.Size(15, 14);
            this.UseAdminCredentialCheck.TabIndex = 28;
            this.UseAdminCredentialCheck.UseVisualStyleBackColor = true;
            this.UseAdminCredentialCheck.CheckedChanged += new System.EventHandler(this.ImpersonateCheck);
            // 
            // ServerVersionError
            // 
            this.ServerVersionError.AutoSize = true;
            this.ServerVersionError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ServerVersionError.ForeColor = System.Drawing.Color.Red;
            this.ServerVersionError.Location = new System.Drawing.Point(351, 95);
            this.ServerVersionError.Movable = false;
            this.ServerVersionError.Name = "syslblErrorServerVersion";
            this.ServerVersionError.Size = new System.Drawing.Size(312, 13);
            this.ServerVersionError.TabIndex = 27;
            this.ServerVersionError.Text = "Make sure the outlook is configured  with Exchange server.";
            this.ServerVersionError.Visible = false;
            // 
            // ServerVersionLabel
            // 
            this.ServerVersionLabel.AutoSize = true;
            this.ServerVersionLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ServerVersionLabel.Location = new System.Drawing.Point(349, 69);
            this.ServerVersionLabel.Movable = false;
            this.ServerVersionLabel.Name = "sysLblServerVersion";
            this.ServerVersionLabel.Size = new System.Drawing.Size(55, 13);
            this.ServerVersionLabel.TabIndex = 26;
            this.ServerVersionLabel.Text = "sysLabel4";
            // 
            // AdminNameLabel
            // 
            this.AdminNameLabel.AutoSize = true;
            this.AdminNameLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AdminNameLabel.Location = new System.Drawing.Point(7, 39);
            this.AdminNameLabel.Movable = false;
            this.AdminNameLabel.Name = "sysLblAdminName";
            this.AdminNameLabel.Size = new System.Drawing.Size(55, 13);
            this.AdminNameLabel.TabIndex = 24;
            this.AdminNameLabel.Text = "sysLabel3";
            // 
            // AdminPassLabel
            // 
            this.AdminPassLabel.AutoSize = true;
            this.AdminPassLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AdminPassLabel.Location = new System.Drawing.Point(7, 68);
            this.AdminPassLabel.Movable = false;
            this.AdminPassLabel.Name = "sysLblAdminPass";
            this.AdminPassLabel.Size = new System.Drawing.Size(55, 13);
            this.AdminPassLabel.TabIndex = 25;
            this.AdminPassLabel.Text = "sysLabel4";
            // 
            // ExchangeVersionBox
            // 
            this.ExchangeVersionBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ExchangeVersionBox.FormattingEnabled = true;
            this.ExchangeVersionBox.Location = new System.Drawing.Point(444, 65);
            this.ExchangeVersionBox.Name = "comBxExchangeVersion";
            this.ExchangeVersionBox.Size = new System.Drawing.Size(141, 21);
            this.ExchangeVersionBox.TabIndex = 3;
            this.ExchangeVersionBox.SelectedIndexChanged += new System.EventHandler(this.ExchangeVersion_SelectedIndexChanged);
            // 
            // AdminNameBox
            // 
            this.AdminNameBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.AdminNameBox.CueText = "administrator@YourDomain.com";
            this.AdminNameBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AdminNameBox.Location = new System.Drawing.Point(109, 36);
            this.AdminNameBox.Name = "sysTxtBxAdminName";
            this.AdminNameBox.Size = new System.Drawing.Size(207, 21);
            this.AdminNameBox.TabIndex = 1;
            // 
            // AdminPassBox
            // 
            this.AdminPassBox.CueText = null;
            this.AdminPassBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AdminPassBox.Location = new System.Drawing.Point(109, 65);
            this.AdminPassBox.Name = "sysTxtBxAdminPass";
            this.AdminPassBox.Size = new System.Drawing.Size(207, 21);
            this.AdminPassBox.TabIndex = 2;
            this.AdminPassBox.UseSystemPasswordChar = true;
            // 
            // IpAddressPanel
            // 
            this.IpAddressPanel.BackColor = System.Drawing.Color.Transparent;
            this.IpAddressPanel.Controls.Add(this.IpAddressGroup);
            this.IpAddressPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IpAddressPanel.DoubleBuffer = false;
            this.IpAddressPanel.IsCurledEdge = false;
            this.IpAddressPanel.Location = new System.Drawing.Point(0, 122);
            this.IpAddressPanel.Margin = new System.Windows.Forms.Padding(0);
            this.IpAddressPanel.Movable = false;
            this.IpAddressPanel.Name = "sysPnlIpAddress";
            this.IpAddressPanel.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.IpAddressPanel.Size = new System.Drawing.Size(726, 122);
            this.IpAddressPanel.TabIndex = 1;
            // 
            // IpAddressGroup
            // 
            this.IpAddressGroup.BackColor = System.Drawing.Color.White;
            this.IpAddressGroup.Controls.Add(this.ActDirIpPicture);
            this.IpAddressGroup.Controls.Add(this.ServerIpPicture);
            this.IpAddressGroup.Controls.Add(this.ActDirIpMandatoryMark);
            this.IpAddressGroup.Controls.Add(this.ServerIpMandatoryMark);
            this.IpAddressGroup.Controls.Add(this.SubdomainCheck);
            this.IpAddressGroup.Controls.Add(this.InvalidIpLabel);
            this.IpAddressGroup.Controls.Add(this.ServerIpLabel);
            this.IpAddressGroup.Controls.Add(this.ActDirIpLabel);
            this.IpAddressGroup.Controls.Add(this.SameAsAboveCheck);
            this.IpAddressGroup.Controls.Add(this.ServerIpBox);
            this.IpAddressGroup.Controls.Add(this.ActDirIpBox);
            this.IpAddressGroup.Dock = System.Windows.Forms.DockStyle.Fill;
            this.IpAddressGroup.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.IpAddressGroup.ForeColor = System.Drawing.Color.MidnightBlue;
            this.IpAddressGroup.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.IpAddressGroup.Location = new System.Drawing.Point(0, 0);
            this.IpAddressGroup.Name = "sysGroupBox1";
            this.IpAddressGroup.Size = new System.Drawing.Size(726, 122);
            this.IpAddressGroup.TabIndex = 0;
            this.IpAddressGroup.TabStop = false;
            this.IpAddressGroup.Text = "IP Address";
            // 
            // ActDirIpPicture
            // 
            this.ActDirIpPicture.Location = new System.Drawing.Point(322, 74);
            this.ActDirIpPicture.Name = "sysADIPPicBx";
            this.ActDirIpPicture.Size = new System.Drawing.Size(20, 21);
            this.ActDirIpPicture.TabIndex = 60;
            this.ActDirIpPicture.TabStop = false;
            // 
            // ServerIpPicture
            // 
            this.ServerIpPicture.Location = new System.Drawing.Point(322, 41);
            this.ServerIpPicture.Name = "sysServerIPPicBx";
            this.ServerIpPicture.Size = new System.Drawing.Size(20, 21);
            this.ServerIpPicture.TabIndex = 59;
            this.ServerIpPicture.TabStop = false;
            // 
            // ActDirIpMandatoryMark
            // 
            this.ActDirIpMandatoryMark.AutoSize = true;
            this.ActDirIpMandatoryMark.ForeColor = System.Drawing.Color.Red;
            this.ActDirIpMandatoryMark.Location = new System.Drawing.Point(109, 18);
            this.ActDirIpMandatoryMark.Name = "Mandatory_2";
            this.ActDirIpMandatoryMark.Size = new System.Drawing.Size(12, 13);
            this.ActDirIpMandatoryMark.TabIndex = 58;
            this.ActDirIpMandatoryMark.Text = "*";
            // 
            // ServerIpMandatoryMark
            // 
            this.ServerIpMandatoryMark.AutoSize = true;
            this.ServerIpMandatoryMark.ForeColor = System.Drawing.Color.Red;
            this.ServerIpMandatoryMark.Location = new System.Drawing.Point(91, 18);
            this.ServerIpMandatoryMark.Name = "Mandatory";
            this.ServerIpMandatoryMark.Size = new System.Drawing.Size(12, 13);
            this.ServerIpMandatoryMark.TabIndex = 57;
            this.ServerIpMandatoryMark.Text = "*";
            // 
            // SubdomainCheck
            // 
            this.SubdomainCheck.AutoSize = true;
            this.SubdomainCheck.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.SubdomainCheck.Location = new System.Drawing.Point(451, 78);
            this.SubdomainCheck.Name = "sysChkSubdomain";
            this.SubdomainCheck.Size = new System.Drawing.Size(162, 17);
            this.SubdomainCheck.TabIndex = 6;
            this.SubdomainCheck.Text = "Search within subdomains";
            this.SubdomainCheck.UseVisualStyleBackColor = true;
            this.SubdomainCheck.CheckedChanged += new System.EventHandler(this.Subdomain_CheckedChanged);
            // 
            // InvalidIpLabel
            // 
            this.InvalidIpLabel.AutoSize = true;
            this.InvalidIpLabel.BackColor = System.Drawing.Color.White;
            this.InvalidIpLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.InvalidIpLabel.ForeColor = System.Drawing.Color.Red;
            this.InvalidIpLabel.Location = new System.Drawing.Point(346, 41);
            this.InvalidIpLabel.Movable = false;
            this.InvalidIpLabel.Name = "sysLblInvalidIP";
            this.InvalidIpLabel.Size = new System.Drawing.Size(53, 13);
            this.InvalidIpLabel.TabIndex = 56;
            this.InvalidIpLabel.Text = "Invalid IP";
            this.InvalidIpLabel.Visible = false;
            // 
            // ServerIpLabel
            // 
            this.ServerIpLabel.AutoSize = true;
            this.ServerIpLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ServerIpLabel.Location = new System.Drawing.Point(14, 41);
            this.ServerIpLabel.Movable = false;
            this.ServerIpLabel.Name = "sysLblServerIP";
            this.ServerIpLabel.Size = new System.Drawing.Size(55, 13);
            this.ServerIpLabel.TabIndex = 54;
            this.ServerIpLabel.Text = "sysLabel1";
            // 
            // ActDirIpLabel
            // 
            this.ActDirIpLabel.AutoSize = true;
            this.ActDirIpLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ActDirIpLabel.Location = new System.Drawing.Point(10, 80);
            this.ActDirIpLabel.Movable = false;
            this.ActDirIpLabel.Name = "sysLblActDirIP";
            this.ActDirIpLabel.Size = new System.Drawing.Size(55, 13);
            this.ActDirIpLabel.TabIndex = 55;
            this.ActDirIpLabel.Text = "sysLabel2";
            // 
            // SameAsAboveCheck
            // 
            this.SameAsAboveCheck.AutoSize = true;
            this.SameAsAboveCheck.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.SameAsAboveCheck.Location = new System.Drawing.Point(349, 78);
            this.SameAsAboveCheck.Name = "sysChkBxSame";
            this.SameAsAboveCheck.Size = new System.Drawing.Size(101, 17);
            this.SameAsAboveCheck.TabIndex = 5;
            this.SameAsAboveCheck.Text = "Same as above";
            this.SameAsAboveCheck.UseVisualStyleBackColor = true;
            this.SameAsAboveCheck.CheckedChanged += new System.EventHandler(this.SameAsAbove_CheckedChanged);
            // 
            // ServerIpBox
            // 
            this.ServerIpBox.CueText = "255.255.255.255";
            this.ServerIpBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ServerIpBox.Location = new System.Drawing.Point(109, 41);
            this.ServerIpBox.MaxLength = 15;
            this.ServerIpBox.Name = "sysTxtServerIP";
            this.ServerIpBox.Size = new System.Drawing.Size(207, 21);
            this.ServerIpBox.TabIndex = 4;
            this.ServerIpBox.TextChanged += new System.EventHandler(this.sysTextBoxServerIP_TextChanged);
            this.ServerIpBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPValidation_KeyPress);
            this.ServerIpBox.Leave += new System.EventHandler(this.ValidateServerIp);
            this.ServerIpBox.Validating += new System.ComponentModel.CancelEventHandler(this.sysTextBoxAdminPassword_Validating);
            this.ServerIpBox.Validated += new System.EventHandler(this.sysLabel1_Click);
            // 
            // ActDirIpBox
            // 
            this.ActDirIpBox.CueText = "255.255.255.255";
            this.ActDirIpBox.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ActDirIpBox.Location = new System.Drawing.Point(109, 76);
            this.ActDirIpBox.MaxLength = 15;
            this.ActDirIpBox.Name = "sysTxtActDirIP";
            this.ActDirIpBox.Size = new System.Drawing.Size(207, 21);
            this.ActDirIpBox.TabIndex = 6;
            this.ActDirIpBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.IPValidation_KeyPress_1);
            this.ActDirIpBox.Leave += new System.EventHandler(this.ValidateActDirIp);
            // 
            // ImpersonationNoteLabel
            // 
            this.ImpersonationNoteLabel.AutoSize = true;
            this.ImpersonationNoteLabel.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.ImpersonationNoteLabel.ForeColor = System.Drawing.Color.MidnightBlue;
            this.ImpersonationNoteLabel.Location = new System.Drawing.Point(351, 29);
            this.ImpersonationNoteLabel.Movable = false;
            this.ImpersonationNoteLabel.Name = "sysLabel1";
            this.ImpersonationNoteLabel.Size = new System.Drawing.Size(154, 13);
            this.ImpersonationNoteLabel.TabIndex = 29;
            this.ImpersonationNoteLabel.Text = " User must be Impersonated.";
            // 
            // HelpLink
            // 
            this.HelpLink.AutoSize = true;
            this.HelpLink.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HelpLink.LinkColor = System.Drawing.Color.FromArgb(0, 0, 64);
            this.HelpLink.Location = new System.Drawing.Point(500, 26);
            this.HelpLink.Name = "linkLabel1";
            this.HelpLink.Size = new System.Drawing.Size(24, 17);
            this.HelpLink.TabIndex = 30;
            this.HelpLink.TabStop = true;
            this.HelpLink.Text = "[?]";
            this.HelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // LiveExchange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ExchangePanel);
            this.Name = "LiveExchange";
            this.Size = new System.Drawing.Size(726, 244);
            this.ExchangePanel.ResumeLayout(false);
            this.LiveExchangeLayout.ResumeLayout(false);
            this.AdminPanel.ResumeLayout(false);
            this.AdminGroup.ResumeLayout(false);
            this.AdminGroup.PerformLayout();
            this.IpAddressPanel.ResumeLayout(false);
            this.IpAddressGroup.ResumeLayout(false);
            this.IpAddressGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ActDirIpPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServerIpPicture)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
