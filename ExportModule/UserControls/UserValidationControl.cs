/*
 * Lets the user enter a mailbox name and, unless impersonation applies, a password, then validates
 * it for the export target in ExportOptionView.ExpAs (EXCHANGE or Office365). The constructor
 * reads the Exchange impersonation flag from the export settings XML and hides the password row
 * when impersonation is on. The Validate button, Enter in either text box, or leaving the name box
 * after a failed attempt all lead to sysBtnValidate_Click. That handler fills a credentials
 * object, usually the one shared in Settings.GeneralSettings, and passes it to ValidateUser.
 * ValidateUser runs the presenter on a thread-pool thread and waits for it, then writes the result
 * into shared settings, updates the icon and labels, and raises eEnableExportButon.
 */
using TORTEZA.Writer.SysWriterCommon;
using ExportModule.Properties;
using ExportUserValidation;
using log4net.Layout;
using Logger;
using GalneVan.Tools.SysTextBox;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GalneVan.Tools;
using GalneVan.Tools.SysPanel;

namespace ExportModule.UserControls
{
    /// <summary>
    ///  class is used for User validation in Live Exchange and Office365
    /// </summary>
    public class UserValidationControl : UserControl
    {
        /// <summary>
        /// Raised by ValidateUser with true after a successful validation and false after a failed
        /// one, so the host can enable or disable exporting.
        /// </summary>
        public event EnableExportButton eEnableExportButon;
        /// <summary>
        /// Static, so each new instance replaces the logger that all instances share.
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile = null;
        /// <summary>
        /// In the Exchange branch, both fields are set to the objects held in GeneralSettings. For
        /// Office365, o365UserCredentials may instead be a new object kept only here.
        /// </summary>
        TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials exchangeUserCredentials = null;
        TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials o365UserCredentials = null;

