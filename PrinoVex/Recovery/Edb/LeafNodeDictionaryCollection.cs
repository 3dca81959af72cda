/*
 * Keeps key/value pairs either in memory or through the application's database manager, chosen
 * once in the constructor and recorded in the shared m_blPersist flag. In memory, entries go into
 * a chain of up to ten dictionaries, each with a parallel ArrayList of its keys; SortAllArrayLists
 * must run after loading so that Search can binary-search those lists, comparing keys as base-16
 * integers. In persistence mode, Add forwards each entry with its table id, and the first Search
 * loads that table's rows into a cache that later calls reuse. Long loops check isStopEventRaised
 * and return early.
 */
using System;

using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using Microsoft.Win32;
using log4net;
using EdbEngine;
using System.Configuration;
using System.Data;
using Oyster.Math;
using System.Security.Cryptography;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Collection of dictionaries, derived to solve the issue of Out of memory exception,
    /// as a dictionary can store only int32 count of objects.
    /// </summary>
    [Serializable()]
    internal class LeafNodeDictionaryCollection<TKey, TValue>
    {
        /// <summary>
        /// Shared application state: m_blPersist selects the storage mode, isStopEventRaised cuts
        /// long loops short, and dbManager does all database work.
        /// </summary>
        internal ApplicationVariables m_appVariables;
        internal static String strConnString = "";
        /// <summary>
        /// Only slots 0 through m_iCurrentDictInUse hold dictionaries; later slots stay null until
        /// InitNextDict fills them, and new entries always go into the last one.
        /// </summary>
        internal Dictionary<TKey, TValue>[] m_DictArrList;
        /// <summary>
        /// Parallel to m_DictArrList: each list holds the keys of the dictionary at the same index,
        /// in insertion order until SortAllArrayLists sorts them.
        /// </summary>
        internal ArrayList[] m_arlLocalKeys;
        /// <summary>
        /// Number of dictionary slots, set to 10 by the constructor; with MAX_LIMIT at 20,000,000
        /// that allows at most 200,000,000 in-memory entries before Add starts returning false.
        /// </summary>
        internal int g_iTotalCollectionCount;
        /// <summary>
        /// Counts successful Adds in either mode, less successful Removes, and Clear resets it, so
        /// Count reflects calls on this object only.
        /// </summary>
        internal int m_iTotalCount;
        /// <summary>
        /// Index of the newest dictionary; loops over the chain run from 0 up to and including this
        /// index.
        /// </summary>
        internal int m_iCurrentDictInUse;
        private bool IsTableIdSet = false;
        /// <summary>
        /// Table id from the latest Add; the persistence paths of Search and GetAllLeafPages query
        /// with it, so without an Add they query table 0.
        /// </summary>
        private int m_iTableId;
        /// <summary>
        /// Created only by initDictionary, over the same two arrays; GetEnumerator, Clear and
        /// Remove all go through it.
        /// </summary>
        internal PrinoVexDictEnum<TKey, TValue> m_SysIEnum;
        /// <summary>
        /// Persistence-mode cache of the table's rows, keyed by the parsed base-16 key; built on
        /// the first Search and kept for later ones.
        /// </summary>
        private Dictionary<IntX, TValue> m_objPrevDictCollection = null;
        /// <summary>
        /// Key texts in the order the database returned them; SearchKey treats this list as
        /// ascending by base-16 value.
        /// </summary>
        private ArrayList m_objPrevLstCollection = null;
        
        private int m_intTransactionSize = 0;
        /// <summary>
        /// Entries allowed in one dictionary before Add moves to the next; the test is Count &lt;
        /// MAX_LIMIT, so a dictionary filled by this test holds exactly 20,000,000.
        /// </summary>
        private Int32 MAX_LIMIT = 20000000;

        public Int32 Count
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return m_iTotalCount;
            }
        }

        /// <summary>
        /// Looks only in the in-memory dictionaries; a missing key gives default(TValue), which
        /// cannot be told apart from a stored default value.
        /// </summary>
        public TValue this[TKey key]
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                TValue value = default(TValue);
                TryGetValue(key, out value);
                return value;
            }
        }

        /// <summary>
        /// This is constructor class which calls init function to create database and initializer
        /// dictionary variables.
        /// </summary>
        /// <param name="p_appVariables">Application Variable Object</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LeafNodeDictionaryCollection(ApplicationVariables p_appVariables)
        {
            // The slot count must be set before Init, since initDictionary sizes both arrays from
            // it.
            g_iTotalCollectionCount = 10;
            this.MAX_LIMIT = 20000000;
            this.m_appVariables = p_appVariables;
            this.Init();
        }

        /// <summary>
        /// This function creates a Database with name of extracted GUID.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void CreateDb()
        {
            try
            {
                // With UseAppDirectoryPath true the file goes under a DataBase folder in the
                // working directory; false, or a missing or unparsable setting that throws into
                // the outer catch, puts it in the destination folder. Either way the name is the
                // reader GUID plus .db.
                if (Boolean.Parse(ConfigurationManager.AppSettings["UseAppDirectoryPath"].ToString()))
                {
                    this.m_appVariables.DBPath = Directory.GetCurrentDirectory() + "\\DataBase\\" + this.m_appVariables.m_ReaderGuid.ToString() + ".db";

                    try
                    {
                        // A failure to create the folder is ignored here; the creation below still
                        // runs, and its errors are swallowed too.
                        if (!Directory.Exists(Path.GetDirectoryName(this.m_appVariables.DBPath)))
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(this.m_appVariables.DBPath));
                        }
                    }
                    catch
                    {

                    }
                }
                else
                {
                    this.m_appVariables.DBPath = m_appVariables.m_strDestFolderPath + "\\" + this.m_appVariables.m_ReaderGuid.ToString() + ".db";
                }
            }
            catch (Exception)
            {
                this.m_appVariables.DBPath = m_appVariables.m_strDestFolderPath + "\\" + this.m_appVariables.m_ReaderGuid.ToString() + ".db";
            }

            try
            {
                // An existing file is reused as it is; only a missing one is created.
                if (!File.Exists(this.m_appVariables.DBPath))
                {
                    this.m_appVariables.dbManager.CreateDatabase(m_appVariables.DBPath);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This function checks the EDB file size and decides whether to use persistence
        /// or memory.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Init()
        {
            // FileInfo.Length throws if the EDB file does not exist, and nothing here catches it,
            // so the constructor fails in that case.
            FileInfo objFInfo = new FileInfo(this.m_appVariables.m_strEdbPath);
            // Integer division by 2^30 gives whole gigabytes rounded down: a 1.5 GB file gives 1
            // and anything under 1 GB gives 0.
            long Filesize = objFInfo.Length / 1073741824; //Converting to GB
            // Memory mode builds the dictionary chain; persistence mode instead creates the
            // database file and leaves the dictionary fields null.
            if (Filesize < 0)
            {
                this.m_appVariables.m_blPersist = false;
                this.initDictionary();
            }
            else
            {
                this.m_appVariables.m_blPersist = true;
                CreateDb();
            }
        }

        /// <summary>
        /// This function initializes dictionary variable for storing results in RAM.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void initDictionary()
        {
            this.m_iTotalCount = 0;
            this.m_iCurrentDictInUse = 0;
            this.m_DictArrList = new Dictionary<TKey, TValue>[g_iTotalCollectionCount];
            this.m_arlLocalKeys = new ArrayList[g_iTotalCollectionCount];
            // Only the first dictionary and key list exist at the start; InitNextDict creates the
            // rest on demand.
            this.m_DictArrList[this.m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
            this.m_arlLocalKeys[this.m_iCurrentDictInUse] = new ArrayList();
            // The enumerator receives the two array objects themselves, so dictionaries that
            // InitNextDict later stores into them are visible to it.
            m_SysIEnum = new PrinoVexDictEnum<TKey, TValue>(m_DictArrList, m_arlLocalKeys);
        }


        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static Boolean createDBConnetion(ApplicationVariables m_appVariables)
		{
			return false;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ExecuteQueryWrapper(String query)
        {
        }

        /// <summary>
        /// This function returns value for given key.
        /// </summary>
        /// <param name="key">Key as a integer</param>
        /// <returns>Value as object</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool TryGetValue(TKey key, out TValue value)
        {
            Boolean keyFound = false;
            value = default(TValue);
            try
            {
                // Dictionaries are tried oldest first and empty ones are skipped; the first hit
                // wins, so a key added again after a rollover (Add only checks the newest
                // dictionary for duplicates) returns its older value.
                for (int iDictCnt = 0; iDictCnt <= m_iCurrentDictInUse; iDictCnt++)
                {
                    if (this.m_DictArrList[iDictCnt].Count > 0)
                    {
                        // A miss leaves value at default(TValue), since Dictionary.TryGetValue
                        // resets it.
                        keyFound = this.m_DictArrList[iDictCnt].TryGetValue(key, out value);
                        if (keyFound)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception excep)
            {
                // Any exception, such as the dictionary array being null in persistence mode, is
                // logged and gives false.
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                return false;
            }

            return keyFound;
        }


        /// <summary>
        /// This function returns weather given key is present in dictionary or not.
        /// </summary>
        /// <param name="key">Key as integer</param>
        /// <returns>Boolen denoting weather key is present or not.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean ContainsKey(TKey key)
        {
            TValue value = default(TValue);
            Boolean keyFound = false;
            // In persistence mode no lookup is made and the answer is false.
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    keyFound = this.TryGetValue(key, out value);
                }
                catch (Exception excep)
                {
                    ObjectHolder.m_objLogFile.Info(excep.Message);
                    ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                    return false;
                }
            }

            return keyFound;
        }

        /// <summary>
        /// This function commits data in database.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Commit()
        {
            try
            {
                if (this.m_appVariables.m_blPersist)
                {
                    // Commits the transaction held on the shared command object; nothing happens
                    // in memory mode or when no transaction is set, and commit errors are
                    // discarded.
                    if (this.m_appVariables.m_objCommand.Transaction != null)
                        this.m_appVariables.m_objCommand.Transaction.Commit();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This function adds data in database or dictionary
        /// </summary>
        /// <param name="tabId">Tab Id under which the data has to be inserted</param>
        /// <param name="key">Key of Data</param>
        /// <param name="value">Value of Data</param>
        /// <returns>boolean denoting weather addition was success.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean Add(Int32 tabId, TKey key, TValue value)
        {
            bool Result = false;
            try
            {
                if (!m_appVariables.m_blPersist)
                {
                    // Compares against the newest dictionary only; once it holds MAX_LIMIT entries
                    // the next Add opens a new one, and when all slots are used the entry is
                    // dropped and false returned.
                    if (this.m_DictArrList[this.m_iCurrentDictInUse].Count < this.MAX_LIMIT)
                    {
                        // A key already present in the newest dictionary makes Dictionary.Add
                        // throw, so this returns false and the total count is not raised.
                        Result = this.addDictKeyVal(key, value);
                    }
                    else
                    {
                        if (InitNextDict())
                        {
                            Result = addDictKeyVal(key, value);
                            ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + this.m_iCurrentDictInUse.ToString());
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
                        // Recorded before the call so Search and GetAllLeafPages use this table
                        // even if the insert fails.
                        this.m_iTableId = tabId;
                        // The insert is queued and written in batches. AddPageOffsetToDataBase
                        // returns false when it, or the batch it completed, failed.
                        Result = this.m_appVariables.dbManager.AddPageOffsetToDataBase(tabId, key, value);
                    }
                    catch (Exception excep)
                    {
                        ObjectHolder.m_objLogFile.Info(excep.Message);
                        ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                    }
                }
            }
            catch (Exception excep)
            {
                Result = false;
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
            }
            // Only a true result counts, so m_iTotalCount tracks successful inserts.
            if (Result)
            {
                this.m_iTotalCount++;
            }
            return Result;
        }

        /// <summary>
        /// This function creates new Dictionary in which data can be added
        /// </summary>
        /// <returns>boolean denoting weather addition was success.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool InitNextDict()
        {
            bool result = false;
            try
            {
                // With 10 slots the last usable index is 9: at index 9 the test 10 < 10 fails and
                // the method returns false without changing anything.
                if (this.m_iCurrentDictInUse + 1 < this.g_iTotalCollectionCount)
                {
                    this.m_iCurrentDictInUse = this.m_iCurrentDictInUse + 1;
                    this.m_DictArrList[this.m_iCurrentDictInUse] = new Dictionary<TKey, TValue>();
                    this.m_arlLocalKeys[this.m_iCurrentDictInUse] = new ArrayList();
                    result = true;
                }
            }
            catch (Exception) { }
            return result;
        }

        /// <summary>
        /// This function adds data in database or dictionary
        /// </summary>
        /// <param name="key">Key of Data</param>
        /// <param name="value">Value of Data</param>
        /// <returns>boolean denoting weather addition was success.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean addDictKeyVal(TKey key, TValue value)
        {
            bool Result = false;
            try
            {
                // The dictionary is written first: if its Add throws, for example on a duplicate
                // key, the key list is left untouched and the two stay in step.
                this.m_DictArrList[this.m_iCurrentDictInUse].Add(key, value);
                this.m_arlLocalKeys[this.m_iCurrentDictInUse].Add(key);
                Result = true;
            }
            catch (Exception excep)
            {
                // Matches by exact type name, so only OutOfMemoryException itself triggers a
                // rollover and derived types fall to the logging branch. The retry recurses at
                // most once per free slot.
                if (excep.GetType().ToString().CompareTo("System.OutOfMemoryException") == 0)
                {
                    if (InitNextDict())
                    {
                        Result = addDictKeyVal(key, value);
                        ObjectHolder.m_objLogFile.Fatal("New dictionary added. New count : " + this.m_iCurrentDictInUse.ToString());
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Fatal("last dictionary reached");
                    }
                }
                else
                {
                    ObjectHolder.m_objLogFile.Error("Collection error");
                    ObjectHolder.m_objLogFile.Error(excep.Message);
                    ObjectHolder.m_objLogFile.Error(excep.StackTrace);
                }
            }
            return Result;
        }


        /// <summary>
        /// This function sorts the key list in memory.
        /// This function is not used when we goto persistence
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SortAllArrayLists()
        {
            if (m_appVariables.m_blPersist) return;
            int iCnt = 0;
            try
            {
                // Search binary-searches these lists, so this must run after the last in-memory
                // Add; a stop request returns early and leaves the remaining lists unsorted.
                for (iCnt = 0; iCnt <= this.m_iCurrentDictInUse; iCnt++)
                {
                    if (m_appVariables.isStopEventRaised) return;
					this.m_arlLocalKeys[iCnt].Sort();
                }
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
            }
        }

        /// <summary>
        /// This function search the value for given key and give the neighbours of founded key.
        /// </summary>
        /// <param name="key">Key of Data</param>
        /// <param name="value1">Output variable which provides value for given key</param>
        /// <param name="value2">Output variable which provides previous value for given key if present</param>
        /// <returns>boolean denoting weather search was true.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean Search(TKey key, out TValue value1, out TValue value2)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            Boolean retVal = false;
            int MatchIndex = 0;
            int iCnt = 0;
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    // Only the newest dictionary gets an exact lookup; a hit returns at once with
                    // value2 left at its default.
                    if (this.m_DictArrList[this.m_iCurrentDictInUse].TryGetValue(key, out value1))
                    {
                        return true;
                    }

                    for (iCnt = 0; iCnt <= m_iCurrentDictInUse; iCnt++)
                    {
                        if (m_appVariables.isStopEventRaised) break;
                        // High is Count, one past the last index, so SearchKey can return Count
                        // when every key is smaller than the one sought.
                        MatchIndex = this.SearchKey(0, this.m_arlLocalKeys[iCnt].Count, this.m_arlLocalKeys[iCnt], key);
                        // SearchKey gives -1 only on a stop request or an exception. A dictionary
                        // ends this loop when the key is not above all its keys, or when it is the last.
                        if (MatchIndex != -1 && (MatchIndex < this.m_arlLocalKeys[iCnt].Count || iCnt == m_iCurrentDictInUse))
                        {
                            break;
                        }
                    }
                    if (MatchIndex != -1)
                    {
                        // The key is above every key in the chosen list: value1 takes the last
                        // entry and value2 the one before it. This needs at least two keys; with
                        // fewer, the negative index throws into the catch and false is returned.
                        // Example: sorted hex keys 10, 20, 30 and key 40 give MatchIndex 3, so
                        // value1 is the value for 30 and value2 the value for 20.
                        if (MatchIndex == this.m_arlLocalKeys[iCnt].Count)
                        {
                            TKey GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex - 1];
                            value1 = this.m_DictArrList[iCnt][GetKey];
                            GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex - 2];
                            value2 = this.m_DictArrList[iCnt][GetKey];
                            retVal = true;
                            return retVal;
                        }
                        else
                        {
                            // Otherwise MatchIndex is the first key not below the search key:
                            // value1 is its value and value2 the preceding key's, unless
                            // MatchIndex is 0. Example: hex keys 10, 20, 30 and key 18 give index
                            // 1, so value1 belongs to 20 and value2 to 10.
                            TKey GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex];
                            value1 = this.m_DictArrList[iCnt][GetKey];
                            retVal = true;
                            if (MatchIndex - 1 >= 0)
                            {
                                GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex - 1];
                                value2 = this.m_DictArrList[iCnt][GetKey];
                            }
                        }                        
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");
                    }
                }
                catch (Exception excep)
                {
                    ObjectHolder.m_objLogFile.Info(excep.Message);
                    ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                }
            }
            else
            {
                try
                {
                    ArrayList arlkeys = new ArrayList();
                    if (m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    //SearchKey from DB
                    if (this.m_objPrevDictCollection == null && this.m_objPrevLstCollection == null)
                    {
                        this.m_objPrevDictCollection = new Dictionary<IntX, TValue>();
                        this.m_objPrevLstCollection = new ArrayList();
                        foreach (DataRow dRow in this.m_appVariables.dbManager.SearchLocalKeytoTheDataBase(m_iTableId).Tables[0].Rows)
                        {
                            if (m_appVariables.isStopEventRaised)
                            {
                                break;
                            }
                            // A key already cached keeps its first value, but every row's key text
                            // is appended to the list, so repeated keys appear there more than
                            // once; texts such as 0A and A parse to the same value and count as
                            // repeats.
                            if (!this.m_objPrevDictCollection.ContainsKey(IntX.Parse(dRow[0].ToString(), 16)))
                            {
                                object objValue = dRow[1];
                                // The value is converted to Int32 and then cast to TValue, which
                                // throws InvalidCastException into the catch unless TValue can
                                // hold a boxed Int32, such as int or object.
                                this.m_objPrevDictCollection.Add(IntX.Parse(dRow[0].ToString(), 16), (TValue)Convert.ChangeType(objValue, TypeCode.Int32));
                            }
                            this.m_objPrevLstCollection.Add(dRow[0]);
                        }
                    }
                    // High is the last index here, not Count, so the result stays inside the list:
                    // the first key not below the search key, or the last index when all are
                    // smaller. An empty table makes SearchKey return -1, and the indexing below
                    // then throws into the catch, giving false.
                    MatchIndex = this.SearchKey(0, this.m_objPrevLstCollection.Count - 1, this.m_objPrevLstCollection, key);
                    string PrevKey = "";
                    string NextKey = "";
                    // Unlike the memory branch, value1 here is the entry before MatchIndex and
                    // value2 the entry at it; at index 0 value1 is the first entry and value2
                    // stays default. The string casts need the key column to hold text. Example:
                    // hex keys 10, 20, 30 and key 18 give index 1, so value1 belongs to 10 and
                    // value2 to 20.
                    if (MatchIndex == 0)
                    {
                        PrevKey = (string)this.m_objPrevLstCollection[MatchIndex];
                    }
                    else
                    {
                        PrevKey = (string)this.m_objPrevLstCollection[MatchIndex - 1];
                        NextKey = (string)this.m_objPrevLstCollection[MatchIndex];
                    }
                    if (m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    // Only finding the previous key sets the result; the lookup for value2 does
                    // not affect it.
                    if (!string.IsNullOrEmpty(PrevKey))
                    {
                        retVal = this.m_objPrevDictCollection.TryGetValue(Oyster.Math.IntX.Parse(PrevKey, 16), out value1);
                    }
                    if (!string.IsNullOrEmpty(NextKey))
                    {
                        this.m_objPrevDictCollection.TryGetValue(Oyster.Math.IntX.Parse(NextKey, 16), out value2);
                    }
                }
                catch (Exception excep)
                {
                    ObjectHolder.m_objLogFile.Info(excep.Message);
                    ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                }
            }
            return retVal;
        }

        /// <summary>
        /// This function executes Binary search on a list (key).
        /// </summary>
        /// <param name="p_intLow">Start index of list</param>
        /// <param name="p_intHigh">End index of list</param>
        /// <param name="p_arlKeys">List on which binary search has to performed.</param>
        /// <param name="p_Key">Key which has to be searched</param>
        /// <returns>Integer index of key found otherwise -1 returned</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private int SearchKey(int p_intLow, int p_intHigh, ArrayList p_arlKeys, TKey p_Key)
        {
            // Recursive lower-bound search over [p_intLow, p_intHigh]: it returns the first index
            // whose key, parsed as base 16, is not below p_Key, or p_intHigh when none is. While
            // p_intLow ≤ p_intHigh the midpoint stays below p_intHigh, so p_intHigh itself is
            // never read and may be one past the end. Example: keys 1, 5, 9, key 6, range 0 to 3:
            // mid 1 (5 < 6) gives low 2; mid 2 (9 ≥ 6) gives high 2; low equals high, so 2 is
            // returned.
            int intResult = -1;
            // Parsed outside the try, so any exception from parsing p_Key reaches the caller
            // instead of becoming -1.
            IntX intxKey = IntX.Parse(p_Key.ToString(), 16);
            try
            {
                // A stop request yields -1, as does any exception below.
                if (m_appVariables.isStopEventRaised)
                {
                    return intResult;
                }
                if (p_intLow == p_intHigh)
                {

                    return p_intLow;
                }
                if (IntX.Parse(p_arlKeys[p_intLow + (p_intHigh - p_intLow) / 2].ToString(), 16) >= intxKey)
                {
                    p_intHigh = p_intLow + (p_intHigh - p_intLow) / 2;
                }
                else
                {
                    p_intLow = p_intLow + (p_intHigh - p_intLow) / 2 + 1;
                }
                // Each call halves the range, so the depth stays near log2 of the list size, about
                // 25 for 20,000,000 keys.
                return this.SearchKey(p_intLow, p_intHigh, p_arlKeys, p_Key);
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
            }
            return intResult;
        }

        /// <summary>
        /// This function provides the list value for column name ObjectPageNum
        /// which has PageType as LeafPages.
        /// </summary>
        /// <returns>List containing ObjectPageNum for given TabId</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ArrayList GetAllLeafPages()
        {
            ArrayList result = new ArrayList();
            Int64 tmpData = 0;
            try
            {
                if (m_appVariables.isStopEventRaised)
                {
                    return result;
                }

                // Queries the database for the current table id whatever the mode, and takes
                // column 1 of each row.
                foreach (DataRow dRow in this.m_appVariables.dbManager.GetAllLeafPagesForTabIdFromDataBase(m_iTableId).Tables[0].Rows)
                {
                    if (m_appVariables.isStopEventRaised)
                    {
                        break;
                    }
                    // An unboxing cast: a column value not stored as Int64 throws, and the catch
                    // returns the pages gathered so far.
                    tmpData = (Int64)dRow[1];
                    result.Add(tmpData);
                }
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void CloseCollection()
        {
        }

        /// <summary>
        /// This function search the value for given key and give the neighbours of founded key towards testing.
        /// </summary>
        /// <param name="key">Key of Data</param>
        /// <param name="value1">Output variable which provides value for given key</param>
        /// <param name="value2">Output variable which provides previous value for given key if present</param>
        /// <param name="value3">Output variable which provides next value for given key if present</param>
        /// <returns>boolean denoting weather search was true.</returns>
        /// <returns>false if any exception is raised.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean SearchTest(TKey key, out TValue value1, out TValue value2, out TValue value3)
        {
            value1 = default(TValue);
            value2 = default(TValue);
            value3 = default(TValue);
            Boolean retVal = false;
            int MatchIndex = 0;
            int iCnt = 0;
            if (!m_appVariables.m_blPersist)
            {
                try
                {
                    // SearchKey returns -1 only on a stop request or an exception, so this loop
                    // normally ends at the first dictionary and the others are not searched.
                    for (iCnt = 0; iCnt <= m_iCurrentDictInUse; iCnt++)
                    {
                        MatchIndex = this.SearchKey(0, this.m_arlLocalKeys[iCnt].Count, this.m_arlLocalKeys[iCnt], key);
                        if (MatchIndex != -1)
                        {
                            break;
                        }
                    }
                    if (MatchIndex != -1)
                    {
                        // value1 is the entry at MatchIndex, value2 the one before and value3 the
                        // one after, each only when that index lies inside the list; MatchIndex
                        // equals Count when every key is smaller, and the indexer then throws into
                        // the catch.
                        TKey GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex];
                        value1 = this.m_DictArrList[iCnt][GetKey];
                        if (MatchIndex - 1 >= 0)
                        {
                            GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex - 1];
                            value2 = this.m_DictArrList[iCnt][GetKey];
                        }
                        if (MatchIndex + 1 <= this.m_arlLocalKeys[iCnt].Count - 1)
                        {
                            GetKey = (TKey)this.m_arlLocalKeys[iCnt][MatchIndex + 1];
                            value3 = this.m_DictArrList[iCnt][GetKey];
                        }
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Info("Wrong Index from Arraylist, SearchKey fail");
                    }
                }
                catch (Exception excep)
                {
                    ObjectHolder.m_objLogFile.Info(excep.Message);
                    ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                }
            }
            else
            {
                try
                {
                    ArrayList arlkeys = new ArrayList();
                    Dictionary<IntX, TValue> arlRecord = new Dictionary<IntX, TValue>();
                    try
                    {
                        string tstr = "select * from Tab" + this.m_iTableId.ToString();
                        lock (this.m_appVariables.lock_Transaction)
                        {
                        }

                        arlkeys.Sort(new CustomComparer());
                        MatchIndex = this.SearchKey(0, arlkeys.Count - 1, arlkeys, key);

                        string PrevKey = "";
                        string CurrKey = "";

                        if (MatchIndex == 0)
                        {
                            PrevKey = (string)arlkeys[MatchIndex];
                        }
                        else
                        {
                            PrevKey = (string)arlkeys[MatchIndex - 1];
                            CurrKey = (string)arlkeys[MatchIndex];
                        }

                        string tstr1 = "select * from Tab" + this.m_iTableId.ToString();
                        lock (this.m_appVariables.lock_Transaction)
                        {
                        }

                    }
                    catch (Exception excep)
                    {
                        ObjectHolder.m_objLogFile.Info(excep.Message);
                        ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                    }
                }
                catch (Exception excep)
                {
                    ObjectHolder.m_objLogFile.Info(excep.Message);
                    ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                }
            }
            return retVal;
        }

        /// <summary>
        /// This function returns object of PrinoVex dictionary enumerator class.
        /// </summary>
        /// <returns>PrinoVex dictionary enumerator class object</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PrinoVexDictEnum<TKey, TValue> GetEnumerator()
        {
            // Returns the one enumerator built by initDictionary, not a fresh one, so every caller
            // shares it; in persistence mode it is null.
            return m_SysIEnum;
        }

        /// <summary>
        /// This function clears the variables this class object.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Clear()
        {
            try
            {
                // Only the enumerator and the count are reset here; m_iCurrentDictInUse and any
                // persisted rows are left as they are.
                this.m_SysIEnum.Clear();
                this.m_iTotalCount = 0;
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
            }
        }

        /// <summary>
        /// This function removes key and value for given key.
        /// </summary>
        /// <param name="key">Key ulong</param>
        /// <returns>Boolean indicating weather removing of key and value is success or failure.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Boolean Remove(TKey key)
        {
            Boolean bRetVal = false;
            try
            {
                // Removal is delegated to the enumerator; the count drops only on success and
                // never below zero.
                bRetVal = this.m_SysIEnum.Remove(key);
                if (bRetVal)
                {
                    if (this.m_iTotalCount > 0)
                    {
                        this.m_iTotalCount--;
                    }
                }
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Info(excep.Message);
                ObjectHolder.m_objLogFile.Info(excep.StackTrace);
                return false;
            }
            return bRetVal;
        }
    }
}
