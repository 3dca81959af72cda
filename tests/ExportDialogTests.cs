/*
 * Tests for the export dialog, its Adv. Settings form and the export-type grid. Each test runs its
 * form through DialogRunner and checks two things: the alert texts the runner collects, and the
 * static GeneralSettings fields the forms fill. Saves in Adv. Settings rewrite the shipped XML
 * settings file, and Accounts writes server folders into the mailbox store. xUnit builds a new
 * instance for each test, so the constructor and Dispose bracket every test. Dispose restores the
 * XML text, deletes those folders and resets the statics, so no test sees another's saved state.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExportModule;
using ExportModule.UserControls;
using Security.Tests.Helpers;
using TORTEZA.DalvoNix;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using GeneralSettings = ExportModule.Settings.GeneralSettings;

namespace Security.Tests
{
    /// <summary>The export dialog (ExportOptionView), Adv. Settings (ExportSettings) and the start's
    /// Program.ShowExportDialog, on the settings file shipped beside the program.</summary>
    public class ExportDialogTests : IDisposable
    {
        /// <summary>
        /// The settings file beside the ExportOptionView assembly, under XML. Saving in Adv.
        /// Settings writes to it, and a later ExportSettings reads it back.
        /// </summary>
        private static readonly string Xml = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), "XML", "BasicExportSettings2.xml");
        /// <summary>
        /// Snapshot taken when the instance is built, before any test step can save. Dispose writes
        /// it back.
        /// </summary>
        private readonly string m_xmlText = File.ReadAllText(Xml);
        /// <summary>
        /// One fresh folder under the temp path per test. The "N" format gives 32 hex digits with
        /// no dashes.
        /// </summary>
        private readonly string m_dest = Path.Combine(Path.GetTempPath(), "uitest_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Relative to the assembly folder, with "MailboxStore" used when the MailboxStorePath app
        /// setting is absent. An absolute setting comes back unchanged from Path.Combine.
        /// </summary>
        private static readonly string Store = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), ConfigurationManager.AppSettings["MailboxStorePath"] ?? "MailboxStore");

        public ExportDialogTests()
        {
            // The destination must exist, so the only difference in the "Path does not exist" case
            // is the added \missing folder.
            Directory.CreateDirectory(m_dest);
        }

        /// <summary>
        /// The order matters: XML first, then the temp destination, then the two server folders
        /// Accounts can create, then the statics.
        /// </summary>
        public void Dispose()
        {
            File.WriteAllText(Xml, m_xmlText);
            Directory.Delete(m_dest, true);
            foreach (string server in new[] { "127.0.0.1", "outlook.office365.com" })
                if (Directory.Exists(Path.Combine(Store, server)))
                    Directory.Delete(Path.Combine(Store, server), true);
            // Chained assignment: both credential objects become null.
            GeneralSettings.m_objExchangeUserCredentials = GeneralSettings.m_objO365UserCredentials = null;
            // Impersonation flags and the admin-check result set by the Exchange and Office 365
            // tests.
            GeneralSettings.m_useImpersonationExch = GeneralSettings.m_UseImpersonationO365 = GeneralSettings.m_bIsvalidAdminCredentials = false;
            GeneralSettings.ExportToExchangServer2003 = false;
        }

        /// <summary>The destination typed as the dialog's Windows path check wants it (\\tmp\...);
        /// MONO_IOMAP maps it to /tmp/....</summary>
        private string WindowsPath(string path) => "\\" + path.Replace('/', '\\');

        private static TreeNodeCollection Tree()
        {
            TreeNode Node(string text, NodeType type) => new TreeNode(text)
            {
                Tag = new NodeInfo { Nodetype = type, FilePath = "a.edb", Fldr = new Folder(new FolderID("R1", "M1", text), "a.edb_john@test.local", null, text, false) }
            };
            TreeNode mailbox = Node("john@test.local", NodeType.Folder_ExportFolderStoreNode);
            mailbox.Nodes.Add(Node("Inbox", NodeType.Folder_ExportFolderNode));
            var tree = new TreeView();
            // This TreeNode constructor adds the mailbox node, and with it Inbox, as children of
            // the root.
            tree.Nodes.Add(new TreeNode("a.edb", new[] { mailbox }));
            // The collection still belongs to the unshown TreeView built above.
            return tree.Nodes;
        }

        /// <summary>A server of the local mailbox store (the stand-in ADOperations reads) with its accounts.</summary>
        private static void Accounts(string server, string accounts)
        {
            // CreateDirectory does nothing if the folder exists. Each Accounts.txt line holds an
            // account, a tab and its password.
            Directory.CreateDirectory(Path.Combine(Store, server));
            File.WriteAllText(Path.Combine(Store, server, "Accounts.txt"), accounts);
        }

        /// <summary>
        /// Finds a button by name and clicks it. Pump then lets the click's handlers and any
        /// message boxes run before the test's next step.
        /// </summary>
        private static void Click(Control form, string button)
        {
            DialogRunner.Find<Button>(form, button).PerformClick();
            DialogRunner.Pump();
        }

        /// <summary>
        /// The dates carry seconds, so the read-back proves full date-time precision survives the
        /// save.
        /// </summary>
        [Fact]
        public void AdvSettingsSavesTheFiltersAndTheNextRunReadsThemBack()
        {
            var from = new DateTime(2019, 3, 4, 10, 20, 30);
            var to = new DateTime(2021, 5, 6, 7, 8, 9);
            var ui = DialogRunner.Run(r =>
            {
                var adv = new ExportSettings(false, "CSV");
                adv.Show();
                // Pumped after Show so the form's load work is done before its controls are set.
                DialogRunner.Pump();
                DialogRunner.Find<CheckBox>(adv, "sysCheckBoxDateFilter").Checked = true;
                DialogRunner.Find<DateTimePicker>(adv, "dateTimePickerFromDate").Value = from;
                DialogRunner.Find<DateTimePicker>(adv, "dateTimePickerToDate").Value = to;
                DialogRunner.Find<CheckBox>(adv, "sysChkFilterCategories").Checked = true;
                DialogRunner.Find<CheckBox>(adv, "sysChkBxMail").Checked = false;
                Click(adv, "sysBtnSave");
                // A successful save is expected to hide the form.
                Assert.False(adv.Visible);
            });
            Assert.Contains(ui.Alerts, a => a.Contains("Settings saved successfully."));

            // Set opposite to what was saved, so the assertions below can only pass through the
            // read from the XML.
            GeneralSettings.m_bApplyDateFilter = GeneralSettings.m_bApplyCategories = false;
            GeneralSettings.ExportMails = true;
            new ExportSettings(true, null).GetAllExportSettings(Settings.ExportAs.CSV);
            Assert.True(GeneralSettings.m_bApplyDateFilter);
            Assert.Equal(from, GeneralSettings.m_FromDate);
            Assert.Equal(to, GeneralSettings.m_ToDate);
            Assert.True(GeneralSettings.m_bApplyCategories);
            Assert.False(GeneralSettings.ExportMails);
            // Only the mail box was unticked, so contacts are expected to read back as ticked.
            Assert.True(GeneralSettings.ExportContacts);
        }

        [Fact]
        public void LiveExchangeAdvSettingsSavesTheServerAndTheVersionPicked()
        {
            var ui = DialogRunner.Run(r =>
            {
                var adv = new ExportSettings(false, "LIVE EXCHANGE");
                adv.Show();
                DialogRunner.Pump();
                DialogRunner.Find<CheckBox>(adv, "sysChkUseAdminCredential").Checked = true;
                DialogRunner.Find<TextBox>(adv, "sysTxtBxAdminName").Text = "admin@test.local";
                DialogRunner.Find<TextBox>(adv, "sysTxtBxAdminPass").Text = "secret";
                DialogRunner.Find<TextBox>(adv, "sysTxtServerIP").Text = "127.0.0.1";
                DialogRunner.Find<TextBox>(adv, "sysTxtActDirIP").Text = "127.0.0.1";
                var server = DialogRunner.Find<LiveExchange>(adv);
                // Setting Text in code raises no Leave event, so the private Leave handlers are
                // invoked directly with a null sender.
                foreach (string leave in new[] { "ValidateServerIp", "ValidateActDirIp" })
                    typeof(LiveExchange).GetMethod(leave, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(server, new object[] { null, EventArgs.Empty });
                ComboBox version = DialogRunner.Find<ComboBox>(adv, "comBxExchangeVersion");
                version.SelectedIndex = 5;
                // Guards the item order that index 5 relies on.
                Assert.Equal("Exchange 2003", version.SelectedItem);
                Click(adv, "sysBtnSave");
            });
            Assert.Contains(ui.Alerts, a => a.Contains("Settings saved successfully."));
            ExchangeUserCredentials saved = GeneralSettings.m_objExchangeUserCredentials;
            Assert.Equal("admin@test.local", saved.UserAdmin.UserName);
            Assert.Equal("127.0.0.1", saved.ExchangeServerIP);
            Assert.Equal(ExchangeVersion.Exchange2003, saved.ExchangeVersion);
            // Picking Exchange 2003 together with the ticked admin credential is expected to set
            // all three flags.
            Assert.True(GeneralSettings.ExportToExchangServer2003 && GeneralSettings.m_useImpersonationExch && saved.UseImpersonation);
            // The save wrote the chosen version into the settings file. Dispose restores the file
            // afterwards.
            Assert.Contains("value=\"Exchange 2003\"", File.ReadAllText(Xml));

            // A later session reads the saved server back on the type click (the password is not).
            GeneralSettings.m_objExchangeUserCredentials = null;
            // Cleared so the values checked below must come from the XML.
            GeneralSettings.ExportToExchangServer2003 = GeneralSettings.m_useImpersonationExch = false;
            new ExportSettings(true, null).GetAllExportSettings(Settings.ExportAs.EXCHANGE);
            ExchangeUserCredentials read = GeneralSettings.m_objExchangeUserCredentials;
            // Compared as arrays: admin name, server IP, then Active Directory IP.
            Assert.Equal(new[] { "admin@test.local", "127.0.0.1", "127.0.0.1" }, new[] { read.UserAdmin.UserName, read.ExchangeServerIP, read.ExchangeActDirIP });
            Assert.Equal(ExchangeVersion.Exchange2003, read.ExchangeVersion);
            Assert.True(GeneralSettings.ExportToExchangServer2003 && GeneralSettings.m_useImpersonationExch && read.UseImpersonation);
        }

        /// <summary>
        /// Three refusals in order: a valid path with nothing ticked, an empty path after the root
        /// node is ticked, and then a folder that does not exist.
        /// </summary>
        [Fact]
        public void ExportIsRefusedWithoutATickedFolderOrAnExistingDestination()
        {
            var ui = DialogRunner.Run(r =>
            {
                var dialog = new ExportOptionView(true, false);
                dialog.ShowFolderSelTreeView(Tree(), null);
                dialog.Show();
                DialogRunner.Pump();
                // Clicks column 0, row 0 of the export-option grid through its private handler.
                // DataGridViewCellEventArgs takes the column index first.
                typeof(ExportOptionView).GetMethod("sysDataGridViewExportOptionHolder_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, new DataGridViewCellEventArgs(0, 0) });
                TextBox destination = DialogRunner.Find<TextBox>(dialog, "txtbxDestinationPath");
                destination.Text = WindowsPath(m_dest);
                Click(dialog, "sysBtnExport");
                // Ticking the root node covers the mailbox and Inbox below it.
                dialog.sysTreeView_ExportList.Nodes[0].Checked = true;
                destination.Text = "";
                Click(dialog, "sysBtnExport");
                destination.Text = WindowsPath(m_dest) + "\\missing";
                Click(dialog, "sysBtnExport");
                // No refusal is expected to close the dialog.
                Assert.True(dialog.Visible);
                // Each alert is mapped to a fixed text by a phrase it contains, so the comparison
                // checks count and order only. Any other alert stays as it is and fails the match.
                Assert.Equal(new[] { "There is no folder(s) selected", "Please select valid path.", "Path does not exist" },
                    r.Alerts.Select(a => a.Contains("no folder(s)") ? "There is no folder(s) selected" : a.Contains("valid path") ? "Please select valid path." : a.Contains("does not exist") ? "Path does not exist" : a));
            });
        }

        [Fact]
        public void Office365AdminIsCheckedAndSavedInAdvSettings()
        {
            // The admin's store entry has password secret, the same one typed below.
            Accounts("outlook.office365.com", "admin@test.onmicrosoft.com\tsecret\njohn@test.onmicrosoft.com\tpw\n");
            var ui = DialogRunner.Run(r =>
            {
                var adv = new ExportSettings(false, "office365");
                adv.Show();
                DialogRunner.Pump();
                var admin = DialogRunner.Find<O365ImpersonationControl>(adv);
                DialogRunner.Find<CheckBox>(admin, "sysChkUseImpersonation").Checked = true;
                DialogRunner.Find<TextBox>(admin, "sysTxtAdminName").Text = "ADMIN@test.onmicrosoft.com";
                DialogRunner.Find<TextBox>(admin, "sysTxtAdminPass").Text = "secret";
                // A carriage return ('\r') through the private KeyPress handler triggers the admin
                // check, as pressing Enter would.
                typeof(O365ImpersonationControl).GetMethod("sysTxtAdminName_KeyPress1", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(admin, new object[] { null, new KeyPressEventArgs('\r') });
                Assert.True(GeneralSettings.m_bIsvalidAdminCredentials);
                Assert.Equal("admin@test.onmicrosoft.com", DialogRunner.Find<TextBox>(admin, "sysTxtAdminName").Text);
                Click(adv, "sysBtnSave");
            });
            // Exactly one alert is allowed. A failed admin check, or any other message, would add
            // a second one.
            Assert.Equal(new[] { "Settings saved successfully." }, ui.Alerts.Select(a => a.Contains("saved successfully") ? "Settings saved successfully." : a));
            Assert.Equal("admin@test.onmicrosoft.com", GeneralSettings.m_objO365UserCredentials.UserAdmin.UserName);
            Assert.True(GeneralSettings.m_UseImpersonationO365);
        }

        [Fact]
        public void WithoutTheTreeALiveExchangeMailboxThatPassesItsCheckKeepsItsName()
        {
            Accounts("127.0.0.1", "john@test.local\tpw\n");
            // The server IP matches the store folder Accounts just created.
            GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials { ExchangeServerIP = "127.0.0.1" };
            DialogRunner.Run(r =>
            {
                var dialog = new ExportOptionView(false, false);
                dialog.Show();
                DialogRunner.Pump();
                // Column 0, row 2 of the option grid, the third export type.
                typeof(ExportOptionView).GetMethod("sysDataGridViewExportOptionHolder_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, new DataGridViewCellEventArgs(0, 2) });
                var check = DialogRunner.Find<UserValidationControl>(dialog);
                TextBox name = DialogRunner.Find<TextBox>(check, "sysTextBoxSamActName");
                name.Text = "john@test.local";
                // Without impersonation the user enters the mailbox's own password.
                TextBox password = DialogRunner.Find<TextBox>(check, "sysTxtPass");
                Assert.True(password.Visible);
                Assert.Equal("", password.Text);
                password.Text = "pw";
                // A passing check is expected to enable Export and leave the typed name unchanged.
                Click(check, "sysBtnValidate");
                Assert.True(DialogRunner.Find<Button>(dialog, "sysBtnExport").Enabled);
                Assert.Equal("john@test.local", name.Text);
            });
        }
    }
}
