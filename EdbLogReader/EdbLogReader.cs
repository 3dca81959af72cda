using System;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace EdbLogReader
{
    /// <summary>
    /// Base of the transaction-log readers (EdbLog2003, EdbLog2010, EdbLog2013), the type
    /// EdbLogFactory hands out as IReader and IReader2. It holds the reader's identity and paths.
    /// The scan, mailbox, folder and session calls are the derived reader's own: each reader lists
    /// IReader2/IReader again, so its members answer for the interfaces and the bodies below are
    /// never reached through them (but GetReaderGuid, which EdbLog2013 takes from here).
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

        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        #endregion

        #region Supplied by each reader
        public virtual bool Scan(ScanParams p_objScanParams) { throw new NotImplementedException(); }
        public virtual uint GetAllMailBoxes() { throw new NotImplementedException(); }
        public virtual uint GetAllFolders(MailboxID p_objMailBoxId) { throw new NotImplementedException(); }
        public virtual uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds) { throw new NotImplementedException(); }
        public virtual bool Serialize(string p_strSerialiseFilePath) { throw new NotImplementedException(); }
        public virtual Guid GetReaderGuid() { return m_ReaderGuid; }
        public virtual string GetReaderSubType() { throw new NotImplementedException(); }
        #endregion
    }
}
