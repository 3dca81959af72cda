using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EdbLogReader;
using ExportModule;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using Security.Tests.Helpers;
using Xunit;

namespace Security.Tests
{
    /// <summary>Mails recovered from a made database's transaction log (EdbLogFactory, EdbLog2003/2010/2013), from the start.</summary>
    public class EdbLogReaderTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "edblog_" + Guid.NewGuid().ToString("N"));
        readonly List<Mailbox> mailboxes = new List<Mailbox>();
        readonly List<Folder> folders = new List<Folder>();
        readonly List<Mail> mails = new List<Mail>();

        public void Dispose()
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        IReader2 Reader(CreateParam param)
        {
            IReader2 reader = new EdbLogFactory().CreateInstance(param, Program.EdbReaderKey);
            if (reader != null)
            {
                reader.eGetMailbox += m => mailboxes.Add((Mailbox)m);
                reader.eGetFolder += f => folders.Add((Folder)f);
                reader.eGetMail += m => mails.Add((Mail)m);
            }
            return reader;
        }

        IReader2 Scanned(string edb, string version)
        {
            IReader2 reader = Reader(new CreateParam { m_strSourcePath = edb, m_strDestinationPath = dir, m_strFileType = version });
            Assert.True(reader.Scan(new ScanParams()));
            return reader;
        }

        static string MonthPath(DateTime sent)
        {
            DateTime local = sent.ToLocalTime();
            return local.Year + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(local.Month);
        }

        /// <summary>Each made mail sits alone in the Year\Month folder of its sent date.</summary>
        void AssertMailsFiled(IReader2 reader)
        {
            Assert.Single(mailboxes);
            Assert.StartsWith("YearWise", mailboxes[0].m_strMailboxName);
            foreach (var made in EdbMaker.Mails)
            {
                Folder month = folders.Single(f => f.m_folderPath == MonthPath(made.Item3));
                Assert.Contains(folders, f => f.m_folderPath == month.m_folderPath.Split('\\')[0] && f.m_objFolderID.m_strFolderID == month.m_parentFolderID);
                mails.Clear();
                Assert.Equal(1u, reader.GetFolderItems(new GetParams(), month.m_objFolderID));
                // No licence here: the subject comes as the demo reader gives it (the 2013 layout leaves it as it is).
                Assert.Contains(mails.Single().Subject.Trim(), new[] { made.Item1, ExportSource.Demo(made.Item1, reader) });
                Assert.EndsWith("\\" + month.m_folderPath, mails[0].m_strFolderPath);
            }
        }

        /// <summary>The start opens E00.log with the database of its folder; the export tree shows
        /// the YearWise mailbox with the Year\Month folders, each giving its mail.</summary>
        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void LogOfEachVersionGivesItsMailsInYearMonthFoldersFromTheStart(string version)
        {
            EdbLogMaker.Make(dir, version);
            string log = Path.Combine(dir, "E00.log");
            IReader2 reader = Program.OpenSource(log, version);
            Assert.Equal(version == "2007" ? "2003" : version, reader.GetReaderSubType());
            reader.eGetMail += m => mails.Add((Mail)m);
            TreeNode mailbox = Program.FillTree(new TreeView().Nodes, reader, log).Nodes.Cast<TreeNode>().Single();
            Assert.StartsWith("YearWise", mailbox.Text);
            var months = new List<Folder>();
            foreach (var made in EdbMaker.Mails)
            {
                string[] path = MonthPath(made.Item3).Split('\\');
                TreeNode month = mailbox.Nodes.Cast<TreeNode>().Single(n => n.Text == path[0]).Nodes.Cast<TreeNode>().Single(n => n.Text == path[1]);
                months.Add((Folder)((NodeInfo)month.Tag).Fldr);
                mails.Clear();
                reader.GetFolderItems(new GetParams(), months.Last().m_objFolderID);
                Assert.Contains(mails.Single().Subject.Trim(), new[] { made.Item1, ExportSource.Demo(made.Item1, reader) });
            }
            // The last mail's attachment comes with it (the 2003 content from the .stm beside the database).
            Attachment att = mails.Single().Attachments.Cast<Attachment>().Single();
            Assert.Equal(EdbMaker.AttachmentName, att.FileName);
            Assert.Equal(EdbMaker.AttachmentData, att.AsArray);

            // The export run writes each Year\Month folder's mail into that folder's mbox.
            string outDir = Path.Combine(dir, "out");
            Settings.GeneralSettings.m_strDestinationFolderPath = outDir;
            Settings.GeneralSettings.m_bMaintainFolderHirarchy = Settings.GeneralSettings.m_bRemoveEmptyFolders = true;
            Settings.GeneralSettings.m_bSkipSystemFolder = Settings.GeneralSettings.m_bApplyCategories = Settings.GeneralSettings.m_bApplyDateFilter = false;
            ExportRun run = ExportRun.Run(reader, months, Settings.ExportAs.MBOX, false);
            Assert.Equal(new[] { 3, 0 }, new[] { run.SuccessCount, run.FailureCount });
            var mbox = months.Select(m => MboxExportTests.ReadMbox(Path.Combine(outDir, m.m_folderPath.Replace('\\', '/'), m.m_strFolderName + ".mbox")).Single()).ToList();
            var content = new MemoryStream();
            ((MimeKit.MimePart)mbox.Last().Attachments.Single()).Content.DecodeTo(content);
            Assert.Equal(EdbMaker.AttachmentData, content.ToArray());
        }

        /// <summary>Without a version the log reader is picked from the database header; the dialog shows its tree.</summary>
        [Fact]
        public void StartShowsTheLogsMailboxAndFoldersInTheExportDialog()
        {
            EdbLogMaker.Make(dir, "2003");
            var expected = new List<string> { "E00.log", "YearWise", "All" };
            foreach (var made in EdbMaker.Mails)
                expected.AddRange(MonthPath(made.Item3).Split('\\'));
            Assert.Equal(expected, DialogRunner.StartTree(Path.Combine(dir, "E00.log")));
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void SavedScanIsResumedFromItsFile(string version)
        {
            string session = Path.Combine(dir, "scan.bin");
            Assert.True(Scanned(EdbLogMaker.Make(dir, version), version).Serialize(session));
            mailboxes.Clear();
            folders.Clear();

            IReader2 resumed = Reader(new CreateParam { m_strDeSerialiseFilePath = session, m_strDestinationPath = dir });
            Assert.Equal(version, resumed.GetReaderSubType());
            resumed.GetAllMailBoxes();
            resumed.GetAllFolders(mailboxes.Single().m_objMailboxID);
            AssertMailsFiled(resumed);
        }

        /// <summary>A saved scan with one value of a type no reader saves (in its scan state, the eighth part) is not read: no mail comes from it.</summary>
        [Theory]
        [InlineData("2003")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void SavedScanHoldingATypeNoReaderSavesIsNotRead(string version)
        {
            string session = Path.Combine(dir, "scan.bin");
            Assert.True(Scanned(EdbLogMaker.Make(dir, version), version).Serialize(session));
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            object[] parts;
            using (var s = File.OpenRead(session)) parts = Enumerable.Range(0, 8).Select(_ => formatter.Deserialize(s)).ToArray();
            ((EdbEngine.ApplicationVariables)parts[7]).m_publicFolderParamsMap["note"] = new System.Text.StringBuilder("note");
            using (var s = File.Create(session)) foreach (object part in parts) formatter.Serialize(s, part);
            mailboxes.Clear();
            folders.Clear();
            mails.Clear();

            IReader2 resumed = Reader(new CreateParam { m_strDeSerialiseFilePath = session, m_strDestinationPath = dir });
            resumed.GetAllMailBoxes();
            foreach (Mailbox mailbox in mailboxes) resumed.GetAllFolders(mailbox.m_objMailboxID);
            foreach (Folder folder in folders) resumed.GetFolderItems(new GetParams(), folder.m_objFolderID);
            Assert.Empty(mails);
        }

        /// <summary>A marker hit whose key does not start 7F is no record: the copy of the first mail behind one is skipped.</summary>
        [Theory]
        [InlineData("2003")]
        [InlineData("2013")]
        public void MarkerHitWithoutRecordKeyIsSkipped(string version)
        {
            string edb = EdbLogMaker.Make(dir, version);
            using (var w = new BinaryWriter(File.Open(Path.Combine(dir, "E00.log"), FileMode.Append)))
            {
                EdbLogMaker.Write(w, EdbMaker.MailTable, EseWriter.Cat(new byte[] { 0x00 }, EdbMaker.MailKeys[0]), EdbMaker.MailRecords[0]);
            }
            AssertMailsFiled(Scanned(edb, version));
        }

        /// <summary>A 2010 log that holds each mail's folder view row (MsgHeader) beside its body row
        /// gives the mail with its body and attachment: the scan takes the view rows first and hangs
        /// each body row on its view row.</summary>
        [Fact]
        public void LogMailWithItsViewRowKeepsBodyAndAttachment()
        {
            string edb = EdbLogMaker.Make(dir, "2010");
            using (var w = new BinaryWriter(File.Open(Path.Combine(dir, "E00.log"), FileMode.Append)))
            {
                for (int i = 0; i < EdbMaker.Mails.Length; i++)
                    EdbLogMaker.Write(w, EdbMaker.ViewTable, EdbMaker.MailKeys[i], EdbMaker.ViewRecords[i]);
            }
            IReader2 reader = Scanned(edb, "2010");
            var made = EdbMaker.Mails.Last();
            reader.GetFolderItems(new GetParams(), folders.Single(f => f.m_folderPath == MonthPath(made.Item3)).m_objFolderID);
            Assert.Contains(mails.Single().Body.Trim(), new[] { made.Item2, ExportSource.Demo(made.Item2, reader) });
            Assert.Equal(EdbMaker.AttachmentName, mails.Single().Attachments.Cast<Attachment>().Single().FileName);
        }

        /// <summary>A mail date filter gives only the mails sent in its range (the 2003 reader filters its mails as mails).</summary>
        [Fact]
        public void MailDateFilterGivesOnlyTheMailsInItsRange()
        {
            IReader2 reader = Scanned(EdbLogMaker.Make(dir, "2003"), "2003");
            DateTime sent = EdbMaker.Mails[1].Item3;
            var filter = new GetParams { ObjectFilter = new ObjectFilter { bIsEmailFilter = true, ObjDateMailFrom = sent.AddDays(-1), ObjDateMailTo = sent.AddDays(1) } };
            foreach (var made in EdbMaker.Mails)
            {
                mails.Clear();
                reader.GetFolderItems(filter, folders.Single(f => f.m_folderPath == MonthPath(made.Item3)).m_objFolderID);
                Assert.Equal(made == EdbMaker.Mails[1] ? 1 : 0, mails.Count);
            }
        }

        [Fact]
        public void ScanWithoutLogsBesideTheDatabaseFails()
        {
            IReader2 reader = Reader(new CreateParam { m_strSourcePath = EdbMaker.Make(dir, "2013"), m_strDestinationPath = dir, m_strFileType = "2013" });
            Assert.False(reader.Scan(new ScanParams()));
            Assert.Empty(mailboxes);
        }

        [Fact]
        public void ScanOfADatabaseWithoutTheMailTablesFails()
        {
            // A 2010 database keeps its mails in Body-/MsgHeader- tables: no Message_<n> table for EdbLog2013.
            IReader2 reader = Reader(new CreateParam { m_strSourcePath = EdbLogMaker.Make(dir, "2010"), m_strDestinationPath = dir, m_strFileType = "2013" });
            Assert.False(reader.Scan(new ScanParams()));
            Assert.Empty(mailboxes);
        }

        [Fact]
        public void FactoryGivesNoReaderForAWrongKeyOrAnUnknownVersion()
        {
            string edb = EdbLogMaker.Make(dir, "2013");
            Assert.Null(new EdbLogFactory().CreateInstance(new CreateParam { m_strSourcePath = edb, m_strDestinationPath = dir, m_strFileType = "2013" }, "{00000000-0000-0000-0000-000000000000}"));
            Assert.Null(Reader(new CreateParam { m_strSourcePath = edb, m_strDestinationPath = dir, m_strFileType = "2016" }));
        }
    }
}
