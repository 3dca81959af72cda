/*
 * Builds and drives a settings panel for exporting to an Exchange server: admin credentials,
 * server and directory IP addresses, a subdomain search option and a server version choice. The
 * XML constructor styles the labels from a configuration node, fills the version list, and
 * restores saved values from Settings.GeneralSettings.m_objExchangeUserCredentials. Because it
 * sets Checked and SelectedIndex on controls, the same event handlers that react to the user also
 * run during construction. The handlers validate IP text against one dotted-quad pattern, swap
 * valid/invalid images, and write their results into the shared static Settings.GeneralSettings
 * and Settings.ExportModuleState flags, which other parts of the module read. The m_bisValidIP
 * field holds the result of whichever check ran last.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Windows;
using MessageBox = System.Windows.Forms.MessageBox;
using Logger;
using System.Text.RegularExpressions;
using static ExportModule.Settings;
using System.Drawing.Imaging;
using ExportModule.Properties;

namespace ExportModule.UserControls
{
    /// <summary>
    /// This User Control that uses as LiveExchange.
    /// </summary>
    public partial class LiveExchange : System.Windows.Forms.UserControl
    {
        #region  Variables 
        /// <summary>
        /// Scratch color reused for each XML node; every case below overwrites it before applying
        /// it to its own label.
        /// </summary>
        private Color colorBackcolor;
        /// <summary>
        /// Parts of a comma-separated color string, for example "0,0,64" splits into three parts
        /// that become Color.FromArgb(0, 0, 64).
        /// </summary>
        private string[] strBackcolorarray = null;
        /// <summary>
        /// Static, so all instances share one logger; each XML constructor replaces it, and the
        /// default constructor leaves whatever an earlier instance set, or null.
        /// </summary>
        public static ExceptionLogger m_objLogFile;
        /// <summary>
        /// Shared by ValidateServerIp, ValidateActDirIp and SameAsAbove_CheckedChanged, so it
        /// reflects only the most recent of those checks, not both boxes together.
        /// </summary>
        public bool m_bisValidIP = false;
        #endregion
        #region Constructor
        /// <summary>
        /// This is a default Constructor.
        /// </summary>
        public LiveExchange()
            : base()
        {
            // Only the designer layout is built here, so the labels keep their placeholder texts
            // and the version list stays empty.
            InitializeComponent();
        }

        /// <summary>
        /// This is a parameterized constructor.
        /// </summary>
        /// <param name="objXmlNode">XmlNode : A WinFormXML node.</param>
        public LiveExchange(XmlNode objXmlNode)
            : base()
        {
            // Created before anything else so the catch blocks below always have a logger to write
            // to.
            m_objLogFile = new Logger.ExceptionLogger("Live Exchange Control");

            InitializeComponent();

            // Any exception inside this block, such as a missing attribute making Attributes[...]
            // return null, is logged at the catch below and skips every remaining child node,
            // leaving those controls with their designer defaults.
            try
            {
                #region sysPnlMigrate

                // A value holding a comma is read as red, green and blue numbers; anything else is
                // read as a known color name, for example "Red" gives Color.Red.
                if (objXmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                {
                    strBackcolorarray = objXmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                    colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                }
                else
                {
                    colorBackcolor = System.Drawing.Color.FromName(objXmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                }

                // Only the font family comes from the XML; size is fixed at 8.25 points, and the
                // style is bold here and regular for the labels below.
                UseAdminCredentialCheck.Font = new Font(objXmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Bold);
                UseAdminCredentialCheck.Text = objXmlNode.Attributes[ExportConfigKeys.TextKey].Value.ToString();
                UseAdminCredentialCheck.Checked = Boolean.Parse(objXmlNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString());
                // Setting Checked raises CheckedChanged only when the value changes, and the box
                // starts unchecked, so a configured false would never run the handler; calling it
                // directly makes the admin boxes and m_useImpersonationExch match the configured
                // value in both cases.
                ImpersonateCheck(UseAdminCredentialCheck, new EventArgs());
                foreach (System.Xml.XmlNode xmlNode in objXmlNode.ChildNodes)
                {
                    // Child node names select which label to style; a name not listed is ignored.
                    switch (xmlNode.Name)
                    {
                        case "AdminName":
                            if (xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                            {
                                strBackcolorarray = xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                                colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                            }
                            else
                            {
                                colorBackcolor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                            }

                            AdminNameLabel.ForeColor = colorBackcolor;
                            AdminNameLabel.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Regular);
                            AdminNameLabel.Text = xmlNode.Attributes[ExportConfigKeys.NameKey].Value.ToString();
                            break;

                        case "AdminPassword":
                            if (xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                            {
                                strBackcolorarray = xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                                colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                            }
                            else
                            {
                                colorBackcolor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                            }

                            AdminPassLabel.ForeColor = colorBackcolor;
                            AdminPassLabel.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Regular);
                            AdminPassLabel.Text = xmlNode.Attributes[ExportConfigKeys.NameKey].Value.ToString();
                            break;

                        case "ServerIP":
                            if (xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                            {
                                strBackcolorarray = xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                                colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                            }
                            else
                            {
                                colorBackcolor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                            }

                            ServerIpLabel.ForeColor = colorBackcolor;
                            ServerIpLabel.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Regular);
                            ServerIpLabel.Text = xmlNode.Attributes[ExportConfigKeys.NameKey].Value.ToString();
                            // The red mark is moved to a fixed spot after the label receives its
                            // configured text.
                            ServerIpMandatoryMark.Location = new System.Drawing.Point(65, 40);

                            break;

                        case "ActiveDirectory":
                            if (xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                            {
                                strBackcolorarray = xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                                colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                            }
                            else
                            {
                                colorBackcolor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                            }

                            ActDirIpLabel.ForeColor = colorBackcolor;
                            ActDirIpLabel.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Regular);
                            ActDirIpLabel.Text = xmlNode.Attributes[ExportConfigKeys.NameKey].Value.ToString();
                            // Same as for the server IP label, this places the mandatory mark at a
                            // fixed position next to the configured label text.
                            ActDirIpMandatoryMark.Location = new System.Drawing.Point(95, 78);
                            break;

                        case "ServerVersion":
                            if (xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Contains(","))
                            {
                                strBackcolorarray = xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString().Split(new char[] { ',' });
                                colorBackcolor = System.Drawing.Color.FromArgb(int.Parse(strBackcolorarray[0]), int.Parse(strBackcolorarray[1]), int.Parse(strBackcolorarray[2]));
                            }
                            else
                            {
                                colorBackcolor = System.Drawing.Color.FromName(xmlNode.Attributes[ExportConfigKeys.ForeColorKey].Value.ToString());
                            }

                            ServerVersionLabel.ForeColor = colorBackcolor;
                            ServerVersionLabel.Font = new Font(xmlNode.Attributes[ExportConfigKeys.FontKey].Value.ToString(), (float)8.25, System.Drawing.FontStyle.Regular);
                            ServerVersionLabel.Text = xmlNode.Attributes[ExportConfigKeys.NameKey].Value.ToString();
                            // Version entries come from this node's own children when it has any;
                            // otherwise they are read from the export settings file.
                            if (xmlNode.HasChildNodes == true)
                            {
                                foreach (XmlNode xmlNode1 in xmlNode.ChildNodes)
                                {
                                    ExchangeVersionBox.Items.Add(xmlNode1.Attributes[ExportConfigKeys.DisplyValueKey].Value.ToString());
                                }
                                // Selecting index 0 raises ExchangeVersion_SelectedIndexChanged,
                                // which shows the invalid version message and sets IsLogEnabled.
                                ExchangeVersionBox.SelectedIndex = 0;
                            }
                            else
                            {
                                int count = 0;
                                XmlDocument doc = new XmlDocument();

                                XmlNodeList ServerVersion = null;
                                // GetElementsByTagName returns every ServerVersion element in the
                                // file, and the inner loop adds each child of each one, so several
                                // such elements add all their entries in document order.
                                doc.Load(ExportConfigKeys.ExportSettingsFilePath);
                                ServerVersion = doc.GetElementsByTagName("ServerVersion");
                                foreach (System.Xml.XmlNode node in ServerVersion)
                                {
                                    foreach (System.Xml.XmlNode node1 in node)
                                    {
                                        ExchangeVersionBox.Items.Add(node1.Attributes[ExportConfigKeys.DisplayValueKey].Value.ToString());
                                        count++;
                                    }
                                }
                            }
                            // With saved credentials, the saved version is picked by its text;
                            // without them the list falls back to index 0 and the message that
                            // handler just showed is hidden again.
                            if (Settings.GeneralSettings.m_objExchangeUserCredentials != null)
                                this.ExchangeVersionBox.SelectedItem = xmlNode.Attributes[ExportConfigKeys.ValueKey].Value.ToString();
                            else
                            {
                                ExchangeVersionBox.SelectedIndex = 0;
                                if (ServerVersionError.Visible == true) this.ServerVersionError.Visible = false;
                            }

                            // This inner catch keeps a failure while restoring saved values from
                            // stopping the loop over the remaining child nodes.
                            try
                            {
                                if (Settings.GeneralSettings.m_objExchangeUserCredentials != null)
                                {
                                    ActDirIpBox.Text = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeActDirIP;
                                    ActDirIpPicture.Image = Properties.Resources.valid;
                                    ServerIpBox.Text = Settings.GeneralSettings.m_objExchangeUserCredentials.ExchangeServerIP;
                                    ServerIpPicture.Image = Properties.Resources.valid;
                                    // Checking the box raises SameAsAbove_CheckedChanged, which
                                    // clears the directory box and copies the server IP back only
                                    // if it matches the IP pattern; otherwise the handler unchecks
                                    // the box again.
                                    if (string.Equals(ServerIpBox.Text, ActDirIpBox.Text))
                                        SameAsAboveCheck.Checked = true;
                                    else
                                        SameAsAboveCheck.Checked = false;
                                    // A change here raises Subdomain_CheckedChanged, which writes
                                    // the value back into m_boolSearchInSubdomain.
                                    SubdomainCheck.Checked = Settings.GeneralSettings.m_objExchangeUserCredentials.SearchInSubDomain;

                                    if (Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin != null)
                                    {
                                        AdminNameBox.Text = Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin.UserName;
                                        AdminPassBox.Text = Settings.GeneralSettings.m_objExchangeUserCredentials.UserAdmin.Password;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogDebug("Live Exchange Control", "LiveExchange", ex);
                            }

                            break;

                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                m_objLogFile.LogDebug("Live Exchange Control", "LiveExchange", ex);
            }
        }

        #endregion


        /// <summary>
        /// Lets through digits, the dot and control keys such as Backspace; any other typed
        /// character is marked handled and never reaches the box. Text set from code does not pass
        /// through this filter, which is why the Leave handlers check the full pattern.
        /// </summary>
        private void IPValidation_KeyPress(object e, KeyPressEventArgs m)
        {
            if (!Char.IsControl(m.KeyChar) && !Char.IsDigit(m.KeyChar) && m.KeyChar != '.')
                m.Handled = true;
        }

        internal void ValidateServerIp(object e, EventArgs m)
        {
            m_bisValidIP = Regex.IsMatch(ServerIpBox.Text, @"^([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])$");
            if (m_bisValidIP == false)
            {
                ServerIpPicture.Image = Properties.Resources.Invalid;
                // While the directory box mirrors the server box, it is marked invalid too because
                // it holds the same text.
                if (SameAsAboveCheck.Checked) ActDirIpPicture.Image = Properties.Resources.Invalid;
                Settings.ExportModuleState.IsExportEnabled = true;
                Settings.ExportModuleState.IsLogEnabled = true;
            }
            else
            {
                // A valid server IP only updates its own image; the export and log flags are left
                // as they were.
                ServerIpPicture.Image = Properties.Resources.valid;
            }
                
        }
        internal void ValidateActDirIp (object e, EventArgs m)
        {
            
            // Uses the same four-octet pattern as ValidateServerIp, so both boxes accept exactly
            // the same texts.
            m_bisValidIP = Regex.IsMatch(ActDirIpBox.Text, @"^([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])$");
            if ((m_bisValidIP == false) || (!Regex.IsMatch(ActDirIpBox.Text, @"^([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])$")))
            {
                ActDirIpPicture.Image = Properties.Resources.Invalid;
                Settings.ExportModuleState.IsExportEnabled = true;
                Settings.ExportModuleState.IsLogEnabled = true;
            }
            else
            {
                // Only a valid directory IP clears both state flags and hides the invalid IP
                // label.
                ActDirIpPicture.Image = Properties.Resources.valid;
                InvalidIpLabel.Visible = false;
                Settings.ExportModuleState.IsExportEnabled = false;
                Settings.ExportModuleState.IsLogEnabled = false;
            }
        }
        /// <summary>
        /// Both clear methods only hide the shared InvalidIpLabel, since the two boxes share one
        /// error label.
        /// </summary>
        private void ClearServerIpError(object e, EventArgs m)
        {
            if (InvalidIpLabel.Visible) InvalidIpLabel.Visible = false;
        }
        private void ClearActDirIpError(object e, EventArgs m)
        {
            if (InvalidIpLabel.Visible) InvalidIpLabel.Visible = false;
        }

        private void SameAsAbove_CheckedChanged(object e, EventArgs m)
        {
            // Clearing first means unchecking leaves the directory box empty instead of keeping
            // the copied server IP.
            ActDirIpBox.Text = "";

            if (SameAsAboveCheck.Checked)
            {
                if (Regex.IsMatch(ServerIpBox.Text, @"^([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])\.([01]?\d\d?|2[0-4]\d|25[0-5])$"))
                {
                    // The copy is made read-only so the two boxes stay equal; later server edits
                    // are mirrored by sysTextBoxServerIP_TextChanged.
                    ActDirIpBox.Text = ServerIpBox.Text;
                    ActDirIpPicture.Image = Properties.Resources.valid;
                    Settings.ExportModuleState.IsLogEnabled = false;
                    if (Settings.ExportModuleState.IsExportEnabled) Settings.ExportModuleState.IsExportEnabled = false;
                    m_bisValidIP = true;
                    ActDirIpBox.ReadOnly = true;
                    if (InvalidIpLabel.Visible) InvalidIpLabel.Visible = false;
                }
                else
                    SameAsAboveCheck.Checked = false;
            }
            else
            {
                ActDirIpPicture.Image = Properties.Resources.Invalid;
                // Only IsLogEnabled is set when unchecked; IsExportEnabled is left unchanged.
                Settings.ExportModuleState.IsLogEnabled = true;
                ActDirIpBox.ReadOnly = false;
               
            }
        }

        private void ExchangeVersion_SelectedIndexChanged(object e, EventArgs m)
        {
            // Index 0 is treated as no valid version. Index 5 turns on ExportToExchangServer2003
            // and shows a blue note. Any other index turns it off and hides the label.
            if (ExchangeVersionBox.SelectedIndex == 0)
            {
                ServerVersionError.Text = "Invalid server version.";
                ServerVersionError.Font = new Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
                ServerVersionError.ForeColor = System.Drawing.Color.Red;
                ServerVersionError.Location = new System.Drawing.Point(450, 95);
                ServerVersionError.Visible = true;
                Settings.ExportModuleState.IsLogEnabled = true;
            }
            else
            {
                // Of all indexes, only index 5 shows the label in blue instead of red.
                if (ExchangeVersionBox.SelectedIndex == 5)
                {
                    ServerVersionError.Location = new System.Drawing.Point(329, 95);
                    ServerVersionError.Text = "Outlook needs to be configured with Exchange server.";
                    ServerVersionError.Font = new Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, 0);
                    ServerVersionError.ForeColor = System.Drawing.Color.Blue;
                    ServerVersionError.Visible = true;
                    Settings.GeneralSettings.ExportToExchangServer2003 = true;
                }
                else
                {
                    ServerVersionError.Location = new System.Drawing.Point(503, 95);
                    // Whichever text is chosen here, the label is hidden two lines below; index 0
                    // and index 5 both set their own text before showing it.
                    if (ServerVersionError.Text == "Invalid server version.")
                    {
                        ServerVersionError.Text = ExchangeVersionBox.SelectedText;
                    }
                    else
                    {
                        ServerVersionError.Text = "Invalid server version.";
                    }
                    ServerVersionError.Visible = false;
                    Settings.GeneralSettings.ExportToExchangServer2003 = false;
                }
                // Any index other than 0 clears IsLogEnabled, whether or not the note is shown.
                Settings.ExportModuleState.IsLogEnabled = false;
            }
            
        }
        /// <summary>
        /// Runs on user clicks and once from the XML constructor, keeping the shared impersonation
        /// flag and the enabled state of both admin boxes in step with the checkbox.
        /// </summary>
        private void ImpersonateCheck(object e, EventArgs m)
        {
                if (UseAdminCredentialCheck.Checked)
                {
                    Settings.GeneralSettings.m_useImpersonationExch = true;
                    EnableAdminCredentials();                   
                }
                else
                {
                    Settings.GeneralSettings.m_useImpersonationExch = false;
                    DisableAdminCredentials();
                }
            }
        private void DisableAdminCredentials()
        {
            AdminNameBox.Enabled = false;
            AdminPassBox.Enabled = false;
        }
        private void EnableAdminCredentials()
        {
            AdminNameBox.Enabled = true;
            AdminPassBox.Enabled = true;
        }

        /// <summary>
        /// Copies the checkbox state into the shared m_boolSearchInSubdomain setting on every
        /// change, including the one made by the constructor when restoring saved credentials.
        /// </summary>
        private void Subdomain_CheckedChanged(object e, EventArgs m)
        {
            try
            {
                if (SubdomainCheck.Checked)
                {
                    Settings.GeneralSettings.m_boolSearchInSubdomain = true;
                }
                else
                {
                    Settings.GeneralSettings.m_boolSearchInSubdomain = false;
                }

            }
            catch (Exception) { }
               
        }

        /// <summary>
        /// Same key filter as IPValidation_KeyPress, attached to the directory IP box.
        /// </summary>
        private void IPValidation_KeyPress_1(object e, KeyPressEventArgs m)
        {
            if (!Char.IsControl(m.KeyChar) && !Char.IsDigit(m.KeyChar) && m.KeyChar != '.')
                m.Handled = true;
        }

        /// <summary>
        /// Attached to the Validated event of the server IP box; it has no body.
        /// </summary>
        private void sysLabel1_Click(object e, EventArgs m)
        {

        }

        /// <summary>
        /// Attached to the Validating event of the server IP box; it leaves the event arguments
        /// unchanged, so validation is never cancelled.
        /// </summary>
        private void sysTextBoxAdminPassword_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        /// <summary>
        /// Mirrors every change of the server IP into the directory box while Same as above is
        /// checked, including invalid partial text typed before focus leaves.
        /// </summary>
        private void sysTextBoxServerIP_TextChanged(object e, EventArgs m)
        {
            if (SameAsAboveCheck.Checked)
            {
                ActDirIpBox.Text = ServerIpBox.Text;
            }
        }

        /// <summary>
        /// Opens the impersonation help page through the shell's default handler; if starting it
        /// fails, the exception is caught and the click has no other effect.
        /// </summary>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://support.example/exchange-server/how-to-apply-impersonation.html");
            }
            catch (Exception) { }
        }
    }
}
