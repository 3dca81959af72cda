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
        event AttachmentFound eGetAttachment;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        bool Scan(ScanParams p_objScanParams);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        uint GetFolderItems(FolderID p_objFolderIds);
        Mail GetMail(MailID p_objMailId);
        uint GetMailList(MailID[] p_objMailId);
        Attachment GetAttachment(AttachmentID p_objAttachmentID);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
        Guid GetReaderGuid();
        string GetReaderSubType();
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        void Reset();
        bool StopProcess();
    }
}
