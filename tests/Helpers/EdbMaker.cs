using System;
using System.IO;
using static Security.Tests.Helpers.EseWriter;

namespace Security.Tests.Helpers
{
    /// <summary>
    /// Makes a small Exchange mailbox database of one version ("2003", "2007", "2010", "2013")
    /// with the tables and columns its reader (PrinoVex.Recovery.Edb.Edb2003/2007/2010/2013)
    /// looks for: the Mailbox table and the folder table(s) of one mailbox "John Smith" holding
    /// "Top of Information Store" with the folders "Inbox" and "Items".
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
            return version == "2003" ? 0x0b : version == "2007" ? 0x0c : version == "2010" ? 0x11 : 0x14;
        }

        /// <summary>Writes the database (and for 2003 its .stm beside it) and returns its path.</summary>
        internal static string Make(string folder, string version)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, "Mailbox" + version + ".edb");
            var w = new EseWriter(PageSize(version), Revision(version));
            if (version == "2013") Make2013(w); else MakeClassic(w, version);
            w.Save(path);
            if (version == "2003") File.WriteAllBytes(Path.ChangeExtension(path, ".stm"), new byte[4096]);
            return path;
        }

        static void MakeClassic(EseWriter w, string version)
        {
            var mbx = w.AddTable("Mailbox", "T9 Q6764", "T10 S3001", "F4 L3602");
            w.Row(mbx, null, "Q6764", Hex(MailboxId), "S3001", MailboxName, "L3602", 0);
            // 2010 keeps one folder table per mailbox, named after the formatted mailbox id.
            var folders = w.AddTable(version == "2010" ? "Folders-1-123" : "Folders",
                "F4 L3601", "F4 L3602", "T9 Q6748", "T9 Q6749", "T9 Q6764", "T10 S3001", "T10 S3613");
            Folder(w, folders, RootId, MailboxId, FolderNames[0], null);
            Folder(w, folders, InboxId, RootId, FolderNames[1], "IPF.Note");
            Folder(w, folders, ItemsId, RootId, FolderNames[2], "IPF.Note");
        }

        static void Folder(EseWriter w, Table t, string id, string parent, string name, string cls)
        {
            w.Row(t, null, "L3601", 1, "L3602", 0, "Q6748", Hex(id), "Q6749", Hex(parent), "Q6764", Hex(MailboxId),
                "S3001", name, "S3613", cls);
        }

        // 2013: Mailbox(MailboxNumber, DisplayName) and Folder_<MailboxNumber>; the root folder
        // (no name, special number 1) is its own parent, the IPM subtree id holds 0000000A00000100.
        const string Root13 = "0000000100000100", Ipm13 = "0000000A00000100", Inbox13 = "0000000B00000100",
            Items13 = "0000000C00000100";

        static void Make2013(EseWriter w)
        {
            var mbx = w.AddTable("Mailbox", "F4 MailboxNumber", "T10 DisplayName");
            w.Row(mbx, null, "MailboxNumber", MailboxNumber, "DisplayName", MailboxName);
            var f = w.AddTable("Folder_" + MailboxNumber, "F4 SpecialFolderNumber", "F4 MessageCount",
                "T9 FolderId", "T9 ParentFolderId", "T10 DisplayName", "T10 ContainerClass");
            w.Row(f, null, "SpecialFolderNumber", 1, "MessageCount", 0, "FolderId", Hex(Root13), "ParentFolderId", Hex(Root13), "DisplayName", "");
            w.Row(f, null, "SpecialFolderNumber", 9, "MessageCount", 0, "FolderId", Hex(Ipm13), "ParentFolderId", Hex(Root13), "DisplayName", FolderNames[0]);
            w.Row(f, null, "SpecialFolderNumber", 10, "MessageCount", 0, "FolderId", Hex(Inbox13), "ParentFolderId", Hex(Ipm13), "DisplayName", FolderNames[1], "ContainerClass", "IPF.Note");
            w.Row(f, null, "SpecialFolderNumber", 0, "MessageCount", 0, "FolderId", Hex(Items13), "ParentFolderId", Hex(Ipm13), "DisplayName", FolderNames[2], "ContainerClass", "IPF.Note");
        }
    }
}
