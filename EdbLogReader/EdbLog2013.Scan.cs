/*
 * Recovers mail records from Exchange transaction log files by searching each log for the byte
 * marker of every "Message_" table and rebuilding a mail from the bytes that follow each valid
 * hit. Scan first loads the table catalogue and creates a single "YearWise" mailbox with an "All"
 * folder. It then runs every log file against every table's marker; each mail recovered gets a
 * Year and Month folder and a row in m_objDataTable. The later Get calls use that table to find a
 * record's log position again, reread the mail and pass it to the event handlers. Serialize and
 * DeSerialize save and restore this state so a scan need not be repeated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;
using PrinoVex.Recovery.Edb;
using EdbEngine;

namespace EdbLogReader
{
    /// <summary>
    /// The rest of EdbLog2013, after EdbLog2010 with the 2013 layout: mail records sit in the
    /// "Message_&lt;mailbox number&gt;" tables (no Body-/MsgHeader- pair), each record found in the
    /// logs by its table's marker (root page + table id) and filed into the "YearWise" mailbox
    /// under Year\Month folders of its sent date.
    /// </summary>
    public partial class EdbLog2013
    {
        #region //***members (scan state)***
        /// <summary>
        /// Guards ReadMail's table lookup, log read and record parse, so calls from more than one
        /// thread run them one at a time.
        /// </summary>
        private readonly object mlock = new object();
        /// <summary>
        /// Top-level folders of each mailbox: the "All" folder first, then a folder for each year
        /// found, in the order found.
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
        /// <summary>
        /// Month folders keyed by the folder id of their year folder; ProcessMail adds an empty
        /// list each time it creates a year folder.
        /// </summary>
        internal Dictionary<string, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();
        /// <summary>
        /// Mailbox ids keyed by mailbox name; RaiseMailBoxEvent adds the only entry ("YearWise").
        /// </summary>
        internal Dictionary<string, MailboxID> m_objMailBoxIDList = new Dictionary<string, MailboxID>();
        /// <summary>
        /// Every folder created, keyed by its folder id; ReadMail uses it to build a mail's folder
        /// path.
        /// </summary>
        internal Dictionary<string, Folder> m_objFolderObjList = new Dictionary<string, Folder>();
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();
        /// <summary>
        /// One row per recovered record; the RecordParam column holds the log file path, offset and
        /// size needed to read the record again.
        /// </summary>
        internal DataTable m_objDataTable = MakeDataTable();
        /// <summary>
        /// Running progress percentage; ProcessLogFile adds one share per log file processed for a
        /// table.
        /// </summary>
        internal double m_iPerc = 0;
        #endregion

        #region //***IReader2 / IReader***
        /// <summary>
        /// Builds the mailbox, folders and record rows from the logs. It returns false if there are
        /// no log files or no message tables, or if a table object can't be found. Exceptions are
        /// logged and also return false.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            bool boolResult = true;
            try
            {
                // With no log files there is nothing to search, so the method returns false before
                // anything is created.
                string[] allLogFiles = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                if (allLogFiles == null || allLogFiles.Length == 0)
                    return false;

                // Must run before the table names are read: GetNamesOfMessageTables and
                // GetTableObject both look up m_hshTabNameMap in m_appVariables.
                ReadMsysObjectsRecord();
                List<string> lstMessageTables = GetNamesOfMessageTables(m_appVariables);
                if (lstMessageTables == null || lstMessageTables.Count == 0)
                    return false;

                // Has to come before any log is processed, because ProcessMail takes its mailbox
                // and folder list from the entries this call adds.
                RaiseMailBoxEvent();
                // Each table/log pair gets an equal share of 100. For example, 2 tables and 5 log
                // files give 100 / 10 = 10 per log file processed.
                double iPerc = 100d / (lstMessageTables.Count * allLogFiles.Length);
                foreach (string strTableName in lstMessageTables)
                {
                    EdbTable objTable = GetTableObject(m_appVariables, strTableName);
                    if (objTable == null)
                        return false;
                    // The marker is built from the table id and root page, so each table is
                    // searched for separately in every log.
                    byte[] p_RecordMarker = EdbLogCommon.CreateRecordMarker(objTable.m_i32TableId, objTable.m_i32RootPgNo);
                    foreach (string strLogFile in allLogFiles)
                    {
                        // Once stop is set, the inner loop breaks before each log file. The outer
                        // loop still runs, but processes nothing more.
                        if (m_appVariables.isStopEventRaised)
                            break;
                        ProcessLogFile(strLogFile, p_RecordMarker, objTable, iPerc);
                    }
                }
                // Reports 100 only on a full run. A stopped run leaves the last value reported by
                // ProcessLogFile, which the int cast may round down.
                if (eGetPercentage != null && !m_appVariables.isStopEventRaised)
                    eGetPercentage(100);
            }
            catch (Exception ex)
            {
                boolResult = false;
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return boolResult;
        }

        /// <summary>
        /// Passes every stored mailbox to eGetMailbox and returns how many were passed. It returns
        /// 0 when no handler is attached.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            uint uiCnt = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, Mailbox> item in m_objMailBoxObjList)
                {
                    if (eGetMailbox != null)
                    {
                        eGetMailbox(item.Value);
                        uiCnt++;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return uiCnt;
        }

        /// <summary>
        /// Raises eGetFolder for the requested mailbox's top-level folders. Right after each one,
        /// it raises the month folders filed under it. The count includes only folders actually
        /// passed to a handler.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint uiCnt = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, List<Folder>> item in m_objMailBoxFolderList)
                {
                    if (!item.Key.Equals(p_objMailBoxId))
                        continue;
                    foreach (Folder folder in item.Value)
                    {
                        if (eGetFolder != null)
                        {
                            eGetFolder(folder);
                            uiCnt++;
                        }
                        // Only year folders have an entry in m_objInnerFolderlist, so the "All"
                        // folder is skipped here.
                        List<Folder> lstInner;
                        if (m_objInnerFolderlist.TryGetValue(folder.m_objFolderID.m_strFolderID, out lstInner))
                        {
                            foreach (Folder innerFolder in lstInner)
                            {
                                if (eGetFolder != null)
                                {
                                    eGetFolder(innerFolder);
                                    uiCnt++;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return uiCnt;
        }

        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return 0;
        }

        /// <summary>
        /// Rereads and sends the mails of one folder. A folder whose unique id is "All" selects
        /// every row. Any other folder selects rows whose FolderID or ParentFolderID equals its id,
        /// so a year folder also returns all the mails of its months. The result is the number of
        /// rows selected, even if some could not be read or were filtered out.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            DataRow[] dataRows = null;
            try
            {
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // The id is quoted with EscapeFilterValue, because DataTable.Select parses the
                    // whole string as a filter expression.
                    if (string.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) || !p_objFolderIds.m_strUniqueFolderID.Equals("All"))
                        dataRows = m_objDataTable.Select("FolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "' OR ParentFolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "'");
                    else
                        dataRows = m_objDataTable.Select();

                    foreach (DataRow row in dataRows)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        LogRecordParams objParam = row["RecordParam"] as LogRecordParams;
                        Mail objMail = ReadMail(objParam, p_objFolderIds, row["RecordID"] as string);
                        if (objMail != null)
                            ApplyFilters(p_objGetParams, objMail);
                    }
                }
                // The completion event fires only when rows were selected and no stop was
                // requested, and it reports the row count.
                if (dataRows != null && eFolderItemsCompletion != null && !m_appVariables.isStopEventRaised)
                {
                    ClsFolderCompletion objArgs = new ClsFolderCompletion();
                    objArgs.m_objFolderID = p_objFolderIds;
                    objArgs.m_uiFolderItemsCnt = (uint)dataRows.Length;
                    eFolderItemsCompletion(objArgs);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dataRows != null ? (uint)dataRows.Length : 0;
        }

        /// <summary>
        /// Finds the row by mail id and rereads its mail. If an e-mail filter is set and rejects
        /// the mail, the result is null.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            Mail objMail = null;
            try
            {
                if (p_objGetParams != null && p_objMailId != null)
                {
                    DataRow[] dataRows = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objMailId.m_strMailID) + "'");
                    // With more than one matching row, the mail from the last row read is
                    // returned.
                    foreach (DataRow row in dataRows)
                    {
                        objMail = ReadMail(row["RecordParam"] as LogRecordParams, p_objMailId.m_objFolderID, p_objMailId.m_strMailID);
                        if (objMail != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            bool bIsEligible = false;
                            new SysReader2CommanMethods().applyFilter(ref bIsEligible, p_objGetParams, objMail, MailItemType.EMAIL);
                            if (!bIsEligible)
                                return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return objMail;
        }

        /// <summary>
        /// Looks up the owning record by the attachment's item id, then the attachment record by
        /// attachment id, and reads it with EdbAttachment.GetLogAttachment. If more than one
        /// matches, the last one read wins.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment objAttachment = null;
            try
            {
                if (p_objAttachmentID != null)
                {
                    DataRow[] dataRows = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objAttachmentID.m_objItemID.m_strGenericID) + "'");
                    foreach (DataRow row in dataRows)
                    {
                        LogRecordParams recordParams = row["RecordParam"] as LogRecordParams;
                        if (recordParams == null || recordParams.AttachmentRecordParams == null)
                            continue;
                        foreach (LogRecordParams item in recordParams.AttachmentRecordParams)
                        {
                            // When the loaded attachment has no id, it gets a copy of the id that
                            // was asked for.
                            if (item.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                EdbAttachment.GetLogAttachment(p_objAttachmentID.m_strAttachmentID, false, item.AttachmentTableName, out objAttachment, m_appVariables, item);
                                if (objAttachment != null && objAttachment.Attachment_ID == null)
                                    objAttachment.Attachment_ID = new AttachmentID(p_objAttachmentID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return objAttachment;
        }

        /// <summary>
        /// Writes the scan state to the given path in a fixed order that DeSerialize reads back in
        /// the same order. Any change to the order or number of objects must be made in both
        /// methods.
        /// </summary>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            Stream stream = null;
            try
            {
                if (string.IsNullOrEmpty(p_strSerialiseFilePath))
                    return false;
                BinaryFormatter f = new BinaryFormatter();
                stream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                // A "2013" tag is written first; DeSerialize reads it and discards it.
                f.Serialize(stream, "2013");
                f.Serialize(stream, m_ReaderGuid);
                f.Serialize(stream, m_objMailBoxFolderList);
                f.Serialize(stream, m_objMailBoxObjList);
                f.Serialize(stream, m_objDataTable);
                f.Serialize(stream, m_objFolderObjList);
                f.Serialize(stream, m_objInnerFolderlist);
                // Stream, helper and database-manager members are cleared before m_appVariables is
                // serialised. This keeps them out of the saved stream, and they are rebuilt
                // straight afterwards.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                bool bSerialized = true;
                try
                {
                    f.Serialize(stream, m_appVariables);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    bSerialized = false;
                }
                // The rebuild runs even if serialising m_appVariables failed, so the reader stays
                // usable; only the return value reports the failure.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.m_objDB = new DbObjects();
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                return bSerialized;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Restores the state written by Serialize, reading the same objects in the same order with
        /// SavedStateBinder as the binder. It then clears the stop flag and rebuilds the members
        /// Serialize left out.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            Stream stream = null;
            try
            {
                if (string.IsNullOrEmpty(p_strDeSerialiseFilePath) || !File.Exists(p_strDeSerialiseFilePath))
                    return false;
                BinaryFormatter f = new BinaryFormatter();
                f.Binder = new SavedStateBinder();
                stream = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // Skips the "2013" tag written first by Serialize.
                f.Deserialize(stream);
                m_ReaderGuid = (Guid)f.Deserialize(stream);
                m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)f.Deserialize(stream);
                m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)f.Deserialize(stream);
                m_objDataTable = (DataTable)f.Deserialize(stream);
                m_objFolderObjList = (Dictionary<string, Folder>)f.Deserialize(stream);
                m_objInnerFolderlist = (Dictionary<string, List<Folder>>)f.Deserialize(stream);
                // Replaces the whole ApplicationVariables object, so any members it did not save
                // have to be recreated on the lines that follow.
                m_appVariables = (ApplicationVariables)f.Deserialize(stream);
                m_appVariables.m_objStream = new StreamObject();
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                return true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        public string GetReaderSubType()
        {
            return "2013";
        }

        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Sets or clears the flag that the scan and read loops check; Reset and DeSerialize clear
        /// it, and StopProcess sets it.
        /// </summary>
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }
        #endregion //***IReader2 / IReader***

        #region //***Scan helpers***
        /// <summary>
        /// Column order matters: ProcessMail adds rows as object arrays in this order. RecordParam
        /// is typed, so it keeps the LogRecordParams object itself, not a string.
        /// </summary>
        private static DataTable MakeDataTable()
        {
            DataTable objTable = new DataTable();
            objTable.TableName = "RecordData";
            objTable.Columns.Add("RecordID");
            objTable.Columns.Add("MailID");
            objTable.Columns.Add("FolderID");
            objTable.Columns.Add("ParentFolderID");
            objTable.Columns.Add("TableName");
            objTable.Columns.Add("MailboxID");
            objTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            return objTable;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted DataTable.Select literal; for
        /// example, O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeFilterValue(string p_strValue)
        {
            return p_strValue == null ? null : p_strValue.Replace("'", "''");
        }

        /// <summary>
        /// Reads the MSysObjects catalogue table from a fixed root page. Failures are only logged,
        /// so a failed read shows up later as an empty table list and Scan returns false.
        /// </summary>
        private void ReadMsysObjectsRecord()
        {
            try
            {
                EdbTable objMSystable = new EdbTable(m_appVariables);
                objMSystable.m_strTableName = "MSysObjects";
                objMSystable.m_i32RootPgNo = 24;
                objMSystable.ReadTable(true);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// The mail tables of a 2013 database: one "Message_&lt;n&gt;" table per mailbox.
        /// </summary>
        private List<string> GetNamesOfMessageTables(ApplicationVariables p_objApplicationVariables)
        {
            List<string> lstTables = new List<string>();
            if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null)
            {
                foreach (DictionaryEntry item in p_objApplicationVariables.m_hshTabNameMap)
                {
                    string strTableName = item.Key as string;
                    if (strTableName != null && strTableName.StartsWith("Message_"))
                        lstTables.Add(strTableName);
                }
            }
            // Ordinal sorting gives the tables a fixed processing order however the hashtable
            // enumerates them.
            lstTables.Sort(StringComparer.Ordinal);
            return lstTables;
        }

        /// <summary>
        /// Maps a table name to its id through m_hshTabNameMap, then the id to its EdbTable through
        /// m_hshEDBTable. It returns null if either map or the name is missing.
        /// </summary>
        private EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables, string p_strTableName)
        {
            EdbTable objEdbTable = null;
            try
            {
                if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Contains(p_strTableName) &&
                    p_objApplicationVariables.m_hshEDBTable != null)
                {
                    int tableID = (int)p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
                    objEdbTable = (EdbTable)p_objApplicationVariables.m_hshEDBTable[tableID];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return objEdbTable;
        }

        /// <summary>
        /// Creates the single "YearWise" mailbox with a new id and its "All" folder, stores both,
        /// and raises eGetMailbox and eGetFolder for them.
        /// </summary>
        private void RaiseMailBoxEvent()
        {
            Mailbox newMbox = new Mailbox();
            newMbox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            newMbox.m_strMailboxName = "YearWise";
            m_objMailBoxIDList.Add(newMbox.m_strMailboxName, newMbox.m_objMailboxID);
            m_objMailBoxObjList.Add(newMbox.m_objMailboxID, newMbox);
            if (eGetMailbox != null)
                eGetMailbox(newMbox);

            Folder folder = new Folder();
            folder.m_objFolderID = new FolderID();
            folder.m_objFolderID.m_objMailboxId = newMbox.m_objMailboxID;
            folder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            // The unique id "All" is what GetFolderItems checks in order to return every record
            // instead of filtering by folder.
            folder.m_objFolderID.m_strUniqueFolderID = "All";
            folder.m_strFolderName = "All";
            folder.m_folderPath = "All";
            folder.m_FolderType = FolderType.MAIL_FOLDER;
            folder.m_strMailboxName = newMbox.m_strMailboxName;
            m_objMailBoxFolderList.Add(newMbox.m_objMailboxID, new List<Folder> { folder });
            m_objFolderObjList.Add(folder.m_objFolderID.m_strFolderID, folder);
            if (eGetFolder != null)
                eGetFolder(folder);
        }

        /// <summary>
        /// Loads the whole log file, finds every offset of the table's marker, and parses each hit.
        /// It then adds this file's share to the progress. Errors are logged at Info level and the
        /// file is skipped.
        /// </summary>
        private void ProcessLogFile(string p_strEdbLogFilePath, byte[] p_RecordMarker, EdbTable p_objTable, double p_iPerce)
        {
            try
            {
                // The stop flag is passed as its value at the time of the call.
                List<int> lstPositions = BoyerMoore.LocatePos(File.ReadAllBytes(p_strEdbLogFilePath), p_RecordMarker, m_appVariables.isStopEventRaised);
                ValidateNReadRecordMarkers(p_strEdbLogFilePath, lstPositions, p_objTable, p_RecordMarker);
                // Progress advances only after a log file was searched without an exception.
                m_iPerc += p_iPerce;
                if (eGetPercentage != null)
                    eGetPercentage((int)m_iPerc);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Each marker hit is the start of a log record as EdbLog2010 reads it: 32 bytes before it
        /// the page number (4) and the scattered-data key (8); after it the two key-part lengths
        /// (2 + 2), the record size (2), the key (first byte 0x7F), then the record itself, whose
        /// first byte is below 0x7F and second at or above it.
        /// </summary>
        private void ValidateNReadRecordMarkers(string p_strFileName, List<int> p_Positions, EdbTable p_objTable, byte[] p_objMSGRecordMarker)
        {
            // The key must start with this byte, the record's first byte must be below it, and its
            // second byte must be at or above it; any hit that fails is skipped.
            const byte cond = 0x7F;
            foreach (int iMarkerPos in p_Positions)
            {
                if (m_appVariables.isStopEventRaised)
                    break;
                try
                {
                    // For a marker at offset 1000, the page number is read from 968 to 971 and the
                    // scattered-data key from 972 to 979.
                    byte[] EdbPgNumberBytes = EdbLogCommon.readData(p_strFileName, iMarkerPos - 32, 4);
                    byte[] ScatteredDataBytes = EdbLogCommon.readData(p_strFileName, iMarkerPos - 28, 8);
                    // Continuing the example: the key lengths sit at 1008 and 1010, the record
                    // size at 1012, and the key starts at 1014.
                    int pos = iMarkerPos + 8;
                    int len1Int = EdbLogCommon.ConvertHexToDecimalVal(EdbLogCommon.readData(p_strFileName, pos, 2));
                    int len2Int = EdbLogCommon.ConvertHexToDecimalVal(EdbLogCommon.readData(p_strFileName, pos + 2, 2));
                    short recSize = EdbLogCommon.ConvertHexToDecimalVal(EdbLogCommon.readData(p_strFileName, pos + 4, 2));
                    pos += 6;
                    // Hits with a zero or negative size or key length are not records and are
                    // skipped before any further read.
                    if (recSize <= 0 || len1Int + len2Int <= 0)
                        continue;
                    byte[] keyData = EdbLogCommon.readData(p_strFileName, pos, len1Int + len2Int);
                    pos += len1Int + len2Int;
                    // If the two key lengths add up to 10, the key occupies 1014 to 1023 and the
                    // record starts at 1024.
                    if (keyData == null || keyData.Length == 0 || keyData[0] != cond)
                        continue;
                    byte[] recHead = EdbLogCommon.readData(p_strFileName, pos, 2);
                    // Checks the first two record bytes before parsing, to drop hits where the
                    // marker bytes appear by chance.
                    if (recHead == null || recHead.Length < 2 || recHead[0] >= cond || recHead[1] < cond)
                        continue;

                    LogRecordParams objParam = new LogRecordParams();
                    objParam.FilePath = p_strFileName;
                    objParam.RecordStartPosition = pos;
                    objParam.RecordSize = recSize;
                    objParam.EdbPageNo = EdbPgNumberBytes;
                    objParam.ScatteredDataKey = ScatteredDataBytes;
                    objParam.MSGRecordMarker = p_objMSGRecordMarker;
                    // The scattered-data search begins right after the record; in the example,
                    // 1024 + recSize.
                    objParam.ScatteredDataSearchStartPostion = pos + recSize;
                    objParam.MSGTableName = p_objTable.m_strTableName;
                    // The text after the first underscore becomes the mailbox id; for example,
                    // "Message_105" gives "105".
                    objParam.MailBoxID = p_objTable.m_strTableName.Substring(p_objTable.m_strTableName.IndexOf('_') + 1);

                    BinaryReader recordReader = new BinaryReader(new MemoryStream(EdbLogCommon.readData(p_strFileName, pos, recSize)));
                    Mail objMail = p_objTable.GetLogRecord(recordReader, objParam, m_objDataTable, true) as Mail;
                    if (objMail != null)
                        ProcessMail(objMail, objParam);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Info(ex.Message);
                }
            }
        }

        /// <summary>
        /// Files a recovered mail under YearWise\&lt;year&gt;\&lt;month name&gt; of its sent date,
        /// raising eGetFolder for each folder made, and keeps its record's place in m_objDataTable.
        /// </summary>
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
        {
            try
            {
                // The loop leaves the last id in the dictionary; only "YearWise" is ever added.
                MailboxID objMailboxId = null;
                foreach (MailboxID id in m_objMailBoxIDList.Values)
                    objMailboxId = id;
                Mailbox objMailbox = m_objMailBoxObjList[objMailboxId];
                List<Folder> lstFolders = m_objMailBoxFolderList[objMailboxId];
                string strYear = p_objMail.SentOn.Year.ToString();
                // Month names come from the current culture, so the same date can be filed under
                // differently named folders on machines with different culture settings.
                string strMonth = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);

                // Year folders are found by name among the top-level folders, which also hold
                // "All".
                Folder objYearFolder = lstFolders.Find(x => x.m_strFolderName.Equals(strYear));
                if (objYearFolder == null)
                {
                    objYearFolder = NewFolder(objMailbox, strYear, strYear, null);
                    lstFolders.Add(objYearFolder);
                    // Creating the inner list together with the year folder means the lookup on
                    // the next line always finds it.
                    m_objInnerFolderlist.Add(objYearFolder.m_objFolderID.m_strFolderID, new List<Folder>());
                    if (eGetFolder != null)
                        eGetFolder(objYearFolder);
                }
                List<Folder> lstInner = m_objInnerFolderlist[objYearFolder.m_objFolderID.m_strFolderID];
                Folder objMonthFolder = lstInner.Find(x => x.m_strFolderName.Equals(strMonth));
                if (objMonthFolder == null)
                {
                    // A month folder's path is "year\month", for example "2014\March", and its
                    // parent is the year folder's id.
                    objMonthFolder = NewFolder(objMailbox, strMonth, strYear + "\\" + strMonth, objYearFolder.m_objFolderID.m_strFolderID);
                    lstInner.Add(objMonthFolder);
                    if (eGetFolder != null)
                        eGetFolder(objMonthFolder);
                }

                // A mail that came back without an id gets a new one in the month folder, with a
                // fresh record id.
                if (p_objMail.m_objMailID == null)
                    p_objMail.m_objMailID = new MailID(m_ReaderGuid.ToString(), objMailboxId.m_strMailboxID, objMonthFolder.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());
                // The row keeps the month folder as FolderID and the year folder as
                // ParentFolderID, so selecting either folder in GetFolderItems finds it.
                m_objDataTable.Rows.Add(new object[] { p_objMail.m_objMailID.m_strMailID, p_objMail.ExtraMailProperties,
                    objMonthFolder.m_objFolderID.m_strFolderID, objMonthFolder.m_parentFolderID, p_objLogRecordParams.MSGTableName, p_objLogRecordParams.MailBoxID, p_objLogRecordParams });
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes a mail folder with a new id in the given mailbox and registers it in
        /// m_objFolderObjList; the caller adds it to a folder list.
        /// </summary>
        private Folder NewFolder(Mailbox p_objMailbox, string p_strName, string p_strPath, string p_strParentID)
        {
            Folder objFolder = new Folder();
            objFolder.m_objFolderID = new FolderID();
            objFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            objFolder.m_objFolderID.m_objMailboxId = p_objMailbox.m_objMailboxID;
            objFolder.m_parentFolderID = p_strParentID;
            objFolder.m_strFolderName = p_strName;
            objFolder.m_folderPath = p_strPath;
            objFolder.m_strMailboxName = p_objMailbox.m_strMailboxName;
            objFolder.m_FolderType = FolderType.MAIL_FOLDER;
            m_objFolderObjList.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);
            return objFolder;
        }
        #endregion //***Scan helpers***

        #region //***Reading a filed mail***
        /// <summary>
        /// Reads the mail of one filed record again from its log file and gives it its ids, .eml
        /// path and folder path.
        /// </summary>
        private Mail ReadMail(LogRecordParams p_objParam, FolderID p_objFolderID, string p_strMailID)
        {
            Mail objMail = null;
            // Nothing is read once a stop is requested or when the row has no record parameters.
            if (p_objParam == null || m_appVariables.isStopEventRaised)
                return null;
            // The record is read from the log file again, from the offset and size saved when it
            // was found.
            lock (mlock)
            {
                EdbTable objTable = GetTableObject(m_appVariables, p_objParam.MSGTableName);
                byte[] btData = EdbLogCommon.readData(p_objParam.FilePath, p_objParam.RecordStartPosition, p_objParam.RecordSize);
                if (objTable == null || btData == null)
                    return null;
                objMail = objTable.GetLogRecord(new BinaryReader(new MemoryStream(btData)), p_objParam, m_objDataTable, false) as Mail;
            }
            if (objMail == null)
                return null;

            // The record's own id names no mailbox: the mail takes the folder that was asked for.
            objMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID, p_strMailID);
            // Only a mail with no .eml path gets one: a new file name in m_strDestFolderPath, plus
            // a folder path of mailbox name and folder path, such as "YearWise\2014\March".
            if (string.IsNullOrEmpty(objMail.m_strEMLFilePath))
            {
                Folder objFolder = null;
                m_objFolderObjList.TryGetValue(p_objFolderID.m_strFolderID, out objFolder);
                objMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + Guid.NewGuid().ToString() + ".eml";
                if (objFolder != null)
                    objMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
            }
            if (objMail.Attachments != null)
            {
                foreach (Attachment objAtt in objMail.Attachments)
                {
                    objAtt.Attachment_ID.m_objItemID.m_objFolderID = objMail.m_objMail_ID.m_objFolderID;
                    objAtt.Attachment_ID.m_objItemID.m_strGenericID = objMail.m_objMailID.m_strMailID;
                }
            }
            // Code page 0 or any value of 65535 or more becomes -1, the value CheckEncoding leaves
            // alone.
            if (objMail.InternetCodepage >= 65535 || objMail.InternetCodepage == 0)
                objMail.InternetCodepage = -1;
            CheckEncoding(objMail);
            return objMail;
        }

        /// <summary>
        /// Tries to resolve the mail's code page with Encoding.GetEncoding. If that throws, the
        /// code page becomes -1, so no unresolvable code page is passed on.
        /// </summary>
        private static void CheckEncoding(Mail p_objMail)
        {
            try
            {
                if (p_objMail.InternetCodepage != -1)
                    Encoding.GetEncoding(p_objMail.InternetCodepage);
            }
            catch (Exception)
            {
                p_objMail.InternetCodepage = -1;
            }
        }

        /// <summary>
        /// Sends a mail to eGetMail unless stop is set. When an e-mail filter is set, the mail
        /// starts as not eligible and is sent only if applyFilter marks it eligible.
        /// </summary>
        private void ApplyFilters(GetParams p_objGetParams, Mail p_objMail)
        {
            try
            {
                bool bIsEligible = true;
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    bIsEligible = false;
                    new SysReader2CommanMethods().applyFilter(ref bIsEligible, p_objGetParams, p_objMail, MailItemType.EMAIL);
                }
                if (bIsEligible && eGetMail != null && !m_appVariables.isStopEventRaised)
                    eGetMail(p_objMail);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[ApplyFilters]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        #endregion //***Reading a filed mail***
    }
}
