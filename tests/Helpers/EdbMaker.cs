using System;
using System.IO;
using System.Linq;
using static Security.Tests.Helpers.EseWriter;

namespace Security.Tests.Helpers
{
    /// <summary>
    /// Makes a small Exchange mailbox database of one version ("2003", "2007", "2010", "2013", or
    /// "2016": the 2013 layout with format revision 0x3c)
    /// with the tables and columns its reader (PrinoVex.Recovery.Edb.Edb2003/2007/2010/2013)
    /// looks for: the Mailbox table and the folder table(s) of one mailbox "John Smith" holding
    /// "Top of Information Store" with the folders "Inbox" (three mails, the last with an
    /// attachment) and "Items" (a contact, an appointment, a task, a note, a journal entry and a
    /// distribution list), with the folder view and message tables the readers look items up in.
    /// </summary>
    internal static class EdbMaker
    {
        internal const string MailboxName = "John Smith";
        internal static readonly string[] FolderNames = { "Top of Information Store", "Inbox", "Items" };
        // Folder ids: replica id 1 (little-endian 2 bytes) + 6-byte counter, as the 2003-2010 readers format them.
        internal const string MailboxId = "0100000000000123", RootId = "0100000000000A01",
            InboxId = "0100000000000A02", ItemsId = "0100000000000A03";
        internal const int MailboxNumber = 101;

        internal static int PageSize(string version)
        {
            return version == "2003" ? 4096 : version == "2007" ? 8192 : 32768;
        }

        static int Revision(string version)
        {
            return version == "2003" ? 0x0b : version == "2007" ? 0x0c : version == "2010" ? 0x11 : version == "2013" ? 0x14 : 0x3c;
        }

        /// <summary>Writes the database (and for 2003 its .stm beside it) and returns its path.
        /// variableColumn gives the 2013 message table a variable column (DisplayTo) as well;
        /// propertyBlob replaces the 2013 mails' PropertyBlob (SenderBlob) and gives the other
        /// items one, with the BodyType their readers (contact, task, note, journal) need; sender
        /// gives the 2003-2010 mails an N67b6 sender record, with the code page 1252 in L3fde unless
        /// codePage is false.</summary>
        internal static string Make(string folder, string version, bool variableColumn = false, byte[] propertyBlob = null, byte[] sender = null, bool codePage = true)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Mailbox" + version + ".edb");
            var w = new EseWriter(PageSize(version), Revision(version));
            AttachmentTable = null;
            if (version == "2013" || version == "2016") Make2013(w, variableColumn, propertyBlob); else MakeClassic(w, version, sender, codePage);
            w.Save(path);
            if (version == "2003") File.WriteAllBytes(Path.ChangeExtension(path, ".stm"), Cat(new byte[StmOffset], AttachmentData));
            return path;
        }

        /// <summary>The mails each database holds (subject, body, sent date), for the readers and the logs.</summary>
        internal static readonly Tuple<string, string, DateTime>[] Mails =
        {
            Tuple.Create("Budget review", "Please find the figures for next year.", new DateTime(2019, 3, 15, 9, 30, 0, DateTimeKind.Utc)),
            Tuple.Create("Team lunch", "Friday at noon, usual place.", new DateTime(2020, 7, 1, 12, 0, 0, DateTimeKind.Utc)),
            Tuple.Create("Signed contract", "The signed contract is attached.", new DateTime(2021, 11, 20, 16, 45, 0, DateTimeKind.Utc)),
        };

        /// <summary>One item of each other kind: message class and subject (or display name).</summary>
        internal static readonly string[][] Items =
        {
            new[] { "IPM.Contact", "Mary Major" }, new[] { "IPM.Appointment", "Quarterly planning" },
            new[] { "IPM.Task", "Send the report" }, new[] { "IPM.StickyNote", "Call the bank" },
            new[] { "IPM.Journal", "Phone call with Mary" }, new[] { "IPM.DistList", "Sales team" },
        };

        internal const string AttachmentId = "0100000000000B01";
        const int StmOffset = 4096;

