using System.Collections.Generic;
using System.IO;
using EdbEngine;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

namespace Security.Tests.Helpers
{
    /// <summary>A made EDB opened with its reader, scanned, with the folders it reports, as the start opens it.</summary>
    internal static class ExportSource
    {
        internal static IReader2 Open(string dir, string version, List<Folder> folders)
        {
            IReader2 reader = ExportModule.Program.OpenSource(EdbMaker.Make(dir, version), version);
            var mailboxes = new List<Mailbox>();
            reader.eGetMailbox += m => mailboxes.Add((Mailbox)m);
            reader.eGetFolder += f => folders.Add((Folder)f);
            reader.GetAllMailBoxes();
            foreach (Mailbox mailbox in mailboxes)
                reader.GetAllFolders(mailbox.m_objMailboxID);
            return reader;
        }

        /// <summary>Text as the reader gives it in demo mode (no licence here): spaces marked, the reader's id appended.</summary>
        internal static string Demo(string text, IReader2 reader)
        {
            return text.Replace(" ", "PrinoVex_Demo") + reader.GetReaderGuid();
        }
    }
}
