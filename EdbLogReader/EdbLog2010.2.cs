/*
 * Recovers mail from the transaction log files that sit beside a 2010-format EDB database by
 * searching the raw log bytes. Scan reads the MSysObjects catalog. For every table whose name
 * contains "body-", it first reads the matching "MsgHeader-" view table and then the body table.
 * For each, it searches every log file for a marker built from the table's ID and root page,
 * checks the bytes around each hit and decodes the record into a Mail. Each mail is filed under a
 * synthetic "YearWise(n)" mailbox in year and month folders and stored as a row of m_objDataTable,
 * whose RecordParam column keeps the log file path, offset and size so GetFolderItems, GetMail and
 * GetAttachment can later re-read the same bytes and raise events. Serialize and DeSerialize
 * persist the dictionaries, the table and m_appVariables in one fixed order, and the
 * isStopEventRaised flag in m_appVariables, set by StopProcess and cleared by Reset, is checked
 * inside the scanning and folder-item loops.
 */
using System;
using System.Collections;
using TORTEZA.MailExaminerCommon;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using TORTEZA.FileSystemItems;
using PrinoVex.Recovery.Edb;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using EdbEngine;
using System.IO;
using System.Collections.Generic;
using System.Text;
using log4net;
using System.Data;

namespace EdbLogReader
{
    /// <summary>
    /// Implements the reader interfaces, but the calendar, contact, distribution-list, journal,
    /// note and task members, the list getters and the GetParams-less GetMail all throw
    /// NotImplementedException, so only the mail, folder, mailbox and attachment paths do work.
    /// </summary>
    public class EdbLog2010 : EdbLogReader, IReader2, IReader, ICloneable
    {
        /// <summary>
        /// Static, so the counter behind the "YearWise(n)" mailbox names is shared by all instances
        /// in the process; RaiseMailBoxEvent post-increments it, giving YearWise(0), YearWise(1)
        /// and so on, which keeps each name new as a key of m_objMailBoxIDList.
        /// </summary>
        private static int MailBoxindex;
        /// <summary>
        /// Static slot that holds the body-table Mail while GetItemFromRecordParams recurses into
        /// the view-table record; every call's finally block sets it back to null, and being static
        /// it is shared by all instances while mlock belongs to one instance.
        /// </summary>
        private static Mail tempBodyMail;
        
        /// <summary>
        /// Backing field of m_ReaderGuid; its value is the first part of every MailboxID and MailID
        /// this reader builds, and Serialize writes it to the state file.
        /// </summary>
        internal Guid m_GUID;

        /// <summary>
        /// Backing field of m_strDestFolderPath; GetMail and RaiseItemEvent place new .eml paths
        /// under it.
        /// </summary>
        internal string m_strDestPath;
        /// <summary>
        /// Backing field of m_strSrcFilePath.
        /// </summary>
        internal string m_strSrcFile;

        #region MemberVariables

        /// <summary>
        /// Guards the read-and-decode in GetItemFromRecordParams; C# locks are re-entrant, so the
        /// recursive call for the view-table record takes it again on the same thread without
        /// blocking. Clone copies the reference, so clones share this lock.
        /// </summary>
        private readonly object mlock = new object();
        /// <summary>
        /// State handed to EdbHelper, EdbTable, DBHash and the other engine helpers: page sizes,
        /// table maps, the database path and the stop flag. Serialize writes it last, after setting
        /// the members it can't write to null, and rebuilds them afterwards.
        /// </summary>
        ApplicationVariables m_appVariables = new ApplicationVariables();
        /// <summary>
        /// Source path passed to EdbLogCommon.getAllLogFiles by Scan and ReadViewTableRecords to
        /// find the log files to search.
        /// </summary>
        public string m_strEdbPath = "";
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Mailbox ID to its top-level folders: the "All" folder added by RaiseMailBoxEvent and one
        /// folder per sent year added by ProcessMail.
        /// </summary>
        internal Dictionary<MailboxID, List<Folder>> m_objMailBoxFolderList;
        /// <summary>
        /// Year folder ID to its month folders; GetAllFolders walks it to raise sub-folders, and
        /// ProcessMail appends new months to it.
        /// </summary>
        internal Dictionary<string, List<Folder>> m_objInnerFolderlist = new Dictionary<string, List<Folder>>();
        /// <summary>
        /// Mailbox name to ID; ProcessMail reads it to choose the mailbox that new mail is filed
        /// under.
        /// </summary>
        internal Dictionary<string, MailboxID> m_objMailBoxIDList = new Dictionary<string, MailboxID>();
        /// <summary>
        /// Folder ID to Folder for every folder created here; GetMail and RaiseItemEvent look the
        /// folder up to build a mail's "mailbox\path" folder path.
        /// </summary>
        internal Dictionary<string, Folder> m_objFolderObjList = new Dictionary<string, Folder>();
        /// <summary>
        /// Mailbox ID to Mailbox, enumerated by GetAllMailBoxes and read by ProcessMail for the
        /// mailbox name.
        /// </summary>
        internal Dictionary<MailboxID, Mailbox> m_objMailBoxObjList = new Dictionary<MailboxID, Mailbox>();
        /// <summary>
        /// One row per decoded mail, with columns defined by MakeDataTable; the RecordParam column
        /// holds the LogRecordParams needed to re-read the record bytes later.
        /// </summary>
        internal DataTable m_objDataTable;
        /// <summary>
        /// Running progress value; ProcessLogFile adds its step to it and passes the total,
        /// truncated to int, to eGetPercentage.
        /// </summary>
        internal Double m_iPerc = 0;
        internal DBHash m_masterAttachmentOffsetHash;
        private String MailboxName = null;

        #endregion MemberVariables


