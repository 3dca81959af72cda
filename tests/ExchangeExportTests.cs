/*
 * Runs exchange-type exports against a mailbox store kept on disk, where each server is a folder
 * with an Accounts.txt list and each mailbox a folder of XML items. The tests either drive the
 * whole program through its dialogs, or set the static GeneralSettings credentials and mailbox
 * table themselves and call the export run or mailbox writer directly. They then check the files
 * written under store, host, mapped mailbox and source mailbox. The settings file, the store and
 * the statics are shared, so Dispose puts each back and the next test starts from the same state.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ExportModule;
using ExportModule.UserControls;
using Security.Tests.Helpers;
using TORTEZA.DalvoNix;
using TORTEZA.Reader.Reader2;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;
using static ExportModule.Settings;

namespace Security.Tests
{
    /// <summary>
    /// LIVE EXCHANGE and Office 365 export: a made EDB read by the EDB reader, exported by the
    /// export run (one mailbox writer per mapped mailbox, 016 over the Independentsoft stand-in)
    /// into the local mailbox store.
    /// </summary>
    public class ExchangeExportTests : IDisposable
    {
        /// <summary>
        /// The store sits beside the export assembly, under the MailboxStorePath app setting or
        /// "MailboxStore" when that setting is absent; Dispose deletes it, so each test builds its
        /// server folders again.
        /// </summary>
        readonly string store = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), ConfigurationManager.AppSettings["MailboxStorePath"] ?? "MailboxStore");
        /// <summary>
        /// Each test gets its own temp folder, because xUnit makes a new class instance for every
        /// test case.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "exchtest_" + Guid.NewGuid().ToString("N"));
        static readonly string Xml = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), "XML", "BasicExportSettings2.xml");
        /// <summary>
        /// The settings file's text is read at construction so that Dispose can write it back after
        /// the Adv. Settings dialog's Save has changed it.
        /// </summary>
        readonly string xmlText = File.ReadAllText(Xml);

        public void Dispose()
        {
            File.WriteAllText(Xml, xmlText);
            foreach (string d in new[] { dir, store })
                if (Directory.Exists(d)) Directory.Delete(d, true);
            // These statics outlive the test instance, so they are reset here, or a later test
            // would inherit one test's credentials, impersonation flags or mailbox rows.
            GeneralSettings.m_objExchangeUserCredentials = GeneralSettings.m_objO365UserCredentials = null;
            GeneralSettings.m_useImpersonationExch = GeneralSettings.m_UseImpersonationO365 = false;
            GeneralSettings.m_dtMailboxInfo = new DataTable();
        }

        /// <summary>A server folder of the store with its accounts.</summary>
        void Server(string host, params string[] accounts)
        {
            Directory.CreateDirectory(Path.Combine(store, host));
            // Each account line is an address and a password joined by a tab.
            File.WriteAllLines(Path.Combine(store, host, "Accounts.txt"), accounts);
        }

        /// <summary>
        /// From the start: the made database opened, the type picked in the export dialog, every
        /// folder ticked, the source mailbox mapped on the mapping page (an unknown mailbox is
        /// refused there, john@contoso.com passes), Export; the export run then writes into the store.
        /// </summary>
        [Theory]
        [InlineData(2, "127.0.0.1")]
        [InlineData(3, "outlook.office365.com")]
        public void TheStartExportsTheTickedFoldersIntoTheMappedMailboxWithTheirItemsAndAttachments(int type, string host)
        {
            Server(host, "admin@contoso.com\tAdm1n!", "john@contoso.com\tJ0hn!");
            // For Office 365 (type 3), the credentials and impersonation go straight into the
            // statics, because only the Live Exchange branch fills the Adv. Settings dialog.
            if (type == 3)
            {
                GeneralSettings.m_objO365UserCredentials = new ExchangeUserCredentials { UserAdmin = new Credentials("admin@contoso.com", "Adm1n!"), UseImpersonation = true };
                GeneralSettings.m_UseImpersonationO365 = true;
            }
            // Writes Mailbox2010.edb into the temp folder; Main later gets that path with the
            // version.
            string edb = EdbMaker.Make(dir, "2010");
            var checks = new List<string>();
            // The body runs on an STA thread with a message loop. Each When only arms a timer, so
            // the handlers act later, once Main's dialogs are shown.
            DialogRunner runner = DialogRunner.Run(r =>
            {
                DialogRunner.When<ExportOptionView>(dialog =>
                {
                    // Calls the private click handler with row index type, which picks the export
                    // type as a click on that row would.
                    typeof(ExportOptionView).GetMethod("sysDataGridViewExportOptionHolder_CellContentClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(dialog, new object[] { null, new DataGridViewCellEventArgs(0, type) });
                    if (type == 2)
                    {
                        // Live Exchange: the admin and the server entered in Adv. Settings and saved.
                        DialogRunner.When<ExportSettings>(adv =>
                        {
                            DialogRunner.Find<CheckBox>(adv, "sysChkUseAdminCredential").Checked = true;
                            DialogRunner.Find<TextBox>(adv, "sysTxtBxAdminName").Text = "admin@contoso.com";
                            DialogRunner.Find<TextBox>(adv, "sysTxtBxAdminPass").Text = "Adm1n!";
                            DialogRunner.Find<TextBox>(adv, "sysTxtServerIP").Text = host;
                            // Calls the server check directly, as if the IP box had been validated
                            // by the UI.
                            typeof(LiveExchange).GetMethod("ValidateServerIp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(DialogRunner.Find<LiveExchange>(adv), new object[] { null, EventArgs.Empty });
                            DialogRunner.Find<CheckBox>(adv, "sysChkBxSame").Checked = true;
                            DialogRunner.Find<ComboBox>(adv, "comBxExchangeVersion").SelectedItem = "Exchange 2010";
                            DialogRunner.Find<Button>(adv, "sysBtnSave").PerformClick();
                        });
                        DialogRunner.Find<Button>(dialog, "sysBtnAdvSettings").PerformClick();
                    }
                    dialog.sysTreeView_ExportList.Nodes[0].Checked = true;
                    DialogRunner.Find<Button>(dialog, "sysBtnNext").PerformClick();
                    // Lets the next page build before Find searches for the mapping grid.
                    DialogRunner.Pump();
                    var mapping = DialogRunner.Find<MailboxMappingGridControl>(dialog);
                    Button export = DialogRunner.Find<Button>(dialog, "sysBtnExport");
                    // The unknown mailbox goes first. After each entry the end-edit handler
                    // validates the cell, and the status cell's Tag and whether Export is enabled
                    // are recorded, giving "Invalid False" and then "Valid True".
                    foreach (string mailbox in new[] { "nobody@contoso.com", "john@contoso.com" })
                    {
                        mapping.mailboxGrid[2, 0].Value = mailbox;
                        typeof(MailboxMappingGridControl).GetMethod("sysDataGridMailbox_CellEnd_Edit", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(mapping, new object[] { mapping.mailboxGrid, new DataGridViewCellEventArgs(2, 0) });
                        checks.Add(mapping.mailboxGrid[3, 0].Tag + " " + export.Enabled);
                    }
                    export.PerformClick();
                });
                // Main is called inside the runner so its dialogs live on the runner's thread; 0
                // is its success code.
                Assert.Equal(0, Program.Main(new[] { edb, "2010" }));
            });

            // The unknown mailbox is refused by the mapping page's validation, the known one passes.
            Assert.Equal(new[] { "Invalid False", (type == 2 ? "Valid" : "valid") + " True" }, checks);
            // 9 is the three Inbox mails plus the six items of the Items folder.
            Assert.Contains("9 item(s) exported, 0 item(s) failed", runner.Alerts.Last());
            string top = Path.Combine(store, host, "john@contoso.com", EdbMaker.MailboxName, "Top of Information Store");
            string[] mails = Directory.GetFiles(Path.Combine(top, "Inbox"), "*.xml");
            // Demo run: the reader garbles subjects after their first word.
            Assert.All(EdbMaker.Mails, m => Assert.Single(mails, f => ((string)XElement.Load(f).Element("Subject")).StartsWith(m.Item1.Split(' ')[0])));
            string signed = mails.Single(f => ((string)XElement.Load(f).Element("Subject")).StartsWith("Signed"));
            // An attachment is stored in a folder named after its mail's file without the
            // extension, plus ".attachments".
            Assert.Equal(EdbMaker.AttachmentData, File.ReadAllBytes(Path.Combine(Path.ChangeExtension(signed, null) + ".attachments", EdbMaker.AttachmentName)));
            // Each item file's root element name is its item kind; the names are sorted so file
            // order does not matter.
            Assert.Equal(new[] { "Appointment", "Contact", "DistributionList", "Journal", "Note", "Task" },
                Directory.GetFiles(Path.Combine(top, "Items"), "*.xml").Select(f => XElement.Load(f).Name.LocalName).OrderBy(n => n));
            Assert.False(Directory.Exists(Path.Combine(store, host, "admin@contoso.com", EdbMaker.MailboxName)));
        }

        [Fact]
        public void AWrongMailboxPasswordFailsTheLogonAndEveryItemOfTheMailbox()
        {
            Server("127.0.0.1", "john@contoso.com\tJ0hn!");
            var folders = new List<Folder>();
            IReader2 reader = ExportSource.Open(dir, "2010", folders);
            // Dropping the root folder leaves only Inbox and Items, the folders that hold the nine
            // items counted below.
            folders.RemoveAll(f => f.m_strFolderName == "Top of Information Store");
            // The mailbox table and credentials as the dialog leaves them: no impersonation, the
            // mailbox signs in with the password typed in its row.
            GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials { UserAdmin = new Credentials("john@contoso.com", "wrong"), ExchangeServerIP = "127.0.0.1" };
            var table = new DataTable();
            // These are the mailbox table's columns as the dialog leaves them.
            foreach (string column in new[] { "File Path", "Selected Mailbox Name", "Exchange Mailbox Name", "Account Password", "ReaderId_MailboxId" })
                table.Columns.Add(column);
            var id = folders[0].m_objFolderID.m_objMailboxId;
            table.Rows.Add(dir, EdbMaker.MailboxName, "john@contoso.com", "wrong", id.m_strReaderID + "_" + id.m_strMailboxID);
            GeneralSettings.m_dtMailboxInfo = table;

            ExportRun run = ExportRun.Run(reader, folders, ExportAs.EXCHANGE, false);

            Assert.Equal(0, run.SuccessCount);
            // The three mails and the Items folder's six items.
            Assert.Equal(9, run.FailureCount);
            // Only the first failure's message is checked; it must mention the logon.
            Assert.Contains("logged on", run.Failures[0].ErrorMsg);
            // A failed logon must leave no mailbox folder behind.
            Assert.False(Directory.Exists(Path.Combine(store, "127.0.0.1", "john@contoso.com")));
        }

        [Fact]
        public void AContactKeepsItsBirthdayAndAnniversaryInTheMailbox()
        {
            Server("127.0.0.1", "john@contoso.com\tJ0hn!");
            Directory.CreateDirectory(dir);
            GeneralSettings.m_objExchangeUserCredentials = new ExchangeUserCredentials { UserAdmin = new Credentials("john@contoso.com", "J0hn!"), ExchangeServerIP = "127.0.0.1" };
            var table = new DataTable();
            foreach (string column in new[] { "File Path", "Selected Mailbox Name", "Exchange Mailbox Name", "Account Password", "ReaderId_MailboxId" })
                table.Columns.Add(column);
            // "r_m" matches the reader id "r" and mailbox id "m" of the FolderID below, which
            // links this row to the folder.
            table.Rows.Add(dir, EdbMaker.MailboxName, "john@contoso.com", "J0hn!", "r_m");
            GeneralSettings.m_dtMailboxInfo = table;
            var folder = new Folder(new FolderID("r", "m", "f"), EdbMaker.MailboxName, "p", "Contacts", false)
            {
                m_folderPath = EdbMaker.MailboxName + "\\Contacts", m_FolderType = FolderType.Contact
            };
            // Both dates have no time of day, so the stored values end in T00:00:00.
            var contact = new ContactItem { FullName = "Mary Major", Subject = "Mary Major", Birthday = new DateTime(1990, 5, 10), Anniversary = new DateTime(2015, 6, 20) };

            var writer = new MailboxExportWriter(ExportAs.EXCHANGE, dir);
            Assert.True(writer.AddItem(folder, new TORTEZA.Writer.CreateParams { objGenericMsgItem = contact, DestinationFolderPath = dir, TempStorageFolderPath = dir }));
            writer.Release();

            // The contact must be the only XML file in the mapped mailbox's Contacts folder;
            // Single fails on none or more.
            XElement stored = XElement.Load(Directory.GetFiles(Path.Combine(store, "127.0.0.1", "john@contoso.com", EdbMaker.MailboxName, "Contacts"), "*.xml").Single());
            Assert.Equal("1990-05-10T00:00:00", (string)stored.Element("Birthday"));
            // The anniversary is stored under the element name WeddingAnniversary.
            Assert.Equal("2015-06-20T00:00:00", (string)stored.Element("WeddingAnniversary"));
        }
    }
}
