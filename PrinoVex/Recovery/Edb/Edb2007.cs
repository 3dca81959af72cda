/*
 * Reads a mailbox database file of the 2007 format and reports its mailboxes, folders, items and
 * attachments to subscribers through events. A constructor fixes the page geometry and creates two
 * offset caches. Scan then reads the system tables, or runs an advanced scan through the helper,
 * to fill the mailbox and folder maps in the shared ApplicationVariables, and readMailboxFolders
 * walks the folder tree raising folder events. Later calls such as GetFolderItems, GetMail and the
 * per-type list methods find a folder by mailbox and folder id, rebuild items from its rows, raise
 * attachment events and record message and attachment offsets so GetAttachment can find them
 * later. A stop flag in ApplicationVariables is set by StopProcess and cleared by Reset or
 * DeSerialize; loops check it between items and quit early. Serialize and DeSerialize save and
 * restore the reader guid, both caches and the variables, so a later instance can continue without
 * rescanning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Permissions;
using log4net;
using log4net.Config;
using EdbEngine;

using TORTEZA.DataConnector;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.FileSystemItems;

using TORTEZA.MailExaminerCommon;
using TORTEZA.SysReader2Helper;

using PrinoVex.Archiving.Engine.DataAccessLayer;
using TORTEZA.MessagingHelper;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// A class to manage functions pertaining EDB Engine
    /// </summary>
    [Serializable()]
    public class Edb2007 : IEDBEngine, IReader2, IReader
    {
        #region Private Members

        /// <summary>
        /// Shared state handed to every helper built here (EdbHelper, DBHash, EdbTable): paths,
        /// page sizes, mailbox and folder maps, scan options and the stop flag. DeSerialize
        /// replaces the whole object, so any helper holding the old one must be rebuilt afterwards,
        /// which DeSerialize does.
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();
        /// <summary>
        /// Event handler for Mailbox
        /// </summary>
        public event MailboxFound eGetMailbox;
        /// <summary>
        /// Event handler for Folder
        /// </summary>
        public event FolderFound eGetFolder;
        /// <summary>
        /// Event handler for Mail
        /// </summary>
        public event MailFound eGetMail;
        /// <summary>
        /// Event handler for Attachment
        /// </summary>
        public event AttachmentFound eGetAttachment;
        /// <summary>
        /// Event handler for current scan percentage
        /// </summary>
        public event UpdatePercentage eGetPercentage;
        /// <summary>
        /// Event handler for FolderItemsCompletion 
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;
        /// <summary>
        /// Raised once per distribution list, by raiseDistListEvent during folder reads and by
        /// GetDistributionItemsList when items are fetched by id.
        /// </summary>
        public event DistributionListFound eventDistListFound;
        /// <summary>
        /// Number of folders in the tree, added up by getTotalFolderCount and its counting
        /// overloads of the sub-node walkers; readFoldersForAdvanceScan divides by it to turn
        /// processed folders into a percentage.
        /// </summary>
        internal int m_totalFoldersInEDB = 0;
        /// <summary>
        /// Folders finished so far in an advanced scan; readFoldersForAdvanceScan increments it
        /// after each folder's completion event.
        /// </summary>
        internal int m_currentFolderCountInEDB = 0;
        /// <summary>
        /// Cache from message id (the first column of a folder row) to the EdbMessageOffset of that
        /// message, filled by raiseGenericMsgEvent for every item it dispatches and written out by
        /// Serialize.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Cache keyed by attachment id string. It holds either an AttachmentOffset for a plain
        /// attachment or the EdbMessageOffset of an embedded message; GetAttachment checks the
        /// runtime type of the entry to decide how to read it back.
        /// </summary>
        internal DBHash m_masterAttachmentOffsetHash;

        /// <summary>
        /// Per-item map from embedded attachment id to the offset of the embedded message, rebuilt
        /// by checkEmbededAttachment and then copied into the master attachment cache by the
        /// attachment event methods, so for a given item checkEmbededAttachment has to run before
        /// them.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;

        /// <summary>
        /// Attachment filter for the current scan or folder read, taken from GetParams by Scan and
        /// getFolder and handed by the process methods to the attachment event methods; null means
        /// no filtering.
        /// </summary>
        AttachFilterOptions m_AttachFilter = null;

        /// <summary>
        /// Reader guid backing the m_ReaderGuid property; it is the first part of every mailbox,
        /// folder, item and attachment id this class builds and of every eml file name.
        /// </summary>
        internal Guid m_GUID;
        /// <summary>
        /// Destination folder backing m_strDestFolderPath; eml and ICS output is written under it.
        /// </summary>
        internal string m_strFolderPath;
        internal string m_strSrcFile;
        /// <summary>
        /// Static log named for this engine; the methods here log through
        /// ObjectHolder.m_objLogFile.
        /// </summary>
        internal static ILog m_objLogFile = LogManager.GetLogger("EDB Engine");
        #endregion


        /// <summary>
        /// Database path given at construction; Scan copies it into m_appVariables before reading
        /// and uses it for the size check.
        /// </summary>
        public string m_strEdbPath = "";
        /// <summary>
        /// Exposed only through VerifyUnicode; it starts as true.
        /// </summary>
        private bool g_bVerifyUnicode = true;

        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; }
            set { g_bVerifyUnicode = value; }
        }

        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="Edb2007"/> class.
        /// </summary>
        /// <param name="p_strkey">p_strkey.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null reference is passed to a method that does not accept it as a valid argument</exception>
        /// <exception cref="Exception">Generic exception thrown, always catch the Exception class for all kind of exceptions</exception>
        public Edb2007(string p_strkey)
        {
            // Every constructor first demands that the key argument equal one fixed literal. A
            // null or empty key throws ArgumentNullException, with that null or empty value as the
            // parameter name; any other mismatch throws a plain Exception and the object is never
            // built.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            else if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new System.Exception();
            }
            // Sets up log4net from the application configuration before any logging happens.
            XmlConfigurator.Configure();
            // Records the 2007 format as an integer by calling GetHashCode on the enum value.
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2007.GetHashCode();
            // The DBPath application setting is optional; when it is absent DBPath keeps its
            // default value in ApplicationVariables.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            // The helper and the two caches are created last, after every setting they may read is
            // stored in m_appVariables, which they receive. This key-only form sets no path, page
            // size or reader guid, so m_ReaderGuid stays Guid.Empty and Scan returns false because
            // the destination path is empty.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Edb2007"/> class.
        /// </summary>
        /// <param name="p_strEdbPath">p_strEdbPath.</param>
        /// <param name="p_strDestFolderPath">p_strDestFolderPath.</param>
        /// <param name="p_edbPageSize">p_edbPageSize.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null reference is passed to a method that does not accept it as a valid argument</exception>
        /// <exception cref="Exception">Generic exception thrown, always catch the Exception class for all kind of exceptions</exception>
        public Edb2007(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            else if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new System.Exception();
            }
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2007.GetHashCode();
            // A fresh guid for each instance; it is mirrored into m_appVariables so helpers that
            // build ids use the same value.
            m_ReaderGuid = System.Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            // Derives the companion .stm path from the database path, e.g. C:\data\priv1.edb gives
            // C:\data\priv1.stm. Replace is case-exact and changes every occurrence, so a name in
            // mixed case such as Priv1.Edb keeps its original extension.
            string strSrcPath = Path.GetDirectoryName(p_strEdbPath);
            string strEdbFileName = Path.GetFileName(p_strEdbPath);

            if (strEdbFileName.Contains(".edb"))
                strEdbFileName = strEdbFileName.Replace(".edb", ".stm");
            else if (strEdbFileName.Contains(".EDB"))
                strEdbFileName = strEdbFileName.Replace(".EDB", ".STM");
            m_appVariables.strStmPath = strSrcPath + "\\" + strEdbFileName;

            // Each page has a fixed 40-byte header, and the body size is what is left, e.g. an
            // 8192-byte page gives 8152 bytes of body.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Edb2007"/> class.
        /// </summary>
        /// <param name="p_objCreateParam">p_objCreateParam.</param>
        /// <param name="p_edbPageSize">p_edbPageSize.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null reference is passed to a method that does not accept it as a valid argument</exception>
        /// <exception cref="Exception">Generic exception thrown, always catch the Exception class for all kind of exceptions</exception>
        public Edb2007(CreateParam p_objCreateParam, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            else if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new System.Exception();
            }

            // The file object is optional; when given, AssignFileSysParams copies its actual size
            // and offset and size arrays into m_appVariables before the paths are set.
            if (p_objCreateParam.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParam);
            }

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2007.GetHashCode();
            m_ReaderGuid = System.Guid.NewGuid();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParam.m_strDestinationPath;
            m_strEdbPath = p_objCreateParam.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParam.m_strSourcePath;
            m_appVariables.m_strEdbPath = p_objCreateParam.m_strSourcePath;
            string strSrcPath = Path.GetDirectoryName(p_objCreateParam.m_strSourcePath);
            string strEdbFileName = Path.GetFileName(p_objCreateParam.m_strSourcePath);

            if (strEdbFileName.Contains(".edb"))
                strEdbFileName = strEdbFileName.Replace(".edb", ".stm");
            else if (strEdbFileName.Contains(".EDB"))
                strEdbFileName = strEdbFileName.Replace(".EDB", ".STM");
            m_appVariables.strStmPath = strSrcPath + "\\" + strEdbFileName;

            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);

            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Casts the supplied object to EDBFile, so any other type throws InvalidCastException out
        /// of the constructor. Only size and offset fields are set, and the rest of the setup is
        /// left to the caller.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile l_objFile = null;
            l_objFile = ((EDBFile)p_objCreateParam.m_objFileObject);
            this.m_appVariables.m_lngFileSize = l_objFile.ActualSize;
            this.m_appVariables.m_lngOffsets = l_objFile.Offsets;
            this.m_appVariables.m_lngSizes = l_objFile.Sizes;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="Edb2007"/> class.
        /// </summary>
        /// <param name="p_objDeSerialiseParams">p_objCreateParam.</param>
        /// <param name="p_edbPageSize">p_edbPageSize.</param>
        /// <exception cref="ArgumentNullException">Thrown when a null reference is passed to a method that does not accept it as a valid argument</exception>
        /// <exception cref="Exception">Generic exception thrown, always catch the Exception class for all kind of exceptions</exception>
        public Edb2007(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            // Same key check as the other constructors.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new System.ArgumentNullException(p_strkey);
            }
            else if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new System.Exception();
            }
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2007.GetHashCode();
            // These page sizes are set on the current m_appVariables, which DeSerialize just below
            // replaces, so the sizes saved in the state file are the ones that remain in effect.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            XmlConfigurator.Configure();

            // DeSerialize's return value is not checked here. If it fails after clearing its
            // fields, m_appVariables is null and the next assignment throws out of the
            // constructor; if the file is missing, the fresh variables stay in place.
            this.DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // An existing destination folder from the parameters wins; otherwise output goes to a
            // fixed subfolder of the user's roaming application data folder.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            {
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BRASATRO";
            }
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            // A new source path overrides the saved one only when it is non-empty, so a restored
            // reader can be pointed at a moved database file.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
            {
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }
            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            // DBPath from configuration overrides the restored value when present, before the
            // helper and caches are rebuilt over the restored variables.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }
        #endregion Constructor

        #region Serialize/DeSerialize
        /// <summary>
        /// Serializes the specified f_file path.
        /// </summary>
        /// <param name="f_filePath">f_file path.</param>
        /// <returns>returns bool.</returns>
        public bool Serialize(string f_filePath)
        {
            // Writes five objects in a fixed order: the version string, the reader guid, the
            // message cache, the attachment cache and the variables. DeSerialize reads them back
            // in the same order, so the two methods must change together.
            Stream objStream = null;
            try
            {
                BinaryFormatter objFomatter = new BinaryFormatter();
                if (string.IsNullOrEmpty(f_filePath))
                {
                    // An empty path returns false before any file is created.
                    return false;
                }
                // FileMode.Create truncates an existing state file.
                objStream = File.Open(f_filePath, FileMode.Create);
                objFomatter.Serialize(objStream, "2007");
                objFomatter.Serialize(objStream, m_ReaderGuid);
                objFomatter.Serialize(objStream, m_masterMessageOffsetHash);
                objFomatter.Serialize(objStream, m_masterAttachmentOffsetHash);
                // The streams, helper and database manager are cleared before the variables are
                // written, so they are not part of the saved state and are rebuilt just after.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;
                // A failure here is only logged: the file is left holding the first four objects
                // and the method still returns true.
                try
                {
                    objFomatter.Serialize(objStream, m_appVariables);
                }
                catch (Exception objEx)
                {
                    ObjectHolder.m_objLogFile.Error(objEx.Message);
                    ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                }
                // Only the main stream object, helper and database manager are rebuilt; the other
                // two stream fields stay null after saving.
                m_appVariables.m_objStream = new StreamObject();
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.SqLite);
                return true;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return false;
            }
            finally { if (objStream != null)objStream.Close(); }
        }

        /// <summary>
        /// DeSerializes the specified f_file path.
        /// </summary>
        /// <param name="f_filePath">f_file path.</param>
        /// <returns>Returns bool.</returns>
        public bool DeSerialize(string f_filePath)
        {
            // Restores what Serialize wrote, in the same order. It returns true only when the
            // saved state was an advanced scan and its database file still exists; a normal
            // restore that succeeds still returns false.
            Stream objStream = null;
            bool bRet = false;
            try
            {
                BinaryFormatter objFomatter = new BinaryFormatter();
                // SavedStateBinder is given to the formatter to resolve the types found in the
                // stream.
                objFomatter.Binder = new SavedStateBinder();
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }
                if (!File.Exists(f_filePath))
                {
                    return false;
                }
                // Fields are cleared before reading, so an exception anywhere after this point
                // leaves them null and the method returns false.
                m_appVariables = null;
                m_masterMessageOffsetHash = null;
                m_masterAttachmentOffsetHash = null;
                objStream = File.Open(f_filePath, FileMode.Open);
                // The version string is read to move past it and is not compared.
                string strVersionNo = (string)objFomatter.Deserialize(objStream);
                m_ReaderGuid = (Guid)objFomatter.Deserialize(objStream);
                m_masterMessageOffsetHash = (DBHash)objFomatter.Deserialize(objStream);
                m_masterAttachmentOffsetHash = (DBHash)objFomatter.Deserialize(objStream);
                m_appVariables = (ApplicationVariables)objFomatter.Deserialize(objStream);
                // The caches were saved as separate objects from the variables, so each comes back
                // with its own copy; pointing them at the restored instance makes all three share
                // one state object again.
                m_masterMessageOffsetHash.m_appVariables = m_appVariables;
                m_masterAttachmentOffsetHash.m_appVariables = m_appVariables;

                // The restored variables carry no live stream, since Serialize cleared it, so a
                // new one is attached before anything reads the file.
                m_appVariables.m_objStream = new StreamObject();

                // Set the Engine stop variable to false. 
                // So that the processing and event firing will resume.
                this.raiseStopEvent(false);

                // The helper is rebuilt over the restored variables, since Serialize cleared the
                // old one.
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                // Advanced-scan state needs the database named by DBPath to reopen its database
                // manager.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    ObjectHolder.m_objLogFile.Error("Advance Scan ");
                    if (!File.Exists(m_appVariables.DBPath))
                    {
                        ObjectHolder.m_objLogFile.Error("Database for advance scan is not available. ");
                        bRet = false;
                    }
                    else
                    {
                        m_appVariables.dbManager = new DatabaseManager(m_appVariables.DBPath, StoreType.SqLite);
                        bRet = true;
                    }
                }
                return bRet;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return false;
            }
            finally { if (objStream != null)objStream.Close(); }
        }
        #endregion Serialize/DeSerialize

        #region Functions Read Mailboxes/Folders and stuff
        /// <summary>
        /// Raises one mailbox event per mailbox from the last scan and returns how many were
        /// raised; with no subscriber nothing is raised and the result is 0. A public store is
        /// reported as a single mailbox taken from the entry Scan stored under key 0.
        /// </summary>
        public uint GetAllMailBoxes()
        {
            uint intMailBoxCount = 0;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    EDBPublicFolder objTemp = (EDBPublicFolder)m_appVariables.hshEDBPublicFolder[0];
                    if (objTemp != null)
                    {
                        if (eGetMailbox != null)
                        {
                            Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objTemp.strPublicFolderId), objTemp.Name);
                            objMailbox.m_isPublicStore = true;
                            this.eGetMailbox(objMailbox);
                            intMailBoxCount++;
                        }
                    }
                }
                else
                {
                    foreach (string key in m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox objEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                        if (eGetMailbox != null)
                        {
                            Mailbox objMailbox = new Mailbox(new MailboxID(m_ReaderGuid.ToString(), objEdbMailbox.strMailBoxId), objEdbMailbox.strMailBoxName);
                            eGetMailbox(objMailbox);
                            intMailBoxCount++;
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return intMailBoxCount;
        }

        /// <summary>
        /// Always returns 0; folders are reported through eGetFolder. The third argument tells
        /// readMailboxFolders not to raise mailbox events again and to walk only the mailbox with
        /// the given id.
        /// </summary>
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            uint intRetVal = 0;
            try
            {
                this.readMailboxFolders(m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return intRetVal;
        }
        #endregion Functions Read Mailboxes/Folders and stuff

        #region Functions for Attachment

        /// <summary>
        /// Resolves an attachment by id through the attachment cache. A plain AttachmentOffset is
        /// read from its own table; an embedded-message offset is read from its table, with the
        /// table name Msg replaced by the literal 1-23; an id missing from the cache is also tried
        /// against 1-23. Returns null when the id is null, the stop flag is set, or the read fails.
        /// </summary>
        public Attachment GetAttachment(AttachmentID p_attachmentID)
        {
            Attachment objReturnAttachment = null;
            try
            {
                if (p_attachmentID != null)
                {
                    object objObj = m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                    if (objObj != null)
                    {
                        // The cache holds two unrelated offset types, and the upper-cased runtime
                        // type name decides which read path applies.
                        switch (objObj.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                EdbEngine.AttachmentOffset AttachmentOffset = objObj as AttachmentOffset;
                                if (AttachmentOffset != null)
                                {
                                    if (m_appVariables.isStopEventRaised == true)
                                    {
                                        return objReturnAttachment;
                                    }
                                    // A failed read may still have set the out value, so the
                                    // result is cleared to keep the return null on failure.
                                    if (!EdbAttachment.GetAttachment(AttachmentOffset.m_attachmentId, false, AttachmentOffset.m_TableName, out objReturnAttachment, m_appVariables))
                                    {
                                        objReturnAttachment = null;
                                    }
                                }
                                break;
                            case "EDBMESSAGEOFFSET":
                                EdbEngine.EdbMessageOffset objTemp = objObj as EdbMessageOffset;
                                if (objTemp != null)
                                {
                                    if (objTemp.m_TableName == "Msg")
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out objReturnAttachment, m_appVariables);
                                    }
                                    else
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, objTemp.m_TableName, out objReturnAttachment, m_appVariables);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out objReturnAttachment, m_appVariables);
                    }
                    // The returned attachment takes the caller's id. For an embedded message, the
                    // worker object is swapped for the message it carries, and
                    // checkEmbededAttachment then unwraps any attachments nested inside it.
                    if (objReturnAttachment != null)
                    {
                        objReturnAttachment.Attachment_ID = p_attachmentID;
                        if (objReturnAttachment.IsEmbeded)
                        {
                            objReturnAttachment.EmbeddedMessage = (GenericMessageItem)((EmailItemWorker)objReturnAttachment.EmbeddedMessage).m_oMail;

                            TORTEZA.DalvoNix.GenericMessageItem genericMessageItem = objReturnAttachment.EmbeddedMessage as GenericMessageItem;

                            checkEmbededAttachment(ref genericMessageItem);
                        }                        
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return objReturnAttachment;
        }

        /// <summary>
        /// Returns how many attachments were passed to eGetAttachment. A null result from
        /// GetAttachment is still raised and counted; null ids are skipped; with no subscriber
        /// nothing is read and the result is 0.
        /// </summary>
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            uint uiRetVal = 0;

            try
            {
                if (this.eGetAttachment != null)
                {
                    if (p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                    {
                        foreach (AttachmentID objAttachmentID in p_objAttachmentIds)
                        {
                            // The stop flag is checked before each id, so stopping ends the loop
                            // between attachments.
                            if (m_appVariables.isStopEventRaised == true)
                            {
                                break;
                            }
                            if (objAttachmentID != null)
                            {
                                // Each attachment has its own try, so a failure on one is logged
                                // and the rest still run.
                                try
                                {
                                    Attachment objAttachment = null;
                                    objAttachment = this.GetAttachment(objAttachmentID);
                                    this.eGetAttachment(objAttachment);
                                    objAttachment = null;
                                    uiRetVal++;
                                }
                                catch (Exception objEx)
                                {
                                    ObjectHolder.m_objLogFile.Error(objEx.Message);
                                    ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return 0;
            }
            return uiRetVal;
        }
        #endregion Functions for Attachment

        #region Functions for SecondaryClass

        public event JournalFound eventJournalFound;

        /// <summary>
        /// Fetches one journal item by id, the same way the other typed readers do: find the
        /// folder, build its view table if it is missing, select the row whose Id matches, rebuild
        /// the item, unwrap embedded messages, raise attachment events, then stamp the id, folder
        /// path and folder type. Any failure is logged and gives null.
        /// </summary>
        private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
        {
            JournalItem objJournalItem = null;
            string strJournalId = string.Empty;
            string strFolderId = string.Empty;
            string strMailBoxId = string.Empty;
            EdbMessageOffset objEdbMessageOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            GenericMessageItem objTempGenericMsgItem = null;
            ArrayList alistTempAttachmentOffset = null;

            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                /** Check if the right object is given */
                if (p_objJournalId != null)
                {
                    /** Assign some temp variable */
                    strJournalId = p_objJournalId.strJournalID;
                    strFolderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    strMailBoxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // The stop flag is checked only after the ids are read, so a null folder id
                    // still throws first and is logged.
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objJournalItem;
                    }
                    // All three parts of the id must be non-empty; otherwise nothing is read and
                    // null is returned.
                    if (!(string.IsNullOrEmpty(strJournalId)
                        || string.IsNullOrEmpty(strFolderId)
                        || string.IsNullOrEmpty(strMailBoxId)))
                    {
                        // Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailBoxId, strFolderId);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Single quotes are doubled so the id is a valid DataTable filter
                                // literal, e.g. id ab'c becomes the filter Id = 'ab''c'.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strJournalId.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    //	Get the Journal Item.
                                    objTempEdbFolder.GetJournal(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }
                        // No matching folder or row leaves the item null, and null is returned
                        // before any attachment work.
                        if (objTempGenericMsgItem == null)
                        {
                            return null;
                        }
                        // This must precede the attachment events: it fills
                        // m_embededAttachmentOffset, which raiseAttachmentEventObj copies into the
                        // master cache.
                        checkEmbededAttachment(ref objTempGenericMsgItem);

                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(objTempGenericMsgItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strJournalId, alistTempAttachmentOffset, IPMClassType.Journal, objAttachFilter);
                        }

                        // If the rebuilt item is not a JournalItem, the as cast gives null and the
                        // next line throws; that exception is logged and null is returned.
                        objJournalItem = objTempGenericMsgItem as JournalItem;
                        objJournalItem.Journal_ID = p_objJournalId;
                        if (objTempEdbFolder != null)
                        {
                            objJournalItem.FolderPath = objTempEdbFolder.FolderPath;
                        }
                        // Sets the folder type on the returned id from the folder's container
                        // class.
                        SetFolderTypeInFolderID(ref objJournalItem.Journal_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strJournalId = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objJournalItem;
        }

        /// <summary>
        /// Thin wrapper over readJournal that swallows any exception and returns null instead.
        /// </summary>
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            JournalItem objJournalItem = null;
            try
            {
                objJournalItem = readJournal(p_objJournalID, p_objGetParams);
            }
            catch { }
            return objJournalItem;
        }

        public event NoteFound eventNoteFound;

        /// <summary>
        /// Same steps as readJournal, for sticky notes. If no row matches, the item stays null, the
        /// NoteItem cast gives null, and the id assignment throws into the catch, so the result is
        /// still null.
        /// </summary>
        private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
        {
            NoteItem objNoteItem = null;

            string strNoteId = string.Empty;
            string strFolderId = string.Empty;
            string strMailBoxId = string.Empty;
            EdbMessageOffset objEdbMessageOffset = null;
            GenericMessageItem objTempGenericMsgItem = null;
            ArrayList alistTempAttachmentOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                /** Check if the right object is given */
                if (p_objNoteId != null)
                {
                    /** Assign some temp variable */
                    strNoteId = p_objNoteId.strNoteID;
                    strFolderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    strMailBoxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objNoteItem;
                    }
                    // All three id parts are required, as in readJournal.
                    if (!(string.IsNullOrEmpty(strNoteId)
                        || string.IsNullOrEmpty(strFolderId)
                        || string.IsNullOrEmpty(strMailBoxId)))
                    {
                        // Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailBoxId, strFolderId);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes are doubled in the filter, as in readJournal.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strNoteId.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    //	Get the Note Item.
                                    objTempEdbFolder.GetNote(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }

                        // Runs before the attachment events so the embedded offsets are ready for
                        // them to copy.
                        checkEmbededAttachment(ref objTempGenericMsgItem);

                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(objTempGenericMsgItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strNoteId, alistTempAttachmentOffset, IPMClassType.Note, objAttachFilter);
                        }

                        // A non-NoteItem result becomes null here and ends in the catch, which
                        // returns null.
                        objNoteItem = objTempGenericMsgItem as NoteItem;
                        objNoteItem.Note_ID = p_objNoteId;
                        if (objTempEdbFolder != null)
                        {
                            objNoteItem.FolderPath = objTempEdbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref objNoteItem.Note_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strNoteId = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objNoteItem;
        }

        /// <summary>
        /// GetNote
        /// </summary>
        /// <param name="p_objNoteID"></param>
        /// <returns></returns>
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            NoteItem objNoteItem = null;
            try
            {
                objNoteItem = readNote(p_objNoteID, p_objGetParams);
            }
            catch { }
            return objNoteItem;
        }

        public event TaskFound eventTaskFound;

        /// <summary>
        /// Same steps as readJournal, for tasks, with one extra step: when the caller's object
        /// filter is an email filter, the task must pass it or null is returned. Empty id parts are
        /// rejected before the stop flag is checked.
        /// </summary>
        private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
        {
            TaskItem objTaskItem = null;

            string strTaskID = string.Empty;
            string strFolderID = string.Empty;
            string strMailboxId = string.Empty;
            EdbMessageOffset objEdbMessageOffset = null;
            GenericMessageItem objTempGenericMsgItem = null;
            ArrayList alistTempAttachmentOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            try
            {
                /** Check if the right object is given */
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                    {
                        objAttachFilter = p_oGetParams.AttachFilter;
                    }
                    /** Assign some temp variable */
                    strTaskID = p_objTaskId.strTaskID;
                    strFolderID = p_objTaskId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    // Returns null at once when any id part is missing.
                    if ((string.IsNullOrEmpty(strTaskID)
                        || string.IsNullOrEmpty(strFolderID)
                        || string.IsNullOrEmpty(strMailboxId)))
                    {
                        return objTaskItem;
                    }

                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objTaskItem;
                    }

                    //	Find Folder based on strMailboxId and strFolderId.
                    objTempEdbFolder = this.findFolder(strMailboxId, strFolderID);
                    if (objTempEdbFolder != null)
                    {
                        //	Check if Folder object is fully up.
                        if (objTempEdbFolder.m_dtabItems == null)
                        {
                            // If not then populate it.
                            objTempEdbFolder.getViewTable();
                        }
                        //	Check if the Folder has valid contents
                        if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                        {
                            // Quotes are doubled in the filter, as in readJournal.
                            DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strTaskID.Replace("'", "''") + "'");
                            if (objDataRows != null && objDataRows.Length > 0)
                            {
                                //	Get the Task Item.
                                objTempEdbFolder.GetTask(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                            }
                        }
                    }
                    if (objTempGenericMsgItem == null)
                    {
                        return null;
                    }

                    // A filter that throws is only logged, and the task is then kept as if it had
                    // passed.
                    try
                    {
                        if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                        {
                            if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                            {
                                bool l_bresutl = false;
                                SysReader2CommanMethods objFilter = new SysReader2CommanMethods();
                                // The filter reports through its ref flag; false means the item is
                                // dropped.
                                objFilter.applyFilter(ref l_bresutl, p_oGetParams, objTempGenericMsgItem, MailItemType.Task);
                                if (!l_bresutl)
                                {
                                    return null;
                                }
                            }
                        }
                    }
                    catch (System.Exception l_e)
                    {
                        ObjectHolder.m_objLogFile.Error(l_e.Message + "[GetMail:ApplyFilter]");
                        ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                    }
                    // Must precede the attachment events, as in readJournal.
                    checkEmbededAttachment(ref objTempGenericMsgItem);

                    //	Raise Attachment Events.
                    if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(objTempGenericMsgItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                            objTempEdbFolder.strFolderID, strTaskID, alistTempAttachmentOffset, IPMClassType.Task, objAttachFilter);
                    }

                    // A non-TaskItem result becomes null and ends in the catch, which returns
                    // null.
                    objTaskItem = objTempGenericMsgItem as TaskItem;
                    objTaskItem.Task_ID = p_objTaskId;
                    if (objTempEdbFolder != null)
                    {
                        objTaskItem.FolderPath = objTempEdbFolder.FolderPath;
                    }
                    SetFolderTypeInFolderID(ref objTaskItem.Task_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strTaskID = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objTaskItem;
        }

        /// <summary>
        /// GetTask
        /// </summary>
        /// <param name="p_objTaskID"></param>
        /// <returns></returns>
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            TaskItem objTaskItem = null;
            try
            {
                objTaskItem = readTask(p_objTaskID, p_objGetParams);
            }
            catch { }
            return objTaskItem;
        }

        public event CalendarFound eventCalendarFound;

        /// <summary>
        /// Same steps as readJournal, for appointments, plus the filter step of readTask. After
        /// unwrapping it marks recurring items, applies recurrence and time zone data, and in Full
        /// mode writes an ICS file to the destination folder.
        /// </summary>
        private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
        {
            AppointmentItem objCalItem = null;
            string strCalendarID = string.Empty;
            string strFolderID = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem objTempGenericMsgItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistTempAttachmentOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                /** Check if the right object is given */
                if (p_objCalendarId != null)
                {
                    /** Assign some temp variable */
                    strCalendarID = p_objCalendarId.strCalendarID;
                    strFolderID = p_objCalendarId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objCalItem;
                    }
                    if (!(string.IsNullOrEmpty(strCalendarID)
                        || string.IsNullOrEmpty(strFolderID)
                        || string.IsNullOrEmpty(strMailboxId)))
                    {
                        // Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailboxId, strFolderID);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes are doubled in the filter, as in readJournal.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strCalendarID.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    //	Get the Calendar Item.
                                    objTempEdbFolder.GetCalendar(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }

                        // No folder or row means null is returned before filtering.
                        if (objTempGenericMsgItem == null)
                        {
                            return null;
                        }
                        SysReader2CommanMethods objFilter = null;
                        try
                        {
                            // The filter runs only for an email-type object filter; a false result
                            // drops the item, and an exception is logged and the item kept.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    bool l_bresutl = false;
                                    objFilter = new SysReader2CommanMethods();
                                    objFilter.applyFilter(ref l_bresutl, p_oGetParams, objTempGenericMsgItem, MailItemType.Contact);
                                    if (!l_bresutl)
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (System.Exception l_e)
                        {
                            ObjectHolder.m_objLogFile.Error(l_e.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                        }
                        // Recurrence and time zone handling need a SysReader2CommanMethods
                        // instance even when no filter ran, so one is made here if the filter step
                        // did not make one.
                        if (objFilter == null)
                        {
                            objFilter = new SysReader2CommanMethods();
                        }
                        checkEmbededAttachment(ref objTempGenericMsgItem);
                        objCalItem = objTempGenericMsgItem as AppointmentItem;
                        if (objCalItem != null)
                        {
                            // A non-null RecurrenceState is the sign that the item recurs; only
                            // then is the recurrence pattern applied. The time zone is set for
                            // every appointment.
                            if (objCalItem.RecurrenceState != null)
                            {
                                objCalItem.IsRecurring = true;
                                objFilter.setRecuurence(objCalItem);
                            }
                            objFilter.setTimeZone(ref objCalItem);
                        }
                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            // Attachment events receive the cast AppointmentItem, which is null
                            // when the rebuilt item is some other type.
                            raiseAttachmentEventObj(objCalItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strCalendarID, alistTempAttachmentOffset, IPMClassType.Calendar, objAttachFilter);
                        }

                        if (objCalItem != null)
                        {
                            objCalItem.Appointment_ID = p_objCalendarId;
                        }
                        if (objTempEdbFolder != null)
                        {
                            objCalItem.FolderPath = objTempEdbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref objCalItem.Appointment_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                        if (p_oGetParams != null && objCalItem != null)
                        {
                            // The ICS file is written only in Full mode and only when GetParams
                            // was given.
                            if (p_oGetParams.EnumMode.Equals(Mode.Full))
                            {
                                objFilter = new SysReader2CommanMethods();
                                objFilter.CreateIcsFile(ref objCalItem, m_strDestFolderPath);
                                objFilter = null;
                            }
                        }
                        objFilter = null;
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strCalendarID = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objCalItem;
        }

        /// <summary>
        /// GetCalendar
        /// </summary>
        /// <param name="p_objCalendarID"></param>
        /// <returns></returns>
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            // Thin wrapper over readCalendar; exceptions become a null result.
            AppointmentItem objAppointmentItem = null;
            try
            {
                objAppointmentItem = readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch { }
            return objAppointmentItem;
        }

        public event ContactFound eventContactFound;

        /// <summary>
        /// Same steps as readJournal, for contacts. The folder path goes to the contact's FoldePath
        /// member.
        /// </summary>
        private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
        {
            ContactItem objContactItem = null;
            string strContactId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem objTempGenericMsgItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistTempAttachmentOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strContactID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objContactItem;
                    }
                    /** Check if both the string returned the ID and is not an empty string */
                    if (!(string.IsNullOrEmpty(strContactId)
                        || string.IsNullOrEmpty(strFolderId)
                        || string.IsNullOrEmpty(strMailboxId)))
                    {
                        // Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailboxId, strFolderId);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes are doubled in the filter, as in readJournal.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strContactId.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    //	Get the Contact Item.
                                    objTempEdbFolder.GetContact(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }
                        if (objTempGenericMsgItem == null)
                        {
                            return null;
                        }
                        // Must precede the attachment events, as in readJournal.
                        checkEmbededAttachment(ref objTempGenericMsgItem);


                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(objTempGenericMsgItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strContactId, alistTempAttachmentOffset, IPMClassType.Contact, objAttachFilter);
                        }

                        // A non-ContactItem result becomes null and ends in the catch, which
                        // returns null.
                        objContactItem = objTempGenericMsgItem as ContactItem;
                        objContactItem.Contact_ID = p_objContactId;
                        if (objTempEdbFolder != null)
                        {
                            objContactItem.FoldePath = objTempEdbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref objContactItem.Contact_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strContactId = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objContactItem;
        }
        /// <summary>
        /// GetContact
        /// </summary>
        /// <param name="p_objContactID"></param>
        /// <returns></returns>
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            // Thin wrapper over readContact; exceptions become a null result.
            ContactItem objContactItem = null;
            try
            {
                objContactItem = readContact(p_objContactID, p_objGetParams);
            }
            catch { }
            return objContactItem;
        }

        /// <summary>
        /// Same steps as readContact, with the same folder call to build the item, but the result
        /// must be a DistListItem; attachments are tagged as belonging to a distribution list.
        /// </summary>
        private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
        {
            DistListItem objContactItem = null;
            string strContactId = string.Empty;
            string strFolderId = string.Empty;
            string strMailboxId = string.Empty;
            GenericMessageItem objTempGenericMsgItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistTempAttachmentOffset = null;
            EdbFolder objTempEdbFolder = null;
            AttachFilterOptions objAttachFilter = null;
            try
            {
                if (p_oGetParams != null)
                {
                    objAttachFilter = p_oGetParams.AttachFilter;
                }
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strDistributionListID;
                    strFolderId = p_objContactId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objContactItem;
                    }
                    /** Check if both the string returned the ID and is not an empty string */
                    if (!(string.IsNullOrEmpty(strContactId)
                        || string.IsNullOrEmpty(strFolderId)
                        || string.IsNullOrEmpty(strMailboxId)))
                    {
                        // Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailboxId, strFolderId);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes are doubled in the filter, as in readJournal.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strContactId.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    //	Get the Distribution List Item.
                                    objTempEdbFolder.GetContact(objDataRows[0], out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }
                        if (objTempGenericMsgItem == null)
                        {
                            return null;
                        }
                        checkEmbededAttachment(ref objTempGenericMsgItem);


                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            raiseAttachmentEventObj(objTempGenericMsgItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strContactId, alistTempAttachmentOffset, IPMClassType.DistList, objAttachFilter);
                        }

                        // Anything other than a DistListItem becomes null and ends in the catch,
                        // which returns null.
                        objContactItem = objTempGenericMsgItem as DistListItem;
                        objContactItem.DistList_ID = p_objContactId;
                        if (objTempEdbFolder != null)
                        {
                            objContactItem.FolderPath = objTempEdbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref objContactItem.DistList_ID.m_objFolderID, objTempEdbFolder.strContainerClass);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                strContactId = null;
                objEdbMessageOffset = null;
                objTempEdbFolder = null;
                objAttachFilter = null;
            }
            return objContactItem;
        }

        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            // Thin wrapper over readDistList; exceptions become a null result.
            DistListItem objAppointmentItem = null;
            try
            {
                objAppointmentItem = readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch { }
            return objAppointmentItem;
        }

        /// <summary>
        /// Fetches one mail by id. After the folder lookup and filter it sets the folder type on
        /// the caller's id, raises attachment events, extracts an eml file when GetParams is null
        /// or in Full mode, then stamps the id, eml path and folder path and computes an MD5 value.
        /// Failures are logged and give null.
        /// </summary>
        private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
        {
            Mail objRetVal = null;

            // A null id skips everything, including the stop check, and returns null.
            if (p_objMailId != null)
            {
                string strMailID = string.Empty;
                string strFolderID = string.Empty;
                string strMailboxId = string.Empty;
                string strEmlFilePath = string.Empty;
                EdbFolder objTempEdbFolder = null;
                AttachFilterOptions objAttachFilter = null;
                GenericMessageItem objTempGenericMsgItem = null;
                EdbMessageOffset objEdbMessageOffset = null;
                ArrayList alistTempAttachmentOffset = null;
                try
                {
                    if (p_oGetParams != null)
                    {
                        objAttachFilter = p_oGetParams.AttachFilter;
                    }
                    strMailID = p_objMailId.m_strMailID;
                    strFolderID = p_objMailId.m_objFolderID.m_strFolderID;
                    strMailboxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return objRetVal;
                    }
                    // All three id parts must be non-empty for a read.
                    if (!(string.IsNullOrEmpty(strMailID) || string.IsNullOrEmpty(strFolderID)
                        || string.IsNullOrEmpty(strMailboxId)))
                    {
                        //Find Folder based on strMailboxId and strFolderId.
                        objTempEdbFolder = this.findFolder(strMailboxId, strFolderID);
                        if (objTempEdbFolder != null)
                        {
                            //	Check if Folder object is fully up.
                            if (objTempEdbFolder.m_dtabItems == null)
                            {
                                // If not then populate it.
                                objTempEdbFolder.getViewTable();
                            }
                            //	Check if the Folder has valid contents
                            if (objTempEdbFolder.m_dtabItems != null && objTempEdbFolder.m_dtabItems.Rows.Count > 0)
                            {
                                // Quotes are doubled in the filter, as in readJournal.
                                DataRow[] objDataRows = objTempEdbFolder.m_dtabItems.Select("Id = '" + strMailID.Replace("'", "''") + "'");
                                if (objDataRows != null && objDataRows.Length > 0)
                                {
                                    ////	Get the Mail Item.
                                    objTempEdbFolder.GetMessageAsObject(objDataRows[0], true, out objTempGenericMsgItem, out objEdbMessageOffset, out alistTempAttachmentOffset);
                                }
                            }
                        }
                        // No folder or row gives null before filtering.
                        if (objTempGenericMsgItem == null)
                        {
                            return null;
                        }
                        try
                        {
                            // Only an email-type object filter is applied; a false result drops
                            // the mail, and a filter exception is logged and the mail kept.
                            if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                            {
                                if (p_oGetParams.ObjectFilter.bIsEmailFilter)
                                {
                                    bool l_bresutl = false;
                                    SysReader2CommanMethods objFilter = new SysReader2CommanMethods();
                                    objFilter.applyFilter(ref l_bresutl, p_oGetParams, objTempGenericMsgItem, MailItemType.Email);
                                    if (!l_bresutl)
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (System.Exception l_e)
                        {
                            ObjectHolder.m_objLogFile.Error(l_e.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(l_e.StackTrace.ToString());
                        }
                        // The eml name joins the reader guid and mail id, e.g. destination D:\out,
                        // guid g and id 42 give D:\out\g_42.eml. The path is set on the result
                        // even when no file is extracted.
                        strEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + strMailID + ".eml";
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return objRetVal;
                        }
                        // The caller's own MailID is updated with the folder type of the folder's
                        // container class: Appointment 1, Contact 7, Journal 3, StickyNote 5, Task
                        // 6, anything else 4.
                        switch (objTempEdbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                p_objMailId.m_objFolderID.m_FolderType = (byte)1;
                                break;
                            case "IPF.Contact":
                                p_objMailId.m_objFolderID.m_FolderType = (byte)7;
                                break;
                            case "IPF.Journal":
                                p_objMailId.m_objFolderID.m_FolderType = (byte)3;
                                break;
                            case "IPF.StickyNote":
                                p_objMailId.m_objFolderID.m_FolderType = (byte)5;
                                break;
                            case "IPF.Task":
                                p_objMailId.m_objFolderID.m_FolderType = (byte)6;
                                break;
                            default:
                                p_objMailId.m_objFolderID.m_FolderType = (byte)4;
                                break;
                        }

                        // Embedded offsets must be gathered before raiseAttachmentEvent copies
                        // them into the master cache.
                        checkEmbededAttachment(ref objTempGenericMsgItem);

                        //	Raise Attachment Events.
                        if (objTempEdbFolder != null && alistTempAttachmentOffset != null)
                        {
                            raiseAttachmentEvent(ref objTempGenericMsgItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                objTempEdbFolder.strFolderID, strMailID, alistTempAttachmentOffset, objAttachFilter);
                        }
                        try
                        {
                            bool blnReturn = false;
                            // A null GetParams counts as a full read, so the plain GetMail
                            // overload always extracts the eml file.
                            if (p_oGetParams == null)
                            {
                                blnReturn = true;
                            }
                            if (p_oGetParams != null)
                            {
                                if (p_oGetParams.EnumMode.Equals(Mode.Full))
                                {
                                    blnReturn = true;
                                }
                            }
                            if (blnReturn)
                            {
                                Mail objMailX = objTempGenericMsgItem as Mail;
                                MailManipulator objMMX = new MailManipulator();
                                if (objMailX != null)
                                {
                                    // The helper may return through the ref a different Mail
                                    // object, which then replaces the item; a null from it keeps
                                    // the original.
                                    m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref objMailX, strEmlFilePath, m_strDestFolderPath);
                                    if (objMailX != null)
                                    {
                                        objTempGenericMsgItem = objMailX;
                                    }
                                }
                            }
                        }
                        catch (Exception objEx)
                        {
                            ObjectHolder.m_objLogFile.Error(objEx.Message);
                            ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                        }
                        // A non-Mail result is null here and the next line throws into the catch,
                        // so null is returned.
                        objRetVal = objTempGenericMsgItem as Mail;
                        objRetVal.m_objMailID = p_objMailId;
                        objRetVal.m_strEMLFilePath = strEmlFilePath;
                        objRetVal.m_strFolderPath = objTempEdbFolder.FolderPath;
                        MailManipulator objMM = new MailManipulator();
                        if (objRetVal != null)
                        {
                            // The MD5 is computed from the finished mail, after eml extraction and
                            // the id and path stamps.
                            objRetVal.MD5 = objMM.GetMD5Value(objRetVal);
                        }
                        objMM = null;
                    }
                }
                catch (Exception objEx)
                {
                    ObjectHolder.m_objLogFile.Error(objEx.Message);
                    ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                }
                finally
                {
                    strMailID = null;
                    objEdbMessageOffset = null;
                    objTempEdbFolder = null;
                    objAttachFilter = null;
                }
            }
            return objRetVal;
        }

        /// <summary>
        /// GetMail
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public Mail GetMail(MailID p_objMailId)
        {
            // Fetches a mail with null GetParams, so no filter runs and the eml file is always
            // extracted; exceptions become null.
            Mail objMail = null;
            try
            {
                objMail = readMail(p_objMailId, null);
            }
            catch { }
            return objMail;
        }

        /// <summary>
        /// GetMailList
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public uint GetMailList(MailID[] p_objMailId)
        {
            // Returns how many mails were raised through eGetMail. Each id is read before the stop
            // flag is checked, so a stop request still lets the current read finish before the
            // loop ends.
            uint objRetVal = 0;

            try
            {
                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (MailID objTempMailId in p_objMailId)
                    {
                        // Each id has its own try, so one failure is logged and the loop goes on.
                        try
                        {
                            if (objTempMailId != null)
                            {
                                Mail objTempMail = this.GetMail(objTempMailId);
                                if (m_appVariables.isStopEventRaised == true)
                                {
                                    break;
                                }

                                if (objTempMail != null)
                                {
                                    if (this.eGetMail != null)
                                    {
                                        this.eGetMail(objTempMail);
                                        objRetVal++;
                                    }
                                }
                            }
                        }
                        catch (Exception objEx)
                        {
                            ObjectHolder.m_objLogFile.Error(objEx.Message);
                            ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return 0;
            }
            return objRetVal;
        }
        #endregion Functions for SecondaryClass

        #region Functions GetFolderItems
        /// <summary>
        /// Reads one folder's items and then raises the folder-completion event with the count,
        /// including a count of 0 when the folder is not found, unless the stop flag is set. Any
        /// exception is logged and gives 0.
        /// </summary>
        private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
        {
            EdbFolder objEdbFolder = null;
            uint intFolderItemCount = 0;
            ClsFolderCompletion objClsFolderCompletion = new ClsFolderCompletion();
            try
            {
                if (p_objFolderIds != null)
                {
                    objEdbFolder = this.findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (objEdbFolder != null)
                    {
                        // Clearing the cached table makes getFolder take its readFolderMessages
                        // branch, which reads the folder from the file again and raises item
                        // events directly.
                        objEdbFolder.m_dtabItems = null;
                        ThreadParams objThreadParams = new ThreadParams(objEdbFolder);
                        intFolderItemCount = this.getFolder(objThreadParams, p_oGetparams);
                    }
                }
                objClsFolderCompletion.m_objFolderID = p_objFolderIds;
                objClsFolderCompletion.m_uiFolderItemsCnt = intFolderItemCount;

                if (this.eFolderItemsCompletion != null && m_appVariables.isStopEventRaised == false)
                {
                    this.eFolderItemsCompletion(objClsFolderCompletion);
                }

                /* While using FileStream disposed will cause the stream to get closed */
                if (m_appVariables.m_objStream.m_objFileStream != null)
                {
                    GC.SuppressFinalize(m_appVariables.m_objStream);
                }
                else if (m_appVariables.m_objVMDKStream != null)
                {
                    GC.SuppressFinalize(m_appVariables.m_objVMDKStream);
                }
                else if (m_appVariables.m_objE01Stream != null)
                {
                    GC.SuppressFinalize(m_appVariables.m_objE01Stream);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return 0;
            }
            return intFolderItemCount;
        }
        /// <summary>
        /// GetFolderItems
        /// </summary>
        /// <param name="p_objFolderIds"></param>
        /// <returns></returns>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            // Passes null GetParams, so no attachment filter or object filter applies and the scan
            // options set earlier stay in effect.
            uint intFolderItemCount = 0;
            try
            {
                intFolderItemCount = this.processFolderItems(p_objFolderIds, null);
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return 0;
            }
            return intFolderItemCount;
        }
        #endregion Functions GetFolderItems

        #region OldRegion for MailboxFolderWise

        /// <summary>
        /// Returns the folder for a mailbox and folder id, or null. In a public-store scan only the
        /// first entry of the public folder table is searched, whatever mailbox id is given; in a
        /// private scan a missing mailbox makes the cast throw, which is logged and gives null.
        /// </summary>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder objRetVal = null;
            try
            {
                if (m_appVariables.isPublicFolderScan)
                {
                    foreach (DictionaryEntry objEntry in m_appVariables.hshEDBPublicFolder)
                    {
                        // The loop body breaks after the first entry, and Scan stores a single
                        // public store under key 0.
                        objRetVal = (EdbFolder)(((EDBPublicFolder)(objEntry.Value)).PublicFolders[p_folderID]);
                        break;
                    }
                }
                else
                {
                    objRetVal = (EdbFolder)(((EdbMailbox)(m_appVariables.hshMailbox[p_mailboxID])).MailBoxFolders[p_folderID]);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return objRetVal;
        }


        /// <summary>
        /// Turns each row of a table into a TaskID, using the first column as item id, and fetches
        /// them all with GetTaskList; returns the number of task events raised. The array is sized
        /// to the row count, and if the stop flag is set midway the method returns before the
        /// partly filled array is used.
        /// </summary>
        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            TaskID[] objTargetTaskId = null;
            object[] objItemArray = null;
            int intTaskCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetTaskId = new TaskID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetTaskId[intTaskCount++] = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                uiRetVal = GetTaskList(p_oGetParams, objTargetTaskId);
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetTaskId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }


        /// <summary>
        /// Same as processMsgTask but builds JournalIDs and fetches them with GetJournalList.
        /// </summary>
        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            JournalID[] objTargetJournalId = null;
            object[] objItemArray = null;
            int intJournalCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetJournalId = new JournalID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetJournalId[intJournalCount++] = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                uiRetVal = GetJournalList(p_oGetParams, objTargetJournalId);
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetJournalId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Same as processMsgTask but builds NoteIDs and fetches them with GetNoteList.
        /// </summary>
        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            NoteID[] objTargetNoteId = null;
            object[] objItemArray = null;
            int intNoteCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetNoteId = new NoteID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetNoteId[intNoteCount++] = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                uiRetVal = GetNoteList(p_oGetParams, objTargetNoteId);
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetNoteId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Same as processMsgTask but builds AppointmentIDs and fetches them with GetCalendarList.
        /// </summary>
        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            AppointmentID[] objTargetCalId = null;
            object[] objItemArray = null;
            int intCalCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetCalId = new AppointmentID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetCalId[intCalCount++] = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                uiRetVal = GetCalendarList(p_oGetParams, objTargetCalId);
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetCalId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Same as processMsgTask but builds ContactIDs and fetches them with GetContactList.
        /// </summary>
        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            ContactID[] objTargetContactId = null;
            object[] objItemArray = null;
            int intContactCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetContactId = new ContactID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetContactId[intContactCount++] = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                uiRetVal = GetContactList(p_oGetParams, objTargetContactId);
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetContactId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Same as processMsgTask but builds MailIDs and fetches them with one of the GetMailList
        /// overloads.
        /// </summary>
        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            MailID[] objTargetMailId = null;
            object[] objItemArray = null;
            int intMailCount = 0;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                objTargetMailId = new MailID[p_messagesFound.Rows.Count];
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    objTargetMailId[intMailCount++] = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                // With GetParams, mails go through the filtering overload; without, through the
                // overload that always extracts eml files.
                if (p_oGetParams != null)
                {
                    uiRetVal = this.GetMailList(p_oGetParams, objTargetMailId);
                }
                else
                {
                    uiRetVal = this.GetMailList(objTargetMailId);
                }
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objTargetMailId = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Sorts a folder's rows by their Type column into seven id lists and fetches each list
        /// with its typed list method, returning the summed number of raised events. Matching is
        /// exact and case-sensitive: IPM.Appointment and IPM.Meeting go to calendar, IPM.Journal
        /// and IPM.Activity to journal, and any unmatched type to mail.
        /// </summary>
        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
        {
            uint uiRetVal = 0;
            AppointmentID objTargetCalId = null;
            MailID objTargetMailId = null;
            ContactID objTargetContactId = null;
            TaskID objTargetTaskId = null;
            NoteID objTargetNoteId = null;
            JournalID objTargetJournalId = null;
            DistributionListID objTargetDistListId = null;

            List<MailID> objTargetMailIdCollection = null;
            List<AppointmentID> objTargetCalIdCollection = null;
            List<ContactID> objTargetContactIdCollection = null;
            List<TaskID> objTargetTaskIdCollection = null;
            List<NoteID> objTargetNoteIdCollection = null;
            List<JournalID> objTargetJournalIdCollection = null;
            List<DistributionListID> objTargetDistListIdCollection = null;

            object[] objItemArray = null;
            string strItemType = null;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                foreach (DataRow objDataRow in p_messagesFound.Rows)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    objItemArray = null;
                    objItemArray = objDataRow.ItemArray;
                    // A DBNull Type value makes the cast throw; the outer catch then ends the
                    // method before any list is fetched, so it returns 0.
                    strItemType = (string)objDataRow["Type"];
                    switch (strItemType)
                    {
                        case "IPM.Appointment":
                        case "IPM.Meeting":
                            if (objTargetCalIdCollection == null)
                            {
                                objTargetCalIdCollection = new List<AppointmentID>();
                            }
                            objTargetCalId = new AppointmentID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetCalIdCollection.Add(objTargetCalId);
                            break;
                        case "IPM.DistList":
                            if (objTargetDistListIdCollection == null)
                            {
                                objTargetDistListIdCollection = new List<DistributionListID>();
                            }
                            objTargetDistListId = new DistributionListID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetDistListIdCollection.Add(objTargetDistListId);
                            break;
                        case "IPM.Contact":
                            if (objTargetContactIdCollection == null)
                            {
                                objTargetContactIdCollection = new List<ContactID>();
                            }
                            objTargetContactId = new ContactID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetContactIdCollection.Add(objTargetContactId);
                            break;
                        case "IPM.Task":
                            if (objTargetTaskIdCollection == null)
                            {
                                objTargetTaskIdCollection = new List<TaskID>();
                            }
                            objTargetTaskId = new TaskID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetTaskIdCollection.Add(objTargetTaskId);

                            break;
                        case "IPM.StickyNote":
                            if (objTargetNoteIdCollection == null)
                            {
                                objTargetNoteIdCollection = new List<NoteID>();
                            }
                            objTargetNoteId = new NoteID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetNoteIdCollection.Add(objTargetNoteId);

                            break;
                        case "IPM.Journal":
                        case "IPM.Activity":
                            if (objTargetJournalIdCollection == null)
                            {
                                objTargetJournalIdCollection = new List<JournalID>();
                            }
                            objTargetJournalId = new JournalID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetJournalIdCollection.Add(objTargetJournalId);

                            break;
                        default:
                            if (objTargetMailIdCollection == null)
                            {
                                objTargetMailIdCollection = new List<MailID>();
                            }
                            objTargetMailId = new MailID(m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, objItemArray[0].ToString());
                            objTargetMailIdCollection.Add(objTargetMailId);
                            break;
                    }
                }
                if (m_appVariables.isStopEventRaised == true)
                {
                    return uiRetVal;
                }
                // Order of fetching is mail, calendar, contact, distribution list, task, journal,
                // note. E.g. three mails and two appointments with both subscribers attached give
                // 3 + 2 = 5.
                if (p_oGetParams != null)
                {
                    if (objTargetMailIdCollection != null)
                    {
                        uiRetVal = this.GetMailList(p_oGetParams, objTargetMailIdCollection.ToArray());
                    }
                    if (objTargetCalIdCollection != null)
                    {
                        uiRetVal += this.GetCalendarList(p_oGetParams, objTargetCalIdCollection.ToArray());
                    }
                    if (objTargetContactIdCollection != null)
                    {
                        uiRetVal += this.GetContactList(p_oGetParams, objTargetContactIdCollection.ToArray());
                    }
                    if (objTargetDistListIdCollection != null)
                    {
                        uiRetVal += this.GetDistributionItemsList(p_oGetParams, objTargetDistListIdCollection.ToArray());
                    }
                    if (objTargetTaskIdCollection != null)
                    {
                        uiRetVal += this.GetTaskList(p_oGetParams, objTargetTaskIdCollection.ToArray());
                    }
                    if (objTargetJournalIdCollection != null)
                    {
                        uiRetVal += this.GetJournalList(p_oGetParams, objTargetJournalIdCollection.ToArray());
                    }
                    if (objTargetNoteIdCollection != null)
                    {
                        uiRetVal += this.GetNoteList(p_oGetParams, objTargetNoteIdCollection.ToArray());
                    }
                }
                else
                {
                    // Without GetParams only the mail ids are fetched; rows of other types are
                    // sorted but never read.
                    if (objTargetMailIdCollection != null)
                    {
                        uiRetVal = this.GetMailList(objTargetMailIdCollection.ToArray());
                    }
                }
            }
            catch (Exception objEx)
            {
                /** Log it */
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace);
            }
            finally
            {
                objTargetMailIdCollection = null;
                objItemArray = null;
            }
            return uiRetVal;
        }

        /// <summary>
        /// Chooses how to enumerate one folder. A cached table with rows goes to ProcessMsgItems
        /// when the folder has a container class, or to processMsgMail when it has none and mail
        /// scanning is on. With no cached rows the folder is read from the file by
        /// readFolderMessages. Returns the item count, or 0 on error.
        /// </summary>
        private uint getFolder(object p_threadData, GetParams p_oGetParams)
        {
            EdbFolder objEdbFolder = ((ThreadParams)p_threadData).edbFolder;
            uint intMailCount = 0;
            try
            {
                if (objEdbFolder != null)
                {
                    SysReader2CommanMethods objReader2CommanMethods = new SysReader2CommanMethods();
                    TORTEZA.SysReader2Helper.scanObject objScanObject = new TORTEZA.SysReader2Helper.scanObject();
                    // The shared filter is reset per folder, so a call without GetParams reads
                    // with no attachment filter even after a filtered call.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                    {
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    }
                    // The scan object is replaced only when an object filter is given; otherwise
                    // the one set by Scan or an earlier call stays in use.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        objReader2CommanMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref objScanObject);
                        m_appVariables.m_oScanObject = objScanObject;
                    }
                    objReader2CommanMethods = null;

                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return intMailCount;
                    }
                    // A table with rows but no container class and no mail scanning returns 0
                    // without reading anything.
                    if (objEdbFolder.m_dtabItems != null && objEdbFolder.m_dtabItems.Rows.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(objEdbFolder.strContainerClass))
                        {
                            intMailCount = this.ProcessMsgItems(objEdbFolder.m_dtabItems, objEdbFolder.strMailboxId, objEdbFolder.strFolderID, p_oGetParams);
                        }
                        else if (m_appVariables.m_oScanObject != null && m_appVariables.m_oScanObject.m_bMail)
                        {
                            intMailCount = this.processMsgMail(objEdbFolder.m_dtabItems, objEdbFolder.strMailboxId, objEdbFolder.strFolderID, p_oGetParams);
                        }
                    }
                    else
                    {
                        if (p_oGetParams != null)
                        {
                            // Full mode switches eml generation on in the shared variables;
                            // nothing in this branch turns it off again.
                            if (p_oGetParams.EnumMode.Equals(Mode.Full))
                            {
                                m_appVariables.m_generateEmlFile = true;
                            }
                        }
                        ThreadParams objThreadParams = new ThreadParams(objEdbFolder);
                        if (p_oGetParams != null)
                        {
                            objThreadParams.objGetParams = p_oGetParams;
                        }
                        intMailCount = this.readFolderMessages(objThreadParams);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return intMailCount;
        }
        #endregion OldRegion for MailboxFolderWise

        #region Functions for FolderMessages

        /// <summary>
        /// Reads one message directly by its stored offset, finding its table through the
        /// table-name map and then the table map by index. A fresh MsgParam is given to the table
        /// before the read; a table name missing from the map ends in the catch and is only logged.
        /// </summary>
        private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                int iTabIndex = (int)m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable objTable = (EdbTable)(m_appVariables.m_hshEDBTable[iTabIndex]);
                MsgParam objMsgParam = new MsgParam();
                objTable.m_objParam = objMsgParam;
                if (objTable != null)
                {
                    objTable.getMessageFromOffset(p_edbMsgOffset);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion      

        #region Scan
        public string GetReaderSubType()
        {
            // Matches the version string that Serialize writes first into the state file.
            return "2007";
        }

        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// Main scan entry. Requires a destination folder, applies the scan options and either runs
        /// an advanced scan through the helper or reads the catalog, mailbox and folder tables
        /// itself, then walks the folder tree raising folder events. Returns true on success; any
        /// exception is logged and gives false.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // This runs outside the try, so a null parameter object throws out of Scan instead of
            // being logged.
            m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool p_Retval = false;
            scanObject objScanObject = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                {
                    // Without a destination folder there is nowhere for eml output, and the scan
                    // ends at once with false.
                    return false;
                }
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                {
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                }
                m_appVariables.m_strEdbPath = m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                SysReader2CommanMethods objReader2CommanMethods = new SysReader2CommanMethods();
                objScanObject = new scanObject();
                // Turns the caller's list of wanted item kinds into the scanObject flags that the
                // item readers check, e.g. m_bMail and m_bCalendar.
                objReader2CommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref objScanObject);
                m_appVariables.m_oScanObject = objScanObject;
                if (p_objScanParams.m_objMode == Mode.Full)
                {
                    m_appVariables.m_generateEmlFile = true;
                }
                if (!string.IsNullOrEmpty(m_appVariables.m_strEdbPath))
                {
                    FileInfo fileInfo = new FileInfo(m_appVariables.m_strEdbPath);
                    // Whole gigabytes by integer division, e.g. a file of 5,000,000,000 bytes logs
                    // 4; any size passes the check below and sets the large-file flag, which later
                    // enables transaction commits and release of item tables.
                    long lngbGBSize = fileInfo.Length / (1024 * 1024 * 1024);
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                    ObjectHolder.m_objLogFile.Error("File Size : " + lngbGBSize);
                    if (lngbGBSize >= 0)
                    {
                        m_appVariables.m_bIsLargeFile = true;
                    }
                }

                if (p_objScanParams.m_objScanType == ScanType.AdvanceScan)
                {
                    //Folder level operation
                    m_appVariables.m_bIsAdvanceScanInProgress = true;
                    // The in-progress flag makes readFolderMessages report the folder's row count
                    // instead of the number of items raised.
                    m_appVariables.m_bIsAdvanceScan = true;
                    // Each advanced scan on the same instance adds another handler, and each
                    // handler relays the helper's progress to eGetPercentage.
                    m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    // The folder walk runs only when the helper's advanced scan reports success;
                    // otherwise the result is false without any folder events.
                    if (m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        p_Retval = true;
                        this.readMailboxFolders(m_appVariables.isPublicFolderScan, true, false, null);
                        if (eGetPercentage != null)
                        {
                            eGetPercentage(100);
                        }
                        // Forces a collection after the large advanced-scan pass before returning.
                        GC.Collect();
                    }
                    else
                    {
                        p_Retval = false;
                    }
                    m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    EdbTable objEdbTable = new EdbTable(m_appVariables);
                    // The catalog table is read first from a fixed root page; reading it fills the
                    // table-name map used by every later lookup.
                    objEdbTable.m_strTableName = "MSysObjects";
                    objEdbTable.m_i32RootPgNo = 24;
                    objEdbTable.ReadTable(true);
                    if (eGetPercentage != null)
                    {
                        eGetPercentage(40);
                    }
                    // A catalog with no table named Mailbox marks the file as a public store.
                    if (!m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                    {
                        m_appVariables.isPublicFolderScan = true;
                    }
                    else
                    {
                        m_appVariables.isPublicFolderScan = false;
                    }
                    if (m_appVariables.isPublicFolderScan)
                    {
                        EDBPublicFolder objPublicFolder = new EDBPublicFolder(m_appVariables);
                        // The public store is kept under key 0, the key GetAllMailBoxes,
                        // findFolder, readMailboxFolders and getTotalFolderCount read back.
                        m_appVariables.hshEDBPublicFolder[0] = objPublicFolder;
                    }
                    if (!m_appVariables.isPublicFolderScan)
                    {
                        if (m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // Reading the Mailbox table fills hshMailbox; a table name missing
                            // from the table map is silently skipped.
                            int intTemp = (int)m_appVariables.m_hshTabNameMap["Mailbox"];
                            if (m_appVariables.m_hshEDBTable.ContainsKey(intTemp))
                            {
                                ((EdbTable)(m_appVariables.m_hshEDBTable[intTemp])).ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033, "Could find Mailbox repository");
                        }

                        if (m_appVariables.hshMailbox.Count == 0)
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + m_appVariables.hshMailbox.Count);
                        }
                    }
                    if (eGetPercentage != null)
                    {
                        eGetPercentage(60);
                    }
                    string tempPath = "";
                    StreamReader sr = null;
                    try
                    {
                        // Optional CSV mapping, turned on by the ReadFromCSV setting;
                        // Convert.ToBoolean returns false for a missing setting, so by default
                        // nothing is read.
                        if (Convert.ToBoolean(
                                           ConfigurationManager.AppSettings.Get(
                                               "ReadFromCSV")))
                        {
                            tempPath = m_appVariables.m_strEdbPath;
                            // Cuts four characters from the last dot and appends .CSV, e.g.
                            // D:\x\priv1.edb becomes D:\x\priv1.CSV.
                            tempPath = tempPath.Remove(tempPath.LastIndexOf("."), 4);
                            tempPath += ".CSV";
                            if (File.Exists(tempPath))
                            {
                                sr = new StreamReader(tempPath);
                                while (!sr.EndOfStream)
                                {
                                    // Each line needs at least three comma-separated fields: first
                                    // to third, second to third, and second to first, with the
                                    // keys upper-cased. A short line throws and ends the read, and
                                    // any entries added before it remain.
                                    string[] fileSplit = sr.ReadLine().Split(',');
                                    m_appVariables.fromFieldMapping_1.Add(fileSplit[0].ToUpper(), fileSplit[2]);
                                    m_appVariables.fromFieldMapping_2.Add(fileSplit[1].ToUpper(), fileSplit[2]);
                                    m_appVariables.fromFieldMapping_3.Add(fileSplit[1].ToUpper(), fileSplit[0]);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }
                    finally
                    {
                        if (tempPath != null)
                            tempPath = null;
                        if (sr != null)
                        {
                            sr.Close();
                            sr.Dispose();
                            sr = null;
                        }
                    }

                    // The Folders table must be in the catalog; without it the scan throws, which
                    // the outer catch turns into false.
                    if (m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        int intTemp = (int)m_appVariables.m_hshTabNameMap["Folders"];
                        if (m_appVariables.m_hshEDBTable.ContainsKey(intTemp))
                        {
                            ((EdbTable)(m_appVariables.m_hshEDBTable[intTemp])).ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065, "Could find Folder repository");
                    }
                    // Empty mailboxes are removed before the walk, so they get no mailbox or
                    // folder events.
                    m_appVariables.m_objHelper.RemoveEmptyMailbox();
                    this.readMailboxFolders(m_appVariables.isPublicFolderScan, false, false, null);
                    if (eGetPercentage != null)
                    {
                        eGetPercentage(100);
                    }
                    p_Retval = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                p_Retval = false;
            }
            return p_Retval;
        }
        #region CreateFolderStructure
        /// <summary>
        /// Raises folder events for the whole tree in preorder, building each folder's path as it
        /// goes. For a public store it starts from two fixed top-level folder keys; for a private
        /// store it walks every mailbox, or only those named in the MailboxName setting, or only
        /// p_mailboxKey when called after deserialization.
        /// </summary>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder objEDBPublicMailbox = null;
            Mailbox objMailBoxEvent = null;
            EdbFolder objEdbFolder = null;
            EdbFolder objEdbArburiteFolder = null;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                // Counting first gives readFoldersForAdvanceScan a total to divide by.
                if (p_isAdvanceScan)
                {
                    getTotalFolderCount(p_isPublicStore);
                }
                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2007");
                        objEDBPublicMailbox = (EDBPublicFolder)(m_appVariables.hshEDBPublicFolder[0]);
                        if (objEDBPublicMailbox != null)
                        {
                            if (m_appVariables.isStopEventRaised == true)
                            {
                                return;
                            }
                            // Calls after deserialization skip the mailbox event, since the store
                            // was already announced in the earlier session.
                            if (!p_isDeserializeCall)
                            {
                                if (this.eGetMailbox != null)
                                {
                                    objMailBoxEvent = new Mailbox(new MailboxID(m_ReaderGuid.ToString(),
                                        objEDBPublicMailbox.strPublicFolderId), objEDBPublicMailbox.Name);
                                    objMailBoxEvent.m_isPublicStore = true;
                                    this.eGetMailbox(objMailBoxEvent);
                                }
                            }
                            if (!objEDBPublicMailbox.PublicFolders.Contains("0100000000000006"))
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");

                            if (!objEDBPublicMailbox.PublicFolders.Contains("0100000000000009"))
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");

                            if (objEDBPublicMailbox.PublicFolders.Contains("0100000000000006"))
                            {
                                objEdbFolder = (EdbFolder)(objEDBPublicMailbox.PublicFolders["0100000000000006"]);
                                // Top-level paths are two backslashes, the store name and the
                                // folder name, e.g. store Public and folder Top give \\Public\Top.
                                // The store id is passed as the parent id of the top-level
                                // folders.
                                objEdbFolder.FolderPath = @"\\" + objEDBPublicMailbox.Name + @"\" + objEdbFolder.strFolderName;

                                this.raiseFolderEvent(objEdbFolder, objEDBPublicMailbox.strPublicFolderId, objEDBPublicMailbox.Name, objEDBPublicMailbox.strPublicFolderId);
                                this.addSubNodesForPublicFolders(objEdbFolder.FolderPath, ref objEdbFolder.alistSubFolderIds, objEdbFolder.strFolderID,
                                    ref objEDBPublicMailbox, p_isAdvanceScan);
                            }

                            if (objEDBPublicMailbox.PublicFolders.Contains("0100000000000009"))
                            {
                                objEdbArburiteFolder = (EdbFolder)(objEDBPublicMailbox.PublicFolders["0100000000000009"]);
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                objEdbArburiteFolder.FolderPath = @"\\" + objEDBPublicMailbox.Name + @"\" + objEdbArburiteFolder.strFolderName;
                                this.raiseFolderEvent(objEdbArburiteFolder, objEDBPublicMailbox.strPublicFolderId, objEDBPublicMailbox.Name, objEDBPublicMailbox.strPublicFolderId);
                                this.addSubNodesForPublicFolders(objEdbArburiteFolder.FolderPath, ref objEdbArburiteFolder.alistSubFolderIds, objEdbArburiteFolder.strFolderID,
                                    ref objEDBPublicMailbox, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");
                        // A public-store walk ends here and never looks at private mailboxes.
                        return;
                    }
                    catch (Exception objEx)
                    {
                        ObjectHolder.m_objLogFile.Error(objEx.Message);
                        ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                        return;
                    }
                }
                string[] strMailboxNameArray = null;
                // A comma-separated list of mailbox names limits the walk; names are compared
                // ignoring case but are not trimmed, so Sales, Support looks for a mailbox named
                // with a leading space.
                string strMailboxName = ConfigurationManager.AppSettings.Get("MailboxName");
                if (!string.IsNullOrEmpty(strMailboxName))
                {
                    strMailboxNameArray = strMailboxName.Split(',');
                }
                if (!p_isDeserializeCall)
                {
                    if (strMailboxNameArray != null)
                    {
                        foreach (String s in strMailboxNameArray)
                        {
                            // A name that matches several mailboxes reads each of them.
                            foreach (string tempKey in m_appVariables.hshMailbox.Keys)
                            {
                                if (((EdbMailbox)(m_appVariables.hshMailbox[tempKey])).strMailBoxName.Equals(s, StringComparison.OrdinalIgnoreCase))
                                {
                                    readPrivateStoreMailbox(tempKey, p_isAdvanceScan, p_isDeserializeCall);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (string tempKey in m_appVariables.hshMailbox.Keys)
                        {
                            readPrivateStoreMailbox(tempKey, p_isAdvanceScan, p_isDeserializeCall);
                        }
                    }
                }
                else
                {
                    // After deserialization only the requested mailbox is walked, which is how
                    // GetAllFolders reports a single mailbox.
                    readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return;
            }
            finally
            {
                objEDBPublicMailbox = null;
                objMailBoxEvent = null;
                objEdbFolder = null;
                objEdbArburiteFolder = null;
            }
        }

        /// <summary>
        /// Announces one private mailbox and walks its top-level folders. Mailboxes whose name
        /// contains /o or /ou get no mailbox event and no folder walk.
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                EdbMailbox objTempEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[key];
                string strTempFolderName;
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (!p_isDeserializeCall)
                {
                    if (this.eGetMailbox != null && !objTempEdbMailbox.strMailBoxName.Contains("/o") && !objTempEdbMailbox.strMailBoxName.Contains("/ou"))
                    {
                        TORTEZA.DalvoNix.Mailbox objMailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(m_ReaderGuid.ToString(), objTempEdbMailbox.strMailBoxId), objTempEdbMailbox.strMailBoxName);
                        this.eGetMailbox(objMailbox);
                    }
                }

                // When the name contains a NUL character, the last character is dropped, e.g.
                // Sales followed by a NUL becomes Sales, and the result is then trimmed.
                if (objTempEdbMailbox.strMailBoxName.Contains("\0"))
                {
                    strTempFolderName = objTempEdbMailbox.strMailBoxName.Remove(objTempEdbMailbox.strMailBoxName.Length - 1);
                }
                else
                {
                    strTempFolderName = objTempEdbMailbox.strMailBoxName;
                }
                strTempFolderName = strTempFolderName.Trim();
                if (!strTempFolderName.Contains("/o") && !strTempFolderName.Contains("/ou"))
                {
                    if (objTempEdbMailbox.alistSubFolderIds.Count > 0)
                    {
                        // Top-level paths are built from the cleaned name, e.g. \\Sales\Inbox, and
                        // each folder's own sub-folder list drives the recursion.
                        for (int i = 0; i < objTempEdbMailbox.alistSubFolderIds.Count; i++)
                        {
                            EdbFolder edbFolder = (EdbFolder)objTempEdbMailbox.MailBoxFolders[objTempEdbMailbox.alistSubFolderIds[i].ToString()];
                            if (edbFolder != null)
                            {
                                edbFolder.FolderPath = @"\\" + strTempFolderName + @"\" + edbFolder.strFolderName;
                                this.raiseFolderEvent(edbFolder, objTempEdbMailbox.strMailBoxId, objTempEdbMailbox.strMailBoxName, objTempEdbMailbox.strMailBoxId);
                                this.addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, strTempFolderName, edbFolder.strFolderID,
                                    ref objTempEdbMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Adds up the folders under each store into m_totalFoldersInEDB, the denominator for
        /// advanced-scan progress. A public store must have both fixed top-level folders or nothing
        /// is counted; errors are swallowed so counting never stops the scan.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        EDBPublicFolder objEDBPublicMailbox = (EDBPublicFolder)(m_appVariables.hshEDBPublicFolder[0]);
                        if (objEDBPublicMailbox != null)
                        {
                            if (!objEDBPublicMailbox.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }

                            if (!objEDBPublicMailbox.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }

                            EdbFolder objEdbFolder = (EdbFolder)(objEDBPublicMailbox.PublicFolders["0100000000000006"]);
                            EdbFolder objEdbArburiteFolder = (EdbFolder)(objEDBPublicMailbox.PublicFolders["0100000000000009"]);

                            // Both top-level public folders count, then their sub-trees are added.
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;

                            addSubNodesForPublicFolders(ref objEdbFolder.alistSubFolderIds, ref objEDBPublicMailbox);

                            addSubNodesForPublicFolders(ref objEdbArburiteFolder.alistSubFolderIds, ref objEDBPublicMailbox);
                        }

                        return;
                    }
                    catch
                    {
                        return;
                    }
                }

                foreach (string tempKey in m_appVariables.hshMailbox.Keys)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return;
                    }
                    // Only top-level folders that exist in the folder table count, each with all
                    // its sub-folders; an error in one mailbox skips the rest of that mailbox
                    // only.
                    EdbMailbox objTempEdbMailbox = (EdbMailbox)m_appVariables.hshMailbox[tempKey];
                    try
                    {
                        if (objTempEdbMailbox.alistSubFolderIds.Count > 0)
                        {
                            for (int i = 0; i < objTempEdbMailbox.alistSubFolderIds.Count; i++)
                            {
                                EdbFolder edbFolder = (EdbFolder)objTempEdbMailbox.MailBoxFolders[objTempEdbMailbox.alistSubFolderIds[i].ToString()];
                                if (edbFolder != null)
                                {
                                    m_totalFoldersInEDB++;
                                    this.addSubNodes(ref edbFolder.alistSubFolderIds, ref objTempEdbMailbox);
                                }
                            }
                        }
                    }
                    catch
                    { }
                }
                return;
            }
            catch
            {
                return;
            }

        }

        /// <summary>
        /// Counting walk over a public folder's sub-folder ids: each id found in the folder table
        /// adds one, and its own sub-folders are counted recursively. Membership is checked with
        /// the id's string form, while the lookup uses the raw list element; a null result is
        /// skipped.
        /// </summary>
        public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            for (int i = 0; i < p_alistSubNodeIds.Count; i++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count > 0)
                            {
                                this.addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Counting walk for a private mailbox, like the public one. A single try covers the loop,
        /// so one error stops counting the remaining siblings at this level.
        /// </summary>
        public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            try
            {
                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            m_totalFoldersInEDB++;
                            if (edbFolder.alistSubFolderIds.Count > 0)
                            {
                                //For Sub NODE for Showing
                                this.addSubNodes(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Raises events for a public folder's sub-tree in preorder, building each path as parent
        /// path plus a backslash and the folder name, and passing the parent's folder id. Each
        /// child has its own try, so one failing child is logged and its siblings still run.
        /// </summary>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count);
            for (int i = 0; i < p_alistSubNodeIds.Count; i++)
            {
                try
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            edbFolder.FolderPath = p_currentFolderPath + @"\" + edbFolder.strFolderName;
                            this.raiseFolderEvent(edbFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
                            if (edbFolder.alistSubFolderIds.Count > 0)
                            {
                                //For Sub NODE for Showing
                                this.addSubNodesForPublicFolders(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                    ObjectHolder.m_objLogFile.Error(objEx.Message);
                    ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                }
            }
        }

        /// <summary>
        /// Raises events for a private mailbox sub-tree in preorder, like the public version, but
        /// with one try around the loop, so an error ends the walk of the remaining siblings at
        /// this level. The events carry the mailbox's own name, not mailBoxName, which is only
        /// passed down.
        /// </summary>
        public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count);
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);

                for (int i = 0; i < p_alistSubNodeIds.Count; i++)
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString()))
                    {
                        EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
                        if (edbFolder != null)
                        {
                            edbFolder.FolderPath = p_currentFolderPath + @"\" + edbFolder.strFolderName;
                            this.raiseFolderEvent(edbFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
                            if (edbFolder.alistSubFolderIds.Count > 0)
                            {
                                //For Sub NODE for Showing
                                this.addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, mailBoxName, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads one folder's messages for an advanced scan, records its completion so
        /// raiseFolderEvent can replay it later, raises the completion event and a progress event
        /// covering the second half of the bar.
        /// </summary>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams objThreadData = null;
            uint uiFolderItemCnt = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        objThreadData = new ThreadParams(p_edbFolder);
                        uiFolderItemCnt = this.readFolderMessages(objThreadData);

                        ClsFolderCompletion objFolderComplete = new ClsFolderCompletion();
                        objFolderComplete.m_objFolderID = new FolderID(m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        objFolderComplete.m_uiFolderItemsCnt = uiFolderItemCnt;
                        FolderID objFolderID = objFolderComplete.m_objFolderID;

                        // Add throws on a folder id already recorded; that is caught below, which
                        // skips the completion and progress events for the repeat.
                        m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, objFolderComplete);

                        // This mapping differs from SetFolderTypeInFolderID: IPF.Note maps to 4
                        // and any other class maps to 9.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                objFolderID.m_FolderType = 1;
                                break;
                            case "IPF.Contact":
                                objFolderID.m_FolderType = 7;
                                break;
                            case "IPF.Journal":
                                objFolderID.m_FolderType = 3;
                                break;
                            case "IPF.StickyNote":
                                objFolderID.m_FolderType = 5;
                                break;
                            case "IPF.Task":
                                objFolderID.m_FolderType = 6;
                                break;
                            case "IPF.Note":
                                objFolderID.m_FolderType = 4;
                                break;
                            default:
                                objFolderID.m_FolderType = 9;
                                break;
                        }

                        if (this.eFolderItemsCompletion != null)
                        {
                            this.eFolderItemsCompletion(objFolderComplete);
                        }
                        ////raise ProgressBar event.
                        m_currentFolderCountInEDB++;
                        // Progress runs from 50 to 100, e.g. folder 3 of 12 gives 3*50/12 = 12 and
                        // reports 62. A total of 0 throws DivideByZeroException, which the catch
                        // logs.
                        int perctemp = ((m_currentFolderCountInEDB * 50) / m_totalFoldersInEDB);
                        if (this.eGetPercentage != null)
                        {
                            this.eGetPercentage(50 + perctemp);
                        }
                    }
                    catch (Exception objEx)
                    {
                        ObjectHolder.m_objLogFile.Error(objEx.Message);
                        ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            finally
            {
                objThreadData = null;
            }
        }

        /// <summary>
        /// Builds a Folder for a subscriber from the engine's folder, with its path, item count and
        /// folder type, then raises eGetFolder. In an advanced scan a completion recorded earlier
        /// by readFoldersForAdvanceScan is raised right after, so the subscriber gets counts
        /// without the folder being read again.
        /// </summary>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            TORTEZA.DalvoNix.Folder objFolder = null;
            ClsFolderCompletion objFolderComplete = null;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eGetFolder != null)
                {
                    objFolder = new TORTEZA.DalvoNix.Folder(new TORTEZA.DalvoNix.FolderID(m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    objFolder.m_folderPath = p_edbFolder.FolderPath;
                    objFolder.FolderItemCount = p_edbFolder.ContentCount;
                    // Container classes map to a FolderType value and a numeric code: Appointment
                    // 1, Contact 7, Journal 3, StickyNote 5, Task 6, anything else email with 4.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            objFolder.m_FolderType = FolderType.eFolderTypeAppointment;
                            objFolder.m_objFolderID.m_FolderType = 1;
                            break;
                        case "IPF.Contact":
                            objFolder.m_FolderType = FolderType.eFolderTypeContact;
                            objFolder.m_objFolderID.m_FolderType = 7;
                            break;
                        case "IPF.Journal":
                            objFolder.m_FolderType = FolderType.eFolderTypeJournal;
                            objFolder.m_objFolderID.m_FolderType = 3;
                            break;
                        case "IPF.StickyNote":
                            objFolder.m_FolderType = FolderType.eFolderTypeStickyNote;
                            objFolder.m_objFolderID.m_FolderType = 5;
                            break;
                        case "IPF.Task":
                            objFolder.m_FolderType = FolderType.eFolderTypeTask;
                            objFolder.m_objFolderID.m_FolderType = 6;
                            break;
                        default:
                            objFolder.m_FolderType = FolderType.eFolderTypeEmail;
                            objFolder.m_objFolderID.m_FolderType = 4;
                            break;
                    }
                    this.eGetFolder(objFolder);
                    if (m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID) && m_appVariables.m_bIsAdvanceScan)
                    {
                        objFolderComplete = new ClsFolderCompletion();
                        objFolderComplete = (ClsFolderCompletion)m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                        if (this.eFolderItemsCompletion != null)
                        {
                            this.eFolderItemsCompletion(objFolderComplete);
                        }
                    }
                }
                return;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                return;
            }
            finally
            {
                objFolder = null;
                objFolderComplete = null;
            }
        }

        /// <summary>
        /// Relays a folder object to eGetFolder when a subscriber exists; subscriber exceptions are
        /// logged.
        /// </summary>
        private void f_objFolderTab_eGetFolder(Object p_obj)
        {
            try
            {
                if (this.eGetFolder != null)
                {
                    this.eGetFolder(p_obj);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace);
            }
        }

        /// <summary>
        /// Relays a mailbox object to eGetMailbox unless the stop flag is set; subscriber
        /// exceptions are logged.
        /// </summary>
        private void f_objMailboxTab_eGetMailbox(Object p_obj)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eGetMailbox != null)
                {
                    this.eGetMailbox(p_obj);
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace);
            }
        }
        #endregion CreateFolderStructure
        #endregion Scan

        #region Event Calling Functions
        #region GenericPropertyRelated
        /// <summary>
        /// Progress handler attached to the helper during advanced scans; it forwards the
        /// percentage and swallows any subscriber exception.
        /// </summary>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                if (eGetPercentage != null)
                {
                    eGetPercentage(p_intPer);
                }
            }
            catch { }
        }
        #endregion GenericPropertyRelated

        #region RaiseEvent

        #region Journal

        /// <summary>
        /// Stamps a journal item with a fresh id built from the reader guid, its folder path and
        /// folder type, then raises eventJournalFound when journals are among the scanned kinds.
        /// With no subscriber the item is neither stamped nor raised.
        /// </summary>
        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventJournalFound != null)
                {
                    p_JournalItem.Journal_ID = new JournalID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bJournal && eventJournalFound != null)
                            this.eventJournalFound(p_JournalItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Journal

        #region Note

        /// <summary>
        /// Same as raiseJournalEvent for notes, gated by the note flag of the scan object.
        /// </summary>
        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventNoteFound != null)
                {
                    p_NoteItem.Note_ID = new NoteID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bNote && eventNoteFound != null)
                            this.eventNoteFound(p_NoteItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Note

        #region Task

        /// <summary>
        /// Same as raiseJournalEvent for tasks, gated by the task flag of the scan object.
        /// </summary>
        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventTaskFound != null)
                {
                    p_TaskItem.Task_ID = new TaskID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bTask && eventTaskFound != null)
                            this.eventTaskFound(p_TaskItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Task

        #region Calendar

        /// <summary>
        /// Same as raiseJournalEvent for appointments, gated by the calendar flag of the scan
        /// object.
        /// </summary>
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventCalendarFound != null)
                {
                    p_CalItem.Appointment_ID = new AppointmentID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bCalendar && eventCalendarFound != null)
                            this.eventCalendarFound(p_CalItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Calendar

        #region Contact

        /// <summary>
        /// Same as raiseJournalEvent for contacts, gated by the contact flag; the path goes to
        /// FoldePath.
        /// </summary>
        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventContactFound != null)
                {
                    p_ContactItem.Contact_ID = new ContactID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bContact && eventContactFound != null)
                            this.eventContactFound(p_ContactItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }

        #region DistList Related

        /// <summary>
        /// Stamps a distribution list when a contact subscriber exists, then raises
        /// eventDistListFound when distribution lists are among the scanned kinds and that event
        /// has a subscriber.
        /// </summary>
        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (this.eventContactFound != null)
                {
                    p_ContactItem.DistList_ID = new DistributionListID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bDistList && eventDistListFound != null)
                            this.eventDistListFound(p_ContactItem);
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion DistList Related

        #endregion Contact

        #region Mail

        /// <summary>
        /// Finishes a mail found during a folder read and raises eGetMail. The helper extracts the
        /// eml first, the eml and folder paths are set only when eml generation is on, then the id,
        /// folder type and MD5 are set. An email-type object filter decides whether the mail is
        /// raised, and that branch returns either way.
        /// </summary>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem, string p_emlFilePath,
            string p_folderPath, string p_containerClass, GetParams p_objGetParams)
        {
            MailManipulator objMailManipulator = null;
            bool bBeforeConditionCheck = false;
            try
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                if (p_emailItem != null)
                {
                    // ExtractEml runs on every mail, before anything else is set, and may replace
                    // the Mail object through the ref.
                    m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, m_strDestFolderPath);
                    if (m_appVariables.m_generateEmlFile)
                    {
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                        p_emailItem.m_strFolderPath = p_folderPath;
                    }
                    p_emailItem.m_objMailID = new MailID(m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    TORTEZA.DalvoNix.FolderID objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref objFolderID, p_containerClass);

                    objMailManipulator = new MailManipulator();
                    if (p_emailItem != null)
                    {
                        p_emailItem.MD5 = objMailManipulator.GetMD5Value(p_emailItem);
                    }
                    objMailManipulator = null;
                    if (m_appVariables.m_oScanObject != null)
                    {
                        if (m_appVariables.m_oScanObject.m_bMail)
                        {
                            try
                            {
                                if (p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null)
                                {
                                    if (p_objGetParams.ObjectFilter.bIsEmailFilter)
                                    {
                                        SysReader2CommanMethods ObjFilter = new SysReader2CommanMethods();
                                        // The filter reports through the ref flag; only a true
                                        // result raises the mail.
                                        ObjFilter.applyFilter(ref bBeforeConditionCheck, p_objGetParams, p_emailItem, MailItemType.Email);
                                        if (bBeforeConditionCheck)
                                        {
                                            if (eGetMail != null)
                                                this.eGetMail(p_emailItem);
                                        }
                                        return;
                                    }
                                }
                                if (eGetMail != null)
                                    this.eGetMail(p_emailItem);
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                // A filter or subscriber exception is logged and the mail is not
                                // raised.
                                return;
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Mail
        /// <summary>
        /// Sets a folder id's numeric type from a container class: Appointment 1, Contact 7,
        /// Journal 3, StickyNote 5, Task 6, anything else including null 4. A null folder id throws
        /// and is logged.
        /// </summary>
        private static void SetFolderTypeInFolderID(ref TORTEZA.DalvoNix.FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                switch (p_containerClass)
                {
                    case "IPF.Appointment":
                        p_objFolderID.m_FolderType = 1;
                        break;
                    case "IPF.Contact":
                        p_objFolderID.m_FolderType = 7;
                        break;
                    case "IPF.Journal":
                        p_objFolderID.m_FolderType = 3;
                        break;
                    case "IPF.StickyNote":
                        p_objFolderID.m_FolderType = 5;
                        break;
                    case "IPF.Task":
                        p_objFolderID.m_FolderType = 6;
                        break;
                    default:
                        p_objFolderID.m_FolderType = 4;
                        break;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion RaiseEvent
        #endregion

        /// <summary>
        /// Reads every row of a folder from the file and hands each to the process method for its
        /// upper-cased Type, counting the items raised. Rows without an id are skipped, rows with
        /// an empty Type are treated as mail, and some configuration types are ignored. The
        /// attachment date map is cleared first, so each folder starts from an empty map.
        /// </summary>
        private uint readFolderMessages(object p_threadDataObject)
        {
            uint intMailCount = 0;
            string strItemType = null;
            int rowCount = 0;
            m_appVariables.m_dictAttachmentIDMap.Clear();
            ObjectHolder.m_objLogFile.Info("enter  readFolderMessages");
            ThreadParams objThreadData = (ThreadParams)p_threadDataObject;
            EdbFolder objEdbFolder = objThreadData.edbFolder;
            GetParams p_oGetParams = objThreadData.objGetParams;
            string strContainerClass;
            if (objEdbFolder != null)
            {
                if (m_appVariables.isStopEventRaised == true)
                {
                    return intMailCount;
                }
                // Reads the rows from the file; a null table gives a count of 0.
                DataTable objDataTable = objEdbFolder.GetFolderItems();
                if (objDataTable != null)
                {
                    rowCount = objDataTable.Rows.Count;
                }

                if (objDataTable != null && objDataTable.Rows != null)
                {
                    ObjectHolder.m_objLogFile.Info("Total Mails in Folder " + objDataTable.Rows.Count);
                    foreach (DataRow objTargetRow in objDataTable.Rows)
                    {
                        try
                        {
                            if (m_appVariables.isStopEventRaised == true)
                            {
                                break;
                            }
                            object[] objItemArray = objTargetRow.ItemArray;
                            // Reading column 4 means a row with fewer than five columns throws and
                            // is skipped by the per-row catch.
                            string msgsubject = objItemArray[4].ToString();
                            if (objItemArray[0] != null && !(string.IsNullOrEmpty(objItemArray[0].ToString())))
                            {
                                // A DBNull Type makes this cast throw, so such a row is skipped,
                                // not treated as mail.
                                strItemType = (string)objTargetRow["Type"];
                                if (!string.IsNullOrEmpty(strItemType))
                                {
                                    strContainerClass = (string)strItemType;
                                    strContainerClass = strContainerClass.ToUpper();
                                    switch (strContainerClass)
                                    {
                                        // Each type runs only when the scan object allows that
                                        // kind, and a null scan object skips the row; unknown
                                        // types fall to the mail case.
                                        case "IPM.NOTE":
                                        case "IPM.POST":
                                        case "IPF.NOTE":
                                            {
                                                if (m_appVariables.m_oScanObject != null)
                                                {
                                                    if (m_appVariables.m_oScanObject.m_bMail)
                                                    {
                                                        if (this.processMail(objEdbFolder, objTargetRow, p_oGetParams))
                                                        {
                                                            intMailCount++;
                                                        }
                                                    }
                                                }
                                            }
                                            break;
                                        case "IPM.APPOINTMENT":
                                        case "IPM.CONFIGURATION.CALENDAR":
                                        case "IPF.APPOINTMENT":
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bCalendar)
                                                {
                                                    if (this.processCalendar(objEdbFolder, objTargetRow))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                        case "IPM.CONTACT":
                                        case "IPM.DISTLIST":
                                        case "IPF.CONTACT":
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bContact)
                                                {
                                                    if (this.processContact(objEdbFolder, objTargetRow))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                        case "IPM.STICKYNOTE":
                                        case "IPF.STICKYNOTE":
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bNote)
                                                {
                                                    if (this.processStickyNote(objEdbFolder, objTargetRow))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                        case "IPM.ACTIVITY":
                                        case "IPM.JOURNAL":
                                        case "IPF.JOURNAL":
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bJournal)
                                                {
                                                    if (this.processJournal(objEdbFolder, objTargetRow))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                        case "IPM.TASK":
                                        case "IPF.TASK":
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bTask)
                                                {
                                                    if (this.processTask(objEdbFolder, objTargetRow))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                        // These configuration messages are dropped without being
                                        // counted.
                                        case "IPM.CONFIGURATION.WORKHOURS":
                                        case "IPM.CONFIGURATION.AVAILABILITYOPTIONS":
                                        case "IPM.CONFIGURATION.HOMETIMEZONE":
                                            break;
                                        default:
                                            if (m_appVariables.m_oScanObject != null)
                                            {
                                                if (m_appVariables.m_oScanObject.m_bMail)
                                                {
                                                    if (this.processMail(objEdbFolder, objTargetRow, p_oGetParams))
                                                    {
                                                        intMailCount++;
                                                    }
                                                }
                                            }
                                            break;
                                    }
                                }
                                else
                                {
                                    if (m_appVariables.m_oScanObject != null)
                                    {
                                        if (m_appVariables.m_oScanObject.m_bMail)
                                        {
                                            if (this.processMail(objEdbFolder, objTargetRow, p_oGetParams))
                                            {
                                                intMailCount++;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception objEx)
                        {
                            /** Log it */
                            ObjectHolder.m_objLogFile.Error(objEx.Message);
                            ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
                        }
                    }
                }
                // With a large file and a database manager present, the rows written during this
                // folder are committed once, after all rows are done.
                if (m_appVariables.m_bIsLargeFile && m_appVariables.dbManager != null)
                {
                    m_appVariables.dbManager.CommitTransaction();
                }
                // During an advanced scan the count reported is the folder's row count, not the
                // number of items raised.
                if (m_appVariables.m_bIsAdvanceScanInProgress)
                {
                    intMailCount = Convert.ToUInt16(rowCount);
                }
                // Release the folder items to manage RAM
                if (m_appVariables.m_bIsLargeFile)
                {
                    // For large files the folder's cached table is cleared so its rows do not stay
                    // in memory after the read.
                    if (objEdbFolder.m_dtabItems != null)
                    {
                        objEdbFolder.m_dtabItems.Rows.Clear();
                        objEdbFolder.m_dtabItems = null;
                    }
                }
            }
            ObjectHolder.m_objLogFile.Info("leave  readFolderMessages");
            return intMailCount;
        }
        #region processObjectFunctions
        /// <summary>
        /// Builds a journal item from raw row values, raises its attachment events and then its
        /// item event. Returns true only when the item was built and the event step was reached;
        /// the stop flag is checked before each of the two steps.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetJournal(p_itemArray, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        // Runs before the attachment events so the embedded offsets exist when
                        // they are copied to the master cache.
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Journal, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    // Journals have no eml file, so an empty path is passed; the message offset is
                    // recorded by raiseGenericMsgEvent.
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form of processJournal, the one readFolderMessages calls; the steps and results
        /// are the same.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, DataRow p_DataRow)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetJournal(p_DataRow, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Journal, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// Same steps as processJournal for sticky notes, from raw row values.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetNote(p_itemArray, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form for sticky notes, the one readFolderMessages calls.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Note, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// Same steps as processJournal for tasks, from raw row values.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetTask(p_itemArray, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form for tasks, the one readFolderMessages calls.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool bProcessOk = false;
            GenericMessageItem obGenericMessageItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out obGenericMessageItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (obGenericMessageItem != null)
                    {
                        checkEmbededAttachment(ref obGenericMessageItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(obGenericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Task, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, obGenericMessageItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// Same steps as processJournal for appointments, plus an ICS file when both eml and ICS
        /// generation are on. objCal is the same object as the generic item, so the unwrapping done
        /// on it is also seen by CreateIcsFile.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bProcessOk = false;
            GenericMessageItem objAppointmentItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_itemArray, out objAppointmentItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    AppointmentItem objCal = objAppointmentItem as AppointmentItem;
                    if (objAppointmentItem != null)
                    {
                        checkEmbededAttachment(ref objAppointmentItem);
                    }
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objICS = new SysReader2CommanMethods();
                        objICS.CreateIcsFile(ref objCal, m_strDestFolderPath);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(objAppointmentItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Calendar, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objAppointmentItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form for appointments, the one readFolderMessages calls.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool bProcessOk = false;
            GenericMessageItem objAppointmentItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetCalendar(p_DataRow, out objAppointmentItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    AppointmentItem objCal = objAppointmentItem as AppointmentItem;
                    if (objAppointmentItem != null)
                    {
                        checkEmbededAttachment(ref objAppointmentItem);
                    }
                    // ICS output needs both flags; eml generation alone is not enough.
                    if (m_appVariables.m_generateEmlFile && m_appVariables.m_generateICSFile)
                    {
                        SysReader2CommanMethods objICS = new SysReader2CommanMethods();
                        objICS.CreateIcsFile(ref objCal, m_strDestFolderPath);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(objAppointmentItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Calendar, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, objAppointmentItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// Same steps as processJournal for contacts and distribution lists, from raw row values.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool bProcessOk = false;
            GenericMessageItem objContactItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetContact(p_itemArray, out objContactItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (objContactItem != null)
                    {
                        checkEmbededAttachment(ref objContactItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(objContactItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, objContactItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form for contacts, the one readFolderMessages calls; raiseGenericMsgEvent later
        /// tells contacts and distribution lists apart by runtime type.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool bProcessOk = false;
            GenericMessageItem objContactItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            try
            {
                if (p_edbFolder.GetContact(p_DataRow, out objContactItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    if (objContactItem != null)
                    {
                        checkEmbededAttachment(ref objContactItem);
                    }
                    if (alistAttachmentOffset != null)
                    {
                        raiseAttachmentEventObj(objContactItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, IPMClassType.Contact, m_AttachFilter);
                    }
                    if (m_appVariables.isStopEventRaised == true)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, objContactItem, objEdbMessageOffset, null);
                    bProcessOk = true;
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return bProcessOk;
        }
        #region ProcessMailFunctions
        /// <summary>
        /// Builds a mail from raw row values, unwraps embedded messages, raises attachment events,
        /// copies embedded attachment times, then raises the mail event. Returns true once the
        /// event step is reached. Any exception gives false without being logged.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
        {
            string strEmlFilePath = string.Empty;
            GenericMessageItem objMailItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            bool bProcessOk = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out objMailItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");
                    if (objMailItem != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                        {
                            // The eml path is built only when eml generation is on; otherwise an
                            // empty path reaches raiseEmailEvent.
                            strEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";
                        }
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        checkEmbededAttachment(ref objMailItem);
                        if (alistAttachmentOffset != null)
                        {
                            raiseAttachmentEvent(ref objMailItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), alistAttachmentOffset, m_AttachFilter);
                        }
                        // Attachment times are copied after the attachment events, so subscribers
                        // of those events see the attachments without these times.
                        setDateTimeValueForAttachments(ref objMailItem);
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, strEmlFilePath, objMailItem, objEdbMessageOffset, p_objGetParams);
                        bProcessOk = true;
                    }
                    else
                    {
                        bProcessOk = false;
                    }
                }
                else
                {
                    bProcessOk = false;
                }
            }
            catch
            {
                bProcessOk = false;
            }
            finally
            {
                strEmlFilePath = null;
                objMailItem = null;
            }
            ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return bProcessOk;
        }

        /// <summary>
        /// DataRow form of processMail, the one readFolderMessages calls; the steps and results are
        /// the same.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow, GetParams p_objGetParams)
        {
            string strEmlFilePath = string.Empty;
            GenericMessageItem objMailItem = null;
            EdbMessageOffset objEdbMessageOffset = null;
            ArrayList alistAttachmentOffset = null;
            bool bProcessOk = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out objMailItem, out objEdbMessageOffset, out alistAttachmentOffset))
                {
                    ObjectHolder.m_objLogFile.Info("Mail Object found successfully ");
                    if (objMailItem != null)
                    {
                        if (m_appVariables.m_generateEmlFile)
                        {
                            strEmlFilePath = m_strDestFolderPath + "\\" + m_ReaderGuid.ToString() + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";
                        }
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        checkEmbededAttachment(ref objMailItem);
                        if (alistAttachmentOffset != null)
                        {
                            raiseAttachmentEvent(ref objMailItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), alistAttachmentOffset, m_AttachFilter);
                        }
                        setDateTimeValueForAttachments(ref objMailItem);
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            return false;
                        }
                        ObjectHolder.m_objLogFile.Info("Before raising Generic Message Event ");
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, strEmlFilePath, objMailItem, objEdbMessageOffset, p_objGetParams);
                        bProcessOk = true;
                    }
                    else
                    {
                        bProcessOk = false;
                    }
                }
                else
                {
                    bProcessOk = false;
                }
            }
            catch
            {
                bProcessOk = false;
            }
            finally
            {
                strEmlFilePath = null;
                objMailItem = null;
            }
            ObjectHolder.m_objLogFile.Info("leaving processMail ");
            return bProcessOk;
        }

        /// <summary>
        /// For each embedded attachment, takes its creation and modification times out of the
        /// shared attachment date map, keyed by its unique id, and copies any value that is not
        /// DateTime.MinValue. Removing the entry means each time is used once; an id with no entry
        /// leaves the attachment unchanged.
        /// </summary>
        private void setDateTimeValueForAttachments(ref GenericMessageItem p_genericMessageItem)
        {
            try
            {
                if (p_genericMessageItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericMessageItem.Attachments.Count; i++)
                    {
                        TORTEZA.DalvoNix.Attachment objAttachment = (TORTEZA.DalvoNix.Attachment)p_genericMessageItem.Attachments[i];
                        if (objAttachment != null)
                        {
                            if (objAttachment.IsEmbeded)
                            {
                                try
                                {
                                    AttachmentDateTimeMap objTempAttachmentDateTimeMap;
                                    m_appVariables.m_dictAttachmentIDMap.TryRemove(objAttachment.AttachUniqueID, out objTempAttachmentDateTimeMap);
                                    if (objTempAttachmentDateTimeMap.f_dtCreationDateTime != DateTime.MinValue)
                                    {
                                        objAttachment.CreationTime = objTempAttachmentDateTimeMap.f_dtCreationDateTime;
                                    }
                                    if (objTempAttachmentDateTimeMap.f_dtModificationDateTime != DateTime.MinValue)
                                    {
                                        objAttachment.LastModificationTime = objTempAttachmentDateTimeMap.f_dtModificationDateTime;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }

        #endregion ProcessMailFunctions
        #region RaiseGenericMsgEvent
        /// <summary>
        /// Sends an item to the event method for its exact runtime type, matched on the upper-cased
        /// full type name, so a subclass matches no case. It then records the item's offset under
        /// its message id for every item, even one no case matched; a null item throws first and
        /// nothing is recorded.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParams)
        {
            try
            {
                ObjectHolder.m_objLogFile.Info("In raiseGenericMsgEvent");
                string command = f_genericMessageItem.GetType().ToString().ToUpper();
                switch (command)
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        Mail objMail = f_genericMessageItem as Mail;
                        if (objMail != null)
                        {
                            this.raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objMail, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParams);
                        }
                        break;
                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        AppointmentItem objApp = f_genericMessageItem as AppointmentItem;
                        this.raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objApp, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    // Both contact and distribution-list types share this case, and the as casts
                    // pick the matching event.
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        ContactItem objctx = f_genericMessageItem as ContactItem;
                        DistListItem objctx2 = f_genericMessageItem as DistListItem;
                        if (objctx != null)
                            this.raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objctx, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        else if (objctx2 != null)
                            this.raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objctx2, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.TASKITEM":
                        TaskItem objTask = f_genericMessageItem as TaskItem;
                        this.raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objTask, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        JournalItem objJournal = f_genericMessageItem as JournalItem;
                        this.raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objJournal, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                    case "TORTEZA.DALVONIX.NOTEITEM":
                        NoteItem objNote = f_genericMessageItem as NoteItem;
                        this.raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objNote, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                }
                // An id seen again overwrites its earlier offset.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            ObjectHolder.m_objLogFile.Info("Return from raiseGenericMsgEvent");
        }
        #endregion RaiseGenericMsgEvent
        #endregion processObjectFunctions

        #region AttachmentForRaiseEvent

        /// <summary>
        /// Prepares and raises each attachment of a non-mail item, then records the offsets of its
        /// plain attachments. Embedded ones have their offset copied from the per-item map, ids are
        /// rebuilt with the full mailbox, folder, item and class context while keeping the original
        /// index, sizes and extensions are set, and the filter may drop the bytes. Existing cache
        /// entries are never replaced, so the first offset stored for an id is kept.
        /// </summary>
        private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem,
            string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_GenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_GenericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        if (((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).IsEmbeded)
                        {
                            Mail objTempMail = (((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).EmbeddedMessage) as Mail;

                            if (!(m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i]))
                                        .Attachment_ID.m_strAttachmentID)))
                            {
                                m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i]))
                                        .Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i]))
                                        .Attachment_ID.m_strAttachmentID];
                            }
                        }
                        // The original attachment id string is kept as the index part of the new
                        // id, so it matches the cache key stored just above.
                        string actualIndex = ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i]))
                                .Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(),
                            p_mailBoxId, p_folderId, p_mailId, actualIndex, p_objType);

                        // Embedded messages get .eml as their extension; plain attachments get
                        // their size from the byte array.
                        if (((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).IsEmbeded)
                        {
                            ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).Extension = ".eml";
                        }
                        else if (((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).AsArray != null)
                        {
                            ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).FileSize =
                                ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).AsArray.Length;
                        }
                        // Contact photos are never filtered. The specific-extension rule is a
                        // substring test on the lower-cased exclusion text, e.g. .bat is excluded
                        // when the text is .exe,.bat, and so is .ex.
                        if (p_oAttachFilter != null && !(((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).AttachmentContactPhoto))
                        {
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific && !string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).Extension) && (p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).Extension.ToLower())))
                            {
                                ((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i])).AsArray = null;
                            }
                        }
                        if (eGetAttachment != null)
                        {
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)(p_GenericItem.Attachments[i]));
                        }
                    }
                }
                if (p_attachOffsetList != null)
                {
                    for (int i = 0; i < p_attachOffsetList.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        // A null entry in the offset list throws; the catch then ends the
                        // recording of the remaining offsets.
                        AttachmentOffset objAttachmentOffset = (p_attachOffsetList[i]) as AttachmentOffset;
                        if (!(m_masterAttachmentOffsetHash.ContainsKey(objAttachmentOffset.m_attachmentId)))
                        {
                            m_masterAttachmentOffsetHash[objAttachmentOffset.m_attachmentId] = objAttachmentOffset;
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments, swapping each embedded-message worker for the message it
        /// carries and recording the worker's offset by attachment id. It returns the running size:
        /// plain attachments add their byte length, embedded mails add their Size and recurse. E.g.
        /// a 1000-byte file plus an embedded mail of Size 5000 holding a 200-byte file gives 6200.
        /// An exception is logged and the partial sum returned.
        /// </summary>
        private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
                    {
                        TORTEZA.DalvoNix.Attachment objAttachment = (TORTEZA.DalvoNix.Attachment)p_oGenericItem.Attachments[i];
                        if (objAttachment != null)
                        {
                            if (objAttachment.IsEmbeded)
                            {
                                EmailItemWorker objEmailItemWorker = objAttachment.EmbeddedMessage as EmailItemWorker;
                                if (objEmailItemWorker != null)
                                {
                                    m_embededAttachmentOffset[objAttachment.Attachment_ID.m_strAttachmentID] = objEmailItemWorker.m_edbMessageOffset;
                                    if (objEmailItemWorker.m_oMail != null)
                                    {
                                        objAttachment.EmbeddedMessage = objEmailItemWorker.m_oMail;
                                        Mail objMail = (Mail)(objAttachment.EmbeddedMessage);
                                        p_attachmentSize += objMail.Size;
                                        p_attachmentSize = processEmbededAttachment(objMail, p_attachmentSize);
                                    }
                                    else
                                    {
                                        // Embedded items that are not mail are unwrapped but add
                                        // nothing to the size and are not searched further.
                                        objAttachment.EmbeddedMessage = objEmailItemWorker.m_embededMsgOtherThanMail;
                                    }
                                }
                            }
                            else if (objAttachment.AsArray != null)
                            {
                                p_attachmentSize += objAttachment.AsArray.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Starts a fresh embedded-offset map for each item, so the attachment event methods only
        /// ever copy offsets from the item just processed. Returns the total attachment size from
        /// processEmbededAttachment.
        /// </summary>
        private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
        {
            int p_attachmentSize = 0;
            try
            {
                m_embededAttachmentOffset = new Hashtable();
                p_attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
            return p_attachmentSize;
        }

        /// <summary>
        /// Mail form of raiseAttachmentEventObj: same steps, but ids carry no class type and the
        /// exclusion filter applies to every attachment, contact photos included.
        /// </summary>
        private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem,
            string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int i = 0; i < p_genericItem.Attachments.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        if (((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).IsEmbeded)
                        {
                            if (!(m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i]))
                                .Attachment_ID.m_strAttachmentID)))
                            {
                                m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i]))
                                    .Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i]))
                                    .Attachment_ID.m_strAttachmentID];
                            }
                        }
                        string actualIndex = ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i]))
                            .Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).Attachment_ID = new AttachmentID(m_ReaderGuid.ToString(),
                            p_mailBoxId, p_folderId, p_mailId, actualIndex);

                        if (((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).IsEmbeded)
                        {
                            ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).Extension = ".eml";
                        }
                        else if (((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).AsArray != null)
                        {
                            ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).FileSize =
                                ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).AsArray.Length;
                        }
                        if (p_oAttachFilter != null)
                        {
                            if (p_oAttachFilter.ExcludeAll)
                            {
                                ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific && !string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).Extension) && (p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).Extension.ToLower())))
                            {
                                ((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i])).AsArray = null;
                            }
                        }
                        if (eGetAttachment != null)
                        {
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)(p_genericItem.Attachments[i]));
                        }
                    }
                }
                if (p_attachOffsetList != null)
                {
                    for (int i = 0; i < p_attachOffsetList.Count; i++)
                    {
                        if (m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        AttachmentOffset objAttachmentOffset = (p_attachOffsetList[i]) as AttachmentOffset;
                        if (!(m_masterAttachmentOffsetHash.ContainsKey(objAttachmentOffset.m_attachmentId)))
                        {
                            m_masterAttachmentOffsetHash[objAttachmentOffset.m_attachmentId] = objAttachmentOffset;
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion AttachmentForRaiseEvent

        #region Stop Process Module

        #region Class Implements
        /// <summary>
        /// Stopping only sets the shared flag; work in progress ends at its next check of the flag,
        /// usually between items or folders.
        /// </summary>
        public bool StopProcess()
        {
            raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Clears the stop flag so a stopped reader can scan or fetch again.
        /// </summary>
        public void Reset()
        {
            raiseStopEvent(false);
        }

        /// <summary>
        /// Sets the flag that every loop here checks; a null m_appVariables, as after a failed
        /// restore, is caught and logged.
        /// </summary>
        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception objEx)
            {
                ObjectHolder.m_objLogFile.Error(objEx.Message);
                ObjectHolder.m_objLogFile.Error(objEx.StackTrace.ToString());
            }
        }
        #endregion Class Implements
        #endregion Stop Process Module

        #region Reader2EventsNMethods

        #region Mail

        /// <summary>
        /// GetMail
        /// </summary>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            // Fetches a mail with the caller's parameters, so the object filter and the Full-mode
            // eml rule apply; exceptions become null.
            Mail objMail = null;
            try
            {
                objMail = readMail(p_objMailId, p_objGetParams);
            }
            catch { }
            return objMail;
        }
        #endregion Mail

        /// <summary>
        /// GetContactList
        /// </summary>
        /// <param name="p_objContactIDs"></param>
        /// <returns></returns>
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            // Fetches each contact and raises eventContactFound, returning the number raised. A
            // null array throws into the empty catch and gives 0; once the stop flag is set each
            // fetch returns null, so the loop finishes without raising more events.
            uint intRetVal = 0;
            ContactItem objTempContactItem = null;

            try
            {
                foreach (ContactID objIterator in p_objContactIDs)
                {
                    objTempContactItem = this.GetContact(p_objGetParams, objIterator);
                    if (objTempContactItem != null)
                    {
                        if (this.eventContactFound != null)
                        {
                            this.eventContactFound(objTempContactItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        /// <summary>
        /// GetCalendarList
        /// </summary>
        /// <param name="p_objCalendarIDs"></param>
        /// <returns></returns>
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            // Same as GetContactList for appointments and eventCalendarFound.
            uint intRetVal = 0;
            AppointmentItem objTempAppointmentItem = null;

            try
            {
                foreach (AppointmentID objIterator in p_objCalendarIDs)
                {
                    objTempAppointmentItem = this.GetCalendar(p_objGetParams, objIterator);
                    if (objTempAppointmentItem != null)
                    {
                        if (this.eventCalendarFound != null)
                        {
                            this.eventCalendarFound(objTempAppointmentItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        /// <summary>
        /// GetNoteList
        /// </summary>
        /// <param name="p_objNotesIDs"></param>
        /// <returns></returns>
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            // Same as GetContactList for notes and eventNoteFound.
            uint intRetVal = 0;
            NoteItem objTempNoteItem = null;
            try
            {
                foreach (NoteID objIterator in p_objNotesIDs)
                {
                    objTempNoteItem = this.GetNote(p_objGetParams, objIterator);
                    if (objTempNoteItem != null)
                    {
                        if (this.eventNoteFound != null)
                        {
                            this.eventNoteFound(objTempNoteItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        /// <summary>
        /// GetTaskList
        /// </summary>
        /// <param name="p_objTaskIDs"></param>
        /// <returns></returns>
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            // Same as GetContactList for tasks and eventTaskFound.
            uint intRetVal = 0;
            TaskItem objTempTaskItem = null;
            try
            {
                foreach (TaskID objIterator in p_objTaskIDs)
                {
                    objTempTaskItem = this.GetTask(p_objGetParams, objIterator);
                    if (objTempTaskItem != null)
                    {
                        if (this.eventTaskFound != null)
                        {
                            this.eventTaskFound(objTempTaskItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        /// <summary>
        /// GetJournalList
        /// </summary>
        /// <param name="p_objJournalIDs"></param>
        /// <returns></returns>
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            // Same as GetContactList for journals and eventJournalFound.
            uint intRetVal = 0;
            JournalItem objTempJournalItem = null;
            try
            {
                foreach (JournalID objIterator in p_objJournalIDs)
                {
                    objTempJournalItem = this.GetJournal(p_objGetParams, objIterator);
                    if (objTempJournalItem != null)
                    {
                        if (this.eventJournalFound != null)
                        {
                            this.eventJournalFound(objTempJournalItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            // Same as GetContactList for distribution lists and eventDistListFound.
            uint intRetVal = 0;
            DistListItem objTempDistListItem = null;
            try
            {
                foreach (DistributionListID objIterator in p_objMailId)
                {
                    objTempDistListItem = this.GetDistributionList(p_objGetParams, objIterator);
                    if (objTempDistListItem != null)
                    {
                        if (this.eventDistListFound != null)
                        {
                            this.eventDistListFound(objTempDistListItem);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            // Filtered counterpart of the MailID-only GetMailList: each mail is fetched with the
            // caller's parameters and raised through eGetMail. The stop flag is checked after each
            // fetch, so the loop ends right after the read that follows a stop request.
            uint intRetVal = 0;
            try
            {
                foreach (MailID objIterator in p_objMailId)
                {

                    Mail objTempMail = this.GetMail(p_objGetParams, objIterator);

                    if (m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }

                    if (objTempMail != null)
                    {
                        if (this.eGetMail != null)
                        {
                            this.eGetMail(objTempMail);
                            intRetVal++;
                        }
                    }
                }
            }
            catch
            {
            }
            return intRetVal;
        }

        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // GetParams form of GetFolderItems; processFolderItems catches its own errors, so no
            // try is needed here.
            uint intFolderItemCount = 0;
            intFolderItemCount = this.processFolderItems(p_objFolderIds, p_objGetParams);
            return intFolderItemCount;
        }
        #endregion Reader2EventsNMethods
    }
}
