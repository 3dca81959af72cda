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
        private static readonly string Xml = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), "XML", "BasicExportSettings2.xml");
        private readonly string m_xmlText = File.ReadAllText(Xml);
        private readonly string m_dest = Path.Combine(Path.GetTempPath(), "uitest_" + Guid.NewGuid().ToString("N"));
        private readonly string m_store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["MailboxStorePath"] ?? "MailboxStore", "127.0.0.1");

        public ExportDialogTests()
        {
            Directory.CreateDirectory(m_dest);
        }

        public void Dispose()
        {
            File.WriteAllText(Xml, m_xmlText);
            Directory.Delete(m_dest, true);
            if (Directory.Exists(m_store))
                Directory.Delete(m_store, true);
            GeneralSettings.m_objExchangeUserCredentials = null;
            GeneralSettings.m_useImpersonationExch = false;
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
            tree.Nodes.Add(new TreeNode("a.edb", new[] { mailbox }));
            return tree.Nodes;
        }

        private static ExportOptionView ShowDialog(int type)
        {
            var dialog = new ExportOptionView(true, false);
            dialog.ShowFolderSelTreeView(Tree(), null);
            dialog.Show();
            DialogRunner.Pump();
            typeof(ExportOptionView).GetMethod("sysDataGridViewExportOptionHolder_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dialog, new object[] { null, new DataGridViewCellEventArgs(0, type) });
            return dialog;
        }

        private static void Click(Control form, string button)
        {
            DialogRunner.Find<Button>(form, button).PerformClick();
            DialogRunner.Pump();
        }

        [Fact]
        public void AdvSettingsSavesTheFiltersAndTheNextRunReadsThemBack()
        {
            var from = new DateTime(2019, 3, 4, 10, 20, 30);
            var to = new DateTime(2021, 5, 6, 7, 8, 9);
            var ui = DialogRunner.Run(r =>
            {
                var adv = new ExportSettings(false, "CSV");
                adv.Show();
                DialogRunner.Pump();
                DialogRunner.Find<CheckBox>(adv, "sysCheckBoxDateFilter").Checked = true;
                DialogRunner.Find<DateTimePicker>(adv, "dateTimePickerFromDate").Value = from;
                DialogRunner.Find<DateTimePicker>(adv, "dateTimePickerToDate").Value = to;
                DialogRunner.Find<CheckBox>(adv, "sysChkFilterCategories").Checked = true;
                DialogRunner.Find<CheckBox>(adv, "sysChkBxMail").Checked = false;
                Click(adv, "sysBtnSave");
                Assert.False(adv.Visible);
            });
            Assert.Contains(ui.Alerts, a => a.Contains("Settings saved successfully."));

            GeneralSettings.m_bApplyDateFilter = GeneralSettings.m_bApplyCategories = false;
            GeneralSettings.ExportMails = true;
            new ExportSettings(true, null).GetAllExportSettings(Settings.ExportAs.CSV);
            Assert.True(GeneralSettings.m_bApplyDateFilter);
            Assert.Equal(from, GeneralSettings.m_FromDate);
            Assert.Equal(to, GeneralSettings.m_ToDate);
            Assert.True(GeneralSettings.m_bApplyCategories);
            Assert.False(GeneralSettings.ExportMails);
            Assert.True(GeneralSettings.ExportContacts);
        }

        [Fact]
        public void ExportIsRefusedWithoutATickedFolderOrAnExistingDestination()
        {
            var ui = DialogRunner.Run(r =>
            {
                ExportOptionView dialog = ShowDialog(0);
                TextBox destination = DialogRunner.Find<TextBox>(dialog, "txtbxDestinationPath");
                destination.Text = WindowsPath(m_dest);
                Click(dialog, "sysBtnExport");
                dialog.sysTreeView_ExportList.Nodes[0].Checked = true;
                destination.Text = "";
                Click(dialog, "sysBtnExport");
                destination.Text = WindowsPath(m_dest) + "\\missing";
                Click(dialog, "sysBtnExport");
                Assert.True(dialog.Visible);
                Assert.Equal(new[] { "There is no folder(s) selected", "Please select valid path.", "Path does not exist" },
                    r.Alerts.Select(a => a.Contains("no folder(s)") ? "There is no folder(s) selected" : a.Contains("valid path") ? "Please select valid path." : a.Contains("does not exist") ? "Path does not exist" : a));
            });
        }

        [Fact]
        public void LiveExchangeMappingRefusesAnUnknownMailboxAndExportsAKnownOne()
        {
            Directory.CreateDirectory(m_store);
            File.WriteAllText(Path.Combine(m_store, "Accounts.txt"), "admin@test.local\tsecret\njohn@test.local\tpw\n");
            GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials { UserAdmin = new Credentials("admin@test.local", "secret"), ExchangeServerIP = "127.0.0.1", UseImpersonation = true };
            GeneralSettings.m_useImpersonationExch = true;
            DialogRunner.Run(r =>
            {
                ExportOptionView dialog = ShowDialog(2);
                Assert.Equal(Settings.ExportAs.EXCHANGE, ExportOptionView.ExpAs);
                dialog.sysTreeView_ExportList.Nodes[0].Checked = true;
                Click(dialog, "sysBtnNext");
                var mapping = DialogRunner.Find<MailboxMappingGridControl>(dialog);
                DataGridView grid = mapping.mailboxGrid;
                MethodInfo endEdit = typeof(MailboxMappingGridControl).GetMethod("sysDataGridMailbox_CellEnd_Edit", BindingFlags.NonPublic | BindingFlags.Instance);
                Button export = DialogRunner.Find<Button>(dialog, "sysBtnExport");

                grid[2, 0].Value = "nobody@test.local";
                endEdit.Invoke(mapping, new object[] { grid, new DataGridViewCellEventArgs(2, 0) });
                Assert.Equal("Invalid", grid[3, 0].Tag);
                Assert.True(GeneralSettings.m_bIsMailboxNameInvalid);
                Assert.False(export.Enabled);

                grid[2, 0].Value = "John@test.local ";
                endEdit.Invoke(mapping, new object[] { grid, new DataGridViewCellEventArgs(2, 0) });
                Assert.Equal("Valid", grid[3, 0].Tag);
                Assert.True(export.Enabled);
                Click(dialog, "sysBtnExport");
                Assert.Empty(r.Alerts);
                Assert.False(dialog.ExportCanceled);
                Assert.False(dialog.Visible);
                Assert.Equal("John@test.local", GeneralSettings.m_dtMailboxInfo.Rows[0]["Exchange Mailbox Name"]);
            });
        }

        [Fact]
        public void TheStartGetsTheTickedFoldersTypeAndDestination()
        {
            TreeNodeCollection nodes = Tree();
            bool exported = false;
            DialogRunner.Run(r =>
            {
                var timer = new Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    ExportOptionView dialog = Application.OpenForms.OfType<ExportOptionView>().FirstOrDefault(f => f.Visible);
                    if (dialog == null)
                        return;
                    timer.Stop();
                    dialog.sysTreeView_ExportList.Nodes[0].Nodes[0].Checked = true;
                    DialogRunner.Find<TextBox>(dialog, "txtbxDestinationPath").Text = WindowsPath(m_dest);
                    dialog.ValidateChildren();
                    Click(dialog, "sysBtnExport");
                    if (dialog.Visible)
                        dialog.Close();
                };
                timer.Start();
                exported = Program.ShowExportDialog(nodes);
            });
            Assert.True(exported);
            Assert.Equal(Settings.ExportAs.CSV, ExportOptionView.ExpAs);
            Assert.Equal(WindowsPath(m_dest), GeneralSettings.m_strDestinationFolderPath);
            TreeNode mailbox = GeneralSettings.m_TreeNodeView.Nodes[0].Nodes[0];
            Assert.True(mailbox.Checked && mailbox.Nodes[0].Checked);
            Assert.Same(nodes[0].Nodes[0].Tag, mailbox.Tag);
            var entry = (Settings.FolderNameEntry)GeneralSettings.m_mailboxName_ReaderID_MapHash["R1_M1"];
            Assert.Equal("john@test.local", entry.SanitizedFolderName);
        }
    }
}
