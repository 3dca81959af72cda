/*
 * Holds the state of one reader session in public and internal fields that other engine code reads
 * and writes directly. It has no methods and no behaviour of its own beyond field initializers.
 * The fields cover recovered page and record lookup tables, folder, message and attachment maps,
 * database handles and a DatabaseManager, source stream handles, decryption settings, and scan
 * settings and progress counters. Most collections are created empty when the object is built,
 * while the offset lists, streams and helpers start as null until something assigns them.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using PrinoVex.Recovery.Edb;
using TORTEZA.SysReader2Helper;

using TORTEZA.DalvoNix;

namespace EdbEngine
{
    [Serializable]
    public class ApplicationVariables
    {
        #region All Checked - To Be Faster!
        public bool isReaderDemo = false;
        #region Persistence Object
        /// <summary>
        /// Leaf and long-value page tables start empty; Hashtable keys and values are untyped, so
        /// callers must cast what they read back.
        /// </summary>
        public Hashtable m_hshLeafPages = new Hashtable();
        public Hashtable m_hshLongValuePages = new Hashtable();
        public ArrayList m_arlTables = new ArrayList();
        public bool m_blPersist = false;
        public bool IsConnected = false;
        public string DBPath = "";
        internal DbObjects m_objDB = new DbObjects();
        internal IDbCommand m_objCommand = null;
        internal IDbConnection m_objConnection = null;
        internal IDbTransaction m_objTrtansaction = null;
        #endregion

        #region Search Object
        internal Dictionary<string, object> m_dictOrphanFolders = new Dictionary<string, object>();
        public Dictionary<string, String> fromFieldMapping_1 = new Dictionary<string, string>();
        public Dictionary<string, String> fromFieldMapping_2 = new Dictionary<string, string>();
        public Dictionary<string, String> fromFieldMapping_3 = new Dictionary<string, string>();
        public Hashtable hshMailbox = new Hashtable();
        public Hashtable m_hshTabNameMap = new Hashtable();
        public Hashtable m_hshEDBTable = new Hashtable();
        public Hashtable m_hshAttachmentMap = new Hashtable();
        internal StreamObject m_objStream = new StreamObject();
        internal object m_objE01Stream = null;
        internal object m_objVMDKStream = null;
        internal object m_objDDStream = null;
        public Hashtable m_hshEmbeddedAttachment = new Hashtable();
        public Hashtable m_hshMessageMap = new Hashtable();
        public Hashtable m_hshAlternateMap = new Hashtable();
        public Hashtable hshFidDatatableMap = new Hashtable();
        public Hashtable FolderIdToMailboxMap = new Hashtable();
        public Hashtable hshEDBPublicFolder = new Hashtable();
        public Hashtable hshPsuedoIndexTableNameToFolderMap = new Hashtable();
        public Dictionary<string, uint> m_dicFolderIdNdItemCount = new Dictionary<string, uint>();
        /// <summary>
        /// The only concurrent collection here; it supports parallel adds and reads without an
        /// outside lock, unlike the Hashtables and Dictionaries around it.
        /// </summary>
        internal ConcurrentDictionary<string, AttachmentDateTimeMap> m_dictAttachmentIDMap =
            new ConcurrentDictionary<string, AttachmentDateTimeMap>();
        public Hashtable m_HashFolderIdNdItemCount = new Hashtable();
        public Guid m_ReaderGuid;
        public string m_strDestFolderPath;
        public bool m_generateEmlFile = true;
        public bool m_generateICSFile = false;

        /// <summary>
        /// Plain objects meant as lock targets; they guard nothing unless every writer of the
        /// matching collection locks the same instance.
        /// </summary>
        public object lock_hshMessageMap = new object();
        public object lock_hshAttachmentMap = new object();
        public object lock_Transaction = new object();
        public bool m_isViewTablePopulation = false;

        public Hashtable m_publicFolderParamsMap = new Hashtable();
        internal EdbHelper m_objHelper = null;
        /// <summary>
        /// Built with the parameterless constructor, so it uses a default DataAccessLayer until a
        /// database is created through it.
        /// </summary>
        internal DatabaseManager dbManager = new DatabaseManager();
        /// <summary>
        /// KeyAndPassword does not override Equals or GetHashCode, so lookups in this dictionary
        /// match only the same instance, not an equal key file and password.
        /// </summary>
        public Dictionary<KeyAndPassword, EncryptedAlgorithm> m_dictionaryDecryptionData = new Dictionary<KeyAndPassword, EncryptedAlgorithm>();

        public class KeyAndPassword
        {
            public string m_KeyFilePath;
            public string m_Password;
            public KeyAndPassword()
            { }
        }
        public enum EncryptedAlgorithm
        {
            SMIME,
            OpenPGP
        }

        #endregion
        #endregion

        #region Variables used for Scanning via MEX UI
        public object EdbHelper_locker = new object();
        /// <summary>
        /// Starts at 1; it is a plain field, so any scan code that divides work by it relies on it
        /// never being set to zero.
        /// </summary>
        public int m_totalNumThreads = 1;
        public long m_lngNewPercentage = 0;
        public int Percent = 0;
        public int m_intCurrentPage = 0;
        public long m_lngTotalNoOfPages = 0;
        public long m_lngPagesPerThread = 0;
        public long m_lngFileSize = 0;
        /// <summary>
        /// These four offset and size lists stay null until assigned, so readers must check for
        /// null before indexing them.
        /// </summary>
        public List<long> m_lngOffsets = null;
        public List<long> m_lngSizes = null;
        public List<long> m_lngSTMOffsets = null;
        public List<long> m_lngSTMSizes = null;
        public object ObjectHolder_locker = new object();
        public string m_strEdbPath = "";
        public bool VerifyUnicode = false;

        public bool isPublicFolderScan = false;
        public bool m_bIsAdvanceScan = false;
        public bool m_bIsAdvanceScanInProgress = false;
        public bool m_bIsLargeFile = false;
        /// <summary>
        /// Stays null until a view-table folder is chosen.
        /// </summary>
        public FolderID viewTableFolderID = null;
        internal string m_publicFolderMailboxID = "";
        public int m_formatVersion = 0;
        public int m_intPageSize = 0;
        public int m_intHeaderSize = 0;
        public int m_intPgBodySize = 0;
        public string strStmPath;
        public bool isStopEventRaised = false;
        public bool m_SkipSystemFolder = false;
        public scanObject m_oScanObject = null;
        #endregion
    }
}