        // F3701: total size, fragment count, unknown, then per fragment its end size, .stm offset and 8 spare bytes.
        static byte[] StmPointer()
        {
            var n = BitConverter.GetBytes((long)AttachmentData.Length);
            return Cat(n, BitConverter.GetBytes(1L), new byte[8], n, BitConverter.GetBytes((long)StmOffset), new byte[8]);
        }

        internal const string AttachmentName = "contract.txt";
        internal static readonly byte[] AttachmentData = System.Text.Encoding.ASCII.GetBytes("Contract text, signed.");

        /// <summary>The mail table of the made database and the data records of its mails
        /// (as the transaction logs hold them), set by the last Make.</summary>
        internal static Table MailTable;
        internal static byte[][] MailKeys, MailRecords;
        /// <summary>The mails' folder view table and their view rows' records (2003-2010), set by the last Make.</summary>
        internal static Table ViewTable;
        internal static byte[][] ViewRecords;
        /// <summary>The attachment's table and data record (2003-2010), set by the last Make.</summary>
        internal static Table AttachmentTable;
        internal static byte[] AttachmentRecord;

        static void MakeClassic(EseWriter w, string version, byte[] sender, bool codePage)
        {
            var mbx = w.AddTable("Mailbox", "T9 Q6764", "T10 S3001", "F4 L3602");
            w.Row(mbx, null, "Q6764", Hex(MailboxId), "S3001", MailboxName, "L3602", 0);
            // 2010 keeps its folder, view and body tables per mailbox, named after the formatted mailbox id.
            string sfx = version == "2010" ? "-1-123" : "";
            var folders = w.AddTable("Folders" + sfx,
                "F4 L3601", "F4 L3602", "T9 Q6748", "T9 Q6749", "T9 Q6764", "T10 S3001", "T10 S3613");
            Folder(w, folders, RootId, MailboxId, FolderNames[0], null, 0);
            Folder(w, folders, InboxId, RootId, FolderNames[1], "IPF.Note", Mails.Length);
            Folder(w, folders, ItemsId, RootId, FolderNames[2], "IPF.Note", Items.Length);
            // Folder view rows: one table per folder (2003/2007, named replica-counter) or per mailbox (2010).
            string[] view = { "F5 T39", "F4 Le08", "T9 N67b0", "T9 Q6748", "T10 S1a", "T10 S3d", "T10 S42", "T1 Be1b" };
            Table inboxView = w.AddTable(version == "2010" ? "MsgHeader" + sfx : "1-A02", view);
            Table itemsView = version == "2010" ? inboxView : w.AddTable("1-A03", view);
            // The message table, keyed 7F + N67b0 (the readers look records up by that key).
            var msg = w.AddTable(version == "2010" ? "Body" + sfx : "Msg", new[] { "F5 T39", "F4 Le08", "F4 L3705", "T9 N67b0",
                "T9 Q6748", "T10 S1a", "T10 S70", "T12 S1000", "T10 S42", "T1 Be1b", "T9 N67b3", "T9 Q674a", "T10 S3001", "T10 S3707", "T11 N3701" }
                .Concat(sender != null ? new[] { "T9 N67b6", "F4 L3fde" }.Take(codePage ? 2 : 1) : new string[0]).ToArray());
            // Attachments: 2003/2007 keep them in table 1-23 (2003 with the content in the .stm, found
            // through the F3701 fragment list), 2010 in the body table; the mail's N67b3 lists their keys.
            var att = version == "2010" ? msg : w.AddTable("1-23", "F4 L3705", "F4 Le08", "T9 Q3f88", "T10 S3707", "T9 F3701", "T11 N3701");
            MailTable = msg;
            MailKeys = new byte[Mails.Length][];
            MailRecords = new byte[Mails.Length][];
            ViewTable = inboxView;
            ViewRecords = new byte[Mails.Length][];
            for (int i = 0; i < Mails.Length + Items.Length; i++)
            {
                bool mail = i < Mails.Length;
                var id = BE(i + 1);
                string cls = mail ? "IPM.Note" : Items[i - Mails.Length][0], subject = mail ? Mails[i].Item1 : Items[i - Mails.Length][1];
                string folder = mail ? InboxId : ItemsId, body = mail ? Mails[i].Item2 : null;
                long sent = (mail ? Mails[i].Item3 : new DateTime(2022, 1, 10, 8, 0, 0, DateTimeKind.Utc)).ToFileTimeUtc();
                bool hasAtt = i == Mails.Length - 1;
                object[] viewRow = { "T39", sent, "Le08", 100 + i, "N67b0", id, "Q6748", Hex(folder),
                    "S1a", cls, "S3d", subject, "S42", SenderName, "Be1b", hasAtt };
                w.Row(mail ? inboxView : itemsView, null, viewRow);
                var key = Cat(new byte[] { 0x7F }, id);
                object[] row = { "T39", sent, "Le08", 100 + i, "N67b0", id, "Q6748", Hex(folder), "S1a", cls,
                    "S70", subject, "S1000", i == 0 ? (object)new Lv(body) : body, "S42", SenderName, "Be1b", hasAtt,
                    "N67b3", hasAtt ? Cat(Hex(AttachmentId), new byte[4]) : null };
                if (mail && sender != null) row = row.Concat(new object[] { "N67b6", sender, "L3fde", 1252 }.Take(codePage ? 4 : 2)).ToArray();
                w.Row(msg, key, row);
                if (!mail) continue;
                row[13] = body;
                MailKeys[i] = key;
                MailRecords[i] = w.Record(msg, row);
                ViewRecords[i] = w.Record(inboxView, viewRow);
                if (!hasAtt) continue;
                object[] attRow = { "L3705", 1, "Le08", AttachmentData.Length, "Q3f88", Hex(AttachmentId), "Q674a", Hex(AttachmentId),
                    "S3001", AttachmentName, "S3707", AttachmentName, version == "2003" ? "F3701" : "N3701", version == "2003" ? StmPointer() : AttachmentData };
                w.Row(att, Cat(new byte[] { 0x7F }, Hex(AttachmentId)), attRow);
                AttachmentTable = att;
                AttachmentRecord = w.Record(att, attRow);
            }
        }

