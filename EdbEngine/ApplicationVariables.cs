#if E01_VMDK_DD_STREAMS // the E01/VMDK/DD stream holders: nothing creates them, and their libraries are not here
using TORTEZA.DDStreamReader;
#endif
using TORTEZA.MailExaminerCommon;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
#if E01_VMDK_DD_STREAMS
using NPS.Libewfcs;
using NPS.Libewfcs.StreamService;
#endif
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using PrinoVex.Recovery.Edb;
#if E01_VMDK_DD_STREAMS
using VMDKStreamReader;
#endif

namespace EdbEngine
{
    [Serializable]
    class OleDbObjects
    {
        internal OleDbCommand m_objCommand = null;
        internal OleDbConnection m_objConnection = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OleDbObjects()
        {
            m_objCommand = null;
            m_objConnection = null;
        }
        /// <summary>
        /// Copies references only, so both instances share one command and connection. Closing or
        /// disposing through either affects the other. A null argument throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal OleDbObjects(OleDbObjects p_objToCopy)
        {
            m_objCommand = p_objToCopy.m_objCommand;
            m_objConnection = p_objToCopy.m_objConnection;
        }
    }

    [Serializable]
    class DbObjects
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DbObjects()
        {
            
        }
    }

    [Serializable]
    class StreamObject
    {
        internal System.IO.FileStream m_objFileStream = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal StreamObject()
        {
            m_objFileStream = null;
        }
    }