        /// <summary>
        ///  Constructor initialize component
        /// </summary>
        public UserValidationControl()
        {
            exchangeUserCredentials = null;
            o365UserCredentials = null;
            _impExchange = null;
            components = null;
            m_objLogFile = new Logger.ExceptionLogger("UserValidationControl");
            InitializeComponent();
            XmlDocument xmlSettingDocument = new XmlDocument();
            XmlNodeList list = null;
            // XmlDocument.Load throws if the file is missing or is not well-formed XML, so
            // construction then fails.
            xmlSettingDocument.Load(Settings.ExportConfigKeys.ExportSettingsFilePath);
            list = xmlSettingDocument.GetElementsByTagName("Control");
            // The first Control element whose name attribute is LiveExchangeControl sets the flag.
            // If there is no such element, m_useImpersonationExch keeps its earlier value.
            foreach (XmlNode node in list)
            {
                if (node.Attributes[Settings.ExportConfigKeys.NameKey].Value == "LiveExchangeControl")
                {
                    Settings.GeneralSettings.m_useImpersonationExch = Boolean.Parse(node.Attributes[Settings.ExportConfigKeys.ValueKey].Value);
                    break;
                }
            }
            // Compact Exchange layout: the height drops from 141 to 86, the button moves up to the
            // name row (y 32), and both labels move to y 69, where the password row was.
            if (Settings.GeneralSettings.m_useImpersonationExch && ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
            {
                Size = new System.Drawing.Size(460, 86);
                validateButton.Location = new Point(340, 32);
                sysLblError.Location = new Point(12, 69);
                sysLblInfo.Location = new Point(12, 69);
                passwordTextBox.Visible = false;
                sysLblPass.Visible = false;
                // Copies the flag into the shared credentials so the presenter sees it. If no
                // credentials object exists yet, nothing is set.
                if (Settings.GeneralSettings.m_objExchangeUserCredentials != null)
                    Settings.GeneralSettings.m_objExchangeUserCredentials.UseImpersonation = Settings.GeneralSettings.m_useImpersonationExch;

            }
            else if (Settings.GeneralSettings.m_UseImpersonationO365 && ExportOptionView.ExpAs == Settings.ExportAs.Office365)
            {
                // Office365 keeps the full size and only hides the password row.
                // m_UseImpersonationO365 is not read from the XML here.
                passwordTextBox.Visible = false;
                sysLblPass.Visible = false;
                if (Settings.GeneralSettings.m_objO365UserCredentials != null)
                    Settings.GeneralSettings.m_objO365UserCredentials.UseImpersonation = Settings.GeneralSettings.m_UseImpersonationO365;
            }
        }
        /// <summary>
        /// Replaced on every ValidateUser call. Its TokenInfo is read after a successful
        /// validation.
        /// </summary>
        UserValidationPresenter _impExchange = null;

        /// <summary>
        ///  button click event to validate user
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sysBtnValidate_Click(object sender, EventArgs e)
        {
            // Resets the error text before each attempt. The label stays hidden unless a later
            // branch makes it visible.
            sysLblError.Text = Settings.MailboxErrorMessages.MailboxNameErrorMessage;
            try
            {
                // An empty name only shows a warning alert. No settings, icon or export state
                // change.
                if (sysTextBoxSamActName.Text != "")
                {
                    if (ExportOptionView.ExpAs == Settings.ExportAs.EXCHANGE)
                    {
                        // Exchange validation needs credentials that already exist in
                        // GeneralSettings. Without them, only the error label is shown, and
                        // neither the presenter nor eEnableExportButon is called.
                        if (Settings.GeneralSettings.m_objExchangeUserCredentials == null)
                        {
                            sysLblInfo.Visible = false;
                            sysLblError.Visible = true;
                        }
                        else
                        {
                            sysLblInfo.Visible = true;
                            exchangeUserCredentials = Settings.GeneralSettings.m_objExchangeUserCredentials;
                            o365UserCredentials = Settings.GeneralSettings.m_objO365UserCredentials;

                            // Writes straight into the shared object, so other readers of
                            // GeneralSettings see the new name even if validation fails.
                            Settings.GeneralSettings.m_objExchangeUserCredentials.SamAccountName = sysTextBoxSamActName.Text;
                            // Without impersonation, the typed name and password become the admin
                            // credentials. With impersonation, UserAdmin is left as it was.
                            if (Settings.GeneralSettings.m_useImpersonationExch == false)
                            {
                                Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin = new Credentials(sysTextBoxSamActName.Text, passwordTextBox.Text);
                            }
                            ValidateUser(Settings.GeneralSettings.m_objExchangeUserCredentials);
                        }
                    }
                    else if (ExportOptionView.ExpAs == Settings.ExportAs.Office365)
                    {
                        // Uses the shared Office365 credentials when present. Otherwise it creates
                        // a new object that is not stored back into GeneralSettings.
                        if (Settings.GeneralSettings.m_objO365UserCredentials != null)
                            o365UserCredentials = Settings.GeneralSettings.m_objO365UserCredentials;
                        else
                            o365UserCredentials = new TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials();
                        o365UserCredentials.SamAccountName = sysTextBoxSamActName.Text;
                        if (Settings.GeneralSettings.m_UseImpersonationO365 == false)
                        {
                            o365UserCredentials.UserAdmin = new Credentials(sysTextBoxSamActName.Text, passwordTextBox.Text);
                        }
                        ValidateUser(o365UserCredentials);
                    }
                }
                else
                {
                    SysUtil.ShowAlert("PrinoVex ", Settings.ExportModuleState.ModuleName, "Mailbox name is not valid.", Choice.RECYCLE, IconType.WARNING);
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged at debug level, and the control is left in whatever
                // state it had reached.
                m_objLogFile.LogDebug("UserValidationControl", "sysBtnValidate_Click", ex);
            }
        }

        /// <summary>
        ///  common method to validate user either O365 or Exchange.
        /// </summary>
        /// <param name="p_objExchangeUserCredentials"></param>
        private void ValidateUser(TORTEZA.Writer.SysWriterCommon.ExchangeUserCredentials p_objExchangeUserCredentials)
        {
            try
            {
                // The presenter is built on each call, from the current credentials and export target.
                _impExchange = new UserValidationPresenter(p_objExchangeUserCredentials, ExportOptionView.ExpAs);
                // Carries the outcome flag and completion event between this thread and the
                // worker.
                AsyncHelpers.AsyncState threadMessage = new AsyncHelpers.AsyncState();
                threadMessage.IsCancelled = false;
                threadMessage.CompletedEvent = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(_impExchange.ValidateUser, threadMessage);
                // WaitOne has no timeout, so the calling thread stays blocked until the presenter
                // sets CompletedEvent.
                threadMessage.CompletedEvent.WaitOne();

                if (threadMessage.IsCancelled)  // sucessfully Validated User
                {
                    // Only the Office365 impersonation flag is checked here, so on the Exchange
                    // path the name box is also replaced by TokenInfo when that flag is false.
                    if (Settings.GeneralSettings.m_UseImpersonationO365 == false)
                        sysTextBoxSamActName.Text = _impExchange.TokenInfo;
                    if (sysLblError.Visible)
                        sysLblError.Visible = false;
                    if (this.sysTextBoxSamActName.InvokeRequired)

                    {
                        sysTextBoxSamActName.BeginInvoke((MethodInvoker)delegate ()
                        {

                            setFontForSamAcctTextBox(FontStyle.Underline);
                        });
                    }
                    else
                        setFontForSamAcctTextBox(FontStyle.Underline);
                    // Stores the box text as it is after the possible TokenInfo replacement.
                    Settings.GeneralSettings.m_strSamAccountName = sysTextBoxSamActName.Text;
                    // Clearing the flag stops sysTextBoxSamActName_Validated from validating again
                    // when focus leaves the box.
                    Settings.GeneralSettings.m_bIsMailboxNameInvalid = false;
                    sysValidationPicBx.Image = Resources.valid;
                    if (eEnableExportButon != null)
                        eEnableExportButon(true);

                }
                else  //Validation falied
                {
                    if (this.sysTextBoxSamActName.InvokeRequired)

                    {
                        sysTextBoxSamActName.BeginInvoke((MethodInvoker)delegate ()
                        {

                            setFontForSamAcctTextBox(FontStyle.Underline);
                        });
                    }
                    else
                        setFontForSamAcctTextBox(FontStyle.Strikeout);
                    // On failure, the shared name is cleared and the invalid flag is set, so
                    // leaving a non-empty name box triggers another attempt.
                    Settings.GeneralSettings.m_strSamAccountName = "";
                    Settings.GeneralSettings.m_bIsMailboxNameInvalid = true;
                    sysLblError.Visible = true;
                    sysLblInfo.Visible = false;
                    sysValidationPicBx.Image = Resources.Invalid;
                    if (eEnableExportButon != null)
                        eEnableExportButon(false);
                }
            }
            catch
            { }

        }

        /// <summary>
        ///  method to change font of SamAcnt text box
        /// </summary>
        /// <param name="fontStyle"></param>
        private void setFontForSamAcctTextBox(FontStyle fontStyle)
        {
            try
            {
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("UserValidationControl", "setFontForSamAcctTextBox", ex);
            }
        }

        private void sysTextBoxSamActName_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter starts validation, through the same path as the button. Other keys
                // are ignored.
                if (e.KeyCode == Keys.Enter)
                    sysBtnValidate_Click(sender, new EventArgs());
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("UserValidationControl", "sysTextBoxSamActName_KeyDown", ex);
            }
        }

