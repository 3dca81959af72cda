using System;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace EdbLogReader
{
    /// <summary>
    /// Base of the transaction-log readers (EdbLog2003, EdbLog2010, EdbLog2013), the type
    /// EdbLogFactory hands out as IReader and IReader2. It holds the reader's identity and paths
    /// and the calls a log reader does not offer (calendar, contact, task, note, journal and
    /// distribution-list items, the MailID-only getters), which throw NotImplementedException.
    /// The scan, mailbox, folder, mail and attachment calls and the session calls are the
    /// derived reader's own: each reader lists IReader2/IReader again, so its members answer
    /// for the interfaces and the bodies below are never reached through them (but GetReaderGuid,
    /// which EdbLog2013 takes from here).
    /// </summary>
    public abstract class EdbLogReader : IReader2, IReader
    {
        #region Identity and paths
        internal Guid m_GUID;
        internal string m_strDestPath;
        internal string m_strSrcFile;

        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public string m_strDestFolderPath
        {
            get { return m_strDestPath; }
            set { m_strDestPath = value; }
        }

        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }
        #endregion

        #region Events
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;

        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        public event UpdatePercentage eGetPercentage;
        #endregion

        #region Supplied by each reader
        public virtual bool Scan(ScanParams p_objScanParams) { throw new NotImplementedException(); }
        public virtual uint GetAllMailBoxes() { throw new NotImplementedException(); }
        public virtual uint GetAllFolders(MailboxID p_objMailBoxId) { throw new NotImplementedException(); }
        public virtual uint GetFolderItems(FolderID p_objFolderIds) { throw new NotImplementedException(); }
        public virtual uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds) { throw new NotImplementedException(); }
        public virtual Mail GetMail(GetParams p_objGetParams, MailID p_objMailId) { throw new NotImplementedException(); }
        public virtual Attachment GetAttachment(AttachmentID p_objAttachmentID) { throw new NotImplementedException(); }
        public virtual bool Serialize(string p_strSerialiseFilePath) { throw new NotImplementedException(); }
        public virtual bool DeSerialize(string p_strDeSerialiseFilePath) { throw new NotImplementedException(); }
        public virtual Guid GetReaderGuid() { return m_ReaderGuid; }
        public virtual string GetReaderSubType() { throw new NotImplementedException(); }
        public virtual void Reset() { throw new NotImplementedException(); }
        public virtual bool StopProcess() { throw new NotImplementedException(); }
        #endregion

        #region Not offered by a log reader
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID) { throw new NotImplementedException(); }
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs) { throw new NotImplementedException(); }
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID) { throw new NotImplementedException(); }
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs) { throw new NotImplementedException(); }
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID) { throw new NotImplementedException(); }
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId) { throw new NotImplementedException(); }
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID) { throw new NotImplementedException(); }
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs) { throw new NotImplementedException(); }
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID) { throw new NotImplementedException(); }
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs) { throw new NotImplementedException(); }
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID) { throw new NotImplementedException(); }
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs) { throw new NotImplementedException(); }
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId) { throw new NotImplementedException(); }
        public Mail GetMail(MailID p_objMailId) { throw new NotImplementedException(); }
        public uint GetMailList(MailID[] p_objMailId) { throw new NotImplementedException(); }
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds) { throw new NotImplementedException(); }
        #endregion
    }
}
