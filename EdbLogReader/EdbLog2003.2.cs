/*
 * Recovers mail items from the log files stored next to an EDB database and serves them through
 * the IReader2 events. Scan reads the MSysObjects record, looks up the "Msg" table, raises one
 * "YearWise" mailbox with an "All" folder, and then searches every log file for a record marker
 * built from that table's id and root page. ProcessMail files each parsed mail under a year folder
 * and a month folder, and it adds a row to m_objDataTable that records the mail id, the two folder
 * ids and where the record's bytes sit. GetFolderItems, GetMail and GetAttachment later select
 * those rows and read the bytes again. Serialize and DeSerialize write and read the folder maps,
 * the table and m_appVariables in one fixed order. Every loop checks
 * m_appVariables.isStopEventRaised, and StopProcess, Reset and DeSerialize change that flag.
 */
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using EdbEngine;
using PrinoVex.Archiving.Engine.DataAccessLayer;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml.Serialization;

namespace EdbLogReader
{
    /// <summary>
    /// Class for Exchange 2003 CDR DATA
    /// </summary>
    public class EdbLog2003 : EdbLogReader, IReader2, ICloneable
    {
        /// <summary>
        /// Lock taken only around the GetLogRecord call in GetItemFromRecordParams, so concurrent
        /// callers never parse through the shared message table object at the same moment.
        /// </summary>
        Object mlock = new Object();
        #region Overrides of EdbLogReader

        #region Data Members

        /// <summary>
        /// Application variables object
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();

        /// <summary>
        /// Full path of EDB file
        /// </summary>
        public string m_strEdbPath = "";

        /// <summary>
        /// Hash object which contains all messages offset informations
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;

        /// <summary>
        /// Dictionary to maintain map between Folder IDs and list of folder objects
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList = null;
        /// <summary>
        /// Maps a year folder's id to its month folders. GetAllFolders reads it to raise child
        /// folders, and ProcessMail adds new months to it.
        /// </summary>
        internal Dictionary<String, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();
        /// <summary>
        /// Maps a mailbox name to its id. Only RaiseMailBoxEvent adds to it, and ProcessMail takes
        /// the last key it enumerates as the mailbox for every mail.
        /// </summary>
        internal Dictionary<String, MailboxID> m_objMailBoxIDList = new Dictionary<string, MailboxID>();
        /// <summary>
        /// Maps every folder id (All, year and month) to its Folder. The EML path code uses it to
        /// build the mailbox\folder path of a mail.
        /// </summary>
        internal Dictionary<String, Folder> m_objFolderObjList = new Dictionary<string, Folder>();
        /// <summary>
        /// Mailbox id to Mailbox, enumerated by GetAllMailBoxes and saved by Serialize.
        /// </summary>
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();
        /// <summary>
        /// One row per recovered mail: RecordID, FolderID (month), ParentFolderID (year) and the
        /// LogRecordParams needed to re-read the record. Its columns are defined in MakeDataTable.
        /// </summary>
        internal DataTable m_objDataTable = null;
        /// <summary>
        /// Running progress total in percent. ProcessLogFile adds one file's share to it after each
        /// log file.
        /// </summary>
        internal double m_iPerc = 0;

        /// <summary>
        /// Hash which contains attachment entries
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash = null;

        /// <summary>
        /// Mailbox name of current EDB database
        /// </summary>
        private string MailboxName = null;
        #endregion

