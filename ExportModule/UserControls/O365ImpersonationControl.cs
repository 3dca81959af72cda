/*
 * Lets the user turn Office 365 impersonation on or off, enter an admin email and password, and
 * have those credentials checked. The constructor styles the group box and labels from an XML
 * node. It then fills the text boxes from the shared Settings.GeneralSettings credentials and runs
 * the checkbox handler so the shared flag and the enabled boxes match the checkbox. Pressing Enter
 * in either box, or leaving the password box, leads to sysTxtAdminName_KeyPress. That handler
 * validates through ADOperations, shows a valid or invalid image and writes the outcome to
 * Settings.GeneralSettings.m_bIsvalidAdminCredentials, where other code can read it.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Logger;
using TORTEZA.ADExchangeManager;
using TORTEZA.Writer.SysWriterCommon;
using System.Xml;
using System.Drawing;
namespace ExportModule.UserControls
{
    public class O365ImpersonationControl : UserControl
    {
        /// <summary>
        /// Configuration node kept from the constructor: its attributes give the group font and
        /// colour, and its AdminName and AdminPassword children give the label texts and colours.
        /// </summary>
        XmlNode xmlNdCode = null;
        /// <summary>
        /// Static, so each new instance's constructor replaces the logger that all instances share.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;
        Color clrForeColr;
        XmlDocument docLangManager = null;
        XmlNodeList xmlnle = null;
        string[] arrAttLang = null;
        /// <summary>
        /// Result of the most recent validation; it is set to false when validation throws.
        /// </summary>
        bool m_bValidaationStatus = false;
        System.ComponentModel.IContainer components = null;
        /// <summary>
        /// If any styling step throws, for example because an attribute is missing, the exception
        /// is logged and the remaining steps are skipped, including the checkbox sync at the end.
        /// </summary>
        public O365ImpersonationControl(System.Xml.XmlNode p_xml)
        {
            docLangManager = null;
            xmlnle = null;
            arrAttLang = null;
            m_bValidaationStatus = false;
            this.components = null;
            // Required for Windows Form Designer support
            m_objLogFile = new Logger.ExceptionLogger("O365ImpersonationControl");
            xmlNdCode = p_xml;
            InitializeComponent();
            try
            {
                // The font family comes from configuration, while the size (8.25) and bold style
                // are fixed.
                sysGrpO365Impersonation.Font = new Font(xmlNdCode.Attributes[Settings.ExportConfigKeys.FontKey].Value.ToString(), 8.25F, FontStyle.Bold);
                // Color.FromName gives an ARGB value of 0 for a name that is not a predefined
                // colour.
                clrForeColr = Color.FromName(xmlNdCode.Attributes[Settings.ExportConfigKeys.ForeColorKey].Value.ToString());
                sysGrpO365Impersonation.ForeColor = clrForeColr;
                if (xmlNdCode.HasChildNodes)
                {
                    // Only children named AdminName or AdminPassword are used; each must carry
                    // both the name and fore-colour attributes, or the lookup throws and is
                    // logged.
                    foreach (XmlNode xNode in xmlNdCode.ChildNodes)
                    {
                        switch (xNode.Name)
                        {
                            case "AdminName":
                                sysLblAdminName.Text = xNode.Attributes[Settings.ExportConfigKeys.NameKey].Value;
                                clrForeColr = Color.FromName(xNode.Attributes[Settings.ExportConfigKeys.ForeColorKey].Value.ToString());
                                sysLblAdminName.ForeColor = clrForeColr;
                                break;
                            case "AdminPassword":
                                sysLblAdminPass.Text = xNode.Attributes[Settings.ExportConfigKeys.NameKey].Value;
                                clrForeColr = Color.FromName(xNode.Attributes[Settings.ExportConfigKeys.ForeColorKey].Value.ToString());
                                sysLblAdminPass.ForeColor = clrForeColr;
                                break;
                        }
                    }
                }
                // The boxes are filled only when both the credentials object and its UserAdmin
                // exist; otherwise the designer text stays and the checkbox keeps its default of
                // unchecked.
                if (Settings.GeneralSettings.m_objO365UserCredentials != null && Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin != null)
                {
                    sysTxtAdminName.Text = Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin.UserName;
                    sysTxtAdminPass.Text = Settings.GeneralSettings.m_objO365UserCredentials.UserAdmin.Password;
                    if (Settings.GeneralSettings.m_UseImpersonationO365)
                        sysChkUseImpersonation.Checked = true;
                    else
                        sysChkUseImpersonation.Checked = false;
                }
                // Called directly because assigning Checked its current value raises no
                // CheckedChanged; without this call the shared flag and the box states could
                // disagree with the checkbox. With no stored credentials the box is unchecked, so
                // this writes false to m_UseImpersonationO365.
                sysChkUseImpersonation_CheckedChanged(sysChkUseImpersonation, new EventArgs());
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogDebug("O365ImpersonationControl", "O365ImpersonationControl", ex);
            }
        }


        /// <summary>
        /// Copies the checkbox state into the shared impersonation flag and enables both credential
        /// boxes only while it is checked.
        /// </summary>
        private void sysChkUseImpersonation_CheckedChanged(object sender, EventArgs e)
        {
            if (sysChkUseImpersonation.Checked == true)
            {
                Settings.GeneralSettings.m_UseImpersonationO365 = true;
                sysTxtAdminName.Enabled = true;
                sysTxtAdminPass.Enabled = true;
            }
            else
            {
                Settings.GeneralSettings.m_UseImpersonationO365 = false;
                sysTxtAdminName.Enabled = false;
                sysTxtAdminPass.Enabled = false;

            }
        }

        /// <summary>
        /// Wired to the password box and also called with a synthetic Enter (char 13) by the other
        /// handlers. Validation needs Enter and a non-empty password; a missing name then gives an
        /// invalid mark without any call to ADOperations.
        /// </summary>
        private void sysTxtAdminName_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            {
                if (!string.IsNullOrEmpty(sysTxtAdminPass.Text))
                {
                    ADOperations objADOp = new ADOperations();
                    ExchangeUserCredentials objEWSCred = new ExchangeUserCredentials();
                    try
                    {
                        if (!string.IsNullOrEmpty(sysTxtAdminName.Text))
                        {
                            // Refresh repaints at once so the wait label shows before the
                            // validation call blocks the UI thread.
                            sysLblPlzwait.Visible = true;
                            this.Refresh();
                            sysValidationPicBx.Visible = false;
                            objEWSCred.UserAdmin = new TORTEZA.Writer.SysWriterCommon.Credentials(sysTxtAdminName.Text, sysTxtAdminPass.Text);
                            // The name text is passed both as the address to check and as the
                            // credential user name.
                            m_bValidaationStatus = objADOp.ValidateOffice365EmailID(sysTxtAdminName.Text, objEWSCred.UserAdmin.UserName, objEWSCred.UserAdmin.Password, true);
                            try
                            {
                                // On success the name box shows whatever GetTokenInfo returns; a
                                // failure here is swallowed so that it cannot change the
                                // validation result.
                                sysTxtAdminName.Text = objADOp.GetTokenInfo();
                            }
                            catch (Exception)
                            {
                            }
                            sysLblPlzwait.Visible = false;
                            sysValidationPicBx.Visible = true;
                            if (m_bValidaationStatus == true)
                            {
                                sysValidationPicBx.Image = ExportModule.Properties.Resources.valid;
                                Settings.GeneralSettings.m_bIsvalidAdminCredentials = true;
                            }
                            else
                            {
                                sysValidationPicBx.Image = ExportModule.Properties.Resources.Invalid;
                                e.KeyChar = '\n';
                                Settings.GeneralSettings.m_bIsvalidAdminCredentials = false;
                            }
                        }
                        else
                        {
                            // Password given but name empty: the invalid image shows and the
                            // shared credential flag is cleared.
                            sysLblPlzwait.Visible = false;
                            sysValidationPicBx.Visible = true;
                            sysValidationPicBx.Image = ExportModule.Properties.Resources.Invalid;
                            Settings.GeneralSettings.m_bIsvalidAdminCredentials = false;
                        }

                    }
                    catch (Exception)
                    {
                        // On an exception, the credentials are marked invalid and the mark is shown.
                        m_bValidaationStatus = false;
                        Settings.GeneralSettings.m_bIsvalidAdminCredentials = false;
                        sysValidationPicBx.Image = ExportModule.Properties.Resources.Invalid;
                        sysValidationPicBx.Visible = true;
                        sysLblPlzwait.Visible = false;
                    }


                }
            }
        }

        /// <summary>
        /// Leaving the password box runs the same validation as pressing Enter, so every exit from
        /// the box with a password present validates again.
        /// </summary>
        private void sysTxtAdminPass_Leave(object sender, EventArgs e)
        {
            sysTxtAdminName_KeyPress(sysTxtAdminName, new KeyPressEventArgs((char)13));
        }

        private void sysTxtAdminPassword_TextChanged(object sender, EventArgs e)
        {

        }
        private void sysTxtAdminName_TextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The name box starts validation on Enter only when it holds text; the password check
        /// inside the shared handler still applies.
        /// </summary>
        private void sysTxtAdminName_KeyPress1(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)13)
            {
                if (!string.IsNullOrEmpty(sysTxtAdminName.Text))
                    sysTxtAdminName_KeyPress(sysTxtAdminName, new KeyPressEventArgs((char)13));
            }
        }
        /// <summary>
        /// Opens the help page in the default browser; if the process cannot start, nothing is
        /// shown.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            //Try to connect to web
            try
            {
                System.Diagnostics.Process.Start("http://www.support.example/exchange-server/how-to-apply-impersonation.html");
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The constructor sets components to null and InitializeComponent does not assign it,
            // so here only the base class disposal runs.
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
            this.sysGrpO365Impersonation = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLabel1 = new GalneVan.Tools.SysLabel.SysLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.sysValidationPicBx = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.sysLblPlzwait = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblAdminPass = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblAdminName = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysTxtAdminPass = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysTxtAdminName = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysChkUseImpersonation = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysGrpO365Impersonation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysValidationPicBx)).BeginInit();
            this.SuspendLayout();
            // 
            // sysGrpO365Impersonation
            // 
            this.sysGrpO365Impersonation.Controls.Add(this.sysLabel1);
            this.sysGrpO365Impersonation.Controls.Add(this.linkLabel1);
            this.sysGrpO365Impersonation.Controls.Add(this.sysValidationPicBx);
            this.sysGrpO365Impersonation.Controls.Add(this.sysLblPlzwait);
            this.sysGrpO365Impersonation.Controls.Add(this.sysLblAdminPass);
            this.sysGrpO365Impersonation.Controls.Add(this.sysLblAdminName);
            this.sysGrpO365Impersonation.Controls.Add(this.sysTxtAdminPass);
            this.sysGrpO365Impersonation.Controls.Add(this.sysTxtAdminName);
            this.sysGrpO365Impersonation.Controls.Add(this.sysChkUseImpersonation);
            this.sysGrpO365Impersonation.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpO365Impersonation.Location = new System.Drawing.Point(0, 0);
            this.sysGrpO365Impersonation.Name = "sysGrpO365Impersonation";
            this.sysGrpO365Impersonation.Size = new System.Drawing.Size(712, 127);
            this.sysGrpO365Impersonation.TabIndex = 1;
            this.sysGrpO365Impersonation.TabStop = false;
            this.sysGrpO365Impersonation.Text = "                                   ";
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.sysLabel1.Location = new System.Drawing.Point(15, 98);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(214, 13);
            this.sysLabel1.TabIndex = 8;
            this.sysLabel1.Text = "Note : Admin account of Office 365 must be";
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.linkLabel1.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.linkLabel1.LinkColor = System.Drawing.SystemColors.HotTrack;
            this.linkLabel1.Location = new System.Drawing.Point(248, 98);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(86, 13);
            this.linkLabel1.TabIndex = 7;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "impersonated.";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // sysValidationPicBx
            // 
            this.sysValidationPicBx.Location = new System.Drawing.Point(496, 27);
            this.sysValidationPicBx.Name = "sysValidationPicBx";
            this.sysValidationPicBx.Size = new System.Drawing.Size(28, 20);
            this.sysValidationPicBx.TabIndex = 5;
            this.sysValidationPicBx.TabStop = false;
            this.sysValidationPicBx.Visible = false;
            // 
            // sysLblPlzwait
            // 
            this.sysLblPlzwait.AutoSize = true;
            this.sysLblPlzwait.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblPlzwait.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLblPlzwait.Location = new System.Drawing.Point(473, 30);
            this.sysLblPlzwait.Movable = false;
            this.sysLblPlzwait.Name = "sysLblPlzwait";
            this.sysLblPlzwait.Size = new System.Drawing.Size(123, 13);
            this.sysLblPlzwait.TabIndex = 6;
            this.sysLblPlzwait.Text = "Validating.. please wait";
            this.sysLblPlzwait.Visible = false;
            // 
            // sysLblAdminPass
            // 
            this.sysLblAdminPass.AutoSize = true;
            this.sysLblAdminPass.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblAdminPass.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLblAdminPass.Location = new System.Drawing.Point(15, 64);
            this.sysLblAdminPass.Movable = false;
            this.sysLblAdminPass.Name = "sysLblAdminPass";
            this.sysLblAdminPass.Size = new System.Drawing.Size(98, 13);
            this.sysLblAdminPass.TabIndex = 2;
            this.sysLblAdminPass.Text = "Admin Password :";
            this.sysLblAdminPass.Visible = true;
            // 
            // sysLblAdminName
            // 
            this.sysLblAdminName.AutoSize = true;
            this.sysLblAdminName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblAdminName.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLblAdminName.Location = new System.Drawing.Point(15, 32);
            this.sysLblAdminName.Movable = false;
            this.sysLblAdminName.Name = "sysLblAdminName";
            this.sysLblAdminName.Size = new System.Drawing.Size(90, 13);
            this.sysLblAdminName.TabIndex = 1;
            this.sysLblAdminName.Text = "Admin Email ID :";
            // 
            // sysTxtAdminPass
            // 
            this.sysTxtAdminPass.CueText = null;
            this.sysTxtAdminPass.Location = new System.Drawing.Point(137, 61);
            this.sysTxtAdminPass.Name = "sysTxtAdminPass";
            this.sysTxtAdminPass.PasswordChar = '*';
            this.sysTxtAdminPass.Size = new System.Drawing.Size(329, 20);
            this.sysTxtAdminPass.TabIndex = 4;
            this.sysTxtAdminPass.Text = "test";
            this.sysTxtAdminPass.Visible = true;
            this.sysTxtAdminPass.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sysTxtAdminName_KeyPress);
            this.sysTxtAdminPass.Leave += new System.EventHandler(this.sysTxtAdminPass_Leave);
            this.sysTxtAdminPass.MouseLeave += new System.EventHandler(this.sysTxtAdminPassword_TextChanged);
            // 
            // sysTxtAdminName
            // 
            this.sysTxtAdminName.CueText = "<enter admin email id and press enter>";
            this.sysTxtAdminName.Location = new System.Drawing.Point(137, 28);
            this.sysTxtAdminName.Name = "sysTxtAdminName";
            this.sysTxtAdminName.Size = new System.Drawing.Size(329, 20);
            this.sysTxtAdminName.TabIndex = 3;
            this.sysTxtAdminName.TextChanged += new System.EventHandler(this.sysTxtAdminName_TextChanged);
            this.sysTxtAdminName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.sysTxtAdminName_KeyPress1);
            // 
            // sysChkUseImpersonation
            // 
            this.sysChkUseImpersonation.AutoSize = true;
            this.sysChkUseImpersonation.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkUseImpersonation.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkUseImpersonation.Location = new System.Drawing.Point(12, 0);
            this.sysChkUseImpersonation.Name = "sysChkUseImpersonation";
            this.sysChkUseImpersonation.Size = new System.Drawing.Size(128, 17);
            this.sysChkUseImpersonation.TabIndex = 0;
            this.sysChkUseImpersonation.Text = "User Impersonation";
            this.sysChkUseImpersonation.UseVisualStyleBackColor = true;
            this.sysChkUseImpersonation.CheckedChanged += new System.EventHandler(this.sysChkUseImpersonation_CheckedChanged);
            // 
            // O365ImpersonationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.sysGrpO365Impersonation);
            this.Name = "O365ImpersonationControl";
            this.Size = new System.Drawing.Size(712, 126);
            this.sysGrpO365Impersonation.ResumeLayout(false);
            this.sysGrpO365Impersonation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysValidationPicBx)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpO365Impersonation;
        private GalneVan.Tools.SysLabel.SysLabel sysLblAdminPass;
        private GalneVan.Tools.SysLabel.SysLabel sysLblAdminName;
        /// <summary>
        /// These three controls are public, unlike the others, so other classes can read or set
        /// them directly.
        /// </summary>
        public GalneVan.Tools.SysTextBox.SysTextBox sysTxtAdminName;
        public GalneVan.Tools.SysTextBox.SysTextBox sysTxtAdminPass;
        public GalneVan.Tools.SysCheckBox.SysCheckBox sysChkUseImpersonation;
        private GalneVan.Tools.SysPictureBox.SysPictureBox sysValidationPicBx;
        private GalneVan.Tools.SysLabel.SysLabel sysLblPlzwait;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private GalneVan.Tools.SysLabel.SysLabel sysLabel1;
    }
}
