/*
 * Reads a 2003-format mailbox database file and reports what it finds through events. Scan reads
 * the system, mailbox and folder tables into the shared ApplicationVariables, and
 * readMailboxFolders then raises mailbox and folder events over each folder tree. GetFolderItems
 * and the list methods turn a folder's item rows into mail, calendar, contact, task, note, journal
 * and distribution-list objects. Every entry point reads and writes the single m_appVariables
 * instance, and nearly every loop checks its isStopEventRaised flag, which StopProcess sets and
 * Reset clears. Message and attachment offsets go into two DBHash tables so items can be fetched
 * again later, and Serialize/DeSerialize save and restore that state. Most methods log their own
 * exceptions and return null, false or a zero count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using PrinoVex;
using PrinoVex.Recovery;
using PrinoVex.Recovery.Edb;
using TORTEZA.FileSystemItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader.Reader2;
using TORTEZA.DalvoNix;
using TORTEZA.SysReader2Helper;
using EdbEngine;
using System.Configuration;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using TORTEZA.Reader;
using Attachment = TORTEZA.DalvoNix.Attachment;
namespace PrinoVex.Recovery.Edb
{
	/// <summary>
	/// Implements the reader interfaces over one database file. All four constructors require the
	/// same fixed key string and record the 2003 format version in m_appVariables. An instance is
	/// used by constructing it, calling Scan (or restoring saved state with DeSerialize), and then
	/// calling the GetAllMailBoxes, GetFolderItems and Get...List methods, with handlers attached
	/// to the events at the end of the class.
	/// </summary>
	[Serializable]
	public class Edb2003 : IEDBEngine, IReader2, IReader, ICloneable
	{
		/// <summary>
		/// Builds a reader from the key alone, with no source file, destination folder or page
		/// size. Only the DBPath setting, the helper and the two offset tables are set up. Because
		/// m_strDestFolderPath stays null, Scan returns false on this instance until a destination
		/// is set through the property.
		/// </summary>
		public Edb2003(string p_strkey)
		{
			// These assignments repeat the field initializers, so every constructor starts from
			// the same state before the key check can throw.
			this.m_appVariables = new ApplicationVariables();
			this.m_PreviewAll = false;
			this.m_totalFoldersInEDB = 0;
			this.m_currentFolderCountInEDB = 0;
			this.m_masterMessageOffsetHash = null;
			this.m_masterAttachmentOffsetHash = null;
			this.m_duplicateMail = new Dictionary<string, object>();
			this.m_embededAttachmentOffset = null;
			this.m_AttachFilter = null;
			this.m_strEdbPath = "";
			this.g_bVerifyUnicode = true;
			// A null or empty key throws ArgumentNullException. Any other value that does not
			// equal the fixed literal below throws a plain Exception. In both cases no reader is
			// built, and none of the setup that follows runs.
			bool flag = string.IsNullOrEmpty(p_strkey);
			if (flag)
			{
				throw new ArgumentNullException(p_strkey);
			}
			bool flag2 = !"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey);
			if (flag2)
			{
				throw new Exception();
			}
			// Stores the hash code of the 2003 enum value in m_appVariables as the format version
			// of this reader.
			this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2003.GetHashCode();
			// log4net is configured from the application configuration each time a reader is
			// constructed, before the helper objects are created.
			log4net.Config.XmlConfigurator.Configure();
			// The optional DBPath app setting replaces the store location held in
			// ApplicationVariables. Serialize and DeSerialize later open a SQLite DatabaseManager
			// at this path. When the setting is absent, the value already in ApplicationVariables
			// is kept.
			bool flag3 = ConfigurationManager.AppSettings["DBPath"] != null;
			if (flag3)
			{
				this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
			}
			// EdbHelper is built from m_appVariables after DBPath has been settled, and it is
			// stored back into that same object as m_objHelper.
			this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
			// Creates the two offset tables under their fixed names. raiseGenericMsgEvent stores
			// message offsets by item id, the attachment raise methods store attachment offsets by
			// attachment id, and GetAttachment reads the attachment table.
			this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
			this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
		}

		/// <summary>
		/// Builds a reader for a database file and its companion stream file. p_strDestFolderPath
		/// is where generated .eml and .ics files go, and p_edbPageSize sets the page layout that
		/// the table readers use.
		/// </summary>
		public Edb2003(string p_strEdbPath, string p_stmPath, string p_strDestFolderPath, int p_edbPageSize, string p_strkey)
		{
			this.m_appVariables = new ApplicationVariables();
			this.m_PreviewAll = false;
			this.m_totalFoldersInEDB = 0;
			this.m_currentFolderCountInEDB = 0;
			this.m_masterMessageOffsetHash = null;
			this.m_masterAttachmentOffsetHash = null;
			this.m_duplicateMail = new Dictionary<string, object>();
			this.m_embededAttachmentOffset = null;
			this.m_AttachFilter = null;
			this.m_strEdbPath = "";
			this.g_bVerifyUnicode = true;
			bool flag = string.IsNullOrEmpty(p_strkey);
			if (flag)
			{
				throw new ArgumentNullException(p_strkey);
			}
			bool flag2 = !"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey);
			if (flag2)
			{
				throw new Exception();
			}
			// Each reader gets a new GUID. Its string form starts every mailbox, folder, item and
			// attachment ID built here and every generated .eml file name, so IDs from different
			// reader instances stay distinct.
			this.m_ReaderGuid = Guid.NewGuid();
			this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2003.GetHashCode();
			this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
			this.m_appVariables.m_strDestFolderPath = p_strDestFolderPath;
			// The destination and source paths are kept both on this object and in m_appVariables.
			// Scan copies m_strEdbPath into m_appVariables again before it reads.
			this.m_strDestFolderPath = p_strDestFolderPath;
			this.m_strEdbPath = p_strEdbPath;
			this.m_strSrcFilePath = p_strEdbPath;
			this.m_appVariables.m_strEdbPath = p_strEdbPath;
			this.m_appVariables.strStmPath = p_stmPath;
			this.m_appVariables.m_intPageSize = p_edbPageSize;
			// The page body size is the page size minus the header size of 40. For example, a page
			// size of 4096 leaves 4056 and a page size of 8192 leaves 8152.
			this.m_appVariables.m_intHeaderSize = 40;
			this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
			log4net.Config.XmlConfigurator.Configure();
			bool flag3 = ConfigurationManager.AppSettings["DBPath"] != null;
			if (flag3)
			{
				this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
			}
			this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
			this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
			this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
		}

		/// <summary>
		/// Builds a reader from a CreateParam. When the parameter carries a file-system object, its
		/// size and offset lists are copied in first. The first extra file path, if there is one,
		/// becomes the stream path. The source and destination come from the parameter's path
		/// fields.
		/// </summary>
		public Edb2003(CreateParam p_objCreateParams, int p_edbPageSize, string p_strkey)
		{
			this.m_appVariables = new ApplicationVariables();
			this.m_PreviewAll = false;
			this.m_totalFoldersInEDB = 0;
			this.m_currentFolderCountInEDB = 0;
			this.m_masterMessageOffsetHash = null;
			this.m_masterAttachmentOffsetHash = null;
			this.m_duplicateMail = new Dictionary<string, object>();
			this.m_embededAttachmentOffset = null;
			this.m_AttachFilter = null;
			this.m_strEdbPath = "";
			this.g_bVerifyUnicode = true;
			bool flag = string.IsNullOrEmpty(p_strkey);
			if (flag)
			{
				throw new ArgumentNullException(p_strkey);
			}
			bool flag2 = !"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey);
			if (flag2)
			{
				throw new Exception();
			}
			// AssignFileSysParams runs only when a file object is present. Without one, the size
			// and offset fields keep their ApplicationVariables defaults.
			bool flag3 = p_objCreateParams.m_objFileObject != null;
			if (flag3)
			{
				this.AssignFileSysParams(p_objCreateParams);
			}
			this.m_ReaderGuid = Guid.NewGuid();
			this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2003.GetHashCode();
			this.m_appVariables.m_ReaderGuid = this.m_ReaderGuid;
			this.m_appVariables.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
			this.m_strDestFolderPath = p_objCreateParams.m_strDestinationPath;
			this.m_strEdbPath = p_objCreateParams.m_strSourcePath;
			this.m_strSrcFilePath = p_objCreateParams.m_strSourcePath;
			// In this constructor the offset tables are created before DBPath is read from
			// configuration, which is the reverse of the order used by the other constructors.
			this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
			this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
			this.m_appVariables.m_strEdbPath = p_objCreateParams.m_strSourcePath;
			// Only the first entry of m_ExtraFilesPath is used. It is cast with as, so an entry
			// that is not a string leaves strStmPath null without an exception.
			bool flag4 = p_objCreateParams.m_ExtraFilesPath != null && p_objCreateParams.m_ExtraFilesPath.Count > 0;
			if (flag4)
			{
				this.m_appVariables.strStmPath = (p_objCreateParams.m_ExtraFilesPath[0] as string);
			}
			this.m_appVariables.m_intPageSize = p_edbPageSize;
			this.m_appVariables.m_intHeaderSize = 40;
			this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
			log4net.Config.XmlConfigurator.Configure();
			bool flag5 = ConfigurationManager.AppSettings["DBPath"] != null;
			if (flag5)
			{
				this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
			}
			this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
		}

		/// <summary>
		/// Copies the actual size and the offset and size lists from the EDBFile in the create
		/// parameters into m_appVariables. If the cast or any read fails, the error is logged, and
		/// fields already copied stay set while the rest are left as they were.
		/// </summary>
		private void AssignFileSysParams(CreateParam p_objCreateParam)
		{
			EDBFile edbfile = null;
			try
			{
				edbfile = (EDBFile)p_objCreateParam.m_objFileObject;
				this.m_appVariables.m_lngFileSize = edbfile.ActualSize;
				this.m_appVariables.m_lngOffsets = edbfile.Offsets;
				this.m_appVariables.m_lngSizes = edbfile.Sizes;
				// Stream offsets and sizes are copied only when the file object has them, so a
				// file with no stream part keeps the existing values.
				bool flag = edbfile.STMOffsets != null;
				if (flag)
				{
					this.m_appVariables.m_lngSTMOffsets = edbfile.STMOffsets;
				}
				bool flag2 = edbfile.STMSizes != null;
				if (flag2)
				{
					this.m_appVariables.m_lngSTMSizes = edbfile.STMSizes;
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
		}

		/// <summary>
		/// Rebuilds a reader from a file written by Serialize. The page layout is set first, then
		/// DeSerialize replaces m_appVariables, and only after that are the destination, source and
		/// DBPath applied on top of the restored state.
		/// </summary>
		public Edb2003(DeSerialiseParams p_objDeSerialiseParams, int p_edbPageSize, string p_strkey)
		{
			this.m_appVariables = new ApplicationVariables();
			this.m_PreviewAll = false;
			this.m_totalFoldersInEDB = 0;
			this.m_currentFolderCountInEDB = 0;
			this.m_masterMessageOffsetHash = null;
			this.m_masterAttachmentOffsetHash = null;
			this.m_duplicateMail = new Dictionary<string, object>();
			this.m_embededAttachmentOffset = null;
			this.m_AttachFilter = null;
			this.m_strEdbPath = "";
			this.g_bVerifyUnicode = true;
			bool flag = string.IsNullOrEmpty(p_strkey);
			if (flag)
			{
				throw new ArgumentNullException(p_strkey);
			}
			bool flag2 = !"{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey);
			if (flag2)
			{
				throw new Exception();
			}
			this.m_appVariables.m_formatVersion = FormatVersion.EXCHANGE2003.GetHashCode();
			this.m_appVariables.m_intPageSize = p_edbPageSize;
			this.m_appVariables.m_intHeaderSize = 40;
			this.m_appVariables.m_intPgBodySize = this.m_appVariables.m_intPageSize - this.m_appVariables.m_intHeaderSize;
			log4net.Config.XmlConfigurator.Configure();
			// When deserialization succeeds, the whole ApplicationVariables object is replaced,
			// including the format version and page sizes set above. When it fails, the previous
			// object stays in place. The boolean result is not checked here.
			this.DeSerialize(p_objDeSerialiseParams.m_strDeserialiseFilePath);
			// If no destination is given, or the given folder does not exist, a fixed sub-folder
			// of the roaming application-data directory is used instead. That folder is not
			// created here.
			bool flag3 = !string.IsNullOrEmpty(p_objDeSerialiseParams.m_strDestinationPath) && Directory.Exists(p_objDeSerialiseParams.m_strDestinationPath);
			if (flag3)
			{
				this.m_appVariables.m_strDestFolderPath = p_objDeSerialiseParams.m_strDestinationPath;
			}
			else
			{
				this.m_appVariables.m_strDestFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL";
			}
			this.m_strDestFolderPath = this.m_appVariables.m_strDestFolderPath;
			// A non-empty source path overrides the database path stored in the saved state.
			// Otherwise the stored path is kept and copied into m_strSrcFilePath.
			bool flag4 = !string.IsNullOrEmpty(p_objDeSerialiseParams.m_strSourcePath);
			if (flag4)
			{
				this.m_appVariables.m_strEdbPath = p_objDeSerialiseParams.m_strSourcePath;
			}
			this.m_strSrcFilePath = this.m_appVariables.m_strEdbPath;
			bool flag5 = ConfigurationManager.AppSettings["DBPath"] != null;
			if (flag5)
			{
				this.m_appVariables.DBPath = ConfigurationManager.AppSettings["DBPath"].ToString();
			}
			// The helper and both offset tables are created after DBPath is final. They are built
			// from whichever ApplicationVariables instance is current at this point.
			this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
			this.m_masterMessageOffsetHash = new DBHash(this.m_appVariables, "EDBMESSAGEOFFSET");
			this.m_masterAttachmentOffsetHash = new DBHash(this.m_appVariables, "ATTACHMENTOFFSET");
		}

		/// <summary>
		/// Writes the scan state as five BinaryFormatter records in a fixed order: the sub-type
		/// string, the reader GUID, the message offset table, the attachment offset table, and then
		/// ApplicationVariables. DeSerialize reads them back in exactly this order, so any change
		/// here must be matched there. Returns false for an empty path or on any error.
		/// </summary>
		public bool Serialize(string f_filePath)
		{
			Stream stream = null;
			bool result;
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				// An empty path returns false without creating or touching any file.
				bool flag = string.IsNullOrEmpty(f_filePath);
				if (flag)
				{
					result = false;
				}
				else
				{
					// FileMode.Create overwrites any existing file at this path.
					stream = File.Open(f_filePath, FileMode.Create);
					binaryFormatter.Serialize(stream, "2003");
					binaryFormatter.Serialize(stream, this.m_ReaderGuid);
					binaryFormatter.Serialize(stream, this.m_masterMessageOffsetHash);
					binaryFormatter.Serialize(stream, this.m_masterAttachmentOffsetHash);
					// The stream, helper and database-manager references are cleared before
					// ApplicationVariables is written, so these live objects are not part of the
					// saved graph. They are created again right after the write.
					this.m_appVariables.m_objStream = null;
					this.m_appVariables.m_objE01Stream = null;
					this.m_appVariables.m_objVMDKStream = null;
					this.m_appVariables.m_objHelper = null;
					this.m_appVariables.dbManager = null;
					// A failure while writing ApplicationVariables is only logged. The method
					// still rebuilds the cleared objects and returns true, leaving a file that
					// holds just the first four records.
					try
					{
						ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
						binaryFormatter.Serialize(stream, this.m_appVariables);
					}
					catch (Exception ex)
					{
						ObjectHolder.m_objLogFile.Error(ex.Message);
						ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
					}
					// Rebuilds the cleared objects: a new stream wrapper, helper, DbObjects and
					// SQLite DatabaseManager at DBPath. The E01 and VMDK stream references stay
					// null after saving.
					this.m_appVariables.m_objStream = new StreamObject();
					this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
					this.m_appVariables.m_objDB = new DbObjects();
					this.m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
					result = true;
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
				result = false;
			}
			finally
			{
				// The file stream is closed on every path, including after an exception.
				bool flag2 = stream != null;
				if (flag2)
				{
					stream.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Reads back the five records that Serialize wrote, using a SavedStateBinder to resolve
		/// the saved types. It returns true only for saved advance-scan state whose DBPath file
		/// still exists. Normal-scan state is restored just the same, but the method returns false
		/// for it, as it does for a missing or empty path.
		/// </summary>
		public bool DeSerialize(string f_filePath)
		{
			Stream stream = null;
			bool result = false;
			// Holds the current ApplicationVariables so a failure partway through the read can
			// restore it.
			ApplicationVariables objPrevAppVariables = this.m_appVariables;
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				binaryFormatter.Binder = new SavedStateBinder();
				bool flag = string.IsNullOrEmpty(f_filePath);
				if (flag)
				{
					result = false;
				}
				else
				{
					bool flag2 = !File.Exists(f_filePath);
					if (flag2)
					{
						result = false;
					}
					else
					{
						// The fields are nulled before reading. After an exception, the catch
						// block restores m_appVariables, but the offset tables stay null or
						// half-read.
						this.m_appVariables = null;
						this.m_masterMessageOffsetHash = null;
						this.m_masterAttachmentOffsetHash = null;
						stream = File.Open(f_filePath, FileMode.Open);
						// The sub-type string is read only to move past it in the stream; its
						// value is not checked.
						string readerSubType = (string)binaryFormatter.Deserialize(stream);
						this.m_ReaderGuid = (Guid)binaryFormatter.Deserialize(stream);
						this.m_masterMessageOffsetHash = (DBHash)binaryFormatter.Deserialize(stream);
						this.m_masterAttachmentOffsetHash = (DBHash)binaryFormatter.Deserialize(stream);
						this.m_appVariables = (ApplicationVariables)binaryFormatter.Deserialize(stream);
						// The restored offset tables are linked to the restored
						// ApplicationVariables instance.
						this.m_masterMessageOffsetHash.m_appVariables = this.m_appVariables;
						this.m_masterAttachmentOffsetHash.m_appVariables = this.m_appVariables;
						ObjectHolder.m_objLogFile.Error("Number of mailboxes : " + this.m_appVariables.hshMailbox.Count.ToString());
						// Stream and helper objects were not saved and are created new.
						// raiseStopEvent(false) clears a stop flag that may have been saved as
						// true.
						this.m_appVariables.m_objStream = new StreamObject();
						this.raiseStopEvent(false);
						this.m_appVariables.m_objHelper = new EdbHelper(this.m_appVariables);
						// Only advance-scan state reopens the SQLite store, and only if the file
						// at DBPath still exists; otherwise the result stays false.
						bool flag3 = this.m_appVariables.m_bIsAdvanceScan;
						if (flag3)
						{
							bool flag4 = !File.Exists(this.m_appVariables.DBPath);
							if (flag4)
							{
								result = false;
							}
							else
							{
								this.m_appVariables.dbManager = new DatabaseManager(this.m_appVariables.DBPath, PrinoVex.Archiving.Engine.DataAccessLayer.StoreType.SQLite);
								result = true;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				if (this.m_appVariables == null)
				{
					this.m_appVariables = objPrevAppVariables;
				}
				result = false;
			}
			finally
			{
				bool flag5 = stream != null;
				if (flag5)
				{
					stream.Close();
				}
			}
			return result;
		}

		/// <summary>
		/// Raises eGetMailbox once for each mailbox in the scanned store and returns the number
		/// raised. With no handler attached, nothing is raised and 0 is returned. Names containing
		/// "/o" or "/ou" are skipped and not counted. Requires a completed Scan or DeSerialize.
		/// </summary>
		public uint GetAllMailBoxes()
		{
			uint num = 0U;
			try
			{
				// A public-folder store is reported as one mailbox, built from the public folder
				// object stored under key 0 and marked as a public store.
				bool isPublicFolderScan = this.m_appVariables.isPublicFolderScan;
				if (isPublicFolderScan)
				{
					EDBPublicFolder edbpublicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
					bool flag = edbpublicFolder != null;
					if (flag)
					{
						bool flag2 = this.eGetMailbox != null;
						if (flag2)
						{
							Mailbox mailbox = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), edbpublicFolder.strPublicFolderId), edbpublicFolder.Name);
							mailbox.m_isPublicStore = true;
							bool flag3 = !mailbox.m_strMailboxName.Contains("/o") && !mailbox.m_strMailboxName.Contains("/ou");
							if (flag3)
							{
								this.eGetMailbox(mailbox);
								num += 1U;
							}
						}
					}
				}
				else
				{
					// For a private store, each hshMailbox entry becomes a Mailbox whose ID joins
					// the reader GUID and the mailbox id.
					foreach (object obj in this.m_appVariables.hshMailbox.Keys)
					{
						string key = (string)obj;
						EdbMailbox edbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[key];
						bool flag4 = this.eGetMailbox != null;
						if (flag4)
						{
							Mailbox mailbox2 = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), edbMailbox.strMailBoxId), edbMailbox.strMailBoxName);
							bool flag5 = !mailbox2.m_strMailboxName.Contains("/o") && !mailbox2.m_strMailboxName.Contains("/ou");
							if (flag5)
							{
								this.eGetMailbox(mailbox2);
								num += 1U;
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
			// After an error, the count reached so far is logged and returned.
			return num;
		}

		/// <summary>
		/// Raises the folder events again for one mailbox by calling readMailboxFolders with the
		/// deserialize flag set, which skips the mailbox event and, for a private store, limits the
		/// walk to this mailbox key. The value returned is always 0.
		/// </summary>
		public uint GetAllFolders(MailboxID p_objMailBoxId)
		{
			uint result = 0U;
			try
			{
				this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, true, p_objMailBoxId.m_strMailboxID);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Fetches one attachment by ID. For an ordinary ID, the entry in the attachment offset
		/// table decides which table EdbAttachment.GetAttachment reads. For an ID containing
		/// STMATTACH, the whole parent mail is read and the matching attachment is taken from it.
		/// Returns null when nothing is found, when stopped, or on error.
		/// </summary>
		public Attachment GetAttachment(AttachmentID p_attachmentID)
		{
			Attachment attachment = null;
			try
			{
				bool flag = p_attachmentID != null && !p_attachmentID.m_strAttachmentID.Contains("STMATTACH");
				if (flag)
				{
					object obj = this.m_masterAttachmentOffsetHash[p_attachmentID.m_strAttachmentID];
					bool flag2 = obj != null;
					if (flag2)
					{
						// The stored object's type name, upper-cased, picks the read. An
						// AttachmentOffset is read by its own attachment id and table. An
						// EdbMessageOffset is read with the requested id and the message's table.
						switch (obj.GetType().Name.ToUpper())
						{
							case "ATTACHMENTOFFSET":
							{
								AttachmentOffset attachmentOffset = obj as AttachmentOffset;
								if (attachmentOffset != null)
								{
									// A raised stop flag returns null before any data is read.
									bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
									if (isStopEventRaised)
									{
										return attachment;
									}
									// If the reader returns false, any partly filled attachment is
									// thrown away.
									bool flag3 = !EdbAttachment.GetAttachment(attachmentOffset.m_attachmentId, false, attachmentOffset.m_TableName, out attachment, this.m_appVariables);
									if (flag3)
									{
										attachment = null;
									}
								}
								break;
							}
							case "EDBMESSAGEOFFSET":
							{
								EdbMessageOffset edbMessageOffset = obj as EdbMessageOffset;
								if (edbMessageOffset != null)
								{
									// A message recorded against the "Msg" table is read from the
									// fixed table name "1-23" instead, the same table that is
									// tried when no offset is stored.
									if (edbMessageOffset.m_TableName == "Msg")
									{
										EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out attachment, this.m_appVariables);
									}
									else
									{
										EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, edbMessageOffset.m_TableName, out attachment, this.m_appVariables);
									}
								}
								break;
							}
						}
					}
					else
					{
						// With no stored offset for this id, the attachment is tried in the fixed
						// "1-23" table.
						EdbAttachment.GetAttachment(p_attachmentID.m_strAttachmentID, false, "1-23", out attachment, this.m_appVariables);
					}
					// A found attachment is given the caller's ID object, so its ID matches the
					// one asked for.
					bool flag4 = attachment != null;
					if (flag4)
					{
						attachment.Attachment_ID = p_attachmentID;
						// An embedded message comes back wrapped in an EmailItemWorker. The
						// wrapper is replaced by its inner mail, and that mail's own embedded
						// attachments are unwrapped by checkEmbededAttachment.
						if (attachment.IsEmbeded)
						{
							attachment.EmbeddedMessage = ((EmailItemWorker)attachment.EmbeddedMessage).m_oMail;
							GenericMessageItem genericMessageItem = attachment.EmbeddedMessage as GenericMessageItem;
							this.checkEmbededAttachment(ref genericMessageItem);
						}
					}
				}
				else
				{
					// For STMATTACH ids, the owning mail is read with GetMail, which applies no
					// GetParams, and the first attachment whose id string matches is returned. If
					// no attachment matches, or the mail cannot be read, the result stays null.
					MailID mailID = p_attachmentID.m_objItemID as MailID;
					Mail mail = this.GetMail(mailID);
					bool flag5 = mail != null;
					if (flag5)
					{
						foreach (Attachment attachment2 in mail.Attachments)
						{
							bool flag6 = attachment2.Attachment_ID != null && attachment2.Attachment_ID.m_strAttachmentID == p_attachmentID.m_strAttachmentID;
							if (flag6)
							{
								attachment = attachment2;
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
			return attachment;
		}

		/// <summary>
		/// Fetches each ID with GetAttachment, passes the result to eGetAttachment, and returns how
		/// many were passed on. Nothing happens without a handler, and the loop stops once the stop
		/// flag is seen. Null IDs are skipped, but a null attachment result is still passed to the
		/// handler and counted.
		/// </summary>
		public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
		{
			uint result;
			try
			{
				uint num = 0U;
				try
				{
					bool flag = this.eGetAttachment != null;
					if (flag)
					{
						bool flag2 = p_objAttachmentIds != null && p_objAttachmentIds.Length != 0;
						if (flag2)
						{
							foreach (AttachmentID attachmentID in p_objAttachmentIds)
							{
								bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
								if (isStopEventRaised)
								{
									break;
								}
								bool flag3 = attachmentID != null;
								if (flag3)
								{
									// Each ID has its own try block, so a failing attachment or
									// handler is logged and the loop moves on to the next ID.
									try
									{
										Attachment attachment = null;
										attachment = this.GetAttachment(attachmentID);
										this.eGetAttachment(attachment);
										attachment = null;
										num += 1U;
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
				}
				catch (Exception ex2)
				{
					ObjectHolder.m_objLogFile.Error(ex2.Message);
					ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
					// An error outside the per-ID handling discards the partial count, and 0 is
					// returned.
					return 0U;
				}
				result = num;
			}
			finally
			{
			}
			return result;
		}

		/// <summary>
		/// Loads one journal item by ID. It finds the folder, loads the folder's item view table if
		/// needed, selects the row whose Id matches, and builds the item with GetJournal. Embedded
		/// attachments are then unwrapped and attachment events raised with the journal class type,
		/// before the item's ID, folder path and folder type are set. Returns null when stopped,
		/// when the row is missing, or on any error.
		/// </summary>
		private JournalItem readJournal(JournalID p_objJournalId, GetParams p_oGetParams)
		{
			JournalItem journalItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			EdbMessageOffset edbMessageOffset = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList arrayList = null;
			try
			{
				// GetParams is optional here, and only its attachment filter is used.
				bool flag = p_oGetParams != null;
				if (flag)
				{
					attachFilterOptions = p_oGetParams.AttachFilter;
				}
				bool flag2 = p_objJournalId != null;
				if (flag2)
				{
					textMessage = p_objJournalId.strJournalID;
					folder_id = p_objJournalId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						journalItem = null;
					}
					else
					{
						// The item, folder and mailbox ids must all be non-empty; otherwise
						// nothing is looked up and null is returned.
						bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								// The view table is loaded only on demand. processFolderItems sets
								// it to null before enumerating, and readFolderMessages drops it
								// for large files, so a later single-item read loads it again.
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									// Single quotes are doubled so an id containing one still
									// makes a valid DataTable.Select filter. For example, the id
									// a'b becomes the filter Id = 'a''b'.
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										// If several rows share the id, only the first matching
										// row is used.
										edbFolder.GetJournal(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								journalItem = null;
							}
							else
							{
								this.checkEmbededAttachment(ref genericMessageItem);
								bool flag9 = edbFolder != null && arrayList != null;
								if (flag9)
								{
									// Attachment events are raised only when the folder read also
									// returned an attachment offset list.
									this.raiseAttachmentEventObj(genericMessageItem, p_objJournalId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_JOURNAL, attachFilterOptions);
								}
								journalItem = (genericMessageItem as JournalItem);
								journalItem.Journal_ID = p_objJournalId;
								if (edbFolder != null)
								{
									journalItem.FolderPath = edbFolder.FolderPath;
								}
								// Writes the folder type into the item's FolderID based on the
								// folder's container class, using SetFolderTypeInFolderID.
								Edb2003.SetFolderTypeInFolderID(ref journalItem.Journal_ID.m_objFolderID, edbFolder.strContainerClass);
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
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return journalItem;
		}

		/// <summary>
		/// Loads one sticky note by ID with the same folder, view-table and row lookup as
		/// readJournal, building it with GetNote and raising attachment events with the note class
		/// type. Returns null when stopped, when the ids are incomplete, or on error.
		/// </summary>
		private NoteItem readNote(NoteID p_objNoteId, GetParams p_oGetParams)
		{
			NoteItem noteItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			EdbMessageOffset edbMessageOffset = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList arrayList = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			try
			{
				bool flag = p_oGetParams != null;
				if (flag)
				{
					attachFilterOptions = p_oGetParams.AttachFilter;
				}
				bool flag2 = p_objNoteId != null;
				if (flag2)
				{
					textMessage = p_objNoteId.strNoteID;
					folder_id = p_objNoteId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						noteItem = null;
					}
					else
					{
						bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetNote(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							this.checkEmbededAttachment(ref genericMessageItem);
							bool flag8 = edbFolder != null && arrayList != null;
							if (flag8)
							{
								this.raiseAttachmentEventObj(genericMessageItem, p_objNoteId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_NOTE, attachFilterOptions);
							}
							noteItem = (genericMessageItem as NoteItem);
							noteItem.Note_ID = p_objNoteId;
							bool flag9 = edbFolder != null;
							if (flag9)
							{
								noteItem.FolderPath = edbFolder.FolderPath;
							}
							Edb2003.SetFolderTypeInFolderID(ref noteItem.Note_ID.m_objFolderID, edbFolder.strContainerClass);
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
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return noteItem;
		}

		/// <summary>
		/// Loads one task like readJournal, but the stop flag is checked only after the three ids
		/// are known to be non-empty. An optional email object filter in GetParams can also reject
		/// the task before any attachment event is raised.
		/// </summary>
		private TaskItem readTask(TaskID p_objTaskId, GetParams p_oGetParams)
		{
			TaskItem taskItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			EdbMessageOffset edbMessageOffset = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			GenericMessageItem genericMessageItem = null;
			ArrayList arrayList = null;
			try
			{
				bool flag = p_objTaskId != null;
				if (flag)
				{
					bool flag2 = p_oGetParams != null;
					if (flag2)
					{
						attachFilterOptions = p_oGetParams.AttachFilter;
					}
					textMessage = p_objTaskId.strTaskID;
					folder_id = p_objTaskId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
					if (flag3)
					{
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							taskItem = null;
						}
						else
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							SysReader2CommanMethods sysReader2CommanMethods = null;
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetTask(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								taskItem = null;
							}
							else
							{
								try
								{
									// When the GetParams carries an email filter, applyFilter
									// receives the flag by ref. If the flag is still false
									// afterwards, the task is rejected and null is returned; the
									// finally block below still clears the helper reference.
									bool flag9 = p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter;
									if (flag9)
									{
										bool flag10 = false;
										sysReader2CommanMethods = new SysReader2CommanMethods();
										sysReader2CommanMethods.applyFilter(ref flag10, p_oGetParams, genericMessageItem, MailItemType.Task);
										bool flag11 = !flag10;
										if (flag11)
										{
											taskItem = null;
											return taskItem;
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
									sysReader2CommanMethods = null;
								}
								this.checkEmbededAttachment(ref genericMessageItem);
								bool flag12 = edbFolder != null && arrayList != null;
								if (flag12)
								{
									this.raiseAttachmentEventObj(genericMessageItem, p_objTaskId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_TASK, attachFilterOptions);
								}
								taskItem = (genericMessageItem as TaskItem);
								taskItem.Task_ID = p_objTaskId;
								bool flag13 = edbFolder != null;
								if (flag13)
								{
									taskItem.FolderPath = edbFolder.FolderPath;
								}
								Edb2003.SetFolderTypeInFolderID(ref taskItem.Task_ID.m_objFolderID, edbFolder.strContainerClass);
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
			}
			finally
			{
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return taskItem;
		}

		/// <summary>
		/// Loads one appointment like readTask, including the optional filter, and then adds
		/// recurrence and time-zone data. In Preview mode it also writes an .ics file for the
		/// appointment into the destination folder.
		/// </summary>
		private AppointmentItem readCalendar(AppointmentID p_objCalendarId, GetParams p_oGetParams)
		{
			AppointmentItem appointmentItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMessageOffset = null;
			ArrayList arrayList = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			try
			{
				bool flag = p_oGetParams != null;
				if (flag)
				{
					attachFilterOptions = p_oGetParams.AttachFilter;
				}
				bool flag2 = p_objCalendarId != null;
				if (flag2)
				{
					textMessage = p_objCalendarId.strCalendarID;
					folder_id = p_objCalendarId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						appointmentItem = null;
					}
					else
					{
						bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							SysReader2CommanMethods sysReader2CommanMethods = null;
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetCalendar(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								appointmentItem = null;
							}
							else
							{
								try
								{
									bool flag9 = p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter;
									if (flag9)
									{
										bool flag10 = false;
										sysReader2CommanMethods = new SysReader2CommanMethods();
										sysReader2CommanMethods.applyFilter(ref flag10, p_oGetParams, genericMessageItem, MailItemType.Calendar);
										bool flag11 = !flag10;
										if (flag11)
										{
											appointmentItem = null;
											return appointmentItem;
										}
									}
								}
								catch (Exception ex)
								{
									ObjectHolder.m_objLogFile.Error(ex.Message + "[GetMail:ApplyFilter]");
									ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
								}
								// A helper instance exists only if the filter ran above, so one is
								// created here for the recurrence and time-zone calls.
								bool flag12 = sysReader2CommanMethods == null;
								if (flag12)
								{
									sysReader2CommanMethods = new SysReader2CommanMethods();
								}
								this.checkEmbededAttachment(ref genericMessageItem);
								appointmentItem = (genericMessageItem as AppointmentItem);
								bool flag13 = appointmentItem != null;
								if (flag13)
								{
									// A non-null RecurrenceState marks the item as recurring
									// before setRecuurence is called on it. Items without one are
									// left non-recurring.
									if (appointmentItem.RecurrenceState != null)
									{
										appointmentItem.IsRecurring = true;
										sysReader2CommanMethods.setRecuurence(appointmentItem);
									}
									// setTimeZone takes the appointment by ref, so the reference
									// held in appointmentItem may be replaced by the call.
									sysReader2CommanMethods.setTimeZone(ref appointmentItem);
								}
								if (edbFolder != null && arrayList != null)
								{
									this.raiseAttachmentEventObj(appointmentItem, p_objCalendarId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_APPOINTMENT, attachFilterOptions);
								}
								if (appointmentItem != null)
								{
									appointmentItem.Appointment_ID = p_objCalendarId;
								}
								if (edbFolder != null)
								{
									appointmentItem.FolderPath = edbFolder.FolderPath;
								}
								Edb2003.SetFolderTypeInFolderID(ref appointmentItem.Appointment_ID.m_objFolderID, edbFolder.strContainerClass);
								if (p_oGetParams != null && appointmentItem != null)
								{
									// Only Preview mode writes the .ics file; in other modes the
									// appointment is returned without one.
									if (p_oGetParams.EnumMode.Equals(Mode.Preview))
									{
										sysReader2CommanMethods = new SysReader2CommanMethods();
										sysReader2CommanMethods.CreateIcsFile(ref appointmentItem, this.m_strDestFolderPath);
										sysReader2CommanMethods = null;
									}
								}
								sysReader2CommanMethods = null;
							}
						}
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
			}
			finally
			{
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return appointmentItem;
		}

		/// <summary>
		/// Loads one contact like readJournal, using GetContact and the contact class type. The
		/// folder path is stored in the contact's FoldePath member, which is the member this type
		/// uses for it.
		/// </summary>
		private ContactItem readContact(ContactID p_objContactId, GetParams p_oGetParams)
		{
			ContactItem contactItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMessageOffset = null;
			ArrayList arrayList = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			try
			{
				bool flag = p_oGetParams != null;
				if (flag)
				{
					attachFilterOptions = p_oGetParams.AttachFilter;
				}
				bool flag2 = p_objContactId != null;
				if (flag2)
				{
					textMessage = p_objContactId.strContactID;
					folder_id = p_objContactId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						contactItem = null;
					}
					else
					{
						bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetContact(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								contactItem = null;
							}
							else
							{
								this.checkEmbededAttachment(ref genericMessageItem);
								bool flag9 = edbFolder != null && arrayList != null;
								if (flag9)
								{
									this.raiseAttachmentEventObj(genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_CONTACT, attachFilterOptions);
								}
								contactItem = (genericMessageItem as ContactItem);
								contactItem.Contact_ID = p_objContactId;
								bool flag10 = edbFolder != null;
								if (flag10)
								{
									contactItem.FoldePath = edbFolder.FolderPath;
								}
								Edb2003.SetFolderTypeInFolderID(ref contactItem.Contact_ID.m_objFolderID, edbFolder.strContainerClass);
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
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return contactItem;
		}

		/// <summary>
		/// Loads one distribution list through the same GetContact call used for contacts. The
		/// object built from the row is then cast with as to DistListItem, and attachment events
		/// use the distribution-list class type.
		/// </summary>
		private DistListItem readDistList(DistributionListID p_objContactId, GetParams p_oGetParams)
		{
			DistListItem distListItem = null;
			string textMessage = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMessageOffset = null;
			ArrayList arrayList = null;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			try
			{
				bool flag = p_oGetParams != null;
				if (flag)
				{
					attachFilterOptions = p_oGetParams.AttachFilter;
				}
				bool flag2 = p_objContactId != null;
				if (flag2)
				{
					textMessage = p_objContactId.strDistributionListID;
					folder_id = p_objContactId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						distListItem = null;
					}
					else
					{
						bool flag3 = !string.IsNullOrEmpty(textMessage) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + textMessage.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetContact(array[0], out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								distListItem = null;
							}
							else
							{
								this.checkEmbededAttachment(ref genericMessageItem);
								bool flag9 = edbFolder != null && arrayList != null;
								if (flag9)
								{
									this.raiseAttachmentEventObj(genericMessageItem, p_objContactId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, textMessage, arrayList, IPMClassType.IPF_DIST_LIST, attachFilterOptions);
								}
								distListItem = (genericMessageItem as DistListItem);
								distListItem.DistList_ID = p_objContactId;
								bool flag10 = edbFolder != null;
								if (flag10)
								{
									distListItem.FolderPath = edbFolder.FolderPath;
								}
								Edb2003.SetFolderTypeInFolderID(ref distListItem.DistList_ID.m_objFolderID, edbFolder.strContainerClass);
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
				textMessage = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return distListItem;
		}

		/// <summary>
		/// Loads one mail by ID. It finds the folder and row like the other read methods, reads the
		/// message with GetMessageAsObject, applies the optional email filter, sets the folder type
		/// from the container class, unwraps embedded attachments and raises attachment events. In
		/// Preview mode, or with no GetParams, it extracts the message to an .eml file. The
		/// returned mail carries the caller's ID, the .eml path, the folder path and an MD5 value.
		/// </summary>
		private Mail readMail(MailID p_objMailId, GetParams p_oGetParams)
		{
			Mail mail = null;
			string text = string.Empty;
			string mail_id = string.Empty;
			string folder_id = string.Empty;
			string mailbox_id = string.Empty;
			EdbFolder edbFolder = null;
			AttachFilterOptions attachFilterOptions = null;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbMessageOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool flag = p_objMailId != null;
				if (flag)
				{
					bool flag2 = p_oGetParams != null;
					if (flag2)
					{
						attachFilterOptions = p_oGetParams.AttachFilter;
					}
					mail_id = p_objMailId.m_strMailID;
					folder_id = p_objMailId.m_objFolderID.m_strFolderID;
					mailbox_id = p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						mail = null;
					}
					else
					{
						bool flag3 = !string.IsNullOrEmpty(mail_id) && !string.IsNullOrEmpty(folder_id) && !string.IsNullOrEmpty(mailbox_id);
						if (flag3)
						{
							edbFolder = this.findFolder(mailbox_id, folder_id);
							SysReader2CommanMethods sysReader2CommanMethods = null;
							MailManipulator mailManipulator = null;
							bool flag4 = edbFolder != null;
							if (flag4)
							{
								bool flag5 = edbFolder.m_dtabItems == null;
								if (flag5)
								{
									edbFolder.getViewTable();
								}
								bool flag6 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
								if (flag6)
								{
									DataRow[] array = edbFolder.m_dtabItems.Select("Id = '" + mail_id.Replace("'", "''") + "'");
									bool flag7 = array != null && array.Length != 0;
									if (flag7)
									{
										edbFolder.GetMessageAsObject(array[0], true, out genericMessageItem, out edbMessageOffset, out arrayList);
									}
								}
							}
							bool flag8 = genericMessageItem == null;
							if (flag8)
							{
								mail = null;
							}
							else
							{
								try
								{
									bool flag9 = p_oGetParams != null && p_oGetParams.ObjectFilter != null && p_oGetParams.ObjectFilter.bIsEmailFilter;
									if (flag9)
									{
										bool flag10 = false;
										sysReader2CommanMethods = new SysReader2CommanMethods();
										sysReader2CommanMethods.applyFilter(ref flag10, p_oGetParams, genericMessageItem, MailItemType.Mail);
										if (!flag10)
										{
											mail = null;
											return mail;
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
									sysReader2CommanMethods = null;
								}
								// The .eml path is the destination folder, a backslash, the reader
								// GUID, an underscore, the mail id and ".eml". For example,
								// destination D and mail id 12 give D\<guid>_12.eml.
								text = string.Concat(new string[]
								{
									this.m_strDestFolderPath,
									"\\",
									this.m_ReaderGuid.ToString(),
									"_",
									mail_id,
									".eml"
								});
								// The stop flag is checked again after filtering, so a stop raised
								// during the read returns null before any attachment event.
								if (this.m_appVariables.isStopEventRaised)
								{
									mail = null;
								}
								else
								{
									// The folder type chosen from the container class is written
									// into the caller's MailID object itself, so the caller's ID
									// changes too. Unlisted classes, including IPF.Note, get
									// Default.
									switch (edbFolder.strContainerClass)
									{
										case "IPF.Appointment":
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
											break;
										case "IPF.Contact":
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
											break;
										case "IPF.Journal":
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Journals;
											break;
										case "IPF.StickyNote":
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Notes;
											break;
										case "IPF.Task":
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
											break;
										default:
											p_objMailId.m_objFolderID.m_FolderType = (int)FolderType.Default;
											break;
									}
									this.checkEmbededAttachment(ref genericMessageItem);
									if (arrayList != null)
									{
										// Mail attachments go through raiseAttachmentEvent, which
										// also stores STMATTACH offsets under the message id plus
										// the attachment id.
										this.raiseAttachmentEvent(ref genericMessageItem, p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID, edbFolder.strFolderID, mail_id, arrayList, attachFilterOptions);
									}
									try
									{
										// flag13 ends up true when GetParams is null or the mode
										// is Preview, and only then is the .eml written.
										// ExtractEml takes the mail by ref, and a non-null result
										// replaces the item.
										bool flag13 = p_oGetParams == null;
										if (flag13)
										{
											flag13 = true;
										}
										if (p_oGetParams != null && p_oGetParams.EnumMode.Equals(Mode.Preview))
										{
											flag13 = true;
										}
										if (flag13)
										{
											Mail mail2 = genericMessageItem as Mail;
											MailManipulator mailManipulator2 = new MailManipulator();
											if (mail2 != null)
											{
												this.m_appVariables.m_objHelper.ExtractEml(p_oGetParams, ref mail2, text, this.m_strDestFolderPath);
												if (mail2 != null)
												{
													genericMessageItem = mail2;
												}
											}
										}
									}
									catch (Exception ex2)
									{
										ObjectHolder.m_objLogFile.Error(ex2.Message);
										ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
									}
									// The ID, the .eml path and the folder path are set after
									// extraction, and the MD5 value is computed last, from the
									// final mail object.
									mail = (genericMessageItem as Mail);
									mail.m_objMailID = p_objMailId;
									mail.m_strEMLFilePath = text;
									mail.m_strFolderPath = edbFolder.FolderPath;
									mailManipulator = new MailManipulator();
									if (mail != null)
									{
										mail.MD5 = mailManipulator.GetMD5Value(mail);
									}
									mailManipulator = null;
								}
							}
						}
					}
				}
			}
			catch (Exception ex3)
			{
				ObjectHolder.m_objLogFile.Error(ex3.Message);
				ObjectHolder.m_objLogFile.Error(ex3.StackTrace.ToString());
			}
			finally
			{
				text = null;
				mail_id = null;
				edbMessageOffset = null;
				edbFolder = null;
				attachFilterOptions = null;
			}
			return mail;
		}

		/// <summary>
		/// Reads a mail with no GetParams, so no object or attachment filter applies and the .eml
		/// file is always extracted.
		/// </summary>
		public Mail GetMail(MailID p_objMailId)
		{
			Mail result = null;
			result = this.readMail(p_objMailId, null);
			return result;
		}

		/// <summary>
		/// Reads each mail, passes it to eGetMail, and counts those passed on. Null ids are
		/// skipped. A failing id is logged and does not end the loop. A handler is checked per
		/// mail, so with none attached nothing is counted.
		/// </summary>
		public uint GetMailList(MailID[] p_objMailId)
		{
			uint result;
			try
			{
				uint num = 0U;
				try
				{
					bool flag = p_objMailId != null && p_objMailId.Length != 0;
					if (flag)
					{
						foreach (MailID p_objMailId2 in p_objMailId)
						{
							try
							{
								bool flag2 = p_objMailId2 != null;
								if (flag2)
								{
									// The stop check comes after the read, so the mail read at the
									// moment of stopping is dropped and not raised.
									Mail mail = this.GetMail(p_objMailId2);
									bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
									if (isStopEventRaised)
									{
										break;
									}
									bool flag3 = mail != null;
									if (flag3)
									{
										bool flag4 = this.eGetMail != null;
										if (flag4)
										{
											this.eGetMail(mail);
											num += 1U;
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
					}
				}
				catch (Exception ex2)
				{
					ObjectHolder.m_objLogFile.Error(ex2.Message);
					ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
					// An error outside the per-mail handling discards the partial count, and 0 is
					// returned.
					return 0U;
				}
				result = num;
			}
			finally
			{
			}
			return result;
		}

		/// <summary>
		/// Enumerates one folder. It clears the folder's cached view table so the items are read
		/// fresh, runs getFolder, and then, unless stopped, reports the folder ID and item count
		/// through eFolderItemsCompletion. Returns 0 on error.
		/// </summary>
		private uint processFolderItems(FolderID p_objFolderIds, GetParams p_oGetparams)
		{
			EdbFolder edbFolder = null;
			uint num = 0U;
			ClsFolderCompletion clsFolderCompletion = new ClsFolderCompletion();
			try
			{
				bool flag = p_objFolderIds != null;
				if (flag)
				{
					edbFolder = this.findFolder(p_objFolderIds.m_objMailboxId.m_strMailboxID, p_objFolderIds.m_strFolderID);
					bool flag2 = edbFolder != null;
					if (flag2)
					{
						// Clearing m_dtabItems makes getFolder take the readFolderMessages path
						// rather than the cached-row path through ProcessMsgItems.
						edbFolder.m_dtabItems = null;
						ThreadParams p_threadData = new ThreadParams(edbFolder);
						num = this.getFolder(p_threadData, p_oGetparams);
					}
				}
				// The completion record is also built for a folder id that is not found, and then
				// reports a count of 0.
				clsFolderCompletion.m_objFolderID = p_objFolderIds;
				clsFolderCompletion.m_uiFolderItemsCnt = num;
				bool flag3 = this.eFolderItemsCompletion != null && !this.m_appVariables.isStopEventRaised;
				if (flag3)
				{
					this.eFolderItemsCompletion(clsFolderCompletion);
				}
				// Finalization is suppressed on whichever stream object is in use: the file-stream
				// wrapper first, otherwise the VMDK stream, otherwise the E01 stream.
				bool flag4 = this.m_appVariables.m_objStream.m_objFileStream != null;
				if (flag4)
				{
					GC.SuppressFinalize(this.m_appVariables.m_objStream);
				}
				else
				{
					if (this.m_appVariables.m_objVMDKStream != null)
					{
						GC.SuppressFinalize(this.m_appVariables.m_objVMDKStream);
					}
					else
					{
						if (this.m_appVariables.m_objE01Stream != null)
						{
							GC.SuppressFinalize(this.m_appVariables.m_objE01Stream);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return 0U;
			}
			return num;
		}

		/// <summary>
		/// Enumerates a folder with no GetParams, so no filters apply; any exception gives 0.
		/// </summary>
		public uint GetFolderItems(FolderID p_objFolderIds)
		{
			uint result;
			try
			{
				uint num = 0U;
				try
				{
					num = this.processFolderItems(p_objFolderIds, null);
				}
				catch (Exception ex)
				{
					ObjectHolder.m_objLogFile.Error(ex.Message);
					ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
					return 0U;
				}
				result = num;
			}
			finally
			{
			}
			return result;
		}

		/// <summary>
		/// Finds a folder object by id. In a public-folder scan, only the first entry of
		/// hshEDBPublicFolder is searched. Otherwise the mailbox is looked up by id and the folder
		/// inside it. An unknown folder id gives null. An unknown mailbox id makes the member
		/// access throw, which is logged, and null is returned.
		/// </summary>
		private EdbFolder findFolder(string p_mailboxID, string p_folderID)
		{
			EdbFolder result = null;
			try
			{
				bool isPublicFolderScan = this.m_appVariables.isPublicFolderScan;
				if (isPublicFolderScan)
				{
					foreach (DictionaryEntry entry in this.m_appVariables.hshEDBPublicFolder)
					{
						EDBPublicFolder edbpublicFolder = (EDBPublicFolder)entry.Value;
						// The loop breaks after the first entry, so only one public folder store
						// is ever searched.
						result = (EdbFolder)edbpublicFolder.PublicFolders[p_folderID];
						break;
					}
				}
				else
				{
					EdbMailbox edbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[p_mailboxID];
					result = (EdbFolder)edbMailbox.MailBoxFolders[p_folderID];
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Sorts a folder's cached rows by their Type column into one ID list per item kind, then
		/// fetches each list. With GetParams, every kind is fetched through its Get...List method
		/// and the counts are added. Without GetParams, only mail IDs are fetched and the other
		/// kinds are dropped.
		/// </summary>
		private uint ProcessMsgItems(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			AppointmentID appointmentID = null;
			MailID mailID = null;
			ContactID contactID = null;
			TaskID taskID = null;
			NoteID noteID = null;
			JournalID journalID = null;
			DistributionListID distributionListID = null;
			List<MailID> list = null;
			List<AppointmentID> list2 = null;
			List<ContactID> list3 = null;
			List<TaskID> list4 = null;
			List<NoteID> list5 = null;
			List<JournalID> list6 = null;
			List<DistributionListID> list7 = null;
			object[] array = null;
			string key = null;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						if (this.m_appVariables.isStopEventRaised)
						{
							break;
						}
						array = null;
						array = dataRow.ItemArray;
						// The Type column must hold a string. A DBNull value fails the cast, ends
						// the loop, and goes to the catch block, which logs it and returns the
						// count so far.
						key = (string)dataRow["Type"];
						switch (key)
						{
							case "IPM.Appointment":
							case "IPM.Meeting":
							// Meeting requests and their NDR variant count as appointments,
							// IPM.Activity counts as a journal, and IPM.Note or any unknown type
							// becomes mail.
							case "REPORT.IPM.Schedule.Meeting.Request.NDR":
								if (list2 == null)
								{
									list2 = new List<AppointmentID>();
								}
								// Column 0 of each row holds the item id. The ID object joins the
								// reader GUID, mailbox id, folder id and that item id.
								appointmentID = new AppointmentID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list2.Add(appointmentID);
								break;
							case "IPM.DistList":
								if (list7 == null)
								{
									list7 = new List<DistributionListID>();
								}
								distributionListID = new DistributionListID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list7.Add(distributionListID);
								break;
							case "IPM.Contact":
								if (list3 == null)
								{
									list3 = new List<ContactID>();
								}
								contactID = new ContactID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list3.Add(contactID);
								break;
							case "IPM.Task":
								if (list4 == null)
								{
									list4 = new List<TaskID>();
								}
								taskID = new TaskID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list4.Add(taskID);
								break;
							case "IPM.Activity":
							case "IPM.Journal":
								if (list6 == null)
								{
									list6 = new List<JournalID>();
								}
								journalID = new JournalID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list6.Add(journalID);
								break;
							case "IPM.StickyNote":
								if (list5 == null)
								{
									list5 = new List<NoteID>();
								}
								noteID = new NoteID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list5.Add(noteID);
								break;
							case "IPM.Note":
							default:
								if (list == null)
								{
									list = new List<MailID>();
								}
								mailID = new MailID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array[0].ToString());
								list.Add(mailID);
								break;
						}
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						if (p_oGetParams != null)
						{
							// Mail is fetched first with =, and each later kind adds with +=. For
							// example, 5 mails, 2 appointments and 1 contact fetched give 8.
							if (list != null)
							{
								num = this.GetMailList(p_oGetParams, list.ToArray());
							}
							if (list2 != null)
							{
								num += this.GetCalendarList(p_oGetParams, list2.ToArray());
							}
							if (list3 != null)
							{
								num += this.GetContactList(p_oGetParams, list3.ToArray());
							}
							if (list7 != null)
							{
								num += this.GetDistributionItemsList(p_oGetParams, list7.ToArray());
							}
							if (list4 != null)
							{
								num += this.GetTaskList(p_oGetParams, list4.ToArray());
							}
							if (list6 != null)
							{
								num += this.GetJournalList(p_oGetParams, list6.ToArray());
							}
							if (list5 != null)
							{
								num += this.GetNoteList(p_oGetParams, list5.ToArray());
							}
						}
						else
						{
							// Without GetParams, only the mail list is fetched, through the
							// overload that takes IDs alone.
							if (list != null)
							{
								num = this.GetMailList(list.ToArray());
							}
						}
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
				list = null;
				array = null;
			}
			return num;
		}

		/// <summary>
		/// Builds a TaskID for each row and fetches them together with GetTaskList. The array is
		/// sized to the row count before the loop. If the loop stops early, the check after the
		/// loop returns 0 without fetching, so the array's unfilled slots are never used.
		/// </summary>
		private uint processMsgTask(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			TaskID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new TaskID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						// Column 0 of the row is the task id, and num2 counts the slots filled so
						// far.
						array[num2++] = new TaskID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						num = this.GetTaskList(p_oGetParams, array);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Same pattern as processMsgTask for journal rows, which are fetched together with
		/// GetJournalList.
		/// </summary>
		private uint processMsgJournal(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			JournalID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new JournalID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						array[num2++] = new JournalID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						num = this.GetJournalList(p_oGetParams, array);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Same pattern as processMsgTask for sticky-note rows, which are fetched together with
		/// GetNoteList.
		/// </summary>
		private uint processMsgStickyNote(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			NoteID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new NoteID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						array[num2++] = new NoteID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						num = this.GetNoteList(p_oGetParams, array);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Same pattern as processMsgTask for appointment rows, which are fetched together with
		/// GetCalendarList.
		/// </summary>
		private uint processMsgCalendar(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			AppointmentID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new AppointmentID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						array[num2++] = new AppointmentID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						num = this.GetCalendarList(p_oGetParams, array);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Same pattern as processMsgTask for contact rows, which are fetched together with
		/// GetContactList.
		/// </summary>
		private uint processMsgContact(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			ContactID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new ContactID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						array[num2++] = new ContactID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						num = this.GetContactList(p_oGetParams, array);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Same pattern as processMsgTask for mail rows, except that a null GetParams selects the
		/// GetMailList overload that takes only IDs.
		/// </summary>
		private uint processMsgMail(DataTable p_messagesFound, string p_sMailboxId, string p_sFolderId, GetParams p_oGetParams)
		{
			uint num = 0U;
			MailID[] array = null;
			object[] array2 = null;
			int num2 = 0;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (isStopEventRaised)
				{
					num = 0U;
				}
				else
				{
					array = new MailID[p_messagesFound.Rows.Count];
					foreach (object obj in p_messagesFound.Rows)
					{
						DataRow dataRow = (DataRow)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						array2 = null;
						array2 = dataRow.ItemArray;
						array[num2++] = new MailID(this.m_ReaderGuid.ToString(), p_sMailboxId, p_sFolderId, array2[0].ToString());
					}
					bool isStopEventRaised3 = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised3)
					{
						num = 0U;
					}
					else
					{
						bool flag = p_oGetParams != null;
						if (flag)
						{
							num = this.GetMailList(p_oGetParams, array);
						}
						else
						{
							num = this.GetMailList(array);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + " [ProcessMsgMail :] ");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				array = null;
				array2 = null;
			}
			return num;
		}

		/// <summary>
		/// Sets up the per-folder filters and reads the folder's items. The attachment filter and,
		/// when an object filter is given, the scan object come from GetParams. Rows already cached
		/// in m_dtabItems go to ProcessMsgItems; otherwise readFolderMessages reads the folder from
		/// the database, with .eml generation switched on in Preview mode.
		/// </summary>
		private uint getFolder(object p_threadData, GetParams p_oGetParams)
		{
			ThreadParams threadParams = (ThreadParams)p_threadData;
			EdbFolder edbFolder = threadParams.edbFolder;
			uint num = 0U;
			try
			{
				bool flag = edbFolder != null;
				if (flag)
				{
					SysReader2CommanMethods sysReader2CommanMethods = new SysReader2CommanMethods();
					scanObject scanObject = new scanObject();
					// The attachment filter is reset for every folder, so a call without GetParams
					// does not reuse an earlier caller's filter.
					this.m_AttachFilter = null;
					bool flag2 = p_oGetParams != null;
					if (flag2)
					{
						this.m_AttachFilter = p_oGetParams.AttachFilter;
					}
					// The scan object in m_appVariables is replaced only when an object filter is
					// given; otherwise the one set by Scan or an earlier call stays in effect.
					bool flag3 = p_oGetParams != null && p_oGetParams.ObjectFilter != null;
					if (flag3)
					{
						sysReader2CommanMethods.GetScanObject(p_oGetParams.ObjectFilter.ObjChkItemType, ref scanObject);
						this.m_appVariables.m_oScanObject = scanObject;
					}
					sysReader2CommanMethods = null;
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						num = 0U;
					}
					else
					{
						bool flag4 = edbFolder.m_dtabItems != null && edbFolder.m_dtabItems.Rows.Count > 0;
						if (flag4)
						{
							num = this.ProcessMsgItems(edbFolder.m_dtabItems, edbFolder.strMailboxId, edbFolder.strFolderID, p_oGetParams);
						}
						else
						{
							bool flag5 = p_oGetParams != null && p_oGetParams.EnumMode.Equals(Mode.Preview);
							if (flag5)
							{
								// m_generateEmlFile is set here but not cleared, so it stays on
								// for every later folder.
								this.m_appVariables.m_generateEmlFile = true;
							}
							ThreadParams data = new ThreadParams(edbFolder);
							bool flag6 = p_oGetParams != null;
							if (flag6)
							{
								// PreviewAll and the GetParams reach readFolderMessages inside the
								// ThreadParams object.
								data.PreviewAll = p_oGetParams.PreviewAll;
								data.objGetParams = p_oGetParams;
							}
							num = this.readFolderMessages(data);
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return num;
		}

		/// <summary>
		/// Re-reads one message from a stored offset. The offset's table name is mapped to a table
		/// index through m_hshTabNameMap, and that table reads the message with a fresh MsgParam.
		/// Does nothing once the stop flag is set.
		/// </summary>
		private void getMessageFromOffset(EdbMessageOffset p_edbMsgOffset, string p_messageId)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					// An unknown table name makes the unboxing cast of a null entry throw; the
					// error is logged and nothing is read.
					int index = (int)this.m_appVariables.m_hshTabNameMap[p_edbMsgOffset.m_TableName];
					EdbTable edbTable = (EdbTable)this.m_appVariables.m_hshEDBTable[index];
					MsgParam edbMsgParam = new MsgParam();
					edbTable.m_objParam = edbMsgParam;
					if (edbTable != null)
					{
						edbTable.getMessageFromOffset(p_edbMsgOffset);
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
		/// Returns the same sub-type string that Serialize writes as its first record.
		/// </summary>
		public string GetReaderSubType()
		{
			return "2003";
		}

		public Guid GetReaderGuid()
		{
			return this.m_ReaderGuid;
		}

		/// <summary>
		/// Scans the database file and fills m_appVariables. It needs a destination path and
		/// returns false without one. An advance scan hands the work to the helper's
		/// ProcessAdvanceScan and then walks the folders. A normal scan reads the system table,
		/// decides from the table names whether this is a public-folder store, reads the mailbox
		/// and folder tables, and raises mailbox and folder events without reading items. A normal
		/// scan reports progress at 40, 60 and 100.
		/// </summary>
		public bool Scan(ScanParams p_objScanParams)
		{
			// m_SkipSystemFolder is set before the destination check, so it changes even when Scan
			// returns false.
			this.m_appVariables.m_SkipSystemFolder = p_objScanParams.m_bSkipSystemFolders;
			SysReader2CommanMethods sysReader2CommanMethods = null;
			scanObject scanObject = null;
			bool result;
			try
			{
				ObjectHolder.m_objLogFile.Info("Scan->Start");
				bool flag = string.IsNullOrEmpty(this.m_strDestFolderPath);
				if (flag)
				{
					result = false;
				}
				else
				{
					// The attachment filter from the scan's GetParams is kept on this object for
					// the per-item process methods.
					this.m_AttachFilter = null;
					bool flag2 = p_objScanParams.m_objGetParams != null;
					if (flag2)
					{
						this.m_AttachFilter = p_objScanParams.m_objGetParams.AttachFilter;
					}
					this.m_appVariables.m_strEdbPath = this.m_strEdbPath;
					this.m_appVariables.m_totalNumThreads = p_objScanParams.m_iNumOfThreadsInPool;
					sysReader2CommanMethods = new SysReader2CommanMethods();
					scanObject = new scanObject();
					// The scan object holds per-kind flags such as mail, calendar, contact, note,
					// journal, task and distribution list. readFolderMessages and the raise
					// methods check these flags before reporting an item.
					sysReader2CommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref scanObject);
					this.m_appVariables.m_oScanObject = scanObject;
					sysReader2CommanMethods = null;
					bool flag3 = p_objScanParams.m_objMode == Mode.Preview;
					if (flag3)
					{
						this.m_appVariables.m_generateEmlFile = true;
					}
					bool flag4 = !string.IsNullOrEmpty(this.m_appVariables.m_strEdbPath);
					if (flag4)
					{
						FileInfo fileInfo = new FileInfo(this.m_appVariables.m_strEdbPath);
						// Size in whole gigabytes by integer division. For example, 3,500,000,000
						// bytes gives 3, and anything under 1,073,741,824 bytes gives 0. The value
						// is logged.
						long num = fileInfo.Length / 1073741824L;
						ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
						ObjectHolder.m_objLogFile.Error("File Size : " + num.ToString());
						bool flag5 = num >= 0L;
						if (flag5)
						{
							this.m_appVariables.m_bIsLargeFile = true;
						}
					}
					bool flag6 = p_objScanParams.m_objScanType == ScanType.ADVANCE_SCAN;
					if (flag6)
					{
						// While m_bIsAdvanceScanInProgress is true, readFolderMessages returns the
						// raw row count instead of the processed count. The flag is cleared after
						// the advance scan whether it succeeded or not, unless an exception
						// escapes first.
						this.m_appVariables.m_bIsAdvanceScanInProgress = true;
						this.m_appVariables.m_bIsAdvanceScan = true;
						// The helper's progress updates are forwarded to eGetPercentage through
						// EdbEngine_UpdateScanStatus. The handler is added on every advance scan
						// and is not removed here.
						this.m_appVariables.m_objHelper.updateScanStatus += this.EdbEngine_UpdateScanStatus;
						if (this.m_appVariables.m_objHelper.ProcessAdvanceScan())
						{
							ObjectHolder.m_objLogFile.Info("Before folder operation in advance scan");
							result = true;
							// The advance path walks the folders with p_isAdvanceScan true, which
							// first counts all folders into m_totalFoldersInEDB before the folder
							// events are raised.
							this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, true, false, null);
							if (this.eGetPercentage != null)
							{
								this.eGetPercentage(100);
							}
							GC.Collect();
						}
						else
						{
							result = false;
						}
						this.m_appVariables.m_bIsAdvanceScanInProgress = false;
					}
					else
					{
						// A normal scan starts with the system table, read from a fixed root page.
						// The checks below expect m_hshTabNameMap and m_hshEDBTable to hold the
						// table names and tables after this read.
						EdbTable edbTable = new EdbTable(this.m_appVariables);
						edbTable.m_strTableName = "MSysObjects";
						edbTable.m_i32RootPgNo = 24;
						edbTable.ReadTable(true);
						if (this.eGetPercentage != null)
						{
							this.eGetPercentage(40);
						}
						// A store without a Mailbox table is treated as a public-folder store. Its
						// single EDBPublicFolder is stored under key 0, where GetAllMailBoxes,
						// findFolder and readMailboxFolders look for it.
						if (!this.m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
						{
							this.m_appVariables.isPublicFolderScan = true;
						}
						else
						{
							this.m_appVariables.isPublicFolderScan = false;
						}
						if (this.m_appVariables.isPublicFolderScan)
						{
							EDBPublicFolder value = new EDBPublicFolder(this.m_appVariables);
							this.m_appVariables.hshEDBPublicFolder[0] = value;
						}
						if (!this.m_appVariables.isPublicFolderScan)
						{
							if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Mailbox"))
							{
								int index = (int)this.m_appVariables.m_hshTabNameMap["Mailbox"];
								// The Mailbox table is read only if its index is present in
								// m_hshEDBTable. Otherwise the scan continues with whatever
								// mailboxes hshMailbox already holds.
								if (this.m_appVariables.m_hshEDBTable.ContainsKey(index))
								{
									EdbTable edbTable2 = (EdbTable)this.m_appVariables.m_hshEDBTable[index];
									edbTable2.ReadTable(true);
								}
							}
							else
							{
								throw new EdbException(3758096435U, "Could find Mailbox repository");
							}
							// An empty mailbox table is logged but is not an error, and the scan
							// continues.
							if (this.m_appVariables.hshMailbox.Count == 0)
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
						string text = "";
						StreamReader streamReader = null;
						try
						{
							// When the ReadFromCSV setting is true, a CSV file next to the
							// database is loaded into three lookup maps. A missing setting
							// converts to false. The file name removes the last dot and the three
							// characters after it: db.edb becomes db.CSV.
							if (Convert.ToBoolean(ConfigurationManager.AppSettings.Get("ReadFromCSV")))
							{
								text = this.m_appVariables.m_strEdbPath;
								text = text.Remove(text.LastIndexOf("."), 4);
								text += ".CSV";
								if (File.Exists(text))
								{
									streamReader = new StreamReader(text);
									while (!streamReader.EndOfStream)
									{
										string text2 = streamReader.ReadLine();
										// Each line needs at least three comma-separated fields.
										// Field 0 upper-cased maps to field 2, field 1 upper-cased
										// maps to field 2, and field 1 upper-cased maps to field
										// 0. A shorter line throws, ends the loading, and is
										// logged, and the scan goes on.
										string[] array = text2.Split(new char[]
										{
											','
										});
										this.m_appVariables.fromFieldMapping_1.Add(array[0].ToUpper(), array[2]);
										this.m_appVariables.fromFieldMapping_2.Add(array[1].ToUpper(), array[2]);
										this.m_appVariables.fromFieldMapping_3.Add(array[1].ToUpper(), array[0]);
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
							if (text != null)
							{
								text = null;
							}
							if (streamReader != null)
							{
								streamReader.Close();
								streamReader.Dispose();
							}
						}
						// A missing Folders table aborts the scan with an EdbException, which the
						// outer catch turns into a false result.
						if (this.m_appVariables.m_hshTabNameMap.ContainsKey("Folders"))
						{
							int index2 = (int)this.m_appVariables.m_hshTabNameMap["Folders"];
							if (this.m_appVariables.m_hshEDBTable.ContainsKey(index2))
							{
								EdbTable edbTable3 = (EdbTable)this.m_appVariables.m_hshEDBTable[index2];
								edbTable3.ReadTable(true);
							}
						}
						else
						{
							throw new EdbException(3758096485U, "Could find Folder repository");
						}
						// Folder events are raised without item reading and without first counting
						// the folders.
						this.readMailboxFolders(this.m_appVariables.isPublicFolderScan, false, false, null);
						if (this.eGetPercentage != null)
						{
							this.eGetPercentage(100);
						}
						result = true;
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Raises mailbox and folder events for the store's folder tree. For a public store, it
		/// starts from two fixed top-level folder ids and recurses through
		/// addSubNodesForPublicFolders. For a private store, it visits mailboxes through
		/// readPrivateStoreMailbox. p_isDeserializeCall suppresses mailbox events and limits a
		/// private walk to p_mailboxKey, and p_isAdvanceScan counts all folders first.
		/// </summary>
		public void readMailboxFolders(bool p_isPublicStore, bool p_isAdvanceScan, bool p_isDeserializeCall, string p_mailboxKey)
		{
			EDBPublicFolder edbpublicFolder = null;
			Mailbox mailbox = null;
			EdbFolder edbFolder = null;
			EdbFolder edbFolder2 = null;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = p_isAdvanceScan;
					if (flag)
					{
						this.getTotalFolderCount(p_isPublicStore);
					}
					bool flag2 = p_isPublicStore;
					if (flag2)
					{
						try
						{
							ObjectHolder.m_objLogFile.Error("Reading Public Folders 2003");
							edbpublicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
							bool flag3 = edbpublicFolder != null;
							if (flag3)
							{
								if (this.m_appVariables.isStopEventRaised)
								{
									return;
								}
								bool flag4 = !p_isDeserializeCall;
								if (flag4)
								{
									bool flag5 = this.eGetMailbox != null;
									if (flag5)
									{
										mailbox = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), edbpublicFolder.strPublicFolderId), edbpublicFolder.Name);
										mailbox.m_isPublicStore = true;
										this.eGetMailbox(mailbox);
									}
								}
								// The two fixed ids are the folders the log messages call IPM and
								// NON_IPM. A missing one is only logged, and the walk continues
								// with whichever of the two exists.
								bool flag6 = !edbpublicFolder.PublicFolders.Contains("0100000000000006");
								if (flag6)
								{
									ObjectHolder.m_objLogFile.Info("IPM Folder not found.");
								}
								if (!edbpublicFolder.PublicFolders.Contains("0100000000000009"))
								{
									ObjectHolder.m_objLogFile.Info("NON_IPM Folder not found.");
								}
								if (edbpublicFolder.PublicFolders.Contains("0100000000000006"))
								{
									edbFolder = (EdbFolder)edbpublicFolder.PublicFolders["0100000000000006"];
									// A top-level path is two backslashes, the store name, a
									// backslash and the folder name. For example, store S and
									// folder F give \\S\F.
									edbFolder.FolderPath = "\\\\" + edbpublicFolder.Name + "\\" + edbFolder.strFolderName;
									this.raiseFolderEvent(edbFolder, edbpublicFolder.strPublicFolderId, edbpublicFolder.Name, edbpublicFolder.strPublicFolderId);
									this.addSubNodesForPublicFolders(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, edbFolder.strFolderID, ref edbpublicFolder, p_isAdvanceScan);
								}
								if (edbpublicFolder.PublicFolders.Contains("0100000000000009"))
								{
									edbFolder2 = (EdbFolder)edbpublicFolder.PublicFolders["0100000000000009"];
									ObjectHolder.m_objLogFile.Error("Completed Reading Folders 1");
									edbFolder2.FolderPath = "\\\\" + edbpublicFolder.Name + "\\" + edbFolder2.strFolderName;
									this.raiseFolderEvent(edbFolder2, edbpublicFolder.strPublicFolderId, edbpublicFolder.Name, edbpublicFolder.strPublicFolderId);
									this.addSubNodesForPublicFolders(edbFolder2.FolderPath, ref edbFolder2.alistSubFolderIds, edbFolder2.strFolderID, ref edbpublicFolder, p_isAdvanceScan);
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
						string[] array = null;
						// The optional MailboxName setting holds comma-separated names. When it is
						// present, only mailboxes whose names equal one of them, ignoring case,
						// are walked. Spaces around a name are not trimmed.
						string text = ConfigurationManager.AppSettings.Get("MailboxName");
						if (!string.IsNullOrEmpty(text))
						{
							array = text.Split(new char[]
							{
								','
							});
						}
						if (!p_isDeserializeCall)
						{
							if (array != null)
							{
								// A name listed twice in the setting makes that mailbox be walked,
								// and its events raised, twice.
								foreach (string text2 in array)
								{
									foreach (string text3 in this.m_appVariables.hshMailbox.Keys)
									{
										EdbMailbox edbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[text3];
										if (edbMailbox.strMailBoxName.Equals(text2, StringComparison.OrdinalIgnoreCase))
										{
											this.readPrivateStoreMailbox(text3, p_isAdvanceScan, p_isDeserializeCall);
										}
									}
								}
							}
							else
							{
								ObjectHolder.m_objLogFile.Error("Mailbox Count " + this.m_appVariables.hshMailbox.Count.ToString());
								foreach (string key in this.m_appVariables.hshMailbox.Keys)
								{
									this.readPrivateStoreMailbox(key, p_isAdvanceScan, p_isDeserializeCall);
								}
							}
						}
						else
						{
							// The deserialize path walks only the requested mailbox key and raises
							// no mailbox event.
							this.readPrivateStoreMailbox(p_mailboxKey, p_isAdvanceScan, p_isDeserializeCall);
						}
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
			}
			finally
			{
				edbpublicFolder = null;
				mailbox = null;
				edbFolder = null;
				edbFolder2 = null;
			}
		}

		/// <summary>
		/// For one mailbox: raises the mailbox event unless deserializing, then walks each
		/// top-level folder, building its path from the cleaned mailbox name and recursing through
		/// addSubNodes. Names containing "/o" are skipped both for the event and for the walk.
		/// </summary>
		private void readPrivateStoreMailbox(string key, bool p_isAdvanceScan, bool p_isDeserializeCall)
		{
			try
			{
				EdbMailbox edbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[key];
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = !p_isDeserializeCall;
					if (flag)
					{
						bool flag2 = this.eGetMailbox != null;
						if (flag2)
						{
							bool flag3 = !edbMailbox.strMailBoxName.Contains("/o") && !edbMailbox.strMailBoxName.Contains("/ou");
							if (flag3)
							{
								Mailbox mailbox = new Mailbox(new MailboxID(this.m_ReaderGuid.ToString(), edbMailbox.strMailBoxId), edbMailbox.strMailBoxName);
								this.eGetMailbox(mailbox);
							}
						}
					}
					string text;
					// When the name contains a NUL, its last character is dropped, whatever it is,
					// and the result is trimmed. For example, "abc\0" becomes "abc".
					if (edbMailbox.strMailBoxName.Contains("\0"))
					{
						text = edbMailbox.strMailBoxName.Remove(edbMailbox.strMailBoxName.Length - 1);
					}
					else
					{
						text = edbMailbox.strMailBoxName;
					}
					text = text.Trim();
					bool flag4 = !text.Contains("/o") && !text.Contains("/ou");
					if (flag4)
					{
						bool flag5 = edbMailbox.alistSubFolderIds.Count != 0;
						if (flag5)
						{
							// Top-level folder ids are looked up in MailBoxFolders by their string
							// form; an id with no folder object is skipped.
							for (int i = 0; i < edbMailbox.alistSubFolderIds.Count; i++)
							{
								EdbFolder edbFolder = (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[i].ToString()];
								bool flag6 = edbFolder != null;
								if (flag6)
								{
									edbFolder.FolderPath = "\\\\" + text + "\\" + edbFolder.strFolderName;
									this.raiseFolderEvent(edbFolder, edbMailbox.strMailBoxId, edbMailbox.strMailBoxName, edbMailbox.strMailBoxId);
									this.addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, text, edbFolder.strFolderID, ref edbMailbox, p_isAdvanceScan);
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
		}

		/// <summary>
		/// Adds the number of folders in the store to m_totalFoldersInEDB, walking the same trees
		/// as readMailboxFolders but raising no events. The total is not reset first, so calling
		/// this twice doubles it. All errors are swallowed without logging.
		/// </summary>
		public void getTotalFolderCount(bool p_isPublicStore)
		{
			try
			{
				bool flag = p_isPublicStore;
				if (flag)
				{
					try
					{
						EDBPublicFolder edbpublicFolder = (EDBPublicFolder)this.m_appVariables.hshEDBPublicFolder[0];
						bool flag2 = edbpublicFolder != null;
						if (flag2)
						{
							// For a public store, both fixed top-level folders must exist. If
							// either is missing, nothing is counted, even though
							// readMailboxFolders still walks whichever one exists.
							bool flag3 = !edbpublicFolder.PublicFolders.Contains("0100000000000006");
							if (flag3)
							{
								return;
							}
							bool flag4 = !edbpublicFolder.PublicFolders.Contains("0100000000000009");
							if (flag4)
							{
								return;
							}
							EdbFolder edbFolder = (EdbFolder)edbpublicFolder.PublicFolders["0100000000000006"];
							EdbFolder edbFolder2 = (EdbFolder)edbpublicFolder.PublicFolders["0100000000000009"];
							// The two top-level folders add 2 before their subtrees are counted.
							this.m_totalFoldersInEDB++;
							this.m_totalFoldersInEDB++;
							this.addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref edbpublicFolder);
							this.addSubNodesForPublicFolders(ref edbFolder2.alistSubFolderIds, ref edbpublicFolder);
						}
					}
					catch
					{
					}
				}
				else
				{
					foreach (string key in this.m_appVariables.hshMailbox.Keys)
					{
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							break;
						}
						EdbMailbox edbMailbox = (EdbMailbox)this.m_appVariables.hshMailbox[key];
						try
						{
							bool flag5 = edbMailbox.alistSubFolderIds.Count != 0;
							if (flag5)
							{
								for (int i = 0; i < edbMailbox.alistSubFolderIds.Count; i++)
								{
									EdbFolder edbFolder3 = (EdbFolder)edbMailbox.MailBoxFolders[edbMailbox.alistSubFolderIds[i].ToString()];
									bool flag6 = edbFolder3 != null;
									if (flag6)
									{
										// Each top-level folder adds 1, and addSubNodes then adds
										// one for each folder found beneath it.
										this.m_totalFoldersInEDB++;
										this.addSubNodes(ref edbFolder3.alistSubFolderIds, ref edbMailbox);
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
		}

		/// <summary>
		/// Counts a public folder subtree depth-first, adding one for each child id found in the
		/// store and recursing into its children. Missing ids are skipped, and a failure on one
		/// child is swallowed before the next child is tried.
		/// </summary>
		public void addSubNodesForPublicFolders(ref ArrayList p_alistSubNodeIds, ref EDBPublicFolder p_objMailbox)
		{
			for (int i = 0; i < p_alistSubNodeIds.Count; i++)
			{
				try
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						break;
					}
					bool flag = p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString());
					if (flag)
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
						bool flag2 = edbFolder != null;
						if (flag2)
						{
							this.m_totalFoldersInEDB++;
							bool flag3 = edbFolder.alistSubFolderIds.Count != 0;
							if (flag3)
							{
								this.addSubNodesForPublicFolders(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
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
		/// Counts a mailbox folder subtree the same way. One exception, however, silently ends the
		/// rest of that level and everything below it.
		/// </summary>
		public void addSubNodes(ref ArrayList p_alistSubNodeIds, ref EdbMailbox p_objMailbox)
		{
			try
			{
				for (int i = 0; i < p_alistSubNodeIds.Count; i++)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						break;
					}
					bool flag = p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString());
					if (flag)
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
						bool flag2 = edbFolder != null;
						if (flag2)
						{
							this.m_totalFoldersInEDB++;
							bool flag3 = edbFolder.alistSubFolderIds.Count != 0;
							if (flag3)
							{
								this.addSubNodes(ref edbFolder.alistSubFolderIds, ref p_objMailbox);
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
		/// Walks a public folder subtree depth-first. Each child's path becomes the parent path
		/// plus a backslash and its name, its folder event is raised with the parent's id, and then
		/// its own children are walked. A failure on one child is logged, and the next child is
		/// tried.
		/// </summary>
		public void addSubNodesForPublicFolders(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string p_parentFolderId, ref EDBPublicFolder p_objMailbox, bool p_isAdvanceScan)
		{
			ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
			ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
			ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.PublicFolders.Count.ToString());
			int i = 0;
			while (i < p_alistSubNodeIds.Count)
			{
				try
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						break;
					}
					bool flag = p_objMailbox.PublicFolders.Contains(p_alistSubNodeIds[i].ToString());
					if (flag)
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.PublicFolders[p_alistSubNodeIds[i]];
						bool flag2 = edbFolder != null;
						if (flag2)
						{
							// For example, the parent path \\S\Top and the child Reports give
							// \\S\Top\Reports.
							edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
							this.raiseFolderEvent(edbFolder, p_objMailbox.strPublicFolderId, p_objMailbox.Name, p_parentFolderId);
							bool flag3 = edbFolder.alistSubFolderIds.Count != 0;
							if (flag3)
							{
								this.addSubNodesForPublicFolders(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
							}
						}
					}
				}
				catch (Exception ex)
				{
					ObjectHolder.m_objLogFile.Error(ex.Message);
					ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				}
				i++;
			}
		}

		/// <summary>
		/// The same depth-first walk for a private mailbox. mailBoxName is passed down unchanged
		/// and is not otherwise used. An exception is logged and ends the remaining children at
		/// that level.
		/// </summary>
		public void addSubNodes(string p_currentFolderPath, ref ArrayList p_alistSubNodeIds, string mailBoxName, string p_parentFolderId, ref EdbMailbox p_objMailbox, bool p_isAdvanceScan)
		{
			try
			{
				ObjectHolder.m_objLogFile.Debug("Folder Count" + p_alistSubNodeIds.Count.ToString());
				ObjectHolder.m_objLogFile.Debug("Folder Path" + p_currentFolderPath);
				ObjectHolder.m_objLogFile.Debug("Mailbox" + p_objMailbox.strMailBoxName);
				for (int i = 0; i < p_alistSubNodeIds.Count; i++)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						break;
					}
					bool flag = p_objMailbox.MailBoxFolders.Contains(p_alistSubNodeIds[i].ToString());
					if (flag)
					{
						EdbFolder edbFolder = (EdbFolder)p_objMailbox.MailBoxFolders[p_alistSubNodeIds[i]];
						bool flag2 = edbFolder != null;
						if (flag2)
						{
							edbFolder.FolderPath = p_currentFolderPath + "\\" + edbFolder.strFolderName;
							this.raiseFolderEvent(edbFolder, p_objMailbox.strMailBoxId, p_objMailbox.strMailBoxName, p_parentFolderId);
							bool flag3 = edbFolder.alistSubFolderIds.Count != 0;
							if (flag3)
							{
								this.addSubNodes(edbFolder.FolderPath, ref edbFolder.alistSubFolderIds, mailBoxName, edbFolder.strFolderID, ref p_objMailbox, p_isAdvanceScan);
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
		/// Reads all items of one folder, records its item count in m_HashFolderIdNdItemCount under
		/// the folder id, reports it through eFolderItemsCompletion, and moves progress from 50
		/// toward 100 percent.
		/// </summary>
		private void readFoldersForAdvanceScan(EdbFolder p_edbFolder)
		{
			ThreadParams p_threadData = null;
			uint num = 0U;
			try
			{
				bool flag = p_edbFolder != null;
				if (flag)
				{
					try
					{
						p_threadData = new ThreadParams(p_edbFolder);
						num = this.readFolderMessages(p_threadData);
						ClsFolderCompletion clsFolderCompletion = new ClsFolderCompletion();
						clsFolderCompletion.m_objFolderID = new FolderID(this.m_ReaderGuid.ToString(), p_edbFolder.strMailboxId, p_edbFolder.strFolderID);
						clsFolderCompletion.m_uiFolderItemsCnt = num;
						FolderID objFolderID = clsFolderCompletion.m_objFolderID;
						this.m_appVariables.m_HashFolderIdNdItemCount.Add(p_edbFolder.strFolderID, clsFolderCompletion);
						// The folder type is set after the record was stored, on the same FolderID
						// object the record holds. Unlike SetFolderTypeInFolderID, IPF.Note maps
						// to Mail here and unknown classes map to Other.
						switch (p_edbFolder.strContainerClass)
						{
							case "IPF.Appointment":
								objFolderID.m_FolderType = (int)FolderType.Calendar;
								break;
							case "IPF.Contact":
								objFolderID.m_FolderType = (int)FolderType.Contacts;
								break;
							case "IPF.Journal":
								objFolderID.m_FolderType = (int)FolderType.Journals;
								break;
							case "IPF.StickyNote":
								objFolderID.m_FolderType = (int)FolderType.Notes;
								break;
							case "IPF.Task":
								objFolderID.m_FolderType = (int)FolderType.Tasks;
								break;
							case "IPF.Note":
								objFolderID.m_FolderType = (int)FolderType.Mail;
								break;
							default:
								objFolderID.m_FolderType = (int)FolderType.Other;
								break;
						}
						bool flag2 = this.eFolderItemsCompletion != null;
						if (flag2)
						{
							this.eFolderItemsCompletion(clsFolderCompletion);
						}
						this.m_currentFolderCountInEDB++;
						// Progress covers the second half of the bar. For example, with 10 folders
						// in total, the 4th folder gives 4*50/10 = 20, reported as 70. Integer
						// division rounds down. A total of zero makes the division throw, which is
						// logged.
						int num3 = this.m_currentFolderCountInEDB * 50 / this.m_totalFoldersInEDB;
						bool flag3 = this.eGetPercentage != null;
						if (flag3)
						{
							this.eGetPercentage(50 + num3);
						}
					}
					catch (Exception ex)
					{
						ObjectHolder.m_objLogFile.Error(ex.Message);
						ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
			}
			finally
			{
				p_threadData = null;
			}
		}

		/// <summary>
		/// Builds a Folder for eGetFolder with its path, item count and a type chosen from the
		/// container class. In an advance scan, it then replays any completion record stored for
		/// this folder through eFolderItemsCompletion. Nothing happens when stopped or when no
		/// folder handler is attached.
		/// </summary>
		private void raiseFolderEvent(EdbFolder p_edbFolder, string p_mailboxID, string p_mailboxName, string p_parentFolderId)
		{
			Folder folder = null;
			ClsFolderCompletion clsFolderCompletion = null;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eGetFolder != null;
					if (flag)
					{
						folder = new Folder(new FolderID(this.m_ReaderGuid.ToString(), p_mailboxID, p_edbFolder.strFolderID), p_mailboxName, p_parentFolderId, p_edbFolder.strFolderName, p_edbFolder.IsSystemFolder);
						folder.m_folderPath = p_edbFolder.FolderPath;
						folder.FolderItemCount = p_edbFolder.ContentCount;
						// This mapping uses Journal rather than Journals and sends every unlisted
						// class, including IPF.Note, to Mail. The type is written both to the
						// Folder and to its FolderID.
						switch (p_edbFolder.strContainerClass)
						{
							case "IPF.Appointment":
								folder.m_FolderType = FolderType.Calendar;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Calendar;
								break;
							case "IPF.Contact":
								folder.m_FolderType = FolderType.Contacts;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
								break;
							case "IPF.Journal":
								folder.m_FolderType = FolderType.Journal;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Journal;
								break;
							case "IPF.StickyNote":
								folder.m_FolderType = FolderType.Notes;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Notes;
								break;
							case "IPF.Task":
								folder.m_FolderType = FolderType.Tasks;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Tasks;
								break;
							default:
								folder.m_FolderType = FolderType.Mail;
								folder.m_objFolderID.m_FolderType = (int)FolderType.Mail;
								break;
						}
						this.eGetFolder(folder);
						bool flag2 = this.m_appVariables.m_HashFolderIdNdItemCount.ContainsKey(p_edbFolder.strFolderID);
						if (flag2)
						{
							bool m_bIsAdvanceScan = this.m_appVariables.m_bIsAdvanceScan;
							if (m_bIsAdvanceScan)
							{
								// The record replayed here is the one readFoldersForAdvanceScan
								// stored for this folder id.
								clsFolderCompletion = new ClsFolderCompletion();
								clsFolderCompletion = (ClsFolderCompletion)this.m_appVariables.m_HashFolderIdNdItemCount[p_edbFolder.strFolderID];
								bool flag3 = this.eFolderItemsCompletion != null;
								if (flag3)
								{
									this.eFolderItemsCompletion(clsFolderCompletion);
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
				folder = null;
				clsFolderCompletion = null;
			}
		}

		/// <summary>
		/// Forwards a folder object to eGetFolder and logs any handler exception. Unlike the
		/// mailbox forwarder below, it does not check the stop flag.
		/// </summary>
		private void f_objFolderTab_eGetFolder(object p_obj)
		{
			try
			{
				bool flag = this.eGetFolder != null;
				if (flag)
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
		/// Forwards a mailbox object to eGetMailbox unless the stop flag is set, and logs handler
		/// exceptions.
		/// </summary>
		private void f_objMailboxTab_eGetMailbox(object p_obj)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eGetMailbox != null;
					if (flag)
					{
						this.eGetMailbox(p_obj);
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace);
			}
		}

		/// <summary>
		/// Passes the helper's advance-scan progress straight to eGetPercentage; exceptions from
		/// the handler are swallowed.
		/// </summary>
		internal void EdbEngine_UpdateScanStatus(int p_intPer)
		{
			try
			{
				bool flag = this.eGetPercentage != null;
				if (flag)
				{
					this.eGetPercentage(p_intPer);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Gives the journal a new ID built from the reader GUID and the given ids, sets its folder
		/// path and folder type, and raises eventJournalFound only when the scan object asks for
		/// journals. Errors are logged.
		/// </summary>
		private void raiseJournalEvent(string p_mailboxID, string p_folderId, string p_messageID, JournalItem p_JournalItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventJournalFound != null;
					if (flag)
					{
						p_JournalItem.Journal_ID = new JournalID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_JournalItem.FolderPath = p_folderPath;
						FolderID folderID = p_JournalItem.Journal_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						// Both a handler and the scan object's journal flag are required; a null
						// scan object means nothing is reported.
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bJournal;
						if (flag2)
						{
							bool flag3 = this.eventJournalFound != null;
							if (flag3)
							{
								this.eventJournalFound(p_JournalItem);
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
		/// The same steps for a sticky note, reported through eventNoteFound only when the scan
		/// object's note flag is set.
		/// </summary>
		private void raiseNoteEvent(string p_mailboxID, string p_folderId, string p_messageID, NoteItem p_NoteItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventNoteFound != null;
					if (flag)
					{
						p_NoteItem.Note_ID = new NoteID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_NoteItem.FolderPath = p_folderPath;
						FolderID folderID = p_NoteItem.Note_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bNote;
						if (flag2)
						{
							bool flag3 = this.eventNoteFound != null;
							if (flag3)
							{
								this.eventNoteFound(p_NoteItem);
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
		/// The same steps for a task, reported through eventTaskFound only when the scan object's
		/// task flag is set.
		/// </summary>
		private void raiseTaskEvent(string p_mailboxID, string p_folderId, string p_messageID, TaskItem p_TaskItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventTaskFound != null;
					if (flag)
					{
						p_TaskItem.Task_ID = new TaskID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_TaskItem.FolderPath = p_folderPath;
						FolderID folderID = p_TaskItem.Task_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bTask;
						if (flag2)
						{
							bool flag3 = this.eventTaskFound != null;
							if (flag3)
							{
								this.eventTaskFound(p_TaskItem);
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
		/// The same steps for an appointment, reported through eventCalendarFound only when the
		/// scan object's calendar flag is set.
		/// </summary>
		private void raiseCalendarEvent(string p_mailboxID, string p_folderId, string p_messageID, AppointmentItem p_CalItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventCalendarFound != null;
					if (flag)
					{
						p_CalItem.Appointment_ID = new AppointmentID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_CalItem.FolderPath = p_folderPath;
						FolderID folderID = p_CalItem.Appointment_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bCalendar;
						if (flag2)
						{
							bool flag3 = this.eventCalendarFound != null;
							if (flag3)
							{
								this.eventCalendarFound(p_CalItem);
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
		/// The same steps for a contact, whose folder path goes into FoldePath, reported only when
		/// the scan object's contact flag is set.
		/// </summary>
		private void raiseContactEvent(string p_mailboxID, string p_folderId, string p_messageID, ContactItem p_ContactItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventContactFound != null;
					if (flag)
					{
						p_ContactItem.Contact_ID = new ContactID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_ContactItem.FoldePath = p_folderPath;
						FolderID folderID = p_ContactItem.Contact_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bContact;
						if (flag2)
						{
							bool flag3 = this.eventContactFound != null;
							if (flag3)
							{
								this.eventContactFound(p_ContactItem);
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
		/// The same steps for a distribution list, reported through eventDistListFound only when
		/// the scan object's distribution-list flag is set.
		/// </summary>
		private void raiseDistListEvent(string p_mailboxID, string p_folderId, string p_messageID, DistListItem p_ContactItem, string p_folderPath, string p_containerClass)
		{
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag = this.eventDistListFound != null;
					if (flag)
					{
						p_ContactItem.DistList_ID = new DistributionListID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						p_ContactItem.FolderPath = p_folderPath;
						FolderID folderID = p_ContactItem.DistList_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						bool flag2 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bDistList;
						if (flag2)
						{
							bool flag3 = this.eventDistListFound != null;
							if (flag3)
							{
								this.eventDistListFound(p_ContactItem);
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
		/// Extracts the mail to its .eml path through the helper, records that path and the folder
		/// path when .eml generation is on, gives the mail a new ID, folder type and MD5 value, and
		/// raises eGetMail if the scan object asks for mail and the optional email filter accepts
		/// it.
		/// </summary>
		private void raiseEmailEvent(string p_mailboxID, string p_folderId, string p_messageID, Mail p_emailItem, string p_emlFilePath, string p_folderPath, string p_containerClass, GetParams p_objGetParams)
		{
			MailManipulator mailManipulator = null;
			SysReader2CommanMethods sysReader2CommanMethods = null;
			bool flag = false;
			try
			{
				bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
				if (!isStopEventRaised)
				{
					bool flag2 = p_emailItem != null;
					if (flag2)
					{
						// ExtractEml runs for every mail reported here, even when
						// m_generateEmlFile is false; in that case the path it receives is the
						// empty string set by processMail.
						this.m_appVariables.m_objHelper.ExtractEml(p_objGetParams, ref p_emailItem, p_emlFilePath, this.m_strDestFolderPath);
						if (this.m_appVariables.m_generateEmlFile)
						{
							p_emailItem.m_strEMLFilePath = p_emlFilePath;
							p_emailItem.m_strFolderPath = p_folderPath;
						}
						p_emailItem.m_objMailID = new MailID(this.m_ReaderGuid.ToString(), p_mailboxID, p_folderId, p_messageID);
						FolderID folderID = p_emailItem.m_objMail_ID.m_objFolderID;
						Edb2003.SetFolderTypeInFolderID(ref folderID, p_containerClass);
						mailManipulator = new MailManipulator();
						bool flag3 = p_emailItem != null;
						if (flag3)
						{
							p_emailItem.MD5 = mailManipulator.GetMD5Value(p_emailItem);
						}
						mailManipulator = null;
						bool flag4 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bMail;
						if (flag4)
						{
							// When an object filter is present, an email filter decides whether
							// the mail is raised, and a non-email object filter lets every mail
							// through. If the filter throws, the error is logged and the mail is
							// not raised.
							bool flag5 = p_objGetParams != null && p_objGetParams.ObjectFilter != null;
							if (flag5)
							{
								try
								{
									bool flag6 = p_emailItem != null && p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter;
									if (flag6)
									{
										sysReader2CommanMethods = new SysReader2CommanMethods();
										sysReader2CommanMethods.applyFilter(ref flag, p_objGetParams, p_emailItem, MailItemType.Mail);
										bool flag7 = flag;
										if (flag7)
										{
											if (this.eGetMail != null)
											{
												this.eGetMail(p_emailItem);
											}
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
								}
								finally
								{
									sysReader2CommanMethods = null;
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
					}
				}
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message);
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
			}
		}

		/// <summary>
		/// Maps a container class to the folder type in a FolderID: Appointment to Calendar,
		/// Contact to Contacts, Journal to Journals, StickyNote to Notes, Task to Tasks. Everything
		/// else, including IPF.Note and a null class, maps to Default.
		/// </summary>
		private static void SetFolderTypeInFolderID(ref FolderID p_objFolderID, string p_containerClass)
		{
			try
			{
				switch (p_containerClass)
				{
					case "IPF.Appointment":
						p_objFolderID.m_FolderType = (int)FolderType.Calendar;
						break;
					case "IPF.Contact":
						p_objFolderID.m_FolderType = (int)FolderType.Contacts;
						break;
					case "IPF.Journal":
						p_objFolderID.m_FolderType = (int)FolderType.Journals;
						break;
					case "IPF.StickyNote":
						p_objFolderID.m_FolderType = (int)FolderType.Notes;
						break;
					case "IPF.Task":
						p_objFolderID.m_FolderType = (int)FolderType.Tasks;
						break;
					default:
						p_objFolderID.m_FolderType = (int)FolderType.Default;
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
		/// Reads every item of a folder from the database and sends each row, by its upper-cased
		/// Type, to the matching process method. Only items whose process method returned true are
		/// counted. Kinds switched off in the scan object are skipped silently. For a large file in
		/// an advance scan, the database transaction is committed after the loop.
		/// </summary>
		private uint readFolderMessages(object p_threadDataObject)
		{
			uint num = 0U;
			string key = null;
			int num2 = 0;
			try
			{
				ThreadParams threadParams = (ThreadParams)p_threadDataObject;
				EdbFolder edbFolder = threadParams.edbFolder;
				GetParams objGetParams = threadParams.objGetParams;
				// The attachment id map is cleared at the start of each folder.
				this.m_appVariables.m_dictAttachmentIDMap.Clear();
				bool flag = edbFolder != null;
				if (flag)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						num = 0U;
					}
					else
					{
						// GetFolderItems reads the folder's rows; num2 keeps the raw row count for
						// the advance-scan result below.
						DataTable fldItemCol = edbFolder.GetFolderItems();
						bool flag2 = fldItemCol != null;
						if (flag2)
						{
							num2 = fldItemCol.Rows.Count;
						}
						bool flag3 = fldItemCol != null && fldItemCol.Rows != null && fldItemCol.Rows.Count > 0;
						if (flag3)
						{
							foreach (object obj in fldItemCol.Rows)
							{
								DataRow dataRow = (DataRow)obj;
								bool flag4 = false;
								try
								{
									if (this.m_appVariables.isStopEventRaised)
									{
										break;
									}
									object[] itemArray = dataRow.ItemArray;
									// Rows whose first column, the item id, is empty are skipped
									// and not counted.
									bool flag5 = itemArray[0] != null && !string.IsNullOrEmpty(itemArray[0].ToString());
									if (flag5)
									{
										key = (string)dataRow["Type"];
										if (!string.IsNullOrEmpty(key))
										{
											switch (key.ToUpper())
											{
												// Both the IPF. and IPM. forms are accepted for each
												// kind. IPM.POST is treated as mail, IPM.DISTLIST
												// goes to processContact, and any other or empty
												// type is handled as mail.
												case "IPF.NOTE":
												case "IPM.NOTE":
												case "IPM.POST":
												{
													bool flag6 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bMail;
													if (flag6)
													{
														flag4 = this.processMail(edbFolder, dataRow, objGetParams);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												case "IPF.APPOINTMENT":
												case "IPM.APPOINTMENT":
												{
													bool flag7 = this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bCalendar;
													if (flag7)
													{
														flag4 = this.processCalendar(edbFolder, dataRow);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												case "IPM.DISTLIST":
												case "IPF.CONTACT":
												case "IPM.CONTACT":
												{
													if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bContact)
													{
														flag4 = this.processContact(edbFolder, dataRow);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												case "IPF.STICKYNOTE":
												case "IPM.STICKYNOTE":
												{
													if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bNote)
													{
														flag4 = this.processStickyNote(edbFolder, dataRow);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												case "IPM.ACTIVITY":
												case "IPF.JOURNAL":
												case "IPM.JOURNAL":
												{
													if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bJournal)
													{
														flag4 = this.processJournal(edbFolder, dataRow);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												case "IPF.TASK":
												case "IPM.TASK":
												{
													if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bTask)
													{
														flag4 = this.processTask(edbFolder, dataRow);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
												default:
												{
													if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bMail)
													{
														flag4 = this.processMail(edbFolder, dataRow, objGetParams);
														if (flag4)
														{
															num += 1U;
														}
													}
													break;
												}
											}
										}
										else
										{
											if (this.m_appVariables.m_oScanObject != null && this.m_appVariables.m_oScanObject.m_bMail)
											{
												flag4 = this.processMail(edbFolder, dataRow, objGetParams);
												if (flag4)
												{
													num += 1U;
												}
											}
										}
									}
								}
								catch (Exception ex)
								{
									// Each row has its own try block, so a bad row is logged and
									// the loop moves to the next row.
									ObjectHolder.m_objLogFile.Error(ex.Message);
									ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
								}
							}
						}
						if (this.m_appVariables.m_bIsLargeFile && this.m_appVariables.m_bIsAdvanceScan)
						{
							if (this.m_appVariables.dbManager != null)
							{
								this.m_appVariables.dbManager.CommitTransaction();
							}
						}
						if (this.m_appVariables.m_bIsAdvanceScanInProgress)
						{
							// While an advance scan is in progress, the row count is returned
							// instead of the processed count. For example, 250 rows with 240
							// processed returns 250.
							num = Convert.ToUInt16(num2);
						}
						if (this.m_appVariables.m_bIsLargeFile)
						{
							// For large files, the folder's cached rows are cleared afterwards,
							// and a later single-item read loads them again through getViewTable.
							if (edbFolder.m_dtabItems != null)
							{
								edbFolder.m_dtabItems.Rows.Clear();
								edbFolder.m_dtabItems = null;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return num;
		}

		/// <summary>
		/// Builds a journal from a raw row array and reports it: unwraps embedded attachments,
		/// raises attachment events with the journal class type, then calls raiseGenericMsgEvent.
		/// Returns true only when the item was built and reported before any stop.
		/// </summary>
		private bool processJournal(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool journal = p_edbFolder.GetJournal(p_itemArray, out genericMessageItem, out edbOffset, out arrayList);
				if (journal)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, IPMClassType.IPF_JOURNAL, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload, reading the row with GetJournal(DataRow) and taking the item
		/// id from column 0 of its ItemArray.
		/// </summary>
		private bool processJournal(EdbFolder p_edbFolder, DataRow p_dataRow)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool journal = p_edbFolder.GetJournal(p_dataRow, out genericMessageItem, out edbOffset, out arrayList);
				if (journal)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), arrayList, IPMClassType.IPF_JOURNAL, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Builds a sticky note from a raw row array and reports it the same way as processJournal,
		/// with the note class type for attachments.
		/// </summary>
		private bool processStickyNote(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool note = p_edbFolder.GetNote(p_itemArray, out genericMessageItem, out edbOffset, out arrayList);
				if (note)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, IPMClassType.IPF_NOTE, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload for sticky notes, reading through GetNote(DataRow).
		/// </summary>
		private bool processStickyNote(EdbFolder p_edbFolder, DataRow p_DataRow)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool note = p_edbFolder.GetNote(p_DataRow, out genericMessageItem, out edbOffset, out arrayList);
				if (note)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), arrayList, IPMClassType.IPF_NOTE, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Builds a task from a raw row array and reports it the same way as processJournal, with
		/// the task class type for attachments.
		/// </summary>
		private bool processTask(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool task = p_edbFolder.GetTask(p_itemArray, out genericMessageItem, out edbOffset, out arrayList);
				if (task)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, IPMClassType.IPF_TASK, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload for tasks, reading through GetTask(DataRow).
		/// </summary>
		private bool processTask(EdbFolder p_edbFolder, DataRow p_DataRow)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool task = p_edbFolder.GetTask(p_DataRow, out genericMessageItem, out edbOffset, out arrayList);
				if (task)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), arrayList, IPMClassType.IPF_TASK, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Builds an appointment from a raw row array and reports it like processJournal. It also
		/// writes an .ics file first when both file-generation switches are on.
		/// </summary>
		private bool processCalendar(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool calendar = p_edbFolder.GetCalendar(p_itemArray, out genericMessageItem, out edbOffset, out arrayList);
				if (calendar)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						AppointmentItem appointmentItem = genericMessageItem as AppointmentItem;
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						// An .ics file needs m_generateEmlFile, m_generateICSFile, and an item
						// that is an AppointmentItem.
						bool flag2 = this.m_appVariables.m_generateEmlFile && appointmentItem != null && this.m_appVariables.m_generateICSFile;
						if (flag2)
						{
							SysReader2CommanMethods sysReader2CommanMethods = new SysReader2CommanMethods();
							sysReader2CommanMethods.CreateIcsFile(ref appointmentItem, this.m_strDestFolderPath);
							sysReader2CommanMethods = null;
						}
						bool flag3 = arrayList != null;
						if (flag3)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, IPMClassType.IPF_APPOINTMENT, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload for appointments, reading through GetCalendar(DataRow).
		/// </summary>
		private bool processCalendar(EdbFolder p_edbFolder, DataRow p_dataRow)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool calendar = p_edbFolder.GetCalendar(p_dataRow, out genericMessageItem, out edbOffset, out arrayList);
				if (calendar)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						AppointmentItem appointmentItem = genericMessageItem as AppointmentItem;
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = this.m_appVariables.m_generateEmlFile && appointmentItem != null && this.m_appVariables.m_generateICSFile;
						if (flag2)
						{
							SysReader2CommanMethods sysReader2CommanMethods = new SysReader2CommanMethods();
							sysReader2CommanMethods.CreateIcsFile(ref appointmentItem, this.m_strDestFolderPath);
							sysReader2CommanMethods = null;
						}
						bool flag3 = arrayList != null;
						if (flag3)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), arrayList, IPMClassType.IPF_APPOINTMENT, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Builds a contact or distribution list from a raw row array and reports it like
		/// processJournal, with the contact class type for attachments.
		/// </summary>
		private bool processContact(EdbFolder p_edbFolder, object[] p_itemArray)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool contact = p_edbFolder.GetContact(p_itemArray, out genericMessageItem, out edbOffset, out arrayList);
				if (contact)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, IPMClassType.IPF_CONTACT, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload for contacts, reading through GetContact(DataRow).
		/// </summary>
		private bool processContact(EdbFolder p_edbFolder, DataRow p_dataRow)
		{
			bool result = false;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			try
			{
				bool contact = p_edbFolder.GetContact(p_dataRow, out genericMessageItem, out edbOffset, out arrayList);
				if (contact)
				{
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						result = false;
					}
					else
					{
						bool flag = genericMessageItem != null;
						if (flag)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						bool flag2 = arrayList != null;
						if (flag2)
						{
							this.raiseAttachmentEventObj(genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_dataRow.ItemArray[0].ToString(), arrayList, IPMClassType.IPF_CONTACT, this.m_AttachFilter);
						}
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							result = false;
						}
						else
						{
							this.raiseGenericMsgEvent(p_edbFolder, p_dataRow.ItemArray, string.Empty, genericMessageItem, edbOffset, null);
							result = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return result;
		}

		/// <summary>
		/// Builds a mail from a raw row array. When .eml generation is on, the .eml path is formed
		/// before the attachment events, and raiseEmailEvent extracts to it; otherwise the path
		/// stays empty. Returns true only when the mail was reported. Any exception returns false
		/// without logging.
		/// </summary>
		private bool processMail(EdbFolder p_edbFolder, object[] p_itemArray, GetParams p_objGetParams)
		{
			string emlFilePath = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			bool result = false;
			try
			{
				bool flag = p_edbFolder.GetMessageAsObject(p_itemArray, true, out genericMessageItem, out edbOffset, out arrayList);
				if (flag)
				{
					bool flag2 = genericMessageItem != null;
					if (flag2)
					{
						bool generateEmlFile = this.m_appVariables.m_generateEmlFile;
						if (generateEmlFile)
						{
							emlFilePath = string.Concat(new string[]
							{
								this.m_strDestFolderPath,
								"\\",
								this.m_ReaderGuid.ToString(),
								"_",
								p_itemArray[0].ToString(),
								".eml"
							});
						}
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							result = false;
						}
						else
						{
							bool flag3 = genericMessageItem != null;
							if (flag3)
							{
								this.checkEmbededAttachment(ref genericMessageItem);
							}
							bool flag4 = arrayList != null;
							if (flag4)
							{
								this.raiseAttachmentEvent(ref genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), arrayList, this.m_AttachFilter);
							}
							bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
							if (isStopEventRaised2)
							{
								result = false;
							}
							else
							{
								this.raiseGenericMsgEvent(p_edbFolder, p_itemArray, emlFilePath, genericMessageItem, edbOffset, p_objGetParams);
								result = true;
							}
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					result = false;
				}
			}
			catch
			{
				result = false;
			}
			finally
			{
				emlFilePath = null;
				genericMessageItem = null;
			}
			return result;
		}

		/// <summary>
		/// Same as the array overload for mail. When GetMessageAsObject returns false,
		/// SetMailProperties is called with the row's id on a new worker, and the item is reported
		/// only if the failed read still produced an object. That path always returns false, so the
		/// item is not counted.
		/// </summary>
		private bool processMail(EdbFolder p_edbFolder, DataRow p_DataRow, GetParams p_objGetParams)
		{
			string emlFilePath = string.Empty;
			GenericMessageItem genericMessageItem = null;
			EdbMessageOffset edbOffset = null;
			ArrayList arrayList = null;
			bool result = false;
			try
			{
				bool flag = p_edbFolder.GetMessageAsObject(p_DataRow, true, out genericMessageItem, out edbOffset, out arrayList);
				if (flag)
				{
					bool flag2 = genericMessageItem != null;
					if (flag2)
					{
						bool generateEmlFile = this.m_appVariables.m_generateEmlFile;
						if (generateEmlFile)
						{
							emlFilePath = string.Concat(new string[]
							{
								this.m_strDestFolderPath,
								"\\",
								this.m_ReaderGuid.ToString(),
								"_",
								p_DataRow.ItemArray[0].ToString(),
								".eml"
							});
						}
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							result = false;
						}
						else
						{
							bool flag3 = genericMessageItem != null;
							if (flag3)
							{
								this.checkEmbededAttachment(ref genericMessageItem);
							}
							bool flag4 = arrayList != null;
							if (flag4)
							{
								this.raiseAttachmentEvent(ref genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), arrayList, this.m_AttachFilter);
							}
							bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
							if (isStopEventRaised2)
							{
								result = false;
							}
							else
							{
								this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, genericMessageItem, edbOffset, p_objGetParams);
								result = true;
							}
						}
					}
					else
					{
						result = false;
					}
				}
				else
				{
					string text = p_DataRow.ItemArray[0].ToString();
					string subject = p_DataRow.ItemArray[2].ToString();
					MsgParam msgParam = new MsgParam();
					bool flag5 = false;
					EmailItemWorker emailItemWorker = new EmailItemWorker(this.m_appVariables);
					p_edbFolder.SetMailProperties(text, msgParam, ref emailItemWorker, ref flag5);
					if (genericMessageItem != null)
					{
						if (this.m_appVariables.isStopEventRaised)
						{
							return false;
						}
						if (genericMessageItem != null)
						{
							this.checkEmbededAttachment(ref genericMessageItem);
						}
						if (arrayList != null)
						{
							this.raiseAttachmentEvent(ref genericMessageItem, p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_DataRow.ItemArray[0].ToString(), arrayList, this.m_AttachFilter);
						}
						if (this.m_appVariables.isStopEventRaised)
						{
							return false;
						}
						this.raiseGenericMsgEvent(p_edbFolder, p_DataRow.ItemArray, emlFilePath, genericMessageItem, edbOffset, p_objGetParams);
						result = false;
					}
				}
			}
			catch
			{
				result = false;
			}
			finally
			{
				emlFilePath = null;
				genericMessageItem = null;
			}
			return result;
		}

		/// <summary>
		/// Sends a built item to the matching raise method by its runtime type's full name,
		/// upper-cased. It then stores the message offset in m_masterMessageOffsetHash under the
		/// row's id, even for a type that matches no case. A null item throws on GetType, which is
		/// logged, and then nothing is stored.
		/// </summary>
		private void raiseGenericMsgEvent(EdbFolder p_edbFolder, object[] p_itemArray, string f_emlFilePath, GenericMessageItem f_genericMessageItem, EdbMessageOffset f_edbMessageOffset, GetParams p_objGetParam)
		{
			try
			{
				string text = f_genericMessageItem.GetType().ToString().ToUpper();
				switch (text)
				{
					case "TORTEZA.DALVONIX.MAIL":
					{
						Mail mail = f_genericMessageItem as Mail;
						bool flag = mail != null;
						if (flag)
						{
							this.raiseEmailEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), mail, f_emlFilePath, p_edbFolder.FolderPath, p_edbFolder.strContainerClass, p_objGetParam);
						}
						break;
					}
					case "TORTEZA.DALVONIX.APPOINTMENTITEM":
					{
						AppointmentItem appointmentItem = f_genericMessageItem as AppointmentItem;
						this.raiseCalendarEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), appointmentItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					}
					// Contact and distribution-list type names share this case; the two as-casts
					// decide which event is raised.
					case "TORTEZA.DALVONIX.DISTLISTITEM":
					case "TORTEZA.DALVONIX.CONTACTITEM":
					{
						ContactItem contactItem = f_genericMessageItem as ContactItem;
						DistListItem distListItem = f_genericMessageItem as DistListItem;
						bool flag2 = contactItem != null;
						if (flag2)
						{
							this.raiseContactEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), contactItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						}
						else
						{
							bool flag3 = distListItem != null;
							if (flag3)
							{
								this.raiseDistListEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), distListItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
							}
						}
						break;
					}
					case "TORTEZA.DALVONIX.TASKITEM":
					{
						TaskItem taskItem = f_genericMessageItem as TaskItem;
						this.raiseTaskEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), taskItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					}
					case "TORTEZA.DALVONIX.JOURNALITEM":
					{
						JournalItem journalItem = f_genericMessageItem as JournalItem;
						this.raiseJournalEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), journalItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					}
					case "TORTEZA.DALVONIX.NOTEITEM":
					{
						NoteItem noteItem = f_genericMessageItem as NoteItem;
						this.raiseNoteEvent(p_edbFolder.strMailboxId, p_edbFolder.strFolderID, p_itemArray[0].ToString(), noteItem, p_edbFolder.FolderPath, p_edbFolder.strContainerClass);
						break;
					}
				}
				// Serialize saves this table, so offsets recorded during a scan survive a save and
				// restore.
				this.m_masterMessageOffsetHash[p_itemArray[0].ToString()] = f_edbMessageOffset;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		/// <summary>
		/// Walks a message's attachments. On an embedded attachment, the EmailItemWorker wrapper is
		/// replaced by its inner mail (or its other message object), the wrapper's offset is saved,
		/// and the walk recurses into embedded mail. Returns the running total of embedded mail
		/// Size plus plain attachment byte lengths. For example, a 100-byte file and an embedded
		/// mail of Size 500 that holds a 50-byte file give 650.
		/// </summary>
		private int processEmbededAttachment(GenericMessageItem p_oGenericItem, int p_attachmentSize)
		{
			try
			{
				bool flag = p_oGenericItem.Attachments != null;
				if (flag)
				{
					for (int i = 0; i < p_oGenericItem.Attachments.Count; i++)
					{
						Attachment attachment = (Attachment)p_oGenericItem.Attachments[i];
						bool flag2 = attachment != null;
						if (flag2)
						{
							bool isEmbeded = attachment.IsEmbeded;
							if (isEmbeded)
							{
								EmailItemWorker emailItemWorker = attachment.EmbeddedMessage as EmailItemWorker;
								bool flag3 = emailItemWorker != null;
								if (flag3)
								{
									// The wrapper's offset is saved before the wrapper is
									// discarded, so the attachment raise methods can still copy it
									// into the master attachment table.
									this.m_embededAttachmentOffset[attachment.Attachment_ID.m_strAttachmentID] = emailItemWorker.m_edbMessageOffset;
									bool flag4 = emailItemWorker.m_oMail != null;
									if (flag4)
									{
										attachment.EmbeddedMessage = emailItemWorker.m_oMail;
										Mail mail = (Mail)attachment.EmbeddedMessage;
										p_attachmentSize += mail.Size;
										p_attachmentSize = this.processEmbededAttachment(mail, p_attachmentSize);
									}
									else
									{
										attachment.EmbeddedMessage = emailItemWorker.m_embededMsgOtherThanMail;
									}
								}
							}
							else
							{
								bool flag5 = attachment.AsArray != null;
								if (flag5)
								{
									p_attachmentSize += attachment.AsArray.Length;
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
			return p_attachmentSize;
		}

		/// <summary>
		/// Starts a new embedded-offset table for one item and unwraps its embedded attachments.
		/// Because the table is replaced on every call, an item's attachment events must run before
		/// the next item is checked.
		/// </summary>
		private int checkEmbededAttachment(ref GenericMessageItem p_oGenericMsgItem)
		{
			int attachmentSize = 0;
			try
			{
				this.m_embededAttachmentOffset = new Hashtable();
				attachmentSize = this.processEmbededAttachment(p_oGenericMsgItem, 0);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			return attachmentSize;
		}

		/// <summary>
		/// For each attachment of a mail: copies an embedded attachment's saved offset into the
		/// master table if absent, replaces its ID with a full AttachmentID, sets the extension to
		/// .eml for embedded ones or FileSize from the bytes for others, applies the filter, and
		/// raises eGetAttachment. Then stores each offset from the list in the master table.
		/// </summary>
		private void raiseAttachmentEvent(ref GenericMessageItem p_genericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, AttachFilterOptions p_oAttachFilter)
		{
			try
			{
				bool flag = p_genericItem.Attachments != null;
				if (flag)
				{
					for (int i = 0; i < p_genericItem.Attachments.Count; i++)
					{
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							break;
						}
						bool isEmbeded = ((Attachment)p_genericItem.Attachments[i]).IsEmbeded;
						if (isEmbeded)
						{
							// Existing entries are kept, so only the first offset seen for an
							// attachment id is stored.
							bool flag2 = !this.m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID);
							if (flag2)
							{
								this.m_masterAttachmentOffsetHash[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = this.m_embededAttachmentOffset[((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
							}
						}
						// The short id read here becomes the last part of the new AttachmentID,
						// which also carries the reader GUID and the mailbox, folder and mail ids.
						string strAttachmentID = ((Attachment)p_genericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
						((Attachment)p_genericItem.Attachments[i]).Attachment_ID = new AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strAttachmentID);
						bool isEmbeded2 = ((Attachment)p_genericItem.Attachments[i]).IsEmbeded;
						if (isEmbeded2)
						{
							((Attachment)p_genericItem.Attachments[i]).Extension = ".eml";
						}
						else
						{
							bool flag3 = ((Attachment)p_genericItem.Attachments[i]).AsArray != null;
							if (flag3)
							{
								((Attachment)p_genericItem.Attachments[i]).FileSize = ((Attachment)p_genericItem.Attachments[i]).AsArray.Length;
							}
						}
						// ExcludeAll drops every attachment's bytes. ExcludeSpecific drops those
						// whose extension appears, ignoring case, as a substring of ExtToExclude.
						// For example, with ".exe;.bat", an attachment ending .EXE is emptied.
						// FileSize was set before this, so it still shows the original length.
						bool flag4 = p_oAttachFilter != null;
						if (flag4)
						{
							bool excludeAll = p_oAttachFilter.ExcludeAll;
							if (excludeAll)
							{
								((Attachment)p_genericItem.Attachments[i]).AsArray = null;
							}
							bool excludeSpecific = p_oAttachFilter.ExcludeSpecific;
							if (excludeSpecific)
							{
								bool flag5 = !string.IsNullOrEmpty(((Attachment)p_genericItem.Attachments[i]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_genericItem.Attachments[i]).Extension.ToLower());
								if (flag5)
								{
									((Attachment)p_genericItem.Attachments[i]).AsArray = null;
								}
							}
						}
						bool flag6 = this.eGetAttachment != null;
						if (flag6)
						{
							this.eGetAttachment((Attachment)p_genericItem.Attachments[i]);
						}
					}
				}
				bool flag7 = p_attachOffsetList != null;
				if (flag7)
				{
					foreach (object obj in p_attachOffsetList)
					{
						AttachmentOffset attachmentOffset = (AttachmentOffset)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						// STMATTACH offsets are keyed by the message id plus the attachment id;
						// all other offsets are keyed by the attachment id alone.
						bool flag8 = attachmentOffset.m_attachmentId.Contains("STMATTACH");
						if (flag8)
						{
							bool flag9 = !this.m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_messageId + attachmentOffset.m_attachmentId);
							if (flag9)
							{
								this.m_masterAttachmentOffsetHash[attachmentOffset.m_messageId + attachmentOffset.m_attachmentId] = attachmentOffset;
							}
						}
						else
						{
							if (!this.m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId))
							{
								this.m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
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
		/// Same as raiseAttachmentEvent for non-mail items, with three differences: the
		/// AttachmentID also records the item's class type, contact photos are never stripped by
		/// the filter, and every listed offset is keyed by its attachment id alone.
		/// </summary>
		private void raiseAttachmentEventObj(GenericMessageItem p_GenericItem, string p_mailBoxId, string p_folderId, string p_mailId, ArrayList p_attachOffsetList, IPMClassType p_objType, AttachFilterOptions p_oAttachFilter)
		{
			try
			{
				Mail mail = null;
				bool flag = p_GenericItem.Attachments != null;
				if (flag)
				{
					for (int i = 0; i < p_GenericItem.Attachments.Count; i++)
					{
						bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised)
						{
							break;
						}
						bool isEmbeded = ((Attachment)p_GenericItem.Attachments[i]).IsEmbeded;
						if (isEmbeded)
						{
							mail = ((Attachment)p_GenericItem.Attachments[i]).EmbeddedMessage as Mail;
							bool flag2 = !this.m_masterAttachmentOffsetHash.ContainsKey(((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID);
							if (flag2)
							{
								this.m_masterAttachmentOffsetHash[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID] = this.m_embededAttachmentOffset[((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID];
							}
						}
						string strAttachmentID = ((Attachment)p_GenericItem.Attachments[i]).Attachment_ID.m_strAttachmentID;
						((Attachment)p_GenericItem.Attachments[i]).Attachment_ID = new AttachmentID(this.m_ReaderGuid.ToString(), p_mailBoxId, p_folderId, p_mailId, strAttachmentID, p_objType);
						bool isEmbeded2 = ((Attachment)p_GenericItem.Attachments[i]).IsEmbeded;
						if (isEmbeded2)
						{
							((Attachment)p_GenericItem.Attachments[i]).Extension = ".eml";
						}
						else
						{
							bool flag3 = ((Attachment)p_GenericItem.Attachments[i]).AsArray != null;
							if (flag3)
							{
								((Attachment)p_GenericItem.Attachments[i]).FileSize = ((Attachment)p_GenericItem.Attachments[i]).AsArray.Length;
							}
						}
						bool flag4 = p_oAttachFilter != null;
						if (flag4)
						{
							bool flag5 = !((Attachment)p_GenericItem.Attachments[i]).AttachmentContactPhoto;
							if (flag5)
							{
								bool excludeAll = p_oAttachFilter.ExcludeAll;
								if (excludeAll)
								{
									((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
								}
								bool excludeSpecific = p_oAttachFilter.ExcludeSpecific;
								if (excludeSpecific)
								{
									bool flag6 = !string.IsNullOrEmpty(((Attachment)p_GenericItem.Attachments[i]).Extension) && p_oAttachFilter.ExtToExclude.ToLower().Contains(((Attachment)p_GenericItem.Attachments[i]).Extension.ToLower());
									if (flag6)
									{
										((Attachment)p_GenericItem.Attachments[i]).AsArray = null;
									}
								}
							}
						}
						bool flag7 = this.eGetAttachment != null;
						if (flag7)
						{
							this.eGetAttachment((Attachment)p_GenericItem.Attachments[i]);
						}
					}
				}
				bool flag8 = p_attachOffsetList != null;
				if (flag8)
				{
					foreach (object obj in p_attachOffsetList)
					{
						AttachmentOffset attachmentOffset = (AttachmentOffset)obj;
						bool isStopEventRaised2 = this.m_appVariables.isStopEventRaised;
						if (isStopEventRaised2)
						{
							break;
						}
						bool flag9 = !this.m_masterAttachmentOffsetHash.ContainsKey(attachmentOffset.m_attachmentId);
						if (flag9)
						{
							this.m_masterAttachmentOffsetHash[attachmentOffset.m_attachmentId] = attachmentOffset;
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
		/// Sets the shared stop flag that the scan loops and read methods check, and always returns
		/// true.
		/// </summary>
		public bool StopProcess()
		{
			this.raiseStopEvent(true);
			return true;
		}

		/// <summary>
		/// Clears the stop flag so the same reader can scan or read again after StopProcess.
		/// </summary>
		public void Reset()
		{
			this.raiseStopEvent(false);
		}

		/// <summary>
		/// The flag lives in m_appVariables, so Serialize saves it and DeSerialize clears it again
		/// after restoring.
		/// </summary>
		internal void raiseStopEvent(bool p_raiseEvent)
		{
			try
			{
				this.m_appVariables.isStopEventRaised = p_raiseEvent;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
		}

		/// <summary>
		/// Mailbox, folder, mail, attachment, progress and folder-completion events are raised
		/// during scans and fetches. Most methods that raise them neither raise nor count anything
		/// when no handler is attached.
		/// </summary>
		public event MailboxFound eGetMailbox;

		public event FolderFound eGetFolder;

		public event MailFound eGetMail;

		public event AttachmentFound eGetAttachment;

		public event UpdatePercentage eGetPercentage;

		public event FolderItemsCompletion eFolderItemsCompletion;

		/// <summary>
		/// Per-kind item events. The raise methods used during folder reads also require the
		/// matching flag in the scan object, while the Get...List methods raise them directly.
		/// </summary>
		public event DistributionListFound eventDistListFound;

		public event CalendarFound eventCalendarFound;

		public event ContactFound eventContactFound;

		public event TaskFound eventTaskFound;

		public event NoteFound eventNoteFound;

		public event JournalFound eventJournalFound;

		/// <summary>
		/// The public single-item readers wrap the private read methods and turn any exception into
		/// null. They take GetParams first and the ID second.
		/// </summary>
		public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
		{
			JournalItem result = null;
			try
			{
				result = this.readJournal(p_objJournalID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
		{
			NoteItem result = null;
			try
			{
				result = this.readNote(p_objNoteID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
		{
			TaskItem result = null;
			try
			{
				result = this.readTask(p_objTaskID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
		{
			ContactItem result = null;
			try
			{
				result = this.readContact(p_objContactID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
		{
			AppointmentItem result = null;
			try
			{
				result = this.readCalendar(p_objCalendarID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
		{
			Mail result = null;
			try
			{
				result = this.readMail(p_objMailId, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each contact and raises eventContactFound, counting only those raised. A null
		/// array throws inside the try and gives 0. Any exception ends the loop with the count so
		/// far. These list methods do not check the stop flag themselves, but the per-item reads
		/// return null once it is set.
		/// </summary>
		public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
		{
			uint result = 0U;
			try
			{
				foreach (ContactID p_objContactID in p_objContactIDs)
				{
					ContactItem contact = this.GetContact(p_objGetParams, p_objContactID);
					bool flag = contact != null && this.eventContactFound != null;
					if (flag)
					{
						this.eventContactFound(contact);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each appointment and raises eventCalendarFound, counting only those raised; the
		/// behaviour on errors and null input matches GetContactList.
		/// </summary>
		public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
		{
			uint result = 0U;
			try
			{
				foreach (AppointmentID p_objAppItemId in p_objCalendarIDs)
				{
					AppointmentItem calendar = this.GetCalendar(p_objGetParams, p_objAppItemId);
					bool flag = calendar != null && this.eventCalendarFound != null;
					if (flag)
					{
						this.eventCalendarFound(calendar);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each sticky note and raises eventNoteFound, counting only those raised; otherwise
		/// the same as GetContactList.
		/// </summary>
		public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
		{
			uint result = 0U;
			try
			{
				foreach (NoteID p_objNoteID in p_objNotesIDs)
				{
					NoteItem note = this.GetNote(p_objGetParams, p_objNoteID);
					bool flag = note != null && this.eventNoteFound != null;
					if (flag)
					{
						this.eventNoteFound(note);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each task and raises eventTaskFound, counting only those raised; otherwise the
		/// same as GetContactList.
		/// </summary>
		public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
		{
			uint result = 0U;
			try
			{
				foreach (TaskID p_objTaskID in p_objTaskIDs)
				{
					TaskItem task = this.GetTask(p_objGetParams, p_objTaskID);
					bool flag = task != null && this.eventTaskFound != null;
					if (flag)
					{
						this.eventTaskFound(task);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each journal item and raises eventJournalFound, counting only those raised;
		/// otherwise the same as GetContactList.
		/// </summary>
		public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
		{
			uint result = 0U;
			try
			{
				foreach (JournalID p_objJournalID in p_objJournalIDs)
				{
					JournalItem journal = this.GetJournal(p_objGetParams, p_objJournalID);
					bool flag = journal != null && this.eventJournalFound != null;
					if (flag)
					{
						this.eventJournalFound(journal);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
		{
			DistListItem result = null;
			try
			{
				result = this.readDistList(p_objDistributionListID, p_objGetParams);
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Reads each distribution list and raises eventDistListFound, counting only those raised;
		/// otherwise the same as GetContactList.
		/// </summary>
		public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
		{
			uint result = 0U;
			try
			{
				foreach (DistributionListID p_objContactID in p_objMailId)
				{
					DistListItem distributionList = this.GetDistributionList(p_objGetParams, p_objContactID);
					bool flag = distributionList != null && this.eventDistListFound != null;
					if (flag)
					{
						this.eventDistListFound(distributionList);
						result += 1U;
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Like GetContactList but for mail: the stop flag is checked after each read, and the loop
		/// ends as soon as it is seen, without raising that mail.
		/// </summary>
		public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
		{
			uint result = 0U;
			try
			{
				foreach (MailID p_objMailID in p_objMailId)
				{
					Mail mail = this.GetMail(p_objGetParams, p_objMailID);
					bool isStopEventRaised = this.m_appVariables.isStopEventRaised;
					if (isStopEventRaised)
					{
						break;
					}
					bool flag = mail != null;
					if (flag)
					{
						if (this.eGetMail != null)
						{
							this.eGetMail(mail);
							result += 1U;
						}
					}
				}
			}
			catch
			{
			}
			return result;
		}

		/// <summary>
		/// Exceptions are handled inside processFolderItems, which returns 0 on error.
		/// </summary>
		public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
		{
			uint result = 0U;
			result = this.processFolderItems(p_objFolderIds, p_objGetParams);
			return result;
		}

		/// <summary>
		/// MemberwiseClone copies field references. A clone shares m_appVariables, the offset
		/// tables, the stop flag and the event handlers with the original, and has the same reader
		/// GUID.
		/// </summary>
		public object Clone()
		{
			return base.MemberwiseClone();
		}

		/// <summary>
		/// Backed by g_bVerifyUnicode, which every constructor sets to true.
		/// </summary>
		public bool VerifyUnicode
		{
			get
			{
				return this.g_bVerifyUnicode;
			}
			set
			{
				this.g_bVerifyUnicode = value;
			}
		}

		/// <summary>
		/// Property over m_GUID. It is set by the path-taking constructors and by DeSerialize, and
		/// its string form starts every ID and .eml file name.
		/// </summary>
		public Guid m_ReaderGuid
		{
			get
			{
				return this.m_GUID;
			}
			set
			{
				this.m_GUID = value;
			}
		}

		/// <summary>
		/// Property over m_strFolderPath: the destination for .eml and .ics files. Scan returns
		/// false while it is null or empty.
		/// </summary>
		public string m_strDestFolderPath
		{
			get
			{
				return this.m_strFolderPath;
			}
			set
			{
				this.m_strFolderPath = value;
			}
		}

		public string m_strSrcFilePath
		{
			get
			{
				return this.m_strSrcFile;
			}
			set
			{
				this.m_strSrcFile = value;
			}
		}

		/// <summary>
		/// The shared scan state: table maps, mailboxes, public folders, the stop flag, scan
		/// options and helpers. DeSerialize replaces it as a whole.
		/// </summary>
		private ApplicationVariables m_appVariables;

		internal bool m_PreviewAll = false;

		/// <summary>
		/// Folder total built by getTotalFolderCount and the position counter; together they give
		/// advance-scan progress in readFoldersForAdvanceScan.
		/// </summary>
		internal int m_totalFoldersInEDB = 0;

		internal int m_currentFolderCountInEDB;

		/// <summary>
		/// Offsets of items by id, filled by raiseGenericMsgEvent and saved by Serialize.
		/// </summary>
		internal DBHash m_masterMessageOffsetHash = null;

		/// <summary>
		/// Offsets of attachments by id, filled by the attachment raise methods and read by
		/// GetAttachment.
		/// </summary>
		internal DBHash m_masterAttachmentOffsetHash = null;

		internal Dictionary<string, object> m_duplicateMail = new Dictionary<string, object>();

		/// <summary>
		/// Offsets of embedded messages for the item currently being processed, keyed by attachment
		/// id; checkEmbededAttachment creates it anew for each item.
		/// </summary>
		internal Hashtable m_embededAttachmentOffset = null;

		/// <summary>
		/// Attachment filter set by Scan or getFolder and applied by the per-item process methods.
		/// </summary>
		private AttachFilterOptions m_AttachFilter = null;

		public string m_strEdbPath = "";

		private bool g_bVerifyUnicode = true;

		internal Guid m_GUID;

		internal string m_strFolderPath;

		internal string m_strSrcFile;

		/// <summary>
		/// Static log4net logger named for the engine; the methods in this class log through
		/// ObjectHolder.m_objLogFile.
		/// </summary>
		internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("EDB Engine");
	}
}
