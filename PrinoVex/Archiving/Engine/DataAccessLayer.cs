using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using Mono.Data.Sqlite;
using log4net;

namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// The local store behind the EDB reader's offset and folder tables: one SQLite file, opened
    /// for each call (so the object stays serializable with the reader's state). Every store type
    /// is kept in SQLite. The password is not applied: plain SQLite has no encryption.
    /// </summary>
    [Serializable]
    public class DataAccessLayer
    {
        public enum StoreType
        {
            SQLite,
            SQLLite,
            SQLITE,
            LITE,
            EDB
        }

        private static readonly ILog m_objLog = LogManager.GetLogger("");

        private string m_strDbPath;

        public DataAccessLayer()
        {
        }

        public DataAccessLayer(string p_strDbPath, string p_strPassword, StoreType p_objStoreType)
        {
            m_strDbPath = p_strDbPath;
        }

        /// <summary>Creates the database file (and its folder) and uses it from now on.</summary>
        public bool createDatabase(string p_strDbPath, string p_strPassword, StoreType p_objStoreType)
        {
            try
            {
                string dir = Path.GetDirectoryName(p_strDbPath);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                    Directory.CreateDirectory(dir);
                if (!File.Exists(p_strDbPath))
                    SqliteConnection.CreateFile(p_strDbPath);
                m_strDbPath = p_strDbPath;
                return true;
            }
            catch (Exception ex)
            {
                m_objLog.Error(ex.Message);
                m_objLog.Error(ex.StackTrace);
                return false;
            }
        }

        private SqliteConnection Open()
        {
            SqliteConnection connection = new SqliteConnection("Data Source=" + m_strDbPath + ";Version=3;");
            connection.Open();
            return connection;
        }

        /// <summary>Runs one statement. False when it fails.</summary>
        public bool ExecuteQuery(StringBuilder p_sbQuery)
        {
            try
            {
                using (SqliteConnection connection = Open())
                using (SqliteCommand command = new SqliteCommand(p_sbQuery.ToString(), connection))
                {
                    command.ExecuteNonQuery();
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objLog.Error(ex.Message);
                return false;
            }
        }

        /// <summary>Runs a query and returns its rows as the first table of a DataSet (null on failure).</summary>
        public DataSet ExecuteRead(StringBuilder p_sbQuery)
        {
            try
            {
                DataSet result = new DataSet();
                DataTable table = result.Tables.Add("Table");
                using (SqliteConnection connection = Open())
                using (SqliteCommand command = new SqliteCommand(p_sbQuery.ToString(), connection))
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    // Whole numbers come back as SQLite holds them, Int64, whatever the column was
                    // declared as.
                    bool[] whole = new bool[reader.FieldCount];
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        Type type = reader.GetFieldType(i);
                        whole[i] = type == typeof(int) || type == typeof(long) || type == typeof(short) || type == typeof(byte);
                        table.Columns.Add(reader.GetName(i), whole[i] ? typeof(long) : type);
                    }
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                            values[i] = reader.IsDBNull(i) ? (object)DBNull.Value : whole[i] ? reader.GetInt64(i) : reader.GetValue(i);
                        table.Rows.Add(values);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                m_objLog.Error(ex.Message);
                return null;
            }
        }

        /// <summary>Runs the statements in one transaction; on a failure none of them stays.</summary>
        public bool Run_TransAction(List<string> p_lstQueries)
        {
            try
            {
                using (SqliteConnection connection = Open())
                using (SqliteTransaction transaction = connection.BeginTransaction())
                {
                    try
                    {
                        foreach (string query in p_lstQueries)
                        {
                            using (SqliteCommand command = new SqliteCommand(query, connection, transaction))
                            {
                                command.ExecuteNonQuery();
                            }
                        }
                        transaction.Commit();
                        return true;
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLog.Error(ex.Message);
                return false;
            }
        }
    }
}
