/*
 * Stores recovered index data in an MS Access database through DataAccessLayer. Each folder
 * DataTable becomes its own table named Tab plus the folder id, page offsets go to per-id tables
 * of LocalKey and PageNumber, and message and attachment offsets go to two fixed tables. Inserts
 * are built as SQL text and run as transactions of about BatchSize statements, and the per-row
 * adders queue into one shared list that CommitTransaction must flush after the last add. Apart
 * from the constructors and EscapeSql, each method catches its exceptions, logs message and stack
 * trace through ObjectHolder, and returns false or null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PrinoVex.Archiving.Engine;
using PrinoVex.Recovery.Edb;
using PrinoVex.Recovery.MSg;

namespace EdbEngine
{
    /// <summary>
    /// Keeps the pending insert batch and the lists of tables already created per instance, so one
    /// write pass should go through a single manager.
    /// </summary>
    [Serializable]
    class DatabaseManager
    {
        #region ------------------- Fields declarations and Consturctors -------------------
        /// <summary>
        /// Set by either constructor; every statement and read in this class goes through it.
        /// </summary>
        DataAccessLayer DAL;
        /// <summary>
        /// Password is passed both to the DataAccessLayer constructor and to createDatabase; DbPath
        /// only records the last path given to CreateDatabase.
        /// </summary>
        string Password = "DB_PASSWORD_PLACEHOLDER", DbPath = "";
        /// <summary>
        /// Becomes true after AddPageOffsetToDataBase issues its first create table and is not
        /// reset by CommitTransaction.
        /// </summary>
        bool IsTableIdSet=false;
        bool IsTableCreated = false;
        /// <summary>
        /// Statements per transaction: the folder import and AddPageOffsetToDataBase flush when the
        /// count reaches it, AddAttachmentNdMessageOfsetToDB when the count goes past it.
        /// </summary>
        int BatchSize = 100;
        /// <summary>
        /// Pending inserts shared by AddPageOffsetToDataBase and AddAttachmentNdMessageOfsetToDB,
        /// emptied after each batch run and by CommitTransaction.
        /// </summary>
        List<string> queryLst = new List<string>(100);
        /// <summary>
        /// Table ids whose create this instance has already issued; CommitTransaction clears it, so
        /// a later add for the same id issues create table again.
        /// </summary>
        List<int> tableidCreated = new List<int>();
        /// <summary>
        /// Upper-cased offset table names already created; unlike tableidCreated it is never
        /// cleared.
        /// </summary>
        List<string> tableAttachmntNdMsg = new List<string>();

        /// <summary>
        /// Leaves connection setup to DataAccessLayer's parameterless constructor.
        /// </summary>
        internal DatabaseManager()
        {
            DAL = new DataAccessLayer();
        }
        /// <summary>
        /// Hands the connection string, the store type and the Password field to DataAccessLayer.
        /// </summary>
        internal DatabaseManager(string StrConnection, DataAccessLayer.StoreType DataBase)
        {
            DAL = new DataAccessLayer(StrConnection, Password, DataBase);
        }
        #endregion

        #region ------- Methods -------
        /// <summary>
        /// Records the path in DbPath and asks DAL for an MS Access database there, whatever store
        /// type the constructor was given; returns false when creation fails or throws.
        /// </summary>
        internal bool CreateDatabase(string pDbPath)
        {
            bool isSucceed = false;
            try
            {
                DbPath = pDbPath;
                isSucceed = DAL.createDatabase(pDbPath, Password, DataAccessLayer.StoreType.MSACCESS);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return isSucceed;
        }

        /// <summary>
        /// Creates table Tab plus strFolderID from the DataTable's columns, then inserts every row
        /// in transactions of BatchSize. If the create statement fails nothing is inserted and
        /// false is returned. A failed batch is logged and the loop goes on, so later batches still
        /// run.
        /// </summary>
        internal bool InsertToFolderTableInTransaction(DataTable f_dtabFolderRecords, string strFolderID)
        {
            bool isSucceed = false;
            bool batchFailed = false;
            List<string> query_lst = new List<string>(BatchSize);
            DTField[] m_FieldInfo = null;
            try
            {
                // The same field array drives both the create and every insert, so values line up
                // with columns by position.
                m_FieldInfo = getDTField(f_dtabFolderRecords);
                string strSQLQuery = getCreateFolderTableQuery(strFolderID, m_FieldInfo);
                if (DAL.ExecuteQuery(new StringBuilder(strSQLQuery)))
                {
                    foreach (DataRow dr in f_dtabFolderRecords.Rows)
                    {
                        try
                        {
                            strSQLQuery = getInsertQueryForFolderTable(strFolderID, m_FieldInfo, dr);
                            query_lst.Add(strSQLQuery);

                            // A failing batch throws into the inner catch, which sets batchFailed
                            // and lets the loop continue with the next row.
                            if (query_lst.Count == BatchSize)
                            {
                                isSucceed = DAL.Run_TransAction(query_lst);
                                query_lst.Clear();
                                if (!isSucceed)
                                    throw new Exception("Error while running Transaction InsertToFolderTableInTransaction");
                            }
                        }
                        catch (Exception ex)
                        {
                            batchFailed = true;
                            ObjectHolder.m_objLogFile.Error("Within loop");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    // Writes the rows left after the last full batch. For 250 rows that is two
                    // batches of 100 in the loop and 50 here. The return value is false if any
                    // batch failed.
                    if (query_lst.Count > 0)
                    {
                        isSucceed = DAL.Run_TransAction(query_lst);
                    }
                    if (batchFailed)
                        isSucceed = false;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                m_FieldInfo = null;
                if (query_lst != null)
                {
                    query_lst.Clear();
                    query_lst = null;
                }
            }
            return isSucceed;
        }

        /// <summary>
        /// Maps each column to a DTField of its name and its CLR type's short name, such as String
        /// or Int32; a null table is logged and gives null.
        /// </summary>
        private DTField[] getDTField(DataTable f_dtabFolderRecords)
        {
            DTField[] f_fieldInfo = null;
            try
            {
                f_fieldInfo = new DTField[f_dtabFolderRecords.Columns.Count];
                for (int i = 0; i < f_dtabFolderRecords.Columns.Count; i++)
                {
                    f_fieldInfo[i] = new DTField(f_dtabFolderRecords.Columns[i].ColumnName, f_dtabFolderRecords.Columns[i].DataType.Name.ToString());
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_fieldInfo;
        }

        /// <summary>
        /// Column names get spaces turned into underscores and a 1 appended; String columns become
        /// Text and every other type int. Columns Id (String) and Size (Int32) with folder 7 give
        /// create table Tab7 (Id1 Text,Size1 int).
        /// </summary>
        private string getCreateFolderTableQuery(string strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder strADO_Query = new StringBuilder();
            try
            {
                strADO_Query.Append("create table Tab" + strFolderID + " (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        strADO_Query.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 Text,");
                    }
                    else
                    {
                        strADO_Query.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 int,");
                    }
                }
                // Only a comma is replaced, so with no fields the text still ends with the open
                // parenthesis.
                strADO_Query.Replace(',', ')', strADO_Query.Length - 1, 1);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strADO_Query.ToString();
        }

        /// <summary>
        /// Values are listed by position in field order, matching the create statement. A row
        /// ("a'b", 5) gives insert into Tab7 values ('a''b',5).
        /// </summary>
        private string getInsertQueryForFolderTable(string strFolderID, DTField[] f_fieldInfo, DataRow row)
        {
            StringBuilder strADO_Query = new StringBuilder();
            try
            {
                string strTemp = string.Empty;
                strADO_Query.Append("insert into Tab" + strFolderID + " values (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        strTemp = row[f_fieldInfo[i].ColName].ToString();
                        // NUL characters are dropped and single quotes doubled; a DBNull string
                        // becomes an empty quoted string because its ToString is empty.
                        strTemp = strTemp.Replace("\0", "");
                        strTemp = strTemp.Replace("'", "''");
                        strADO_Query.Append("'" + strTemp + "',");
                    }
                    else
                    {
                        // Non-string DBNull becomes the literal NULL; any other value is written
                        // unquoted through ToString.
                        strADO_Query.Append((row[f_fieldInfo[i].ColName] == DBNull.Value ? "NULL" : row[f_fieldInfo[i].ColName]?.ToString()) + ",");
                    }
                }
                strADO_Query.Replace(',', ')', strADO_Query.Length - 1, 1);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strADO_Query.ToString();
        }

        /// <summary>
        /// Reads every row of Tab plus the id ordered by LocalKey, the text column
        /// AddPageOffsetToDataBase creates; returns null if the read throws.
        /// </summary>
        internal DataSet SearchLocalKeytoTheDataBase(int m_iTableId)
        {
            DataSet m_data = null;
            try
            {
                StringBuilder strCmdText = new StringBuilder("select * from Tab" + m_iTableId.ToString() + " ORDER BY LocalKey");
                m_data = DAL.ExecuteRead(strCmdText);
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return m_data;
        }

        /// <summary>
        /// Same read as SearchLocalKeytoTheDataBase without ordering.
        /// </summary>
        internal DataSet GetAllLeafPagesForTabIdFromDataBase(int m_iTableId)
        {
            DataSet m_data = null;
            try
            {
                StringBuilder strCmdText = new StringBuilder("select * from Tab" + m_iTableId.ToString());
                m_data = DAL.ExecuteRead(strCmdText);
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return m_data;
        }

        /// <summary>
        /// Queues an insert into Tab plus tabId, issuing create table first when this id has not
        /// been seen since the last CommitTransaction. The key is escaped and quoted; the value is
        /// written unquoted through ToString.
        /// </summary>
        internal bool AddPageOffsetToDataBase(int tabId, Object key, object value)
        {
            bool isSucceed = false;
            try
            {
                string strQuery = "create table Tab" + tabId.ToString() + " (LocalKey Text,PageNumber int);";
                StringBuilder strCmdText = new StringBuilder(strQuery);
                // The id is recorded before the create runs, so a failed create is not retried for
                // that id until CommitTransaction clears the list.
                if (!tableidCreated.Contains(tabId))
                {
                    tableidCreated.Add(tabId);
                    DAL.ExecuteQuery(strCmdText);
                    IsTableIdSet = true;
                }
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
                strQuery = "insert into Tab" + tabId.ToString() + " values('" + EscapeSql(key.ToString()) + "'," + value?.ToString() + ")";
                queryLst.Add(strQuery);
                // queryLst is shared with AddAttachmentNdMessageOfsetToDB, so one batch can mix
                // page rows with message and attachment rows. This method returns true once the
                // insert is queued, and false when it could not be, or when the batch it completed
                // failed.
                isSucceed = true;
                if (queryLst.Count == BatchSize)
                {
                    isSucceed = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();
                    if (!isSucceed)
                    {
                        throw new Exception("Error while running Transaction AddPageOffsetToDataBase");
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }

            return isSucceed;
        }

        /// <summary>
        /// Runs whatever is still queued as one last transaction and discards its boolean result.
        /// Both lists are emptied even when that throws, so call it once after the last add.
        /// </summary>
        internal void CommitTransaction()
        {
            try
            {
                if (queryLst.Count > 0)
                    DAL.Run_TransAction(queryLst);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                queryLst.Clear();
                tableidCreated.Clear();
            }
        }

        /// <summary>
        /// Reads the EDBMESSAGEOFFSET rows whose Id equals the escaped key; returns null if the
        /// read throws.
        /// </summary>
        internal DataSet GetMessageOffsetById(string key)
        {
            DataSet m_data = null;
            try
            {
                StringBuilder strCmdText = new StringBuilder("select * from EDBMESSAGEOFFSET where Id = '" + EscapeSql(key) + "'");
                m_data = DAL.ExecuteRead(strCmdText);
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return m_data;
        }

        /// <summary>
        /// Reads the ATTACHMENTOFFSET rows whose Id equals the escaped key; returns null if the
        /// read throws.
        /// </summary>
        internal DataSet GetAttachmentOffsetById(string key)
        {
            DataSet m_data = null;
            try
            {
                StringBuilder strCmdText = new StringBuilder("select * from ATTACHMENTOFFSET where Id = '" + EscapeSql(key) + "'");
                m_data = DAL.ExecuteRead(strCmdText);
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return m_data;
        }

        /// <summary>
        /// Creates the named offset table on its first use, then queues one row built from value.
        /// The result covers only this call: the create result on first use, the batch result when
        /// a batch runs, and false otherwise.
        /// </summary>
        internal bool AddAttachmentNdMessageOfsetToDB(Object key, object value, string m_TableName)
        {
            bool isSucceed = false;
            string strQuery = null;
            try
            {
                // The name is recorded before the create runs, so a failed create is not retried
                // on later calls.
                if (!tableAttachmntNdMsg.Contains(m_TableName.ToUpper()))
                {
                    tableAttachmntNdMsg.Add(m_TableName.ToUpper());
                    if (!string.IsNullOrEmpty(m_TableName))
                    {
                        switch (m_TableName.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                strQuery = "create table ATTACHMENTOFFSET (Id Text,MessageId Text,TableName Text)";
                                break;
                            case "EDBMESSAGEOFFSET":
                                strQuery = "create table EDBMESSAGEOFFSET (Id Text,MessageType Text,PageNumber int,RecOffset int,RecSize int, TableName Text, ValFlag int )";
                                break;
                        }
                    }
                    isSucceed = DAL.ExecuteQuery(new StringBuilder(strQuery));
                }
                strQuery = InsertQueryToAtchmentNdMsgTable(key, value, m_TableName);
                queryLst.Add(strQuery);
                // With BatchSize 100 this flushes at 101 queued statements.
                if (queryLst.Count > BatchSize)
                {
                    isSucceed = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();
                    if (!isSucceed)
                    {
                        throw new Exception("Error while running Transaction AddAttachmentNdMessageOfsetToDB");
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return isSucceed;
        }

        /// <summary>
        /// Chooses the insert by the runtime type name of value, not by m_TableName.
        /// AttachmentOffset writes key, message id and table name; EdbMessageOffset writes key,
        /// message type, page, record offset, size, table name and flag in the create statement's
        /// column order. A null value or any other type gives null.
        /// </summary>
        private string InsertQueryToAtchmentNdMsgTable(Object key, object value, string m_TableName)
        {
            string query = null;
            try
            {
                if (value != null)
                {
                    switch (value.GetType().Name.ToString().ToUpper())
                    {
                        case "ATTACHMENTOFFSET":
                            AttachmentOffset Offset = value as AttachmentOffset;
                            if (Offset != null)
                            {
                                query = "insert into ATTACHMENTOFFSET values('" + EscapeSql(key.ToString()) + "','" + EscapeSql(Offset.m_messageId) + "','" + EscapeSql(Offset.m_TableName) + "')";
                            }
                            break;
                        case "EDBMESSAGEOFFSET":
                            EdbMessageOffset offset = value as EdbMessageOffset;
                            if (offset != null)
                            {
                                query = "insert into EDBMESSAGEOFFSET values('" + EscapeSql(key.ToString()) + "','" + EscapeSql(offset.m_MessageType) + "'," + offset.m_PageNo.ToString() + "," + offset.m_recOffset.ToString() + "," + offset.m_recSize.ToString() + ",'" + EscapeSql(offset.m_TableName) + "'," + offset.m_valFlag.ToString() + ")";
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return query;
        }

        /// <summary>
        /// Looks up a folder table row by Id1, the name the create builder makes from a column
        /// called Id; returns null on error.
        /// </summary>
        internal DataSet getRowFromDB(string m_strFolderID, string p_strMessageIndex)
        {
            DataSet m_data = null;
            try
            {
                StringBuilder strCmdText = new StringBuilder("select * from Tab" + m_strFolderID + " where Id1 = '" + EscapeSql(p_strMessageIndex) + "'");
                m_data = DAL.ExecuteRead(strCmdText);
                strCmdText.Remove(0, strCmdText.Length);
                strCmdText = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return m_data;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal, so O'Neil becomes O''Neil;
        /// null becomes an empty string.
        /// </summary>
        private static string EscapeSql(object text)
        {
            return text == null ? string.Empty : text.ToString().Replace("'", "''");
        }

        #endregion
    }
    /// <summary>
    /// Holds a distribution-list entry's name, address type and email; the setters are internal and
    /// the constructor sets all three to empty strings, so none starts null.
    /// </summary>
    [Serializable]
    class EDBDistList
    {
        string m_strName, m_strAddressType, m_strEmail;

        public string Name
        {
            get { return m_strName; }
            internal set { m_strName = value; }
        }
        public string AddressType
        {
            get { return m_strAddressType; }
            internal set { m_strAddressType = value; }
        }
        public string Email
        {
            get { return m_strEmail; }
            internal set { m_strEmail = value; }
        }

        internal EDBDistList()
        {
            Name = "";
            AddressType = "";
            Email = "";
        }
    }
}
