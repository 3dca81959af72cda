/*
 * Builds a reader for EXCHANGE2013-format database files that keeps its settings in one
 * ApplicationVariables object, which it hands to the helper and to the two offset hashes it
 * creates. Three constructors cover three kinds of input: a direct source and destination path, a
 * create-parameter object that may carry file-system layout data, and a saved state read back
 * through DeSerialize. Each constructor first checks a fixed key string, then sets the page,
 * header and body sizes, configures log4net from the application configuration, reads an optional
 * DBPath setting, and creates the helper. Cloning gives a shallow copy that shares that settings
 * object and the hashes.
 */
using System;
using System.Configuration;
using System.IO;
using EdbEngine;
using log4net;
using log4net.Config;

namespace EdbLogReader
{
    #region //**********EdbLog2013 Class **********

    public partial class EdbLog2013 : EdbLogReader, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader, ICloneable
    {
        #region //***members***
        /// <summary>
        /// Settings object passed to the helper and to both DBHash instances, so they hold the same
        /// reference and later assignments change the object they were given.
        /// </summary>
        private ApplicationVariables m_appVariables = new ApplicationVariables();
        /// <summary>
        /// The first two constructors set this to the source path; the saved-state constructor does
        /// not assign it.
        /// </summary>
        public string m_strEdbPath = "";
        /// <summary>
        /// Keyed table named EDBMESSAGEOFFSET; the next field is its counterpart named
        /// ATTACHMENTOFFSET, and every constructor creates both with the shared settings object.
        /// </summary>
        internal DBHash m_masterMessageOffsetHash = null;
        internal DBHash m_masterAttachmentOffsetHash = null;
        #endregion //***members***

        #region //***Constructors***
        /// <summary>
        /// Builds the reader from explicit paths. The source path goes to m_strEdbPath,
        /// m_strSrcFilePath and the settings object so all three agree, and the helper and hashes
        /// are created last, after the sizes and DBPath are in place.
        /// </summary>
        public EdbLog2013(string p_strEdbPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
        {
            // Any key other than the exact fixed string throws before any field is set: null or
            // empty raises ArgumentNullException, anything else raises a plain Exception.
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();

            //Initialize Reader Guid
            m_ReaderGuid = Guid.NewGuid();

            //Assign Source file Path and Destination Path
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            // Each instance gets a fresh Guid, copied into the settings so the helper and hashes
            // created later can read the same value.
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_strDestFolderPath;

            m_strDestFolderPath = p_strDestFolderPath;
            m_strEdbPath = p_strEdbPath;
            m_strSrcFilePath = p_strEdbPath;
            m_appVariables.m_strEdbPath = p_strEdbPath;
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            // Body size is the page size less the 80-byte header of 2013 pages, so a 32768-byte
            // page leaves 32688 bytes of body. The page size must be set before this line, and a
            // page size of 80 or less gives a body of zero or less.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            //Configure Logging Path
            XmlConfigurator.Configure();

            //Assign DBPath
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            //Create Edbhelper
            m_appVariables.m_objHelper = new PrinoVex.Recovery.Edb.EdbHelper(m_appVariables);

            //Initialise Message Offset Hash
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            //Initialise attachment offset Hash
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }

        /// <summary>
        /// Builds the reader from a create-parameter object. Layout data is copied only when a file
        /// object is present; otherwise sizes and offsets keep their defaults in the settings
        /// object.
        /// </summary>
        public EdbLog2013(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();

            if (p_objCreateParams.m_objFileObject != null)
            {
                //Assign FileSystem Parameters like Filesizes Offsets Sizes
                AssignFileSysParams(p_objCreateParams);
            }

            //Initialize Reader Guid
            m_ReaderGuid = Guid.NewGuid();

            //Assign Source file Path and Destination Path
            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            m_appVariables.m_ReaderGuid = m_ReaderGuid;
            m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;

            m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
            m_strEdbPath = p_objCreateParams.m_strSourcePath;
            m_strSrcFilePath = p_objCreateParams.m_strSourcePath;

            //Initialise Message Offset Hash
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            //Initialise attachment offset Hash
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");

            //Assign Source Path to Application Viarables
            m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
            // Only the first extra path is used, as the STM path; if it is not a string the
            // as-cast stores null, and a null or empty list leaves strStmPath unchanged.
            if (p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0)
                m_appVariables.strStmPath = p_objCreateParams.m_ExtraFilesPath[0] as string;

            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            // The body size is worked out from the page size just assigned, so this must follow
            // it. For example, a 32768-byte page gives 32688 bytes of body.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            //Configure Logging Path
            XmlConfigurator.Configure();

            //Assign DBPath
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            //Create Edbhelper
            m_appVariables.m_objHelper = new PrinoVex.Recovery.Edb.EdbHelper(m_appVariables);
        }

        /// <summary>
        /// Restores a reader from a saved state file. The sizes are set before DeSerialize runs,
        /// while the destination, source path, helper and hashes are set after it, so those later
        /// values are the ones in force.
        /// </summary>
        public EdbLog2013(TORTEZA.MailExaminerCommon.DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
        {
            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey))
                throw new Exception();

            m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2013.GetHashCode();
            m_appVariables.m_intPageSize = p_edbPageSize;
            m_appVariables.m_intHeaderSize = 80;
            // Same 80-byte header as the other constructors, so a 32768-byte page again leaves
            // 32688 bytes of body.
            m_appVariables.m_intPgBodySize = m_appVariables.m_intPageSize - m_appVariables.m_intHeaderSize;

            //Configure Logging Path
            XmlConfigurator.Configure();

            //De-Serialize Edb Log2013 Instance Variables
            this.DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);

