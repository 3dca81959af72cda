/*
 * Stores key/value pairs for leaf pages either in memory or through a database, with the mode
 * chosen once at construction from the EDB file's size. In memory, pairs go into up to
 * g_iTotalCollectionCount dictionaries, each paired with an ArrayList of its keys, and a new
 * dictionary is opened when the current one reaches MAX_LIMIT entries or runs out of memory.
 * Search expects those key lists to be sorted by SortAllArrayLists first and binary-searches them,
 * comparing keys as base-16 numbers. In database mode, Add forwards to dbManager, and Search loads
 * all keys for the last table id once into a local cache. Most methods return early when
 * isStopEventRaised is set.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Configuration;
using System.Data;
using EdbEngine;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds a sender, a subject and a partial flag, which start as empty strings and false.
    /// </summary>
    [Serializable()]
    class MsgParam
    {
        internal string strFrom;
        internal bool boolIsPartial;
        internal string strSubject;

        internal MsgParam()
        {
            strFrom = "";
            strSubject = "";
            boolIsPartial = false;
        }
    }

    [Serializable()]
    internal class LeafNodeDictionaryCollection<TKey, TValue>
    {
        internal ApplicationVariables m_appVariables;
        /// <summary>
        /// Parallel to m_arlLocalKeys: slot i holds a dictionary, and the same slot there holds its
        /// keys; slots above m_iCurrentDictInUse are null.
        /// </summary>
        internal Dictionary<TKey, TValue>[] m_DictArrList;
        internal ArrayList[] m_arlLocalKeys;
        /// <summary>
        /// Number of slots in both arrays, which is the most dictionaries in-memory mode can open.
        /// </summary>
        internal int g_iTotalCollectionCount;

        public int Count
        {
                get { return m_iTotalCount; }
        }


        //// Indexer (read only) for public access to values
        public TValue this[TKey key]
        {
                                // Returns default(TValue) for a missing key instead of throwing,
                                // including in database mode, where TryGetValue's scan fails on
                                // the null array and is logged.
                                get { TValue val = default(TValue); TryGetValue(key, out val); return val; }
        }

        /// <summary>
        /// Pairs stored successfully in either mode; Clear resets it and Remove lowers it.
        /// </summary>
        internal int m_iTotalCount;
        /// <summary>
        /// Index of the newest dictionary, the only one Add writes to.
        /// </summary>
        internal int m_iCurrentDictInUse;
        bool IsTableIdSet = false;
        int m_iTableId;
        internal static string strConnString = "";

        internal PrinoVexDictEnum<TKey, TValue> m_SysIEnum;

        #region For Cached Search of Leaf Pages
        /// <summary>
        /// Database-mode cache for Search: keys parsed from hex into IntX, mapped to their values,
        /// while m_objPrevLstCollection keeps the raw keys in row order.
        /// </summary>
        private Dictionary<IntX, TValue> m_objPrevDictCollection;
        private ArrayList m_objPrevLstCollection;

        #endregion For Cached Search of Leaf Pages

        private int m_intTransactionSize;
        /// <summary>
        /// Per-dictionary entry cap, set to 20,000,000 in the constructor.
        /// </summary>
        private int MAX_LIMIT;

        /// <summary>
        /// Ctor
        /// </summary>
        public LeafNodeDictionaryCollection(ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            m_DictArrList = null;
            m_arlLocalKeys = null;
            g_iTotalCollectionCount = 10;
            m_iTotalCount = 0;
            m_iCurrentDictInUse = 0;
            m_iTableId = 0;
            m_SysIEnum = null;
            m_objPrevDictCollection = null;
            m_objPrevLstCollection = null;
            m_intTransactionSize = 0;
            MAX_LIMIT = 20000000;
            // Init runs last because it reads m_appVariables and may replace the null arrays set
            // above.
            Init();
        }

        /// <summary>
        /// CreateDatabase
        /// </summary>
        void CreateDb()
        {
            try
            {
                // A missing UseAppDirectoryPath setting, or a value bool.Parse rejects, throws
                // here, and the outer catch falls back to the destination folder path.
                string t_UseAppDir = System.Configuration.ConfigurationManager.AppSettings["UseAppDirectoryPath"].ToString();
                if (bool.Parse(t_UseAppDir))
                {
                    // use AppDir
                    m_appVariables.DBPath = Directory.GetCurrentDirectory()+ "\\DataBase\\" + m_appVariables.m_ReaderGuid.ToString() + ".db";
                    try
                    {
                        // A failure to create the DataBase folder is ignored.
                        if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(m_appVariables.DBPath)))
                            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(m_appVariables.DBPath));
                    }
                    catch{                    }
                }
                else
                {
                    // use tmpconfig path
                    m_appVariables.DBPath = m_appVariables.m_strDestFolderPath + @"\" + m_appVariables.m_ReaderGuid.ToString() + ".db";
                }
            }
            catch (Exception  )
            {
                m_appVariables.DBPath = m_appVariables.m_strDestFolderPath + @"\" + m_appVariables.m_ReaderGuid.ToString() + ".db";
            }
            try
            {
                // An existing file at DBPath, named from the reader GUID, is reused as is, and
                // creation errors are swallowed.
                if (!System.IO.File.Exists(m_appVariables.DBPath))
                {
                    m_appVariables.dbManager.CreateDatabase(m_appVariables.DBPath);//with command object
                }
            }
            catch (Exception  )
            {
            }
        }

        void Init() {
            // Mode comes from the EDB file's size in whole GiB by integer division; for example
            // 3,500,000,000 bytes gives 3, which selects database mode. FileInfo.Length throws
            // when the file does not exist, and nothing here catches that, so construction fails.
            FileInfo info=new FileInfo(m_appVariables.m_strEdbPath);
            long IRAM = info.Length /1073741824;
            if (IRAM < 0)
            {
                m_appVariables.m_blPersist = false;
                initDictionary();
            }
            else
            {
                m_appVariables.m_blPersist = true;
                // Database mode never calls initDictionary, so m_DictArrList, m_arlLocalKeys and
                // m_SysIEnum stay null.
                CreateDb();
            }
                
            info = null;
        }
        void initDictionary()
        {
            m_iTotalCount = 0;
            m_iCurrentDictInUse = 0;
            //Initalize DictionaryArray and arraylist array
            m_DictArrList = new Dictionary<TKey, TValue>[g_iTotalCollectionCount];
            // The enumerator receives these two arrays, and InitNextDict later fills further slots
            // of the same arrays rather than replacing them.
            m_arlLocalKeys = new ArrayList[g_iTotalCollectionCount];

            // creat first dictionary
            m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey,TValue>();
            // Each dictionary's ArrayList keeps its keys in insertion order until
            // SortAllArrayLists sorts them.
            m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();

            // creat enumerator object now .... always use same enum
            m_SysIEnum = new PrinoVexDictEnum<TKey, TValue>(m_DictArrList, m_arlLocalKeys);
        }

        public static bool createDBConnetion(ApplicationVariables m_appVariables)
        {
            bool blResult = false;
            try
            {
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Error(e1.Message);
                ObjectHolder.m_objLogFile.Error(e1.StackTrace);
                blResult = false;
            }
            return blResult;
        }
        internal void ExecuteQueryWrapper(string query)
        {
        }
        /// <summary>
        /// TryGetValue
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns>if value else false</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            bool blResult = false;
            value = default(TValue);
            try
            {
                // Scans from the oldest dictionary to the newest and stops at the first hit,
                // skipping null or empty slots; on a miss, value is default(TValue).
                for (int i = 0; i <= m_iCurrentDictInUse; i++)
                {
                    if (m_DictArrList[i] != null && m_DictArrList[i].Count > 0)
                    {
                        blResult = m_DictArrList[i].TryGetValue(key, out value);
                        if (blResult == true)
                            break;
                    }
                }
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                return false;
            }
            return blResult;
        }

        public bool ContainsKey(TKey key)
        {
            TValue value = default(TValue);
            bool blResult = false;
            // Only the in-memory store is consulted, so in database mode this returns false for
            // every key.
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    blResult = TryGetValue(key, out value);
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                    return false;
                }
            }
            return blResult;
        }

        public void Commit()
        {
            try
            {
                // Commits only in database mode and only when a transaction is open; any error is
                // swallowed and not reported to the caller.
                if (m_appVariables.m_blPersist && m_appVariables.m_objCommand.Transaction != null)
                    m_appVariables.m_objCommand.Transaction.Commit();
            }
            catch
            {
            }
        }

        public bool Add(int tabId, TKey key, TValue value)
        {
            bool blResult = false;
            try
            {
                if (!m_appVariables.m_blPersist)
                {
                    // Once the current dictionary holds MAX_LIMIT pairs, the next one is created;
                    // after the last slot is used, the pair is dropped and false is returned.
                    if (m_DictArrList[m_iCurrentDictInUse].Count < MAX_LIMIT)
                    {
                        blResult = addDictKeyVal(key, value);
                    }
                    else
                    {
                        if (InitNextDict())
                        {
                            blResult = addDictKeyVal(key, value);
                            ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Fatal("last dictionary reached");
                        }
                    }
                }
                else
                {
                    try
                    {
                        // Remembered so that Search's cache load and GetAllLeafPages use the table
                        // of the most recent Add.
                        m_iTableId = tabId;
                        // The insert is queued and written in batches. AddPageOffsetToDataBase
                        // returns false when it, or the batch it completed, failed.
                        blResult = m_appVariables.dbManager.AddPageOffsetToDataBase(tabId, key, value);
                        if (blResult)
                            m_iTotalCount++;
                    }
                    catch (Exception e1)
                    {
                        ObjectHolder.m_objLogFile.Info(e1.Message);
                        ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                    }
                }
            }
            catch (Exception e1)
            {
                blResult = false;
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
            }
            return blResult;
        }

        private bool InitNextDict()
        {
            bool blResult = false;
            try
            {
                // Returns false without any change when every slot is in use; earlier dictionaries
                // remain readable by TryGetValue and Search.
                if (m_iCurrentDictInUse + 1 < g_iTotalCollectionCount)
                {
                    m_iCurrentDictInUse++;
                    m_DictArrList[m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
                    m_arlLocalKeys[m_iCurrentDictInUse] = new ArrayList();
                    blResult = true;
                }
            }
            catch (Exception  )
            {
            }
            return blResult;
        }

        private bool addDictKeyVal(TKey key, TValue value)
        {
            bool blResult = false;
            try
            {
                // Dictionary.Add throws on a duplicate key and the catch below returns false; the
                // key list is appended only after the dictionary has accepted the key.
                m_DictArrList[m_iCurrentDictInUse].Add(key, value);
                m_arlLocalKeys[m_iCurrentDictInUse].Add(key);
                m_iTotalCount++;
                blResult = true;
            }
            catch (Exception e1)
            {
                // An OutOfMemoryException moves to the next dictionary and retries there by
                // recursion; any other exception, such as a duplicate key, is logged as a
                // collection error.
                if (e1.GetType().ToString().CompareTo("System.OutOfMemoryException") == 0)
                {
                    if (InitNextDict())
                    {
                        blResult = addDictKeyVal(key, value);
                        ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + m_iCurrentDictInUse.ToString());
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Fatal("last dictionary reached");
                    }
                }
                else
                {
                    ObjectHolder.m_objLogFile.Error("Collection error");
                    ObjectHolder.m_objLogFile.Error(e1.Message);
                    ObjectHolder.m_objLogFile.Error(e1.StackTrace);
                }
            }
            return blResult;
        }

        public void SortAllArrayLists()
        {
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    // Sorts each key list with ArrayList's default comparer so Search and
                    // SearchTest can binary-search it; a stop event leaves the remaining lists
                    // unsorted.
                    for (int i = 0; i <= m_iCurrentDictInUse; i++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        m_arlLocalKeys[i].Sort();
                    }
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                }
            }
        }

        public bool Search(TKey key, out TValue value1, out TValue value2)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            bool blResult = false;
            int iIndex = 0;
            int iDict = 0;
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    // Fast path: an exact key in the newest dictionary returns only value1, while
                    // older dictionaries are reached only through the binary search below.
                    if (m_DictArrList[m_iCurrentDictInUse].TryGetValue(key, out value1))
                        return true;

                    for (iDict = 0; iDict <= m_iCurrentDictInUse; iDict++)
                    {
                        if (m_appVariables.isStopEventRaised)
                            break;
                        // The upper bound is Count, not Count - 1, so a key larger than every
                        // entry yields Count.
                        iIndex = SearchKey(0, m_arlLocalKeys[iDict].Count, m_arlLocalKeys[iDict], key);
                        if (iIndex != -1)
                            break;
                    }

                    if (iIndex != -1)
                    {
                        TKey tKey;
                        // Index Count means every key is smaller, so value1 takes the last entry
                        // and value2 the one before it; keys 10, 20, 30 and key 40 give the values
                        // of 30 and 20.
                        if (iIndex == m_arlLocalKeys[iDict].Count)
                        {
                            tKey = (TKey)m_arlLocalKeys[iDict][iIndex - 1];
                            value1 = m_DictArrList[iDict][tKey];
                            tKey = (TKey)m_arlLocalKeys[iDict][iIndex - 2];
                            value2 = m_DictArrList[iDict][tKey];
                            blResult = true;
                            return blResult;
                        }
                        // Otherwise value1 belongs to the first key >= the search key and value2,
                        // when it exists, to the key just below it; for keys 10, 20, 30 and key 25
                        // these are 30 and 20.
                        tKey = (TKey)m_arlLocalKeys[iDict][iIndex];
                        value1 = m_DictArrList[iDict][tKey];
                        blResult = true;
                        if (iIndex - 1 >= 0)
                        {
                            tKey = (TKey)m_arlLocalKeys[iDict][iIndex - 1];
                            value2 = m_DictArrList[iDict][tKey];
                        }
                    }
                    else
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                }
            }
            else
            {
                try
                {
                    if (m_appVariables.isStopEventRaised)
                        return false;

                    // The cache is filled once, from the table id of the latest Add, and every
                    // later call reuses it; rows are read as a hex key in column 0 and a value in
                    // column 1 converted to Int32.
                    if (m_objPrevDictCollection == null && m_objPrevLstCollection == null)
                    {
                        m_objPrevDictCollection = new Dictionary<IntX, TValue>();
                        m_objPrevLstCollection = new ArrayList();
                        DataSet dsKeys = m_appVariables.dbManager.SearchLocalKeytoTheDataBase(m_iTableId);
                        foreach (DataRow drRow in dsKeys.Tables[0].Rows)
                        {
                            if (m_appVariables.isStopEventRaised)
                                break;
                            // A repeated key keeps its first value in the dictionary but is still
                            // appended to the list, so list positions follow row order.
                            if (!m_objPrevDictCollection.ContainsKey(IntX.Parse(drRow[0].ToString(), 16)))
                            {
                                object objValue = drRow[1];
                                m_objPrevDictCollection.Add(IntX.Parse(drRow[0].ToString(), 16), (TValue)Convert.ChangeType(objValue, TypeCode.Int32));
                            }
                            m_objPrevLstCollection.Add(drRow[0]);
                        }
                    }

                    // High is Count - 1 here, so a key above every cached key lands on the last
                    // entry; the list is searched in the order the database returned the rows.
                    int iKeyIndex = SearchKey(0, m_objPrevLstCollection.Count - 1, m_objPrevLstCollection, key);
                    string strPrevKey = "";
                    string strNextKey = "";
                    // strPrevKey is the matched key and strNextKey the one before it, so at index
                    // 0 value2 stays default. An empty cache makes SearchKey return -1, the list
                    // read then throws, and Search returns false.
                    if (iKeyIndex == 0)
                    {
                        strPrevKey = (string)m_objPrevLstCollection[iKeyIndex];
                    }
                    else
                    {
                        strPrevKey = (string)m_objPrevLstCollection[iKeyIndex];
                        strNextKey = (string)m_objPrevLstCollection[iKeyIndex - 1];
                    }

                    if (m_appVariables.isStopEventRaised)
                        return false;

                    if (!string.IsNullOrEmpty(strPrevKey))
                        m_objPrevDictCollection.TryGetValue(IntX.Parse(strPrevKey, 16), out value1);
                    if (!string.IsNullOrEmpty(strNextKey))
                        m_objPrevDictCollection.TryGetValue(IntX.Parse(strNextKey, 16), out value2);
                    blResult = true;
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                }
            }
            return blResult;
        }

        /// <summary>
        /// Recursive lower-bound search over [p_intLow, p_intHigh] that returns the first index
        /// whose entry, parsed from its text as base-16, is &gt;= the key, or p_intHigh when none
        /// is. With keys 10, 20, 30 and high 3, key 25 goes 0..3 → mid 1 (0x20 &lt; 0x25) → 2..3 →
        /// mid 2 (0x30 ≥ 0x25) → 2..2 and returns 2, while key 40 returns 3. It returns -1 only on
        /// a stop event or a caught exception.
        /// </summary>
        private int SearchKey(int p_intLow, int p_intHigh, ArrayList p_arlKeys, TKey p_Key)
        {
            int iRetVal = -1;
            // The key is parsed before the try, so a key that is not valid hex throws to the
            // caller instead of being logged here.
            string strKey = p_Key.ToString();
            IntX ixKey = IntX.Parse(strKey, 16);
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return iRetVal;

                if (p_intLow == p_intHigh)
                    return p_intLow;

                // Each step either moves high down to mid or moves low past mid, so the range
                // shrinks until low equals high.
                int iMid = p_intLow + (p_intHigh - p_intLow) / 2;
                if (IntX.Parse(p_arlKeys[iMid].ToString(), 16) >= ixKey)
                    p_intHigh = iMid;
                else
                    p_intLow = iMid + 1;

                return SearchKey(p_intLow, p_intHigh, p_arlKeys, p_Key);
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
            }
            return iRetVal;
        }

        /// <summary>
        /// Reads every page offset stored for the table id of the latest Add, calling the database
        /// whatever the mode; a stop event returns the offsets gathered so far.
        /// </summary>
        public ArrayList GetAllLeafPages()
        {
            ArrayList arlLeafPages = new ArrayList();
            long lPageOffset = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                    return arlLeafPages;

                DataSet dsLeafPages = m_appVariables.dbManager.GetAllLeafPagesForTabIdFromDataBase(m_iTableId);
                foreach (DataRow drRow in dsLeafPages.Tables[0].Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                        break;
                    // Column 1 is unboxed as long, so it must hold an Int64; a failure ends the
                    // loop, is logged, and the offsets already added are still returned.
                    lPageOffset = (long)drRow[1];
                    arlLeafPages.Add(lPageOffset);
                }
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
            }
            return arlLeafPages;
        }

        public static void CloseCollection()
        {
        }

        public bool SearchTest(TKey key, out TValue value1, out TValue value2, out TValue value3)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            value3 = default(TValue);
            bool blResult = false;
            int iIndex = 0;
            int iDict = 0;
            TKey tKey;
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    for (iDict = 0; iDict <= m_iCurrentDictInUse; iDict++)
                    {
                        // Unlike Search, this has no exact-match fast path; the found index gives
                        // value1, value2 comes from the key below and value3 from the key above,
                        // when each exists.
                        iIndex = SearchKey(0, m_arlLocalKeys[iDict].Count, m_arlLocalKeys[iDict], key);
                        if (iIndex != -1)
                            break;
                    }

                    if (iIndex != -1)
                    {
                        tKey = (TKey)m_arlLocalKeys[iDict][iIndex];
                        value1 = m_DictArrList[iDict][tKey];
                        if (iIndex - 1 >= 0)
                        {
                            tKey = (TKey)m_arlLocalKeys[iDict][iIndex - 1];
                            value2 = m_DictArrList[iDict][tKey];
                        }
                        if (iIndex + 1 <= m_arlLocalKeys[iDict].Count - 1)
                        {
                            tKey = (TKey)m_arlLocalKeys[iDict][iIndex + 1];
                            value3 = m_DictArrList[iDict][tKey];
                        }
                    }
                    else
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                }
            }
            else
            {
                try
                {
                    ArrayList arlKeys = new ArrayList();
                    arlKeys.Sort(new CustomComparer());
                    int iKeyIndex = SearchKey(0, arlKeys.Count - 1, arlKeys, key);
                    string strPrevKey = "";
                    string strNextKey = "";
                    if (iKeyIndex == 0)
                    {
                        strPrevKey = (string)arlKeys[iKeyIndex];
                    }
                    else
                    {
                        strPrevKey = (string)arlKeys[iKeyIndex - 1];
                        strNextKey = (string)arlKeys[iKeyIndex];
                    }
                }
                catch (Exception e1)
                {
                    ObjectHolder.m_objLogFile.Info(e1.Message);
                    ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                }
            }
            return blResult;
        }

        public PrinoVexDictEnum<TKey, TValue> GetEnumerator()
        {
            return m_SysIEnum;
        }

        public void Clear()
        {
            try
            {
                // Clearing goes through the enumerator built over the dictionary arrays, and
                // m_iTotalCount is reset only if that call does not throw.
                m_SysIEnum.Clear();
                m_iTotalCount = 0;
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
            }
        }

        public bool Remove(TKey key)
        {
            bool blResult = false;
            try
            {
                blResult = m_SysIEnum.Remove(key);
                // The count is lowered only when the enumerator reports a removal, and it never
                // goes below zero.
                if (blResult && m_iTotalCount > 0)
                    m_iTotalCount--;
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Info(e1.Message);
                ObjectHolder.m_objLogFile.Info(e1.StackTrace);
                return false;
            }
            return blResult;
        }
    }

    /// <summary>
    /// Orders objects by the base-16 number their text spells rather than by string order: "FF" is
    /// 255 and "100" is 256, so "FF" comes first although it sorts after "100" as text.
    /// </summary>
    public class CustomComparer : IComparer
    {
        private Comparer _comparer;

        public CustomComparer()
        {
            _comparer = new Comparer(CultureInfo.CurrentCulture);
        }

        public int Compare(object x, object y)
        {
            // Both values must be valid hex text, or IntX.Parse throws out of Compare.
            return _comparer.Compare(IntX.Parse(x.ToString(), 16), IntX.Parse(y.ToString(), 16));
        }
    }
}