        static void Folder(EseWriter w, Table t, string id, string parent, string name, string cls, int count)
        {
            w.Row(t, null, "L3601", 1, "L3602", count, "Q6748", Hex(id), "Q6749", Hex(parent), "Q6764", Hex(MailboxId),
                "S3001", name, "S3613", cls);
        }

        // 2013: Mailbox(MailboxNumber, DisplayName), Folder_<n> and Message_<n>; the root folder
        // (no name, special number 1) is its own parent, the IPM subtree id holds 0000000A00000100.
        const string Root13 = "0000000100000100", Ipm13 = "0000000A00000100", Inbox13 = "0000000B00000100",
            Items13 = "0000000C00000100";

        internal const string SenderName = "Alan Adams", SenderAddress = "alan.adams@example.com";

        // A mail's PropertyBlob (2013 layout: byte 5 not 4): 6 bytes, the property count, per
        // property its type (0x4848: text), id and offset; at each offset a type byte, the length
        // and the text in the CodePage column's code page: here the sender's name and address. The
        // subject stays in SubjectPrefix: the transaction-log reader has no mailbox to read blobs with.
        static byte[] SenderBlob()
        {
            string[] texts = { SenderName, SenderAddress };
            ushort[] ids = { 0x0C1A, 0x0C1F };
            byte[] head = Cat(new byte[6], BitConverter.GetBytes((ushort)2)), data = new byte[0];
            for (int i = 0; i < 2; i++)
            {
                var text = System.Text.Encoding.UTF8.GetBytes(texts[i]);
                head = Cat(head, BitConverter.GetBytes((ushort)0x4848), BitConverter.GetBytes(ids[i]), BitConverter.GetBytes(24 + data.Length));
                data = Cat(data, new byte[] { 0x48, (byte)text.Length }, text);
            }
            return Cat(head, data);
        }

