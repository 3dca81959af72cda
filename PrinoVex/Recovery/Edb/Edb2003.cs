/*
 * Exposes an EDB database, tagged with the EXCHANGE2003 format version, as a reader that reports
 * mailboxes, folders, mail, appointments, contacts, tasks, notes, journals, distribution lists and
 * attachments through events rather than return values. Scan loads the catalog, mailbox and folder
 * tables into the shared ApplicationVariables object, then walks the folder tree and raises folder
 * events. Later calls such as GetFolderItems, GetMail or GetAttachment find folders in that state
 * and read items on demand. Message and attachment offsets found along the way go into two DBHash
 * tables so attachments can be fetched again by ID. Serialize and DeSerialize save and restore
 * that state, and a shared stop flag lets StopProcess end the loops early.
 */
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace PrinoVex.Recovery.Edb
{
    using EdbEngine;

    [Serializable()]  //Need to add serializable here cause IReader is a serializble object

    public class Edb2003 : EdbEngine.IEDBEngine, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        /// <summary>
        /// Shared state for the whole reader: paths, page geometry, table maps, mailbox and folder
        /// tables, the scan object and the stop flag. The helper, both DBHash tables and every Edb*
        /// object built here receive this same instance, so replacing it, as DeSerialize does,
        /// means linking them to the new one again.
        /// </summary>
        private EdbEngine.ApplicationVariables m_appVariables;
        /// <summary>
        /// Results are delivered through these events. Every raise site checks for a subscriber
        /// first, and most loops count an item only when its event was actually raised, so a reader
        /// with no subscribers reports counts of 0.
        /// </summary>
        public event TORTEZA.Reader.MailboxFound eGetMailbox;
        public event TORTEZA.Reader.FolderFound eGetFolder;
        public event TORTEZA.Reader.MailFound eGetMail;
        public event TORTEZA.Reader.AttachmentFound eGetAttachment;
        public event TORTEZA.Reader.Reader2.CalendarFound eventCalendarFound;
        public event TORTEZA.Reader.Reader2.ContactFound eventContactFound;
        public event TORTEZA.Reader.Reader2.TaskFound eventTaskFound;
        public event TORTEZA.Reader.Reader2.NoteFound eventNoteFound;
        public event TORTEZA.Reader.Reader2.JournalFound eventJournalFound;
        public event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        internal bool m_PreviewAll = false;
        /// <summary>
        /// Folder total gathered by getTotalFolderCount before an advance scan;
        /// readFoldersForAdvanceScan divides by it to report progress. Only increments are made in
        /// this class, so counting twice on one reader adds the totals together.
        /// </summary>
        internal int m_totalFoldersInEDB = 0;
        /// <summary>
        /// Folders finished so far in an advance scan; it is the numerator of the 50 to 100 percent
        /// progress range.
        /// </summary>
        internal int m_currentFolderCountInEDB = 0;
        /// <summary>
        /// Maps an item ID, taken from column 0 of a folder row, to the EdbMessageOffset the item
        /// was read from; raiseGenericMsgEvent fills it and Serialize writes it out.
        /// </summary>
        internal EdbEngine.DBHash m_masterMessageOffsetHash;
        /// <summary>
        /// Maps attachment IDs either to an AttachmentOffset or, for embedded messages, to the
        /// EdbMessageOffset of the embedded message; GetAttachment switches on which of the two it
        /// finds. The attachment-event methods store a key only when it is absent, so the first
        /// offset seen for an ID is kept.
        /// </summary>
        internal EdbEngine.DBHash m_masterAttachmentOffsetHash;
        internal Dictionary<string, object> m_duplicateMail = new Dictionary<string, object>();
        /// <summary>
        /// Per-item table from embedded attachment ID to the embedded message's offset.
        /// checkEmbededAttachment replaces it with a new Hashtable for every item, and the
        /// attachment-event methods read it straight afterwards for that same item.
        /// </summary>
        internal Hashtable m_embededAttachmentOffset;
        public event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;
        public event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound;
        /// <summary>
        /// Attachment filter used by the process* methods while reading folders. Scan and getFolder
        /// reset it to null and then take it from the GetParams they were given, so a call without
        /// GetParams reads with no attachment filter.
        /// </summary>
        private TORTEZA.MailExaminerCommon.AttachFilterOptions m_AttachFilter = null;
        /// <summary>
        /// Wraps g_bVerifyUnicode, which starts as true.
        /// </summary>
        public bool VerifyUnicode
        {
            get { return g_bVerifyUnicode; }
            set { g_bVerifyUnicode = value; }
        }
        /// <summary>
        /// Get/Set EdbPath
        /// </summary>
        public string m_strEdbPath = "";
        private bool g_bVerifyUnicode = true;

        /// <summary>
        /// Get/Set Reader GUID 
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_GUID; }
            set { m_GUID = value; }
        }

        /// <summary>
        /// Get/Set Destination Folder Path
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }

        /// <summary>
        /// Get/Set Source file Path
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_strSrcFile; }
            set { m_strSrcFile = value; }
        }

        /// <summary>
        /// Backing field of m_ReaderGuid. The GUID is the first part of every mailbox, folder, item
        /// and attachment ID this reader raises, and of every .eml file name it builds.
        /// </summary>
        internal Guid m_GUID;
        internal string m_strFolderPath;
        internal string m_strSrcFile;
        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
        #region Constructors

        /// <summary>
        /// Minimal constructor: it checks the key, sets the format version and the configured DB
        /// path, and creates the helper and the two offset tables. It sets no source, destination
        /// or page size, and the reader GUID stays Guid.Empty until set or restored.
        /// </summary>
        public Edb2003(string p_strkey)
        {

            m_appVariables = new EdbEngine.ApplicationVariables();

            // An empty or null key raises ArgumentNullException, and any value other than the
            // fixed literal below raises a plain Exception, so no reader is built without that
            // exact string. Every constructor repeats this check before using its other arguments.
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new Exception();
            }

            m_appVariables.m_formatVersion = EdbEngine.FormatVersion.EXCHANGE2003.GetHashCode();
            // Loads the log4net settings from the application configuration before anything logs.
            log4net.Config.XmlConfigurator.Configure();
            // DBPath keeps the ApplicationVariables default unless the configuration file has a
            // DBPath setting.
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }

            // The helper and both DBHash tables get the same m_appVariables instance, so they see
            // later changes to paths and flags made through it.
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");

        }

        /// <summary>
        /// Constructor for a plain EDB file: it sets the source and STM paths, the destination
        /// folder and the page size, and gives the reader a new GUID.
        /// </summary>
        public Edb2003(string p_strEdbPath, string p_stmPath, string p_strDestFolderPath, int p_edbPageSize,  string p_strkey)
        {
            m_appVariables = new EdbEngine.ApplicationVariables();
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new Exception();
            }            
            // A new GUID per instance keeps the IDs of two readers apart; it is copied into the
            // shared state so the helper and tables use the same value.
            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_formatVersion = EdbEngine.FormatVersion.EXCHANGE2003.GetHashCode();
            m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            m_appVariables.strStmPath = p_stmPath;
            m_appVariables.m_intPageSize = p_edbPageSize;
            // The page body is the page size less a fixed header of 40: a page size of 4096 gives
            // a body of 4056, and 8192 gives 8152.
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Constructor from CreateParam: an optional file-system object supplies the file size and
        /// the offset and size arrays, and the first extra path, if any, becomes the STM path.
        /// </summary>
        public Edb2003(CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
        {
            m_appVariables = new EdbEngine.ApplicationVariables();
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new Exception();
            }
            // The size and offset arrays are copied in only when a file-system object is supplied;
            // AssignFileSysParams runs before the GUID and paths are set.
            if (p_objCreateParams.m_objFileObject != null)
            {
                AssignFileSysParams(p_objCreateParams);
            }

            m_ReaderGuid = Guid.NewGuid();
            m_appVariables.m_formatVersion = EdbEngine.FormatVersion.EXCHANGE2003.GetHashCode();
            m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            // Only the first extra path is used, and only as the STM path; a null or empty list
            // leaves strStmPath unset.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
            {
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;
            }
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
        }

        /// <summary>
        /// Copies the file size and the offset and size arrays from an EDBFile into the shared
        /// state. A file object of any other type fails the cast; the exception is logged and
        /// nothing is copied. The STM arrays are copied only when present, so null ones never
        /// overwrite values already there.
        /// </summary>
        private void AssignFileSysParams(CreateParam p_objCreateParam)
        {
            EDBFile objFile = null;
            try
            {
                objFile = (EDBFile)p_objCreateParam.m_objFileObject;
                this.m_appVariables.m_lngFileSize = objFile.ActualSize;
                this.m_appVariables.m_lngOffsets = objFile.Offsets;
                this.m_appVariables.m_lngSizes = objFile.Sizes;
                if (objFile.STMOffsets != null)
                {
                    this.m_appVariables.m_lngSTMOffsets = objFile.STMOffsets;
                }
                if (objFile.STMSizes != null)
                {
                    this.m_appVariables.m_lngSTMSizes = objFile.STMSizes;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// Constructor that rebuilds a reader from a file written by Serialize and then applies the
        /// destination and source overrides from the parameters.
        /// </summary>
        public Edb2003(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            m_appVariables = new EdbEngine.ApplicationVariables();
            if (string.IsNullOrEmpty(p_strkey))
            {
                throw new ArgumentNullException(p_strkey);
            }
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
            {
                throw new Exception();
            }

            m_appVariables.m_formatVersion = EdbEngine.FormatVersion.EXCHANGE2003.GetHashCode();
            // These page values go into the fresh state object. If DeSerialize loads the file, it
            // replaces m_appVariables and the saved values apply instead; if the path is empty or
            // the file is missing, DeSerialize returns before touching state and these values
            // stay.
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 40;
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;
            log4net.Config.XmlConfigurator.Configure();
            DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
            // The given destination is used only if it names an existing directory; otherwise the
            // ApplicationData folder followed by \CDTPL is used.
            if (!(string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath)) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
            {
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            }
            else
            {
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL";
            }

            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;
            // An empty source path keeps the EDB path stored in the saved state.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
            {
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
            }
            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            if (ConfigurationManager.AppSettings["DBPath"] != null)
            {
                this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
            }
            m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
            // These new DBHash objects, bound to the current state, replace the ones DeSerialize
            // just read from the file.
            m_masterMessageOffsetHash = new EdbEngine.DBHash(m_appVariables, "EDBMESSAGEOFFSET");
            m_masterAttachmentOffsetHash = new EdbEngine.DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }
        #endregion

        /// <summary>
        ///  This function Serializes all the important data to be used in future to a file
        /// </summary>
        /// <param name="p_filePath">File path</param>
        /// <returns>True/False based on success or failure</returns>
        public bool Serialize(string f_filePath)
        {
            System.IO.Stream f_FileStream = null;
            try
            {
                BinaryFormatter m_formatter = new BinaryFormatter();
                // An empty path returns false before any file is opened.
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }

                // FileMode.Create truncates an existing file. The write order here, subtype
                // string, reader GUID, message offsets, attachment offsets and then the state
                // object, must match the read order in DeSerialize.
                f_FileStream = System.IO.File.Open(f_filePath, System.IO.FileMode.Create);
                m_formatter.Serialize(f_FileStream, "2003");
                m_formatter.Serialize(f_FileStream, this.m_ReaderGuid);
                m_formatter.Serialize(f_FileStream, m_masterMessageOffsetHash);
                m_formatter.Serialize(f_FileStream, m_masterAttachmentOffsetHash);

                // The stream, helper and database manager are cleared so they are not written with
                // the state; they are rebuilt right after the state is serialized.
                m_appVariables.m_objStream = null;
                m_appVariables.m_objE01Stream = null;
                m_appVariables.m_objVMDKStream = null;
                m_appVariables.m_objHelper = null;
                m_appVariables.dbManager = null;

                // A failure while writing the state object is only logged; Serialize still
                // rebuilds the cleared members and returns true.
                try
                {
                    ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
                    m_formatter.Serialize(f_FileStream, this.m_appVariables);
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }

                // The cleared members are recreated, plus a new DbObjects; the E01 and VMDK stream
                // fields stay null after a Serialize.
                this.m_appVariables.m_objStream = new EdbEngine.StreamObject();
                this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
                this.m_appVariables.m_objDB = new EdbEngine.DbObjects();
                this.m_appVariables.dbManager = new EdbEngine.DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                return true;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return false;
            }
            finally
            {
                // The file is closed whether writing succeeded or failed.
                if (f_FileStream != null)
                {
                    f_FileStream.Close();
                }
            }
        }

        /// <summary>
        /// This function De Serializes all the important data to be used in future from a serialized file
        /// </summary>
        /// <param name="f_filePath">File path to be serialized</param>
        /// <returns>Returs true if Deserialize</returns>
        public bool DeSerialize(string f_filePath)
        {
            System.IO.Stream f_FileStream = null;
            bool bSucess = false;
            try
            {
                BinaryFormatter m_formatter = new BinaryFormatter();
                // SavedStateBinder is given to the formatter so it decides how the type names
                // stored in the file map to types when reading.
                m_formatter.Binder = new EdbEngine.SavedStateBinder();
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return false;
                }
                // A missing file returns false before the current state is cleared, so the reader
                // keeps what it had.
                if (!File.Exists(f_filePath))
                {
                    return false;
                }
                // From here on the old state is dropped; if reading fails after this point these
                // fields can remain null.
                this.m_appVariables = null;
                this.m_masterMessageOffsetHash = null;
                this.m_masterAttachmentOffsetHash = null;

                f_FileStream = System.IO.File.Open(f_filePath, System.IO.FileMode.Open);
                // The subtype string is read only to move the stream forward; its value is not
                // checked.
                string strReaderSubType = m_formatter.Deserialize(f_FileStream).ToString();
                this.m_ReaderGuid = ((Guid)(m_formatter.Deserialize(f_FileStream)));

                this.m_masterMessageOffsetHash = ((EdbEngine.DBHash)(m_formatter.Deserialize(f_FileStream)));
                this.m_masterAttachmentOffsetHash = ((EdbEngine.DBHash)(m_formatter.Deserialize(f_FileStream)));
                m_appVariables = ((EdbEngine.ApplicationVariables)(m_formatter.Deserialize(f_FileStream)));
                // The state object is written separately from the two DBHash objects, so they are
                // linked back to the restored instance here.
                this.m_masterMessageOffsetHash.m_appVariables = m_appVariables;
                this.m_masterAttachmentOffsetHash.m_appVariables = m_appVariables;
                ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
                this.m_appVariables.m_objStream = new EdbEngine.StreamObject();

                // Clears the stop flag that came back with the saved state, so a reader saved
                // after StopProcess can run again.
                raiseStopEvent(false);
                m_appVariables.m_objHelper = new EdbHelper(m_appVariables);
                #region insert data to SQLite

                // bSucess becomes true only for a saved advance scan whose SQLite file still
                // exists at DBPath; any other load returns false, even when every part was read.
                if (m_appVariables.m_bIsAdvanceScan)
                {
                    if (!System.IO.File.Exists(this.m_appVariables.DBPath))
                    {
                        bSucess = false;
                    }
                    else
                    {
                        this.m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
                        bSucess = true;
                    }
                }

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure, such as a wrong or truncated file, is logged and returns false.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                bSucess = false;
            }
            finally
            {
                if (f_FileStream != null)
                {
                    f_FileStream.Close();
                }
            }

            return bSucess;
        }


        /// <summary>
        /// Get number of mailboxes
        /// </summary>
        /// <returns>uint Get number of mailboxes</returns>
        public uint GetAllMailBoxes()
        {
            // Only mailboxes actually raised are counted, so with no eGetMailbox subscriber the
            // result is 0.
            uint uiNumberMbx = 0;
            try
            {
                // A public-store scan has a single pseudo-mailbox, the EDBPublicFolder held under
                // key 0 of hshEDBPublicFolder.
                if (this.m_appVariables.isPublicFolderScan)
                {
                    // get mailbox from Public Folder Tab
                    EDBPublicFolder f_publicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
                    if (f_publicFolder != null)
                    {
                        if (this.eGetMailbox != null)
                        {
                            TORTEZA.DalvoNix.Mailbox f_mailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), f_publicFolder.strPublicFolderId), f_publicFolder.Name);
                            f_mailbox.m_isPublicStore = true;
                            // Names containing "/o" are skipped, which also covers "/ou"; for
                            // example "/o=Org/ou=Site" is skipped while "Sales" is raised and
                            // counted.
                            if ((f_mailbox.m_strMailboxName.Contains("/o") || f_mailbox.m_strMailboxName.Contains("/ou")) == false)
                            {

                                this.eGetMailbox(f_mailbox);
                                uiNumberMbx++;

                            }
                        }
                    }
                }
                else
                {
                    // Private store: each entry of hshMailbox, in the table's key order, becomes a
                    // Mailbox whose ID pairs the reader GUID with the store's mailbox ID.
                    foreach (string f_strKey in this.m_appVariables.hshMailbox.Keys)
                    {
                        EdbMailbox f_mailbox = (EdbMailbox)this.m_appVariables.hshMailbox[f_strKey];
                        if (this.eGetMailbox != null)
                        {
                            TORTEZA.DalvoNix.Mailbox f_objMailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), f_mailbox.strMailBoxId), f_mailbox.strMailBoxName);
                            if ((f_objMailbox.m_strMailboxName.Contains("/o") || f_objMailbox.m_strMailboxName.Contains("/ou")) == false)
                            {
                                this.eGetMailbox(f_objMailbox);
                                uiNumberMbx++;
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
            return uiNumberMbx;
        }

        /// <summary>
        /// This function returns all the folders in a mailbox
        /// </summary>
        /// <param name="p_objMailBoxId">Mailbox id of user</param>
        /// <returns>returns count of all folders</returns>
        public uint GetAllFolders(TORTEZA.DalvoNix.MailboxID p_objMailBoxId)
        {
            // The count is never incremented, so the result is always 0; folders reach the caller
            // only through eGetFolder. The call walks just this mailbox and does not raise the
            // mailbox itself again.
            uint uiNumberFolder = 0;
            try
            {
                // flags being set to indicate public store or private store
                // call for function to read all the folders in a mailbox
                this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return uiNumberFolder;
        }

        /// <summary>
        /// This function returns attachment
        /// </summary>
        /// <param name="p_attachmentID">Attachment ID </param>
        /// <returns>Returns Attachment</returns>
        public TORTEZA.DalvoNix.Attachment GetAttachment(TORTEZA.DalvoNix.AttachmentID p_attachmentID)
        {
            EdbEngine.EdbMessageOffset f_edbMessageOffset = null;
            EdbEngine.AttachmentOffset f_attachmentoffset = null;
            TORTEZA.DalvoNix.Attachment f_attach = null;
            try
            {
                // IDs without "STMATTACH" are resolved through the attachment offset table; STM
                // attachments go to the branch that reads the parent mail again. A null ID also
                // takes that branch and ends in the catch, returning null.
                if (p_attachmentID != null && !p_attachmentID.m_strAttachmentID.Contains("STMATTACH"))
                {
                    Object f_attachmentOffsetObj = this.m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
                    if (f_attachmentOffsetObj != null)
                    {
                        // The stored value is either an AttachmentOffset or, for an embedded
                        // message, an EdbMessageOffset; the switch picks on the runtime type name
                        // in upper case.
                        switch (f_attachmentOffsetObj.GetType().Name.ToUpper())
                        {
                            case "ATTACHMENTOFFSET":
                                f_attachmentoffset = f_attachmentOffsetObj as EdbEngine.AttachmentOffset;
                                if (f_attachmentoffset != null)
                                {
                                    // When the stop flag is set nothing is read and null is
                                    // returned.
                                    if (this.m_appVariables.isStopEventRaised == true)
                                    {
                                        return f_attach;
                                    }
                                    else
                                    {
                                        // The attachment is read with the ID and table recorded in
                                        // the offset; a false result throws away any partly built
                                        // attachment.
                                        if (EdbAttachment.GetAttachment(f_attachmentoffset.m_attachmentId, false, f_attachmentoffset.m_TableName, out f_attach, this.m_appVariables) == false)
                                        {
                                            f_attach = null;
                                        }
                                    }
                                }
                                break;
                            case "EDBMESSAGEOFFSET":
                                f_edbMessageOffset = f_attachmentOffsetObj as EdbEngine.EdbMessageOffset;
                                if (f_edbMessageOffset != null)
                                {
                                    // An offset whose table name is "Msg" is read from table
                                    // "1-23"; any other table name is used as stored.
                                    if (f_edbMessageOffset.m_TableName == "Msg")
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out f_attach, this.m_appVariables);
                                    }
                                    else
                                    {
                                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, f_edbMessageOffset.m_TableName, out f_attach, this.m_appVariables);
                                    }
                                }
                                break;
                        }
                    }
                    else
                    {
                        // With no stored offset, the ID is tried against table "1-23".
                        EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out f_attach, this.m_appVariables);
                    }
                    if (f_attach != null)
                    {
                        // The caller's full AttachmentID replaces whatever ID the engine set on
                        // the attachment.
                        f_attach.Attachment_ID = p_attachmentID;
                        if (f_attach.IsEmbeded)
                        {
                            // An embedded message arrives wrapped in an EmailItemWorker; it is
                            // unwrapped to its mail and that mail's own embedded attachments are
                            // processed, so the caller gets plain message objects.
                            f_attach.EmbeddedMessage = ((EmailItemWorker)(f_attach.EmbeddedMessage)).m_oMail;
                            TORTEZA.DalvoNix.GenericMessageItem gItem = f_attach.EmbeddedMessage as TORTEZA.DalvoNix.GenericMessageItem;
                            checkEmbededAttachment(ref gItem);
                        }
                    }
                }
                else
                {
                    // For these IDs the mail named by m_objItemID is read again with GetMail, and
                    // its attachment list is searched for the same ID string; no match returns
                    // null, and an item ID that is not a MailID also ends in null.
                    TORTEZA.DalvoNix.MailID f_mailID = p_attachmentID.m_objItemID as TORTEZA.DalvoNix.MailID;
                    TORTEZA.DalvoNix.Mail f_emailItem;
                    f_emailItem = this.GetMail(f_mailID);
                    if (f_emailItem != null)
                    {
                        foreach (TORTEZA.DalvoNix.Attachment attachment in f_emailItem.Attachments)
                        {
                            if (attachment.Attachment_ID != null && attachment.Attachment_ID.m_strAttachmentID == p_attachmentID.m_strAttachmentID)
                            {
                                f_attach = attachment;
                                break;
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
            return f_attach;
        }

        /// <summary>
        /// This function returns a list of AttachmentIDs and sends the AttachmentIDs as Object to the eventGetAttachment delegate
        /// </summary>
        /// <param name="p_objAttachmentIDList">List of AttachmentIDs</param>
        /// <returns></returns>
        public uint GetAttachmentsFromAttachmentIds(TORTEZA.DalvoNix.AttachmentID[] p_objAttachmentIds)
        {
            uint uiNumberAttachments = 0;

            try
            {
                // Nothing is read without an eGetAttachment subscriber or with a null or empty
                // array; the result is then 0.
                if (this.eGetAttachment != null && p_objAttachmentIds != null && p_objAttachmentIds.Length > 0)
                {
                    foreach (TORTEZA.DalvoNix.AttachmentID f_attachmentID in p_objAttachmentIds)
                    {
                        if (this.m_appVariables.isStopEventRaised == true)
                        {
                            break;
                        }
                        if (f_attachmentID != null)
                        {
                            // A failure on one ID is logged and the loop moves on to the next.
                            try
                            {
                                TORTEZA.DalvoNix.Attachment f_attach = null;
                                // The event fires and the count rises even when GetAttachment
                                // returned null, so the count is of IDs handled rather than
                                // attachments found.
                                f_attach = this.GetAttachment(f_attachmentID);
                                this.eGetAttachment(f_attach);
                                f_attach = null;
                                uiNumberAttachments++;
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message);
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            return uiNumberAttachments;

        }


        /// <summary>
        /// Reads one journal item by ID: finds the folder, loads its view table on first use,
        /// selects the row by Id, lets the folder build the item, then raises attachment events and
        /// stamps the ID, folder path and folder type onto it. It returns null when stopped, when
        /// any of the three IDs is empty or when no row matches.
        /// </summary>
        private TORTEZA.DalvoNix.JournalItem readJournal(TORTEZA.DalvoNix.JournalID p_objJournalId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.JournalItem f_Item = null;
            string strJournalId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            EdbEngine.EdbMessageOffset f_edbMessageOffset = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem oJournalItem = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                // Only the attachment filter is taken from GetParams; no object filter is applied
                // to journals here.
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }
                // check for null condition
                if (p_objJournalId != null)
                {
                    strJournalId = p_objJournalId.strJournalID;
                    f_folderId = p_objJournalId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Item;
                    }

                    if (!(string.IsNullOrEmpty(strJournalId)) && !(string.IsNullOrEmpty(f_folderId)) && !(string.IsNullOrEmpty(f_mailBoxId)))
                    {
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            // The view table is loaded on first use and kept on the folder, so
                            // later reads from the same folder reuse it.
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                // Single quotes are doubled for DataTable.Select, so an ID such as
                                // ab'c becomes the filter Id = 'ab''c'. Only the first matching
                                // row is used.
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strJournalId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    f_edbFolder.GetJournal(f_drMails[0], out oJournalItem, out f_edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        if (oJournalItem == null)
                        {
                            return null;
                        }
                        // This must run before raiseAttachmentEventObj: it rebuilds
                        // m_embededAttachmentOffset for this item, which that method reads to
                        // store embedded offsets, and it unwraps embedded messages.
                        checkEmbededAttachment(ref oJournalItem);
                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(oJournalItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strJournalId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Journal, oAttachFilter);
                        }
                        f_Item = oJournalItem as TORTEZA.DalvoNix.JournalItem;
                        f_Item.Journal_ID = p_objJournalId;
                        if (f_edbFolder != null)
                        {
                            f_Item.FolderPath = f_edbFolder.FolderPath;
                        }
                        // The numeric folder type on the item's folder ID comes from the folder's
                        // container class.
                        SetFolderTypeInFolderID(ref f_Item.Journal_ID.m_objFolderID, f_edbFolder.strContainerClass);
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
                strJournalId = null;
                f_edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }

        /// <summary>
        /// Same flow as readJournal for sticky notes, with attachment events tagged Note; when no
        /// row matches, the result is null.
        /// </summary>
        private TORTEZA.DalvoNix.NoteItem readNote(TORTEZA.DalvoNix.NoteID p_objNoteId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.NoteItem f_Item = null;
            string strNoteId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            EdbEngine.EdbMessageOffset f_edbMessageOffset = null;
            TORTEZA.DalvoNix.GenericMessageItem oNoteItem = null;
            System.Collections.ArrayList attachOffsetList = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }
                // check for null condition
                if (p_objNoteId != null)
                {
                    strNoteId = p_objNoteId.strNoteID;
                    f_folderId = p_objNoteId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;

                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Item;
                    }

                    if (!(string.IsNullOrEmpty(strNoteId)) && !(string.IsNullOrEmpty(f_folderId)) && !(string.IsNullOrEmpty(f_mailBoxId)))
                    {
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                // Same quote doubling as readJournal, so an apostrophe in the ID
                                // cannot break the Select filter.
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strNoteId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    f_edbFolder.GetNote(f_drMails[0], out oNoteItem, out f_edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        // Embedded messages are unwrapped before attachment events, as in
                        // readJournal.
                        checkEmbededAttachment(ref oNoteItem);
                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(oNoteItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strNoteId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Note, oAttachFilter);
                        }
                        f_Item = oNoteItem as TORTEZA.DalvoNix.NoteItem;
                        f_Item.Note_ID = p_objNoteId;
                        if (f_edbFolder != null)
                        {
                            f_Item.FolderPath = f_edbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref f_Item.Note_ID.m_objFolderID, f_edbFolder.strContainerClass);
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
                strNoteId = null;
                f_edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }


        /// <summary>
        /// Same flow as readJournal for tasks, plus an optional object filter: when GetParams
        /// carries an email filter, applyFilter decides and a rejected task returns null.
        /// </summary>
        private TORTEZA.DalvoNix.TaskItem readTask(TORTEZA.DalvoNix.TaskID p_objTaskId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.TaskItem f_Item = null;
            string strTaskId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            EdbEngine.EdbMessageOffset f_edbMessageOffset = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem oTaskItem = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                // check for null condition
                if (p_objTaskId != null)
                {
                    if (p_oGetParams != null)
                    {
                        oAttachFilter = p_oGetParams.AttachFilter;
                    }
                    strTaskId = p_objTaskId.strTaskID;
                    f_folderId = p_objTaskId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (!(string.IsNullOrEmpty(strTaskId)) && !(string.IsNullOrEmpty(f_folderId)) && (!(string.IsNullOrEmpty(f_mailBoxId))))
                    {
                        if (this.m_appVariables.isStopEventRaised == true)
                        {
                            return f_Item;
                        }
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strTaskId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    f_edbFolder.GetTask(f_drMails[0], out oTaskItem, out f_edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        if (oTaskItem == null)
                        {
                            return null;
                        }
                        try
                        {
                            // Filtering runs only when ObjectFilter.bIsEmailFilter is true;
                            // applyFilter leaves bReturn false to reject the item.
                            if ((p_oGetParams != null) && (p_oGetParams.ObjectFilter != null) && (p_oGetParams.ObjectFilter.bIsEmailFilter == true))
                            {
                                bool bReturn = false;
                                TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                                oCommanMethods.applyFilter(ref bReturn, p_oGetParams, oTaskItem, TORTEZA.SysReader2Helper.MailItemType.Task);
                                if (bReturn == false)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A filter error is logged and the task is kept rather than rejected.
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                        finally
                        {

                        }
                        checkEmbededAttachment(ref oTaskItem);
                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(oTaskItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strTaskId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Task, oAttachFilter);
                        }
                        f_Item = oTaskItem as TORTEZA.DalvoNix.TaskItem;
                        f_Item.Task_ID = p_objTaskId;
                        if (f_edbFolder != null)
                        {
                            f_Item.FolderPath = f_edbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref f_Item.Task_ID.m_objFolderID, f_edbFolder.strContainerClass);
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
                strTaskId = null;
                f_edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }

        /// <summary>
        /// Reads one appointment like readJournal, with an optional object filter, recurrence and
        /// time-zone setup, and in Deep mode an .ics file written into the destination folder.
        /// </summary>
        private TORTEZA.DalvoNix.AppointmentItem readCalendar(TORTEZA.DalvoNix.AppointmentID p_objCalendarId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.AppointmentItem f_Item = null;
            string strCalendarId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem oCalendarItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }
                // check for null condition
                if (p_objCalendarId != null)
                {
                    strCalendarId = p_objCalendarId.strCalendarID;
                    f_folderId = p_objCalendarId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Item;
                    }
                    if (!(string.IsNullOrEmpty(strCalendarId)) && !(string.IsNullOrEmpty(f_folderId)) && (!(string.IsNullOrEmpty(f_mailBoxId))))
                    {
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strCalendarId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    f_edbFolder.GetCalendar(f_drMails[0], out oCalendarItem, out edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        if (oCalendarItem == null)
                        {
                            return null;
                        }
                        // One helper instance serves filtering and then the recurrence and
                        // time-zone steps; it is created below when filtering did not create it.
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = null;
                        try
                        {
                            if ((p_oGetParams != null) && (p_oGetParams.ObjectFilter != null) && (p_oGetParams.ObjectFilter.bIsEmailFilter == true))
                            {
                                bool bReturn = false;
                                oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                                oCommanMethods.applyFilter(ref bReturn, p_oGetParams, oCalendarItem, TORTEZA.SysReader2Helper.MailItemType.Calendar);
                                if (bReturn == false)
                                {
                                    return null;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // As in readTask, a filter error keeps the item.
                            ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }

                        if (oCommanMethods == null)
                            oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();

                        // Embedded attachments are resolved before the recurrence and time-zone
                        // work and before the attachment events.
                        checkEmbededAttachment(ref oCalendarItem);

                        f_Item = oCalendarItem as TORTEZA.DalvoNix.AppointmentItem;
                        if (f_Item != null)
                        {
                            // A non-null RecurrenceState marks the item as recurring before
                            // setRecuurence is called on it.
                            if (f_Item.RecurrenceState != null)
                            {
                                f_Item.IsRecurring = true;
                                oCommanMethods.setRecuurence(f_Item);
                            }
                            // setTimeZone takes the item by ref, so f_Item can be a different
                            // object afterwards; the later steps use whatever it holds then.
                            oCommanMethods.setTimeZone(ref f_Item);
                        }

                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(f_Item, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strCalendarId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Calendar, oAttachFilter);
                        }
                        if (f_Item != null)
                        {
                            f_Item.Appointment_ID = p_objCalendarId;
                        }
                        if (f_edbFolder != null)
                        {
                            f_Item.FolderPath = f_edbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref f_Item.Appointment_ID.m_objFolderID, f_edbFolder.strContainerClass);

                        if (p_oGetParams != null && f_Item != null)
                        {
                            // Only Deep mode writes an .ics file, and it is written into
                            // m_strDestFolderPath.
                            if (p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.Deep))
                            {
                                oCommanMethods = new SysReader2CommanMethods();
                                oCommanMethods.CreateIcsFile(ref f_Item, m_strDestFolderPath);
                                oCommanMethods = null;
                            }
                        }
                        oCommanMethods = null;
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
                strCalendarId = null;
                edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }

        /// <summary>
        /// Reads one contact like readJournal, with attachment events tagged Contact; in
        /// raiseAttachmentEventObj contact photos are exempt from the attachment filter.
        /// </summary>
        private TORTEZA.DalvoNix.ContactItem readContact(TORTEZA.DalvoNix.ContactID p_objContactId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.ContactItem f_Item = null;
            string strContactId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem oContactItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }
                // check for null condition
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strContactID;
                    f_folderId = p_objContactId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Item;
                    }

                    if (!(string.IsNullOrEmpty(strContactId)) && !(string.IsNullOrEmpty(f_folderId)) && (!(string.IsNullOrEmpty(f_mailBoxId))))
                    {
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strContactId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    f_edbFolder.GetContact(f_drMails[0], out oContactItem, out edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        if (oContactItem == null)
                        {
                            return null;
                        }
                        checkEmbededAttachment(ref oContactItem);
                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(oContactItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strContactId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Contact, oAttachFilter);
                        }
                        f_Item = oContactItem as TORTEZA.DalvoNix.ContactItem;
                        f_Item.Contact_ID = p_objContactId;
                        if (f_edbFolder != null)
                        {
                            // ContactItem keeps its folder path in FoldePath rather than
                            // FolderPath.
                            f_Item.FoldePath = f_edbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref f_Item.Contact_ID.m_objFolderID, f_edbFolder.strContainerClass);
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
                strContactId = null;
                edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }

        /// <summary>
        /// Reads a distribution list through the folder's GetContact, casts the result to
        /// DistListItem and tags its attachment events DistList.
        /// </summary>
        private TORTEZA.DalvoNix.DistListItem readDistList(TORTEZA.DalvoNix.DistributionListID p_objContactId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {

            TORTEZA.DalvoNix.DistListItem f_Item = null;
            string strContactId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            TORTEZA.DalvoNix.GenericMessageItem oContactItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;

            try
            {
                if (p_oGetParams != null)
                {
                    oAttachFilter = p_oGetParams.AttachFilter;
                }
                // check for null condition
                if (p_objContactId != null)
                {
                    strContactId = p_objContactId.strDistributionListID;
                    f_folderId = p_objContactId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Item;
                    }

                    if (!(string.IsNullOrEmpty(strContactId)) && !(string.IsNullOrEmpty(f_folderId)) && (!(string.IsNullOrEmpty(f_mailBoxId))))
                    {
                        // find folder based on folder and mailbox id
                        f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                        if (f_edbFolder != null)
                        {
                            if (f_edbFolder.m_dtabItems == null)
                            {
                                f_edbFolder.getViewTable();
                            }
                            if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                            {
                                DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strContactId.Replace("'", "''") + "'");
                                if ((f_drMails != null) && (f_drMails.Length > 0))
                                {
                                    // Distribution lists share the contact reader, so the concrete
                                    // type GetContact builds decides whether the cast below yields
                                    // an item.
                                    f_edbFolder.GetContact(f_drMails[0], out oContactItem, out edbMessageOffset, out attachOffsetList);
                                }
                            }
                        }
                        if (oContactItem == null)
                        {
                            return null;
                        }
                        checkEmbededAttachment(ref oContactItem);
                        if ((f_edbFolder != null) && (attachOffsetList != null))
                        {
                            raiseAttachmentEventObj(oContactItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strContactId, attachOffsetList, TORTEZA.DalvoNix.IPMClassType.DistList, oAttachFilter);
                        }
                        f_Item = oContactItem as TORTEZA.DalvoNix.DistListItem;
                        f_Item.DistList_ID = p_objContactId;
                        if (f_edbFolder != null)
                        {
                            f_Item.FolderPath = f_edbFolder.FolderPath;
                        }
                        SetFolderTypeInFolderID(ref f_Item.DistList_ID.m_objFolderID, f_edbFolder.strContainerClass);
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
                strContactId = null;
                edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Item;
        }



        /// <summary>
        /// This function gets the email object
        /// </summary>
        /// <param name="p_objMailId">Mail Id of the Email</param>
        /// <param name="p_oGetParams">Get parameters</param>
        /// <returns>Returns the Email</returns>
        private TORTEZA.DalvoNix.Mail readMail(TORTEZA.DalvoNix.MailID p_objMailId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            TORTEZA.DalvoNix.Mail f_Email = null;
            string strMailId = string.Empty;
            string f_folderId = string.Empty;
            string f_mailBoxId = string.Empty;
            string f_strEmlFilePath = string.Empty;
            EdbFolder f_edbFolder = null;
            TORTEZA.MailExaminerCommon.AttachFilterOptions oAttachFilter = null;
            TORTEZA.DalvoNix.GenericMessageItem emailItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                // check for null condition
                if (p_objMailId != null)
                {
                    // GetParams is optional: GetMail(MailID) passes null, which skips both filters
                    // and still extracts the .eml.
                    if (p_oGetParams != null)
                    {
                        oAttachFilter = p_oGetParams.AttachFilter;
                    }
                    strMailId = p_objMailId.m_strMailID;
                    f_folderId = p_objMailId.m_objFolderID.m_strFolderID;
                    f_mailBoxId = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return f_Email;
                    }

                    if (!(string.IsNullOrEmpty(strMailId)) && !(string.IsNullOrEmpty(f_folderId)) && (!(string.IsNullOrEmpty(f_mailBoxId))))
                    {
                        {
                            // find folder based on folder and mailbox id
                            f_edbFolder = findFolder(f_mailBoxId, f_folderId);
                            if (f_edbFolder != null)
                            {
                                if (f_edbFolder.m_dtabItems == null)
                                {
                                    f_edbFolder.getViewTable();
                                }
                                if ((f_edbFolder.m_dtabItems != null) && (f_edbFolder.m_dtabItems.Rows.Count > 0))
                                {
                                    // Same quote doubling as readJournal; the row found is turned
                                    // into a mail by GetMessageAsObject.
                                    DataRow[] f_drMails = f_edbFolder.m_dtabItems.Select("Id = '" + strMailId.Replace("'", "''") + "'");
                                    if ((f_drMails != null) && (f_drMails.Length > 0))
                                    {
                                        {
                                            f_edbFolder.GetMessageAsObject(f_drMails[0], true, out emailItem, out edbMessageOffset, out attachOffsetList);
                                        }
                                    }
                                }
                            }
                            if (emailItem == null)
                            {
                                return null;
                            }
                            try
                            {
                                // Filtering runs only with an email filter in GetParams; a
                                // rejected mail returns null before any file path or attachment
                                // work.
                                if ((p_oGetParams != null) && (p_oGetParams.ObjectFilter != null) && (p_oGetParams.ObjectFilter.bIsEmailFilter == true))
                                {
                                    bool bReturn = false;
                                    TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                                    oCommanMethods.applyFilter(ref bReturn, p_oGetParams, emailItem, TORTEZA.SysReader2Helper.MailItemType.Email);
                                    if (bReturn == false)
                                    {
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

                            }
                            // The .eml path is built whether or not a file is written: destination
                            // folder, backslash, reader GUID, underscore, mail ID and ".eml", for
                            // example C:\Out\<guid>_1234.eml.
                            f_strEmlFilePath = this.m_strDestFolderPath + "\\" + this.m_ReaderGuid.ToString() + "_" + strMailId + ".eml";
                            if (this.m_appVariables.isStopEventRaised)
                            {
                                return null;

                            }

                            // The numeric folder type is written onto the caller's MailID: 1
                            // appointment, 7 contact, 3 journal, 5 sticky note, 6 task, and 4 for
                            // anything else.
                            switch (f_edbFolder.strContainerClass)
                            {
                                case "IPF.Appointment":
                                    p_objMailId.m_objFolderID.m_FolderType = 1;
                                    break;
                                case "IPF.Contact":
                                    p_objMailId.m_objFolderID.m_FolderType = 7;
                                    break;
                                case "IPF.Journal":
                                    p_objMailId.m_objFolderID.m_FolderType = 3;
                                    break;
                                case "IPF.StickyNote":
                                    p_objMailId.m_objFolderID.m_FolderType = 5;
                                    break;
                                case "IPF.Task":
                                    p_objMailId.m_objFolderID.m_FolderType = 6;
                                    break;
                                default:
                                    p_objMailId.m_objFolderID.m_FolderType = 4;
                                    break;
                            }

                            // Embedded messages must be unwrapped and their offsets collected
                            // before raiseAttachmentEvent reads them.
                            checkEmbededAttachment(ref emailItem);
                            if (attachOffsetList != null)
                            {
                                // raiseAttachmentEvent takes the item by ref and also stores STM
                                // attachment offsets under message ID plus attachment ID.
                                raiseAttachmentEvent(ref emailItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, f_edbFolder.strFolderID, strMailId, attachOffsetList, oAttachFilter);
                            }


                            try
                            {
                                // The .eml is extracted when no GetParams is given or the mode is
                                // Deep; in any other mode the item stays as read.
                                bool bRaiseEvent = false;
                                if (p_oGetParams == null)
                                {
                                    bRaiseEvent = true;
                                }
                                if (p_oGetParams != null)
                                {
                                    if (p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.Deep))
                                    {
                                        bRaiseEvent = true;
                                    }
                                }

                                if (bRaiseEvent == true)
                                {
                                    TORTEZA.MessagingHelper.MailManipulator oMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                                    TORTEZA.DalvoNix.Mail emailItem1 = emailItem as TORTEZA.DalvoNix.Mail;
                                    if (emailItem1 != null)
                                    {
                                        // ExtractEml can replace the mail through its ref
                                        // argument; a null result keeps the earlier item.
                                        m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref emailItem1, f_strEmlFilePath, this.m_strDestFolderPath);
                                        if (emailItem1 != null)
                                        {
                                            emailItem = emailItem1;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message);
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                            }

                            // The caller's MailID, the .eml path and the folder path are stamped
                            // on the result, and the MD5 is computed last, after all these fields
                            // are set.
                            f_Email = emailItem as TORTEZA.DalvoNix.Mail;
                            f_Email.m_objMailID = p_objMailId;
                            f_Email.m_strEMLFilePath = f_strEmlFilePath;
                            f_Email.m_strFolderPath = f_edbFolder.FolderPath;
                            TORTEZA.MessagingHelper.MailManipulator objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                            if (f_Email != null)
                            {
                                f_Email.MD5 = objMailManipulator.GetMD5Value(f_Email);
                            }
                            objMailManipulator = null;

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
                strMailId = null;
                edbMessageOffset = null;
                f_edbFolder = null;
                oAttachFilter = null;
            }
            return f_Email;
        }

        /// <summary>
        /// This function gets the email object for a mail id
        /// </summary>
        /// <param name="p_objMailId">MailID of the Email</param>
        /// <returns>Returns the email object</returns>
        public TORTEZA.DalvoNix.Mail GetMail(TORTEZA.DalvoNix.MailID p_objMailId)
        {
            // Null GetParams means no object filter, no attachment filter and no Deep check, and
            // the .eml is always extracted.
            return this.readMail(p_objMailId, null);
        }

        /// <summary>
        /// Fetches each mail in turn and raises eGetMail for each non-null result; the return is
        /// the number raised. The stop flag is checked after each fetch, so a mail fetched during a
        /// stop is dropped. A failing ID is logged and skipped, and a null or empty array returns
        /// 0.
        /// </summary>
        public uint GetMailList(TORTEZA.DalvoNix.MailID[] p_objMailId)
        {
            uint uiNumberMails = 0;
            try
            {

                if (p_objMailId != null && p_objMailId.Length > 0)
                {
                    foreach (TORTEZA.DalvoNix.MailID f_mailID in p_objMailId)
                    {
                        try
                        {
                            if (f_mailID != null)
                            {
                                TORTEZA.DalvoNix.Mail f_Email = this.GetMail(f_mailID);
                                if (this.m_appVariables.isStopEventRaised == true)
                                {
                                    break;
                                }
                                if (f_Email != null && this.eGetMail != null)
                                {
                                    this.eGetMail(f_Email);
                                    uiNumberMails++;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            return uiNumberMails;
        }

        /// <summary>
        /// This is the function used to get objects within a folder
        /// </summary>
        /// <param name="p_objFolderIds">Folder Id</param>
        /// <param name="p_oGetparams"></param>
        /// <returns>uint Count of Folder Items</returns>
        private uint processFolderItems(TORTEZA.DalvoNix.FolderID p_objFolderIds, TORTEZA.MailExaminerCommon.GetParams p_oGetparams)
        {
            uint uiNumberMsg = 0;

            EdbFolder f_objFolder = null;
            // The completion record is raised even when the folder is not found or the folder ID
            // is null, with an item count of 0.
            TORTEZA.MailExaminerCommon.ClsFolderCompletion f_folderCompletion = new TORTEZA.MailExaminerCommon.ClsFolderCompletion();
            try
            {

                if (p_objFolderIds != null)
                {
                    // find folder based on folder and mailbox id
                    f_objFolder = findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
                    if (f_objFolder != null)
                    {
                        // Clearing the cached rows makes getFolder read the folder afresh through
                        // readFolderMessages instead of going through ProcessMsgItems.
                        f_objFolder.m_dtabItems = null;
                        ThreadParams f_threadParam = new ThreadParams(f_objFolder);
                        uiNumberMsg = getFolder(f_threadParam, p_oGetparams);
                    }
                }
                f_folderCompletion.m_objFolderID = p_objFolderIds;
                f_folderCompletion.m_uiFolderItemsCnt = uiNumberMsg;
                // No completion event is raised after a stop.
                if (this.eFolderItemsCompletion != null && this.m_appVariables.isStopEventRaised == false)
                {
                    this.eFolderItemsCompletion(f_folderCompletion);
                }
                // GC.SuppressFinalize is called on whichever of the file, VMDK or E01 stream
                // objects is in use, checked in that order.
                if (this.m_appVariables.m_objStream.m_objFileStream != null)
                {
                    GC.SuppressFinalize(this.m_appVariables.m_objStream);
                }
                else if (this.m_appVariables.m_objVMDKStream != null)
                {
                    GC.SuppressFinalize(this.m_appVariables.m_objVMDKStream);
                }
                else if (this.m_appVariables.m_objE01Stream != null)
                {
                    GC.SuppressFinalize(this.m_appVariables.m_objE01Stream);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return 0;
            }
            return uiNumberMsg;
        }

        /// <summary>
        /// This is the function used to get objects within a folder
        /// </summary>
        /// <param name="p_objFolderIds">Folder Id of the user</param>
        /// <returns>returns count of all Folder Items</returns>
        public uint GetFolderItems(TORTEZA.DalvoNix.FolderID p_objFolderIds)
        {
            uint uiNumberMsg = 0;
            try
            {
                // Without GetParams the attachment filter is cleared and the scan object set by
                // Scan stays in effect.
                uiNumberMsg = this.processFolderItems(p_objFolderIds, null);
            }
            catch (Exception exception)
            {
                ObjectHolder.m_objLogFile.Error(exception.Message);
                ObjectHolder.m_objLogFile.Error(exception.StackTrace.ToString());
                return 0;
            }
            return uiNumberMsg;
        }

        /// <summary>
        /// This function finds a folder based on folder and mailbox id
        /// </summary>
        /// <param name="p_mailboxID">Mailbox Id of the user</param>
        /// <param name="p_folderID">Folder Id of the Email</param>
        /// <returns>Returns an folder</returns>
        private EdbFolder findFolder(string p_mailboxID, string p_folderID)
        {
            EdbFolder edbFolder = null;
            try
            {
                // In a public-store scan the mailbox ID is ignored and only the first
                // public-folder container is searched.
                if (this.m_appVariables.isPublicFolderScan)
                {
                    foreach (System.Collections.DictionaryEntry item in this.m_appVariables.hshEDBPublicFolder)
                    {
                        edbFolder = (EdbFolder)((EDBPublicFolder)(item.Value)).PublicFolders[p_folderID];
                        break;
                    }
                }
                else
                {
                    // An unknown mailbox ID leads to an exception that is logged, and null is
                    // returned; callers treat null as folder not found.
                    EdbMailbox mailbox = (EdbMailbox)this.m_appVariables.hshMailbox[p_mailboxID];
                    edbFolder = (EdbFolder)mailbox.MailBoxFolders[p_folderID];
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return edbFolder;
        }

        /// <summary>
        /// This function processes the email item in a message item
        /// </summary>
        /// <param name="messagesFound">Set with messages in it</param>
        /// <param name="p_sMailboxId">Mailbox Id of the user</param>
        /// <param name="p_sFolderId">Folder Id of the Email</param>
        /// <returns>uint Count of items in a Message Item</returns>
        private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            // Groups the rows by their Type column into one ID list per kind, using column 0 as
            // the item ID, then fetches each list through its Get*List method; the result is the
            // total number of items raised.
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.AppointmentID f_CalenderId = null;
            TORTEZA.DalvoNix.MailID f_MailId = null;
            TORTEZA.DalvoNix.ContactID f_ContactId = null;
            TORTEZA.DalvoNix.TaskID f_TaskId = null;
            TORTEZA.DalvoNix.NoteID f_NoteId = null;
            TORTEZA.DalvoNix.JournalID f_JournalId = null;
            TORTEZA.DalvoNix.DistributionListID f_DistListId = null;


            List<TORTEZA.DalvoNix.MailID> lstEmailID = null;
            List<TORTEZA.DalvoNix.AppointmentID> lstCalID = null;
            List<TORTEZA.DalvoNix.ContactID> lstContactID = null;
            List<TORTEZA.DalvoNix.TaskID> lstTaskID = null;
            List<TORTEZA.DalvoNix.NoteID> lstNoteID = null;
            List<TORTEZA.DalvoNix.JournalID> lstJournalID = null;
            List<TORTEZA.DalvoNix.DistributionListID> lstDistListID = null;


            object[] f_itemArray = null;
            String f_itemType = null;

            try
            {



                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_itemType = (String)messageRow["Type"];

                    // Type strings are matched exactly and with case here, unlike
                    // readFolderMessages; anything unlisted, for example "IPM.Note.SMIME", is
                    // treated as mail.
                    switch (f_itemType)
                    {
                        //emails
                        case "IPM.Note":
                        {
                                if (lstEmailID == null)
                                {
                                    lstEmailID = new List<TORTEZA.DalvoNix.MailID>();
                                }
                                f_MailId = new TORTEZA.DalvoNix.MailID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstEmailID.Add(f_MailId);
                                break;
                            }

                        //calendar
                        case "IPM.Appointment":
                        // Meeting requests, their NDR reports and meetings are grouped with
                        // appointments.
                        case "REPORT.IPM.Schedule.Meeting.Request.NDR":
                        case "IPM.Meeting":
                        {
                                if (lstCalID == null)
                                {
                                    lstCalID = new List<TORTEZA.DalvoNix.AppointmentID>();
                                }
                                f_CalenderId = new TORTEZA.DalvoNix.AppointmentID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstCalID.Add(f_CalenderId);
                                break;
                            }

                        //Contact
                        case "IPM.Contact":
                        {
                                if (lstContactID == null)
                                {
                                    lstContactID = new List<TORTEZA.DalvoNix.ContactID>();
                                }
                                f_ContactId = new TORTEZA.DalvoNix.ContactID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstContactID.Add(f_ContactId);
                                break;
                            }

                        //Task
                        case "IPM.Task":
                        {
                                if (lstTaskID == null)
                                {
                                    lstTaskID = new List<TORTEZA.DalvoNix.TaskID>();
                                }
                                f_TaskId = new TORTEZA.DalvoNix.TaskID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstTaskID.Add(f_TaskId);
                                break;
                            }

                        //sticky notes
                        case "IPM.StickyNote":
                        {
                                if (lstNoteID == null)
                                {
                                    lstNoteID = new List<TORTEZA.DalvoNix.NoteID>();
                                }
                                f_NoteId = new TORTEZA.DalvoNix.NoteID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstNoteID.Add(f_NoteId);
                                break;
                            }

                        //Journal
                        case "IPM.Journal":
                        // Activities are grouped with journals.
                        case "IPM.Activity":
                        {
                                if (lstJournalID == null)
                                {
                                    lstJournalID = new List<TORTEZA.DalvoNix.JournalID>();
                                }
                                f_JournalId = new TORTEZA.DalvoNix.JournalID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstJournalID.Add(f_JournalId);
                                break;
                            }
                        case "IPM.DistList":
                            if (lstDistListID == null)
                            {
                                lstDistListID = new List<TORTEZA.DalvoNix.DistributionListID>();
                            }
                            f_DistListId = new TORTEZA.DalvoNix.DistributionListID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                            lstDistListID.Add(f_DistListId);
                            break;

                        default:
                        {
                                if (lstEmailID == null)
                                {
                                    lstEmailID = new List<TORTEZA.DalvoNix.MailID>();
                                }
                                f_MailId = new TORTEZA.DalvoNix.MailID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());
                                lstEmailID.Add(f_MailId);
                                break;
                            }
                    }
                }

                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                // With GetParams every kind is fetched; the mail count is assigned first and the
                // other counts are added to it.
                if (p_oGetParams != null)
                {
                    if (lstEmailID != null)
                    {
                        uiMessagesCount = this.GetMailList(p_oGetParams, lstEmailID.ToArray());
                    }
                    if (lstCalID != null)
                    {
                        uiMessagesCount += (uint)this.GetCalendarList(p_oGetParams, lstCalID.ToArray());
                    }
                    if (lstContactID != null)
                    {
                        uiMessagesCount += (uint)this.GetContactList(p_oGetParams, lstContactID.ToArray());
                    }
                    if (lstDistListID != null)
                    {
                        uiMessagesCount += (uint)this.GetDistributionItemsList(p_oGetParams, lstDistListID.ToArray());
                    }
                    if (lstTaskID != null)
                    {
                        uiMessagesCount += (uint)this.GetTaskList(p_oGetParams, lstTaskID.ToArray());
                    }
                    if (lstJournalID != null)
                    {
                        uiMessagesCount += (uint)this.GetJournalList(p_oGetParams, lstJournalID.ToArray());
                    }
                    if (lstNoteID != null)
                    {
                        uiMessagesCount += (uint)this.GetNoteList(p_oGetParams, lstNoteID.ToArray());
                    }
                }
                else
                {
                    // Without GetParams only mails are fetched; the other kinds collected above
                    // are dropped.
                    if (lstEmailID != null)
                    {
                        uiMessagesCount = (uint)this.GetMailList(lstEmailID.ToArray());
                    }

                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                lstEmailID = null;
                f_itemArray = null;
            }
            return uiMessagesCount;
        }
        /// <summary>
        /// Builds one TaskID per row, with column 0 as the item ID, and fetches them all through
        /// GetTaskList. The array is sized to the row count; a stop during the loop returns 0
        /// before GetTaskList, so a partly filled array is never passed on.
        /// </summary>
        private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.TaskID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.TaskID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.TaskID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                uiMessagesCount = GetTaskList(p_oGetParams, f_arrItemID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;
            }
            return uiMessagesCount;
        }


        /// <summary>
        /// Same pattern as processMsgTask, building JournalIDs and fetching them through
        /// GetJournalList.
        /// </summary>
        private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.JournalID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.JournalID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.JournalID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                uiMessagesCount = GetJournalList(p_oGetParams, f_arrItemID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;
            }
            return uiMessagesCount;
        }


        /// <summary>
        /// Same pattern as processMsgTask for sticky notes, fetched through GetNoteList.
        /// </summary>
        private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.NoteID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.NoteID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.NoteID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                uiMessagesCount = GetNoteList(p_oGetParams, f_arrItemID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;

            }
            return uiMessagesCount;
        }
        /// <summary>
        /// Same pattern as processMsgTask for appointments, fetched through GetCalendarList.
        /// </summary>
        private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.AppointmentID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.AppointmentID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.AppointmentID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                uiMessagesCount = GetCalendarList(p_oGetParams, f_arrItemID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;

            }
            return uiMessagesCount;
        }
        /// <summary>
        /// Same pattern as processMsgTask for contacts, fetched through GetContactList.
        /// </summary>
        private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.ContactID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.ContactID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.ContactID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                uiMessagesCount = GetContactList(p_oGetParams, f_arrItemID);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;


            }
            return uiMessagesCount;
        }
        /// <summary>
        /// Same pattern for mail; GetParams picks the GetMailList overload: with it, filters and
        /// modes apply, and without it readMail's defaults are used.
        /// </summary>
        private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            uint uiMessagesCount = 0;

            TORTEZA.DalvoNix.MailID[] f_arrItemID = null;
            object[] f_itemArray = null;
            int nRowCount = 0;
            try
            {

                // check for stop flag
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                f_arrItemID = new TORTEZA.DalvoNix.MailID[p_messagesFound.Rows.Count];
                foreach (System.Data.DataRow messageRow in p_messagesFound.Rows)
                {

                    // check for stop flag
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    // get array of items for a row
                    f_itemArray = messageRow.ItemArray;
                    f_arrItemID[nRowCount++] = new TORTEZA.DalvoNix.MailID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, f_itemArray[0].ToString());


                }
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return uiMessagesCount;
                }
                if (p_oGetParams != null)
                {
                    uiMessagesCount = this.GetMailList(p_oGetParams, f_arrItemID);
                }
                else
                {
                    uiMessagesCount = this.GetMailList(f_arrItemID);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                f_arrItemID = null;
                f_itemArray = null;
            }
            return uiMessagesCount;
        }

        /// <summary>
        /// This function is called starting a thread for getting folder items
        /// </summary>
        /// <param name="p_threadData">Thread Data</param>
        /// <returns>item count</returns>
        private uint getFolder(object p_threadData, TORTEZA.MailExaminerCommon.GetParams p_oGetParams)
        {
            // The cast to ThreadParams sits outside the try, so any other argument type throws to
            // the caller.
            EdbFolder f_objFolder = ((ThreadParams)p_threadData).edbFolder;
            uint uiNumberMsg = 0;
            try
            {

                if (f_objFolder != null)
                {
                    TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                    TORTEZA.SysReader2Helper.scanObject oScanObject = new TORTEZA.SysReader2Helper.scanObject();
                    // The attachment filter is reset for each folder so one call's filter does not
                    // carry over into the next.
                    m_AttachFilter = null;
                    if (p_oGetParams != null)
                    {
                        m_AttachFilter = p_oGetParams.AttachFilter;
                    }
                    // An object filter replaces the shared scan object for this read and for later
                    // ones; without one, the scan object set by Scan stays.
                    if (p_oGetParams != null && p_oGetParams.ObjectFilter != null)
                    {
                        oCommanMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref oScanObject);
                        m_appVariables.m_oScanObject = oScanObject;
                    }
                    oCommanMethods = null;
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        return uiNumberMsg;
                    }
                    // Cached rows go to ProcessMsgItems, which fetches each item again by ID;
                    // otherwise readFolderMessages reads the rows itself.
                    if (f_objFolder.m_dtabItems != null && f_objFolder.m_dtabItems.Rows.Count > 0)
                    {
                        uiNumberMsg = this.ProcessMsgItems(f_objFolder.m_dtabItems, f_objFolder.strMailboxId, f_objFolder.strFolderID, p_oGetParams);
                    }
                    else
                    {
                        if (p_oGetParams != null)
                        {
                            // Deep mode turns on .eml generation; no method in this class turns it
                            // off again.
                            if (p_oGetParams.EnumMode.Equals(TORTEZA.MailExaminerCommon.Mode.Deep))
                            {
                                this.m_appVariables.m_generateEmlFile = true;
                            }
                        }
                        ThreadParams f_threadParam = new ThreadParams(f_objFolder);
                        if (p_oGetParams != null)
                        {
                            f_threadParam.PreviewAll = p_oGetParams.PreviewAll;
                            f_threadParam.objGetParams = p_oGetParams;
                        }
                        uiNumberMsg = this.readFolderMessages(f_threadParam);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return uiNumberMsg;
        }

        /// <summary>
        /// This function gets the email based on the offset
        /// </summary>
        /// <param name="edbMessageOffset">Message offset</param>
        /// <param name="f_messageId">Message Id</param>
        private void getMessageFromOffset(EdbEngine.EdbMessageOffset p_edbMsgOffset, string p_messageId)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised == true)
                {
                    return;
                }
                // The offset's table name is mapped to a table number and then to the loaded
                // EdbTable, which reads the message from the offset with a new MsgParam. An
                // unknown table name fails the unboxing, and the exception is logged.
                Int32 f_tableNumber = (Int32)this.m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
                EdbTable f_edbTable = (EdbTable)this.m_appVariables.m_hshEDBTable[f_tableNumber];
                MsgParam f_objParam = new MsgParam();
                f_edbTable.m_objParam = f_objParam;
                if (f_edbTable != null)
                {
                    f_edbTable.getMessageFromOffset(p_edbMsgOffset);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This function get the reader subtype
        /// </summary>
        /// <returns></returns>
        public string GetReaderSubType()
        {
            return "2003";
        }

        /// <summary>
        /// Returns Guid.Empty for a reader built with the key-only constructor unless the GUID is
        /// set or restored.
        /// </summary>
        public System.Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }

        /// <summary>
        /// This function begins the scanning of an EDB file
        /// </summary> 
        /// <param name="p_objScanParams">scan param data</param>
        /// <returns>bool scan result</returns>
        public bool Scan(TORTEZA.MailExaminerCommon.ScanParams p_objScanParams)
        {
            this.m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
            bool returnValue = false;
            TORTEZA.SysReader2Helper.scanObject sc = null;
            try
            {
                ObjectHolder.m_objLogFile.Info("Scan->Start");
                // Without a destination folder nothing is scanned and false is returned.
                if (string.IsNullOrEmpty(m_strDestFolderPath))
                {
                    return false;
                }
                m_AttachFilter = null;
                if (p_objScanParams.m_objGetParams != null)
                {
                    m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
                }
                m_appVariables.m_strEdbPath = m_strEdbPath;
                m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
                TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                sc = new TORTEZA.SysReader2Helper.scanObject();
                // The selected item kinds become the shared scan object that readFolderMessages
                // and the raise*Event methods consult.
                oCommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref sc);
                m_appVariables.m_oScanObject = sc;
                // Deep mode turns on .eml generation for everything read afterwards.
                if (p_objScanParams.m_objMode == TORTEZA.MailExaminerCommon.Mode.Deep)
                {
                    m_appVariables.m_generateEmlFile = true;
                }
                if (!(string.IsNullOrEmpty(m_appVariables.m_strEdbPath)))
                {
                    FileInfo f_info = new FileInfo(m_appVariables.m_strEdbPath);
                    // The size is in whole GiB by integer division, so 5,000,000,000 bytes gives
                    // 4. Because the test is size >= 0, any existing file sets m_bIsLargeFile.
                    long size = f_info.Length / 1024 / 1024 / 1024;
                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                    ObjectHolder.m_objLogFile.Error("File Size : " + size.ToString());
                    if (size >= 0)
                    {
                        m_appVariables.m_bIsLargeFile = true;
                    }
                }

                // check if scan type is advance scan or normal scan type
                if (p_objScanParams.m_objScanType == TORTEZA.MailExaminerCommon.ScanType.AdvanceScan)
                {
                    // call advance scan function in helper utility
                    this.m_appVariables.m_bIsAdvanceScanInProgress = true;
                    this.m_appVariables.m_bIsAdvanceScan = true;
                    // Helper progress is passed on to eGetPercentage through
                    // EdbEngine_UpdateScanStatus.
                    this.m_appVariables.m_objHelper.updateScanStatus += new EdbHelper.ScanStatusUpdateHandler(EdbEngine_UpdateScanStatus);
                    // Only a successful advance scan walks the folders and reports 100; a failed
                    // one returns false without folder events.
                    if (this.m_appVariables.m_objHelper.ProcessAdvanceScan())
                    {
                        ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
                        returnValue = true;
                        this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, true, false, null);
                        if (this.eGetPercentage != null)
                        {
                            this.eGetPercentage(100);
                        }

                        GC.Collect();
                    }
                    else
                    {
                        returnValue = false;
                    }
                    // The in-progress flag stays true during readMailboxFolders, so
                    // readFolderMessages reports row counts instead of processed counts while it
                    // is set.
                    this.m_appVariables.m_bIsAdvanceScanInProgress = false;
                }
                else
                {
                    //read MSysObject
                    EdbTable f_objTable = new EdbTable(m_appVariables);
                    // The catalog table is read first from the fixed root page 24; the lookups
                    // below in m_hshTabNameMap and m_hshEDBTable rely on what this read leaves
                    // there.
                    f_objTable.m_strTableName = "MSysObjects";
                    f_objTable.m_i32RootPgNo = 24;
                    f_objTable.ReadTable(true);

                    // Progress is reported in fixed steps: 40 after the catalog, 60 after the
                    // mailboxes and 100 at the end.
                    if (this.eGetPercentage != null)
                    {
                        this.eGetPercentage(40);
                    }

                    // check if the scan is of a public store or private store
                    if (!(m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox")))
                        m_appVariables.isPublicFolderScan = true;
                    else
                        m_appVariables.isPublicFolderScan = false;

                    // A store whose catalog has no "Mailbox" table is treated as a public store,
                    // held as one EDBPublicFolder under key 0.
                    if (this.m_appVariables.isPublicFolderScan == true)
                    {
                        // for public folder scan
                        EDBPublicFolder f_objPublicFolder = new EDBPublicFolder(this.m_appVariables);
                        this.m_appVariables.hshEDBPublicFolder[0] = f_objPublicFolder;
                    }

                    if (this.m_appVariables.isPublicFolderScan == false)
                    {
                        // for private store scan - to be read only when private store scan
                        if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
                        {
                            // The mailbox table is read only if its number maps to a loaded table;
                            // the mailbox count logged below is taken after this read.
                            Int32 tableNumber = (Int32)this.m_appVariables.m_hshTabNameMap["Mailbox"];
                            if (this.m_appVariables.m_hshEDBTable.ContainsKey(tableNumber))
                            {
                                EdbTable f_objMailboxTable = (EdbTable)this.m_appVariables.m_hshEDBTable[tableNumber];
                                f_objMailboxTable.ReadTable(true);
                            }
                        }
                        else
                        {
                            throw new EdbException(0xE0000033u, "Could find Mailbox repository");
                        }
                        if ((this.m_appVariables.hshMailbox.Count == 0))
                        {
                            ObjectHolder.m_objLogFile.Error("No Mailboxes found");
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailboxes " + this.m_appVariables.hshMailbox.Count.ToString());
                        }
                    }
                    if (this.eGetPercentage != null)
                    {
                        this.eGetPercentage(60);
                    }

                    string csvPath = "";
                    StreamReader streamReader = null;
                    try
                    {
                        // Optional CSV mapping, used when the ReadFromCSV setting is true; a
                        // missing setting converts to false. The CSV sits beside the EDB: 4
                        // characters from the last dot are removed and ".CSV" appended, so
                        // D:\data\priv1.edb becomes D:\data\priv1.CSV.
                        if (Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV")).Equals(true))
                        {

                            csvPath = m_appVariables.m_strEdbPath;
                            csvPath = csvPath.Remove(csvPath.LastIndexOf("."), 4);
                            csvPath += ".CSV";
                            if (File.Exists(csvPath))
                            {
                                streamReader = new StreamReader(csvPath);
                                while (!streamReader.EndOfStream)
                                {
                                    // Each line is split on commas with no quoting: fields 0 and
                                    // 1, upper-cased, map to field 2, and field 1 also maps to
                                    // field 0. A line with fewer than three fields throws, the
                                    // catch logs it, and the rest of the file is skipped.
                                    string[] values = streamReader.ReadLine().Split(',');
                                    m_appVariables.fromFieldMapping_1.Add(values[0].ToUpper(), values[2]);
                                    m_appVariables.fromFieldMapping_2.Add(values[1].ToUpper(), values[2]);
                                    m_appVariables.fromFieldMapping_3.Add(values[1].ToUpper(), values[0]);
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
                        if (csvPath != null)
                        {
                            csvPath = null;
                        }
                        if (streamReader != null)
                        {
                            streamReader.Close();
                            streamReader.Dispose();
                        }
                    }


                    // A catalog that lists no "Folders" table ends the scan with an EdbException,
                    // which the outer catch turns into false.
                    if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
                    {
                        //Find the table number of  Folders and read the table
                        Int32 tableNumber = (Int32)this.m_appVariables.m_hshTabNameMap["Folders"];
                        if (this.m_appVariables.m_hshEDBTable.ContainsKey(tableNumber))
                        {
                            //Read the table
                            EdbTable f_objFolderTable = (EdbTable)this.m_appVariables.m_hshEDBTable[tableNumber];
                            f_objFolderTable.ReadTable(true);
                        }
                    }
                    else
                    {
                        throw new EdbException(0xE0000065u, "Could find Folder repository");
                    }
                    //read the folders in the mailbox in to folder node objects
                    readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, false, null);

                    if (this.eGetPercentage != null)
                    {
                        this.eGetPercentage(100);
                    }

                    returnValue = true;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including the two EdbExceptions above, is logged and the scan
                // returns false.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                returnValue = false;
            }
            return returnValue;
        }

        /// <summary>
        /// This function reads mailboxes folders
        /// </summary>
        /// <param name="p_isPublicStore">Flag to determine if the store should a public store</param>
        /// <param name="p_isAdvScan">Flag to determine if the store should a advance scan</param>
        /// <param name="p_isDeserializeCall">Flag to determine if the store should a deserialisation</param>
        public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
        {
            EDBPublicFolder f_PublicFolder = null;
            TORTEZA.DalvoNix.Mailbox f_Mailbox = null;
            EdbFolder f_edbFolder = null;
            EdbFolder objSubFolderYa = null;

            string[] arrMailboxName = null;

            // The MailboxName setting, when present, is a comma list limiting which mailboxes are
            // walked. Names are compared whole and without case, so spaces after commas stay part
            // of a name: "Sales, HR" gives "Sales" and " HR".
            string mailboxName = System.Configuration.ConfigurationManager.AppSettings.Get("MailboxName");

            if (!string.IsNullOrEmpty(mailboxName))
            {
                arrMailboxName = mailboxName.Split(',');
            }
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                // For an advance scan the folder total is counted first, so progress can be
                // computed from m_totalFoldersInEDB.
                if (p_isAdvanceScan)
                {
                    this.getTotalFolderCount(p_isPublicStore);
                }
                if (p_isPublicStore)
                {
                    try
                    {
                        ObjectHolder.m_objLogFile.Error("Reading Public Folders 2003");

                        // get all folders for a public store
                        f_PublicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
                        if (f_PublicFolder != null)
                        {
                            if (this.m_appVariables.isStopEventRaised)
                            {
                                return;
                            }
                            // A deserialize-style call, such as the one GetAllFolders makes, walks
                            // folders without raising the mailbox again.
                            if (!p_isDeserializeCall)
                            {

                                if (this.eGetMailbox != null)
                                {
                                    f_Mailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), f_PublicFolder.strPublicFolderId), f_PublicFolder.Name);
                                    f_Mailbox.m_isPublicStore = true;
                                    this.eGetMailbox(f_Mailbox);
                                }
                            }


                            // Two fixed root keys are looked for; a missing one is only logged and
                            // the other is still walked.
                            if (!f_PublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
                            }
                            if (!f_PublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
                            }
                            if (f_PublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                f_edbFolder = (EdbFolder)f_PublicFolder.PublicFolders["0100000000000006"];
                                // get folder path
                                f_edbFolder.FolderPath = "\\\\" + f_PublicFolder.Name + "\\" + f_edbFolder.strFolderName;
                                // Root folders get the path \\Name\FolderName and use the public
                                // store ID as their parent ID.
                                raiseFolderEvent(f_edbFolder, f_PublicFolder.strPublicFolderId, f_PublicFolder.Name, f_PublicFolder.strPublicFolderId);

                                // reading sub folders
                                this.addSubNodesForPublicFolders(f_edbFolder.FolderPath, ref f_edbFolder.alistSubFolderIds, f_edbFolder.strFolderID, ref f_PublicFolder, p_isAdvanceScan);
                            }
                            if (f_PublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                objSubFolderYa = (EdbFolder)f_PublicFolder.PublicFolders["0100000000000009"];
                                ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
                                // get folder path
                                objSubFolderYa.FolderPath = "\\\\" + f_PublicFolder.Name + "\\" + objSubFolderYa.strFolderName;
                                this.raiseFolderEvent(objSubFolderYa, f_PublicFolder.strPublicFolderId, f_PublicFolder.Name, f_PublicFolder.strPublicFolderId);
                                // reading sub folders
                                this.addSubNodesForPublicFolders(objSubFolderYa.FolderPath, ref objSubFolderYa.alistSubFolderIds, objSubFolderYa.strFolderID, ref f_PublicFolder, p_isAdvanceScan);
                            }
                        }
                        ObjectHolder.m_objLogFile.Error("Completed Reading Folders 2");

                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                    }

                }
                else
                {
                    // for a private store, get folders for each mailbox
                    if (!p_isDeserializeCall)
                    {
                        if (arrMailboxName != null)
                        {
                            // Each configured name is compared with every mailbox, so a mailbox
                            // that matches several entries is walked once per match.
                            foreach (string strMailbox in arrMailboxName)
                            {
                                foreach (string strKey in this.m_appVariables.hshMailbox.Keys)
                                {
                                    if (((EdbMailbox)this.m_appVariables.hshMailbox[strKey]).strMailBoxName.Equals(strMailbox, StringComparison.OrdinalIgnoreCase))
                                    {
                                        this.readPrivateStoreMailbox(strKey, p_isAdvanceScan, p_isDeserializeCall);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ObjectHolder.m_objLogFile.Error("Mailbox Count " + this.m_appVariables.hshMailbox.Count.ToString());
                            foreach (string strKey in this.m_appVariables.hshMailbox.Keys)
                            {
                                this.readPrivateStoreMailbox(strKey, p_isAdvanceScan, p_isDeserializeCall);
                            }
                        }
                    }
                    else
                    {
                        // A deserialize-style call walks only the mailbox key it was given.
                        this.readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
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
                f_PublicFolder = null;
                f_Mailbox = null;
                f_edbFolder = null;
                objSubFolderYa = null;
            }
        }

        /// <summary>
        /// Raises one mailbox, unless called for a deserialize-style walk, and walks its top-level
        /// folders: each gets the path \\MailboxName\FolderName, a folder event with the mailbox ID
        /// as parent, then addSubNodes for its subtree. Mailboxes whose names contain "/o" are
        /// neither raised nor walked.
        /// </summary>
        private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
        {
            try
            {
                string strMailboxName = string.Empty;
                EdbMailbox f_Mailbox = (EdbMailbox)this.m_appVariables.hshMailbox[key];
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (!p_isDeserializeCall)
                {

                    if ((this.eGetMailbox != null) && (f_Mailbox.strMailBoxName.Contains("/o") == false) && (f_Mailbox.strMailBoxName.Contains("/ou") == false))
                    {
                        TORTEZA.DalvoNix.Mailbox f_mailbox = new TORTEZA.DalvoNix.Mailbox(new TORTEZA.DalvoNix.MailboxID(this.m_ReaderGuid.ToString(), f_Mailbox.strMailBoxId), f_Mailbox.strMailBoxName);
                        this.eGetMailbox(f_mailbox);
                    }
                }
                // A name containing a NUL loses its last character, so "Sales\0" becomes "Sales";
                // the result is then trimmed before it is used in paths.
                if (f_Mailbox.strMailBoxName.Contains("\0"))
                {
                    strMailboxName = f_Mailbox.strMailBoxName.Remove(f_Mailbox.strMailBoxName.Length - 1);
                }
                else
                {
                    strMailboxName = f_Mailbox.strMailBoxName;
                }
                strMailboxName = strMailboxName.Trim();
                // get folders for subnodes
                if (((strMailboxName.Contains("/o") == false) && (strMailboxName.Contains("/ou") == false)) && (f_Mailbox.alistSubFolderIds.Count != 0))
                {
                    for (int sub = 0; sub < f_Mailbox.alistSubFolderIds.Count; sub++)
                    {
                        // IDs in alistSubFolderIds are looked up by their string form; an ID with
                        // no folder object is skipped.
                        EdbFolder f_folder = (EdbFolder)f_Mailbox.MailBoxFolders[f_Mailbox.alistSubFolderIds[sub].ToString()];
                        if (f_folder != null)
                        {
                            // get folder path
                            f_folder.FolderPath = "\\\\" + strMailboxName + "\\" + f_folder.strFolderName;
                            // raise folder event
                            this.raiseFolderEvent(f_folder, f_Mailbox.strMailBoxId, f_Mailbox.strMailBoxName, f_Mailbox.strMailBoxId);
                            // add child nodes
                            this.addSubNodes(f_folder.FolderPath, ref f_folder.alistSubFolderIds, strMailboxName, f_folder.strFolderID, ref f_Mailbox, p_isAdvanceScan);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts folders into m_totalFoldersInEDB without raising events: the two public roots
        /// plus their subtrees, or each mailbox's top-level folders plus their subtrees. In a
        /// public store, if either root is missing nothing is counted. Errors are swallowed so
        /// counting cannot fail the caller.
        /// </summary>
        public void getTotalFolderCount(bool p_isPublicStore)
        {
            EDBPublicFolder f_PublicFolder = null;

            EdbFolder f_edbFolder = null;
            EdbFolder objSubFolderYa = null;
            try
            {
                if (p_isPublicStore)
                {
                    try
                    {
                        // get all folders for a public store
                        f_PublicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
                        if (f_PublicFolder != null)
                        {

                            if (!f_PublicFolder.PublicFolders.Contains("0100000000000006"))
                            {
                                return;
                            }
                            if (!f_PublicFolder.PublicFolders.Contains("0100000000000009"))
                            {
                                return;
                            }
                            f_edbFolder = (EdbFolder)f_PublicFolder.PublicFolders["0100000000000006"];
                            objSubFolderYa = (EdbFolder)f_PublicFolder.PublicFolders["0100000000000009"];
                            // Both roots are counted before their subtrees.
                            m_totalFoldersInEDB++;
                            m_totalFoldersInEDB++;
                            // reading sub folders
                            this.addSubNodesForPublicFolders(ref f_edbFolder.alistSubFolderIds, ref f_PublicFolder);
                            this.addSubNodesForPublicFolders(ref objSubFolderYa.alistSubFolderIds, ref f_PublicFolder);
                        }
                    }
                    catch
                    {

                    }

                }
                else
                {


                    // Mailbox names are not filtered here, so the total covers every mailbox even
                    // when MailboxName or the "/o" rule limits the walk.
                    foreach (string strKey in this.m_appVariables.hshMailbox.Keys)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        EdbMailbox f_Mailbox = (EdbMailbox)this.m_appVariables.hshMailbox[strKey];
                        try
                        {

                            // get folders for subnodes
                            if (f_Mailbox.alistSubFolderIds.Count != 0)
                            {
                                for (int sub = 0; sub < f_Mailbox.alistSubFolderIds.Count; sub++)
                                {
                                    EdbFolder f_folder = (EdbFolder)f_Mailbox.MailBoxFolders[f_Mailbox.alistSubFolderIds[sub].ToString()];
                                    if (f_folder != null)
                                    {
                                        m_totalFoldersInEDB++;
                                        this.addSubNodes(ref f_folder.alistSubFolderIds, ref f_Mailbox);
                                    }
                                }
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            catch
            {

            }
            finally
            {
                f_PublicFolder = null;


                f_edbFolder = null;
                objSubFolderYa = null;
            }
        }


        /// <summary>
        /// This functions gets all folders in public stores
        /// </summary>
        /// <param name="p_alistSubNodeIds">List of sub folders</param>
        /// <param name="p_objMailbox">object from EDBPublicFolders</param> 

        public void addSubNodesForPublicFolders(ref System.Collections.ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
        {
            // a recursive function to add all the sub nodes starting from root folders
            for (int noOfRows = 0; noOfRows < p_alistSubNodeIds.Count; noOfRows++)
            {
                try
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[noOfRows].ToString()))
                    {
                        EdbFolder f_folder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[noOfRows]];
                        if (f_folder != null)
                        {
                            // Each folder found counts one and its children are counted depth
                            // first; an error on one ID is swallowed and the next ID is tried.
                            m_totalFoldersInEDB++;

                            if (f_folder.alistSubFolderIds.Count != 0)
                            {
                                this.addSubNodesForPublicFolders(ref f_folder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// This functions gets all folders
        /// </summary>
        /// <param name="p_alistSubNodeIds">List of sub folders</param>
        /// <param name="p_objMailbox">object from EDBPublicFolders</param> 
        public void addSubNodes(ref System.Collections.ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
        {
            // Counting version for mailboxes; one try wraps the whole loop, so an error ends
            // counting for the rest of this list, unlike the public-folder version.
            try
            {// a recursive function to add all the sub nodes starting from root folders
                for (int noOfRows = 0; noOfRows < p_alistSubNodeIds.Count; noOfRows++)
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[noOfRows].ToString()) == true)
                    {
                        EdbFolder f_folder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[noOfRows]];
                        if (f_folder != null)
                        {
                            m_totalFoldersInEDB++;

                            if (f_folder.alistSubFolderIds.Count != 0)
                            {
                                this.addSubNodes(ref f_folder.alistSubFolderIds, ref p_objMailbox);
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }
        /// <summary>
        /// This functions gets all folders recursively for a particlar mailbox and populates it
        /// </summary>
        /// <param name="p_currentFolderPath">current folder path</param>
        /// <param name="p_alistSubNodeIds">List of sub folders</param>
        /// <param name="p_parentFolderId">Folder Id of the parent folder</param>
        /// <param name="p_objMailbox">object from EDBPublicFolders</param>
        /// <param name="isAdvanceScan">Flag to determine if the scan is advance scan or not</param>
        public void addSubNodesForPublicFolders(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
        {
            // a recursive function to add all the sub nodes starting from root folders
            ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
            ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
            ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
            for (int noOfRows = 0; noOfRows < p_alistSubNodeIds.Count; noOfRows++)
            {
                try
                {

                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    if (p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[noOfRows].ToString()))
                    {
                        EdbFolder f_folder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[noOfRows]];
                        if (f_folder != null)
                        {
                            // A child's path is the parent path plus a backslash and its name, for
                            // example \\Public\Root\Child; the parent ID passed on is the
                            // enclosing folder's ID, so events arrive parent before child.
                            f_folder.FolderPath = p_currentFolderPath + "\\" + f_folder.strFolderName;
                            this.raiseFolderEvent(f_folder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);

                            if (f_folder.alistSubFolderIds.Count != 0)
                            {
                                this.addSubNodesForPublicFolders(f_folder.FolderPath, ref f_folder.alistSubFolderIds, f_folder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An error on one child is logged and its siblings are still walked.
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }
                finally
                {

                }
            }
        }

        /// <summary>
        /// This functions gets all folders recursively for a particlar mailbox and populates it
        /// </summary>
        /// <param name="p_currentFolderPath">current folder path</param>
        /// <param name="p_alistSubNodeIds">List of sub folders</param>
        /// <param name="p_mailBoxName">Mailbox Name</param>
        /// <param name="p_parentFolderId">Current Folder Id</param>
        /// <param name="p_objMailbox">object from EDBPublicFolders</param>
        /// <param name="isAdvanceScan">Flag to determine if the scan is advance scan or not</param>
        public void addSubNodes(string p_currentFolderPath, ref System.Collections.ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
        {
            // a recursive function to add all the sub nodes starting from root folders
            try
            {
                ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
                ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
                ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
                for (int noOfRows = 0; noOfRows < p_alistSubNodeIds.Count; noOfRows++)
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        break;
                    }

                    if (p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[noOfRows].ToString()) == true)
                    {
                        EdbFolder f_folder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[noOfRows]];
                        if (f_folder != null)
                        {
                            // Same path and parent rules as the public version, with the mailbox
                            // ID; mailBoxName is only passed down. One try wraps the loop, so an
                            // error stops the remaining siblings.
                            f_folder.FolderPath = p_currentFolderPath + "\\" + f_folder.strFolderName;
                            this.raiseFolderEvent(f_folder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);

                            if (f_folder.alistSubFolderIds.Count != 0)
                            {
                                this.addSubNodes(f_folder.FolderPath, ref f_folder.alistSubFolderIds, mailBoxName, f_folder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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
        }

        /// <summary>
        /// This function reads a folder item
        /// </summary>
        /// <param name="p_edbFolder">EDB Folder object</param>
        private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
        {
            ThreadParams f_objParam = null;
            uint uiNumberOfMsgs = 0;
            try
            {
                if (p_edbFolder != null)
                {
                    try
                    {
                        // Reads all messages of the folder, then stores a completion record keyed
                        // by folder ID so raiseFolderEvent can replay it when the folder is
                        // announced.
                        f_objParam = new ThreadParams(p_edbFolder);
                        uiNumberOfMsgs = this.readFolderMessages(f_objParam);

                        TORTEZA.MailExaminerCommon.ClsFolderCompletion f_folderCompletion = new TORTEZA.MailExaminerCommon.ClsFolderCompletion();
                        f_folderCompletion.m_objFolderID = new TORTEZA.DalvoNix.FolderID(this.m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
                        f_folderCompletion.m_uiFolderItemsCnt = uiNumberOfMsgs;
                        TORTEZA.DalvoNix.FolderID f_objFolderID = f_folderCompletion.m_objFolderID as TORTEZA.DalvoNix.FolderID;

                        this.m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, f_folderCompletion);
                        // This mapping sends IPF.Note to 4 and any unlisted class to 9, unlike
                        // SetFolderTypeInFolderID, which sends every unlisted class to 4.
                        switch (p_edbFolder.strContainerClass)
                        {
                            case "IPF.Appointment":
                                f_objFolderID.m_FolderType = 1;
                                break;
                            case "IPF.Contact":
                                f_objFolderID.m_FolderType = 7;
                                break;
                            case "IPF.Journal":
                                f_objFolderID.m_FolderType = 3;
                                break;
                            case "IPF.StickyNote":
                                f_objFolderID.m_FolderType = 5;
                                break;
                            case "IPF.Task":
                                f_objFolderID.m_FolderType = 6;
                                break;
                            case "IPF.Note":
                                f_objFolderID.m_FolderType = 4;
                                break;
                            default:
                                f_objFolderID.m_FolderType = 9;
                                break;
                        }
                        if (this.eFolderItemsCompletion != null)
                        {
                            this.eFolderItemsCompletion(f_folderCompletion);
                        }


                        m_currentFolderCountInEDB++;
                        // Progress covers 50 to 100: 50 plus current times 50 divided by total,
                        // with integer division, so 3 of 12 folders gives 50 + 12 = 62. A total of
                        // 0 throws here after the completion event, and the catch logs it.
                        int percent = m_currentFolderCountInEDB * 50 / m_totalFoldersInEDB;
                        if (this.eGetPercentage != null)
                        {
                            this.eGetPercentage(50 + percent);
                        }
                    }

                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message);
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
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
                f_objParam = null;
            }
        }

        /// <summary>
        /// This function raises an folder event
        /// </summary>
        /// <param name="p_edbFolder">edbFolder</param>
        /// <param name="p_mailboxName">mail box name</param>
        /// <param name="p_parentFolderID">parent folder Id</param>
        private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
        {
            TORTEZA.DalvoNix.Folder f_folder = null;
            ClsFolderCompletion oClsFolderCompletion = null;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eGetFolder != null)
                {

                    // The folder ID joins the reader GUID, the mailbox ID and the folder ID; the
                    // item count is the folder's ContentCount.
                    f_folder = new TORTEZA.DalvoNix.Folder(new TORTEZA.DalvoNix.FolderID(this.m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
                    f_folder.m_folderPath = p_edbFolder.FolderPath;
                    f_folder.FolderItemCount = p_edbFolder.ContentCount;
                    // The container class sets both the folder kind and the numeric type on its
                    // ID; every unlisted class becomes email and 4.
                    switch (p_edbFolder.strContainerClass)
                    {
                        case "IPF.Appointment":
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.calendar;
                            f_folder.m_objFolderID.m_FolderType = 1;
                            break;
                        case "IPF.Contact":
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.Contacts_folder;
                            f_folder.m_objFolderID.m_FolderType = 7;
                            break;
                        case "IPF.Journal":
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.journal;
                            f_folder.m_objFolderID.m_FolderType = 3;
                            break;
                        case "IPF.StickyNote":
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.sticknote;
                            f_folder.m_objFolderID.m_FolderType = 5;
                            break;
                        case "IPF.Task":
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.tasks;
                            f_folder.m_objFolderID.m_FolderType = 6;
                            break;
                        default:
                            f_folder.m_FolderType = TORTEZA.DalvoNix.FolderType.email;
                            f_folder.m_objFolderID.m_FolderType = 4;
                            break;
                    }

                    this.eGetFolder(f_folder);
                    // In an advance scan the completion record stored by readFoldersForAdvanceScan
                    // is raised right after the folder event, so consumers get the item count
                    // without reading the folder.
                    if ((this.m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID)) && this.m_appVariables.m_bIsAdvanceScan)
                    {

                        oClsFolderCompletion = new ClsFolderCompletion();
                        oClsFolderCompletion = (ClsFolderCompletion)this.m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
                        if (this.eFolderItemsCompletion != null)
                        {
                            this.eFolderItemsCompletion(oClsFolderCompletion);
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
                f_folder = null;
                oClsFolderCompletion = null;
            }
        }

        /// <summary>
        /// This is event handler for a folder tab delegate
        /// </summary>
        /// <param name="p_obj">Folder data comes in an object</param>
        private void f_objFolderTab_eGetFolder(object p_obj)
        {
            try
            {
                // Passes a folder object on to eGetFolder; unlike raiseFolderEvent, it does not
                // check the stop flag.
                if (this.eGetFolder != null)
                {
                    this.eGetFolder(p_obj);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// This is event handler for the eGetMailbox event
        /// </summary>
        /// <param name="p_obj">Mailbox data comes in an object</param>
        private void f_objMailboxTab_eGetMailbox(object p_obj)
        {
            try
            {
                // Passes a mailbox on to eGetMailbox unless the stop flag is set.
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eGetMailbox != null)
                {
                    this.eGetMailbox(p_obj);
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }



        /// <summary>
        /// function generates an event about the scanning process in advance scan
        /// </summary>
        /// <param name="p_intPer">current percentage of scanning</param>
        internal void EdbEngine_UpdateScanStatus(int p_intPer)
        {
            try
            {
                // Progress from the helper is passed on unchanged; subscriber errors are swallowed
                // here.
                if (this.eGetPercentage != null)
                {
                    this.eGetPercentage(p_intPer);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// function generates an event when a journal is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the journal</param>
        /// <param name="p_folderId">folder id of the journal</param>
        /// <param name="p_messageID">mail id of the journal</param>
        /// <param name="p_DistListItem">journal item</param>
        /// <param name="p_folderPath">path of folder containing the journal</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventJournalFound != null)
                {
                    // The item's ID is rebuilt from the reader GUID, mailbox, folder and row ID,
                    // and its folder type set from the container class, before the scan object is
                    // consulted.
                    p_JournalItem.Journal_ID = new TORTEZA.DalvoNix.JournalID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_JournalItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_JournalItem.Journal_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);

                    // The event fires only when the scan object selects journals; with no scan
                    // object nothing is raised.
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bJournal == true))
                    {
                        if (this.eventJournalFound != null)
                        {
                            this.eventJournalFound(p_JournalItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function generates an event when a note is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the note</param>
        /// <param name="p_folderId">folder id of the note</param>
        /// <param name="p_messageID">mail id of the note</param>
        /// <param name="p_DistListItem">note item</param>
        /// <param name="p_folderPath">path of folder containing the note</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventNoteFound != null)
                {
                    // Same steps as raiseJournalEvent: new NoteID, folder path and folder type,
                    // then the scan object's note flag decides.
                    p_NoteItem.Note_ID = new TORTEZA.DalvoNix.NoteID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_NoteItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_NoteItem.Note_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);

                    // With no scan object, or with notes not selected, the note is prepared but
                    // not raised.
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bNote == true))
                    {
                        if (this.eventNoteFound != null)
                        {
                            this.eventNoteFound(p_NoteItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function generates an event when a task is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the task</param>
        /// <param name="p_folderId">folder id of the task</param>
        /// <param name="p_messageID">mail id of the task</param>
        /// <param name="p_DistListItem">task item</param>
        /// <param name="p_folderPath">path of folder containing the task</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventTaskFound != null)
                {
                    // Same steps as raiseJournalEvent for tasks, gated by the scan object's task
                    // flag.
                    p_TaskItem.Task_ID = new TORTEZA.DalvoNix.TaskID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_TaskItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_TaskItem.Task_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bTask == true))
                    {
                        if (this.eventTaskFound != null)
                        {
                            this.eventTaskFound(p_TaskItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function generates an event when a Calendar is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the appointment</param>
        /// <param name="p_folderId">folder id of the appointment</param>
        /// <param name="p_messageID">mail id of the appointment</param>
        /// <param name="p_DistListItem">appointment item</param>
        /// <param name="p_folderPath">path of folder containing the appointment</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventCalendarFound != null)
                {
                    // Same steps as raiseJournalEvent for appointments, gated by the scan object's
                    // calendar flag.
                    p_CalItem.Appointment_ID = new TORTEZA.DalvoNix.AppointmentID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_CalItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_CalItem.Appointment_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bCalendar == true))
                    {
                        if (this.eventCalendarFound != null)
                        {
                            this.eventCalendarFound(p_CalItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function generates an event when a contact is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the contact</param>
        /// <param name="p_folderId">folder id of the contact</param>
        /// <param name="p_messageID">mail id of the contact</param>
        /// <param name="p_DistListItem">contact item</param>
        /// <param name="p_folderPath">path of folder containing the contact</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventContactFound != null)
                {
                    // Same steps for contacts, with the path written to FoldePath, gated by the
                    // contact flag.
                    p_ContactItem.Contact_ID = new TORTEZA.DalvoNix.ContactID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FoldePath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_ContactItem.Contact_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bContact == true))
                    {
                        if (this.eventContactFound != null)
                        {
                            this.eventContactFound(p_ContactItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function generates an event when a Distribution List is found
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the task</param>
        /// <param name="p_folderId">folder id of the task</param>
        /// <param name="p_messageID">mail id of the task</param>
        /// <param name="p_DistListItem">task item</param>
        /// <param name="p_folderPath">path of folder containing the task</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
        {
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (this.eventDistListFound != null)
                {
                    // Same steps for distribution lists, gated by the scan object's
                    // distribution-list flag.
                    p_ContactItem.DistList_ID = new TORTEZA.DalvoNix.DistributionListID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
                    p_ContactItem.FolderPath = p_folderPath;
                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_ContactItem.DistList_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bDistList == true))
                    {
                        if (this.eventDistListFound != null)
                        {
                            this.eventDistListFound(p_ContactItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// fucntion generates an email event
        /// </summary>
        /// <param name="p_mailBoxId">mailbox id of the email</param>
        /// <param name="p_folderId">folder id of the email</param>
        /// <param name="p_mailID">mail id of the email</param>
        /// <param name="p_emailItem">emailItem</param>
        /// <param name="p_emlFilePath">eml file path</param>
        /// <param name="p_folderPath">path of folder containing the email</param>
        /// <param name="p_containerClass">containerClass</param>
        private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, TORTEZA.DalvoNix.Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            TORTEZA.MessagingHelper.MailManipulator f_objMailManipulator = null;
            bool b_ApplyFilter = false;
            try
            {
                if (this.m_appVariables.isStopEventRaised)
                {
                    return;
                }
                if (p_emailItem != null)
                {
                    // ExtractEml is called for every mail, even when m_generateEmlFile is false,
                    // and can replace the mail through its ref argument.
                    m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, this.m_strDestFolderPath);

                    // The .eml and folder paths are set only when .eml generation is on.
                    if (this.m_appVariables.m_generateEmlFile)
                    {
                        p_emailItem.m_strEMLFilePath = p_emlFilePath;
                        p_emailItem.m_strFolderPath = p_folderPath;
                    }
                    p_emailItem.m_objMailID = new TORTEZA.DalvoNix.MailID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);

                    TORTEZA.DalvoNix.FolderID f_objFolderID = p_emailItem.m_objMail_ID.m_objFolderID;
                    SetFolderTypeInFolderID(ref f_objFolderID, p_containerClass);

                    f_objMailManipulator = new TORTEZA.MessagingHelper.MailManipulator();
                    if (p_emailItem != null)
                    {
                        // The MD5 is computed after the ID and folder type are set.
                        p_emailItem.MD5 = f_objMailManipulator.GetMD5Value(p_emailItem);
                    }
                    f_objMailManipulator = null;

                    // Mail is raised only when the scan object selects mail. With an email filter
                    // in GetParams, applyFilter must set b_ApplyFilter to true; a filter error is
                    // logged and the mail is dropped.
                    if ((this.m_appVariables.m_oScanObject != null) && (this.m_appVariables.m_oScanObject.m_bMail == true))
                    {
                        if ((p_objGetParams != null) && (p_objGetParams.ObjectFilter != null))
                        {
                            try
                            {
                                if ((p_emailItem != null) && (p_objGetParams != null) && (p_objGetParams.ObjectFilter != null) && (p_objGetParams.ObjectFilter.bIsEmailFilter == true))
                                {
                                    TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                                    oCommanMethods.applyFilter(ref b_ApplyFilter, p_objGetParams, p_emailItem, TORTEZA.SysReader2Helper.MailItemType.Email);
                                    if (b_ApplyFilter == true && this.eGetMail != null)
                                    {
                                        this.eGetMail(p_emailItem);
                                    }
                                }
                                else
                                {
                                    if (this.eGetMail != null)
                                    {
                                        this.eGetMail(p_emailItem);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
                                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                                return;
                            }
                            finally
                            {

                            }
                        }
                        else
                        {
                            // Without an object filter the mail is raised as it is.
                            if (this.eGetMail != null)
                            {
                                this.eGetMail(p_emailItem);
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
        }

        /// <summary>
        /// Function sets f_objFolderID.m_FolderType based on the container class
        /// </summary>
        /// <param name="p_objFolderID"></param>
        /// <param name="p_containerClass"></param>
        private static void SetFolderTypeInFolderID(ref TORTEZA.DalvoNix.FolderID p_objFolderID, string p_containerClass)
        {
            try
            {
                // Numeric types: 1 appointment, 7 contact, 3 journal, 5 sticky note, 6 task, and 4
                // for IPF.Note and for any other or null class.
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
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// This function reads the email messages within a folder
        /// </summary>
        /// <param name="p_threadDataObject">Thread related data</param>
        private uint readFolderMessages(object p_threadDataObject)
        {
            uint Counter = 0;
            string f_messageType = null;
            int nSingleCount = 0;

            try
            {
                ThreadParams f_objParams = (ThreadParams)p_threadDataObject;
                EdbFolder f_edbFolder = f_objParams.edbFolder;
                TORTEZA.MailExaminerCommon.GetParams oGetParams = f_objParams.objGetParams;
                // The attachment ID map is cleared at the start of each folder.
                this.m_appVariables.m_dictAttachmentIDMap.Clear();
                if (f_edbFolder != null)
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return 0;
                    }
                    // get folder items
                    DataTable folderMessages = f_edbFolder.GetFolderItems();
                    if (folderMessages != null)
                    {
                        nSingleCount = folderMessages.Rows.Count;
                    }

                    {

                        // check if there are messages present in a folder
                        if (((folderMessages != null) && (folderMessages.Rows != null)))
                        {

                            // process each message
                            foreach (System.Data.DataRow messageRow in folderMessages.Rows)
                            {
                                try
                                {
                                    if (this.m_appVariables.isStopEventRaised)
                                    {
                                        break;
                                    }

                                    object[] itemArray = messageRow.ItemArray;
                                    // Rows with an empty column 0, the item ID, are skipped and
                                    // not counted.
                                    if (itemArray[0] != null && !string.IsNullOrEmpty(itemArray[0].ToString()))
                                    {
                                        // Get the message type
                                        f_messageType = (string)messageRow["Type"];

                                        // check for null
                                        if (!string.IsNullOrEmpty(f_messageType))
                                        {

                                            // based on the message type, process the item array
                                            switch (f_messageType.ToUpper())
                                            {
                                                //emails
                                                case "IPF.NOTE":
                                                // Types are compared upper-cased, so "ipm.note" and
                                                // "IPM.Note" land in the same case. Each case runs
                                                // only if the scan object selects that kind, and the
                                                // counter rises only when the process method returns
                                                // true.
                                                case "IPM.NOTE":
                                                case "IPM.POST":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bMail == true)
                                                        {
                                                            if (this.processMail(f_edbFolder, messageRow, oGetParams))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }
                                                    break;

                                                //calendar
                                                case "IPF.APPOINTMENT":
                                                case "IPM.APPOINTMENT":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bCalendar == true)
                                                        {
                                                            if (this.processCalendar(f_edbFolder, messageRow))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }
                                                    break;

                                                //contact
                                                case "IPM.DISTLIST":
                                                // Distribution lists go through processContact and
                                                // are gated by the contact flag.
                                                case "IPF.CONTACT":
                                                case "IPM.CONTACT":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bContact == true)
                                                        {
                                                            if (this.processContact(f_edbFolder, messageRow))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }
                                                    break;

                                                //task
                                                case "IPF.TASK":
                                                case "IPM.TASK":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bTask == true)
                                                        {
                                                            if (this.processTask(f_edbFolder, messageRow))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }

                                                    break;

                                                //sticky notes
                                                case "IPF.STICKYNOTE":
                                                case "IPM.STICKYNOTE":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bNote == true)
                                                        {
                                                            if (this.processStickyNote(f_edbFolder, messageRow))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }

                                                    break;


                                                //Journal
                                                case "IPM.ACTIVITY":
                                                case "IPF.JOURNAL":
                                                case "IPM.JOURNAL":
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bJournal == true)
                                                        {
                                                            if (this.processJournal(f_edbFolder, messageRow))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }
                                                    break;

                                                // Unlisted types are read as mail.
                                                default:
                                                    if (this.m_appVariables.m_oScanObject != null)
                                                    {
                                                        if (this.m_appVariables.m_oScanObject.m_bMail == true)
                                                        {
                                                            if (this.processMail(f_edbFolder, messageRow, oGetParams))
                                                            {
                                                                Counter++;
                                                            }
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            // A row with an empty Type is read as mail.
                                            if (this.m_appVariables.m_oScanObject != null)
                                            {
                                                if (this.m_appVariables.m_oScanObject.m_bMail == true)
                                                {
                                                    if (this.processMail(f_edbFolder, messageRow, oGetParams))
                                                    {
                                                        Counter++;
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
                                finally
                                {
                                    // folderMessages is set to null after every row, but the
                                    // foreach already holds the row enumerator, so iteration goes
                                    // on.
                                    folderMessages = null;
                                }
                            }
                        }

                        // In an advance scan of a large file the database transaction is committed
                        // once per folder.
                        if ((this.m_appVariables.m_bIsLargeFile && this.m_appVariables.dbManager != null) && this.m_appVariables.m_bIsAdvanceScan)
                        {
                            this.m_appVariables.dbManager.CommitTransaction();
                        }

                        // While the advance scan runs, the result is the row count rather than the
                        // number of items raised: 10 rows with 3 skipped still return 10.
                        if (this.m_appVariables.m_bIsAdvanceScanInProgress)
                            Counter = Convert.ToUInt32(nSingleCount);

                        // For large files the cached item table is emptied and dropped; the next
                        // by-ID read loads it again through getViewTable.
                        if ((this.m_appVariables.m_bIsLargeFile && f_edbFolder.m_dtabItems != null))
                        {
                            f_edbFolder.m_dtabItems.Rows.Clear();
                            f_edbFolder.m_dtabItems = null;
                        }

                    }
                }
                return Counter;
            }


            catch (Exception)
            {
            }
            // An unexpected error returns the count reached so far, without logging.
            return Counter;
        }

        /// <summary>
        /// This function processes the Journal item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all journal the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem journalItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                // Both overloads follow one order: build the item, stop check, unwrap embedded
                // attachments, raise attachment events, stop check, then raise the item event and
                // store its offset. The status is true once that last step is reached.
                if (p_edbFolder.GetJournal(p_itemArray, out journalItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (journalItem != null)
                    {
                        checkEmbededAttachment(ref journalItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(journalItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Journal, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, journalItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// DataRow form of processJournal, used by readFolderMessages; the row's ItemArray supplies
        /// the ID for attachments and for the item event.
        /// </summary>
        private bool processJournal(EdbFolder p_edbFolder, System.Data.DataRow p_dataRow)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem journalItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetJournal(p_dataRow, out journalItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (journalItem != null)
                    {
                        // Fills m_embededAttachmentOffset for this item before
                        // raiseAttachmentEventObj reads it.
                        checkEmbededAttachment(ref journalItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(journalItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Journal, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, journalItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// This function processes the sticky note item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all sticky note the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem noteItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                // Same order as processJournal, with attachment events tagged Note.
                if (p_edbFolder.GetNote(p_itemArray, out noteItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (noteItem != null)
                    {
                        checkEmbededAttachment(ref noteItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(noteItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Note, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, noteItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// DataRow form used by readFolderMessages for sticky notes.
        /// </summary>
        private bool processStickyNote(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem noteItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetNote(p_DataRow, out noteItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (noteItem != null)
                    {
                        checkEmbededAttachment(ref noteItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(noteItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Note, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, noteItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// This function processes the Task item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all Task the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem taskItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                // Same order as processJournal, with attachment events tagged Task.
                if (p_edbFolder.GetTask(p_itemArray, out taskItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (taskItem != null)
                    {
                        checkEmbededAttachment(ref taskItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(taskItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Task, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, taskItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// DataRow form used by readFolderMessages for tasks.
        /// </summary>
        private bool processTask(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem taskItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;
            try
            {
                if (p_edbFolder.GetTask(p_DataRow, out taskItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (taskItem != null)
                    {
                        checkEmbededAttachment(ref taskItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(taskItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Task, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, taskItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// This function processes the Calendar item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all Calendar the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool status = false;
            TORTEZA.DalvoNix.GenericMessageItem appointmentItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                // Same order as processJournal; in addition an .ics file can be written before the
                // attachment events.
                if (p_edbFolder.GetCalendar(p_itemArray, out appointmentItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    TORTEZA.DalvoNix.AppointmentItem appointment = appointmentItem as TORTEZA.DalvoNix.AppointmentItem;
                    if (appointmentItem != null)
                    {
                        checkEmbededAttachment(ref appointmentItem);
                    }
                    // An .ics file needs both m_generateEmlFile and m_generateICSFile and an item
                    // that is really an AppointmentItem.
                    if (((this.m_appVariables.m_generateEmlFile && appointment != null) && this.m_appVariables.m_generateICSFile))
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        oCommanMethods.CreateIcsFile(ref appointment, this.m_strDestFolderPath);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(appointmentItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Calendar, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, appointmentItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// DataRow form used by readFolderMessages for appointments.
        /// </summary>
        private bool processCalendar(EdbFolder p_edbFolder, System.Data.DataRow p_dataRow)
        {
            bool status = false;
            TORTEZA.DalvoNix.GenericMessageItem appointmentItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                if (p_edbFolder.GetCalendar(p_dataRow, out appointmentItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    TORTEZA.DalvoNix.AppointmentItem appointment = appointmentItem as TORTEZA.DalvoNix.AppointmentItem;
                    if (appointmentItem != null)
                    {
                        checkEmbededAttachment(ref appointmentItem);
                    }
                    if (((this.m_appVariables.m_generateEmlFile && appointment != null) && this.m_appVariables.m_generateICSFile))
                    {
                        TORTEZA.SysReader2Helper.SysReader2CommanMethods oCommanMethods = new TORTEZA.SysReader2Helper.SysReader2CommanMethods();
                        oCommanMethods.CreateIcsFile(ref appointment, this.m_strDestFolderPath);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(appointmentItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Calendar, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, appointmentItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// This function processes the Contacts item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all Contacts the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem contactItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                // Same order as processJournal, with attachment events tagged Contact;
                // distribution lists from readFolderMessages also come here.
                if (p_edbFolder.GetContact(p_itemArray, out contactItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (contactItem != null)
                    {
                        checkEmbededAttachment(ref contactItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(contactItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Contact, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, contactItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }

        /// <summary>
        /// DataRow form used by readFolderMessages for contacts and distribution lists.
        /// </summary>
        private bool processContact(EdbFolder p_edbFolder, System.Data.DataRow p_dataRow)
        {
            bool status = false;

            TORTEZA.DalvoNix.GenericMessageItem contactItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            try
            {
                if (p_edbFolder.GetContact(p_dataRow, out contactItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    if (contactItem != null)
                    {
                        checkEmbededAttachment(ref contactItem);
                    }
                    if (attachOffsetList != null)
                    {
                        raiseAttachmentEventObj(contactItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), attachOffsetList, TORTEZA.DalvoNix.IPMClassType.Contact, m_AttachFilter);

                    }
                    if (this.m_appVariables.isStopEventRaised)
                    {
                        return false;
                    }
                    raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, contactItem, edbMessageOffset, null);
                    status = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return status;
        }
        /// <summary>
        /// This function processes the Email item
        /// </summary>
        /// <param name="p_edbFolder">Folder object</param>
        /// <param name="p_itemArray">Iteam Array containing all emails the details</param>
        /// <returns>True or false based on the result</returns>
        private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {

            string emlFilePath = string.Empty;

            TORTEZA.DalvoNix.GenericMessageItem emailItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            bool bReturn = false;
            try
            {
                // Mail uses raiseAttachmentEvent, which also keys STM attachment offsets by
                // message ID plus attachment ID, and passes GetParams on to raiseEmailEvent for
                // filtering and .eml extraction.
                if (p_edbFolder.GetMessageAsObject(p_itemArray, true, out emailItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (emailItem != null)
                    {
                        if (this.m_appVariables.m_generateEmlFile)
                        {
                            // The .eml path is built only when .eml generation is on; otherwise it
                            // stays empty.
                            emlFilePath = this.m_strDestFolderPath + "\\" + this.m_ReaderGuid.ToString() + "_" + p_itemArray[0].ToString() + ".eml";
                        }
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        if (emailItem != null)
                        {
                            checkEmbededAttachment(ref emailItem);
                        }
                        if (attachOffsetList != null)
                        {
                            raiseAttachmentEvent(ref emailItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID,p_itemArray[0].ToString(), attachOffsetList, m_AttachFilter);


                        }
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        raiseGenericMsgEvent(p_edbFolder, p_itemArray, emlFilePath, emailItem, edbMessageOffset, p_objGetParams);

                        // True only when the item event step was reached; a stop or a missing item
                        // returns false.
                        bReturn = true;
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    bReturn = false;
                }
            }
            catch
            {
                // Any exception counts as not processed, without logging.
                bReturn = false;
            }
            finally
            {
                emlFilePath = null;
                emailItem = null;
            }
            return bReturn;
        }

        /// <summary>
        /// DataRow form used by readFolderMessages for mail.
        /// </summary>
        private bool processMail(EdbFolder p_edbFolder, System.Data.DataRow p_DataRow, TORTEZA.MailExaminerCommon.GetParams p_objGetParams)
        {
            string emlFilePath = string.Empty;

            TORTEZA.DalvoNix.GenericMessageItem emailItem = null;
            EdbEngine.EdbMessageOffset edbMessageOffset = null;
            System.Collections.ArrayList attachOffsetList = null;

            bool bReturn = false;
            try
            {
                if (p_edbFolder.GetMessageAsObject(p_DataRow, true, out emailItem, out edbMessageOffset, out attachOffsetList))
                {
                    if (emailItem != null)
                    {
                        if (this.m_appVariables.m_generateEmlFile)
                        {
                            emlFilePath = this.m_strDestFolderPath + "\\" + this.m_ReaderGuid.ToString() + "_" + p_DataRow.ItemArray[0].ToString() + ".eml";
                        }
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        if (emailItem != null)
                        {
                            checkEmbededAttachment(ref emailItem);
                        }
                        if (attachOffsetList != null)
                        {
                            raiseAttachmentEvent(ref emailItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), attachOffsetList, m_AttachFilter);


                        }
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, emailItem, edbMessageOffset, p_objGetParams);

                        bReturn = true;
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
                else
                {
                    // When GetMessageAsObject fails, the row ID is passed to the folder's
                    // SetMailProperties with a new worker; this branch returns false in every
                    // case, so the row is not counted.
                    string xExisting = p_DataRow.ItemArray[0].ToString();
                    string messageClass = p_DataRow.ItemArray[2].ToString();
                    MsgParam f_objParam = new MsgParam();
                    Boolean gotMessage = false;

                    EmailItemWorker f_emailItemWorker = new EmailItemWorker(this.m_appVariables);

                    p_edbFolder.SetMailProperties(xExisting, f_objParam, ref f_emailItemWorker, ref gotMessage);

                    if (emailItem != null)
                    {

                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        if (emailItem != null)
                        {
                            checkEmbededAttachment(ref emailItem);
                        }
                        if (attachOffsetList != null)
                        {
                            raiseAttachmentEvent(ref emailItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), attachOffsetList, m_AttachFilter);


                        }
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            return false;
                        }
                        raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, emailItem, edbMessageOffset, p_objGetParams);

                        bReturn = false;
                    }
                    else
                    {
                        bReturn = false;
                    }
                }
            }
            catch
            {
                bReturn = false;
            }
            finally
            {
                emlFilePath = null;
                emailItem = null;
            }
            return bReturn;
        }
        /// <summary>
        /// Routes a built item to its raise*Event by runtime type name, then stores its message
        /// offset under the row ID in m_masterMessageOffsetHash. The name must match exactly after
        /// upper-casing, so TORTEZA.DalvoNix.Mail becomes TORTEZA.DALVONIX.MAIL; a derived or other
        /// type raises nothing but still has its offset stored. A null item throws, which is logged
        /// before the offset is stored.
        /// </summary>
        private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, TORTEZA.DalvoNix.GenericMessageItem f_genericMessageItem, EdbEngine.EdbMessageOffset f_edbMessageOffset, TORTEZA.MailExaminerCommon.GetParams p_objGetParam)
        {
            try
            {
                switch (f_genericMessageItem.GetType().ToString().ToUpper())
                {
                    case "TORTEZA.DALVONIX.MAIL":
                        TORTEZA.DalvoNix.Mail emailItem = f_genericMessageItem as TORTEZA.DalvoNix.Mail;
                        if (emailItem != null)
                        {
                            raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), emailItem, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParam);
                        }
                        break;

                    case "TORTEZA.DALVONIX.APPOINTMENTITEM":
                        TORTEZA.DalvoNix.AppointmentItem appointmentItem = f_genericMessageItem as TORTEZA.DalvoNix.AppointmentItem;
                        raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), appointmentItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;

                    case "TORTEZA.DALVONIX.CONTACTITEM":
                    case "TORTEZA.DALVONIX.DISTLISTITEM":
                        // Both casts are tried so one case serves contacts and distribution lists;
                        // ContactItem is tried first.
                        TORTEZA.DalvoNix.ContactItem contactItem = f_genericMessageItem as TORTEZA.DalvoNix.ContactItem;
                        TORTEZA.DalvoNix.DistListItem objDistList = f_genericMessageItem as TORTEZA.DalvoNix.DistListItem;
                        if (contactItem != null)
                        {
                            raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), contactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        }
                        else if (objDistList != null)
                        {
                            raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), objDistList, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        }
                        break;

                    case "TORTEZA.DALVONIX.TASKITEM":
                        TORTEZA.DalvoNix.TaskItem taskItem = f_genericMessageItem as TORTEZA.DalvoNix.TaskItem;
                        raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), taskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;

                    case "TORTEZA.DALVONIX.JOURNALITEM":
                        TORTEZA.DalvoNix.JournalItem journalItem = f_genericMessageItem as TORTEZA.DalvoNix.JournalItem;
                        raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), journalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;

                    case "TORTEZA.DALVONIX.NOTEITEM":
                        TORTEZA.DalvoNix.NoteItem noteItem = f_genericMessageItem as TORTEZA.DalvoNix.NoteItem;
                        raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), noteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
                        break;
                }
                // The offset is stored even when no event was raised, for example for a kind the
                // scan object does not select.
                m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Walks an item's attachments depth first, summing sizes and unwrapping embedded messages:
        /// an EmailItemWorker is replaced by its mail, or by its non-mail message, and its offset
        /// stored in m_embededAttachmentOffset. Embedded mails add their Size and recurse; plain
        /// attachments add their byte length. A 2,048-byte file plus an embedded mail of Size
        /// 10,000 holding a 500-byte file gives 12,548.
        /// </summary>
        private int processEmbededAttachment(TORTEZA.DalvoNix.GenericMessageItem p_oGenericItem, int p_attachmentSize)
        {
            try
            {
                if (p_oGenericItem.Attachments != null)
                {
                    for (int noofAttach = 0; noofAttach < p_oGenericItem.Attachments.Count; noofAttach++)
                    {
                        TORTEZA.DalvoNix.Attachment f_Attachment = (TORTEZA.DalvoNix.Attachment)p_oGenericItem.Attachments[noofAttach];
                        if (f_Attachment != null)
                        {
                            if (f_Attachment.IsEmbeded)
                            {
                                EmailItemWorker f_embededEmailItemWorker = f_Attachment.EmbeddedMessage as EmailItemWorker;
                                if (f_embededEmailItemWorker != null)
                                {
                                    // Add to Attachement hashtable
                                    this.m_embededAttachmentOffset[f_Attachment.Attachment_ID.m_strAttachmentID] = f_embededEmailItemWorker.m_edbMessageOffset;
                                    // Only a worker holding a mail recurses; other embedded
                                    // message kinds are stored as they are and add no size.
                                    if (f_embededEmailItemWorker.m_oMail != null)
                                    {
                                        f_Attachment.EmbeddedMessage = f_embededEmailItemWorker.m_oMail;
                                        TORTEZA.DalvoNix.Mail email = (TORTEZA.DalvoNix.Mail)f_Attachment.EmbeddedMessage;
                                        p_attachmentSize += email.Size;
                                        p_attachmentSize = processEmbededAttachment(email, p_attachmentSize);
                                    }
                                    else
                                    {
                                        f_Attachment.EmbeddedMessage = f_embededEmailItemWorker.m_embededMsgOtherThanMail;
                                    }
                                }
                            }
                            else
                            {
                                // Attachments without loaded bytes add nothing to the total.
                                if (f_Attachment.AsArray != null)
                                {
                                    p_attachmentSize += f_Attachment.AsArray.Length;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An error is logged and the size summed so far is returned.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace.ToString());
            }
            return p_attachmentSize;
        }


        /// <summary>
        /// This function collects the offsets of embedded attachments and returns the total attachment size
        /// </summary>
        /// <param name="p_oGenericMsgItem">message item holding the attachments</param>
        private int checkEmbededAttachment(ref TORTEZA.DalvoNix.GenericMessageItem p_oGenericMsgItem)
        {
            int f_attachmentSize = 0;
            try
            {
                // A new table per item, so m_embededAttachmentOffset holds only the offsets of the
                // item just processed; the attachment-event methods must run before the next item
                // is checked.
                this.m_embededAttachmentOffset = new Hashtable();
                f_attachmentSize = processEmbededAttachment(p_oGenericMsgItem, 0);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return f_attachmentSize;
        }


        /// <summary>
        /// This function raises an attachment event
        /// </summary>
        /// <param name="p_mailBoxId">mail box id of the mail box holding the attachments</param>
        /// <param name="p_folderId">folder id of the folder containing the attachments</param>
        /// <param name="p_mailId">mail id of the email to which the attachment belongs to</param>
        /// <param name="p_attachOffsetList">list containing all the attachments</param>
        private void raiseAttachmentEvent(ref TORTEZA.DalvoNix.GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_genericItem.Attachments != null)
                {
                    for (int noofAttach = 0; noofAttach < p_genericItem.Attachments.Count; noofAttach++)
                    {

                        // stop loop if a stop event is raised
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).IsEmbeded)
                        {
                            // For embedded messages the offset found by checkEmbededAttachment is
                            // copied into the master table under the engine's attachment ID,
                            // before that ID is replaced below; an ID already present keeps its
                            // first value.
                            if (!this.m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID))
                            {
                                this.m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID];
                            }
                        }

                        // The engine's ID string is kept and wrapped in a full AttachmentID with
                        // the reader GUID and the mailbox, folder and mail IDs.
                        string strTempId = ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strTempId);
                        // Embedded messages get the .eml extension, so the filter below can
                        // exclude them by that extension; other attachments get FileSize from
                        // their bytes.
                        if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).IsEmbeded)
                        {
                            ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Extension = ".eml";
                        }
                        else
                        {
                            if (((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).AsArray != null)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).FileSize = ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).AsArray.Length;
                            }
                        }

                        if (p_oAttachFilter != null)
                        {
                            // ExcludeAll drops the content but still raises the attachment.
                            // ExcludeSpecific drops it when the lower-cased extension occurs
                            // anywhere in ExtToExclude, so ".pdf" matches ".exe;.pdf" and ".doc"
                            // also matches ".docx".
                            if (p_oAttachFilter.ExcludeAll == true)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).AsArray = null;
                            }
                            if ((p_oAttachFilter.ExcludeSpecific == true) && (string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Extension) == false)
                               && (p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).Extension.ToLower()) == true))
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]).AsArray = null;
                            }
                        }
                        // The attachment event fires even after its content was filtered out.
                        if (this.eGetAttachment != null)
                        {
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)p_genericItem.Attachments[noofAttach]);
                        }
                    }
                }

                // add the attachments to attachment id list
                if (p_attachOffsetList != null)
                {
                    foreach (EdbEngine.AttachmentOffset f_attachmentOffsetEntry in p_attachOffsetList)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        // STM attachments are keyed by message ID plus attachment ID, so message
                        // "12" with "STMATTACH1" gives "12STMATTACH1"; other attachments are keyed
                        // by attachment ID alone. The first offset stored for a key is kept.
                        if (f_attachmentOffsetEntry.m_attachmentId.Contains("STMATTACH"))
                        {
                            if (!this.m_masterAttachmentOffsetHash.ContainsKey(f_attachmentOffsetEntry.m_messageId + f_attachmentOffsetEntry.m_attachmentId))
                            {
                                this.m_masterAttachmentOffsetHash[f_attachmentOffsetEntry.m_messageId + f_attachmentOffsetEntry.m_attachmentId] = f_attachmentOffsetEntry;
                            }

                        }
                        else
                        {
                            if (!this.m_masterAttachmentOffsetHash.ContainsKey(f_attachmentOffsetEntry.m_attachmentId))
                            {
                                this.m_masterAttachmentOffsetHash[f_attachmentOffsetEntry.m_attachmentId] = f_attachmentOffsetEntry;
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
        }

        /// <summary>
        /// This function raises an attachment event
        /// </summary>
        /// <param name="p_mailBoxId">mail box id of the mail box holding the attachments</param>
        /// <param name="p_folderId">folder id of the folder containing the attachments</param>
        /// <param name="p_mailId">mail id of the email to which the attachment belongs to</param>
        /// <param name="p_attachOffsetList">list containing all the attachments</param>
        private void raiseAttachmentEventObj(TORTEZA.DalvoNix.GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, System.Collections.ArrayList p_attachOffsetList, TORTEZA.DalvoNix.IPMClassType p_objType, TORTEZA.MailExaminerCommon.AttachFilterOptions p_oAttachFilter)
        {
            try
            {
                if (p_GenericItem.Attachments != null)
                {
                    for (int noofAttach = 0; noofAttach < p_GenericItem.Attachments.Count; noofAttach++)
                    {

                        // stop loop if a stop event is raised
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // Same steps as raiseAttachmentEvent for non-mail items; the embedded
                        // message is handled as a Mail here.
                        if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).IsEmbeded)
                        {
                            TORTEZA.DalvoNix.Mail f_embededEmailItemWorker = (TORTEZA.DalvoNix.Mail)((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).EmbeddedMessage;
                            if (!this.m_masterAttachmentOffsetHash.ContainsKey(((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID))
                            {
                                this.m_masterAttachmentOffsetHash[((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID] = m_embededAttachmentOffset[((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID];
                            }
                        }

                        // The new AttachmentID also carries the item kind, which
                        // raiseAttachmentEvent's version does not.
                        string strTempId = ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Attachment_ID.m_strAttachmentID;
                        ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Attachment_ID = new TORTEZA.DalvoNix.AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strTempId, p_objType);
                        if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).IsEmbeded)
                        {
                            ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Extension = ".eml";
                        }
                        else
                        {
                            if (((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).AsArray != null)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).FileSize = ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).AsArray.Length;
                            }
                        }

                        // Contact photos skip the attachment filter, so a contact keeps its
                        // picture even with ExcludeAll.
                        if (p_oAttachFilter != null && ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).AttachmentContactPhoto == false)
                        {
                            if (p_oAttachFilter.ExcludeAll == true)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).AsArray = null;
                            }
                            if (p_oAttachFilter.ExcludeSpecific == true
                                && string.IsNullOrEmpty(((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Extension) == false
                                && (p_oAttachFilter.ExtToExclude.ToLower().Contains(((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).Extension.ToLower())) == true)
                            {
                                ((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]).AsArray = null;
                            }
                        }
                        if (this.eGetAttachment != null)
                        {
                            this.eGetAttachment((TORTEZA.DalvoNix.Attachment)p_GenericItem.Attachments[noofAttach]);
                        }
                    }
                }

                // add the attachments to attachment id list
                if (p_attachOffsetList != null)
                {

                    foreach (EdbEngine.AttachmentOffset f_attachmentOffsetEntry in p_attachOffsetList)
                    {
                        if (this.m_appVariables.isStopEventRaised)
                        {
                            break;
                        }

                        // All offsets here are keyed by attachment ID alone, including STM ones,
                        // unlike raiseAttachmentEvent.
                        if (!this.m_masterAttachmentOffsetHash.ContainsKey(f_attachmentOffsetEntry.m_attachmentId))
                        {
                            this.m_masterAttachmentOffsetHash[f_attachmentOffsetEntry.m_attachmentId] = f_attachmentOffsetEntry;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// function signals stop indication to the underlying engine
        /// </summary>
        public bool StopProcess()
        {
            // Sets the shared stop flag; running loops notice it at their next check, so work
            // already inside a call finishes first. The flag stays set until Reset or DeSerialize
            // clears it.
            this.raiseStopEvent(true);
            return true;
        }

        /// <summary>
        /// Clears the stop flag so the reader can scan or read again after StopProcess.
        /// </summary>
        public void Reset()
        {
            this.raiseStopEvent(false);
        }

        /// <summary>
        /// This function sends a signal to the underlying scanning/feting engine to stop looking for any further mail/folders
        /// </summary>
        /// <param name="p_raiseEvent"></param>
        internal void raiseStopEvent(bool p_raiseEvent)
        {
            try
            {
                // The flag lives in m_appVariables, so every object sharing that state sees the
                // change.
                this.m_appVariables.isStopEventRaised = p_raiseEvent;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
        }

        // Get Specific Item
        public TORTEZA.DalvoNix.JournalItem GetJournal(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.JournalID p_objJournalID)
        {
            TORTEZA.DalvoNix.JournalItem returnValue = null;
            try
            {
                returnValue = this.readJournal(p_objJournalID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }


        /// <summary>
        /// As GetJournal, for sticky notes.
        /// </summary>
        public TORTEZA.DalvoNix.NoteItem GetNote(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.NoteID p_objNoteID)
        {
            TORTEZA.DalvoNix.NoteItem returnValue = null;
            try
            {
                returnValue = this.readNote(p_objNoteID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }


        /// <summary>
        /// As GetJournal, for tasks; the object filter in GetParams can make the result null.
        /// </summary>
        public TORTEZA.DalvoNix.TaskItem GetTask(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.TaskID p_objTaskID)
        {
            TORTEZA.DalvoNix.TaskItem returnValue = null;
            try
            {
                returnValue = this.readTask(p_objTaskID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }



        /// <summary>
        /// As GetJournal, for contacts.
        /// </summary>
        public TORTEZA.DalvoNix.ContactItem GetContact(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.ContactID p_objContactID)
        {
            TORTEZA.DalvoNix.ContactItem returnValue = null;
            try
            {
                returnValue = this.readContact(p_objContactID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }


        /// <summary>
        /// As GetJournal, for appointments; in Deep mode the read also writes an .ics file.
        /// </summary>
        public TORTEZA.DalvoNix.AppointmentItem GetCalendar(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.AppointmentID p_objCalendarID)
        {
            TORTEZA.DalvoNix.AppointmentItem returnValue = null;
            try
            {
                returnValue = this.readCalendar(p_objCalendarID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }


        /// <summary>
        /// As GetJournal, for mail; GetParams controls filtering and .eml extraction.
        /// </summary>
        public TORTEZA.DalvoNix.Mail GetMail(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.MailID p_objMailId)
        {
            TORTEZA.DalvoNix.Mail returnValue = null;
            try
            {
                returnValue = this.readMail(p_objMailId, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }

        // get contact details

        public uint GetContactList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.ContactID[] p_objContactIDs)
        {
            // Fetches each ID with GetContact and raises eventContactFound for each non-null
            // result; the count is of items raised. The stop flag is not checked in this loop, but
            // each read returns null once stopped. A null array throws inside the try and returns
            // 0.
            uint uiNumberCons = 0;
            TORTEZA.DalvoNix.ContactItem f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.ContactID f_contactID in p_objContactIDs)
                {
                    f_item = this.GetContact(p_objGetParams, f_contactID);
                    if ((f_item != null) && (this.eventContactFound != null))
                    {
                        this.eventContactFound(f_item);
                        uiNumberCons++;
                    }
                }
            }

            catch
            {
            }
            return uiNumberCons;
        }
        // get calendar details
        public uint GetCalendarList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.AppointmentID[] p_objCalendarIDs)
        {
            // Same as GetContactList for appointments; each item can write an .ics file in Deep
            // mode.
            uint uiNumberCals = 0;
            TORTEZA.DalvoNix.AppointmentItem f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.AppointmentID f_contactID in p_objCalendarIDs)
                {
                    f_item = this.GetCalendar(p_objGetParams, f_contactID);
                    if ((f_item != null) && (this.eventCalendarFound != null))
                    {
                        this.eventCalendarFound(f_item);
                        uiNumberCals++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberCals;
        }

        /// <summary>
        /// Same as GetContactList for sticky notes, raising eventNoteFound.
        /// </summary>
        public uint GetNoteList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.NoteID[] p_objNotesIDs)
        {
            uint uiNumberNotes = 0;
            TORTEZA.DalvoNix.NoteItem f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.NoteID f_taskID in p_objNotesIDs)
                {
                    f_item = this.GetNote(p_objGetParams, f_taskID);
                    if ((f_item != null) && (this.eventNoteFound != null))
                    {
                        this.eventNoteFound(f_item);
                        uiNumberNotes++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberNotes;
        }

        /// <summary>
        /// Same as GetContactList for tasks, raising eventTaskFound.
        /// </summary>
        public uint GetTaskList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.TaskID[] p_objTaskIDs)
        {
            uint uiNumberTasks = 0;
            TORTEZA.DalvoNix.TaskItem f_item = null;

            try
            {
                foreach (TORTEZA.DalvoNix.TaskID f_taskID in p_objTaskIDs)
                {
                    f_item = this.GetTask(p_objGetParams, f_taskID);
                    if ((f_item != null) && (this.eventTaskFound != null))
                    {
                        this.eventTaskFound(f_item);
                        uiNumberTasks++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberTasks;
        }

        /// <summary>
        /// Same as GetContactList for journals, raising eventJournalFound.
        /// </summary>
        public uint GetJournalList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.JournalID[] p_objJournalIDs)
        {
            uint uiNumberJournal = 0;
            TORTEZA.DalvoNix.JournalItem f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.JournalID f_journalID in p_objJournalIDs)
                {
                    f_item = this.GetJournal(p_objGetParams, f_journalID);
                    if ((f_item != null) && (this.eventJournalFound != null))
                    {
                        this.eventJournalFound(f_item);
                        uiNumberJournal++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberJournal;
        }

        /// <summary>
        /// As GetJournal, for distribution lists read through the contact reader.
        /// </summary>
        public TORTEZA.DalvoNix.DistListItem GetDistributionList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.DistributionListID p_objDistributionListID)
        {
            TORTEZA.DalvoNix.DistListItem returnValue = null;
            try
            {
                returnValue = this.readDistList(p_objDistributionListID, p_objGetParams);
            }
            catch
            {
            }
            return returnValue;
        }

        // get distribution list item details
        public uint GetDistributionItemsList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.DistributionListID[] p_objMailId)
        {
            // Same as GetContactList for distribution lists, raising eventDistListFound.
            uint uiNumberDistList = 0;
            TORTEZA.DalvoNix.DistListItem f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.DistributionListID f_DistListID in p_objMailId)
                {
                    f_item = this.GetDistributionList(p_objGetParams, f_DistListID);
                    if ((f_item != null) && (this.eventDistListFound != null))
                    {
                        this.eventDistListFound(f_item);
                        uiNumberDistList++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberDistList;
        }

        //Get Email List
        public uint GetMailList(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.MailID[] p_objMailId)
        {
            // Stops at the first item fetched during a stop, without raising it. One try wraps the
            // whole loop, so a subscriber error ends it and the count so far is returned.
            uint uiNumberMails = 0;
            TORTEZA.DalvoNix.Mail f_item = null;
            try
            {
                foreach (TORTEZA.DalvoNix.MailID f_mailID in p_objMailId)
                {
                    f_item = this.GetMail(p_objGetParams, f_mailID);
                    if (this.m_appVariables.isStopEventRaised == true)
                    {
                        break;
                    }
                    if ((f_item != null) && (this.eGetMail != null))
                    {
                        this.eGetMail(f_item);
                        uiNumberMails++;
                    }
                }
            }
            catch
            {

            }
            return uiNumberMails;
        }

        // Get Folder Items
        public uint GetFolderItems(TORTEZA.MailExaminerCommon.GetParams p_objGetParams, TORTEZA.DalvoNix.FolderID p_objFolderIds)
        {
            // With GetParams, its attachment filter, object filter and Deep mode apply to this
            // folder read.
            return this.processFolderItems(p_objFolderIds, p_objGetParams);
        }
    }
}
