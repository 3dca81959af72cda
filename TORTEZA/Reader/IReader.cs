using System;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.Reader
{
    /// <summary>
    /// A reader of one mail store: it finds the store's mailboxes, folders, mails and attachments and
    /// hands each on through its events.
    /// </summary>
    public interface IReader
    {
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;

        bool Scan(ScanParams p_objScanParams);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        Guid GetReaderGuid();
        string GetReaderSubType();
        bool Serialize(string p_strSerialiseFilePath);
    }
}
