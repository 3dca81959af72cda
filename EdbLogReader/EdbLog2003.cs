/*
 * Recovers mail from database transaction log files in the 2003 format by searching each log for a
 * table record marker and decoding the bytes behind every hit. Scan looks up the Msg table,
 * creates one "YearWise" mailbox with an "All" folder, then files each decoded mail under year and
 * month folders and stores its log file path, offset and size as a row in a shared DataTable.
 * GetFolderItems, GetMail and GetAttachment later query that table and re-read each record from
 * its log file. Serialize and DeSerialize write and read the folder maps, the table and the
 * application variables in one fixed order. A shared stop flag lets the long loops end early.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Data;

using TORTEZA.DalvoNix;
using TORTEZA.Reader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

using PrinoVex.Recovery.Edb;

using log4net;
using log4net.Config;
using EdbEngine;
using EdbLogReader;
using System.Xml.Serialization;
using TORTEZA.SysReader2Helper;
using TORTEZA.FileSystemItems;

namespace EdbLogReader
{
    /// <summary>
    /// Reader for one set of log files. All lookups depend on the maps and the DataTable that Scan
    /// fills, or that DeSerialize restores.
    /// </summary>
    public class EdbLog2003 : EdbLogReader, IReader2, IReader
    {
        /// <summary>
        /// Every constructor compares its key argument with this constant and throws before setting
        /// up any state when the two differ.
        /// </summary>
        private const string ReaderKey = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        /// <summary>
        /// Path handed to EdbLogCommon.getAllLogFiles in Scan to list the log files. The two
        /// constructors that take a source path set it.
        /// </summary>
        public string m_strEdbPath = "";
        internal Guid m_GUID;
        internal String m_strDestPath, m_strSrcFile;

        /// <summary>
        /// Lock object that lets only one thread at a time decode a record through this instance in
        /// GetItemFromRecordParams.
        /// </summary>
        object mlock = new object();
        /// <summary>
        /// Member Variables
        /// </summary>
        #region Member Variables
        private ApplicationVariables m_appVariables = new ApplicationVariables();
        /// <summary>
        /// Built in the constructors from the current m_appVariables under the name
        /// "EDBMESSAGEOFFSET". DeSerialize sets it to null, and the deserializing constructor
        /// builds it again afterwards.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Top-level folders of each mailbox: the "All" folder from RaiseMailBoxEvent, followed by
        /// one folder per sent year that ProcessMail adds.
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList;
        /// <summary>
        /// Month folders, keyed by the folder ID string of their year folder. GetAllFolders reads
        /// this map to list the children that follow each top-level folder.
        /// </summary>
        internal Dictionary<string, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();
        /// <summary>
        /// Mailbox name to ID, filled by RaiseMailBoxEvent. ProcessMail takes the last entry it
        /// enumerates as the mailbox for new folders. This map is not part of the serialized
        /// stream.
        /// </summary>
        internal Dictionary<string, MailboxID> m_objMailBoxIDList = new Dictionary<string, MailboxID>();
        /// <summary>
        /// Every folder this reader creates, keyed by folder ID string. GetMail and RaiseItemEvent
        /// use it to build the folder path of a mail.
        /// </summary>
        internal Dictionary<string, Folder> m_objFolderObjList = new Dictionary<string, Folder>();
        /// <summary>
        /// Mailbox ID to Mailbox object. GetAllMailBoxes reports these mailboxes.
        /// </summary>
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();
        /// <summary>
        /// One row per recovered mail: RecordID, FolderID (month folder), ParentFolderID (year
        /// folder) and the LogRecordParams needed to re-read the record.
        /// </summary>
        internal DataTable m_objDataTable;
        /// <summary>
        /// Running progress in percent. Each call to ProcessLogFile adds one file's share to it.
        /// </summary>
        internal double m_iPerc = 0;
        /// <summary>
        /// Counterpart of m_masterMessageOffsetHash under the name "ATTACHMENTOFFSET", with the
        /// same life cycle across DeSerialize and the constructors.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash;
        #endregion

        string MailboxName;

        /// <summary>
        /// Wraps m_GUID. Its string form becomes the reader part of the MailboxID and MailID values
        /// built in this class.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// Folder under which GetMail and RaiseItemEvent place generated .eml file paths.
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strDestPath; }
            set { m_strDestPath = value; }
        }

        /// <summary>
        /// Source path reported to callers. The constructors set it from the given or restored EDB
        /// path.
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }
        
        /// <summary>
        /// Implementation of the IReader events
        /// </summary>
        #region IReader Events
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;
        #endregion Events

        /// <summary>
        /// Raised once at the end of GetFolderItems with the folder and the number of rows
        /// selected, unless stopping was requested.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        /// <summary>
        /// Raised for every folder created during Scan and for every folder listed by
        /// GetAllFolders.
        /// </summary>
        public event FolderFound eGetFolder;
        /// <summary>
        /// Raised from ApplyFilters for each mail found by GetFolderItems that passes the optional
        /// email filter.
        /// </summary>
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        /// <summary>
        /// Receives the whole-number progress in percent. Scan ends with an explicit 100.
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        /// <summary>
        /// Implementation of the IReader Methods
        /// </summary>
        #region IReader Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotImplementedException();
        }        

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Emits the mails of one folder, or of all folders, from rows stored during Scan. Each row
        /// is re-read from its log file, raised through eGetMail, and finally reported through
        /// eFolderItemsCompletion. The returned count equals the count sent with the completion
        /// event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            DataRow[] f_objResultSet = null;
            EdbTable f_objMSGTable = null;
            string p_StrMailID = string.Empty;

            try
            {
                // If the Msg table cannot be found, this is null. Each decode on it then throws
                // inside GetItemFromRecordParams, where the error is logged and the row is
                // skipped.
                f_objMSGTable = GetTableObject(m_appVariables, "Msg");

                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // Only the top folder made by RaiseMailBoxEvent carries the unique ID "All".
                    // Every other folder is filtered by its ID, including one with a null or empty
                    // unique ID.
                    if (string.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) ||
                        !p_objFolderIds.m_strUniqueFolderID.Equals("All"))
                    {
                        // Matching FolderID picks mails filed directly in a month folder. Matching
                        // ParentFolderID picks them through their year folder, so asking for the
                        // "2004" folder yields every month of 2004. Quotes in the ID are doubled
                        // first.
                        f_objResultSet = m_objDataTable.Select("FolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) +
                            "' OR ParentFolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "'");

                        IterateDataRows(p_objFolderIds, f_objResultSet, f_objMSGTable, p_StrMailID, p_objGetParams);
                    }
                    else
                    {
                        f_objResultSet = m_objDataTable.Select();
                        IterateDataRows(p_objFolderIds, f_objResultSet, f_objMSGTable, p_StrMailID, p_objGetParams);
                    }
                }
                // When the params or the folder ID are null, no rows are selected, but the
                // completion event is still raised with a count of 0.
                ClsFolderCompletion f_objResults = new ClsFolderCompletion();
                f_objResults.m_objFolderID = p_objFolderIds;
                // This counts selected rows, not mails raised. Rows that fail to decode, are not
                // mails, or are rejected by the filter still count.
                f_objResults.m_uiFolderItemsCnt = f_objResultSet == null ? 0 : (uint)f_objResultSet.Length;
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                {
                    eFolderItemsCompletion(f_objResults);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // If an exception interrupts the iteration, the count of rows selected so far is still
            // returned.
            return f_objResultSet == null ? 0 : (uint)f_objResultSet.Length;
        }

        /// <summary>
        /// Escapes a value placed inside a quoted DataTable filter expression.
        /// </summary>
        private static string EscapeFilterValue(string p_strValue)
        {
            // Doubles each single quote so that the value stays inside the quoted filter literal,
            // for example O'Neil becomes O''Neil. A null value stays null.
            return p_strValue == null ? null : p_strValue.Replace("'", "''");
        }

        /// <summary>
        /// Decodes each selected row and hands any item it gets to RaiseItemEvent, with the row's
        /// RecordID as the mail ID. It stops at the first row seen after the stop flag is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IterateDataRows(FolderID p_objFolderIds, DataRow[] f_objResultSet, EdbTable f_objMSGTable, string p_StrMailID, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            foreach (DataRow f_objRow in f_objResultSet)
            {
                if (m_appVariables.isStopEventRaised)
                {
                    break;
                }

                LogRecordParams objParam = f_objRow["RecordParam"] as LogRecordParams;

                // The parameter is reused as a local holding the current row's record ID. The
                // caller's variable is never changed.
                p_StrMailID = f_objRow["RecordID"] as string;

                GenericMessageItem f_objItem = GetItemFromRecordParams(f_objMSGTable, objParam);

                if (f_objItem != null)
                {
                    RaiseItemEvent(f_objItem, p_objFolderIds, p_StrMailID, p_objGetParams);
                }
            }
        }

        /// <summary>
        /// Re-reads exactly RecordSize bytes from RecordStartPosition in the log file recorded at
        /// scan time. The log file therefore has to stay at the same path and unchanged between
        /// Scan and retrieval. Any read or decode error is logged and yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private GenericMessageItem GetItemFromRecordParams(EdbTable f_objMSGTable, LogRecordParams objParam)
        {
            GenericMessageItem f_objItem = null;

            try
            {
                string p_strEdbLogFilePath = objParam.FilePath;
                int p_iStartPosition = objParam.RecordStartPosition;
                int p_iSize = objParam.RecordSize;

                byte[] m_bMemoryStream = EdbLogCommon.readData(p_strEdbLogFilePath, p_iStartPosition, p_iSize);
                System.IO.BinaryReader parse = new BinaryReader(new MemoryStream(m_bMemoryStream));

                // A stop request between the file read and the decode skips the decode and returns
                // null.
                if (!m_appVariables.isStopEventRaised)
                {
                    lock (mlock)
                    {
                        // Passes false as the last argument, where ValidateNReadRecordMarkers
                        // passes true while scanning.
                        f_objItem = f_objMSGTable.GetLogRecord(parse, objParam, m_objDataTable, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return f_objItem;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Rebuilds a single mail from the row whose RecordID equals the requested mail ID. It
        /// fills in IDs, the .eml path and the folder path, normalises the code page, and applies
        /// the optional email filter. When the filter rejects the mail, the method returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID p_objMailId)
        {
            LogRecordParams objRecordParams = null;
            string p_strMSGTableName = string.Empty; Mail f_objResMail = null;

            try
            {
                EdbTable f_objMSGTable = GetTableObject(m_appVariables, "Msg");

                if (p_objGetParams != null && p_objMailId != null)
                {
                    // Every matching row is decoded in turn, so when several rows share an ID, the
                    // last one that decodes as a Mail is the one returned.
                    DataRow[] f_objResultSet = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objMailId.m_strMailID) + "'");

                    foreach (DataRow f_objRow in f_objResultSet)
                    {
                        objRecordParams = f_objRow["RecordParam"] as LogRecordParams;

                        TORTEZA.DalvoNix.GenericMessageItem f_objItem = GetItemFromRecordParams(f_objMSGTable, objRecordParams);
                        if (f_objItem != null)
                        {
                            // The type is compared by exact full name, so only items whose runtime
                            // type is exactly this Mail class pass. Derived types do not.
                            if (f_objItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                            {
                                f_objResMail = f_objItem as TORTEZA.DalvoNix.Mail;

                                if (f_objResMail != null)
                                {
                                    if (f_objResMail.m_objMail_ID == null)
                                    {
                                        // The ID is built from the requested MailID's mailbox,
                                        // folder and mail parts, so it reflects the caller's view
                                        // of where the mail lives.
                                        f_objResMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), (p_objMailId).m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                (p_objMailId).m_objFolderID.m_strFolderID, p_objMailId.m_strMailID);
                                    }
                                    /* EMAIL FILE PATH ASSIGNMENT TO MAIL OBJECT */
                                    if (String.IsNullOrEmpty(f_objResMail.m_strEMLFilePath))
                                    {
                                        Folder f_objFolder = null;
                                        if (m_objFolderObjList.ContainsKey((p_objMailId).m_objFolderID.m_strFolderID))
                                        {
                                            f_objFolder = m_objFolderObjList[(p_objMailId).m_objFolderID.m_strFolderID];
                                        }
                                        // A new GUID is used on every call. Fetching the same mail
                                        // twice therefore yields two different paths, such as
                                        // C:\out\<guid>.eml.
                                        f_objResMail.m_strEMLFilePath = m_strDestFolderPath + @"\" + Guid.NewGuid().ToString() + ".eml";
                                        // This combines the mailbox name with the folder path made
                                        // by ProcessMail, for example YearWise\2004\March.
                                        f_objResMail.m_strFolderPath = f_objFolder.m_strMailboxName + @"\" + f_objFolder.m_folderPath;
                                    }
                                }
                            }
                            /*Parent ID Assignment to Attachments*/
                            if (f_objResMail.Attachments != null && f_objResMail.Attachments.Count > 0)
                            {
                                // Each attachment is stamped with the mail's folder and ID.
                                // GetAttachment later finds the owning row by selecting RecordID
                                // equal to that generic ID.
                                foreach (Attachment f_objAtt in f_objResMail.Attachments)
                                {
                                    f_objAtt.Attachment_ID.m_objItemID.m_objFolderID = f_objResMail.m_objMail_ID.m_objFolderID;
                                    f_objAtt.Attachment_ID.m_objItemID.m_strGenericID = f_objResMail.m_objMailID.m_strMailID;
                                }
                            }
                            if (f_objResMail != null)
                            {
                                /* PATCH TO REMOVE CODE PAGE 65535 and 0 issue */
                                if (f_objResMail.InternetCodepage >= 65535 || f_objResMail.InternetCodepage == 0)
                                {
                                    f_objResMail.InternetCodepage = -1;
                                }
                            }

                            CheckEncoding(f_objResMail);

                            try
                            {
                                // Mail Filtering ......
                                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    // applyFilter reports through the ref flag whether the mail
                                    // matched. If the filter itself throws, the error is logged
                                    // and the mail is returned unfiltered.
                                    bool boolIsFilterApplied = false;
                                    SysReader2CommanMethods objRdrFilters = new SysReader2CommanMethods();
                                    objRdrFilters.applyFilter(ref boolIsFilterApplied, p_objGetParams, f_objResMail, MailItemType.Edb);
                                    if (!boolIsFilterApplied)
                                    {
                                        return null;
                                    }
                                }

                            }
                            catch (Exception exp)
                            {
                                ObjectHolder.m_objLogFile.Error(exp.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                            }
                            finally
                            {
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            // Exceptions from the outer block are swallowed, so the caller gets null or whatever
            // mail was assigned before the failure.
            return f_objResMail;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotImplementedException();
        }
        #endregion IReader Methods

        /// <summary>
        /// Implementation of the IReader2 methods
        /// </summary>
        #region IReader2 Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            // Restores the reader state from a file written by Serialize. The objects are read in
            // exactly the order Serialize wrote them, and any change to one side must be mirrored
            // on the other. Runtime-only objects are recreated afterwards. Returns false on an
            // empty path, a missing file or any read error.
            Stream f_objStream = null;
            // The current variables are kept so that a failure before the restored ones are
            // assigned can put them back.
            ApplicationVariables f_objPrevAppVariables = m_appVariables;
            try
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new SavedStateBinder();

                // These early returns leave every field untouched.
                if (string.IsNullOrEmpty(p_strDeSerialiseFilePath))
                {
                    return false;
                }

                if (!File.Exists(p_strDeSerialiseFilePath))
                {
                    return false;
                }

                // From here on, a failure can leave the maps partly replaced. Only m_appVariables
                // is rolled back, and only if it is still null.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                f_objStream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // The leading format string is read to move past it. The remaining casts must
                // match the stored types, or the resulting exception ends the restore.
                string formatVersion = (string)formatter.Deserialize(f_objStream);
                m_ReaderGuid = (Guid)formatter.Deserialize(f_objStream);
                m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)formatter.Deserialize(f_objStream);
            
                m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)formatter.Deserialize(f_objStream);
                m_objDataTable = (DataTable)formatter.Deserialize(f_objStream);
            
                m_objFolderObjList = (Dictionary<string, Folder>)formatter.Deserialize(f_objStream);
                m_objInnerFolderlist = (Dictionary<string, List<Folder>>)formatter.Deserialize(f_objStream);
                m_appVariables = (ApplicationVariables)formatter.Deserialize(f_objStream);
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : "+m_appVariables.hshMailbox.Count.ToString());
                // Streams, helper and database manager are not persisted: Serialize sets them to
                // null before writing. They are rebuilt here, and the stop flag is cleared so that
                // a stored true cannot cancel the next run.
                m_appVariables.m_objStream = new StreamObject();
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLITE);
            }
            catch (Exception exp)
            {
                if (m_appVariables == null)
                {
                    m_appVariables = f_objPrevAppVariables;
                }
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (f_objStream != null)
                {
                    f_objStream.Close();
                }
            }
            return true;
        }

        /// <summary>
        /// Raises eGetFolder for each top-level folder of the given mailbox and, right after each
        /// one, for its month folders. With a mailbox holding All and 2004, the order is All, then
        /// 2004, then the months of 2004.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint f_uiFolderCount = 0;
            try
            {
                foreach(KeyValuePair<MailboxID,List<Folder>> f_Mailbox in m_objMailBoxFolderList)
                {
                    if(f_Mailbox.Key.Equals(p_objMailBoxId))
                    {
                        foreach(Folder f_InnerFolders in f_Mailbox.Value)
                        {
                            if (eGetFolder != null)
                            {
                                eGetFolder(f_InnerFolders);
                            }
                            // The whole inner map is scanned for each top-level folder, and only
                            // the entry keyed by that folder's ID matches.
                            foreach (KeyValuePair<string, List<Folder>> f_InnerFolder in m_objInnerFolderlist)
                            {
                                if (f_InnerFolder.Key.Equals(f_InnerFolders.m_objFolderID.m_strFolderID))
                                {
                                    foreach (Folder f_PST2003Folder in f_InnerFolder.Value)
                                    {
                                        if (eGetFolder != null)
                                        {
                                            eGetFolder(f_PST2003Folder);
                                        }                                        
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return f_uiFolderCount;
        }

        /// <summary>
        /// Raises eGetMailbox for each stored mailbox. The count rises only when a handler is
        /// attached, so with no subscribers it returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAllMailBoxes()
        {
            uint uiCnt = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, Mailbox> kvp in m_objMailBoxObjList)
                {
                    Mailbox f_objMailbox = kvp.Value;
                    if (eGetMailbox != null)
                    {
                        eGetMailbox(f_objMailbox);
                        uiCnt++;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return uiCnt;


        }

        /// <summary>
        /// Finds the mail row whose RecordID equals the attachment's parent generic ID. Within that
        /// row's attachment params, it loads the entry whose AttachmentID matches. If several
        /// entries match, the last one loaded wins. Errors are swallowed and null is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment f_objAttachment = null;
            try
            {
                if (p_objAttachmentID != null)
                {
                    string filter = "RecordID ='" + EscapeFilterValue(p_objAttachmentID.m_objItemID.m_strGenericID) + "'";
                    DataRow[] attachmentRow = m_objDataTable.Select(filter);
                    foreach (DataRow f_objAttachRow in attachmentRow)
                    {
                        LogRecordParams objMailParam = f_objAttachRow["RecordParam"] as LogRecordParams;

                        foreach (LogRecordParams objParam in objMailParam.AttachmentRecordParams)
                        {
                            if (objParam.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                EdbAttachment.GetLogAttachment(p_objAttachmentID.m_strAttachmentID, false, objParam.AttachmentTableName,
                                    out f_objAttachment, m_appVariables, objParam);
                                if (f_objAttachment != null && f_objAttachment.Attachment_ID == null)
                                {
                                    // When the loader leaves the ID unset, a new AttachmentID is
                                    // built from the requested one.
                                    f_objAttachment.Attachment_ID = new AttachmentID(p_objAttachmentID);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return f_objAttachment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetReaderSubType()
        {
            // Same value that Serialize writes as the leading format string.
            return "2003";
        }

        /// <summary>
        /// Clears the stop flag so that loops can run again after StopProcess.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Sets the flag that Scan, IterateDataRows, ValidateNReadRecordMarkers,
        /// GetItemFromRecordParams and ApplyFilters check. If m_appVariables is null, as it briefly
        /// is during DeSerialize, the exception is logged instead.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks every log file and fills the mailbox, the folders and the record table. It returns
        /// false when no log files are listed, when the Msg table is not found, or on an exception.
        /// A stop request ends the file loop early, but true is still returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Scan(ScanParams p_objScanParams)
        {
            bool boolRetVal = true;
            int p_MSGTableId = 0, p_MSGRootPageNo = 0;
            byte[] p_MSGTableRecordMarker = null; string[] allFileNames = null; EdbTable f_objMSGTable = null;

            try
            {
                allFileNames = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                // A null array from getAllLogFiles throws here and ends in the catch, so Scan
                // returns false.
                if (allFileNames.Length == 0)
                {
                    boolRetVal = false;
                    return boolRetVal;
                }
                else
                {
                    // The system table is read before the Msg lookup, and a failure there is only
                    // logged. The lookup below then decides whether Scan continues.
                    ReadMsysObjectsRecord();
                    f_objMSGTable = GetTableObject(m_appVariables, "Msg");
                    if (f_objMSGTable != null)
                    {
                        p_MSGTableId = f_objMSGTable.m_i32TableId;
                        p_MSGRootPageNo = f_objMSGTable.m_i32RootPgNo;
                    }
                    else
                    {
                        boolRetVal = false;
                        return boolRetVal;
                    }

                    // The mailbox is created only after the table is found. On a second Scan of
                    // the same instance, the "YearWise" name is already in m_objMailBoxIDList, so
                    // Add throws and Scan returns false. eGetMailbox has already been raised by
                    // then.
                    RaiseMailBoxEvent();
                    // The search pattern depends only on the Msg table's ID and root page number,
                    // so one marker serves every log file.
                    p_MSGTableRecordMarker = EdbLogCommon.CreateRecordMarker(p_MSGTableId, p_MSGRootPageNo);
                    // Each file is worth an equal share. With 3 files, each adds 33.33, and the
                    // reported integers are 33, 66 and then 99 before the final explicit 100.
                    double iPerc = (double)100 / allFileNames.Length;
                    // Indices 1 through n-1 are processed first, and the last iteration processes
                    // index 0. With 3 files, the order is [1], [2], [0]. A single file runs once,
                    // as index 0.
                    for (int i = 1; i <= allFileNames.Length; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (i == allFileNames.Length)
                        {
                            //Patch To Show Progress Bar upto 100%
                            ProcessLogFile(allFileNames[0], p_MSGTableRecordMarker, f_objMSGTable, iPerc);
                            if (eGetPercentage != null)
                            {
                                eGetPercentage(100);
                            }
                        }
                        else
                        {
                            ProcessLogFile(allFileNames[i], p_MSGTableRecordMarker, f_objMSGTable, iPerc);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                boolRetVal = false;
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            
            return boolRetVal;
        }

        /// <summary>
        /// Raises Mailbox event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseMailBoxEvent()
        {
            // Creates the single "YearWise" mailbox with a fresh ID and its "All" top folder,
            // registers both in the maps, and raises eGetMailbox and then eGetFolder. ProcessMail
            // relies on this mailbox already being in m_objMailBoxIDList.
            Mailbox f_objMailbox = new Mailbox();
            f_objMailbox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            f_objMailbox.m_strMailboxName = "YearWise";
            eGetMailbox?.Invoke(f_objMailbox);
            m_objMailBoxIDList.Add(f_objMailbox.m_strMailboxName, f_objMailbox.m_objMailboxID);
            m_objMailBoxObjList.Add(f_objMailbox.m_objMailboxID, f_objMailbox);
            Folder f_objTopFolder = new Folder();
            f_objTopFolder.m_objFolderID = new FolderID();
            f_objTopFolder.m_objFolderID.m_objMailboxId = f_objMailbox.m_objMailboxID;
            f_objTopFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            // GetFolderItems treats this unique ID as a request for every row in the table,
            // instead of filtering by folder.
            f_objTopFolder.m_objFolderID.m_strUniqueFolderID = "All";//This is HardCoded for all folders.Display issues with root
            f_objTopFolder.m_strFolderName = "All";
            f_objTopFolder.m_folderPath = "All";
            f_objTopFolder.m_FolderType = FolderType.C_MAILBOX;
            f_objTopFolder.m_strMailboxName = f_objMailbox.m_strMailboxName;
            List<Folder> f_objFolderList = new List<Folder>();
            f_objFolderList.Add(f_objTopFolder);
            // Year folders created later are appended to this same list, so GetAllFolders reports
            // All first and then the years in order of creation.
            m_objMailBoxFolderList.Add(f_objMailbox.m_objMailboxID, f_objFolderList);
            m_objFolderObjList.Add(f_objTopFolder.m_objFolderID.m_strFolderID, f_objTopFolder);
            eGetFolder?.Invoke(f_objTopFolder);
        }


        /// <summary>
        /// Deserializes the dataset.
        /// </summary>
        /// <param name="filename">The filename.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeSerializeDataSet(string filename)
        {
            try
            {
                // Replaces the record table with one read back from an XML file. An exception is
                // logged and leaves the current table in place.
                XmlSerializer ds = new XmlSerializer(typeof(DataTable));
                TextReader tw = new StreamReader(filename);
                m_objDataTable = ds.Deserialize(tw) as DataTable;
                tw.Close();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Serializes the dataset.
        /// </summary>
        /// <param name="filename">The filename.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SerializeDataSet(string filename)
        {
            try
            {
                // Writes the record table, including the LogRecordParams column, to an XML file.
                // An error is logged and not reported to the caller.
                XmlSerializer ds = new XmlSerializer(typeof(DataTable));
                TextWriter tw = new StreamWriter(filename);
                ds.Serialize(tw, m_objDataTable);
                tw.Close();
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Writes the reader state with BinaryFormatter in the fixed order that DeSerialize
        /// expects. The runtime-only members of m_appVariables are set to null first so that they
        /// are left out of the stream, then recreated. Returns false on an empty path or an earlier
        /// failure, and also returns false when only the variables fail to serialize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Serialize(string p_strSerialiseFilePath)
        {            
            Stream f_objStream = null;
            bool f_blnSerialized = true;

            try
            {
                BinaryFormatter formatter = new BinaryFormatter();

                if (string.IsNullOrEmpty(p_strSerialiseFilePath))
                {
                    return false;
                }

                f_objStream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // Order: format string, reader GUID, mailbox folder list, mailbox objects, record
                // table, folder objects, month folder map, application variables. DeSerialize
                // reads them in this order.
                formatter.Serialize(f_objStream, "2003");
                formatter.Serialize(f_objStream, m_ReaderGuid);
                formatter.Serialize(f_objStream, m_objMailBoxFolderList);
              
                formatter.Serialize(f_objStream, m_objMailBoxObjList);
                formatter.Serialize(f_objStream, m_objDataTable);
              
                formatter.Serialize(f_objStream, m_objFolderObjList);
                formatter.Serialize(f_objStream, m_objInnerFolderlist);

                // These members are cleared before the variables are written, so they are not part
                // of the stream.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count.ToString());
                    formatter.Serialize(f_objStream, m_appVariables);
                }
                catch (Exception exxp)
                {
                    ObjectHolder.m_objLogFile.Error(exxp.Message);
                    ObjectHolder.m_objLogFile.Error(exxp.StackTrace.ToString());
                    f_blnSerialized = false;
                }
                // These objects are recreated whether or not writing the variables succeeded, so
                // the reader stays usable after a save.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLITE);
            }                     
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                return false;
            }
            finally
            {   
                if (f_objStream != null)
                {
                    f_objStream.Close();
                }
            }
            return f_blnSerialized;
        }

        /// <summary>
        /// Only sets the stop flag. Running loops stop at their next check, and Reset clears it
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }

        #endregion

        /// <summary>
        /// Builds a reader for a path after checking the key. It configures the page sizes, reads
        /// DBPath from the app settings when present, and creates the helper and offset hashes on
        /// the same ApplicationVariables instance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2003(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize,string p_strkey)
        {
            // An empty or null key throws ArgumentNullException. A key that differs from ReaderKey
            // throws a plain Exception.
            if(string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if(!ReaderKey.Equals(p_strkey))
            {
                throw new Exception();
            }

            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // The record table must exist before Scan or ProcessMail add rows to it.
            MakeDataTable();
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            // The page body is the page size minus the header. For example, a page size of 8192
            // gives 8152, and 4096 gives 4056.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Sets up log4net from the application configuration before any logging in later
            // calls.
            XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            // The helper takes the variables after the paths and sizes above are set.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }


        /// <summary>
        /// Same set-up as the path constructor, driven by a CreateParam. It also copies file-system
        /// offsets when a file object is supplied and takes the first extra file as the STM path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2003(CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!ReaderKey.Equals(p_strkey))
            {
                throw new Exception();
            }
            if (p_objCreateParams.m_objFileObject != null)
            {

                // Copies sizes and offsets from the file object before the remaining variables are
                // set.
                AssignFileSysParams(p_objCreateParams);
            }
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            MakeDataTable();
            // Only the first entry of the extra file list is used.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
            XmlConfigurator.Configure();
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// Constructor EDB Log Record Searching
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbLog2003(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }

            if (!ReaderKey.Equals(p_strkey))
            {
                throw new Exception();
            }

            // Builds a reader from saved state. Defaults are set first, and DeSerialize then
            // replaces the maps, the table and the variables. The destination and source given by
            // the caller override the stored ones.
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();
            MakeDataTable();
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
            // The return value is not checked. A missing or unreadable file leaves the empty table
            // and folder map made above, together with the variables set before the call.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // The destination folder is used only if it already exists. Otherwise a CDTPL folder
            // under the user's application data folder is used.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            {
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\CDTPL";
            }

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            
            // A non-empty source path replaces the restored EDB path. An empty one keeps the
            // stored value.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
            {
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }
            
            m_strSrcFilePath = m_appVariables.m_strEdbPath;
            
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            // The helper and offset hashes are rebuilt here so that they work on the restored
            // variables rather than on those made by the field initializer.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Make our master DataTable to hold the log record Params
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MakeDataTable()
        {
            try
            {
                // A fresh table with four columns: string RecordID, FolderID and ParentFolderID,
                // plus a LogRecordParams object per row. Select filters in this class refer to
                // these column names.
                m_objDataTable = new DataTable();
                m_objDataTable.TableName = "RecordData";
                m_objDataTable.Columns.Add("RecordID", typeof(string));
                m_objDataTable.Columns.Add("FolderID", typeof(string));
                m_objDataTable.Columns.Add("ParentFolderID", typeof(string));
                m_objDataTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Completes a decoded mail for GetFolderItems. It assigns a MailID and .eml path when
        /// missing, stamps the attachments, normalises the code page and passes the mail to
        /// ApplyFilters. Items of other types are dropped silently.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseItemEvent(GenericMessageItem f_objItem, FolderID p_objFolderID, string p_strMailID, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            try
            {
                if (f_objItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                {
                    Mail f_objItemMail = f_objItem as Mail;
                    if (f_objItemMail != null)
                    {
                        if (f_objItemMail.m_objMail_ID == null)
                        {
                            // The MailID combines the reader GUID, the folder's mailbox ID, the
                            // requested folder ID and the row's RecordID.
                            f_objItemMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID,
                                    p_objFolderID.m_strFolderID, p_strMailID);
                        }
                        if (String.IsNullOrEmpty(f_objItemMail.m_strEMLFilePath))
                        {
                            Folder f_objFolder = null;
                            if (m_objFolderObjList.ContainsKey(p_objFolderID.m_strFolderID))
                            {
                                f_objFolder = m_objFolderObjList[p_objFolderID.m_strFolderID];
                            }
                            // Each call uses a new GUID file name under the destination folder, as
                            // in GetMail.
                            f_objItemMail.m_strEMLFilePath = m_strDestFolderPath + @"\" + Guid.NewGuid().ToString() + ".eml";
                            f_objItemMail.m_strFolderPath = f_objFolder.m_strMailboxName + @"\" + f_objFolder.m_folderPath;
                        }
                        if (f_objItemMail.Attachments != null && f_objItemMail.Attachments.Count > 0)
                        {
                            foreach (Attachment f_objAtt in f_objItemMail.Attachments)
                            {
                                f_objAtt.Attachment_ID.m_objItemID.m_objFolderID = f_objItemMail.m_objMail_ID.m_objFolderID;
                                f_objAtt.Attachment_ID.m_objItemID.m_strGenericID = f_objItemMail.m_objMailID.m_strMailID;
                            }
                        }
                        if (f_objItemMail != null)
                        {
                            /* PATCH TO REMOVE CODE PAGE 65535 and 0 issue */
                            if (f_objItemMail.InternetCodepage >= 65535 || f_objItemMail.InternetCodepage == 0)
                            {
                                f_objItemMail.InternetCodepage = -1;
                            }
                        }
                        CheckEncoding(f_objItemMail);
                        // A stop request made during completion prevents the mail from being
                        // raised.
                        if (!m_appVariables.isStopEventRaised)
                        {
                            ApplyFilters(p_objGetParams, f_objItemMail);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }


        /// <summary>
        /// Checks that the mail's code page is known to Encoding.GetEncoding. Any exception in the
        /// block, including a null HTML body passed to GetString, resets the code page to -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckEncoding(Mail f_tempMail)
        {
            try
            {
                UTF8Encoding enc = new UTF8Encoding();
                string szHtml = enc.GetString(f_tempMail.ByteArrHtmlBody);
                string szCharset = EdbLogCommon.getCharSet(szHtml);
                if (f_tempMail.InternetCodepage != -1)
                {
                    Encoding e = Encoding.GetEncoding(f_tempMail.InternetCodepage);
                }
            }
            catch (Exception)
            {
                f_tempMail.InternetCodepage = -1;
            }
        }

        /// <summary>
        /// Raises eGetMail when there are no params or filter, when the filter is not an email
        /// filter, or when applyFilter accepts the mail. In every case, nothing is raised once
        /// stopping is requested. Filter errors are logged and the mail is then not raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFilters(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, Mail f_tempMail)
        {
            bool boolIsFilterApplied = false;
            try
            {
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                {
                    try
                    {
                        if (f_tempMail != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                        {

                            SysReader2CommanMethods objRdrFilters = new SysReader2CommanMethods();
                            objRdrFilters.applyFilter(ref boolIsFilterApplied, p_objGetParams, f_tempMail, MailItemType.Edb);
                            if (boolIsFilterApplied && eGetMail != null && !m_appVariables.isStopEventRaised)
                            {
                                eGetMail(f_tempMail);
                            }
                        }
                        else if (eGetMail != null && !m_appVariables.isStopEventRaised)
                        {
                            eGetMail(f_tempMail);
                        }
                    }
                    catch (Exception exp)
                    {
                        ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                        ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
                    }
                    finally
                    {
                    }
                }
                else
                {

                    if (eGetMail != null && !m_appVariables.isStopEventRaised)
                    {
                        eGetMail(f_tempMail);
                    }

                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message + "[ApplyFilters]");
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Copies size and offset arrays from the EDBFile in the CreateParam into the variables.
        /// The STM arrays are copied only when non-null, so the existing values stay otherwise. A
        /// failed cast is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile f_objCreateParams = null;
            try
            {
                f_objCreateParams = (EDBFile)p_objCreateParam.m_objFileObject;

                m_appVariables.m_lngFileSize = f_objCreateParams.ActualSize;
                m_appVariables.m_lngOffsets = f_objCreateParams.Offsets;
                m_appVariables.m_lngSizes = f_objCreateParams.Sizes;
                if (f_objCreateParams.STMOffsets != null)
                    m_appVariables.m_lngSTMOffsets = f_objCreateParams.STMOffsets;
                if (f_objCreateParams.STMSizes != null)
                    m_appVariables.m_lngSTMSizes = f_objCreateParams.STMSizes;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Resolves a table name to its ID through m_hshTabNameMap and then to the EdbTable through
        /// m_hshEDBTable. It returns null when either map is missing or empty. Any exception in the
        /// lookup is logged and also yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables, string p_strTableName)
        {
            int p_intTableId = 0; EdbTable f_objEDBTable = null;
            try
            {
                if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0 &&
                    p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                {
                    p_intTableId = (int)p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
                    f_objEDBTable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[p_intTableId];
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return f_objEDBTable;
        }

        /// <summary>
        /// Method to process Mail
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <param name="p_objLogRecordParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
        {
            // Files a decoded mail under YearWise, in a year folder named after SentOn.Year and a
            // month folder named after the current culture's month name. Missing folders are
            // created and raised, and a row is added for the mail. For example, a mail sent in
            // March 2004 goes to 2004 and then March, with path 2004\March, under an English
            // culture.
            Folder f_objFolder = null; Folder f_objInnerFolder = null; MailboxID f_objMailboxId = null; Mailbox f_objMailBox = null;
            try
            {
                // After the loop, the last mailbox enumerated is the one used. Scan registers one
                // mailbox in this map.
                foreach (String f_objID in m_objMailBoxIDList.Keys)
                {
                    f_objMailboxId = m_objMailBoxIDList[f_objID];
                    f_objMailBox = m_objMailBoxObjList[f_objMailboxId];
                }
                List<Folder> f_objFolderList = m_objMailBoxFolderList[f_objMailboxId];
                DateTime f_objSentDate = p_objMail.SentOn;
                foreach (Folder f_objLocalFolder in f_objFolderList)
                {
                    // Year folders are matched by name, so a mail from any year already seen
                    // reuses that folder.
                    if (f_objLocalFolder.m_strFolderName.Equals(p_objMail.SentOn.Year.ToString()))
                    {
                        f_objFolder = f_objLocalFolder;
                        List<Folder> f_objLocalInnerFolderList = null;
                        if (m_objInnerFolderlist.ContainsKey(f_objFolder.m_objFolderID.m_strFolderID))
                        {
                            f_objLocalInnerFolderList = m_objInnerFolderlist[f_objFolder.m_objFolderID.m_strFolderID];
                        }
                        // Month names come from CultureInfo.CurrentCulture, so names and matches
                        // depend on the culture that is active during the scan.
                        f_objInnerFolder = f_objLocalInnerFolderList.Find(delegate(Folder x)
                        { return x.m_strFolderName.Equals(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)); });
                        if (f_objInnerFolder != null)
                        {
                            // An existing month folder ends the search. No new folder or event is
                            // created, and the mail is filed there.
                            break;
                        }
                        // This branch runs when the year exists but the month is new. The month
                        // folder is registered in both maps and raised before the loop ends.
                        f_objInnerFolder = new Folder();
                        f_objInnerFolder.m_objFolderID = new FolderID();
                        f_objInnerFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        f_objInnerFolder.m_objFolderID.m_objMailboxId = f_objMailboxId;
                        f_objInnerFolder.m_parentFolderID = f_objLocalFolder.m_objFolderID.m_strFolderID;
                        f_objInnerFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_objInnerFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_objInnerFolder.m_strMailboxName = f_objMailBox.m_strMailboxName;
                        f_objInnerFolder.m_FolderType = FolderType.C_MAILBOX;
                        m_objFolderObjList.Add(f_objInnerFolder.m_objFolderID.m_strFolderID, f_objInnerFolder);
                        f_objLocalInnerFolderList.Add(f_objInnerFolder);
                        m_objInnerFolderlist[f_objFolder.m_objFolderID.m_strFolderID] = f_objLocalInnerFolderList;
                        eGetFolder?.Invoke(f_objInnerFolder);
                        break;
                    }
                }
                // First mail of a new year: the year folder and its empty month list are created
                // and raised before the month folder, so listeners see the parent first.
                if (f_objFolder == null)
                {
                    f_objFolder = new Folder();
                    f_objFolder.m_objFolderID = new FolderID();
                    f_objFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                    f_objFolder.m_objFolderID.m_objMailboxId = f_objMailboxId;
                    f_objFolder.m_strFolderName = p_objMail.SentOn.Year.ToString();
                    f_objFolder.m_folderPath = p_objMail.SentOn.Year.ToString();
                    f_objFolder.m_strMailboxName = f_objMailBox.m_strMailboxName;
                    f_objFolder.m_FolderType = FolderType.C_MAILBOX;
                    // Each new Folder is a fresh object, so this check passes unless Folder
                    // defines its own equality.
                    if (!f_objFolderList.Contains(f_objFolder))
                    {
                        f_objFolderList.Add(f_objFolder);
                    }
                    m_objFolderObjList.Add(f_objFolder.m_objFolderID.m_strFolderID, f_objFolder);
                    if (!m_objInnerFolderlist.ContainsKey(f_objFolder.m_objFolderID.m_strFolderID))
                    {
                        m_objInnerFolderlist.Add(f_objFolder.m_objFolderID.m_strFolderID, new List<Folder>());
                    }
                    eGetFolder?.Invoke(f_objFolder);
                    List<Folder> p_objChildFolderList = null;
                    if (m_objInnerFolderlist.ContainsKey(f_objFolder.m_objFolderID.m_strFolderID))
                    {
                        p_objChildFolderList = m_objInnerFolderlist[f_objFolder.m_objFolderID.m_strFolderID];
                    }
                    // The month list was just created empty, so this search finds nothing and a
                    // month folder is always added in this branch.
                    f_objInnerFolder = p_objChildFolderList.Find(delegate(Folder x)
                    { return x.m_strFolderName.Equals(CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)); });
                    if (f_objInnerFolder == null)
                    {
                        f_objInnerFolder = new Folder();
                        f_objInnerFolder.m_objFolderID = new FolderID();
                        f_objInnerFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        f_objInnerFolder.m_objFolderID.m_objMailboxId = f_objMailboxId;
                        f_objInnerFolder.m_parentFolderID = f_objFolder.m_objFolderID.m_strFolderID;
                        f_objInnerFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_objInnerFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        f_objInnerFolder.m_strMailboxName = f_objMailBox.m_strMailboxName;
                        f_objInnerFolder.m_FolderType = FolderType.C_MAILBOX;
                        m_objFolderObjList.Add(f_objInnerFolder.m_objFolderID.m_strFolderID, f_objInnerFolder);
                        p_objChildFolderList.Add(f_objInnerFolder);
                        m_objInnerFolderlist[f_objFolder.m_objFolderID.m_strFolderID] = p_objChildFolderList;
                        eGetFolder?.Invoke(f_objInnerFolder);
                    }
                    m_objMailBoxFolderList[f_objMailboxId] = f_objFolderList;
                }
                // A mail without an ID gets a new GUID as its mail ID, placed in the month folder.
                // This ID becomes the row's RecordID.
                if (p_objMail.m_objMailID == null)
                {
                    p_objMail.m_objMailID = new MailID(m_ReaderGuid.ToString(), f_objMailboxId.m_strMailboxID, f_objInnerFolder.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());
                }
                // Attachments are stamped with the month folder and the mail ID so that
                // GetAttachment can find the row later.
                if (p_objMail.AttachmentCount > 0)
                {
                    foreach (Attachment f_attachment in p_objMail.Attachments)
                    {
                        f_attachment.Attachment_ID.m_objItemID.m_objFolderID = f_objInnerFolder.m_objFolderID;
                        f_attachment.Attachment_ID.m_objItemID.m_strGenericID = p_objMail.m_objMailID.m_strMailID;
                    }
                }

                // The month folder ID goes in FolderID and the year folder ID in ParentFolderID,
                // which lets GetFolderItems match mails through either folder.
                m_objDataTable.Rows.Add(p_objMail.m_objMailID.m_strMailID, f_objInnerFolder.m_objFolderID.m_strFolderID, f_objInnerFolder.m_parentFolderID, p_objLogRecordParams);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Process LogFile
        /// </summary>
        /// <param name="p_strEdbLogFilePath"></param>
        /// <param name="p_RecordMarker"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_iPerce"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessLogFile(string p_strEdbLogFilePath, byte[] p_RecordMarker, EdbTable p_objTable, double p_iPerce)
        {
            // Searches one log file for the marker, decodes the hits, then adds this file's share
            // to the progress total and reports it. Errors are logged at Info level and the share
            // is then not added.
            List<int> p_Positions = null; double iOnePercentage = 0.0;
            try
            {
                // Prepares EdbLogCommon's stream for this file before any readData calls are made
                // on it.
                EdbLogCommon.IntializeStream(p_strEdbLogFilePath);
                GetRecordMarkerOffsetList(p_strEdbLogFilePath, p_RecordMarker, out p_Positions, iOnePercentage);
                if (p_Positions != null)
                {
                    ValidateNReadRecordMarkers(p_strEdbLogFilePath, ref p_Positions, p_objTable, p_RecordMarker, p_iPerce);
                }
                m_iPerc += p_iPerce;
                if (eGetPercentage != null)
                {
                    eGetPercentage((int)m_iPerc);
                }

            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Gets the record marker offset list.
        /// </summary>
        /// <param name="p_strFileName">Name of the file.</param>
        /// <param name="p_SearchPattern">The ascii string to be searched / Sequence of Bytes to be search.</param>
        /// <param name="p_Positions">The byte find list.</param>
        /// <param name="p_iPerc">The percentage share.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GetRecordMarkerOffsetList(string p_strFileName, byte[] p_SearchPattern, out List<int> p_Positions, double p_iPerc)
        {
            // Loads the whole log file into memory and collects every offset where the marker
            // occurs. On a read error the list stays null, and the caller skips validation.
            byte[] p_ByteStream = null; p_Positions = null;
            try
            {
                p_ByteStream = File.ReadAllBytes(p_strFileName);
                if (p_ByteStream != null)
                {                    
                    // The stop flag is passed by value, so a stop request made during this search
                    // is seen only after it returns.
                    p_Positions = BoyerMoore.LocatePos(p_ByteStream, p_SearchPattern,m_appVariables.isStopEventRaised);
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Scans byte by byte for the pattern and, after each match, skips past it, so matches
        /// never overlap. For pattern AA AA over AA AA AA, the result is [0] only. An empty pattern
        /// throws at pattern[0].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<int> SearchBytePattern(byte[] pattern, byte[] bytes)
        {
            List<int> positions = new List<int>();
            int patternLength = pattern.Length;
            int totalLength = bytes.Length;
            byte firstMatchByte = pattern[0];
            for (int i = 0; i < totalLength; i++)
            {
                if (firstMatchByte == bytes[i] && totalLength - i >= patternLength)
                {
                    byte[] match = new byte[patternLength];
                    Array.Copy(bytes, i, match, 0, patternLength);
                    if (match.SequenceEqual(pattern))
                    {
                        positions.Add(i);
                        i += patternLength - 1;
                    }
                }
            }
            return positions;
        }


        /// <summary>
        /// Validates the record markers and reads the mail records behind them.
        /// </summary>
        /// <param name="p_strFileName"></param>
        /// <param name="p_Positions"></param>
        /// <param name="p_objTable"></param>
        /// <param name="p_objMSGRecordMarker"></param>
        /// <param name="p_iPerc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ValidateNReadRecordMarkers(string p_strFileName, ref List<int> p_Positions,
            EdbTable p_objTable, byte[] p_objMSGRecordMarker, double p_iPerc)
        {
            // Checks every marker hit against the expected layout and decodes those that pass.
            // Valid mails go on to ProcessItemEvent with the file path, offset and size needed to
            // re-read them. A failure at one hit is swallowed and the next hit is tried.
            int p_intRecordMarkerPos = 0;
            byte[] p_bData1Len = null, p_bData2Len = null, p_bTableMarker = null;
            short p_shRecordSize = 0;
            int iLenOfData1 = 0, iLenOfData2 = 0, iStartPosition = 0;
            byte mTabHeaderOffSet = 127;
            GenericMessageItem f_tempObject = null;
            byte[] p_Scatered_Data_Key = null;
            byte[] p_p_bEDB_PageNo = null;
            int iPageNoPosition = 0;
            try
            {
                for (int i = 0; i < p_Positions.Count; i++)
                {
                    try
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // The page number and scattered data key lie before the hit. For a hit at
                        // 1000, the page number is read from 968 to 971 and the key from 972 to
                        // 979.
                        iPageNoPosition = p_intRecordMarkerPos = p_Positions[i];
                        iPageNoPosition = iPageNoPosition - 32;
                        p_p_bEDB_PageNo = EdbLogCommon.readData(p_strFileName, iPageNoPosition, 4);
                        iPageNoPosition = iPageNoPosition + 4;
                        p_Scatered_Data_Key = EdbLogCommon.readData(p_strFileName, iPageNoPosition, 8);
                        // After the 8 bytes from the hit, three 2-byte values follow. For a hit at
                        // 1000, the first length is at 1008, the second at 1010 and the record
                        // size at 1012, and the table-marker bytes start at 1014.
                        p_intRecordMarkerPos = p_intRecordMarkerPos + 8;
                        p_bData1Len = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos, 2);
                        p_intRecordMarkerPos = p_intRecordMarkerPos + 2;
                        p_bData2Len = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos, 2);
                        p_intRecordMarkerPos = p_intRecordMarkerPos + 2;
                        byte[] p_shRecordTemp = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos, 2);
                        p_intRecordMarkerPos = p_intRecordMarkerPos + 2;
                        p_shRecordSize = EdbLogCommon.ConvertHexToDecimalVal(p_shRecordTemp);

                        // Multiple marker hits can occur; constraining the size skips false ones
                        if (p_shRecordSize <= 0 || p_shRecordSize >= 5242880)
                        {
                            continue;
                        }

                        iLenOfData1 = EdbLogCommon.ConvertHexToDecimalVal(p_bData1Len);
                        iLenOfData2 = EdbLogCommon.ConvertHexToDecimalVal(p_bData2Len);

                        // The two lengths together give the span of the table-marker bytes. With
                        // lengths 3 and 2 and a hit at 1000, they cover 1014 to 1018 and the
                        // record starts at 1019.
                        p_bTableMarker = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos,
                                iLenOfData1 + iLenOfData2);

                        p_intRecordMarkerPos = p_intRecordMarkerPos + iLenOfData1 + iLenOfData2;

                        // The first table-marker byte must equal mTabHeaderOffSet. Otherwise the
                        // hit is skipped.
                        if (p_bTableMarker != null && !p_bTableMarker[0].Equals(mTabHeaderOffSet))
                        {
                            continue;
                        }

                        iStartPosition = p_intRecordMarkerPos;
                        // The record's first byte must be below mTabHeaderOffSet and its second
                        // byte at or above it. Any other combination rejects the hit.
                        byte[] p_bFirstMetaByte = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos, 1);
                        p_intRecordMarkerPos++;
                        if (p_bFirstMetaByte[0] >= mTabHeaderOffSet)
                        {
                            continue;
                        }

                        byte[] p_bSecondMetaByte = EdbLogCommon.readData(p_strFileName, p_intRecordMarkerPos, 1);
                        p_intRecordMarkerPos++;
                        if (p_bSecondMetaByte[0] < mTabHeaderOffSet)
                        {
                            continue;
                        }

                        // The decode reads the record size in bytes from the record start, which
                        // is the first meta byte, not the position after the two checks.
                        System.IO.BinaryReader parse = new BinaryReader(new MemoryStream(EdbLogCommon.readData(p_strFileName, iStartPosition, p_shRecordSize)));

                        LogRecordParams p_objLogRecordParams = new LogRecordParams();
                        p_objLogRecordParams.FilePath = p_strFileName;
                        p_objLogRecordParams.RecordStartPosition = iStartPosition;
                        p_objLogRecordParams.RecordSize = p_shRecordSize;
                        p_objLogRecordParams.EdbPageNo = p_p_bEDB_PageNo;
                        p_objLogRecordParams.ScatteredDataKey = p_Scatered_Data_Key;
                        p_objLogRecordParams.MSGRecordMarker = p_objMSGRecordMarker;
                        // Any scattered data is searched for from the first byte after the record.
                        p_objLogRecordParams.ScatteredDataSearchStartPostion =
                            iStartPosition + p_shRecordSize;
                        p_objLogRecordParams.MSGTableName = p_objTable.m_strTableName;

                        // Passing the shared table lets GetLogRecord consult the rows stored so
                        // far.
                        f_tempObject = p_objTable.GetLogRecord(parse, p_objLogRecordParams, m_objDataTable, true);

                        if (f_tempObject != null)
                        {
                            ProcessItemEvent(f_tempObject, p_objLogRecordParams);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Info(exp.Message);
                ObjectHolder.m_objLogFile.Info(exp.StackTrace);
            }
        }

        /// <summary>
        /// Process Item Event(s)
        /// </summary>
        /// <param name="p_objItem"></param>
        /// <param name="p_objLogRecordParams"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessItemEvent(GenericMessageItem p_objItem,
            LogRecordParams p_objLogRecordParams)
        {
            // Forwards decoded items whose runtime type is exactly Mail to ProcessMail. Other item
            // types are ignored.
            try
            {
                {
                    if (p_objItem.GetType().ToString().ToUpper() == "TORTEZA.DALVONIX.MAIL")
                    {
                        Mail p_objMail = p_objItem as Mail;

                        if (p_objMail != null)
                        {
                            ProcessMail(p_objMail, p_objLogRecordParams);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }

        /// <summary>
        /// Read MSysObject Table Records
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadMsysObjectsRecord()
        {
            // Reads the system objects table from a fixed root page of 24 before Scan looks up the
            // Msg table. Errors are logged, and Scan then fails at that lookup if the Msg table is
            // not found.
            try
            {
                EdbTable p_objMsysObjects = new EdbTable(m_appVariables);
                p_objMsysObjects.m_strTableName = "MSysObjects";
                p_objMsysObjects.m_i32RootPgNo = 24;
                p_objMsysObjects.ReadTable(true);
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
        }
    }
}