        #region Implements IReader2
        /// <summary>
        /// Gets the items of a folder and raises the mail events
        /// </summary>
        /// <param name="p_objGetParams">Get params</param>
        /// <param name="p_objFolderIds">Folder id</param>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            List<LogRecordParams> lstLogRecordParams = null;
            DataRow[] drows = null;
            PrinoVex.Recovery.Edb.EdbTable f_objMSGTable = null;
            string strMaild = string.Empty;
            // The empty string passes to IterateDataRows as a scratch variable, and
            // IterateDataRows overwrites it with each row's RecordID.
            try
            {
                /// Get Message object
                f_objMSGTable = GetTableObject(m_appVariables, "Msg");
                // With a null argument no rows are selected, so drows stays null and both the
                // completion event and the return value report 0.
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // A folder whose unique id is "All" (the folder made by RaiseMailBoxEvent)
                    // gets every row. Any other folder gets the rows whose month folder or year
                    // folder matches its id, so asking for a year folder lists all of its months'
                    // mail.
                    if (string.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) || !p_objFolderIds.m_strUniqueFolderID.Equals("All"))
                    {
                        // Example: for folder id Y the filter reads FolderID ='Y' OR
                        // ParentFolderID ='Y', and it matches a month folder's own rows as well as
                        // every row under year Y.
                        drows = m_objDataTable.Select("FolderID ='" + p_objFolderIds.m_strFolderID + "' OR ParentFolderID ='" + p_objFolderIds.m_strFolderID + "'");
                        IterateDataRows(p_objFolderIds, drows, f_objMSGTable, strMaild, p_objGetParams);
                    }
                    else
                    {
                        // Select with no filter returns all rows of the table.
                        drows = m_objDataTable.Select();
                        IterateDataRows(p_objFolderIds, drows, f_objMSGTable, strMaild, p_objGetParams);
                    }
                }
                // The completion event is raised once, after all rows have been handled, and it
                // carries the number of rows selected.
                ClsFolderCompletion objCompletion = new ClsFolderCompletion();
                objCompletion.m_objFolderID = p_objFolderIds;
                objCompletion.m_uiFolderItemsCnt = (UInt32)(drows == null ? 0 : drows.Length);
                // The completion event is not raised when a stop was requested, although the count
                // is still returned.
                if (eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                    eFolderItemsCompletion(objCompletion);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller sees the row count gathered so
                // far, or 0.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
            }
            // This is the number of selected rows, not the number of mails raised. Rows that fail
            // to parse or that a filter rejects are still counted.
            return (UInt32)(drows == null ? 0 : drows.Length);
        }

        /// <summary>
        /// Method to iterate datatable rows
        /// </summary>
        /// <param name="p_objFolderIds">Folder id</param>
        /// <param name="f_objResultSet">Iteration object</param>
        /// <param name="f_objMSGTable">Message table object</param>
        /// <param name="p_StrMailID">Mail ID string</param>
        private void IterateDataRows(FolderID p_objFolderIds, DataRow[] f_objResultSet,
           PrinoVex.Recovery.Edb.EdbTable f_objMSGTable, string p_StrMailID, GetParams p_objGetParams)
        {
            // Rows are handled in the order Select returns them, each one read and raised before
            // the next.
            foreach (DataRow objMSGRow in f_objResultSet)
            {
                // A stop request ends the loop at the next row. Rows already raised stay raised.
                if (!m_appVariables.isStopEventRaised)
                {
                    // RecordParam is the LogRecordParams that ValidateNReadRecordMarkers stored:
                    // log file path, start offset and size.
                    LogRecordParams objMSGRowFromTable = objMSGRow["RecordParam"] as LogRecordParams;
                    // RecordID is the mail id given in ProcessMail. It becomes the MailID when the
                    // parsed record has none.
                    p_StrMailID = objMSGRow["RecordID"] as String;
                    // The mail is parsed again from the log file bytes, because the table keeps
                    // only the location and not the item.
                    GenericMessageItem tempMail = GetItemFromRecordParams(f_objMSGTable, objMSGRowFromTable);
                    if (tempMail != null)
                        RaiseItemEvent(tempMail, p_objFolderIds, p_StrMailID, p_objGetParams);
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Gets generic message item from given record set
        /// </summary>
        /// <param name="objParam"></param>
        /// <returns></returns>
        private GenericMessageItem GetItemFromRecordParams(PrinoVex.Recovery.Edb.EdbTable f_objMSGTable, LogRecordParams objParam)
        {
            GenericMessageItem objReturnItem = null;
            try
            {
                // The file path, start and size come from the scan, so the same bytes that were
                // parsed during Scan are read here.
                String rFilePath = objParam.FilePath;
                int recordStartPosition = objParam.RecordStartPosition;
                int recordSize = objParam.RecordSize;

                // Reads exactly RecordSize bytes starting at RecordStartPosition of the log file.
                // That span starts at the format byte the scan validated.
                byte[] btReadData = EdbLogCommon.readData(rFilePath, recordStartPosition, recordSize);

                MemoryStream msReadSteam = new MemoryStream(btReadData);
                BinaryReader brMsgBinaryReaderObj = new BinaryReader(msReadSteam);

                // After a stop request no record is parsed and null is returned, which callers
                // treat as no item.
                if (!m_appVariables.isStopEventRaised)
                {
                    lock (mlock)
                    {
                        // Passes false as the last argument. The scan in
                        // ValidateNReadRecordMarkers passes true for the same call.
                        objReturnItem = f_objMSGTable.GetLogRecord(brMsgBinaryReaderObj, objParam, m_objDataTable, false);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // Null when reading or parsing threw or when a stop was requested. The exception is
            // only logged.
            return objReturnItem;
        }

        /// <summary>
        /// Gets mail object using mail id
        /// </summary>
        /// <param name="p_objGetParams">Get params</param>
        /// <param name="p_objMailId">Mail id</param>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            // drows, objMSGRowFromTable and objMail hold the last matching row's data. If several
            // rows share a RecordID, the last mail parsed is returned.
            DataRow[] drows = null;
            LogRecordParams objMSGRowFromTable = null;
            string strMaild = string.Empty;
            Mail objMail = null;
            try
            {
                /// Get Message object
                PrinoVex.Recovery.Edb.EdbTable f_objMSGTable = GetTableObject(m_appVariables, "Msg");
                if (p_objGetParams != null && p_objMailId != null)
                {
                    // RecordID values are new GUID strings from ProcessMail, so this normally
                    // matches at most one row.
                    drows = m_objDataTable.Select("RecordID ='" + p_objMailId.m_strMailID + "'");
                    foreach (DataRow objMSGRow in drows)
                    {
                        objMSGRowFromTable = objMSGRow["RecordParam"] as LogRecordParams;
                        GenericMessageItem tempMail = GetItemFromRecordParams(f_objMSGTable, objMSGRowFromTable); ;
                        if (tempMail != null)
                        {
                            // Compares the runtime type's full name in upper case. Only items
                            // whose exact type is the Mail class are handled, and other item types
                            // leave objMail unchanged.
                            switch (tempMail.GetType().ToString().ToUpper())
                            {
                                case "TORTEZA.DALVONIX.MAIL":
                                    objMail = tempMail as Mail;
                                    if (objMail != null)
                                    {
                                        // A record parsed without an id gets one built from this
                                        // reader's guid and the requested mailbox, folder and mail
                                        // ids, so it matches the id the caller asked with.
                                        if (objMail.m_objMail_ID == null)
                                            objMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(),
                                                p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                p_objMailId.m_objFolderID.m_strFolderID, p_objMailId.m_strMailID);

                                        //// Adds message path
                                        if (String.IsNullOrEmpty(objMail.m_strEMLFilePath))
                                        {
                                            Folder objFolder = null;
                                            if (m_objFolderObjList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                                                objFolder = m_objFolderObjList[p_objMailId.m_objFolderID.m_strFolderID];
                                            // Each call that finds no EML path assigns a fresh
                                            // GUID file name under the destination folder, for
                                            // example <dest>\<guid>.eml.
                                            objMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + Guid.NewGuid().ToString() + ".eml";
                                            // Folder path is mailbox name plus folder path, for
                                            // example YearWise\2004\March for a month folder made
                                            // by ProcessMail.
                                            objMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                                        }
                                    }
                                    break;
                            }

                            // Each attachment's item id is pointed at the mail's folder and mail
                            // id. GetAttachment finds the mail row through m_strGenericID.
                            if (objMail.Attachments != null && objMail.Attachments.Count > 0)
                            {
                                foreach (Attachment intrAttach in objMail.Attachments)
                                {
                                    intrAttach.Attachment_ID.m_objItemID.m_objFolderID
                                        = objMail.m_objMail_ID.m_objFolderID;
                                    intrAttach.Attachment_ID.m_objItemID.m_strGenericID
                                        = objMail.m_objMailID.m_strMailID;
                                }
                            }
                            if (objMail != null)
                            {
                                // Code pages of 0xFFFF or more, and 0, are replaced with -1.
                                // CheckEncoding and display treat -1 as "use UTF-8".
                                if (objMail.InternetCodepage >= 0x0000FFFF)
                                    objMail.InternetCodepage = -1;
                                else if (objMail.InternetCodepage == 0)
                                    objMail.InternetCodepage = -1;
                            }
                            // May also set the code page to -1 when it can't be resolved to an
                            // Encoding.
                            CheckEncoding(objMail);
                            ///checking the filter if the current mail or attached mail satisfies the condition
                            SysReader2CommanMethods ObjSysReader2CommanMethods = null;
                            try
                            {
                                // The filter runs only when an email filter is set. A mail that
                                // fails it makes GetMail return null instead of the mail.
                                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                                p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                                {
                                    Boolean bIsMailPassedFilter = false;
                                    ObjSysReader2CommanMethods = new SysReader2CommanMethods();
                                    ObjSysReader2CommanMethods.applyFilter(ref bIsMailPassedFilter, p_objGetParams,
                                                                        objMail, MailItemType.EdbFile);
                                    if (bIsMailPassedFilter == false)
                                        return null;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A filter error is logged, and the mail is returned as if it had
                                // passed.
                                ObjectHolder.m_objLogFile.Error((ex.Message + "[GetMail:ApplyFilter]"));
                                ObjectHolder.m_objLogFile.Error((ex.StackTrace.ToString()));
                            }
                            finally { ObjSysReader2CommanMethods = null; }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Null when no row matched, the item was not a Mail, or reading failed. Exceptions in
            // the outer block are discarded.
            return objMail;
        }

        /// <summary>
        /// Part of IReader2. Nothing in this class raises this event or the other item-type events
        /// below.
        /// </summary>
        public event CalendarFound eventCalendarFound;

        /// <summary>
        /// Part of IReader2, declared with the other item-type events and not raised in this class.
        /// </summary>
        public event ContactFound eventContactFound;

        /// <summary>
        /// Part of IReader2, declared with the other item-type events and not raised in this class.
        /// </summary>
        public event DistributionListFound eventDistListFound;

        /// <summary>
        /// Part of IReader2, declared with the other item-type events and not raised in this class.
        /// </summary>
        public event JournalFound eventJournalFound;

        /// <summary>
        /// Part of IReader2, declared with the other item-type events and not raised in this class.
        /// </summary>
        public event NoteFound eventNoteFound;

        /// <summary>
        /// Part of IReader2, declared with the other item-type events and not raised in this class.
        /// </summary>
        public event TaskFound eventTaskFound;

        /// <summary>
        /// Deserializes the offsets benfore starting of searching
        /// </summary>
        /// <param name="p_strDeSerialiseFilePath">Path of serialized file</param>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            // One stream serves all reads, and the finally block closes it on every path.
            Stream streamObjStremWriter = null;
            // Kept so that the catch can put the previous application variables back when reading
            // fails before the new ones are assigned.
            ApplicationVariables objPrevAppVariables = m_appVariables;
            try
            {
                /// Set Hash value
                IFormatter Binaryformatter = new BinaryFormatter();
                // The binder restricts the formatter to the types a saved state holds. Any other
                // type throws SerializationException, and the catch below turns it into false.
                Binaryformatter.Binder = new SavedStateBinder();

                // An empty path or a missing file returns false before any field is changed.
                if (String.IsNullOrEmpty(p_strDeSerialiseFilePath))
                    return false;

                if (!File.Exists(p_strDeSerialiseFilePath))
                    return false;

                // These fields are cleared first. On failure m_appVariables is restored, but the
                // two offset hashes stay null.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;

                // Opens the existing file for reading. FileMode.Open throws if it was deleted
                // since the check above.
                streamObjStremWriter = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // The reads must follow the exact order Serialize writes: sub-type string, reader
                // guid, mailbox folder lists, mailboxes, data table, folder map, inner folder map
                // and application variables. The leading string is read only to move past it.
                string strKey = (String)Binaryformatter.Deserialize(streamObjStremWriter);
                m_ReaderGuid = (Guid)Binaryformatter.Deserialize(streamObjStremWriter);
                m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)Binaryformatter.Deserialize(streamObjStremWriter);
                m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)Binaryformatter.Deserialize(streamObjStremWriter);
                m_objDataTable = (DataTable)Binaryformatter.Deserialize(streamObjStremWriter);
                m_objFolderObjList = (Dictionary<string, Folder>)Binaryformatter.Deserialize(streamObjStremWriter);
                m_objInnerFolderlist = (Dictionary<string, List<Folder>>)Binaryformatter.Deserialize(streamObjStremWriter);
                // If any earlier read throws, the fields already assigned keep the values read
                // from the file, while the rest keep their previous values.
                m_appVariables = (ApplicationVariables)Binaryformatter.Deserialize(streamObjStremWriter);

                // Logged at Error level, as in Serialize, to record the count read back.
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count.ToString());
                // The stream, helper and database manager are not saved, because Serialize nulls
                // them, so they are rebuilt here from the restored variables.
                m_appVariables.m_objStream = new StreamObject();
                // Clears any stop flag that was saved with the variables, so a restored reader
                // starts able to run.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new PrinoVex.Recovery.Edb.EdbHelper(m_appVariables);
                // Opened at the DBPath stored in the saved variables.
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.SQLite);
                return true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                // Restores the earlier variables only when the failure came before the new ones
                // were assigned.
                if (m_appVariables == null)
                    m_appVariables = objPrevAppVariables;
                return false;
            }
            finally
            {
                // Closed on success and on failure alike.
                if (streamObjStremWriter != null) streamObjStremWriter.Close();
            }
        }

        /// <summary>
        /// Method to get all folders of a mailbox
        /// </summary>
        public UInt32 GetAllFolders(MailboxID p_objMailBoxId)
        {
            // Never incremented, so this method always returns 0. Folders are reported only
            // through eGetFolder.
            uint uiFolderCountPerKey = 0;
            try
            {
                // Every mailbox entry is compared with the requested id using MailboxID.Equals.
                foreach (KeyValuePair<MailboxID, List<Folder>> keyvalMBs in m_objMailBoxFolderList)
                {
                    MailboxID objMBID = keyvalMBs.Key;
                    if (objMBID.Equals(p_objMailBoxId))
                    {
                        // Each top-level folder (All and the year folders) is raised first, then
                        // its children from m_objInnerFolderlist.
                        foreach (Folder objFolder in keyvalMBs.Value)
                        {
                            if (null != eGetFolder)
                            {
                                eGetFolder(objFolder);
                            }

                            // Finds the child list whose key is this folder's id. Only one level
                            // of children is raised, which covers the month folders.
                            foreach (KeyValuePair<string, List<Folder>> keyval in m_objInnerFolderlist)
                            {
                                string strFolderId = keyval.Key;
                                if (strFolderId.Equals(objFolder.m_objFolderID.m_strFolderID))
                                {
                                    foreach (Folder objInrFolder in keyval.Value)
                                    {
                                        if (null != eGetFolder)
                                        {
                                            eGetFolder(objInrFolder);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure partway leaves the folders already raised in place and still returns
                // 0.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }

            return uiFolderCountPerKey;
        }

        public UInt32 GetAllMailBoxes()
        {
            // Counts only mailboxes actually raised. With no handler attached, it returns 0.
            uint uiMailboxCount = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, Mailbox> keyvalMailbox in m_objMailBoxObjList)
                {
                    Mailbox objMaibox = keyvalMailbox.Value;
                    if (null != eGetMailbox)
                    {
                        eGetMailbox(objMaibox);
                        uiMailboxCount++;
                    }
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());

            }
            return uiMailboxCount;
        }
        /// <summary>
        /// Method to get attachment
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            // Null unless a matching attachment record was read. When several match, the last one
            // read is returned.
            Attachment objAttachment = null;
            try
            {
                if (p_objAttachmentID != null)
                {
                    // m_strGenericID holds the owning mail's id, which RaiseItemEvent, GetMail and
                    // ProcessMail copy into each attachment id.
                    DataRow[] drow = m_objDataTable.Select("RecordID ='" + p_objAttachmentID.m_objItemID.m_strGenericID + "'");
                    foreach (DataRow objMSGRow in drow)
                    {
                        LogRecordParams lrp = objMSGRow["RecordParam"] as LogRecordParams;
                        // AttachmentRecordParams holds one entry per attachment of the mail
                        // record.
                        foreach (LogRecordParams objParam in lrp.AttachmentRecordParams)
                        {
                            // Only the entry whose AttachmentID equals the requested one is read.
                            if (objParam.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                // Reads the attachment from its own table, named in the record
                                // params, with the shared application variables.
                                PrinoVex.Recovery.Edb.EdbAttachment.GetLogAttachment(p_objAttachmentID.m_strAttachmentID,
                                                        false, objParam.AttachmentTableName, out objAttachment, m_appVariables,
                                                        objParam);
                                // Gives the attachment a copy of the requested id when the reader
                                // supplied none.
                                if (objAttachment != null && objAttachment.Attachment_ID == null)
                                    objAttachment.Attachment_ID = new AttachmentID(p_objAttachmentID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return objAttachment;
        }

        /// <summary>
        /// This overload has no body and always returns 0.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            try
            {

            }
            catch (Exception ex)
            {

            }
            return 0;
        }

        /// <summary>
        /// This method is used to send reader instance guid
        /// </summary>
        public Guid GetReaderGuid()
        {
            // The id created in the constructor, or the one restored by DeSerialize.
            return m_ReaderGuid;
        }

        /// <summary>
        ///  Method to get reader sub type
        /// </summary>
        /// <returns></returns>
        public string GetReaderSubType()
        {
            // Same string that Serialize writes first in a saved-state file.
            return "2003";
        }

        /// <summary>
        /// Resets the raised stop event
        /// </summary>
        public void Reset()
        {
            // Clears the stop flag so a later Scan or GetFolderItems can run.
            raiseStopEvent(false);
        }

        /// <summary>
        /// Raise/Reset stop event
        /// </summary>
        /// <param name="p_raiseEvent">If true raise event, if false reset event</param>
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                // If m_appVariables is null, the exception is logged and nothing changes.
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Scans and get folder, mail and attachment details using raising corresponding events.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // Starts as true, and it becomes false when there are no log files, the message table
            // is missing, or an exception is thrown.
            bool IsScanned = true;
            Int32 i32TableId = 0;
            Int32 i32RootPgNo = 0;

            try
            {
                // Lists the log files for the EDB path. An empty list makes Scan return false
                // without raising anything.
                String[] EdbLogFilePath = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                if (EdbLogFilePath.Length != 0)
                {
                    // Must run before GetTableObject, which looks the "Msg" table up through
                    // m_hshTabNameMap and m_hshEDBTable.
                    ReadMsysObjectsRecord();
                    PrinoVex.Recovery.Edb.EdbTable m_objMSGTable = GetTableObject(m_appVariables, "Msg");
                    // Without the message table no marker can be built, so Scan stops with false
                    // before any event.
                    if (m_objMSGTable != null)
                    {
                        i32TableId = m_objMSGTable.m_i32TableId;
                        i32RootPgNo = m_objMSGTable.m_i32RootPgNo;
                    }
                    else
                    {
                        IsScanned = false;
                        return IsScanned;
                    }
                    // The mailbox and its All folder must exist before any file is processed,
                    // because ProcessMail looks up the mailbox id and its folder list.
                    RaiseMailBoxEvent();
                    // One marker serves every log file, since it depends only on the message
                    // table's id and root page.
                    byte[] RecordMarker = EdbLogCommon.CreateRecordMarker(i32TableId, i32RootPgNo);
                    // Each file's share of progress. For example, 4 files give 25 each.
                    double perc = 100d / EdbLogFilePath.Length;
                    // Files at indexes 1 to Length-1 are processed in order, and index 0 is
                    // processed last. For 4 files the order is [1], [2], [3], [0], and 100 is
                    // reported after [0].
                    for (int i = 1; i <= EdbLogFilePath.Length; i++)
                    {
                        // A stop request ends the scan between files. The result is still true.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (i == EdbLogFilePath.Length)
                        {
                            ProcessLogFile(EdbLogFilePath[0], RecordMarker, m_objMSGTable, perc);
                            if(eGetPercentage!=null)
                                eGetPercentage(100);
                        }
                        else
                            ProcessLogFile(EdbLogFilePath[i], RecordMarker, m_objMSGTable, perc);
                    }
                }
                else
                {
                    IsScanned = false;
                }
            }
            catch (Exception ex)
            {
                // Any thrown exception makes the scan report false, even if some files were
                // already processed.
                IsScanned = false;
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return IsScanned;
        }
        /// <summary>
        /// raise mailbox
        /// </summary>
        private void RaiseMailBoxEvent()
        {
            // Builds the single mailbox that holds all recovered mail.
            Mailbox objMailBox = new Mailbox();
            // The mailbox id pairs the reader guid with a new GUID, so each scan gets a new
            // mailbox id.
            objMailBox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            objMailBox.m_strMailboxName = "YearWise";
            /// Raising event
            eGetMailbox(objMailBox);

            // Dictionary.Add throws on the second call for the same instance, because the name is
            // fixed. Scan's catch turns that into false.
            m_objMailBoxIDList.Add(objMailBox.m_strMailboxName, objMailBox.m_objMailboxID);
            m_objMailBoxObjList.Add(objMailBox.m_objMailboxID, objMailBox);

            // The All folder has a random folder id, but its unique id "All" is what
            // GetFolderItems checks to return the whole table.
            Folder objTempFolder = new Folder();
            objTempFolder.m_objFolderID = new FolderID();
            objTempFolder.m_objFolderID.m_objMailboxId = objMailBox.m_objMailboxID;
            objTempFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            objTempFolder.m_objFolderID.m_strUniqueFolderID = "All";
            objTempFolder.m_strFolderName = "All";
            objTempFolder.m_folderPath = "All";
            objTempFolder.m_FolderType = FolderType.Search;
            objTempFolder.m_strMailboxName = objMailBox.m_strMailboxName;


            // The mailbox's folder list starts with All. ProcessMail appends the year folders to
            // this same list.
            m_objMailBoxFolderList.Add(objMailBox.m_objMailboxID, new List<Folder>() { objTempFolder });
            // Registered by id so that mails requested through the All folder can build their EML
            // folder path.
            m_objFolderObjList.Add(objTempFolder.m_objFolderID.m_strFolderID, objTempFolder);
            /// Raising event
            eGetFolder(objTempFolder);
        }

        /// <summary>
        /// Method to deserialize
        /// </summary>
        /// <param name="filename">Path of the source file</param>
        private void DeSerializeDataSet(string filename)
        {
            try
            {
                // Reads a DataTable back from an XML file written by SerializeDataSet and replaces
                // m_objDataTable. Errors are logged and leave the table unchanged.
                XmlSerializer ser = new XmlSerializer(typeof(DataTable));
                TextReader reader = new StreamReader(filename);
                m_objDataTable = (DataTable)ser.Deserialize(reader);
                reader.Close();
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to serialize
        /// </summary>
        /// <param name="filename">Path of the destination file</param>
        private void SerializeDataSet(string filename)
        {
            try
            {
                // Writes m_objDataTable as XML to the given file. Errors are logged only.
                XmlSerializer ser = new XmlSerializer(typeof(DataTable));
                TextWriter writer = new StreamWriter(filename);
                ser.Serialize(writer, m_objDataTable);
                writer.Close();
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Serializes the offsets benfore starting of searching
        /// </summary>
        /// <param name="p_strSerialiseFilePath">Path of serialized file</param>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            // One stream serves all writes, and the finally block closes it.
            Stream streamObjStremWriter = null;
            try
            {
                /// Set Hash value
                IFormatter Binaryformatter = new BinaryFormatter();

                // An empty path returns false before anything is written or changed.
                if (String.IsNullOrEmpty(p_strSerialiseFilePath))
                    return false;

                // FileMode.Create replaces any existing file at the path.
                streamObjStremWriter = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // The write order here is the read order DeSerialize depends on. Adding, removing
                // or reordering any item breaks reading of the file.
                Binaryformatter.Serialize(streamObjStremWriter, (String)"2003");
                Binaryformatter.Serialize(streamObjStremWriter, m_ReaderGuid);
                Binaryformatter.Serialize(streamObjStremWriter, m_objMailBoxFolderList);
                Binaryformatter.Serialize(streamObjStremWriter, m_objMailBoxObjList);
                Binaryformatter.Serialize(streamObjStremWriter, m_objDataTable);
                Binaryformatter.Serialize(streamObjStremWriter, m_objFolderObjList);
                Binaryformatter.Serialize(streamObjStremWriter, m_objInnerFolderlist);
                // These runtime objects are cleared before the variables are written, so they are
                // not part of the file. DeSerialize and the lines below rebuild them.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                bool bSerialized = true;
                // A failure writing the variables is caught here, so the runtime objects below are
                // still restored before false is returned.
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count.ToString());

                    Binaryformatter.Serialize(streamObjStremWriter, m_appVariables);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    bSerialized = false;
                }

                // Only the stream, helper, DbObjects and database manager are recreated. The two
                // other streams nulled above stay null.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new PrinoVex.Recovery.Edb.EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.SQLite);
                // True only when all eight items were written.
                return bSerialized;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                if (streamObjStremWriter != null) streamObjStremWriter.Close();
            }
        }
        /// <summary>
        ///  Method to stop process
        /// </summary>
        public bool StopProcess()
        {
            // Sets the stop flag. Scan, GetFolderItems and the record loops check it and stop at
            // their next check.
            raiseStopEvent(true);
            return true;
        }

        #endregion

        #region Events
        public event FolderItemsCompletion /*Reader2*/ eFolderItemsCompletion;
        public event AttachmentFound /*Reader2*/ eGetAttachment;
        public event FolderFound /*Reader2*/ eGetFolder;
        public event MailFound /*Reader2*/ eGetMail;
        public event MailboxFound /*Reader2*/ eGetMailbox;
        public event UpdatePercentage /*Reader2*/ eGetPercentage;
        #endregion

        #region Public properties
        /// <summary>
        /// Temparory placeholder for GUID
        /// </summary>
        internal Guid m_GUID;

        /// <summary>
        /// Sets/gets reader guid
        /// </summary>
        public Guid m_ReaderGuid
        {
            // Backed by m_GUID. It forms the first part of every MailboxID and MailID this reader
            // builds.
            set
            {
                m_GUID = value;
            }
            get
            {
                return m_GUID;
            }
        }

        /// <summary>
        /// Temparory placeholder for destinataion path
        /// </summary>
        internal String m_strDestPath;

        /// <summary>
        /// Sets/gets destination folder path
        /// </summary>
        public String m_strDestFolderPath
        {
            set
            {
                m_strDestPath = value;
            }
            get
            {
                return m_strDestPath;
            }
        }

        /// <summary>
        /// Temparory placeholder for source file
        /// </summary>
        internal String m_strSrcFile;

        /// <summary>
        /// Sets/gets the source file path
        /// </summary>
        public String m_strSrcFilePath
        {
            set
            {
                m_strSrcFile = value;
            }
            get
            {
                return m_strSrcFile;
            }

        }

        #endregion

        #region Constructors and Others

        /// <summary>
		/// This will initialize the EDBLOG object.
		/// </summary>
		/// <param name="p_strEdbPath">EDB File Full Path</param>
		/// <param name="p_strDestFolderPath">Destination path</param>
		/// <param name="p_edbPageSize">EDB Page Size from File Header</param>
        /// <exception cref="ArgumentNullException">Raises exception</exception>
        /// <exception cref="Exception">Raises exception</exception>
        public EdbLog2003 (string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
		{
			/// Validate key
			if (String.IsNullOrEmpty(p_strkey))
				throw new ArgumentNullException(p_strkey);
			else if (!p_strkey.Equals("{READER-KEY-PLACEHOLDER}"))
				throw new Exception();

			//Generate reader guid and assign to checkpoint info
			m_ReaderGuid = Guid.NewGuid();

			//Format version Instanxiating
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
			// The same guid is copied into the application variables.
			m_appVariables.m_ReaderGuid = m_ReaderGuid;

			//Assigns source and destination details
			m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            // The destination is kept both here and in the application variables. EML paths are
            // built from this property.
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;

            // The EDB path is also where Scan looks for log files.
            m_appVariables.m_strEdbPath = p_strEdbPath;

			// Making Data table
			MakeDataTable ();

			// Must exist before Scan, because RaiseMailBoxEvent adds the mailbox's folder list to
			// it.
			m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            // Assigning page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            // The page header is taken as 40 bytes, so the body size is page size minus 40. For
            // example, 4096 gives 4056.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize =
                m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Initializing Log4net logging
            log4net.Config.XmlConfigurator.Configure();

            // Getting database path
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper and both offset hashes are created after DBPath is read from
            // configuration.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// This constructor is created only for extracting Logs, when scan file
        /// </summary>
        /// <param name="p_objCreateParams">Create params</param>
        /// <param name="p_edbPageSize">Edb page size</param>
        /// <param name="p_strkey">License key</param>
        public EdbLog2003(CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
        {
            /// Validate key
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{READER-KEY-PLACEHOLDER}"))
                throw new Exception();

            /// Assigns the file system parameters if it is not null
            if (p_objCreateParams.m_objFileObject != null)
            {
                // File system sizes and offsets are copied only when a file object is supplied.
                AssignFileSysParams(p_objCreateParams);
            }

            //Generate reader guid and assign to checkpoint info
            m_ReaderGuid = Guid.NewGuid();

            //Format version Instanxiating
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;
            m_appVariables.m_ReaderGuid = m_ReaderGuid;

            //Assigns source and destination details
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            // Destination and source come from the create parameters instead of separate
            // arguments.
            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;

            // The offset hashes are built from the application variables as they stand at this
            // point.
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");

            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;

            // Making Data table
            MakeDataTable();

            // Get stm path if it exists
            if (p_objCreateParams.m_ExtraFilesPath != null && (p_objCreateParams.m_ExtraFilesPath).Count > 0)
                m_appVariables.strStmPath = (p_objCreateParams.m_ExtraFilesPath)[0] as String;

            // Assigning page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Same 40-byte header rule as in the first constructor.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize =
                m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            // Must exist before Scan's RaiseMailBoxEvent adds to it.
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            // Initializing Log4net logging
            log4net.Config.XmlConfigurator.Configure();

            // Getting database path
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // The helper is created last, after the page sizes and DBPath are set.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// This constructor is created only for deserialize
        /// </summary>
        /// <param name="p_objDeSerialiseParams">Deserialise params</param>
        /// <param name="p_edbPageSize">Edb page size</param>
        /// <param name="p_strkey">License key</param>
        public EdbLog2003(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            /// Validate key
            if (String.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if (!p_strkey.Equals("{READER-KEY-PLACEHOLDER}"))
                throw new Exception();
            //Format version Instanxiating
            m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2003;

            // Assigning page size
            m_appVariables.m_intPageSize = p_edbPageSize;
            // Page sizes are set before DeSerialize, but the variables DeSerialize reads replace
            // the whole m_appVariables object.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize =
                m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            // Initializing Log4net logging
            log4net.Config.XmlConfigurator.Configure();

            // Making Data table
            MakeDataTable();

            // These defaults are used only when DeSerialize fails, because a successful read
            // replaces the folder maps and the table.
            m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();

            // The result is ignored. On failure the reader keeps the empty table and maps made
            // above.
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            // The given destination is used only when it already exists. Otherwise the folder
            // CDTPL under the user's application data folder is used.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) &&
                Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(
                   Environment.SpecialFolder.ApplicationData) + @"\CDTPL";

            // Keeps the property in step with the variables, because EML paths are built from the
            // property.
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            
            // A non-empty source path replaces the EDB path read from the file.
            if (!String.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            // The source path property mirrors whatever EDB path is now in effect.
            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            // Getting database path
            if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();

            // Rebuilt after loading because DeSerialize leaves the offset hashes null.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Method to make the template table as per the requirement.
        /// </summary>
        private void MakeDataTable()
        {
            try
            {
                // Replaces any existing table, so calling this after rows were added discards
                // them.
                m_objDataTable = new DataTable();
                m_objDataTable.TableName = "RecordData";

                // Column order matters: ProcessMail adds rows as a positional object array in this
                // order.
                m_objDataTable.Columns.Add("RecordID", typeof(string));
                m_objDataTable.Columns.Add("FolderID", typeof(string));
                m_objDataTable.Columns.Add("ParentFolderID", typeof(string));

                // Holds the LogRecordParams object itself. Select filters use only the three
                // string columns.
                m_objDataTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to raise item event
        /// </summary>
        /// <param name="f_objItem">Generic item</param>
        private void RaiseItemEvent(GenericMessageItem f_objItem, FolderID p_objFolderID,
            String p_strMailID, GetParams p_objGetParams)
        {
            // Does the same id, path, attachment and code page fix-ups as GetMail, then raises the
            // mail through ApplyFilters instead of returning it.
            try
            {
                // Only items whose exact runtime type is the Mail class are raised. Other items
                // are skipped.
                switch (f_objItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        Mail tempMail = f_objItem as Mail;
                        if (tempMail != null)
                        {
                            if (tempMail.m_objMail_ID == null)
                                tempMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(),
                                    p_objFolderID.m_objMailboxId.m_strMailboxID,
                                    p_objFolderID.m_strFolderID, p_strMailID);

                            //// Adds message path
                            if (String.IsNullOrEmpty(tempMail.m_strEMLFilePath))
                            {
                                Folder objFolder = null;
                                if (m_objFolderObjList.ContainsKey(p_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderObjList[p_objFolderID.m_strFolderID];
                                }
                                // A new GUID file name under the destination folder, assigned only
                                // when the mail has no EML path.
                                tempMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + Guid.NewGuid().ToString() + ".eml";
                                // The folder is looked up by the id the caller passed, for example
                                // YearWise\All or YearWise\2004\March.
                                tempMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                            }
                        }

                        // Attachments get the mail's folder and mail id so GetAttachment can later
                        // find the mail row.
                        if (tempMail.Attachments != null && tempMail.Attachments.Count > 0)
                        {
                            foreach (Attachment intrAttach in tempMail.Attachments)
                            {
                                intrAttach.Attachment_ID.m_objItemID.m_objFolderID
                                    = tempMail.m_objMail_ID.m_objFolderID;
                                intrAttach.Attachment_ID.m_objItemID.m_strGenericID
                                    = tempMail.m_objMailID.m_strMailID;
                            }
                        }
                        if (tempMail != null)
                        {
                            // 0 and values of 0xFFFF or more become -1, the value CheckEncoding
                            // uses for UTF-8.
                            if (tempMail.InternetCodepage >= 0x0000FFFF)
                                tempMail.InternetCodepage = -1;
                            else if (tempMail.InternetCodepage == 0)
                                tempMail.InternetCodepage = -1;
                        }
                        // May set the code page to -1 when it can't be turned into an Encoding.
                        CheckEncoding(tempMail);
                        // Stopped scans skip raising, so no mail event fires after StopProcess.
                        if (!m_appVariables.isStopEventRaised)
                        {
                            //// Raising Mail Find event
                            ApplyFilters(p_objGetParams, tempMail);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any failure skips this mail only. IterateDataRows goes on with the next row.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method checks the code page of the mail and falls back to utf-8 when it cannot be used
        /// </summary>
        /// <param name="f_tempMail">Mail item</param>
        private static void CheckEncoding(Mail f_tempMail)
        {
            try
            {
                // Decodes the HTML body as UTF-8 and asks for its charset. The results are not
                // kept, so these lines matter only in that a throw here leads to the catch.
                string value = Encoding.UTF8.GetString(f_tempMail.ByteArrHtmlBody);
                var getcharEnc = EdbLogCommon.getCharSet(value);

                Encoding originalEncoding = null;
                // Encoding.GetEncoding throws for a code page the platform can't provide. That, or
                // a null body rejected by GetString, sends control to the catch.
                if (f_tempMail.InternetCodepage != - 1)
                    originalEncoding = Encoding.GetEncoding(f_tempMail.InternetCodepage);
            }
            catch(Exception)
            {
                // Any failure above sets the code page to -1.
                f_tempMail.InternetCodepage = -1;   // forcing html body to be dsiplayed using utf -8
            }
        }

        /// <summary>
        /// Method to apply filter
        /// </summary>
        /// <param name="f_tempMail">Mail item</param>
        /// <param name="p_objGetParams">Get params</param>
        private void ApplyFilters(GetParams p_objGetParams, Mail f_tempMail)
        {
            // Defaults to false, so a mail passes only when applyFilter sets it to true.
            Boolean bIsMailPassedFilter = false;
            SysReader2CommanMethods ObjSysReader2CommanMethods = null;
            try
            {
                // Three cases: no filter object raises the mail; a filter without the email flag
                // raises it too; an email filter raises it only if applyFilter passes it.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                {
                    try
                    {
                        if (f_tempMail != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                                                p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                        {
                            ObjSysReader2CommanMethods = new SysReader2CommanMethods();
                            ObjSysReader2CommanMethods.applyFilter(ref bIsMailPassedFilter,
                                                            p_objGetParams, f_tempMail, MailItemType.EdbFile);
                            if (bIsMailPassedFilter == true)
                            {
                                // Each raise also checks the stop flag and that a handler is
                                // attached.
                                if (null != eGetMail && !m_appVariables.isStopEventRaised)
                                    eGetMail(f_tempMail);
                            }
                        }
                        else
                        {
                            if (null != eGetMail && !m_appVariables.isStopEventRaised)
                                eGetMail(f_tempMail);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A filter error is logged and the mail is not raised.
                        ObjectHolder.m_objLogFile.Error((ex.Message + "[ApplyFilters]"));
                        ObjectHolder.m_objLogFile.Error((ex.StackTrace.ToString()));

                    }
                    finally { ObjSysReader2CommanMethods = null; }
                }
                else
                {
                    if (null != eGetMail && !m_appVariables.isStopEventRaised)
                        eGetMail(f_tempMail);
                }

            }
            catch (Exception ex)
            {

                ObjectHolder.m_objLogFile.Error((ex.Message + "[ApplyFilters]"));
                ObjectHolder.m_objLogFile.Error((ex.StackTrace.ToString()));

            }
        }

        /// <summary>
        /// Method to assign file system params
        /// </summary>
        /// <param name="p_objCreateParam">Create params</param>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objEdbFile = null;
            try
            {
                // The file object must be an EDBFile. Any other type throws here, is logged, and
                // leaves the sizes unset.
                objEdbFile = (EDBFile)p_objCreateParam.m_objFileObject;
                m_appVariables.m_lngFileSize = objEdbFile.ActualSize;
                m_appVariables.m_lngOffsets = objEdbFile.Offsets;
                m_appVariables.m_lngSizes = objEdbFile.Sizes;
                // STM offsets and sizes are copied only when present, so earlier values stay
                // otherwise.
                if (objEdbFile.STMOffsets != null)
                    m_appVariables.m_lngSTMOffsets = objEdbFile.STMOffsets;
                if (objEdbFile.STMSizes != null)
                    m_appVariables.m_lngSTMSizes = objEdbFile.STMSizes;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to get table
        /// </summary>
        /// <param name="p_objApplicationVariables"> Application variables object </param>
        /// <param name="p_strTableName">Required table name</param>
        /// <returns>Required table object</returns>
        private PrinoVex.Recovery.Edb.EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables, String p_strTableName)
		{
			// Returns null when the maps are empty or the name is unknown.
			int i32TableID = 0;
            PrinoVex.Recovery.Edb.EdbTable p_objTable = null;

			try
			{
                // Both maps must exist and be non-empty. Otherwise null is returned without a
                // lookup.
                if (p_objApplicationVariables != null &&
                    p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0 &&
                    p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                {
                    // An unknown name gives a null entry, and unboxing it to int throws. The catch
                    // logs it and null is returned.
                    i32TableID = (int)p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
                    p_objTable =
                        (PrinoVex.Recovery.Edb.EdbTable)p_objApplicationVariables.m_hshEDBTable[i32TableID];
                }
			}
			catch(Exception ex)
			{
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
			return p_objTable;
		}
        /// <summary>
        /// Method to process mail object
        /// </summary>
        /// <param name="p_objMail">Mail</param>
        /// <param name="p_objLogRecordParams">Log record params</param>
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
		{
            // objTempFolder ends as the month folder for the mail. Its ids go into the mail id,
            // the attachment ids and the data table row.
            Folder objParentFolder = null;
            Folder objTempFolder = null;
            MailboxID objMailBoxId = null;
            Mailbox objMailBox = null;
			try
			{
                //// Get Mailbox for the current mail object
                foreach (String strMailBoxName in m_objMailBoxIDList.Keys)
                {
                    // The loop leaves the last mailbox it enumerates. With only "YearWise" added
                    // by RaiseMailBoxEvent, that is the mailbox used.
                    objMailBoxId = m_objMailBoxIDList[strMailBoxName];
                    objMailBox = m_objMailBoxObjList[objMailBoxId];
                }
                // The mailbox's top-level list holds All and the year folders. Year folders are
                // matched here by name.
                List<Folder> lstPstFolders = m_objMailBoxFolderList[objMailBoxId];


                if (p_objMail.SentOn != null)
                {
                    // A year folder is matched when its name equals the sent year as a string, for
                    // example "2004".
                    foreach (Folder intProp in lstPstFolders)
                    {
                        if (intProp.m_strFolderName.Equals(p_objMail.SentOn.Year.ToString()))
                        {
                            objParentFolder = intProp;
                            List<Folder> ltInnerFolders = null;
                            if (m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                            {
                                ltInnerFolders = m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID];
                            }
                            // Month folders are matched by the month name in the current culture.
                            // A culture change makes existing month folders fail to match, and new
                            // ones are created.
                            objTempFolder = ltInnerFolders.Find(x => x.m_strFolderName.Equals(
                               CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));
                            // Creates a month folder the first time a mail from that month of an
                            // existing year appears.
                            if (null == objTempFolder)
                            {
                                objTempFolder = new Folder();
                                objTempFolder.m_objFolderID = new FolderID();
                                objTempFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                                objTempFolder.m_objFolderID.m_objMailboxId = objMailBoxId;
                                objTempFolder.m_parentFolderID = intProp.m_objFolderID.m_strFolderID;
                                objTempFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                                // The path is year\month, for example 2004\March. Later mail paths
                                // append it to the mailbox name.
                                objTempFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                                objTempFolder.m_strMailboxName = objMailBox.m_strMailboxName;
                                objTempFolder.m_FolderType = FolderType.Search;

                                // Registered in all maps before the folder event is raised, so a
                                // handler that reads folders back finds it.
                                m_objFolderObjList.Add(objTempFolder.m_objFolderID.m_strFolderID, objTempFolder);
                                ltInnerFolders.Add(objTempFolder);
                                m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID] = ltInnerFolders;
                                /// Raising event
                                eGetFolder(objTempFolder);
                            }
                            // Stops at the first matching year folder.
                            break;
                        }
                    }
                    /// Making a folder for the first time parsed data if does not exist
                    if (objParentFolder == null)
                    {
                        // The first mail of a year creates the year folder, with an empty child
                        // list, and then its month folder.
                        objParentFolder = new Folder();
                        objParentFolder.m_objFolderID = new FolderID();
                        objParentFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        objParentFolder.m_objFolderID.m_objMailboxId = objMailBoxId;
                        objParentFolder.m_strFolderName = p_objMail.SentOn.Year.ToString();
                        objParentFolder.m_folderPath = p_objMail.SentOn.Year.ToString();
                        objParentFolder.m_strMailboxName = objMailBox.m_strMailboxName;
                        objParentFolder.m_FolderType = FolderType.Search;

                        // Contains uses Folder's equality, so with reference equality a new Folder
                        // is always added.
                        if (!lstPstFolders.Contains(objParentFolder))
                            lstPstFolders.Add(objParentFolder);
                        m_objFolderObjList.Add(objParentFolder.m_objFolderID.m_strFolderID, objParentFolder);
                        // The child list is created here, so the lookup just below always finds a
                        // list.
                        if (!m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                            m_objInnerFolderlist.Add(objParentFolder.m_objFolderID.m_strFolderID, new List<Folder>());

                        /// Raising event
                        eGetFolder(objParentFolder);
                        List<Folder> ltInnerFolders = null;
                        if (m_objInnerFolderlist.ContainsKey(objParentFolder.m_objFolderID.m_strFolderID))
                        {
                            ltInnerFolders = m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID];
                        }
                        objTempFolder = ltInnerFolders.Find(x => x.m_strFolderName.Equals(
                               CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));
                        if (null == objTempFolder)
                        {
                            objTempFolder = new Folder();
                            objTempFolder.m_objFolderID = new FolderID();
                            objTempFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                            objTempFolder.m_objFolderID.m_objMailboxId = objMailBoxId;
                            objTempFolder.m_parentFolderID = objParentFolder.m_objFolderID.m_strFolderID;
                            objTempFolder.m_strFolderName = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            objTempFolder.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            objTempFolder.m_strMailboxName = objMailBox.m_strMailboxName;
                            objTempFolder.m_FolderType = FolderType.Search;

                            m_objFolderObjList.Add(objTempFolder.m_objFolderID.m_strFolderID, objTempFolder);
                            ltInnerFolders.Add(objTempFolder);
                            m_objInnerFolderlist[objParentFolder.m_objFolderID.m_strFolderID] = ltInnerFolders;
                            /// Raising event
                            eGetFolder(objTempFolder);
                        }
                        // Writes back the same list instance, which already holds the new year
                        // folder.
                        m_objMailBoxFolderList[objMailBoxId] = lstPstFolders;
                    }
                }
                
                // A mail without an id gets one with a new GUID. That GUID becomes its RecordID,
                // used later by GetMail and GetAttachment.
                if (p_objMail.m_objMailID == null)
                    p_objMail.m_objMailID = new MailID(m_ReaderGuid.ToString(), objMailBoxId.m_strMailboxID
                        , objTempFolder.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());

                // Attachments get the month folder and the mail id, so GetAttachment can find the
                // mail row by the attachment's generic id.
                if (p_objMail.AttachmentCount > 0)
                {
                    foreach (Attachment intrAttach in p_objMail.Attachments)
                    {
                        intrAttach.Attachment_ID.m_objItemID.m_objFolderID = objTempFolder.m_objFolderID;
                        intrAttach.Attachment_ID.m_objItemID.m_strGenericID = p_objMail.m_objMailID.m_strMailID;
                    }
                }
                // Example: a mail sent 15 March 2004 adds a row with its GUID, the March folder
                // id, the 2004 folder id and its log record params. GetFolderItems for 2004 or
                // March then selects it.
                m_objDataTable.Rows.Add(new Object[] { p_objMail.m_objMailID.m_strMailID,
                            objTempFolder.m_objFolderID.m_strFolderID , objTempFolder.m_parentFolderID, p_objLogRecordParams});
			}
			catch (Exception ex)
			{
                // A failure drops this mail without a row. Folders created before the failure
                // remain.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
		}

        /// <summary>
        /// Process log file
        /// </summary>
        /// <param name="p_strEdbLogFilePath">Log file path</param>
        /// <param name="p_RecordMarker">Record marker</param>
        /// <param name="p_objTable">Required table obect</param>
        /// <param name="p_iPerce">Progress bar intermediete value</param>
        private void ProcessLogFile(String p_strEdbLogFilePath, Byte[] p_RecordMarker, PrinoVex.Recovery.Edb.EdbTable p_objTable, double p_iPerce)
        {
            // Offsets stay null if the file can't be read, and then no record is validated.
            List<Int32> lstOffset = null;
            double iPerc = 0;
            try
            {
                // The stream for this log file is prepared before any offsets are read from it.
                EdbLogCommon.IntializeStream(p_strEdbLogFilePath);
                GetRecordMarkerOffsetList(p_strEdbLogFilePath, p_RecordMarker, ref lstOffset, iPerc);
                // Offsets come from the byte search, and each one is then checked and parsed in
                // turn.
                if (lstOffset != null)
                    ValidateNReadRecordMarkers(p_strEdbLogFilePath, ref lstOffset, p_objTable, p_RecordMarker, p_iPerce);
                // Progress is added after each file and truncated. For example, with 3 files about
                // 33.33 per file gives 33, then 66, then 100 from Scan.
                m_iPerc += p_iPerce;
                eGetPercentage((int)m_iPerc);
            }
            catch (Exception ex)
            {
                // Errors here are logged at Info level. Scan moves on to the next file.
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Gets offset list of a particular pattern in the source file
        /// </summary>
        /// <param name="p_strFileName">Source file to be searched</param>
        /// <param name="p_SearchPattern">Pattern to be searched</param>
        /// <param name="p_Positions">Out parameter containign list of offset</param>
        /// <param name="iPerc">Progress bar intermediete value</param>
        private void GetRecordMarkerOffsetList(String p_strFileName, Byte[] p_SearchPattern,
            ref List<int> p_Positions, double p_iPerc)
        {
            byte[] bt = null;
            try
            {
                // The whole log file is read into memory for the search.
                bt = File.ReadAllBytes(p_strFileName);
                // The stop flag is passed by value, so a stop requested during the search isn't
                // seen by LocatePos.
                if (bt != null)
                    /// Gets the offset list of search pattern
                    p_Positions = BoyerMoore.LocatePos(bt, p_SearchPattern, m_appVariables.isStopEventRaised);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Helper method to identify the record marker from the source array
        /// </summary>
        /// <param name="pattern">Sreaching pattern</param>
        /// <param name="bytes">Source pattern</param>
        /// <returns>List of offset</returns>
        private List<int> SearchBytePattern(byte[] pattern, byte[] bytes)
        {
            // A simple byte search. Matches don't overlap, because after a match the index jumps
            // past the pattern. For example, a 4-byte match at 10 resumes at 14.
            List<int> positions = new List<int>();
            int patternLength = pattern.Length;
            int totalLength = bytes.Length;
            // An empty pattern throws here, since element 0 doesn't exist.
            byte firstMatchByte = pattern[0];
            for (int i = 0; i < totalLength; i++)
            {
                // The full pattern is compared only where the first byte matches and enough bytes
                // remain.
                if (firstMatchByte == bytes[i] && totalLength - i >= patternLength)
                {
                    byte[] match = new byte[patternLength];
                    System.Array.Copy(bytes, i, match, 0, patternLength);
                    if (match.SequenceEqual(pattern))
                    {
                        positions.Add(i);
                        // Together with the loop's increment, this moves i to the first byte after
                        // the match.
                        i += patternLength - 1;
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Method to validate record marker offset list and loads each record object of its table list
        /// </summary>
        /// <param name="p_strFileName">Source file to be searched</param>
        /// <param name="p_Positions">Record marker offset list</param>
        /// <param name="p_objTable">Required object</param>
        /// <param name="p_objMSGRecordMarker">A clone of record marker</param>
        /// <param name="iPerc">Progress bar intermediete value</param>
        private void ValidateNReadRecordMarkers(String p_strFileName, ref List<Int32> p_Positions,
            PrinoVex.Recovery.Edb.EdbTable p_objTable, Byte[] p_objMSGRecordMarker, double p_iPerc)
        {
            //-- Local variable declarations
            int i32PhysicalPos = 0;
            // Layout around a marker at offset P: a 4-byte page number at P-32, an 8-byte key at
            // P-28, and 2-byte values at P+8, P+10 and P+12 (block size). Tag data starts at P+14.
            byte[] bytRecordMarker = null;
            byte[] bytPagewBuff = null;
            byte[] bytPagewColored = null;
            byte[] bytFormatVersion = null;
            byte[] bytBlockSize = null;
            byte[] bytTagData = null;
            byte[] bytTagSize = null;
            int i32BlockSize = 0;
            int i32TagStartPosition = 0;
            // Threshold used in three checks below: the first tag byte must equal it, the format
            // byte must be below it, and the tag size byte must be at least it.
            byte bMaxValue = 127;
            TORTEZA.DalvoNix.GenericMessageItem tempMail = null;

            byte[] p_objMSGScatteredDataKey = null;
            byte[] p_objMSGEdbPageNo = null;
            int i32MessageOffset = 0;
            double percentage = 0;
            try
            {
                LogRecordParams objParam = null;
                //-- EDB Messages offset in the file
                for (int i = 0; i < p_Positions.Count; i++)
                {
                    try
                    {
                        // A stop request ends the loop before the next candidate.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        
                        //to acquire the length and tagaging from the offset
                        i32PhysicalPos = i32MessageOffset = p_Positions[i];

                        // Example: a marker at P=1000 reads the page number from 968 to 971 and
                        // the key from 972 to 979. The 2-byte fields are read at 1008, 1010 and
                        // 1012.
                        i32MessageOffset -= 32;
                        p_objMSGEdbPageNo = EdbLogCommon.readData(p_strFileName, i32MessageOffset, 4);
                        i32MessageOffset += 4;
                        p_objMSGScatteredDataKey = EdbLogCommon.readData(p_strFileName, i32MessageOffset, 8);
                        i32PhysicalPos += 8;
                        bytPagewBuff = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, 2);
                        i32PhysicalPos = i32PhysicalPos + 2;
                        bytPagewColored = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, 2);
                        i32PhysicalPos = i32PhysicalPos + 2;
                        bytBlockSize = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, 2);
                        i32PhysicalPos = i32PhysicalPos + 2;

                        // Candidates whose block size is 0, negative, or 5 MB (5242880) or more
                        // are skipped as not being records.
                        i32BlockSize = EdbLogCommon.ConvertHexToDecimalVal(bytBlockSize);

                        if (i32BlockSize <= 0 || i32BlockSize >= (5 * 1024 * 1024))
                        {
                            continue;
                        }

                        // The two 2-byte values give the length of the tag data that comes before
                        // the record.
                        int pagewBuf = EdbLogCommon.ConvertHexToDecimalVal(bytPagewBuff);
                        int pagewColored = EdbLogCommon.ConvertHexToDecimalVal(bytPagewColored);

                        // Example: with values 3 and 2 and P=1000, tag data covers 1014 to 1018,
                        // and the record starts at 1019.
                        bytTagData = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, pagewBuf + pagewColored);
                        i32PhysicalPos = i32PhysicalPos + pagewBuf + pagewColored;

                        // The first tag byte must equal the threshold. If readData returns null,
                        // the check is skipped.
                        if (bytTagData != null && !bytTagData[0].Equals(bMaxValue))
                            continue;

                        // The record and its saved start position begin at the format byte, not at
                        // the marker.
                        i32TagStartPosition = i32PhysicalPos;

                        bytFormatVersion = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, 1);
                        i32PhysicalPos = i32PhysicalPos + 1;

                        // A format byte at or above the threshold rejects the candidate.
                        if (bytFormatVersion[0] >= bMaxValue)
                            continue;

                        bytTagSize = EdbLogCommon.readData(p_strFileName, i32PhysicalPos, 1);
                        i32PhysicalPos = i32PhysicalPos + 1;

                        // A tag size byte below the threshold rejects the candidate.
                        if (bytTagSize[0] < bMaxValue)
                            continue;

                        // Reads block-size bytes from the record start. GetItemFromRecordParams
                        // later reads this same span.
                        bytRecordMarker = EdbLogCommon.readData(p_strFileName, i32TagStartPosition, i32BlockSize);
                        MemoryStream msSourceStream = new MemoryStream(bytRecordMarker);
                        BinaryReader brMsgBinaryReaderObj = new BinaryReader(msSourceStream);

                        // These params are what the data table row keeps. GetFolderItems, GetMail
                        // and GetAttachment re-read the record from them.
                        objParam = new LogRecordParams();
                        objParam.FilePath = p_strFileName;
                        objParam.RecordStartPosition = i32TagStartPosition;
                        objParam.RecordSize = i32BlockSize;
                        objParam.EdbPageNo = p_objMSGEdbPageNo;
                        objParam.ScatteredDataKey = p_objMSGScatteredDataKey;
                        objParam.MSGRecordMarker = p_objMSGRecordMarker;
                        // Scattered data is searched from the first byte after the record. For
                        // example, a record at 1019 of 300 bytes gives 1319.
                        objParam.ScatteredDataSearchStartPostion = i32TagStartPosition + i32BlockSize;
                        objParam.MSGTableName = p_objTable.m_strTableName;
                        //*Getting log record and raising event
                        tempMail = p_objTable.GetLogRecord(brMsgBinaryReaderObj, objParam, m_objDataTable, true);
                        if (tempMail != null)
                        {
                            // Only parsed items reach ProcessItemEvent, which files Mail items
                            // into folders and the table.
                            ProcessItemEvent(tempMail, objParam);
                        }
                    }
                    catch(Exception e)
                    {

                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the per-candidate block end this file and are logged at Info
                // level.
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to raise corresponding events based on the generic message item type
        /// </summary>
        /// <param name="p_objItem">Generic message item</param>
        private void ProcessItemEvent(TORTEZA.DalvoNix.GenericMessageItem p_objItem, LogRecordParams p_objLogRecordParams)
        {
            try
            {
                // Only items whose exact runtime type is the Mail class are filed. Other item
                // types are ignored.
                switch (p_objItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        TORTEZA.DalvoNix.Mail objMail = p_objItem as TORTEZA.DalvoNix.Mail;
                        if (objMail != null)
                        {
                            // Files the mail under year and month folders and adds its data table
                            // row.
                            ProcessMail(objMail, p_objLogRecordParams);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {

                // A failure is logged, and the scan moves on to the next candidate.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Method to read MSysObjects record, it creates link for on demand reading of needed tables data
        /// </summary>
        private void ReadMsysObjectsRecord()
        {
            try
            {
                // Reads the MSysObjects table from the fixed root page number 24. Scan calls this
                // before GetTableObject looks up the message table by name.
                PrinoVex.Recovery.Edb.EdbTable objEDBTable = new PrinoVex.Recovery.Edb.EdbTable(m_appVariables);
                objEDBTable.m_strTableName = "MSysObjects";
                objEDBTable.m_i32RootPgNo = 24;
                objEDBTable.ReadTable(true);
            }
            catch (Exception ex)
            {
                // A failure is only logged. Scan then finds no message table and returns false.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Clones the objects
        /// </summary>
        /// <returns>Return the cloned object</returns>
        public Object Clone()
        {
            // MemberwiseClone is shallow: the clone shares the same application variables,
            // dictionaries, data table, lock object and event handlers as the original.
            return this.MemberwiseClone();
        }
        #endregion
        #endregion
    }
}