#if E01_VMDK_DD_STREAMS
    /// <summary>
    ///  object to hold E01StreamReader
    /// </summary>
    class E01StreamObject
    {
        internal EWFImageStream m_objEWFStream = null;

        internal EWFImageReader m_objEWFReader = null;

        internal EWFSegmentFileStreamProvider m_objEWFSEgProvider = null;

        /// <summary>
        /// Each object is built on the previous one: the provider feeds the reader, and the stream
        /// reads through the reader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal E01StreamObject(string p_strEdbPath)
        {
            m_objEWFSEgProvider = new EWFSegmentFileStreamProvider();
            
            m_objEWFReader = new EWFImageReader(m_objEWFSEgProvider, p_strEdbPath);
            
            //to increase reader speed.
            m_objEWFReader.DisableAdler32Validation = true;
            
            m_objEWFStream = new EWFImageStream(m_objEWFReader);
        }
    }

    [Serializable]
    class VMDKStreamObject
    {
        internal VMDKStreamReader.VMDKStreamReader f_objVMDKStm = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VMDKStreamObject()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal VMDKStreamObject(string p_strPath)
        {
            f_objVMDKStm = new VMDKStreamReader.VMDKStreamReader(p_strPath);
        }
    }

    [Serializable]
    class ReaderStreamObject
    {
        internal DDStreamReader f_objDDSTream = null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReaderStreamObject()
        {

        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ReaderStreamObject(string p_strPath, long p_lngFileStartOffset)
        {
            f_objDDSTream = new DDStreamReader(p_strPath, p_lngFileStartOffset);
        }
    }

#endif
    /// <summary>
    /// Shared state for one scan. As it is marked Serializable, every field it holds must itself be
    /// serializable for an instance to be saved.
    /// </summary>
    [Serializable]
    public class ApplicationVariables
    {     
        #region fields and properties
        //To allow all possible flags
        public bool isReaderDemo = DemoReader;

        /// <summary>Whether new readers read in demo mode; the start sets it from the licence check (SysUtil.IsFullVersion).</summary>
        public static bool DemoReader = true;
        
        //To store the leaf pages read
        public Hashtable m_hshLeafPages = new Hashtable();

        //To store the leaf pages read
        public Hashtable m_hshLongValuePages = new Hashtable();

        //To store all the tables in MSG file
        public ArrayList m_arlTables = new ArrayList();

        /// <summary>
        /// to hold sqlLite Connection status
        /// </summary>
        public bool IsConnected = false;

        public string DBPath = "";
        //To store all DB Connection objects.
        internal DbObjects m_objDB = new DbObjects();

        /// <summary>
        /// to store DB Connection objects
        /// </summary>
        internal IDbCommand m_objCommand = null;

        /// <summary>
        /// to store DB Connection objects
        /// </summary>
        internal IDbConnection m_objConnection = null;

        /// <summary>
        /// to store DB Connection objects
        /// </summary>
        internal IDbTransaction m_objTrtansaction = null;

        //To store Mailbox Orphan Folders
        internal Dictionary<string, object> m_dictOrphanFolders = new Dictionary<string, object>();

        //To store Attachment LTPG to MessageFolder map
        public Dictionary<string, string> fromFieldMapping_1 = new Dictionary<string, string>();
        public Dictionary<string, string> fromFieldMapping_2 = new Dictionary<string, string>();
        public Dictionary<string, string> fromFieldMapping_3 = new Dictionary<string, string>();

        /// <summary>
        /// A Hashtable tolerates many readers with a single writer, and a Dictionary tolerates
        /// concurrent reads only. Parallel writes to either need outside locking. Only
        /// m_dictAttachmentIDMap is a concurrent collection.
        /// </summary>
        public Hashtable hshMailbox = new Hashtable();

        //To store all the tables in MSG file
        public Hashtable m_hshTabNameMap = new Hashtable();

        //To store all the Message pages by their cDn value.
        public Hashtable m_hshEDBTable = new Hashtable();

        //To store all the attachment in MSG file
        public Hashtable m_hshAttachmentMap = new Hashtable();

        /// <summary>
        /// to store input stream object for EDB file. To read .EDB file
        /// </summary>
        internal StreamObject m_objStream = new StreamObject();


        /// <summary>
        /// to store E01StreamObject
        /// </summary>
        internal object m_objE01Stream = null;
        internal object m_objVMDKStream = null;


        internal object m_objDDStream = null;

        //To store all the Embedded Attachment in MSG file
        public Hashtable m_hshEmbeddedAttachment = new Hashtable();

        //To store all the Embedded Attachment in MSG file
        public Hashtable m_hshMessageMap = new Hashtable();
        
        //To hold AlternateMapping
        public Hashtable m_hshAlternateMap = new Hashtable();

        public Hashtable hshFidDatatableMap = new Hashtable();
        public Hashtable FolderIdToMailboxMap = new Hashtable();
        public Hashtable hshEDBPublicFolder = new Hashtable();
        public Hashtable hshPsuedoIndexTableNameToFolderMap = new Hashtable();

        //to store folderId VS number of items in that folder as per Leaf Page values of TCT
        public Dictionary<string, uint> m_dicFolderIdNdItemCount = new Dictionary<string, uint>();

        //To store all the Attachment in MSG file -- To support common table
        internal ConcurrentDictionary<string, AttachmentDateTimeMap> m_dictAttachmentIDMap = new ConcurrentDictionary<string, AttachmentDateTimeMap>();
        

        //To store all the tables in MSG file
        public Hashtable m_HashFolderIdNdItemCount = new Hashtable();

        public System.Guid m_ReaderGuid;
        public string m_strDestFolderPath;
        public bool m_blPersist = false;
        public bool m_generateEmlFile = true;
        public bool m_generateICSFile = false;

        /// <summary>
        /// Reassigning one of these lock objects while a thread holds it lets a second thread into
        /// the same section, so they must stay fixed once threads start.
        /// </summary>
        public object lock_hshMessageMap = new Object();
        public object lock_hshAttachmentMap = new Object();
        //---For Thread Safe---
        public object lock_Transaction = new object();
        //---Thread Safe End---

        public bool m_isViewTablePopulation=false;
        public FolderID viewTableFolderID;

        public Hashtable m_publicFolderParamsMap = new Hashtable();

        //To perform OLE DB related functions
        internal EdbHelper m_objHelper = null;

        internal DatabaseManager dbManager = new DatabaseManager();

        //To hold the details of Decryption 
        public Dictionary<KeyAndPassword, EncryptedAlgorithm> m_dictionaryDecryptionData = new Dictionary<KeyAndPassword, EncryptedAlgorithm>();

        public enum EncryptedAlgorithm
        {
            SMIME, OpenPGP
        };
        /// <summary>
        /// KeyAndPassword does not override Equals or GetHashCode, so m_dictionaryDecryptionData
        /// compares keys by reference. Two instances with the same path and password are separate
        /// entries, and a lookup needs the very instance that was added.
        /// </summary>
        public class KeyAndPassword
        {
            public string m_KeyFilePath;
            public string m_Password;
        };



        //Thread Safe
        public Object EdbHelper_locker = new Object();
        public int m_totalNumThreads = 1;
        public long m_lngNewPercentage = 0;
        public int Percent = 0;
        public int m_intCurrentPage = 0;
        public long m_lngTotalNoOfPages = 0;
        public long m_lngPagesPerThread = 0;
        public long m_lngFileSize = 0;
        public List<long> m_lngOffsets = new List<long>();
        public List<long> m_lngSizes = new List<long>();

        //For Stream Support
        public List<long> m_lngSTMOffsets = new List<long>();
        public List<long> m_lngSTMSizes = new List<long>();
        //---Thread Safe End---

        public Object ObjectHolder_locker = new Object();
        /// <summary>
        /// it's used to store MDB path which is selected from form
        /// </summary>
        public string m_strEdbPath = "";
        public bool VerifyUnicode = false;


        /// <summary>
        /// it's used to store Page Size whether normal or large
        /// </summary>
        public bool isPublicFolderScan = false;
        public bool m_bIsAdvanceScan = false;
        public bool m_bIsAdvanceScanInProgress = false;
        public bool m_bIsLargeFile = false;
        
        /// <summary>
        /// it's used to store mail box ID
        /// </summary>
        internal string m_publicFolderMailboxID = "";

        /// <summary>
        /// it's used to store format version
        /// </summary>
        public int m_formatVersion = 0;

        /// <summary>
        /// it's used to store format version
        /// </summary>
        public int m_intPageSize = 0;

        /// <summary>
        /// To hold page header size
        /// </summary>
        public int m_intHeaderSize = 0;

        /// <summary>
        /// To hold Body size pg size - header size
        /// </summary>
        public int m_intPgBodySize = 0;

        
        /// <summary>
        /// it's used to store stm file path
        /// </summary>
        public string strStmPath = "";

        public bool isStopEventRaised=false;
        public bool m_SkipSystemFolder = false;
        public scanObject m_oScanObject = null;
        #endregion fields and properties

        #region Constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ApplicationVariables()
        {
            
        }
        #endregion
    }
}
