/*
 * Stores recovery data in a SQLite database through DataAccessLayer, using per-folder tables named
 * "Tab" plus a folder ID, page-offset tables named "Tab" plus a table ID, and the fixed
 * ATTACHMENTOFFSET and EDBMESSAGEOFFSET tables. Each insert is built as SQL text and queued, and a
 * queue is written as one transaction once it reaches the batch size. AddPageOffsetToDataBase and
 * AddAttachmentNdMessageOfsetToDB share one queue, so a single flush can write both kinds of row.
 * Their leftover rows reach the database only when CommitTransaction runs. Every method catches
 * and logs its exceptions, and the read methods return null on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using PrinoVex.Archiving.Engine;
using PrinoVex.Recovery.Edb;

namespace EdbEngine
{
    [Serializable]
    class DatabaseManager
    {
        #region Fields

        /// <summary>
        /// Every create, insert and read goes through this one data-access object.
        /// </summary>
        DataAccessLayer DAL = null;
        bool IsTableIdSet = false;
        private bool IsTableCreated = false;
        private string Password = "<database-password>";
        private string DbPath = "";
        /// <summary>
        /// Number of queued statements that triggers a transaction: exactly 100 for the folder and
        /// page-offset inserts, while the attachment and message path flushes only once the queue
        /// passes 100.
        /// </summary>
        private int BatchSize = 100;
        /// <summary>
        /// Shared queue of pending inserts; it outlives single calls and is emptied only by a flush
        /// or by CommitTransaction.
        /// </summary>
        List<string> queryLst = new List<string>(100);
        /// <summary>
        /// IDs whose Tab table has been created since the last CommitTransaction; clearing it there
        /// means the next insert for that ID issues its create statement again.
        /// </summary>
        List<int> tableidCreated = new List<int>();
        /// <summary>
        /// Upper-cased names of offset tables already created; nothing shown clears it, so each
        /// table is created at most once per instance.
        /// </summary>
        List<string> tableAttachmntNdMsg = new List<string>();
        #endregion

        #region Ctor / Dtor

        internal DatabaseManager()
        {
            DAL = new DataAccessLayer();
        }
        /// <summary>
        /// Uses the fixed Password field for the new DataAccessLayer, so it matches databases made
        /// by CreateDatabase.
        /// </summary>
        internal DatabaseManager(string StrConnection, DataAccessLayer.StoreType DataBase)
        {
            DAL = new DataAccessLayer(StrConnection, Password, DataBase);
        }
        #endregion

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through unchanged.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region Creating DataBase

        /// <summary>
        /// Remembers the path and asks DAL for a SQLite database with the fixed password; returns
        /// false if DAL reports failure or throws.
        /// </summary>
        internal bool CreateDatabase(string pDbPath)
        {
            bool status = false;
            try
            {
                DbPath = pDbPath;
                status = DAL.createDatabase(pDbPath, Password, DataAccessLayer.StoreType.SQLite);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return status;
        }

        #endregion

        #region Insert recoveries to database

        /// <summary>
        /// Creates table Tab plus strFolderID from the DataTable's columns, then inserts every row
        /// in transactions of BatchSize statements and finally writes the remainder. If the create
        /// fails nothing is inserted and false is returned. With zero rows no transaction runs, so
        /// false is returned even though the table exists. Example: 250 rows produce transactions
        /// of 100, 100 and 50.
        /// </summary>
        internal bool InsertToFolderTableInTransaction(DataTable f_dtabFolderRecords, string strFolderID)
        {
            bool status = false;
            bool batchFailed = false;
            List<string> queryList = new List<string>(BatchSize);
            DTField[] objdtfield = null;

            try
            {
                objdtfield = getDTField(f_dtabFolderRecords);
                //Create the Table

                string strCreateTableQuery = getCreateFolderTableQuery(strFolderID, objdtfield);
                // Rows are inserted only when the create statement succeeded.
                if (DAL.ExecuteQuery(new StringBuilder(strCreateTableQuery)))
                {
                    foreach (DataRow row in f_dtabFolderRecords.Rows)
                    {
                        try
                        {
                            strCreateTableQuery = getInsertQueryForFolderTable(strFolderID, objdtfield, row);
                            queryList.Add(strCreateTableQuery);

                            // The batch is cleared before the status check, so a failed batch's
                            // statements are dropped rather than retried.
                            if (queryList.Count == BatchSize)
                            {
                                status = DAL.Run_TransAction(queryList);
                                queryList.Clear();
                                if (!status)
                                    throw new Exception("Error while running Transaction InsertToFolderTableInTransaction");
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failure on one row or batch is recorded and logged, and the loop
                            // goes on with the next row, so later rows can still be written.
                            batchFailed = true;
                            ObjectHolder.m_objLogFile.Error("Within loop");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }
                    }

                    // The returned status is false if any batch failed.
                    if (queryList.Count > 0)
                        status = DAL.Run_TransAction(queryList);
                    if (batchFailed)
                        status = false;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                objdtfield = null;
                if (queryList != null)
                {
                    queryList.Clear();
                    queryList = null;
                }
            }
            return status;
        }

        /// <summary>
        /// Maps each column to its name and CLR type name, such as "String", "Int32" or "DateTime";
        /// the create and insert builders both rely on this same column order.
        /// </summary>
        private DTField[] getDTField(DataTable f_dtabFolderRecords)
        {
            DTField[] objdtfield = null;
            try
            {
                objdtfield = new DTField[f_dtabFolderRecords.Columns.Count];

                for (int i = 0; i < f_dtabFolderRecords.Columns.Count; i++)
                {
                    objdtfield[i] = new DTField(f_dtabFolderRecords.Columns[i].ColumnName,
                        f_dtabFolderRecords.Columns[i].DataType.Name.ToString());
                }

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return objdtfield;
        }

        /// <summary>
        /// Builds the create statement. Spaces in names become underscores and "1" is appended, and
        /// String columns map to Text while every other type maps to int. Example: folder "12" with
        /// columns Id (String) and Size (Int32) gives "create table Tab12 (Id1 Text,Size1 int)",
        /// which is why getRowFromDB filters on Id1.
        /// </summary>
        private string getCreateFolderTableQuery(string strFolderID, DTField[] f_fieldInfo)
        {
            StringBuilder mSQL = new StringBuilder();
            try
            {
                mSQL.Append("create table Tab" + strFolderID + " (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        //'The " 1" has been provided to enable two fields of the same name in the raw data. 
                        mSQL.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 Text,");
                    }
                    else
                    {
                        //'the " 1" has been proved to enable two fields of the same name in the raw data. 
                        mSQL.Append(f_fieldInfo[i].ColName.Replace(" ", "_") + "1 int,");
                    }
                }
                // Turns the trailing comma after the last column into the closing parenthesis.
                mSQL.Replace(',', ')', mSQL.Length - 1, 1);

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return mSQL.ToString();
        }

        /// <summary>
        /// Builds a positional insert whose values follow the column order from getDTField, so it
        /// must match the order used in the create statement.
        /// </summary>
        private string getInsertQueryForFolderTable(string strFolderID, DTField[] f_fieldInfo, DataRow row)
        {
            StringBuilder strInsertQuery = new StringBuilder();
            try
            {
                string fieldValue = string.Empty;
                strInsertQuery.Append("insert into Tab" + strFolderID + " values (");
                for (int i = 0; i < f_fieldInfo.Length; i++)
                {
                    if (f_fieldInfo[i].ColType.ToString().ToUpper() == "STRING")
                    {
                        fieldValue = row[f_fieldInfo[i].ColName].ToString();
                        // NUL characters are stripped and quotes doubled before quoting, e.g. it's
                        // becomes 'it''s'.
                        fieldValue = fieldValue.Replace("\0", "");
                        fieldValue = fieldValue.Replace("'", "''");
                        strInsertQuery.Append("'" + fieldValue + "',");
                    }
                    else
                    {
                        // Non-string values go in unquoted, except dates, which are quoted; a null
                        // or DBNull cell is written as NULL.
                        object cellValue = row[f_fieldInfo[i].ColName];
                        if (cellValue == null || cellValue == DBNull.Value)
                            strInsertQuery.Append("NULL,");
                        else if (cellValue is DateTime)
                            strInsertQuery.Append("'" + EscapeSqlText(cellValue.ToString()) + "',");
                        else
                            strInsertQuery.Append(cellValue.ToString() + ",");
                    }
                }
                // Turns the trailing comma into the closing parenthesis of the values list.
                strInsertQuery.Replace(',', ')', strInsertQuery.Length - 1, 1);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return strInsertQuery.ToString();
        }


        #endregion Insert Recoveries to Search database

        #region Search Record from the DB

        /// <summary>
        /// Reads a page-offset table sorted by LocalKey, which is a Text column, so keys sort as
        /// strings ("10" before "9"). Rows still in the queue are not visible until
        /// CommitTransaction writes them.
        /// </summary>
        internal DataSet SearchLocalKeytoTheDataBase(int m_iTableId)
        {
            DataSet f_dstRecords = null;
            try
            {
                StringBuilder strBuilder =
                    new StringBuilder("select * from Tab" + m_iTableId.ToString() +
                        " ORDER BY LocalKey");
                f_dstRecords = DAL.ExecuteRead(strBuilder);
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_dstRecords;
        }

        /// <summary>
        /// Same table as SearchLocalKeytoTheDataBase but in no specified order.
        /// </summary>
        internal DataSet GetAllLeafPagesForTabIdFromDataBase(int m_iTableId)
        {
            DataSet f_dstRecords = null;
            try
            {
                StringBuilder strBuilder =
                new StringBuilder("select * from Tab" + m_iTableId.ToString());
                f_dstRecords = DAL.ExecuteRead(strBuilder);
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return f_dstRecords;
        }

        #endregion

        #region Adding offset and message keys to Database instead of hashtable

        /// <summary>
        /// Queues one (LocalKey, PageNumber) row for table Tab plus tabId, creating the table the
        /// first time that ID is seen since the last CommitTransaction. Example: tabId 5, key "a1",
        /// value 42 queues "insert into Tab5 values('a1',42)".
        /// </summary>
        internal bool AddPageOffsetToDataBase(int tabId, object key, object value)
        {
            bool status = false;
            try
            {
                string query = "create table Tab" + tabId.ToString() + " (LocalKey Text,PageNumber int);";
                StringBuilder strBuilder = new StringBuilder(query);
                // The ID is recorded before the create runs, so a failed create is not attempted
                // again for this ID.
                if (!tableidCreated.Contains(tabId))
                {
                    tableidCreated.Add(tabId);
                    DAL.ExecuteQuery(strBuilder);
                    IsTableIdSet = true;
                }
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;

                query = "insert into Tab" + tabId.ToString() + " values('" + EscapeSqlText(key.ToString()) + "'," + ((value != null) ? value.ToString() : null) + ")";
                queryLst.Add(query);
                // Returns true once the statement is queued; false when it could not be, or when
                // the batch of 100 it completed failed to be written.
                status = true;
                // On the 100th queued statement the whole shared queue is written and cleared,
                // including any attachment or message inserts waiting in it.
                if (queryLst.Count == BatchSize)
                {
                    status = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();
                    if (!status)
                        throw new Exception("Error while running Transaction AddPageOffsetToDataBase");
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return status;
        }
        /// <summary>
        /// Writes whatever is still queued and ignores the result, then always empties the queue
        /// and forgets which page tables exist; call it after the last AddPageOffsetToDataBase or
        /// AddAttachmentNdMessageOfsetToDB so their final rows are stored.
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

        #endregion

        #region Getting MessageKey and Offset from DataBase

        /// <summary>
        /// Fetches the EDBMESSAGEOFFSET rows whose Id equals the key; the key is escaped before it
        /// is quoted.
        /// </summary>
        internal DataSet GetMessageOffsetById(string key)
        {
            DataSet dstMessage = null;
            try
            {
                string query = "select * from EDBMESSAGEOFFSET where Id = '" + EscapeSqlText(key) + "'";
                StringBuilder strBuilder = new StringBuilder(query);
                dstMessage = DAL.ExecuteRead(strBuilder);
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dstMessage;
        }

        #endregion

        #region Getting AttachmentKey and Offsetfrom DataBase

        /// <summary>
        /// Fetches the ATTACHMENTOFFSET rows whose Id equals the key, escaped the same way.
        /// </summary>
        internal DataSet GetAttachmentOffsetById(string key)
        {
            DataSet dstAttachment = null;
            try
            {
                string query = "select * from ATTACHMENTOFFSET where Id = '" + EscapeSqlText(key) + "'";
                StringBuilder strBuilder = new StringBuilder(query);
                dstAttachment = DAL.ExecuteRead(strBuilder);
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dstAttachment;
        }

        #endregion

        #region Insert Attachment and message offset to DB


        /// <summary>
        /// Creates the named offset table the first time its upper-cased name appears, then queues
        /// an insert built from the value. The return value reflects the create or a flush, not the
        /// queued insert itself.
        /// </summary>
        internal bool AddAttachmentNdMessageOfsetToDB(object key, object value, string m_TableName)
        {
            bool status = false;
            string query = null;
            try
            {
                // Upper-casing makes "AttachmentOffset" and "ATTACHMENTOFFSET" count as the same
                // table.
                if (!tableAttachmntNdMsg.Contains(m_TableName.ToUpper()))
                {
                    tableAttachmntNdMsg.Add(m_TableName.ToUpper());
                    if (!string.IsNullOrEmpty(m_TableName))
                    {
                        switch (m_TableName.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                query = "create table ATTACHMENTOFFSET (Id Text,MessageId Text,TableName Text)";
                                break;

                            case "EDBMESSAGEOFFSET":
                                query = "create table EDBMESSAGEOFFSET (Id Text,MessageType Text,PageNumber int,RecOffset int,RecSize int, TableName Text, ValFlag int )";
                                break;

                            default:
                                break;
                        }
                    }
                    status = DAL.ExecuteQuery(new StringBuilder(query));
                }
                string strInsertQuery = InsertQueryToAtchmentNdMsgTable(key, value, m_TableName);
                queryLst.Add(strInsertQuery);
                // Flushes only when the queue exceeds BatchSize, i.e. at the 101st pending
                // statement.
                if (queryLst.Count > BatchSize)
                {
                    status = DAL.Run_TransAction(queryLst);
                    queryLst.Clear();
                    if (!status)
                        throw new Exception("Error while running Transaction AddAttachmentNdMessageOfsetToDB");
                }
            }
            catch (Exception ex) 
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Chooses the table from the value's runtime type name rather than from m_TableName:
        /// AttachmentOffset goes to ATTACHMENTOFFSET and EdbMessageOffset goes to EDBMESSAGEOFFSET.
        /// A null value or any other type yields null. Values are listed in the same order as the
        /// columns of the matching create statement.
        /// </summary>
        private string InsertQueryToAtchmentNdMsgTable(object key, object value, string m_TableName)
        {
            string query = null;
            try
            {
                if (value != null)
                {
                    switch (value.GetType().Name.ToString().ToUpper())
                    {
                        case "ATTACHMENTOFFSET":
                            AttachmentOffset attOfst = value as AttachmentOffset;
                            if (attOfst != null)
                            {
                                query = "insert into ATTACHMENTOFFSET values('" + EscapeSqlText(key.ToString()) + "','" + EscapeSqlText(attOfst.m_messageId) + "','" + EscapeSqlText(attOfst.m_TableName) + "')";
                            }
                            break;

                        case "EDBMESSAGEOFFSET":
                            EdbMessageOffset edbMessageOfst = value as EdbMessageOffset;
                            if (edbMessageOfst != null)
                            {
                                query = "insert into EDBMESSAGEOFFSET values('" + EscapeSqlText(key.ToString()) + "','" + EscapeSqlText(edbMessageOfst.m_MessageType) + "'," + edbMessageOfst.m_PageNo.ToString() + "," + edbMessageOfst.m_recOffset.ToString() + "," + edbMessageOfst.m_recSize.ToString() + ",'" + EscapeSqlText(edbMessageOfst.m_TableName) + "'," + edbMessageOfst.m_valFlag.ToString() + ")";
                            }
                            break;
                        default:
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
        /// Looks up a folder-table row by its Id column, which getCreateFolderTableQuery stored as
        /// Id1.
        /// </summary>
        internal DataSet getRowFromDB(string m_strFolderID, string p_strMessageIndex)
        {
            DataSet dstRecords = null;
            try
            {
                string query = "select * from Tab" + m_strFolderID + " where Id1 = '" + EscapeSqlText(p_strMessageIndex) + "'";

                StringBuilder strBuilder = new StringBuilder(query);
                dstRecords = DAL.ExecuteRead(strBuilder);
                strBuilder.Remove(0, strBuilder.Length);
                strBuilder = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return dstRecords;
        }

        #endregion

    }
}
