/*
 * Exercises the CSV writer end to end, both through the export run and directly through the writer
 * factory. The two run tests open a generated source with ExportSource.Open, configure the static
 * Settings.GeneralSettings, call ExportRun.Run and check the files and counts it leaves under an
 * out folder. The other tests build a writer with Writer, feed items with Add or AddItem, call
 * Release and only then read the files back with Lines. Every test works inside its own temporary
 * directory, which Dispose deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CSVWriter;
using ExportModule;
using TORTEZA.DalvoNix;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Security.Tests.Helpers;
using Xunit;

namespace Security.Tests
{
    /// <summary>The CSV writer (014 over 013's CSVExport) with the columns the export run gives it.</summary>
    public class CsvExportTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, and xUnit makes a new instance per
        /// test, so no two tests share a folder.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "csvtest_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Every item sent through Add comes from this folder, and the tests that use Add read
        /// their rows from Inbox.csv.
        /// </summary>
        readonly Folder inbox = new Folder(new FolderID("r", "m", "f"), "John Smith", "p", "Inbox", false);
        /// <summary>
        /// Filled by the OnExportSuccess handler, so it holds one entry per item the writer reports
        /// as exported.
        /// </summary>
        readonly List<ItemInfo> done = new List<ItemInfo>();

        public void Dispose()
        {
            // Guarded because Directory.Delete throws when the folder is missing; the true flag
            // also removes subfolders such as out, Friends and Work.
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>
        /// The writer uses the column headers the export run gives Inbox.csv, so direct tests see
        /// the same columns as a real run; the default sizeLimit of 0 is passed through unchanged.
        /// </summary>
        IWriter Writer(Mode mode, long sizeLimit = 0)
        {
            // Created before the factory call so the writer has an existing folder to write into.
            Directory.CreateDirectory(dir);
            var writer = new CSV_Writer_Factory().CreateInstance(new CreateWriterParams
            {
                objMode = mode, p_strPath = dir, SizeLimit = sizeLimit, csv_headers = ExportRun.CsvHeaders("Inbox.csv")
            });
            writer.DiskFullContinue = true;
            // Each item the writer reports as exported is appended to done.
            writer.OnExportSuccess += done.Add;
            return writer;
        }

        /// <summary>
        /// The subject is also the last part of the MailID, so mails with different subjects get
        /// different IDs; with no attachments the list is empty rather than null.
        /// </summary>
        static Mail Mail(string subject, string body, params Attachment[] attachments)
        {
            return new Mail
            {
                Subject = subject, Body = body, m_objIPMClassType = IPMClassType.Mail,
                m_objMailID = new MailID("r", "m", "f", subject), Attachments = new ArrayList(attachments)
            };
        }

        /// <summary>
        /// Destination and temp storage both point at dir, so rows land in files directly under the
        /// test folder; the writer's own result is returned for the tests to assert.
        /// </summary>
        bool Add(IWriter writer, GenericMessageItem item)
        {
            return writer.AddItem(inbox, new TORTEZA.Writer.CreateParams
            {
                objGenericMsgItem = item, DestinationFolderPath = dir, TempStorageFolderPath = dir
            });
        }

        /// <summary>
        /// Empty lines are dropped so a trailing newline never counts as a row; a missing file
        /// makes File.ReadAllLines throw.
        /// </summary>
        string[] Lines(string name)
        {
            return File.ReadAllLines(Path.Combine(dir, name)).Where(l => l.Length > 0).ToArray();
        }

        [Fact]
        public void MadeEdbExportsToCsvFilesThroughTheExportRun()
        {
            var folders = new List<Folder>();
            var reader = ExportSource.Open(dir, "2010", folders);
            var outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            Settings.GeneralSettings.m_strDestinationFolderPath = outDir;
            Settings.GeneralSettings.m_bMaintainFolderHirarchy = true;
            Settings.GeneralSettings.m_bRemoveEmptyFolders = Settings.GeneralSettings.m_bSkipSystemFolder = false;
            Settings.GeneralSettings.m_bApplyCategories = Settings.GeneralSettings.m_bApplyDateFilter = Settings.GeneralSettings.m_bApplySplitLimit = false;

            // Settings is static, so the flags set just above are what this run reads.
            var run = ExportRun.Run(reader, folders, Settings.ExportAs.CSV, false);

            // With the hierarchy kept, output sits under the mailbox display name and Top of
            // Information Store.
            var folder = Path.Combine(outDir, "John Smith", "Top of Information Store");
            var mails = File.ReadAllLines(Path.Combine(folder, "Inbox", "Inbox.csv"));
            Assert.StartsWith("Subject,Body,", mails[0]);
            // One header line plus one row per mail in EdbMaker.Mails.
            Assert.Equal(EdbMaker.Mails.Length + 1, mails.Length);
            for (int i = 0; i < EdbMaker.Mails.Length; i++)
            {
                Assert.StartsWith(ExportSource.Demo(EdbMaker.Mails[i].Item1, reader) + ",", mails[i + 1]);
                Assert.Contains(ExportSource.Demo(EdbMaker.Mails[i].Item2, reader), mails[i + 1]);
            }
            // The third mail's last cell holds the attachment name, followed by one empty trailing
            // column.
            Assert.EndsWith("," + EdbMaker.AttachmentName + ",", mails[3]);
            // The contact and the appointment each get a file of their own columns in the Items folder.
            var items = Directory.GetFiles(Path.Combine(folder, "Items")).Select(File.ReadAllLines).ToArray();
            Assert.Equal(2, items.Length);
            Assert.Contains(items, f => f.Length == 2 && f[1].StartsWith("Quarterly planning,"));
            Assert.Contains(items, f => f.Length == 2 && f[0].Contains(",FullName,") && f[1].Contains(",IPM.Contact,"));
            // Tasks, notes, journal entries and distribution lists have no CSV columns in the writer.
            Assert.Equal(5, run.SuccessCount);
            // The five successes are the mail rows plus the contact and the appointment; the four
            // failures are the four kinds without CSV columns.
            Assert.Equal(4, run.FailureCount);
        }

        [Fact]
        public void CategoriesAndDateFilterLimitWhatTheRunExports()
        {
            var folders = new List<Folder>();
            var reader = ExportSource.Open(dir, "2007", folders);
            var outDir = Path.Combine(dir, "out");
            Directory.CreateDirectory(outDir);
            Settings.GeneralSettings.m_strDestinationFolderPath = outDir;
            Settings.GeneralSettings.m_bMaintainFolderHirarchy = Settings.GeneralSettings.m_bApplySplitLimit = false;
            // Categories and the date filter both apply, and folders left empty are removed.
            Settings.GeneralSettings.m_bRemoveEmptyFolders = Settings.GeneralSettings.m_bApplyCategories = Settings.GeneralSettings.m_bApplyDateFilter = true;
            Settings.GeneralSettings.ExportMails = true;
            Settings.GeneralSettings.ExportCalenders = Settings.GeneralSettings.ExportContacts = Settings.GeneralSettings.ExportTask = false;
            Settings.GeneralSettings.ExportNotes = Settings.GeneralSettings.ExportJournals = false;
            Settings.GeneralSettings.m_FromDate = new DateTime(2020, 1, 1);
            Settings.GeneralSettings.m_ToDate = new DateTime(2020, 12, 31);
            // GeneralSettings is static and shared by every test in the process, so the finally
            // block turns the filters off again.
            try
            {
                var run = ExportRun.Run(reader, folders, Settings.ExportAs.CSV, false);

                // With no hierarchy and empty folders removed, Inbox.csv is the only file left in
                // out.
                Assert.Equal(new[] { "Inbox.csv" }, Directory.GetFiles(outDir).Select(Path.GetFileName));
                var mails = Lines("out/Inbox.csv");
                Assert.Equal(2, mails.Length);
                Assert.StartsWith(ExportSource.Demo("Team lunch", reader) + ",", mails[1]);
                // Only one item reaches the writer at all; items cut by the filters count neither
                // as a success nor as a failure.
                Assert.Equal(1, run.SuccessCount + run.FailureCount);
            }
            finally
            {
                Settings.GeneralSettings.m_bApplyCategories = Settings.GeneralSettings.m_bApplyDateFilter = false;
                // The first run test never sets these flags but counts contacts, appointments and
                // other kinds, so they must be true again.
                Settings.GeneralSettings.ExportCalenders = Settings.GeneralSettings.ExportContacts = Settings.GeneralSettings.ExportTask = true;
                Settings.GeneralSettings.ExportNotes = Settings.GeneralSettings.ExportJournals = true;
            }
        }

        [Fact]
        public void MailsGoUnderTheirHeaderWithTheAttachmentNamesInOneCell()
        {
            var writer = Writer(Mode.New);
            Assert.True(Add(writer, Mail("First", "Hello", new Attachment { FileName = "a.txt" }, new Attachment { DisplayName = "b.pdf" })));
            // Stripping the p tags and decoding the entity turns this body into "Hi & bye".
            Assert.True(Add(writer, new Mail { Subject = "Second", HTMLBody = "<p>Hi &amp; bye</p>", m_objMailID = new MailID("r", "m", "f", "2") }));
            writer.Release();

            var lines = Lines("Inbox.csv");
            // The header is split on commas to find column indexes, which works only because no
            // header name contains a comma.
            var header = lines[0].Split(',').ToList();
            Assert.Equal(3, lines.Length);
            var first = lines[1].Split(',');
            Assert.Equal("First", first[header.IndexOf("Subject")]);
            // Both names share one cell, taken from FileName for the first and DisplayName for the
            // second, so this is checked with Contains and not by splitting the row.
            Assert.Contains("a.txt , b.pdf", lines[1]);
            Assert.Equal("Hi & bye", lines[2].Split(',')[header.IndexOf("HTMLBody")]);
            // Two successful adds produce two success events.
            Assert.Equal(2, done.Count);
        }

        [Fact]
        public void AnRtfBodyGoesIntoItsCellAsPlainText()
        {
            var writer = Writer(Mode.New);
            // The \b and \b0 control words only toggle bold, so the cell should read "Hi there".
            Assert.True(Add(writer, new Mail { Subject = "Rtf", RTFBody = @"{\rtf1\ansi Hi \b there\b0}", m_objMailID = new MailID("r", "m", "f", "1") }));
            writer.Release();

            var lines = Lines("Inbox.csv");
            Assert.Equal("Hi there", lines[1].Split(',')[lines[0].Split(',').ToList().IndexOf("RTFBody")]);
        }

        [Fact]
        public void ContactsOfAnotherFolderGoIntoThatFoldersOwnFile()
        {
            var writer = Writer(Mode.New);
            // Each contact gets its own destination folder, and the writer keeps a separate file
            // with its own header for each.
            foreach (string name in new[] { "Friends", "Work" })
                Assert.True(writer.AddItem(inbox, new TORTEZA.Writer.CreateParams
                {
                    objGenericMsgItem = new ContactItem { FullName = name + " contact", m_objIPMClassType = IPMClassType.Contact, Contact_ID = new ContactID("r", "m", "f", name) },
                    DestinationFolderPath = dir + "\\" + name, TempStorageFolderPath = dir
                }));
            writer.Release();

            foreach (string name in new[] { "Friends", "Work" })
            {
                var lines = Lines(Path.Combine(name, name + ".csv"));
                Assert.Equal(2, lines.Length);
                Assert.Contains(name + " contact", lines[1]);
            }
        }

        [Fact]
        public void AValueWithAQuoteIsQuotedWithItsQuoteDoubled()
        {
            var writer = Writer(Mode.New);
            // A value containing a quote is wrapped in quotes with each inner quote doubled, while
            // Hello needs no quoting.
            Assert.True(Add(writer, Mail("The \"final\" draft", "Hello")));
            writer.Release();

            Assert.StartsWith("\"The \"\"final\"\" draft\",Hello,", Lines("Inbox.csv")[1]);
        }

        [Fact]
        public void AppendModeAddsRowsToTheFileWithoutASecondHeader()
        {
            var writer = Writer(Mode.New);
            Add(writer, Mail("Old", "x"));
            writer.Release();

            // A second writer in Append mode reopens the same Inbox.csv instead of starting a new
            // one.
            writer = Writer(Mode.Append);
            Assert.True(Add(writer, Mail("New", "y")));
            writer.Release();

            var lines = Lines("Inbox.csv");
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("Subject,", lines[0]);
            Assert.StartsWith("New,", lines[2]);
            // No numbered overflow file such as Inbox(1).csv is created.
            Assert.Single(Directory.GetFiles(dir));
        }

        [Fact]
        public void SizeLimitStartsANewFileWithItsOwnHeader()
        {
            var writer = Writer(Mode.New, 1);
            // Each body is 716800 characters, so each row alone is about 700 KiB.
            var big = new string('x', 700 * 1024);
            for (int i = 0; i < 3; i++) Assert.True(Add(writer, Mail("M" + i, big)));
            writer.Release();

            var first = Lines("Inbox.csv");
            var second = Lines("Inbox(1).csv");
            // With a limit of 1, Inbox.csv takes the header and rows M0 and M1, and M2 starts
            // Inbox(1).csv with the same header.
            Assert.Equal(3, first.Length);
            Assert.Equal(2, second.Length);
            Assert.Equal(first[0], second[0]);
            Assert.StartsWith("M2,", second[1]);
        }
    }
}