        /// <summary>
        /// Wired to the password box, so Enter there also validates the name.
        /// </summary>
        private void sysTextBoxSamActName_KeyDown_1(object sender, KeyEventArgs e)
        {
            sysTextBoxSamActName_KeyDown(sender, e);
        }

        private void sysTextBoxSamActName_Validated(object sender, EventArgs e)
        {
            // Validates again on leaving the box only if it holds text and the last result, or the
            // initial setting, marks the name invalid.
            if (!string.IsNullOrEmpty(sysTextBoxSamActName.Text) && Settings.GeneralSettings.m_bIsMailboxNameInvalid)
            {
                sysBtnValidate_Click(sender, new EventArgs());
            }
        }
        /// <summary>
        /// Signature of eEnableExportButon. The argument is true to enable export and false to
        /// disable it.
        /// </summary>
        public delegate void EnableExportButton(bool p_blEnable);
        public delegate void UpdateFont(FontStyle fontStyle);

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
        /// The group box fills the 457x141 control, with the name row at y 34 and the password row
        /// at y 68. The info and error labels share position (19,119), so only one of them should
        /// be visible at a time.
        /// </summary>
        private void InitializeComponent()
        {
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGrpUserValidate = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLblInfo = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysValidationPicBx = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.passwordTextBox = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysLblPass = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblUserName = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysLblError = new GalneVan.Tools.SysLabel.SysLabel();
            this.validateButton = new GalneVan.Tools.SysButton.SysButton();
            this.sysTextBoxSamActName = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysGrpUserValidate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysValidationPicBx)).BeginInit();
            this.SuspendLayout();
            // 
            // sysPanel1
            // 
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPanel1.Size = new System.Drawing.Size(457, 141);
            this.sysPanel1.TabIndex = 0;
            // 
            // sysGrpUserValidate
            // 
            this.sysGrpUserValidate.Controls.Add(this.sysLblInfo);
            this.sysGrpUserValidate.Controls.Add(this.sysValidationPicBx);
            this.sysGrpUserValidate.Controls.Add(this.passwordTextBox);
            this.sysGrpUserValidate.Controls.Add(this.sysLblPass);
            this.sysGrpUserValidate.Controls.Add(this.sysLblUserName);
            this.sysGrpUserValidate.Controls.Add(this.sysLblError);
            this.sysGrpUserValidate.Controls.Add(this.validateButton);
            this.sysGrpUserValidate.Controls.Add(this.sysTextBoxSamActName);
            this.sysGrpUserValidate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpUserValidate.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGrpUserValidate.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGrpUserValidate.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpUserValidate.Location = new System.Drawing.Point(0, 0);
            this.sysGrpUserValidate.Margin = new System.Windows.Forms.Padding(0);
            this.sysGrpUserValidate.Name = "sysGrpUserValidate";
            this.sysGrpUserValidate.Size = new System.Drawing.Size(457, 141);
            this.sysGrpUserValidate.TabIndex = 1;
            this.sysGrpUserValidate.TabStop = false;
            this.sysGrpUserValidate.Text = "User Validation";
            // 
            // sysLblInfo
            // 
            this.sysLblInfo.AutoSize = true;
            this.sysLblInfo.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblInfo.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysLblInfo.Location = new System.Drawing.Point(19, 119);
            this.sysLblInfo.Movable = false;
            this.sysLblInfo.Name = "sysLblInfo";
            this.sysLblInfo.Size = new System.Drawing.Size(249, 13);
            this.sysLblInfo.TabIndex = 7;
            this.sysLblInfo.Text = "If fails, Primary SMTP will be used for validation";
            // 
            // sysValidationPicBx
            // 
            this.sysValidationPicBx.Location = new System.Drawing.Point(309, 34);
            this.sysValidationPicBx.Name = "sysValidationPicBx";
            this.sysValidationPicBx.Size = new System.Drawing.Size(25, 21);
            this.sysValidationPicBx.TabIndex = 6;
            this.sysValidationPicBx.TabStop = false;
            // 
            // passwordTextBox
            // 
            this.passwordTextBox.CueText = null;
            this.passwordTextBox.Location = new System.Drawing.Point(84, 68);
            this.passwordTextBox.Name = "sysTxtPass";
            this.passwordTextBox.Size = new System.Drawing.Size(218, 22);
            this.passwordTextBox.TabIndex = 5;
            this.passwordTextBox.Text = string.Empty;
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.passwordTextBox.Visible = true;
            this.passwordTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sysTextBoxSamActName_KeyDown_1);
            // 
            // sysLblPass
            // 
            this.sysLblPass.AutoSize = true;
            this.sysLblPass.Location = new System.Drawing.Point(16, 71);
            this.sysLblPass.Movable = false;
            this.sysLblPass.Name = "sysLblPass";
            this.sysLblPass.Size = new System.Drawing.Size(63, 13);
            this.sysLblPass.TabIndex = 4;
            this.sysLblPass.Text = "Password :";
            this.sysLblPass.Visible = true;
            // 
            // sysLblUserName
            // 
            this.sysLblUserName.AutoSize = true;
            this.sysLblUserName.Location = new System.Drawing.Point(15, 37);
            this.sysLblUserName.Movable = false;
            this.sysLblUserName.Name = "sysLblUserName";
            this.sysLblUserName.Size = new System.Drawing.Size(70, 13);
            this.sysLblUserName.TabIndex = 3;
            this.sysLblUserName.Text = "User Name";
            this.sysLblUserName.Visible = true;
            // 
            // sysLblError
            // 
            this.sysLblError.AutoSize = true;
            this.sysLblError.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblError.ForeColor = System.Drawing.Color.Red;
            this.sysLblError.Location = new System.Drawing.Point(19, 119);
            this.sysLblError.Movable = false;
            this.sysLblError.Name = "sysLblError";
            this.sysLblError.Size = new System.Drawing.Size(55, 13);
            this.sysLblError.TabIndex = 2;
            this.sysLblError.Text = "sysLabel1";
            this.sysLblError.Visible = false;
            // 
            // validateButton
            // 
            this.validateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.validateButton.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.validateButton.ForeColor = System.Drawing.Color.MidnightBlue;
            this.validateButton.Location = new System.Drawing.Point(309, 66);
            this.validateButton.Name = "sysBtnValidate";
            this.validateButton.Size = new System.Drawing.Size(114, 24);
            this.validateButton.TabIndex = 1;
            this.validateButton.Text = "Validate";
            this.validateButton.UseVisualStyleBackColor = true;
            this.validateButton.Click += new System.EventHandler(this.sysBtnValidate_Click);
            // 
            // sysTextBoxSamActName
            // 
            this.sysTextBoxSamActName.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Append;
            this.sysTextBoxSamActName.CueText = "User@Domain.com(User Principal Name)";
            this.sysTextBoxSamActName.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysTextBoxSamActName.Location = new System.Drawing.Point(84, 34);
            this.sysTextBoxSamActName.Name = "sysTextBoxSamActName";
            this.sysTextBoxSamActName.Size = new System.Drawing.Size(218, 22);
            this.sysTextBoxSamActName.TabIndex = 0;
            this.sysTextBoxSamActName.Text = string.Empty;
            this.sysTextBoxSamActName.Visible = true;
            this.sysTextBoxSamActName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sysTextBoxSamActName_KeyDown);
            this.sysTextBoxSamActName.Validated += new System.EventHandler(this.sysTextBoxSamActName_Validated);
            // 
            // UserValidationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysGrpUserValidate);
            this.Controls.Add(this.sysPanel1);
            this.Name = "UserValidationControl";
            this.Size = new System.Drawing.Size(457, 141);
            this.sysGrpUserValidate.ResumeLayout(false);
            this.sysGrpUserValidate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysValidationPicBx)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpUserValidate;
        internal GalneVan.Tools.SysButton.SysButton validateButton;
        internal GalneVan.Tools.SysTextBox.SysTextBox sysTextBoxSamActName;
        private GalneVan.Tools.SysLabel.SysLabel sysLblError;
        internal GalneVan.Tools.SysTextBox.SysTextBox passwordTextBox;
        private GalneVan.Tools.SysLabel.SysLabel sysLblPass;
        private GalneVan.Tools.SysLabel.SysLabel sysLblUserName;
        private GalneVan.Tools.SysPictureBox.SysPictureBox sysValidationPicBx;
        private GalneVan.Tools.SysLabel.SysLabel sysLblInfo;
    }
}
