/*
 * Tests MBOX export three ways: a full start on a made EDB with its export dialog driven by code,
 * a run whose output file is a link to /dev/full, and the writer called directly. Each output is
 * read back with MimeKit's mbox parser. Every test works in its own temporary directory, removed
 * in Dispose. The disk-full test sets static export settings, which stay set for later tests in
 * the same process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ExportModule;
using MimeKit;
using Security.Tests.Helpers;
using TORTEZA.DalvoNix;
using TORTEZA.MboxWriter;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace Security.Tests
{
    /// <summary>The MBOX writer (010): one mbox per folder, read back by MimeKit's mbox parser.</summary>
    public class MboxExportTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets a fresh directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "mboxtest_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes a minimal plain-text EML named after the subject and returns a Mail pointing to
        /// it. The subject doubles as file name and as the last part of the mail id, so each
        /// subject must be distinct and valid as a file name.
        /// </summary>
        Mail Eml(string subject, string body)
        {
            Directory.CreateDirectory(dir);
            var path = Path.Combine(dir, subject + ".eml");
            File.WriteAllText(path, "From: a@example.com\r\nTo: b@example.com\r\nSubject: " + subject +
                "\r\nDate: Mon, 1 Jan 2024 10:00:00 +0000\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\n" + body + "\r\n");
            return new Mail { Subject = subject, SenderEmailAddress = "a@example.com", m_strEMLFilePath = path,
                SentOn = new DateTime(2024, 1, 1, 10, 0, 0), m_objMailID = new MailID("r", "m", "f", subject) };
        }

        /// <summary>
        /// Parses messages until the stream ends and checks that each one was preceded by an mbox
        /// "From " separator line.
        /// </summary>
        internal static List<MimeMessage> ReadMbox(string path)
        {
            var messages = new List<MimeMessage>();
            using (var stream = File.OpenRead(path))
            {
                var parser = new MimeParser(stream, MimeFormat.Mbox);
                while (!parser.IsEndOfStream)
                {
                    messages.Add(parser.ParseMessage());
                    Assert.StartsWith("From ", parser.MboxMarker);
                }
            }
            return messages;
        }

        [Fact]
        public void TheStartExportsTheTickedFoldersOfAMadeEdbToMbox()
        {
            Directory.CreateDirectory(dir);
            string edb = EdbMaker.Make(dir, "2003"), outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // The settings XML beside the assembly is saved as text and written back in finally,
            // so every run starts from the same file.
            string xml = Path.Combine(Path.GetDirectoryName(typeof(ExportOptionView).Assembly.Location), "XML", "BasicExportSettings2.xml");
            string xmlText = File.ReadAllText(xml);
            DialogRunner runner;
            try
            {
                runner = DialogRunner.Run(r =>
                {
                    DialogRunner.When<ExportOptionView>(dialog =>
                    {
                        // Calls the private cell-click handler for column 0, row 1, as a click
                        // would; the assertion after the run checks that this selects MBOX.
                        typeof(ExportOptionView).GetMethod("sysDataGridViewExportOptionHolder_CellContentClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                            .Invoke(dialog, new object[] { null, new System.Windows.Forms.DataGridViewCellEventArgs(0, 1) });
                        dialog.sysTreeView_ExportList.Nodes[0].Checked = true;
                        DialogRunner.Find<System.Windows.Forms.TextBox>(dialog, "txtbxDestinationPath").Text = "\\" + outDir.Replace('/', '\\'); // as \\tmp\...: the dialog takes a drive or UNC path
                        // Runs the dialog's validation before the export button is clicked.
                        dialog.ValidateChildren();
                        DialogRunner.Find<System.Windows.Forms.Button>(dialog, "sysBtnExport").PerformClick();
                    });
                    // Main is run with the EDB path as its only argument and must return 0; the
                    // dialog actions above are registered first and run when the dialog appears.
                    Assert.Equal(0, Program.Main(new[] { edb }));
                });
            }
            finally
            {
                File.WriteAllText(xml, xmlText);
            }

            Assert.Equal(Settings.ExportAs.MBOX, ExportOptionView.ExpAs);
            var inbox = ReadMbox(Path.Combine(outDir, "John Smith", "Top of Information Store", "Inbox", "Inbox.mbox"));
            // Demo mode replaces spaces with a marker and appends the reader's id, so the marker
            // is expected and the last 36 characters are cut off before comparing. Order must
            // match EdbMaker.Mails.
            Assert.Equal(EdbMaker.Mails.Select(m => m.Item1.Replace(" ", "PrinoVex_Demo")), inbox.Select(m => m.Subject.Substring(0, m.Subject.Length - 36)));
            Assert.Equal(EdbMaker.Mails.Select(m => m.Item2.Replace(" ", "PrinoVex_Demo")), inbox.Select(m => m.TextBody.Trim().Substring(0, m.TextBody.Trim().Length - 36)));
            // The 2003 attachment's content comes from the .stm the start hands the reader.
            var content = new MemoryStream();
            ((MimePart)inbox.Last().Attachments.Single()).Content.DecodeTo(content);
            Assert.Equal(EdbMaker.AttachmentData, content.ToArray());
            // The completion alert must count all three exported items.
            Assert.Contains(runner.Alerts, a => a.Contains("Export completed. 3 item(s) exported"));
        }

        [Fact]
        public void AFullDiskStopsTheRunAndIsReported()
        {
            var folders = new List<Folder>();
            var reader = ExportSource.Open(dir, "2007", folders);
            var outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            // Inbox.mbox leads to /dev/full, where every write ends with "disk full" (ENOSPC).
            System.Diagnostics.Process.Start("ln", "-s /dev/full \"" + Path.Combine(outDir, "Inbox.mbox") + "\"").WaitForExit();
            // With hierarchy off, the Inbox mbox is expected directly in outDir, which is where
            // the link sits.
            Settings.GeneralSettings.m_strDestinationFolderPath = outDir;
            Settings.GeneralSettings.m_bMaintainFolderHirarchy = Settings.GeneralSettings.m_bSkipSystemFolder = false;
            Settings.GeneralSettings.m_bRemoveEmptyFolders = true;
            Settings.GeneralSettings.m_bApplyCategories = Settings.GeneralSettings.m_bApplyDateFilter = false;

            var run = ExportRun.Run(reader, folders, Settings.ExportAs.MBOX, false);

            // The single folder that failed counts once, with no successes.
            Assert.True(run.DiskFull);
            Assert.Equal(0, run.SuccessCount);
            Assert.Equal(1, run.FailureCount);
            // No mbox for a later folder may appear, which shows the run stopped at the full disk.
            Assert.False(File.Exists(Path.Combine(outDir, "Items.mbox")));
            Assert.Contains("disk is full", run.GetSummary());
        }

        [Fact]
        public void EachFolderGetsItsMboxWithItsMailsAndFromLinesQuoted()
        {
            var outDir = Path.Combine(dir, "out");
            // The writer is built directly with outDir as its path, and each successful item is
            // collected through OnExportSuccess.
            var writer = new MboxWriterFactory().CreateInstance(new CreateWriterParams { p_strPath = outDir });
            var done = new List<ItemInfo>();
            writer.OnExportSuccess += done.Add;
            var inbox = new Folder(new FolderID("r", "m", "1"), "John Smith", "0", "Inbox", false);
            var sent = new Folder(new FolderID("r", "m", "2"), "John Smith", "0", "Sent Items", false);
            // One CreateParams object is reused; only its message changes between calls.
            var item = new CreateParams { DestinationFolderPath = outDir };

            Assert.True(writer.AddFolder(inbox));
            item.objGenericMsgItem = Eml("One", "Hello\r\nFrom here on it is quoted.\r\nBye");
            Assert.True(writer.AddItem(inbox, item));
            item.objGenericMsgItem = Eml("Two", "Second");
            Assert.True(writer.AddItem(inbox, item));
            Assert.True(writer.AddFolder(sent));
            item.objGenericMsgItem = Eml("Three", "Third");
            Assert.True(writer.AddItem(sent, item));
            // made.eml is never written, so this item succeeds only if the writer composes the
            // message from the Mail's own fields; it must appear as "Made" in Sent Items.
            item.objGenericMsgItem = new Mail { Subject = "Made", m_strEMLFilePath = Path.Combine(dir, "made.eml") };
            Assert.True(writer.AddItem(sent, item));
            // A Mail with neither an EML file path nor sender data must be refused, and it raises
            // no success event.
            item.objGenericMsgItem = new Mail { Subject = "No MIME" };
            Assert.False(writer.AddItem(sent, item));
            // The files are read only after Release, once the writer has finished them.
            writer.Release();

            var inboxMails = ReadMbox(Path.Combine(outDir, "Inbox.mbox"));
            Assert.Equal(new[] { "One", "Two" }, inboxMails.Select(m => m.Subject));
            Assert.Contains("\n>From here on it is quoted.\n", inboxMails[0].TextBody.Replace("\r\n", "\n"));
            Assert.Equal(new[] { "Three", "Made" }, ReadMbox(Path.Combine(outDir, "Sent Items.mbox")).Select(m => m.Subject));
            // Four of the five items succeeded; the refused one is not counted.
            Assert.Equal(4, done.Count);
        }
    }
}
