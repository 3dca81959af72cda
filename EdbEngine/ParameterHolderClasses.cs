/*
 * Holds the data objects the EDB engine passes around and the shared helpers built on them.
 * GenerateInstanceParams carries EDBFactory's arguments into GenerateInstance. DBHash keeps
 * message and attachment offsets either in memory or, when ApplicationVariables asks for
 * persistence, through its dbManager, rebuilding EdbMessageOffset or AttachmentOffset records from
 * database rows. ObjectHolder owns the static logger used throughout; its methods add, sort,
 * commit and read per-table LeafNodeDictionaryCollection objects held in Hashtables keyed by FDP
 * or table number, each under the ObjectHolder_locker lock. A raised stop event makes GetObject
 * and the loops over collections stop early.
 */
using Oyster.Math;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using log4net;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace EdbEngine
{
    /// <summary>
    /// Parameter bag filled by the EDBFactory.CreateInstance overloads; which of its fields are
    /// non-empty decides the branch GenerateInstance takes.
    /// </summary>
    public class GenerateInstanceParams
    {
        #region Variable Declaration

        /// <summary>
        /// Path of the EDB file; when it and m_DestFolderPath are both set, one of
        /// GenerateInstance's two direct-creation branches is used.
        /// </summary>
        internal string m_strSourcePath;
        /// <summary>
        /// STM path, passed only to the Edb2003 reader, and only in the type-string branch.
        /// </summary>
        internal string m_strSTMPath;
        /// <summary>
        /// Year text such as "2010", matched exactly by the GenerateInstance switch; when empty,
        /// the header-reading branch is used instead.
        /// </summary>
        internal string m_strFileType;
        internal string m_DestFolderPath;
        internal TORTEZA.MailExaminerCommon.DeSerialiseParams m_objDeSerialiseParams;
        internal TORTEZA.MailExaminerCommon.CreateParam m_objCreateParams;
        internal TORTEZA.Reader.Reader2.IReader2 m_objReader2;
        /// <summary>
        /// Key passed unchanged to every reader constructor GenerateInstance calls.
        /// </summary>
        internal string m_strkey;

        #endregion Variable Declaration

        #region Function GenerateInstanceParams
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Constructor to Initializa class
        /// </summary>
        internal GenerateInstanceParams()
        {
            // Strings start empty rather than null, so GenerateInstance's IsNullOrEmpty tests
            // treat unset fields as absent; m_objDeSerialiseParams keeps its default value.
            m_strSourcePath = string.Empty;
            m_strSTMPath = string.Empty;
            m_strFileType = string.Empty;
            m_DestFolderPath = string.Empty;
            m_objCreateParams = null;
            m_objReader2 = null;
            m_strkey = string.Empty;
        }

        #endregion Function GenerateInstanceParams
    }

    /// <summary>
    /// Serialized hashtable used to store Messagesand attachmnets offset On disk
    /// </summary>
    [Serializable]
    public class DBHash : Hashtable // Hashtable
    {
        #region Dictionary Override

        /// <summary>
        /// class instance for application variables
        /// </summary>
        public ApplicationVariables m_appVariables;

        /// <summary>
        /// Table Name to perfrom DB Operations
        /// </summary>
        private string m_tableName;

        /// <summary>
        /// Determine if Table is created flag
        /// </summary>
        private bool IsTableCreated = false;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DBHash()
        {
            // This leaves m_appVariables unset. GetObject and addToDB dereference it, so it must
            // be assigned before either is called.
            m_tableName = string.Empty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DBHash(SerializationInfo info, StreamingContext context)
           : base(info, context)
        {
            // Serialization constructor: the base constructor handles the Hashtable entries, but
            // m_appVariables is not restored and the table name is reset to empty, so both need
            // setting again before database lookups can work.
            m_tableName = string.Empty;
        }

        /// <summary>
        /// Class Constructor for Main Thread
        /// </summary>
        /// <param name="p_appVariables">Application Variables Class Object</param>
        /// <param name="p_tableName">Table name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DBHash(ApplicationVariables p_appVariables, string p_tableName)
        {
            // The table name decides which dbManager lookup GetObject uses; only
            // "EDBMESSAGEOFFSET" and "ATTACHMENTOFFSET" are recognised there.
            m_tableName = string.Empty;
            this.m_appVariables = p_appVariables;
            this.m_tableName = p_tableName;
        }

        /// <summary>
        /// Override Indexer to Persist in DB
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Reads go through GetObject, so in persist mode they query the database rather
                // than the in-memory entries.
                return GetObject(key);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An existing key is never overwritten, because the set is ignored. The check
                // looks only at the in-memory table, so keys held only in the database are not
                // seen by it.
                if (!base.ContainsKey(key))
                {
                    addToDB(key, value);
                }
            }
        }

        /// <summary>
        /// Reads an Object
        /// </summary>
        /// <param name="key">Key of which objcet to be read</param>
        /// <returns>Object</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object GetObject(string key)
        {
            DataSet dSet = null;
            object message = null;
            try
            {
                // A raised stop event returns null at once, whatever the storage mode.
                if (m_appVariables.isStopEventRaised)
                {
                    return message;
                }
                // Without persistence the value comes from the base Hashtable, and a missing key
                // gives null.
                if (!m_appVariables.m_blPersist)
                {
                    if (ContainsKey(key))
                    {
                        message = base[key];
                    }
                }
                else
                {
                    // Only the message-offset table name triggers the message query; for any other
                    // name dSet stays null and control moves to the attachment test below.
                    if (m_tableName == "EDBMESSAGEOFFSET")
                        dSet = m_appVariables.dbManager.GetMessageOffsetById(key);
                    if (dSet != null)
                    {
                        // Each row overwrites message, so when one key has several rows the last
                        // row wins. Column 0 is skipped and columns 1 to 6 map to the fields.
                        // Convert.ToInt16 throws OverflowException for values outside
                        // -32768..32767, which the catch logs, returning whatever was built from
                        // earlier rows.
                        foreach (DataRow tmpRow in dSet.Tables[0].Rows)
                        {
                            message = new EdbMessageOffset()
                            {
                                m_MessageType = tmpRow[1] as string,
                                m_PageNo = Convert.ToInt32(tmpRow[2]),
                                m_recOffset = Convert.ToInt16(tmpRow[3]),
                                m_recSize = Convert.ToInt16(tmpRow[4]),
                                m_TableName = tmpRow[5] as string,
                                m_valFlag = Convert.ToInt16(tmpRow[6])
                            };
                        }
                    }
                    else
                    {
                        // This is also reached when the message query returned null for the
                        // message-offset table; the name test then fails and null is returned.
                        if (m_tableName == "ATTACHMENTOFFSET")
                            dSet = m_appVariables.dbManager.GetAttachmentOffsetById(key);
                        if (dSet != null)
                        {
                            foreach (DataRow tmpRow in dSet.Tables[0].Rows)
                            {
                                // The attachment id is the lookup key itself, not a column value.
                                message = new AttachmentOffset()
                                {
                                    m_messageId = tmpRow[1] as string,
                                    m_TableName = tmpRow[2] as string,
                                    m_attachmentId = key
                                };
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged at Info level, and the method returns whatever message held
                // at that point.
                ObjectHolder.m_objLogFile.Info(ex.Message);
                ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            return message;
        }

        /// <summary>
        /// Adds object to DB
        /// </summary>
        ///<param name="value">value to be added</param>
        ///<param name="key">key to which the object will be added</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool addToDB(object key, object value)
        {
            bool flag = false;
            try
            {
                // There are three cases. With neither persistence nor large-file mode, the pair
                // goes into the base Hashtable. Otherwise it is written to the database only while
                // an advance scan is in progress. In any other case nothing is stored. The return
                // value is true only after the database call returns without throwing, so the
                // in-memory path returns false.
                if (!m_appVariables.m_blPersist && !m_appVariables.m_bIsLargeFile)
                {
                    // Assigning through the base indexer replaces any existing value for the same
                    // key, unlike the guarded string indexer above.
                    base[key] = value;
                }
                else if (m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    try
                    {
                        int intStatus =0;
                        m_appVariables.dbManager.AddAttachmentNdMessageOfsetToDB(key, value,m_tableName);
                        // Counted only after AddAttachmentNdMessageOfsetToDB returns without
                        // throwing.
                        m_intTransactionSize++;
                        flag = true;
                        if (intStatus != 1)
                        {
                            ObjectHolder.m_objLogFile.Info("Error in inserting record :");
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error("insert values");
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                flag = false;
                ObjectHolder.m_objLogFile.Debug(ex.Message);
                ObjectHolder.m_objLogFile.Debug(ex.StackTrace);
            }

            return flag;
        }

        #endregion DictionaryOverride

        /// <summary>
        /// Number of database inserts made through addToDB on this instance, starting from zero.
        /// </summary>
        internal int m_intTransactionSize = 0;
    }

    /// <summary>
    /// Class to store the message offset
    /// </summary>
    [Serializable]
    public class EdbMessageOffset
    {
        #region Message Offset

        /// <summary>
        /// Browser Lineage Page No
        /// </summary>
        internal int m_PageNo;

        /// <summary>
        /// Offset on which message inside the page start
        /// </summary>
        internal short m_recOffset;

        /// <summary>
        /// Value Flag to get content type
        /// </summary>
        internal short m_valFlag;

        /// <summary>
        /// Size of the message
        /// </summary>
        internal short m_recSize;

        /// <summary>
        /// Message class string to determine if the row is attachment or messages
        /// </summary>
        internal string m_MessageType;

        /// <summary>
        /// Table name on which the message resides
        /// </summary>
        internal string m_TableName;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbMessageOffset()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="m_PageNo">Message browser lineage Id</param>
        /// <param name="m_recOffset">Offset on the page for message Start</param>
        /// <param name="m_valFlag">Content Flags</param>
        /// <param name="m_recSize">Size of Message</param>
        /// <param name="m_MessageType">Message Class</param>
        /// <param name="m_TableName">Which table it belongs to</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EdbMessageOffset(int m_PageNo, short m_recOffset, short m_valFlag, short m_recSize, string m_MessageType, string m_TableName)
        {
            // The parameter order differs from the field order: valFlag comes before recSize, so
            // callers must pass them in that order.
            this.m_PageNo = m_PageNo;
            this.m_recOffset = m_recOffset;
            this.m_valFlag = m_valFlag;
            this.m_recSize = m_recSize;
            this.m_MessageType = m_MessageType;
            this.m_TableName = m_TableName;
        }

        #endregion Message Offset
    }

    /// <summary>
    /// Class to Store Attachment offset from messages
    /// </summary>
    [Serializable]
    public class AttachmentOffset
    {
        #region Attachment Offset

        /// <summary>
        /// Message id of the message to which the attachment belong
        /// </summary>
        internal string m_messageId;

        /// <summary>
        /// Attachent idetifier
        /// </summary>
        internal string m_attachmentId;

        /// <summary>
        /// Table name on which the attachment resides
        /// </summary>
        internal string m_TableName;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttachmentOffset()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="m_TableName">Table name on which the attachment resides</param> 
        ///<param name="m_attachmentId">Attachent idetifier</param> 
        /// <param name="m_messageId">Message id of the message to which the attachment belong</param>
        ///<param name="m_attachmentName">Attachmnet Name</param> 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AttachmentOffset(string m_TableName, string m_attachmentId, string m_messageId, string m_attachmentName)
        {
            this.m_attachmentId = m_attachmentId;
            this.m_TableName = m_TableName;
            this.m_messageId = m_messageId;
        }

        #endregion Attachment Offset
    }

    /// <summary>
    /// Class that contains data related to public folders
    /// </summary>
    [Serializable]
    public class PublicFolderParams
    {
        /// <summary>
        /// Folder ID of the public folder
        /// </summary>
        internal string folderId;

        /// <summary>
        /// MailboxId that corresponds to the public folder
        /// </summary>
        internal string mailboxId;

        /// <summary>
        /// Default Constructor
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublicFolderParams()
        {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PublicFolderParams(string folderId, string mailboxId)
        {
            // Both identifiers are stored exactly as given.
            this.folderId = folderId;
            this.mailboxId = mailboxId;
        }
    }

    /// <summary>
    /// Object Holder used to hold all global values
    /// </summary>
    [Serializable]
    internal class ObjectHolder
    {
        #region Extract Attachments

        /// <summary>
        /// local variable for class ApplicationVariables
        /// </summary>
        private ApplicationVariables m_appVariables;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string generateSTMAttachmentID(int p_count)
        {
            // Appends the decimal count to a fixed prefix; for example, 7 gives "STMATTACH7".
            return "STMATTACH" + p_count;
        }

        /// <summary>
        /// Single static logger that every class in these files writes to through
        /// ObjectHolder.m_objLogFile.
        /// </summary>
        internal static log4net.ILog m_objLogFile;

        #endregion Extract Attachments
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ObjectHolder()
        {
            // The runtime runs this once, before the first use of any ObjectHolder member, so the
            // logger exists before any method logs; it uses an empty logger name.
            m_objLogFile = LogManager.GetLogger("");
            
        }

        #region Parse

        /// <summary>
        /// Constructor for Object Holder
        /// </summary>
        /// <param name="p_appVariables"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ObjectHolder(ApplicationVariables p_appVariables)
        {
            // The ApplicationVariables instance supplies the lock that AddToCollection takes; if
            // it is null, AddToCollection fails in its outer catch and returns false.
            m_appVariables = p_appVariables;
        }

        /// <summary>
        /// Function to add table id and its key to Collection
        /// </summary>
        /// <param name="p_intPageNumber">Page Id on Which message resides</param>
        /// <param name="p_intFDPNo">Current FDP object Id</param>
        /// <param name="p_ixFinalKey">Key which given by message browser lineage</param>
        /// <param name="p_hshTableIDs">Hash containor to store all key with respect to FDP if</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool AddToCollection(Int32 p_intPageNumber, Int32 p_intFDPNo, IntX p_ixFinalKey, ref Hashtable p_hshTableIDs)
        {
            bool flag = false;
            LeafNodeDictionaryCollection<IntX, int> tmpColl = null;
            try
            {
                // Locking on the shared ObjectHolder_locker serialises this method with
                // CommitTransaction and SortAllKeysArrayLists, which take the same lock.
                lock (m_appVariables.ObjectHolder_locker)
                {

                    // The first key for an FDP number creates that number's collection and stores
                    // it in the Hashtable. On this path flag is set once the collection is stored;
                    // on the path below it comes from Add's return value.
                    if (!p_hshTableIDs.ContainsKey(p_intFDPNo))
                    {
                        try
                        {
                            tmpColl = new LeafNodeDictionaryCollection<IntX, int>(m_appVariables);
                            tmpColl.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber);
                            p_hshTableIDs.Add(p_intFDPNo, tmpColl);
                            flag = true;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error("Error updating leaf page collection");
                            m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                    else
                    {
                        try
                        {
                            // Later keys for the same FDP number go into the stored collection. A
                            // null entry leaves flag false, and a failed cast is logged with a
                            // false result.
                            tmpColl = (LeafNodeDictionaryCollection<IntX, int>)p_hshTableIDs[p_intFDPNo];
                            if (tmpColl != null)
                            {
                                if (tmpColl.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber))
                                {
                                    flag = true;
                                }
                                else
                                {
                                    flag = false;
                                    m_objLogFile.Info("Error updating leaf page collection");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            flag = false;
                            m_objLogFile.Error(ex.Message);
                            m_objLogFile.Error(ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CommitTransaction(Hashtable p_hshPages, ApplicationVariables p_appVariables)
        {
            bool flag = false;
            try
            {
                lock (p_appVariables.ObjectHolder_locker)
                {
                    // Each per-table collection is committed in Hashtable enumeration order. A
                    // stop event ends the loop early, yet flag is still set to true, so true does
                    // not mean every collection was committed.
                    foreach (LeafNodeDictionaryCollection<IntX, int> tmpCollection in p_hshPages.Values)
                    {
                        if (p_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        tmpCollection.Commit();
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool SortAllKeysArrayLists(Hashtable p_hshPages, ApplicationVariables m_appVariables)
        {
            // A null or empty Hashtable counts as success without taking the lock.
            if (p_hshPages == null || p_hshPages.Count == 0)
            {
                return true;
            }
            bool flag = false;
            try
            {
                lock (m_appVariables.ObjectHolder_locker)
                {
                    // Same pattern as CommitTransaction: each collection sorts its key lists under
                    // the shared lock, and a stop event ends the loop while still returning true.
                    foreach (LeafNodeDictionaryCollection<IntX, int> tmpCollection in p_hshPages.Values)
                    {
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        tmpCollection.SortAllArrayLists();
                    }
                    flag = true;
                }
            }
            catch (Exception ex)
            {
                flag = false;
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        /// <summary>
        ///To read messages/attachments from the table
        /// </summary>
        /// <param name="p_strTableName"> table name</param>
        /// <param name="p_appVariables">Application variables</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ReadTableLeafPages(string p_strTableName, ApplicationVariables p_appVariables)
        {
            bool flag = true;
            ArrayList arlLeafPages = new ArrayList();
            LeafNodeDictionaryCollection<IntX, int> tmpCollection = null;
            int outValue = 0;
            int outValue1 = 0;
            IntX searchkey;
            int tableID = 0;
            EdbTable tmpEdbTable = null;
            try
            {
                // The table name is resolved to its numeric id, and that id is used to fetch both
                // the EdbTable and the leaf-page collection. An unknown name is logged and the
                // method still returns true, because flag starts true.
                if (p_appVariables.m_hshTabNameMap.ContainsKey(p_strTableName))
                {
                    tableID = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                    if (p_appVariables.m_hshEDBTable.ContainsKey(tableID))
                    {
                        tmpEdbTable = (EdbTable)p_appVariables.m_hshEDBTable[tableID];
                    }
                    tmpCollection = (LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[tableID];
                    arlLeafPages.Clear();
                    // Walks the collection's key segments: each key in segment index is passed to
                    // Search, and the page number from the first out value is appended. For
                    // example, segments holding [k1, k2] and [k3] yield three page numbers in that
                    // order, with duplicates kept. A null segment ends the walk.
                    for (int index = 0; index < tmpCollection.g_iTotalCollectionCount; index++)
                    {
                        if (p_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (tmpCollection.m_arlLocalKeys != null)
                        {
                            if (tmpCollection.m_arlLocalKeys[index] == null) break;
                            for (int index1 = 0; index1 < tmpCollection.m_arlLocalKeys[index].Count; index1++)
                            {
                                searchkey = (IntX)tmpCollection.m_arlLocalKeys[index][index1];
                                tmpCollection.Search(searchkey, out outValue, out outValue1);
                                arlLeafPages.Add(outValue);
                            }
                        }
                        else
                        {
                            // When there are no local key lists, the collection returns all its
                            // leaf pages in one call and the loop stops.
                            arlLeafPages = tmpCollection.GetAllLeafPages();
                            break;
                        }
                    }
                    // An empty page list skips reading and leaves flag at true.
                    if (arlLeafPages.Count != 0 && arlLeafPages != null)
                    {
                        // The table name is set and Init receives the page list before
                        // ReadLeafPagesForTable, which is given the same list by reference.
                        tmpEdbTable.m_strTableName = p_strTableName;
                        tmpEdbTable.Init(arlLeafPages);
                        if (!tmpEdbTable.ReadLeafPagesForTable(ref arlLeafPages))
                        {
                            flag = false;
                            m_objLogFile.Info("Error in reading " + p_strTableName + "table");
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                }
                else
                {
                    m_objLogFile.Error(p_strTableName + " table not found");
                }
            }
            catch (Exception ex)
            {
                // Any exception yields false, including the one raised when the id has no
                // leaf-page collection and the loop bound is read from a null reference.
                flag = false;
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
            return flag;
        }

        #endregion Parse
    }
}
