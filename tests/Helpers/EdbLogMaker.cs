using System;
using System.IO;

namespace Security.Tests.Helpers
{
    /// <summary>
    /// Writes a transaction log (E00.log) beside a database made by EdbMaker, holding the mail
    /// records of its mail table (Msg, Body-&lt;mailbox&gt; or Message_&lt;n&gt;) as the log readers
    /// (EdbLog2003/2010/2013) search for them: the page number (4 bytes) and the scattered-data
    /// key (8) 32 bytes before the record marker (root page + table id, 4 bytes LE each), then the
    /// key's prefix and suffix sizes (2 + 2), the record size (2), the key (starting 7F) and the
    /// data record as EdbTable.GetLogRecord decodes it.
    /// </summary>
    internal static class EdbLogMaker
    {
        /// <summary>Makes the database of the version with EdbMaker, writes E00.log beside it and
        /// returns the database's path.</summary>
        internal static string Make(string folder, string version)
        {
            var edbPath = EdbMaker.Make(folder, version);
            var path = Path.Combine(folder, "E00.log");
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(new byte[4096]);
                for (int i = 0; i < EdbMaker.MailRecords.Length; i++)
                {
                    byte[] key = EdbMaker.MailKeys[i];
                    // The log readers take a record only behind a key that starts 7F (a present key
                    // segment); the 2013 database keys lack it, as Edb2013 looks them up.
                    if (key[0] != 0x7F) key = EseWriter.Cat(new byte[] { 0x7F }, key);
                    Write(w, EdbMaker.MailTable, key, EdbMaker.MailRecords[i]);
                }
                // The attachment record, keyed as EdbAttachment.GetLogAttachment searches it: 7F, the
                // attachment id and, on pages below 32 KB, 08.
                if (EdbMaker.AttachmentTable != null)
                    Write(w, EdbMaker.AttachmentTable, EseWriter.Cat(new byte[] { 0x7F }, EseWriter.Hex(EdbMaker.AttachmentId),
                        EdbMaker.PageSize(version) == 32768 ? new byte[0] : new byte[] { 8 }), EdbMaker.AttachmentRecord);
            }
            return edbPath;
        }

        internal static void Write(BinaryWriter w, EseWriter.Table t, byte[] key, byte[] rec)
        {
            w.Write(t.Root); w.Write(new byte[8]);
            w.Write(new byte[20]);
            w.Write(t.Root); w.Write(t.ObjId);
            w.Write((short)0); w.Write((short)key.Length); w.Write((short)rec.Length);
            w.Write(key); w.Write(rec);
            w.Write(new byte[64]);
        }
    }
}