            //Re-Initialize Destination Folder, in case the destination directory changes
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath))
                m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
            else
                m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL";

            // The given destination is kept only when it names an existing directory; an empty
            // path or a deleted folder both fall back to a CDTPL folder under the user's
            // application-data folder, and this field mirrors whichever was chosen.
            m_strDestFolderPath = m_appVariables.m_strDestFolderPath;

            // An empty source path keeps the value already in the settings object, so a new
            // location takes effect only when a path is passed.
            if (!string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath))
                m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;

            // m_strSrcFilePath follows the settings value, whichever branch set it.
            m_strSrcFilePath = m_appVariables.m_strEdbPath;

            //Assign DBPath
            if (ConfigurationManager.AppSettings["DBPath"] != null)
                m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();

            //Create Edbhelper
            m_appVariables.m_objHelper = new PrinoVex.Recovery.Edb.EdbHelper(m_appVariables);

            //Initialise Message Offset Hash
            m_masterMessageOffsetHash = new DBHash(m_appVariables, "EDBMESSAGEOFFSET");

            //Initialise attachment offset Hash
            m_masterAttachmentOffsetHash = new DBHash(m_appVariables, "ATTACHMENTOFFSET");
        }
        #endregion  //***Constructors***

        #region //**AssignFileSysParams
        /// <summary>
        /// Copies the actual size and the offset and size lists from the file object into the
        /// settings. A file object of another type makes the cast throw; the exception is logged
        /// and swallowed, so the constructor goes on with default values.
        /// </summary>
        private void AssignFileSysParams(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParam)
        {
            TORTEZA.FileSystemItems.EDBFile objEdbFile = null;
            try
            {
                objEdbFile = (TORTEZA.FileSystemItems.EDBFile)p_objCreateParam.m_objFileObject;
                m_appVariables.m_lngFileSize = objEdbFile.ActualSize;
                m_appVariables.m_lngOffsets = objEdbFile.Offsets;
                m_appVariables.m_lngSizes = objEdbFile.Sizes;
                // The STM lists are copied only when present, so a null list leaves the existing
                // settings value.
                if (objEdbFile.STMOffsets != null)
                    m_appVariables.m_lngSTMOffsets = objEdbFile.STMOffsets;
                if (objEdbFile.STMSizes != null)
                    m_appVariables.m_lngSTMSizes = objEdbFile.STMSizes;
            }
            catch (Exception e)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(e.StackTrace);
            }
        }
        #endregion //AssignFileSysParams

        #region //***Interface Functions***

        #region //***Interface Events***

        /// <summary>
        /// Events of the Reader2 interface, one for each item kind such as calendar, contact,
        /// journal, note and task entries.
        /// </summary>
        public event TORTEZA.Reader.Reader2.CalendarFound eventCalendarFound;

        public event TORTEZA.Reader.Reader2.ContactFound eventContactFound;

        public event TORTEZA.Reader.Reader2.DistributionListFound eventDistListFound;

        public event TORTEZA.Reader.Reader2.JournalFound eventJournalFound;

        public event TORTEZA.Reader.Reader2.NoteFound eventNoteFound;

        public event TORTEZA.Reader.Reader2.TaskFound eventTaskFound;

        public event TORTEZA.Reader.FolderItemsCompletion eFolderItemsCompletion;
       
        /// <summary>
        /// Events of the base reader interface for attachments, folders, mail, mailboxes and
        /// progress percentages.
        /// </summary>
        public event TORTEZA.Reader.AttachmentFound eGetAttachment;
        public event TORTEZA.Reader.FolderFound eGetFolder;
        public event TORTEZA.Reader.MailFound eGetMail;
        public event TORTEZA.Reader.MailboxFound eGetMailbox;
        public event TORTEZA.Reader.UpdatePercentage eGetPercentage;
        #endregion //***Interface Events***

        #endregion //***Interface Functions***

        #region //**Clone function
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone shares m_appVariables and both hashes,
        /// keeps the same reader Guid, and starts with the same event subscribers.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        #endregion //Clone Function        

    }

    #endregion //**********EdbLog2013 Class **********
}
