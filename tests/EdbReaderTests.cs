/*
 * Exercises the EDB reader end to end on databases built in a fresh temporary folder per test,
 * either by EdbMaker or, for the contact case, row by row through EseWriter. Each test opens a
 * file through EDBFactory with the reader key and calls Scan. Only then does it walk the result
 * with Read, which asks for mailboxes, then each mailbox's folders, then each folder's items,
 * collecting whatever the reader's events report. Saved-scan tests call Serialize after Scan and
 * build a second reader from that file through DeSerialiseParams. No state is shared between tests
 * beyond the constant key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EdbEngine;
using ExportModule;
using Security.Tests.Helpers;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The EDB reader (005 EdbEngine.EDBFactory and PrinoVex.Recovery.Edb) on databases made by
    /// EdbMaker: open, scan, mailboxes, folders, items of each kind, .eml files, save and resume,
    /// the advance scan, the start's join to the export dialog's tree, and the factory's refusals.
    /// </summary>
    public class EdbReaderTests
    {
        /// <summary>
        /// Passed to every factory call unless a test gives another; the refusal test expects null
        /// for a different key.
        /// </summary>
        const string Key = Program.EdbReaderKey;

        static string NewDir(string name)
        {
            // The GUID suffix gives each call its own folder, so theory rows that pass the same
            // name do not share files.
            string dir = Path.Combine(Path.GetTempPath(), "EdbReaderTests", name + "-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static IReader2 Open(string edb, string version, string dest, string key = Key)
        {
            var param = new EDBCreateParam { m_strSourcePath = edb, m_strDestinationPath = dest, m_strFileType = version };
            // A .stm file with the database's name is handed to the reader when it exists;
            // otherwise m_stmFilePath stays unset.
            if (File.Exists(Path.ChangeExtension(edb, ".stm"))) param.m_stmFilePath = Path.ChangeExtension(edb, ".stm");
            // Gives null when the factory refuses the key, version or file, which the refusal
            // tests assert directly.
            return new EDBFactory().CreateInstance(param, key);
        }

        static ScanParams Scan(ScanType type = 0)
        {
            // Asks for every item kind, with one pool thread and preview mode; the scan type stays
            // 0 unless a test passes ScanType.ADVANCE.
            return new ScanParams { m_ObjScanObjectList = new CheckItemType { bChkAll = true }, m_iNumOfThreadsInPool = 1, m_objMode = Mode.Preview, m_objScanType = type };
        }

        /// <summary>Everything a reader reports for its mailboxes, their folders and the folders' items.</summary>
        sealed class Read
        {
            /// <summary>
            /// Filled only by the handlers attached in the constructor, in the order the reader
            /// raises its events.
            /// </summary>
            internal readonly List<Mailbox> Mailboxes = new List<Mailbox>();
            internal readonly List<Folder> Folders = new List<Folder>();
            internal readonly List<GenericMessageItem> Items = new List<GenericMessageItem>();

            /// <summary>
            /// Handlers are attached before any Get call, since events raised with no subscriber
            /// are not recorded; a null reader throws here on the first subscription.
            /// </summary>
            internal Read(IReader2 reader)
            {
                reader.eGetMailbox += m => Mailboxes.Add((Mailbox)m);
                reader.eGetFolder += f => Folders.Add((Folder)f);
                // Every item event adds to one list; Mails filters it by type, and tests pick the
                // other kinds with OfType or GetType.
                reader.eGetMail += Items.Add;
                reader.eventCalendarFound += Items.Add;
                reader.eventContactFound += Items.Add;
                reader.eventTaskFound += Items.Add;
                reader.eventNoteFound += Items.Add;
                reader.eventJournalFound += Items.Add;
                reader.eventDistListFound += Items.Add;
                reader.GetAllMailBoxes();
                // ToArray takes a snapshot because the handlers add to these lists during the
                // calls, and changing a List while enumerating it throws.
                foreach (Mailbox m in Mailboxes.ToArray()) reader.GetAllFolders(m.m_objMailboxID);
                // Preview mode matches the scan; each folder's items reach Items through the seven
                // handlers above.
                foreach (Folder f in Folders.ToArray()) reader.GetFolderItems(new GetParams { EnumMode = Mode.Preview }, f.m_objFolderID);
            }

            /// <summary>
            /// Lazy filter: each use re-runs over Items, so it reflects whatever has been added by
            /// then.
            /// </summary>
            internal IEnumerable<Mail> Mails => Items.OfType<Mail>();
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void ReadsMailboxFoldersAndItemsOfEachKind(string version)
        {
            string dir = NewDir(version), dest = Path.Combine(dir, "out");
            IReader2 reader = Open(EdbMaker.Make(dir, version), version, dest);
            Assert.NotNull(reader);
            Assert.True(reader.Scan(Scan()));
            var read = new Read(reader);

            // One mailbox, named as EdbMaker names it, is expected for every version.
            Assert.Equal(new[] { EdbMaker.MailboxName }, read.Mailboxes.Select(m => m.m_strMailboxName));
            // Both sides are sorted, so only the names and how often each occurs matter, not the
            // order they are reported in.
            Assert.Equal(EdbMaker.FolderNames.OrderBy(n => n), read.Folders.Select(f => f.m_strFolderName).OrderBy(n => n));
            Assert.Equal(EdbMaker.Mails.Length, read.Mails.Count());
            foreach (var mail in EdbMaker.Mails)
                Assert.Contains(read.Mails, m => m.Subject.StartsWith(mail.Item1.Split(' ')[0]) && m.SentOn == mail.Item3);
            // Exactly one item of each non-mail kind is expected; GetType matches the exact class,
            // not subclasses.
            foreach (Type kind in new[] { typeof(ContactItem), typeof(AppointmentItem), typeof(TaskItem), typeof(NoteItem), typeof(JournalItem), typeof(DistListItem) })
                Assert.Single(read.Items, i => i.GetType() == kind);
            // Each mail is written out as <reader guid>_<id>.eml in the destination.
            Assert.Equal(EdbMaker.Mails.Length, Directory.GetFiles(dest, reader.GetReaderGuid() + "_*.eml").Length);
        }

        [Theory]
        [InlineData("2010")]
        [InlineData("2013")]
        public void MailWithAttachmentComesWithItAndIntoItsEml(string version)
        {
            string dir = NewDir("att"), dest = Path.Combine(dir, "out");
            IReader2 reader = Open(EdbMaker.Make(dir, version), version, dest);
            Assert.True(reader.Scan(Scan()));
            // The only mail with a non-empty attachment list; the null check comes first because a
            // mail may carry no list.
            Mail mail = new Read(reader).Mails.Single(m => m.Attachments != null && m.Attachments.Count > 0);
            Attachment att = (Attachment)mail.Attachments[0];
            Assert.Equal(EdbMaker.AttachmentName, att.FileName);
            Assert.Equal(EdbMaker.AttachmentData, att.AsArray);

            // The .eml of that mail is found by the attachment name in its text, since the file
            // names carry only the reader guid and an id.
            string eml = Directory.GetFiles(dest, "*.eml").Single(f => File.ReadAllText(f).Contains(EdbMaker.AttachmentName));
            var email = new Chilkat.Email();
            // Chilkat parses the written file apart from the reader, so the attachment bytes and
            // trimmed subject are checked as the file holds them.
            Assert.True(email.LoadEml(eml));
            Assert.Equal(1, email.NumAttachments);
            Assert.Equal(EdbMaker.AttachmentData, email.GetAttachmentData(0));
            Assert.Equal(mail.Subject.Trim(), email.Subject);
            // The sender comes into the .eml: 2003-2010 the view's S42 name (demo-marked), 2013 the PropertyBlob's name and address.
            Assert.Contains("From: " + EdbMaker.SenderName.Split(' ')[0], File.ReadAllText(eml));
            if (version == "2013") Assert.Equal(EdbMaker.SenderName + EdbMaker.SenderAddress, email.FromName + email.FromAddress);
        }

        [Fact]
        public void SavedScanResumesWithTheSameMailboxesFoldersAndMails()
        {
            string dir = NewDir("resume"), dest = Path.Combine(dir, "out");
            string edb = EdbMaker.Make(dir, "2013"), session = Path.Combine(dir, "scan.ses");
            IReader2 reader = Open(edb, "2013", dest);
            Assert.True(reader.Scan(Scan()));
            Assert.True(reader.Serialize(session));

            // The resumed reader also gets the source path; its guid must equal the saved
            // reader's, and that guid prefixes the .eml names written to dest.
            var resumed = new EDBFactory().CreateInstance(new DeSerialiseParams { m_strDeserialiseFilePath = session, m_strDestinationPath = dest, m_strSourcePath = edb }, Key) as IReader2;
            Assert.NotNull(resumed);
            Assert.Equal(reader.GetReaderGuid(), resumed.GetReaderGuid());
            var read = new Read(resumed);
            Assert.Equal(EdbMaker.MailboxName, read.Mailboxes.Single().m_strMailboxName);
            Assert.Equal(EdbMaker.FolderNames.Length, read.Folders.Count);
            Assert.Equal(EdbMaker.Mails.Length, read.Mails.Count());
        }

        [Theory]
        [InlineData("2003")]
        [InlineData("2007")]
        [InlineData("2010")]
        [InlineData("2013")]
        public void SavedScanResumesOnlyWithTheTypesTheReaderSaves(string version)
        {
            string dir = NewDir("saved"), dest = Path.Combine(dir, "out");
            string edb = EdbMaker.Make(dir, version), session = Path.Combine(dir, "scan.ses");
            IReader2 reader = Open(edb, version, dest);
            Assert.True(reader.Scan(Scan()));
            // The reader is walked once before Serialize; the reader resumed from that file must
            // then report the same mailbox name.
            new Read(reader);
            Assert.True(reader.Serialize(session));
            var param = new DeSerialiseParams { m_strDeserialiseFilePath = session, m_strDestinationPath = dest, m_strSourcePath = edb };
            Assert.Equal(EdbMaker.MailboxName, new Read((IReader2)new EDBFactory().CreateInstance(param, Key)).Mailboxes.Single().m_strMailboxName);

            // The same file with one value of a type no reader saves (in the scan state, its fifth part) is not read.
            var formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            object[] parts;
            // The saved file is read back as five consecutive BinaryFormatter objects and the
            // fifth is cast to ApplicationVariables, so count and position must follow the
            // reader's Serialize.
            using (var s = File.OpenRead(session)) parts = Enumerable.Range(0, 5).Select(_ => formatter.Deserialize(s)).ToArray();
            ((ApplicationVariables)parts[4]).m_publicFolderParamsMap["note"] = new System.Text.StringBuilder("note");
            // The parts are written back in the same order, so the added map entry is the only
            // difference.
            using (var s = File.Create(session)) foreach (object part in parts) formatter.Serialize(s, part);
            // The cast and Read's subscriptions would throw on a null result, so the factory still
            // gives a reader here; it just reports no mailbox.
            Assert.Empty(new Read((IReader2)new EDBFactory().CreateInstance(param, Key)).Mailboxes);
        }

        [Fact]
        public void AdvanceScanFindsTablesByTheirLeafPages()
        {
            string dir = NewDir("advance"), dest = Path.Combine(dir, "out");
            IReader2 reader = Open(EdbMaker.Make(dir, "2007"), "2007", dest);
            // The ADVANCE scan of a 2007 file must give the same mailbox, folder and mail counts
            // as the normal scan.
            Assert.True(reader.Scan(Scan(ScanType.ADVANCE)));
            var read = new Read(reader);
            Assert.Equal(EdbMaker.MailboxName, read.Mailboxes.Single().m_strMailboxName);
            Assert.Equal(EdbMaker.FolderNames.Length, read.Folders.Count);
            Assert.Equal(EdbMaker.Mails.Length, read.Mails.Count());
        }

        [Theory]
        [InlineData("2003", "Edb2003")]
        [InlineData("2007", "Edb2007")]
        [InlineData("2010", "Edb2010")]
        [InlineData("2013", "Edb2013")]
        [InlineData("2016", "Edb2013")]
        public void WithoutAVersionTheHeaderPicksTheReader(string version, string reader)
        {
            string dir = NewDir("header"), edb = EdbMaker.Make(dir, version);
            // With a null version the reader class is chosen from the file itself; the 2016 row
            // expects Edb2013.
            Assert.Equal(reader, Open(edb, null, Path.Combine(dir, "out")).GetType().Name);
            // The same from the factory's overload of the two paths alone.
            Assert.Equal(reader, new EDBFactory().CreateInstance(edb, Path.Combine(dir, "out2"), Key)?.GetType().Name);
        }

        [Fact]
        public void FactoryRefusesWrongKeyUnknownVersionAndNonEdbFiles()
        {
            string dir = NewDir("refuse"), dest = Path.Combine(dir, "out");
            string edb = EdbMaker.Make(dir, "2007"), text = Path.Combine(dir, "notes.edb");
            // 8192 'x' characters under an .edb name, so the extension alone does not make the
            // file readable.
            File.WriteAllText(text, new string('x', 8192));
            Assert.Null(Open(edb, "2007", dest, "{00000000-0000-0000-0000-000000000000}"));
            // A version the factory does not know gives null even with a good key and a real
            // database.
            Assert.Null(Open(edb, "2005", dest));
            Assert.Null(Open(text, null, dest));
            // 2016 databases are read by the 2013 reader.
            Assert.Equal("Edb2013", Open(EdbMaker.Make(dir, "2013"), "2016", dest).GetType().Name);
        }

        [Fact]
        public void StartShowsTheFilesMailboxesAndFoldersInTheExportDialog()
        {
            // Node texts in the order StartTree returns them: the file name, the mailbox, the root
            // folder, then the folders beneath it.
            Assert.Equal(new[] { "Mailbox2007.edb", EdbMaker.MailboxName, "Top of Information Store", "Inbox", "Items" },
                DialogRunner.StartTree(EdbMaker.Make(NewDir("main"), "2007")));
        }

        [Fact]
        public void ContactChildrenAndOtherAddressComeWhole()
        {
            // One contact in a 2007 (8 KB pages) and a 2010 database, laid out as EdbMaker's: its
            // Children column holds two offset bytes (one plus the names' running length: 4, then
            // 15 = 0x0F), 0x1A and the names back to back; its other address a city and a country.
            foreach (string version in new[] { "2007", "2010" })
            {
                string dir = NewDir("contact" + version), edb = Path.Combine(dir, "Contacts" + version + ".edb");
                var w = new EseWriter(EdbMaker.PageSize(version), version == "2007" ? 0x0c : 0x11);
                // 2010 table names carry the "-1-123" suffix and 2007 names none; the view and
                // message tables below are also named per version.
                string sfx = version == "2010" ? "-1-123" : "";
                var mbx = w.AddTable("Mailbox", "T9 Q6764", "T10 S3001", "F4 L3602");
                // The mailbox row holds the mailbox id in Q6764 and its name in S3001.
                w.Row(mbx, null, "Q6764", EseWriter.Hex(EdbMaker.MailboxId), "S3001", EdbMaker.MailboxName, "L3602", 0);
                var folders = w.AddTable("Folders" + sfx, "F4 L3601", "F4 L3602", "T9 Q6748", "T9 Q6749", "T9 Q6764", "T10 S3001", "T10 S3613");
                // Q6748 holds a folder's own id and Q6749 its parent's: the root points at the
                // mailbox, and the Contacts folder (class IPF.Note) at the root.
                w.Row(folders, null, "L3601", 1, "L3602", 0, "Q6748", EseWriter.Hex(EdbMaker.RootId), "Q6749", EseWriter.Hex(EdbMaker.MailboxId),
                    "Q6764", EseWriter.Hex(EdbMaker.MailboxId), "S3001", EdbMaker.FolderNames[0]);
                w.Row(folders, null, "L3601", 1, "L3602", 1, "Q6748", EseWriter.Hex(EdbMaker.ItemsId), "Q6749", EseWriter.Hex(EdbMaker.RootId),
                    "Q6764", EseWriter.Hex(EdbMaker.MailboxId), "S3001", "Contacts", "S3613", "IPF.Note");
                var view = w.AddTable(version == "2010" ? "MsgHeader" + sfx : "1-A03", "F5 T39", "F4 Le08", "T9 N67b0", "T9 Q6748", "T10 S1a", "T10 S3d", "T10 S42", "T1 Be1b");
                var msg = w.AddTable(version == "2010" ? "Body" + sfx : "Msg", "F5 T39", "F4 Le08", "T9 N67b0", "T9 Q6748", "T10 S1a", "T10 S70",
                    "T10 S3001", "T10 MS3a58", "T10 S3a5f", "T10 S3a60");
                byte[] id = EseWriter.BE(1);
                long date = new DateTime(2022, 1, 10, 8, 0, 0, DateTimeKind.Utc).ToFileTimeUtc();
                // The view row and the message row share the item id in N67b0 and the Contacts
                // folder's id in Q6748; the message row's key is 0x7F followed by that id.
                w.Row(view, null, "T39", date, "Le08", 100, "N67b0", id, "Q6748", EseWriter.Hex(EdbMaker.ItemsId), "S1a", "IPM.Contact",
                    "S3d", "Mary Major", "S42", EdbMaker.SenderName, "Be1b", false);
                // Children trace: Ann is 3 bytes, so the first offset is 1 + 3 = 4; Christopher
                // adds 11, giving 15; Lee is the rest, and the reader joins the three with commas.
                w.Row(msg, EseWriter.Cat(new byte[] { 0x7F }, id), "T39", date, "Le08", 100, "N67b0", id, "Q6748", EseWriter.Hex(EdbMaker.ItemsId),
                    "S1a", "IPM.Contact", "S70", "Mary Major", "S3001", "Mary Major", "MS3a58", "\u0004\u000F\u001AAnnChristopherLee",
                    "S3a5f", "Springfield", "S3a60", "Canada");
                w.Save(edb);

                // The version is passed in, so the reader is not chosen from the header here.
                IReader2 reader = Open(edb, version, Path.Combine(dir, "out"));
                Assert.True(reader.Scan(Scan()));
                ContactItem contact = new Read(reader).Items.OfType<ContactItem>().Single();
                Assert.Equal("Ann,Christopher,Lee", contact.Children);
                Assert.Equal("Springfield", contact.OtherAddressCity);
                Assert.Equal("Canada", contact.OtherAddressCountry);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PropertyBlobValuesAfterASubjectOrACategoryListComeWhole(bool newerLayout)
        {
            // The 2013 mails' PropertyBlob starts with a subject (older layout: 8-byte entries
            // pointing at type, length and text) or a category list (newer layout, byte 5 = 4:
            // 3-byte entries, then the values in their order; a list is its type, count and
            // length-prefixed texts); the sender's name and address, the appointment's start time
            // zone and the task's recurrence follow (the other items get the same blob).
            string[] texts = { "Figures", EdbMaker.SenderName, EdbMaker.SenderAddress, "Zone", "Pattern" };
            // The first id belongs to the subject (older layout) or a category list (newer); the
            // other four are sender name, sender address, start time zone and recurrence, in the
            // order of texts.
            ushort[] ids = { (ushort)(newerLayout ? 0x8002 : 0x0037), 0x0C1A, 0x0C1F, 0x825E, 0x8116 };
            // Six header bytes, the sixth being 4 only for the newer layout, then the entry count,
            // 5, as two bytes in BitConverter's order.
            byte[] head = EseWriter.Cat(new byte[] { 0, 0, 0, 0, 0, (byte)(newerLayout ? 4 : 0) }, BitConverter.GetBytes((ushort)texts.Length)), data = new byte[0];
            for (int i = 0; i < texts.Length; i++)
            {
                byte[] text = System.Text.Encoding.UTF8.GetBytes(texts[i]);
                // Each value is a type byte, a one-byte length and the UTF-8 text; in the newer
                // layout the first is a list, type 0xC8 with a count of 1. Example: Figures gives
                // 0x48, 7 and 7 text bytes, 9 in all.
                byte[] value = EseWriter.Cat(newerLayout && i == 0 ? new byte[] { 0xC8, 1 } : new byte[] { 0x48 }, new[] { (byte)text.Length }, text);
                // Newer entries are 3 bytes: type byte and id. Older entries are 8 bytes: 0x4848,
                // the id and a 4-byte offset from the blob's start; with an 8-byte header and 40
                // bytes of entries, Figures sits at 48 and the sender name at 48 + 9 = 57.
                head = newerLayout ? EseWriter.Cat(head, new[] { value[0] }, BitConverter.GetBytes(ids[i]))
                    : EseWriter.Cat(head, BitConverter.GetBytes((ushort)0x4848), BitConverter.GetBytes(ids[i]), BitConverter.GetBytes(8 + 8 * texts.Length + data.Length));
                data = EseWriter.Cat(data, value);
            }
            string dir = NewDir("blob"), dest = Path.Combine(dir, "out");
            // EdbMaker puts this one blob into every 2013 item it writes, mails and the other
            // kinds alike.
            IReader2 reader = Open(EdbMaker.Make(dir, "2013", propertyBlob: EseWriter.Cat(head, data)), "2013", dest);
            Assert.True(reader.Scan(Scan()));
            var read = new Read(reader);
            var mails = read.Mails.ToList();
            Assert.Equal(EdbMaker.Mails.Length, mails.Count);
            Assert.All(mails, m => Assert.Equal(EdbMaker.SenderName + EdbMaker.SenderAddress, m.SenderName + m.SenderEmailAddress));
            // For the newer layout only the sender is checked; the subject, time zone and
            // recurrence checks apply to the older layout.
            if (newerLayout) return;
            // Each subject ends with the blob's text after whatever the reader puts before it.
            Assert.All(mails, m => Assert.EndsWith(" Figures", m.Subject));
            AppointmentItem appointment = read.Items.OfType<AppointmentItem>().Single();
            Assert.EndsWith(" Figures", appointment.Subject);
            // The time zone and recurrence come back as hex text of their stored bytes, not as the
            // strings written.
            Assert.Equal("5A6F6E65", appointment.StartTimeZone);
            Assert.Equal("5061747465726E", read.Items.OfType<TaskItem>().Single().RecurrenceState);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SenderRecordOfTheLayoutWithTheLengthAtOffset2GivesItsName(bool codePageColumn)
        {
            // A 2010 mail's N67b6 sender record whose first two bytes (B1 34) select the layout
            // with the name's length (one more than its bytes) at offset 2 and the name from offset 3.
            // Without the code page column (L3fde) the name is read as ASCII.
            byte[] sender = EseWriter.Cat(new byte[] { 0xB1, 0x34, 11 }, System.Text.Encoding.ASCII.GetBytes("Mary Major"), new byte[1]);
            string dir = NewDir("sender"), dest = Path.Combine(dir, "out");
            // The record is B1 34, then 11, one more than the 10 bytes of Mary Major, then the
            // name and one zero byte; both codePage cases must give the same name.
            IReader2 reader = Open(EdbMaker.Make(dir, "2010", sender: sender, codePage: codePageColumn), "2010", dest);
            Assert.True(reader.Scan(Scan()));
            var mails = new Read(reader).Mails.ToList();
            Assert.Equal(EdbMaker.Mails.Length, mails.Count);
            // Every mail carries this sender record, so each must report the same name.
            Assert.All(mails, m => Assert.Equal("Mary Major", m.SenderName));
        }

        [Fact]
        public void MailsOfA2013MessageTableWithAVariableColumnAreRead()
        {
            // The 2013 reader does not parse the variable columns of a mailbox's tables; rows
            // that have one must still be read.
            string dir = NewDir("variable"), dest = Path.Combine(dir, "out");
            // variableColumn adds a variable column to the 2013 mailbox rows; counts and subject
            // and sent-time matches must equal those of the plain database.
            IReader2 reader = Open(EdbMaker.Make(dir, "2013", variableColumn: true), "2013", dest);
            Assert.True(reader.Scan(Scan()));
            var read = new Read(reader);
            Assert.Equal(EdbMaker.Mails.Length, read.Mails.Count());
            foreach (var mail in EdbMaker.Mails)
                Assert.Contains(read.Mails, m => m.Subject.StartsWith(mail.Item1.Split(' ')[0]) && m.SentOn == mail.Item3);
        }
    }
}