        #region Implemented IR2 Methods

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            throw new NotImplementedException();
        }

        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            throw new NotImplementedException();
        }

        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            throw new NotImplementedException();
        }

        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            throw new NotImplementedException();
        }

        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Re-reads and raises every mail filed under a folder. For the folder whose unique ID is
        /// "All" it takes all rows; for any other folder it selects rows whose FolderID or
        /// ParentFolderID equals the folder ID. A year folder therefore yields the mail of all its
        /// month folders, and a month folder yields only its own. After the walk,
        /// eFolderItemsCompletion receives the selected row count unless a stop was requested. When
        /// either argument is null nothing is selected, no completion event goes out and 0 is
        /// returned.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            List<LogRecordParams> lstRecordParams = null;
            DataRow[] dataRows = null;
            EdbTable msgTable = null;
            String strMailID = String.Empty;

            try
            {
                if (p_objGetParams != null && p_objFolderIds != null)
                {
                    // A null or empty unique ID is handled like any ordinary folder, so only the
                    // exact string "All" selects the whole table.
                    if (String.IsNullOrEmpty(p_objFolderIds.m_strUniqueFolderID) || !p_objFolderIds.m_strUniqueFolderID.Equals("All"))
                    {
                        // Rows added by ProcessMail store the month folder in FolderID and its
                        // year folder in ParentFolderID, which is why both columns are compared
                        // against the same escaped ID.
                        dataRows = m_objDataTable.Select("FolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "' OR ParentFolderID ='" + EscapeFilterValue(p_objFolderIds.m_strFolderID) + "'");
                        IterateDataRows(p_objFolderIds, dataRows, msgTable, strMailID, p_objGetParams);
                    }
                    else
                    {
                        // Select with no filter returns every row in the table.
                        dataRows = m_objDataTable.Select();
                        IterateDataRows(p_objFolderIds, dataRows, msgTable, strMailID, p_objGetParams);
                    }
                }

                // Sent after all rows have been handled, carrying the number of rows selected.
                ClsFolderCompletion objArgs = new ClsFolderCompletion();
                objArgs.m_objFolderID = p_objFolderIds;
                objArgs.m_uiFolderItemsCnt = (uint)dataRows.Length;
                if (eFolderItemsCompletion != null && !this.m_appVariables.isStopEventRaised)
                    eFolderItemsCompletion(objArgs);
            }
            catch (Exception eh)
            {
                ObjectHolder.m_objLogFile.Error(eh.Message);
                ObjectHolder.m_objLogFile.Error(eh.StackTrace);
            }
            finally
            {
            }
            // Counts the rows selected, not the mails actually raised, so a stop request or an
            // undecodable record doesn't lower it.
            return dataRows != null ? (uint)dataRows.Length : 0;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select literal:
        /// a'b becomes a''b. A null value passes through as null.
        /// </summary>
        private static string EscapeFilterValue(string p_strValue)
        {
            return p_strValue == null ? null : p_strValue.Replace("'", "''");
        }

        /// <summary>
        /// Walks the selected rows in order: it looks up each row's message table by name, decodes
        /// the record and hands any result to RaiseItemEvent. It leaves the loop at the first row
        /// reached after a stop request. The table and mail-ID parameters act only as locals that
        /// each row overwrites.
        /// </summary>
        private void IterateDataRows(FolderID p_objFolderIds, DataRow[] f_objResultSet, EdbTable f_objMSGTable, String p_StrMailID, GetParams p_objGetParams)
        {
            foreach (DataRow row in f_objResultSet)
            {
                if (!this.m_appVariables.isStopEventRaised)
                {
                    // The LogRecordParams names the message table and the log-file position of
                    // this record.
                    LogRecordParams objParam = (row["RecordParam"] as LogRecordParams);
                    p_StrMailID = row["RecordID"] as String;
                    // A table name missing from the maps gives null here; the decode below then
                    // fails inside GetItemFromRecordParams, which logs it and returns null, so the
                    // row is skipped.
                    f_objMSGTable = GetTableObject(m_appVariables, objParam.MSGTableName);
                    GenericMessageItem objGenericMessage = GetItemFromRecordParams(f_objMSGTable, objParam);

                    if (objGenericMessage != null)
                        RaiseItemEvent(objGenericMessage, p_objFolderIds, p_StrMailID, p_objGetParams);
                }
                else
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Re-reads a record from its log file using the path, start offset and size kept in
        /// LogRecordParams, and decodes it with the table's GetLogRecord, passing false where the
        /// scan passed true. When the record has ViewTableLogRecordParams, the decoded body mail is
        /// parked in tempBodyMail and the method calls itself for the view record. That inner call
        /// copies the parked mail's values onto the view record's Mail, or returns the parked mail
        /// if the view record decoded to nothing. A stop request gives null, and errors are logged,
        /// not thrown.
        /// </summary>
        private GenericMessageItem GetItemFromRecordParams(EdbTable f_objMSGTable, LogRecordParams objParam)
        {
            GenericMessageItem objGenericMessage = null;
            try
            {
                if (!this.m_appVariables.isStopEventRaised)
                {
                    lock (mlock)
                    {
                        String p_strEdbLogFilePath = objParam.FilePath;
                        int p_intRecordStartPostion = objParam.RecordStartPosition;
                        int p_intSize = objParam.RecordSize;
                        // Reads exactly RecordSize bytes starting at RecordStartPosition, the same
                        // span ValidateNReadRecordMarkers decoded during the scan.
                        byte[] olddata = EdbLogCommon.readData(p_strEdbLogFilePath, p_intRecordStartPostion, p_intSize);
                        MemoryStream binaryStream = new MemoryStream(olddata);
                        BinaryReader recordReader = new BinaryReader(binaryStream);
                        objGenericMessage = f_objMSGTable.GetLogRecord(recordReader, objParam, m_objDataTable, false);
                        if (objParam.ViewTableLogRecordParams != null)
                        {
                            EdbTable t = GetTableObject(m_appVariables, objParam.ViewTableLogRecordParams.MSGTableName);
                            // Parked before recursing; the nested call's else branch reads it.
                            tempBodyMail = objGenericMessage as Mail;

                            objGenericMessage = GetItemFromRecordParams(t, objParam.ViewTableLogRecordParams);
                        }
                        else
                        {
                            if (tempBodyMail != null && objGenericMessage != null)
                            {
                                // The parked body mail is the first argument, so its values are
                                // copied onto the mail decoded from this record, and that mail is
                                // returned.
                                MergeViewTableProperties(tempBodyMail, (Mail)objGenericMessage);
                            }
                            else if (tempBodyMail != null && objGenericMessage == null)
                                objGenericMessage = tempBodyMail;
                            // Returning from inside the lock still runs the finally block below,
                            // which clears tempBodyMail.
                            return objGenericMessage;
                        }
                    }
                }
            }
            catch (Exception cx)
            {
                ObjectHolder.m_objLogFile.Error(cx.Message);
                ObjectHolder.m_objLogFile.Error(cx.StackTrace);
            }
            finally
            {
                // Cleared on every exit, including the inner recursive call, so a parked mail
                // can't carry over into the next record's decode.
                tempBodyMail = null;
            }
            return objGenericMessage;
        }

        /// <summary>
        /// Copies header values from the first mail onto the second. Subject and SenderName are
        /// copied only when non-empty in the first mail, so blanks never overwrite, while SentOn
        /// and ReceivedDateTime are copied unconditionally.
        /// </summary>
        private void MergeViewTableProperties(Mail p_objViewTableMail, Mail p_objBodyTableMail)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_objViewTableMail.Subject))
                    p_objBodyTableMail.Subject = p_objViewTableMail.Subject;
                if (!string.IsNullOrEmpty(p_objViewTableMail.SenderName))
                    p_objBodyTableMail.SenderName = p_objViewTableMail.SenderName;
                p_objBodyTableMail.SentOn = p_objViewTableMail.SentOn;
                p_objBodyTableMail.ReceivedDateTime = p_objViewTableMail.ReceivedDateTime;

            }
            catch (Exception cx)
            {
                ObjectHolder.m_objLogFile.Error(cx.Message);
                ObjectHolder.m_objLogFile.Error(cx.StackTrace);
            }
        }

        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new NotImplementedException();
        }

        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Looks up the mail by RecordID, re-reads and decodes each matching row, then completes
        /// the Mail. It gets a MailID from the reader GUID and the requested folder if it has none,
        /// a new .eml path under m_strDestFolderPath and a folder path such as
        /// YearWise(0)\2015\March. Its attachment IDs are tied to the mail and its codepage is
        /// normalized. An active email filter that rejects the mail makes the method return null.
        /// With several matching rows the last one decoded is returned; any exception is swallowed
        /// and the value reached so far is returned.
        /// </summary>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            DataRow[] dataRows = null;
            LogRecordParams objParam = null;
            String strMailID = String.Empty;
            Mail f_tempMail = null;
            try
            {
                if (p_objGetParams != null && p_objMailId != null)
                {
                    dataRows = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objMailId.m_strMailID) + "'");

                    foreach (DataRow dRow in dataRows)
                    {
                        objParam = (dRow["RecordParam"] as LogRecordParams);
                        EdbTable msgTable = GetTableObject(m_appVariables, objParam.MSGTableName);
                        GenericMessageItem objGenericMessage = GetItemFromRecordParams(msgTable, objParam);

                        if (objGenericMessage != null)
                        {
                            // Only the Mail type has a case; the comparison uses the upper-cased
                            // full type name.
                            switch (objGenericMessage.GetType().ToString().ToUpper())
                            {
                                case "TORTEZA.DALVONIX.MAIL":

                                    f_tempMail = objGenericMessage as Mail;
                                    if (f_tempMail != null)
                                    {
                                        // The MailID is built from the folder given in the
                                        // request, not from the folder stored in the row.
                                        if (f_tempMail.m_objMail_ID == null)
                                            f_tempMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, p_objMailId.m_objFolderID.m_strFolderID, p_objMailId.m_strMailID);

                                        if (string.IsNullOrEmpty(f_tempMail.m_strEMLFilePath))
                                        {
                                            Folder objFolder = null;
                                            if (m_objFolderObjList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID))
                                                objFolder = m_objFolderObjList[p_objMailId.m_objFolderID.m_strFolderID];

                                            // A fresh GUID per call, so reading the same mail
                                            // twice gives two different .eml paths.
                                            f_tempMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + Guid.NewGuid() + ".eml";
                                            f_tempMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                                        }
                                    }
                                    break;
                            }
                            // Each attachment gets the mail's folder ID and its mail ID as generic
                            // ID; GetAttachment later selects the owning row by that generic ID.
                            if (f_tempMail.Attachments != null && f_tempMail.Attachments.Count > 0)
                            {
                                foreach (TORTEZA.DalvoNix.Attachment objAtt in f_tempMail.Attachments)
                                {
                                    objAtt.Attachment_ID.m_objItemID.m_objFolderID = f_tempMail.m_objMail_ID.m_objFolderID;
                                    objAtt.Attachment_ID.m_objItemID.m_strGenericID = f_tempMail.m_objMailID.m_strMailID;
                                }

                            }
                            // Codepages of 0 or 65535 and above become -1; for example 1252 is
                            // kept and 0 becomes -1. CheckEncoding then sets to -1 any remaining
                            // value the runtime can't map to an encoding.
                            if (f_tempMail != null && (f_tempMail.InternetCodepage >= 65535 || f_tempMail.InternetCodepage == 0))
                                f_tempMail.InternetCodepage = -1;

                            CheckEncoding(f_tempMail);

                            TORTEZA.SysReader2Helper.SysReader2CommanMethods f_objSysReader2Common = null;
                            try
                            {
                                // Only an active email filter can reject the mail; a rejected mail
                                // returns null at once, while a failing filter call is logged and
                                // the mail is still returned.
                                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                                {
                                    if (p_objGetParams.ObjectFilter.bIsEmailFilter)
                                    {
                                        bool bIsEligible = false;
                                        f_objSysReader2Common = new SysReader2CommanMethods();
                                        f_objSysReader2Common.applyFilter(ref bIsEligible, p_objGetParams, f_tempMail, MailItemType.EMAIL);
                                        if (!bIsEligible)
                                            return null;

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                            finally
                            {
                                f_objSysReader2Common = null;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


            return f_tempMail;
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            throw new NotImplementedException();
        }

        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            throw new NotImplementedException();
        }

        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            throw new NotImplementedException();
        }

        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            throw new NotImplementedException();
        }
        #endregion Implemented IR2 Methods

        #region Events Implementation

        public event CalendarFound eventCalendarFound;

        public event ContactFound eventContactFound;

        public event DistributionListFound eventDistListFound;

        public event JournalFound eventJournalFound;

        public event NoteFound eventNoteFound;

        public event TaskFound eventTaskFound;

        #endregion Events Implementation

        #region ImplementedMethodsForIReader

        /// <summary>
        /// Restores the state written by Serialize, reading objects in exactly the order they were
        /// written: format tag, reader GUID, mailbox-to-folders, mailbox objects, the record table,
        /// folder objects, inner folders and, last, m_appVariables. The two methods must stay in
        /// step. After loading, the stop flag is cleared and the runtime members that Serialize
        /// dropped are rebuilt. Returns false for an empty path, a missing file or any error.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            Stream s = null;
            ApplicationVariables objPrevAppVariables = m_appVariables;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                // The binder decides which types the stored type names resolve to while reading.
                f.Binder = new SavedStateBinder();
                if (String.IsNullOrEmpty(p_strDeSerialiseFilePath))
                    return false;
                if (!File.Exists(p_strDeSerialiseFilePath))
                    return false;

                // m_appVariables is set to null here; if loading fails before it is replaced, the
                // catch block puts the previous object back.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;
                s = File.Open(p_strDeSerialiseFilePath, FileMode.Open);
                // The "2010" tag written first by Serialize; it is read to advance the stream but
                // not compared.
                String strFilter = (String)f.Deserialize(s);
                this.m_ReaderGuid = (Guid)f.Deserialize(s);
                this.m_objMailBoxFolderList = (Dictionary<MailboxID, List<Folder>>)f.Deserialize(s);
                this.m_objMailBoxObjList = (Dictionary<MailboxID, Mailbox>)f.Deserialize(s);
                this.m_objDataTable = (DataTable)f.Deserialize(s);
                this.m_objFolderObjList = (Dictionary<string, Folder>)f.Deserialize(s);
                this.m_objInnerFolderlist = (Dictionary<string, List<Folder>>)f.Deserialize(s);
                this.m_appVariables = (ApplicationVariables)f.Deserialize(s);
                // Logged at Error level, matching the same line in Serialize.
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count);
                // Serialize writes m_appVariables with its stream, helper and database manager set
                // to null, so these are rebuilt here, the database manager from the loaded DBPath.
                this.m_appVariables.m_objStream = new StreamObject();
                // Clears any stop request that was saved along with the state.
                raiseStopEvent(false);
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                this.m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.LITE);
                return true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                if (m_appVariables == null)
                    m_appVariables = objPrevAppVariables;
                return false;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        /// <summary>
        /// Raises eGetFolder for each top-level folder of the requested mailbox, matched with
        /// MailboxID.Equals. Each folder is followed by the month folders stored under its ID in
        /// m_objInnerFolderlist. The returned count is never incremented, so the result is 0 and
        /// callers receive the folders only through the event. Errors, such as a null folder map,
        /// are logged.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            UInt32 m_uiFolderCount = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, List<Folder>> item in m_objMailBoxFolderList)
                {
                    MailboxID mailBoxID = item.Key;
                    if (mailBoxID.Equals(p_objMailBoxId))
                    {
                        foreach (Folder folder in item.Value)
                        {
                            if (eGetFolder != null)
                            {
                                eGetFolder(folder);
                            }
                            foreach (KeyValuePair<string, List<Folder>> innerFolderItem in m_objInnerFolderlist)
                            {
                                string strID = innerFolderItem.Key;
                                if (strID.Equals(folder.m_objFolderID.m_strFolderID))
                                {
                                    foreach (Folder innerFolder in innerFolderItem.Value)
                                    {
                                        if (eGetFolder != null)
                                        {
                                            eGetFolder(innerFolder);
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
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return m_uiFolderCount;


        }
        /// <summary>
        /// Raises eGetMailbox for each stored mailbox and returns how many were raised; with no
        /// handler attached nothing is counted and 0 is returned.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            UInt32 m_uiMailCount = 0;
            try
            {
                foreach (KeyValuePair<MailboxID, Mailbox> item in m_objMailBoxObjList)
                {
                    Mailbox mailBox = item.Value;


                    if (eGetMailbox != null)
                    {
                        eGetMailbox(mailBox);
                        m_uiMailCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return m_uiMailCount;


        }

        /// <summary>
        /// Finds the owning mail's row by the attachment's generic ID, then scans that record's
        /// AttachmentRecordParams for the matching attachment ID and lets
        /// EdbAttachment.GetLogAttachment read it from the log. If several entries match, the last
        /// one read wins. A null ID or no match returns null; any exception is swallowed and the
        /// value reached so far is returned.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            Attachment objAttachment = null;
            try
            {
                if (p_objAttachmentID != null)
                {
                    DataRow[] dataRows = m_objDataTable.Select("RecordID ='" + EscapeFilterValue(p_objAttachmentID.m_objItemID.m_strGenericID) + "'");
                    foreach (DataRow dRow in dataRows)
                    {
                        LogRecordParams recordParams = (dRow["RecordParam"] as LogRecordParams);
                        foreach (var item in recordParams.AttachmentRecordParams)
                        {
                            if (item.AttachmentID.Equals(p_objAttachmentID.m_strAttachmentID))
                            {
                                EdbAttachment.GetLogAttachment(
                                 p_objAttachmentID.m_strAttachmentID, false, item.AttachmentTableName, out objAttachment, m_appVariables, item);
                                if (objAttachment != null && objAttachment.Attachment_ID == null)
                                    objAttachment.Attachment_ID = new AttachmentID(p_objAttachmentID);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return objAttachment;
        }

        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            throw new NotImplementedException();
        }
        /// <summary>
        /// This overload does no work and always returns 0.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            try
            {

            }
            catch (Exception)
            {
            }

            return 0;
        }

        public Mail GetMail(MailID p_objMailId)
        {
            throw new NotImplementedException();
        }

        public uint GetMailList(MailID[] p_objMailId)
        {
            throw new NotImplementedException();
        }

        public Guid GetReaderGuid()
        {
            return this.m_ReaderGuid;
        }

        /// <summary>
        /// The same "2010" tag that Serialize writes first into the state file.
        /// </summary>
        public string GetReaderSubType()
        {
            return "2010";
        }

        /// <summary>
        /// Clears the stop flag so a stopped reader can scan or read again; DeSerialize does the
        /// same after loading.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Sets the stop flag that the scan and read loops check; if m_appVariables is null, the
        /// resulting exception is logged instead of thrown.
        /// </summary>
        public void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                this.m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Finds the log files, loads the catalog and raises a new "YearWise(n)" mailbox with its
        /// "All" folder. Then, for each body table, it reads the matching MsgHeader view table and
        /// searches every log file for the body table's record marker. Returns false when no log
        /// files are found, when a body table can't be resolved or on any error, including a null
        /// table-name list. A stop request cuts the file loops short, but the result stays true.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {

            bool boolResult = true;

            int table_Id = 0, table_RootPg_No = 0;

            byte[] p_RecordMarker = null;
            string[] allLogFiles = null;
            EdbTable objTable = null;
            try
            {
                allLogFiles = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                if (allLogFiles.Length != 0)
                {
                    // Must run before the name lookups below, which read the table maps held in
                    // the same m_appVariables.
                    ReadMsysObjectsRecord();
                    List<string> TableNamesofBody = GetNamesOfBodyTables(m_appVariables);
                    // iToalperce works out to the body-table count: with 4 tables iperce is 25 and
                    // iToalperce is 100 / 25 = 4, which ProcessLogFile adds to m_iPerc after each
                    // log file of a body table.
                    double iperce = (double)(100d / TableNamesofBody.Count);
                    double iToalperce = (double)(100d / iperce);
                    // Called once per Scan, so the mailbox and its "All" folder exist before
                    // ProcessMail files any mail under them.
                    RaiseMailBoxEvent();
                    for (int i = 0; i < TableNamesofBody.Count; i++)
                    {
                        // Drops the first five characters, the "Body-" prefix in names that start
                        // with it: a table named Body-1A-2B gives 1A-2B and the view table name
                        // MsgHeader-1A-2B.
                        string MailBoxNumber = TableNamesofBody[i].Substring(5);
                        string ViewTABleName = "MsgHeader-" + MailBoxNumber;
                        // The view-table records of a mailbox are read before its body-table
                        // records.
                        ReadViewTableRecords(ViewTABleName);

                        objTable = GetTableObject(m_appVariables, TableNamesofBody[i]);
                        if (objTable != null)
                        {
                            table_Id = objTable.m_i32TableId;
                            table_RootPg_No = objTable.m_i32RootPgNo;
                        }
                        else
                        {
                            // A body table missing from the maps ends the whole scan with false;
                            // rows from tables already processed remain.
                            boolResult = false;
                            return boolResult;
                        }

                        p_RecordMarker = EdbLogCommon.CreateRecordMarker(table_Id, table_RootPg_No);

                        // Visits indexes 1 to Length-1 first and index 0 last: with three log
                        // files the order is 1, 2, 0, and with one file only index 0 is read.
                        // After the final file, a 100 percent progress event is raised for this
                        // table.
                        for (int iLogFile = 1; iLogFile <= allLogFiles.Length; iLogFile++)
                        {
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            else
                            {
                                if (iLogFile == allLogFiles.Length)
                                {
                                    ProcessLogFile(allLogFiles[0], p_RecordMarker, objTable, iToalperce);
                                    if (eGetPercentage != null)
                                        eGetPercentage(100);
                                }
                                else
                                    ProcessLogFile(allLogFiles[iLogFile], p_RecordMarker, objTable, iToalperce);
                            }
                        }

                    }

                }
                else
                {
                    boolResult = false;
                }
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
        /// Runs the same log-file walk as Scan for a view table, but passes 0 as the progress step,
        /// so no progress is reported. If the table isn't in the maps, the marker is built from
        /// table ID 0 and root page 0 and the walk still runs with a null table. Errors are logged.
        /// </summary>
        private void ReadViewTableRecords(string ViewTableName)
        {
            EdbTable objViewTable = null;
            int table_Id = 0, table_RootPg_No = 0;
            byte[] p_RecordMarker = null;
            string[] allLogFiles = null;
            try
            {
                allLogFiles = EdbLogCommon.getAllLogFiles(m_strEdbPath);
                objViewTable = GetTableObject(m_appVariables, ViewTableName);
                if (objViewTable != null)
                {
                    table_Id = objViewTable.m_i32TableId;
                    table_RootPg_No = objViewTable.m_i32RootPgNo;
                }
                else
                {
                }
                p_RecordMarker = EdbLogCommon.CreateRecordMarker(table_Id, table_RootPg_No);
                for (int iLogFile = 1; iLogFile <= allLogFiles.Length; iLogFile++)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    else
                    {
                        if (iLogFile == allLogFiles.Length)
                        {
                            ProcessLogFile(allLogFiles[0], p_RecordMarker, objViewTable, 0);
                        }
                        else
                            ProcessLogFile(allLogFiles[iLogFile], p_RecordMarker, objViewTable, 0);

                    }
                }

            }
            catch (Exception exx)
            {
                ObjectHolder.m_objLogFile.Error(exx.Message);
                ObjectHolder.m_objLogFile.Error(exx.StackTrace);
            }
        }

        /// <summary>
        /// Collects catalog table names that contain "body-", compared after lower-casing, so
        /// "Body-" matches too. Returns null when either table map is missing or empty, and an
        /// empty list when no name matches.
        /// </summary>
        private List<string> GetNamesOfBodyTables(ApplicationVariables p_objApplicationVariables)
        {
            List<string> objMailTables = null;
            try
            {
                if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0 &&
                    p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                {
                    objMailTables = new List<string>();
                    foreach (DictionaryEntry item in p_objApplicationVariables.m_hshTabNameMap)
                    {
                        string strTableName = item.Key as string;
                        if (strTableName.ToLower().Contains("body-"))
                        {
                            objMailTables.Add(strTableName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return objMailTables;
        }

        /// <summary>
        /// Creates the synthetic mailbox "YearWise(n)" with a random ID, plus one folder that uses
        /// "All" as name, path and unique folder ID. It registers both in the lookup dictionaries
        /// and raises eGetMailbox and eGetFolder. The "All" unique ID is what GetFolderItems checks
        /// to return every row.
        /// </summary>
        private void RaiseMailBoxEvent()
        {
            Mailbox newMbox = new Mailbox();
            newMbox.m_objMailboxID = new MailboxID(this.m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            newMbox.m_strMailboxName = "YearWise(" + MailBoxindex++ + ")";
            eGetMailbox?.Invoke(newMbox);
            // Dictionary.Add throws on a repeated key; the static counter gives a new name on each
            // call.
            m_objMailBoxIDList.Add(newMbox.m_strMailboxName, newMbox.m_objMailboxID);
            m_objMailBoxObjList.Add(newMbox.m_objMailboxID, newMbox);


            Folder folder = new Folder();
            folder.m_objFolderID = new FolderID();
            folder.m_objFolderID.m_objMailboxId = newMbox.m_objMailboxID;
            folder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
            folder.m_objFolderID.m_strUniqueFolderID = "All";
            folder.m_strFolderName = "All";
            folder.m_folderPath = "All";
            folder.m_FolderType = FolderType.MAIL_FOLDER;
            folder.m_strMailboxName = newMbox.m_strMailboxName;


            // Add throws if the mailbox ID is already a key, which the fresh GUID avoids.
            this.m_objMailBoxFolderList.Add(newMbox.m_objMailboxID, new List<Folder> { folder });
            m_objFolderObjList.Add(folder.m_objFolderID.m_strFolderID, folder);


            eGetFolder?.Invoke(folder);
        }
        /// <summary>
        /// Reads a DataTable saved as XML by SerializeDataSet into m_objDataTable; a failure is
        /// logged and leaves the current table in place, because the assignment happens only after
        /// deserializing succeeds.
        /// </summary>
        private void DeSerializeDataSet(string filename)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer xmlserial = new System.Xml.Serialization.XmlSerializer(typeof(DataTable));
                TextReader textreader = new StreamReader(filename);
                this.m_objDataTable = (DataTable)xmlserial.Deserialize(textreader);
                textreader.Close();
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes m_objDataTable as XML with XmlSerializer; failures are logged, not thrown.
        /// </summary>
        private void SerializeDataSet(string filename)
        {
            try
            {
                System.Xml.Serialization.XmlSerializer xmlserial = new System.Xml.Serialization.XmlSerializer(typeof(DataTable));
                TextWriter textwriter = new StreamWriter(filename);
                xmlserial.Serialize(textwriter, this.m_objDataTable);
                textwriter.Close();
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Writes the format tag, reader GUID, mailbox and folder dictionaries, the record table
        /// and finally m_appVariables, in the order DeSerialize reads them. The runtime members of
        /// m_appVariables are set to null before it is written and rebuilt afterwards so this
        /// reader stays usable. Returns false for an empty path, when writing m_appVariables fails,
        /// or on any earlier error; when only m_appVariables fails, the earlier objects are already
        /// in the file.
        /// </summary>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            Stream stream = null;
            try
            {

                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter f = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                if (String.IsNullOrEmpty(p_strSerialiseFilePath))
                    return false;
                // FileMode.Create overwrites an existing file.
                stream = File.Open(p_strSerialiseFilePath, FileMode.Create);
                f.Serialize(stream, "2010");
                f.Serialize(stream, this.m_ReaderGuid);
                f.Serialize(stream, this.m_objMailBoxFolderList);
                f.Serialize(stream, this.m_objMailBoxObjList);
                f.Serialize(stream, this.m_objDataTable);
                f.Serialize(stream, this.m_objFolderObjList);
                f.Serialize(stream, this.m_objInnerFolderlist);
                this.m_appVariables.m_objStream = null;
                this.m_appVariables.m_objE01Stream = null;
                this.m_appVariables.m_objVMDKStream = null;
                this.m_appVariables.m_objHelper = null;
                this.m_appVariables.dbManager = null;
                // Tracks only the m_appVariables write; a failure there still rebuilds the runtime
                // members below before false is returned.
                bool bSerialized = true;
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + m_appVariables.hshMailbox.Count);
                    f.Serialize(stream, this.m_appVariables);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    bSerialized = false;
                }
                this.m_appVariables.m_objStream = new StreamObject();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                this.m_appVariables.m_objDB = new DbObjects();
                this.m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.LITE);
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
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// Only sets the flag; running loops stop at their next check, and a Boyer-Moore search
        /// already running keeps the value it was given.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }
        #endregion


        #region Events
        public event FolderItemsCompletion eFolderItemsCompletion;

        public event AttachmentFound eGetAttachment;

        /// <summary>
        /// Declared with new, hiding the base-class event of the same name; the code in this class
        /// raises this declaration.
        /// </summary>
        public new event FolderFound eGetFolder;

        public event MailFound eGetMail;

        /// <summary>
        /// Also hides a same-named base-class event; RaiseMailBoxEvent and GetAllMailBoxes raise
        /// this one.
        /// </summary>
        public new event MailboxFound eGetMailbox;

        /// <summary>
        /// Hides a same-named base-class event; ProcessLogFile and Scan raise this one with
        /// whole-number percentages.
        /// </summary>
        public new event UpdatePercentage eGetPercentage;

        #endregion

        #region Public_Properties
        /// <summary>
        /// Wraps m_GUID; the constructors set a fresh GUID and DeSerialize restores the saved one.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }


        /// <summary>
        /// Wraps m_strDestPath, the folder under which new .eml paths are built.
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strDestPath; }
            set { m_strDestPath = value; }
        }

        /// <summary>
        /// Wraps m_strSrcFile, the source path the constructors copy in.
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Builds a reader for a source path and destination folder. The key must equal the fixed
        /// GUID-format string: null or empty throws ArgumentNullException, and any other value
        /// throws a plain Exception. The page body size is the page size minus the 80-byte header,
        /// so 32768 gives 32688. DBPath comes from the DBPath app setting when it is present, and
        /// it is set before the helper and the two DBHash stores are created from m_appVariables.
        /// </summary>
        public EdbLog2010(string p_strEdbPath,
                        string p_strDestFolderPath,
                        int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if ("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                m_ReaderGuid = Guid.NewGuid();
                this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2010;
                this.m_appVariables.m_ReaderGuid = m_ReaderGuid;
                this.m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
                this.m_strDestFolderPath = p_strDestFolderPath;
                m_strEdbPath = p_strEdbPath;
                m_strSrcFilePath = p_strEdbPath;
                this.m_appVariables.m_strEdbPath = p_strEdbPath;
                MakeDataTable();
                this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
                this.m_appVariables.m_intPageSize = p_edbPageSize;
                this.m_appVariables.m_intHeaderSize = 80;
                this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
                log4net.Config.XmlConfigurator.Configure();// it will configure the setting apllication config
                if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                    this.m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
                m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
            }
            else
                throw new Exception();


        }

        /// <summary>
        /// Same setup from a CreateParam. It also copies file-system details through
        /// AssignFileSysParams when a file object is supplied and stores the first extra file path
        /// as the STM path. Here the two DBHash stores are created before DBPath is read from the
        /// app settings.
        /// </summary>
        public EdbLog2010(CreateParam p_objCreateParams,
                           int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if ("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                if (p_objCreateParams.m_objFileObject != null)
                {
                    AssignFileSysParams(p_objCreateParams);
                }
                m_ReaderGuid = Guid.NewGuid();
                this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2010;
                this.m_appVariables.m_ReaderGuid = m_ReaderGuid;
                this.m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
                this.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
                this.m_strEdbPath = p_objCreateParams.m_strSourcePath;
                this.m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
                m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
                m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
                this.m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
                MakeDataTable();
                if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
                    this.m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;
                this.m_appVariables.m_intPageSize = p_edbPageSize;
                this.m_appVariables.m_intHeaderSize = 80;
                this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
                this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
                log4net.Config.XmlConfigurator.Configure();// it will configure the setting apllication config
                if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                    this.m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
            }
            else
                throw new Exception();
        }


        /// <summary>
        /// Rebuilds a reader from a saved state file. Page sizes and an empty record table are set
        /// up first, and then DeSerialize may replace the table, dictionaries, GUID and
        /// m_appVariables; the code after it runs whether or not DeSerialize succeeded. On success,
        /// the page settings above belong to the replaced object, so the saved values apply.
        /// Destination and source paths from the parameters override the saved ones only when
        /// given, and the destination must also exist.
        /// </summary>
        public EdbLog2010(DeSerialiseParams p_objDeSerialiseParams,
                            int p_edbPageSize,
                             string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            else if ("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
            {
                this.m_appVariables.m_formatVersion = (int)FormatVersion.EXCHANGE2010;
                this.m_appVariables.m_intPageSize = p_edbPageSize;
                this.m_appVariables.m_intHeaderSize = 80;
                this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
                log4net.Config.XmlConfigurator.Configure();// it will configure the setting apllication config
                MakeDataTable();
                this.m_objMailBoxFolderList = new Dictionary<MailboxID, List<Folder>>();
                DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
                if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                    this.m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
                else
                    this.m_appVariables.m_strDestFolderPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)
                        + "\\BRASATRO";
                this.m_strDestFolderPath = this.m_appVariables.m_strDestFolderPath;

                if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                    this.m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
                m_strSrcFilePath = m_appVariables.m_strEdbPath;
                if (System.Configuration.ConfigurationManager.AppSettings["DBPath"] != null)
                    this.m_appVariables.DBPath = System.Configuration.ConfigurationManager.AppSettings["DBPath"].ToString();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
                m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
            }
            else
                throw new Exception();
        }


        /// <summary>
        /// Defines the record table: six string columns, then RecordParam typed as LogRecordParams.
        /// ProcessMail fills the columns by position, so changing the order changes which value
        /// lands in which column.
        /// </summary>
        private void MakeDataTable()
        {
            try
            {
                this.m_objDataTable = new DataTable();
                this.m_objDataTable.TableName = "RecordData";
                this.m_objDataTable.Columns.Add("RecordID");
                this.m_objDataTable.Columns.Add("MailID");
                this.m_objDataTable.Columns.Add("FolderID");
                this.m_objDataTable.Columns.Add("ParentFolderID");
                this.m_objDataTable.Columns.Add("TableName");
                this.m_objDataTable.Columns.Add("MailboxID");
                this.m_objDataTable.Columns.Add("RecordParam", typeof(LogRecordParams));
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

        }

        /// <summary>
        /// Completes a decoded Mail the same way GetMail does, using the requested folder for the
        /// MailID and folder path, then hands it to ApplyFilters, which raises eGetMail if it
        /// passes. Non-Mail items and items seen after a stop request are not raised. Errors are
        /// logged and the item is dropped.
        /// </summary>
        private void RaiseItemEvent(GenericMessageItem f_objItem, FolderID p_objFolderID, string p_strMailID, GetParams p_objGetParams)
        {
            try
            {
                Mail objTempMail = null;
                switch (f_objItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":

                        objTempMail = f_objItem as Mail;
                        if (objTempMail != null)
                        {
                            if (objTempMail.m_objMail_ID == null)
                                objTempMail.m_objMail_ID = new MailID(m_ReaderGuid.ToString(), p_objFolderID.m_objMailboxId.m_strMailboxID, p_objFolderID.m_strFolderID
                                                                           , p_strMailID);

                            if (string.IsNullOrEmpty(objTempMail.m_strEMLFilePath))
                            {
                                Folder objFolder = null;
                                if (m_objFolderObjList.ContainsKey(p_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderObjList[p_objFolderID.m_strFolderID];
                                }
                                objTempMail.m_strEMLFilePath = m_strDestFolderPath + "\\" + Guid.NewGuid().ToString() + ".eml";
                                objTempMail.m_strFolderPath = objFolder.m_strMailboxName + "\\" + objFolder.m_folderPath;
                            }
                        }
                        if (objTempMail.Attachments != null && objTempMail.Attachments.Count > 0)
                        {
                            foreach (TORTEZA.DalvoNix.Attachment objAtt in objTempMail.Attachments)
                            {
                                objAtt.Attachment_ID.m_objItemID.m_objFolderID = objTempMail.m_objMail_ID.m_objFolderID;
                                objAtt.Attachment_ID.m_objItemID.m_strGenericID = objTempMail.m_objMailID.m_strMailID;
                            }

                        }
                        if (objTempMail != null && (objTempMail.InternetCodepage >= 65535 || objTempMail.InternetCodepage == 0))
                            objTempMail.InternetCodepage = -1;

                        CheckEncoding(objTempMail);
                        if (!this.m_appVariables.isStopEventRaised)
                        {
                            ApplyFilters(p_objGetParams, objTempMail);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets InternetCodepage to -1 when any step throws: decoding the HTML body bytes as UTF-8
        /// (for example a null body), extracting its charset, or asking the runtime for the
        /// encoding of the codepage (an unknown number such as 12345). A codepage that maps to an
        /// encoding, or one already -1, is left as it is.
        /// </summary>
        private static void CheckEncoding(Mail f_tempMail)
        {
            try
            {
                UTF8Encoding enc = new UTF8Encoding();
                string strHTML = enc.GetString(f_tempMail.ByteArrHtmlBody);
                string encoding1 = EdbLogCommon.getCharSet(strHTML);
                Encoding en = null;
                if (f_tempMail.InternetCodepage != -1)
                    en = System.Text.Encoding.GetEncoding(f_tempMail.InternetCodepage);
            }
            catch (Exception)
            {
                f_tempMail.InternetCodepage = -1;
            }
        }

        /// <summary>
        /// Raises eGetMail unless an active email filter rejects the mail. With no GetParams or
        /// ObjectFilter, or with a filter that isn't an email filter, the mail goes straight out;
        /// with an email filter, SysReader2CommanMethods.applyFilter decides through bIsEligible.
        /// Every raise also needs an attached handler and no stop request. When the filter throws,
        /// the error is logged and the mail isn't raised.
        /// </summary>
        private void ApplyFilters(GetParams p_objGetParams, Mail f_tempMail)
        {
            Boolean bIsEligible = false;
            SysReader2CommanMethods f_objSysReader2Common = null;

            try
            {
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                {
                    try
                    {
                        if (f_tempMail != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                        {
                            f_objSysReader2Common = new SysReader2CommanMethods();
                            f_objSysReader2Common.applyFilter(ref bIsEligible, p_objGetParams, f_tempMail, MailItemType.EMAIL);
                            if (bIsEligible)
                            {
                                if (eGetMail != null && !this.m_appVariables.isStopEventRaised)
                                    eGetMail(f_tempMail);
                            }
                        }
                        else
                        {
                            if (eGetMail != null && !this.m_appVariables.isStopEventRaised)
                                eGetMail(f_tempMail);
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[ApplyFilters]"); ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                    finally
                    {
                        f_objSysReader2Common = null;
                    }
                }
                else
                {
                    if (eGetMail != null && !this.m_appVariables.isStopEventRaised)
                        eGetMail(f_tempMail);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[ApplyFilters]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Copies the size and offset lists from the EDBFile into m_appVariables, copying the STM
        /// lists only when they are present. A file object of another type fails the cast, and the
        /// error is logged.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objEDBFile = null;
            try
            {
                objEDBFile = (EDBFile)p_objCreateParam.m_objFileObject;
                this.m_appVariables.m_lngFileSize = objEDBFile.ActualSize;
                this.m_appVariables.m_lngOffsets = objEDBFile.Offsets;
                this.m_appVariables.m_lngSizes = objEDBFile.Sizes;
                if (objEDBFile.STMOffsets != null)
                    this.m_appVariables.m_lngSTMOffsets = objEDBFile.STMOffsets;
                if (objEDBFile.STMSizes != null)
                    this.m_appVariables.m_lngSTMSizes = objEDBFile.STMSizes;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Resolves a table in two steps: name to table ID through m_hshTabNameMap, then ID to
        /// EdbTable through m_hshEDBTable. Returns null when either map is missing or empty. An
        /// unknown name also gives null, because the Hashtable returns null for a missing key and
        /// unboxing that null throws, which is logged.
        /// </summary>
        private EdbTable GetTableObject(ApplicationVariables p_objApplicationVariables, string p_strTableName)
        {
            int tableID = 0;
            EdbTable objEdbTable = null;
            try
            {
                if (p_objApplicationVariables != null && p_objApplicationVariables.m_hshTabNameMap != null && p_objApplicationVariables.m_hshTabNameMap.Count > 0 &&
                    p_objApplicationVariables.m_hshEDBTable != null && p_objApplicationVariables.m_hshEDBTable.Count > 0)
                {
                    tableID = (int)p_objApplicationVariables.m_hshTabNameMap[p_strTableName];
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
        /// Files a mail decoded during the scan and records it. The mailbox is the one from the
        /// last iteration over m_objMailBoxIDList. Under it, a year folder named after SentOn.Year
        /// and a month folder named with the current culture's month name are found or created, and
        /// each new folder is registered and announced through eGetFolder. The mail gets a new GUID
        /// as ID if it has none, its attachments are tied to the month folder, and one row is added
        /// to m_objDataTable. A mail sent on 10 March 2015 under an English culture lands in
        /// 2015\March.
        /// </summary>
        private void ProcessMail(Mail p_objMail, LogRecordParams p_objLogRecordParams)
        {
            Folder desiredFolder = null;
            Folder innerFolderDesired = null;
            MailboxID desiredMailBoxId = null;
            Mailbox DesiredMailbox = null;
            try
            {
                List<Folder> getFolders;


                // Keeps the pair from the final iteration; with a single mailbox that is the one
                // RaiseMailBoxEvent added.
                foreach (var item in m_objMailBoxIDList.Keys)
                {
                    desiredMailBoxId = m_objMailBoxIDList[item];
                    DesiredMailbox = m_objMailBoxObjList[desiredMailBoxId];
                }
                getFolders = m_objMailBoxFolderList[desiredMailBoxId];
                DateTime sendDate = p_objMail.SentOn;
                foreach (Folder folder in getFolders)
                {
                    // The "All" folder's name never equals a year, so only year folders created
                    // below are found here.
                    if (folder.m_strFolderName.Equals(p_objMail.SentOn.Year.ToString()))
                    {
                        desiredFolder = folder;
                        List<Folder> InnerFolders = null;
                        if (m_objInnerFolderlist.ContainsKey(desiredFolder.m_objFolderID.m_strFolderID))
                        {
                            InnerFolders = m_objInnerFolderlist[desiredFolder.m_objFolderID.m_strFolderID];
                        }
                        // Month names come from the current culture, so under another culture the
                        // same mail gets a differently named month folder.
                        innerFolderDesired = InnerFolders.Find(x => x.m_strFolderName.Equals(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));

                        if (innerFolderDesired == null)
                        {
                            innerFolderDesired = new Folder();
                            innerFolderDesired.m_objFolderID = new FolderID();
                            innerFolderDesired.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                            innerFolderDesired.m_objFolderID.m_objMailboxId = desiredMailBoxId;
                            innerFolderDesired.m_parentFolderID = folder.m_objFolderID.m_strFolderID;
                            innerFolderDesired.m_strFolderName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            innerFolderDesired.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                            innerFolderDesired.m_strMailboxName = DesiredMailbox.m_strMailboxName;
                            innerFolderDesired.m_FolderType = FolderType.MAIL_FOLDER;
                            m_objFolderObjList.Add(innerFolderDesired.m_objFolderID.m_strFolderID, innerFolderDesired);
                            InnerFolders.Add(innerFolderDesired);

                            m_objInnerFolderlist[desiredFolder.m_objFolderID.m_strFolderID] = InnerFolders;

                            eGetFolder?.Invoke(innerFolderDesired);

                        }

                        break;
                    }
                }
                // First mail of a new year: the year folder and its empty month list are created
                // and registered before the month folder is looked up.
                if (desiredFolder == null)
                {
                    desiredFolder = new Folder();
                    desiredFolder.m_objFolderID = new FolderID();
                    desiredFolder.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                    desiredFolder.m_objFolderID.m_objMailboxId = desiredMailBoxId;
                    desiredFolder.m_strFolderName = p_objMail.SentOn.Year.ToString();
                    desiredFolder.m_folderPath = p_objMail.SentOn.Year.ToString();
                    desiredFolder.m_strMailboxName = DesiredMailbox.m_strMailboxName;
                    desiredFolder.m_FolderType = FolderType.MAIL_FOLDER;


                    if (!getFolders.Contains(desiredFolder))
                        getFolders.Add(desiredFolder);
                    m_objFolderObjList.Add(desiredFolder.m_objFolderID.m_strFolderID, desiredFolder);
                    if (m_objInnerFolderlist.ContainsKey(desiredFolder.m_objFolderID.m_strFolderID) == false)
                        m_objInnerFolderlist.Add(desiredFolder.m_objFolderID.m_strFolderID, new List<Folder>());


                    eGetFolder?.Invoke(desiredFolder);

                    List<Folder> InnerFolders = null;
                    if (m_objInnerFolderlist.ContainsKey(desiredFolder.m_objFolderID.m_strFolderID))
                    {
                        InnerFolders = m_objInnerFolderlist[desiredFolder.m_objFolderID.m_strFolderID];
                    }
                    innerFolderDesired = InnerFolders.Find(x => x.m_strFolderName.Equals(System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month)));

                    if (innerFolderDesired == null)
                    {
                        innerFolderDesired = new Folder();
                        innerFolderDesired.m_objFolderID = new FolderID();
                        innerFolderDesired.m_objFolderID.m_strFolderID = Guid.NewGuid().ToString();
                        innerFolderDesired.m_objFolderID.m_objMailboxId = desiredMailBoxId;
                        innerFolderDesired.m_parentFolderID = desiredFolder.m_objFolderID.m_strFolderID;
                        innerFolderDesired.m_strFolderName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        innerFolderDesired.m_folderPath = p_objMail.SentOn.Year.ToString() + "\\" + System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(p_objMail.SentOn.Month);
                        innerFolderDesired.m_strMailboxName = DesiredMailbox.m_strMailboxName;
                        innerFolderDesired.m_FolderType = FolderType.MAIL_FOLDER;
                        m_objFolderObjList.Add(innerFolderDesired.m_objFolderID.m_strFolderID, innerFolderDesired);
                        InnerFolders.Add(innerFolderDesired);

                        m_objInnerFolderlist[desiredFolder.m_objFolderID.m_strFolderID] = InnerFolders;

                        eGetFolder?.Invoke(innerFolderDesired);

                    }
                    m_objMailBoxFolderList[desiredMailBoxId] = getFolders;
                }
                // The generated mail ID becomes the row's RecordID, the key that GetMail and
                // GetAttachment select on.
                if (p_objMail.m_objMailID == null)
                    p_objMail.m_objMailID = new MailID(m_ReaderGuid.ToString(), desiredMailBoxId.m_strMailboxID, innerFolderDesired.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());

                if (p_objMail.AttachmentCount > 0)
                {
                    foreach (TORTEZA.DalvoNix.Attachment objAtt in p_objMail.Attachments)
                    {
                        objAtt.Attachment_ID.m_objItemID.m_objFolderID = innerFolderDesired.m_objFolderID;
                        objAtt.Attachment_ID.m_objItemID.m_strGenericID = p_objMail.m_objMailID.m_strMailID;
                    }
                }
                // Values follow the column order of MakeDataTable: the mail ID as RecordID,
                // ExtraMailProperties in the MailID column, the month folder ID, its parent year
                // folder ID, the table name, the mailbox ID built by createMailBoxID, and the
                // record's LogRecordParams.
                m_objDataTable.Rows.Add(new Object[] {p_objMail.m_objMailID.m_strMailID,
                    ((GenericMessageItem)p_objMail).ExtraMailProperties,
                innerFolderDesired.m_objFolderID.m_strFolderID,innerFolderDesired.m_parentFolderID,p_objLogRecordParams.MSGTableName,p_objLogRecordParams.MailBoxID,p_objLogRecordParams});
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

        }

        /// <summary>
        /// Finds all marker offsets in one log file and decodes the records behind them. It then
        /// adds p_iPerce to m_iPerc and reports the total truncated to int, so 7.5 is reported as
        /// 7. A step of 0, as used for view tables, reports nothing. Errors are logged at Info
        /// level.
        /// </summary>
        private void ProcessLogFile(string p_strEdbLogFilePath, byte[] p_RecordMarker, EdbTable p_objTable, Double p_iPerce)
        {
            List<int> objRecordMarkerList = null;
            Double iFileProgres = 0;

            try
            {
                GetRecordMarkerOffsetList(p_strEdbLogFilePath, p_RecordMarker, ref objRecordMarkerList);
                if (objRecordMarkerList != null)
                    ValidateNReadRecordMarkers(p_strEdbLogFilePath, ref objRecordMarkerList, p_objTable, p_RecordMarker);
                if (p_iPerce > 0)
                {
                    m_iPerc += p_iPerce;
                    eGetPercentage?.Invoke((int)m_iPerc);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads the whole log file into memory and runs BoyerMoore.LocatePos over it. The stop
        /// flag is passed by value, so a stop requested during this search is only seen afterwards.
        /// If reading fails, p_Positions keeps its previous value and the error is logged.
        /// </summary>
        private void GetRecordMarkerOffsetList(string p_strFileName, byte[] p_SearchPattern, ref List<int> p_Positions)
        {
            byte[] fileContent = null;
            try
            {
                fileContent = File.ReadAllBytes(p_strFileName);
                if (fileContent != null)
                    p_Positions = BoyerMoore.LocatePos(fileContent, p_SearchPattern, m_appVariables.isStopEventRaised);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Walks the bytes for offsets where the pattern's first byte occurs with at least a
        /// pattern's length left, copies that window and compares it with match.Equals. After an
        /// accepted offset, the index jumps past the window so hits don't overlap. An empty pattern
        /// throws IndexOutOfRangeException.
        /// </summary>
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
                    if (match.Equals(pattern))
                    {
                        positions.Add(i);
                        i += patternLength - 1;
                    }
                }
            }
            return positions;
        }

        /// <summary>
        /// Checks the bytes around each marker offset M and decodes those that look like a record.
        /// It reads 4 bytes at M-32 and 8 bytes at M-28, then three 2-byte values at M+8, M+10 and
        /// M+12: pageNo, flags and recSize. pageNo and flags are summed as the length of a prefix
        /// at M+14, and the record starts right after it. Example: M = 1000, pageNo 3 and flags 2
        /// give a 5-byte prefix at 1014 and a record start of 1019. Each offset runs in its own
        /// try, so one bad hit doesn't stop the rest.
        /// </summary>
        private void ValidateNReadRecordMarkers(string p_strFileName, ref List<int> p_Positions, EdbTable p_objTable, byte[] p_objMSGRecordMarker)
        {
            int positionToAdd = 0;
            byte[] pageNo = null;
            byte[] flags = null;
            byte[] len1 = null;
            byte[] len2 = null;
            byte[] recSizeByte = null;
            byte[] TaggedDataStart = null;
            byte[] TaggedDataEnd = null;
            short recSize = 0;
            int len1Int = 0;
            int len2Int = 0;
            int RecordStartPosition = 0;
            // 0x7F is the threshold tested against the first prefix byte and the two record bytes
            // below.
            byte cond = 0x7F;

            GenericMessageItem objMessage = null;
            byte[] EdbPgNumberBytes = null;
            byte[] ScatteredDataBytes = null;
            int p_position = 0;

            try
            {


                for (int i = 0; i < p_Positions.Count; i++)
                {
                    try
                    {
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        else
                        {
                            p_position = positionToAdd = p_Positions[i];
                            p_position = p_position - 32;
                            EdbPgNumberBytes = EdbLogCommon.readData(p_strFileName, p_position, 4);
                            p_position += 4;
                            ScatteredDataBytes = EdbLogCommon.readData(p_strFileName, p_position, 8);
                            positionToAdd = positionToAdd + 8;

                            pageNo = EdbLogCommon.readData(p_strFileName, positionToAdd, 2);
                            positionToAdd = positionToAdd + 2;
                            flags = EdbLogCommon.readData(p_strFileName, positionToAdd, 2);
                            positionToAdd = positionToAdd + 2;
                            recSizeByte = EdbLogCommon.readData(p_strFileName, positionToAdd, 2);
                            positionToAdd = positionToAdd + 2;
                            recSize = EdbLogCommon.ConvertHexToDecimalVal(recSizeByte);

                            // Only positive sizes go on.
                            if (recSize > 0 && recSize < 5 * 1024 * 1024)
                            {
                                len1Int = EdbLogCommon.ConvertHexToDecimalVal(pageNo);
                                len2Int = EdbLogCommon.ConvertHexToDecimalVal(flags);
                                TaggedDataStart = EdbLogCommon.readData(p_strFileName, positionToAdd, len1Int + len2Int);
                                positionToAdd += len1Int + len2Int;
                                // The prefix must start with 0x7F, unless readData returned null.
                                if (TaggedDataStart == null || TaggedDataStart[0].Equals(cond))
                                {
                                    RecordStartPosition = positionToAdd;

                                    len1 = EdbLogCommon.readData(p_strFileName, positionToAdd, 1);
                                    positionToAdd++;
                                    // The first record byte must be below 0x7F and the second at
                                    // least 0x7F; any other combination skips this offset.
                                    if (len1[0] < cond)
                                    {
                                        len2 = EdbLogCommon.readData(p_strFileName, positionToAdd, 1);
                                        positionToAdd++;
                                        if (len2[0] >= cond)
                                        {
                                            // Reads recSize bytes from the record start, which
                                            // include the two bytes just tested.
                                            TaggedDataEnd = EdbLogCommon.readData(p_strFileName, RecordStartPosition, recSize);
                                            MemoryStream binaryStream = new MemoryStream(TaggedDataEnd);
                                            BinaryReader recordReader = new BinaryReader(binaryStream);
                                            // LogRecordParams keeps what is needed to re-read this
                                            // record later: file, start, size, the bytes found
                                            // before the marker, the marker itself and the table
                                            // name.
                                            LogRecordParams objParam = new LogRecordParams();
                                            objParam.FilePath = p_strFileName;
                                            objParam.RecordStartPosition = RecordStartPosition;
                                            objParam.RecordSize = recSize;
                                            objParam.EdbPageNo = EdbPgNumberBytes;
                                            objParam.ScatteredDataKey = ScatteredDataBytes;
                                            objParam.MSGRecordMarker = p_objMSGRecordMarker;
                                            // The scattered-data search begins right after the
                                            // record, for example 1019 + 200 = 1219 for a 200-byte
                                            // record.
                                            objParam.ScatteredDataSearchStartPostion = RecordStartPosition + recSize;
                                            objParam.MSGTableName = p_objTable.m_strTableName;
                                            // The mailbox ID is derived from the part of the table
                                            // name after its first '-', for example 1A-2B for
                                            // Body-1A-2B.
                                            objParam.MailBoxID = createMailBoxID(p_objTable.m_strTableName.Substring(p_objTable.m_strTableName.IndexOf("-") + 1));


                                            // true here, against false when
                                            // GetItemFromRecordParams re-reads the record;
                                            // m_objDataTable is handed to the table's decoder as
                                            // well.
                                            objMessage = p_objTable.GetLogRecord(recordReader, objParam, m_objDataTable, true);
                                            if (objMessage != null)
                                            {
                                                ProcessItemEvent(objMessage, objParam);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the two strings joined in reverse order: SwapString("12", "34") gives "3412".
        /// </summary>
        public string SwapString(string ID1, string ID2)
        {
            try
            {
                string TempID = ID1;
                ID1 = ID2;
                ID2 = TempID;
            }
            catch (Exception)
            {

            }
            return ID1 + ID2;
        }
        /// <summary>
        /// Builds an ID string from a "part-part" suffix. The first part is left-padded with 0 to
        /// an even length and its halves are swapped, then "0000" and the second part are appended;
        /// parts after the second are ignored. Example: "1A-2B" gives "A1" + "0000" + "2B" =
        /// "A100002B", and "ABC-1" pads to "0ABC" and gives "BC0A00001". Without a '-', the index 1
        /// access throws, which is logged, and only the swapped first part is returned.
        /// </summary>
        private string createMailBoxID(string p_strTableID)
        {
            string f_strMailBoxID = String.Empty;
            try
            {

                string[] strArr = p_strTableID.Split('-');
                if (strArr[0].Length % 2 != 0)
                    strArr[0] = "0" + strArr[0];
                f_strMailBoxID = SwapString(strArr[0].Substring(0, strArr[0].Length / 2), strArr[0].Substring(strArr[0].Length / 2));

                f_strMailBoxID = f_strMailBoxID + "0000" + strArr[1];


            }

            catch (Exception exx)
            {
                ObjectHolder.m_objLogFile.Info(exx.Message);
                ObjectHolder.m_objLogFile.Info(exx.StackTrace);
            }
            return f_strMailBoxID;
        }
        /// <summary>
        /// Only Mail items, matched by upper-cased full type name, are filed through ProcessMail;
        /// other decoded item types are ignored.
        /// </summary>
        private void ProcessItemEvent(GenericMessageItem p_objItem, LogRecordParams p_objLogRecordParams)
        {
            try
            {
                switch (p_objItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        Mail p_objMail = p_objItem as Mail;
                        if (p_objMail != null)
                        {
                            ProcessMail(p_objMail, p_objLogRecordParams);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the MSysObjects catalog table from the fixed root page 24 through a temporary
        /// EdbTable that shares m_appVariables; errors are logged and Scan carries on.
        /// </summary>
        private void ReadMsysObjectsRecord()
        {
            try
            {
                EdbTable objMSystable = new EdbTable(this.m_appVariables);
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
        #endregion
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares m_appVariables, the dictionaries,
        /// the record table and mlock with this instance, so a stop request or a new row in one is
        /// seen by the other.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone() as EdbLog2010;
        }
    }
}