        static void Make2013(EseWriter w, bool variableColumn, byte[] propertyBlob)
        {
            var mbx = w.AddTable("Mailbox", "F4 MailboxNumber", "T10 DisplayName");
            w.Row(mbx, null, "MailboxNumber", MailboxNumber, "DisplayName", MailboxName);
            var f = w.AddTable("Folder_" + MailboxNumber, "F4 SpecialFolderNumber", "F4 MessageCount",
                "T9 FolderId", "T9 ParentFolderId", "T10 DisplayName", "T10 ContainerClass");
            w.Row(f, null, "SpecialFolderNumber", 1, "MessageCount", 0, "FolderId", Hex(Root13), "ParentFolderId", Hex(Root13), "DisplayName", "");
            w.Row(f, null, "SpecialFolderNumber", 9, "MessageCount", 0, "FolderId", Hex(Ipm13), "ParentFolderId", Hex(Root13), "DisplayName", FolderNames[0]);
            w.Row(f, null, "SpecialFolderNumber", 10, "MessageCount", Mails.Length, "FolderId", Hex(Inbox13), "ParentFolderId", Hex(Ipm13), "DisplayName", FolderNames[1], "ContainerClass", "IPF.Note");
            w.Row(f, null, "SpecialFolderNumber", 0, "MessageCount", Items.Length, "FolderId", Hex(Items13), "ParentFolderId", Hex(Ipm13), "DisplayName", FolderNames[2], "ContainerClass", "IPF.Note");
            var msg = w.AddTable("Message_" + MailboxNumber, new[] { "F4 MessageDocumentId", "F4 MessageId", "F8 DateSent", "F8 DateReceived", "F1 IsRead",
                "F4 Size", "F9.8 FolderId", "F4 CodePage", "T10 MessageClass", "T10 SubjectPrefix", "T11 Content", "T11 SubobjectsBlob", "T11 PropertyBlob" }
                .Concat(variableColumn ? new[] { "V10 DisplayTo" } : new string[0]).Concat(propertyBlob != null ? new[] { "F4 BodyType" } : new string[0]).ToArray());
            var att = w.AddTable("Attachment_" + MailboxNumber, "F4 Inid", "F4 Size", "F4 AttachmentMethod", "F1 IsEmbeddedMessage",
                "T10 Name", "T11 Content");
            MailTable = msg;
            MailKeys = new byte[Mails.Length][];
            MailRecords = new byte[Mails.Length][];
            for (int i = 0; i < Mails.Length + Items.Length; i++)
            {
                bool mail = i < Mails.Length;
                object[] row = { "MessageDocumentId", i + 1, "MessageId", i + 1, "DateSent", mail ? Mails[i].Item3 : new DateTime(2022, 1, 10, 8, 0, 0, DateTimeKind.Utc),
                    "DateReceived", mail ? Mails[i].Item3 : new DateTime(2022, 1, 10, 8, 0, 0, DateTimeKind.Utc), "IsRead", true,
                    "Size", 100 + i, "FolderId", Hex(mail ? Inbox13 : Items13), "CodePage", 65001, "MessageClass", mail ? "IPM.Note" : Items[i - Mails.Length][0],
                    "SubjectPrefix", mail ? Mails[i].Item1 : Items[i - Mails.Length][1],
                    "Content", mail ? System.Text.Encoding.Unicode.GetBytes(Mails[i].Item2) : null,
                    // The attachment list: count 1, then 0x18 and a width nibble (1 byte) before attachment Inid 1.
                    "SubobjectsBlob", i == Mails.Length - 1 ? new byte[] { 0, 0, 1, 0x18, 0x21, 1 } : null,
                    "PropertyBlob", mail ? propertyBlob ?? SenderBlob() : propertyBlob };
                if (variableColumn) row = row.Concat(new object[] { "DisplayTo", MailboxName }).ToArray();
                if (propertyBlob != null && !mail) row = row.Concat(new object[] { "BodyType", 1 }).ToArray();
                // 2013 keys a message by its document id, sign bit flipped, big-endian.
                var key = BE((i + 1) ^ int.MinValue);
                w.Row(msg, key, row);
                if (!mail) continue;
                MailKeys[i] = key;
                MailRecords[i] = w.Record(msg, row);
                if (i == Mails.Length - 1)
                    w.Row(att, Cat(new byte[] { 0x7F }, BE(1 ^ int.MinValue)), "Inid", 1, "Size", AttachmentData.Length,
                        "AttachmentMethod", 1, "IsEmbeddedMessage", false, "Name", AttachmentName, "Content", AttachmentData);
            }
        }
    }
}
