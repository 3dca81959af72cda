/*
 * Builds a reader engine for a database file and provides the helpers those engines share. The
 * CreateInstance overloads of EDBFactory pack their inputs into GenerateInstanceParams.
 * GenerateInstance then picks the engine class from an explicit version string, from the version
 * in the file header, or from a type string kept in a serialized file. DBHash keeps message and
 * attachment offsets either in its own hashtable or, when ApplicationVariables asks for
 * persistence, through its dbManager. ObjectHolder groups leaf pages per table under the shared
 * ObjectHolder_locker, then sorts and commits them and passes a table's leaf page numbers to
 * EdbTable. Failures are logged through one static log4net logger and returned as null or false,
 * not rethrown.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using Oyster.Math;
using PrinoVex.Recovery.Edb;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using log4net;
namespace EdbEngine
{
	/// <summary>
	/// Hashtable of offset records that can keep entries in memory or route them to a database
	/// table named by m_tableName. The choice depends on the persist, large-file and advanced-scan
	/// flags in the shared ApplicationVariables.
	/// </summary>
	[Serializable]
	public class DBHash : Hashtable
	{
		/// <summary>
		/// Shared application state read by every method here. Only the third constructor sets it.
		/// When it is null, GetObject and addToDB end in their catch blocks and return null or
		/// false.
		/// </summary>
		public ApplicationVariables m_appVariables;

		private bool IsTableCreated;

		/// <summary>
		/// Picks the query used by GetObject on the persisted path and is passed to the insert in
		/// addToDB. Only "EDBMESSAGEOFFSET" and "ATTACHMENTOFFSET" produce results on read; any
		/// other name gives null.
		/// </summary>
		private string m_tableName;

		/// <summary>
		/// Raised by one after each insert call in addToDB. Nothing in this class resets it.
		/// </summary>
		internal int m_intTransactionSize;

		/// <summary>
		/// Typed string overload beside Hashtable's object indexer. Reads follow the rules of
		/// GetObject. Writes are dropped when the key is already in the in-memory table, so the
		/// first value stored for a key stays.
		/// </summary>
		public object this[string key]
		{
			get
			{
				return GetObject(key);
			}
			set
			{
				if (!ContainsKey(key))
				{
					addToDB(key, value);
				}
			}
		}

		public DBHash()
		{
			IsTableCreated = false;
			m_appVariables = null;
			m_tableName = string.Empty;
			m_intTransactionSize = 0;
		}

		/// <summary>
		/// Serialization constructor required by Hashtable's ISerializable support. The base
		/// restores the stored entries, and this class's own fields fall back to their defaults
		/// here.
		/// </summary>
		public DBHash(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
			IsTableCreated = false;
			m_appVariables = null;
			m_tableName = string.Empty;
			m_intTransactionSize = 0;
		}

		public DBHash(ApplicationVariables p_appVariables, string p_tableName)
		{
			IsTableCreated = false;
			m_appVariables = null;
			m_tableName = string.Empty;
			m_intTransactionSize = 0;
			m_appVariables = p_appVariables;
			m_tableName = p_tableName;
		}

		/// <summary>
		/// Returns null after a stop request. With persistence on, the entry is read back from this
		/// table's database table.
		/// </summary>
		public object GetObject(string key)
		{
			object result = null;
			try
			{
				if (m_appVariables.isStopEventRaised)
				{
					return result;
				}
				if (!m_appVariables.m_blPersist)
				{
					if (ContainsKey(key))
					{
						result = base[key];
					}
					return result;
				}
				// Dispatches on the table name to the matching dbManager lookup. For an
				// unrecognized name the data set stays null and the method returns null.
				System.Data.DataSet dataSet = (m_tableName == "EDBMESSAGEOFFSET") ? m_appVariables.dbManager.GetMessageOffsetById(key) : ((m_tableName == "ATTACHMENTOFFSET") ? m_appVariables.dbManager.GetAttachmentOffsetById(key) : null);
				if (dataSet != null)
				{
					// Each row overwrites result, so with several rows the last row wins. With
					// zero rows the result is null.
					foreach (System.Data.DataRow row in dataSet.Tables[0].Rows)
					{
						// Column mapping for a message row: 2 is the page number, 3 the record
						// offset, 6 the flag, 4 the size, 1 the message type and 5 the table name.
						// For an attachment row, column 2 is the table name, the lookup key is the
						// attachment id and column 1 is the message id.
						result = (m_tableName == "EDBMESSAGEOFFSET") ? ((object)new EdbMessageOffset(Convert.ToInt32(row[2]), Convert.ToInt16(row[3]), Convert.ToInt16(row[6]), Convert.ToInt16(row[4]), row[1] as string, row[5] as string)) : new AttachmentOffset(row[2] as string, key, row[1] as string, null);
					}
				}
				return result;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Info(ex.Message);
				ObjectHolder.m_objLogFile.Info(ex.StackTrace);
				return result;
			}
		}

		public bool addToDB(object key, object value)
		{
			bool result = false;
			bool flag;
			try
			{
				flag = true;
				// In-memory mode is used only when neither persistence nor the large-file flag is
				// set.
				if (!m_appVariables.m_blPersist && !m_appVariables.m_bIsLargeFile)
				{
					// Because key is typed object, this resolves to Hashtable's own object indexer
					// rather than the string overload above, so the value is stored directly. The
					// method still returns false on this path.
					this[key] = value;
					return result;
				}
				// On the database path, records are written only while an advanced scan is
				// running. Otherwise nothing is stored and the method returns false.
				if (!m_appVariables.m_bIsAdvanceScanInProgress)
				{
					return result;
				}
				try
				{
					int num = 0;
					flag = m_appVariables.dbManager.AddAttachmentNdMessageOfsetToDB(key, value, m_tableName);
					m_intTransactionSize++;
					// Success is reported once the insert call returns without throwing. Its own
					// return value, kept in flag, does not affect the result.
					result = true;
					if (num != 1)
					{
						ObjectHolder.m_objLogFile.Info("Error in inserting record :");
					}
					return result;
				}
				catch (Exception ex)
				{
					ObjectHolder.m_objLogFile.Error("insert values");
					ObjectHolder.m_objLogFile.Error(ex.Message);
					ObjectHolder.m_objLogFile.Error(ex.StackTrace);
					return result;
				}
			}
			catch (Exception ex2)
			{
				result = false;
				ObjectHolder.m_objLogFile.Debug(ex2.Message);
				ObjectHolder.m_objLogFile.Debug(ex2.StackTrace);
				return result;
			}
		}
	}
	/// <summary>
	/// Location of one message record: page number, offset within the page, record size and a flag,
	/// plus the message type and source table strings. GetObject rebuilds it from a database row.
	/// </summary>
	[Serializable]
	public class EdbMessageOffset
	{
		internal int m_PageNo;

		internal short m_recOffset;

		internal short m_valFlag;

		internal short m_recSize;

		internal string m_MessageType;

		internal string m_TableName;

		public EdbMessageOffset()
		{
		}

		public EdbMessageOffset(int m_PageNo, short m_recOffset, short m_valFlag, short m_recSize, string m_MessageType, string m_TableName)
		{
			this.m_PageNo = m_PageNo;
			this.m_recOffset = m_recOffset;
			this.m_valFlag = m_valFlag;
			this.m_recSize = m_recSize;
			this.m_MessageType = m_MessageType;
			this.m_TableName = m_TableName;
		}
	}
	/// <summary>
	/// Links an attachment id to its message id and source table. GetObject builds it from a
	/// database row, with the lookup key as the attachment id.
	/// </summary>
	[Serializable]
	public class AttachmentOffset
	{
		internal string m_messageId;

		internal string m_attachmentId;

		internal string m_TableName;

		public AttachmentOffset()
		{
		}

		public AttachmentOffset(string m_TableName, string m_attachmentId, string m_messageId, string m_attachmentName)
		{
			this.m_attachmentId = m_attachmentId;
			this.m_TableName = m_TableName;
			this.m_messageId = m_messageId;
		}
	}
	/// <summary>
	/// Plain pair of a folder id and a mailbox id, both null until set through the second
	/// constructor.
	/// </summary>
	[Serializable]
	public class PublicFolderParams
	{
		internal string folderId;

		internal string mailboxId;

		public PublicFolderParams()
		{
			folderId = null;
			mailboxId = null;
		}

		public PublicFolderParams(string folderId, string mailboxId)
		{
			this.folderId = null;
			this.mailboxId = null;
			this.folderId = folderId;
			this.mailboxId = mailboxId;
		}
	}
	/// <summary>
	/// Factory that turns any of its CreateInstance inputs into GenerateInstanceParams and
	/// delegates the choice of engine to GenerateInstance. Every overload logs errors and returns
	/// null instead of throwing.
	/// </summary>
	public class EDBFactory : IReaderFactory2
	{
		/// <summary>
		/// Refuses every type lookup. The formatter in getReaderType therefore fails with
		/// SerializationException on any stream whose content needs a type to be bound.
		/// </summary>
		private sealed class StringOnlyBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				throw new SerializationException("Unexpected type in reader type file: " + typeName);
			}
		}

		/// <summary>
		/// Sets source, destination and version string without create params. With all three
		/// non-empty, GenerateInstance takes its explicit-version branch.
		/// </summary>
		public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strFileType, string p_strkey)
		{
			GenerateInstanceParams generateInstanceParams = null;
			IEDBEngine iEDBEngine = null;
			try
			{
				generateInstanceParams = new GenerateInstanceParams();
				generateInstanceParams.m_strSourcePath = p_strEdbPath;
				generateInstanceParams.m_DestFolderPath = p_strDestFolderPath;
				generateInstanceParams.m_strFileType = p_strFileType;
				generateInstanceParams.m_strkey = p_strkey;
				iEDBEngine = GenerateInstance(generateInstanceParams);
				generateInstanceParams = null;
				return iEDBEngine;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance+srcPath+destPath+fileType]");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return iEDBEngine;
			}
		}

		/// <summary>
		/// Leaves the version string empty, so GenerateInstance reads the version from the file
		/// header. The CreateParam is built because the header reader takes its input from it.
		/// </summary>
		public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strkey)
		{
			GenerateInstanceParams generateInstanceParams = null;
			IEDBEngine iEDBEngine = null;
			try
			{
				generateInstanceParams = new GenerateInstanceParams();
				generateInstanceParams.m_strSourcePath = p_strEdbPath;
				generateInstanceParams.m_DestFolderPath = p_strDestFolderPath;
				generateInstanceParams.m_strkey = p_strkey;
				generateInstanceParams.m_objCreateParams = new CreateParam();
				generateInstanceParams.m_objCreateParams.m_strSourcePath = p_strEdbPath;
				generateInstanceParams.m_objCreateParams.m_strDestinationPath = p_strDestFolderPath;
				iEDBEngine = GenerateInstance(generateInstanceParams);
				generateInstanceParams = null;
				return iEDBEngine;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:srcPath+DestPath]");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return null;
			}
		}

		/// <summary>
		/// Source and destination stay empty, so GenerateInstance falls through to its
		/// deserialization branch.
		/// </summary>
		public override IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strkey)
		{
			GenerateInstanceParams generateInstanceParams = null;
			IEDBEngine iEDBEngine = null;
			try
			{
				generateInstanceParams = new GenerateInstanceParams();
				generateInstanceParams.m_objDeSerialiseParams = p_objDeSerialiseParams;
				generateInstanceParams.m_strkey = p_strkey;
				iEDBEngine = GenerateInstance(generateInstanceParams);
				generateInstanceParams = null;
				return iEDBEngine;
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:DeSerialiseParams]");
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				return iEDBEngine;
			}
		}

		public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
		{
			GenerateInstanceParams generateInstanceParams = null;
			IEDBEngine iEDBEngine = null;
			string text = string.Empty;
			try
			{
				try
				{
					// Matches the runtime type by its full name in upper case. Only that subtype
					// carries a dedicated stream path, in m_stmFilePath.
					if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == "TORTEZA.MAILEXAMINERCOMMON.EDBCREATEPARAM")
					{
						text = (p_objCreateInstanceParams as EDBCreateParam).m_stmFilePath;
					}
					// When no stream path was given, the first entry of m_ExtraFilesPath is used
					// instead. A null argument throws here and is only logged, and the next
					// dereference then sends control to the outer catch, which returns null.
					if (string.IsNullOrEmpty(text) && p_objCreateInstanceParams.m_ExtraFilesPath != null && p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0)
					{
						text = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();
					}
				}
				catch (Exception ex)
				{
					ObjectHolder.m_objLogFile.Error(ex.Message + "check for stm path [CreateInstance:CreateParam]");
					ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
				}
				generateInstanceParams = new GenerateInstanceParams();
				// A deserialization file path takes priority. Otherwise the create params go
				// through as given, and an empty m_strFileType sends GenerateInstance to the
				// header-reading branch.
				if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
				{
					DeSerialiseParams m_objDeSerialiseParams = default(DeSerialiseParams);
					m_objDeSerialiseParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
					m_objDeSerialiseParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
					m_objDeSerialiseParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
					m_objDeSerialiseParams.m_strType = p_objCreateInstanceParams.m_strFileType;
					generateInstanceParams.m_objDeSerialiseParams = m_objDeSerialiseParams;
					generateInstanceParams.m_strkey = p_strkey;
					generateInstanceParams.m_strSTMPath = text;
				}
				else
				{
					generateInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
					generateInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
					generateInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;
					generateInstanceParams.m_strkey = p_strkey;
					generateInstanceParams.m_strSTMPath = text;
					generateInstanceParams.m_objCreateParams = p_objCreateInstanceParams;
				}
				iEDBEngine = GenerateInstance(generateInstanceParams);
				return iEDBEngine;
			}
			catch (Exception ex2)
			{
				ObjectHolder.m_objLogFile.Error(ex2.Message + "[CreateInstance:CreateParam]");
				ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
				return iEDBEngine;
			}
		}

		/// <summary>
		/// Chooses among three branches in order: source, destination and version string all set;
		/// then source and destination only; then a deserialization file path. If none applies,
		/// null is returned. Each branch catches its own errors and returns null.
		/// </summary>
		private IEDBEngine GenerateInstance(GenerateInstanceParams p_oInstanceParams)
		{
			IEDBEngine iEDBEngine = null;
			try
			{
				if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath) && !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
				{
					try
					{
						if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
						{
							// Upper-cases the version string and fixes the page size per version.
							// For example, "2007" gives Edb2007 with 8192. Both "2013" and "2016"
							// give Edb2013 with 32768. Any other string throws EdbException, which
							// the catch below turns into null.
							switch (p_oInstanceParams.m_strFileType.ToUpper())
							{
							case "2003":
								iEDBEngine = new Edb2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_strSTMPath, p_oInstanceParams.m_DestFolderPath, 4096, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
								break;
							case "2007":
								iEDBEngine = new Edb2007(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 8192, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
								break;
							case "2010":
								iEDBEngine = new Edb2010(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
								break;
							case "2016":
								iEDBEngine = new Edb2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
								break;
							case "2013":
								iEDBEngine = new Edb2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
								break;
							default:
								throw new EdbException(3758096394u, "Unknown EDB file format with Size " + 0);
							}
						}
					}
					catch (Exception ex)
					{
						ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:srcPath+DestPath+FileType]747");
						ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
						return null;
					}
				}
				else if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath))
				{
					try
					{
						int p_intFileVersion = 0;
						EdbHelper edbHelper = new EdbHelper();
						// The header supplies both the page size, as the return value, and the
						// format version, through the out argument.
						int p_intPageSize = edbHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out p_intFileVersion);
						// Version ranges are tested from low to high, each upper bound inclusive.
						// A version up to EXCHANGE2003 gives Edb2003, and one above EXCHANGE2010
						// up to EXCHANGE2013 gives Edb2013. EXCHANGE2016 matches only by exact
						// equality, so any value between the 2013 and 2016 bounds, or above 2016,
						// throws.
						if (p_intFileVersion <= (int)FormatVersion.EXCHANGE2003)
						{
							iEDBEngine = new Edb2003(p_oInstanceParams.m_objCreateParams, p_intPageSize, p_oInstanceParams.m_strkey);
							ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
						}
						else if (p_intFileVersion > (int)FormatVersion.EXCHANGE2003 && p_intFileVersion <= (int)FormatVersion.EXCHANGE2007)
						{
							iEDBEngine = new Edb2007(p_oInstanceParams.m_objCreateParams, p_intPageSize, p_oInstanceParams.m_strkey);
							ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
						}
						else if (p_intFileVersion > (int)FormatVersion.EXCHANGE2007 && p_intFileVersion <= (int)FormatVersion.EXCHANGE2010)
						{
							iEDBEngine = new Edb2010(p_oInstanceParams.m_objCreateParams, p_intPageSize, p_oInstanceParams.m_strkey);
							ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
						}
						else if (p_intFileVersion > (int)FormatVersion.EXCHANGE2010 && p_intFileVersion <= (int)FormatVersion.EXCHANGE2013)
						{
							iEDBEngine = new Edb2013(p_oInstanceParams.m_objCreateParams, p_intPageSize, p_oInstanceParams.m_strkey);
							ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
						}
						else if (p_intFileVersion == (int)FormatVersion.EXCHANGE2016)
						{
							iEDBEngine = new Edb2013(p_oInstanceParams.m_objCreateParams, p_intPageSize, p_oInstanceParams.m_strkey);
							ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
						}
						else
						{
							throw new EdbException(3758096394u, "Unknown EDB file format with Size " + p_intFileVersion);
						}
						edbHelper = null;
					}
					catch (Exception ex2)
					{
						ObjectHolder.m_objLogFile.Error(ex2.Message + "[GenerateInstance:srcPath+destPath]");
						ObjectHolder.m_objLogFile.Error(ex2.StackTrace.ToString());
						return null;
					}
				}
				else if (!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))
				{
					string text = string.Empty;
					// An explicit type string wins. Otherwise the type is read back from the
					// serialized file by getReaderType. An empty result skips the switch, and null
					// is returned.
					text = ((!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType)) ? p_oInstanceParams.m_objDeSerialiseParams.m_strType : getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath));
					try
					{
						if (!string.IsNullOrEmpty(text))
						{
							switch (text.ToUpper())
							{
							case "2003":
								iEDBEngine = new Edb2003(p_oInstanceParams.m_objDeSerialiseParams, 4096, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
								break;
							case "2007":
								iEDBEngine = new Edb2007(p_oInstanceParams.m_objDeSerialiseParams, 8192, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
								break;
							case "2010":
								iEDBEngine = new Edb2010(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
								break;
							case "2016":
								iEDBEngine = new Edb2013(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
								break;
							case "2013":
								iEDBEngine = new Edb2013(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);
								ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
								break;
							default:
								throw new EdbException(3758096394u, "Unknown EDB file format with Size " + 0);
							}
						}
					}
					catch (Exception ex3)
					{
						ObjectHolder.m_objLogFile.Error(ex3.Message + "[GenerateInstance:DeSerialiseParams]");
						ObjectHolder.m_objLogFile.Error(ex3.StackTrace.ToString());
						return null;
					}
				}
			}
			catch (Exception ex4)
			{
				ObjectHolder.m_objLogFile.Error(ex4.Message + "[GenerateInstance]");
				ObjectHolder.m_objLogFile.Error(ex4.StackTrace.ToString());
			}
			return iEDBEngine;
		}

		/// <summary>
		/// Reads a single string from a file written by BinaryFormatter. Returns an empty string
		/// when the path is empty, the file does not exist, or deserialization or the cast to
		/// string fails. Failures are logged, and the finally block closes the stream in every
		/// case.
		/// </summary>
		public string getReaderType(string f_filePath)
		{
			Stream stream = null;
			string result = string.Empty;
			try
			{
				BinaryFormatter binaryFormatter = new BinaryFormatter();
				binaryFormatter.Binder = new StringOnlyBinder();
				if (string.IsNullOrEmpty(f_filePath))
				{
					stream?.Close();
					return result;
				}
				if (!File.Exists(f_filePath))
				{
					return result;
				}
				stream = File.Open(f_filePath, FileMode.Open);
				result = (string)binaryFormatter.Deserialize(stream);
			}
			catch (Exception ex)
			{
				ObjectHolder.m_objLogFile.Error(ex.Message);
				ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
			}
			finally
			{
				stream?.Close();
			}
			return result;
		}

		private static bool CloseEDBEngine()
		{
			bool result = false;
			return result;
		}
	}
	/// <summary>
	/// Carries the inputs for GenerateInstance. Strings default to empty so that its IsNullOrEmpty
	/// tests treat unset fields as missing.
	/// </summary>
	public class GenerateInstanceParams
	{
		internal string m_strSourcePath;

		internal string m_strSTMPath;

		internal string m_strFileType;

		internal string m_DestFolderPath;

		/// <summary>
		/// Struct, so when unset it holds default values, and GenerateInstance can read its fields
		/// without a null check.
		/// </summary>
		internal DeSerialiseParams m_objDeSerialiseParams;

		internal CreateParam m_objCreateParams;

		internal IReader2 m_objReader2;

		internal string m_strkey;

		internal GenerateInstanceParams()
		{
			m_strSourcePath = string.Empty;
			m_strSTMPath = string.Empty;
			m_strFileType = string.Empty;
			m_DestFolderPath = string.Empty;
			m_objCreateParams = null;
			m_objReader2 = null;
			m_strkey = string.Empty;
		}
	}
	/// <summary>
	/// Static helpers for leaf-page bookkeeping plus the logger used across this namespace. Access
	/// to the page collections is serialized on ApplicationVariables.ObjectHolder_locker.
	/// </summary>
	[Serializable]
	internal class ObjectHolder
	{
		internal static ILog m_objLogFile = LogManager.GetLogger("");

		private ApplicationVariables m_appVariables;

		internal ObjectHolder(ApplicationVariables p_appVariables)
		{
			m_appVariables = null;
			m_appVariables = p_appVariables;
		}

		/// <summary>
		/// Builds an id by appending the count to a fixed prefix. For example, 5 gives
		/// "STMATTACH5".
		/// </summary>
		internal static string generateSTMAttachmentID(int p_count)
		{
			return "STMATTACH" + p_count;
		}

		/// <summary>
		/// Groups a leaf page under its FDP number inside the given table. The first page for an
		/// FDP creates a new collection holding that key and page. Later pages are added to the
		/// existing collection, and the result is taken from that Add. An entry stored as null
		/// leaves the result false without logging.
		/// </summary>
		private bool AddToCollection(int p_intPageNumber, int p_intFDPNo, IntX p_ixFinalKey, ref Hashtable p_hshTableIDs)
		{
			bool result = false;
			LeafNodeDictionaryCollection<IntX, int> value = null;
			try
			{
				lock (m_appVariables.ObjectHolder_locker)
				{
					if (!p_hshTableIDs.ContainsKey(p_intFDPNo))
					{
						try
						{
							value = new LeafNodeDictionaryCollection<IntX, int>(m_appVariables);
							value.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber);
							p_hshTableIDs.Add(p_intFDPNo, value);
							result = true;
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
							value = (LeafNodeDictionaryCollection<IntX, int>)p_hshTableIDs[p_intFDPNo];
							if (value != null)
							{
								if (value.Add(p_intFDPNo, p_ixFinalKey, p_intPageNumber))
								{
									result = true;
								}
								else
								{
									result = false;
									m_objLogFile.Info("Error updating leaf page collection");
								}
							}
						}
						catch (Exception ex2)
						{
							result = false;
							m_objLogFile.Error(ex2.Message);
							m_objLogFile.Error(ex2.StackTrace);
						}
					}
				}
			}
			catch (Exception ex3)
			{
				m_objLogFile.Error(ex3.Message);
				m_objLogFile.Error(ex3.StackTrace);
			}
			return result;
		}

		public static bool CommitTransaction(Hashtable p_hshPages, ApplicationVariables p_appVariables)
		{
			bool result = false;
			try
			{
				lock (p_appVariables.ObjectHolder_locker)
				{
					foreach (LeafNodeDictionaryCollection<IntX, int> leafNodeDictionaryCollection in p_hshPages.Values)
					{
						// A stop request ends the loop early. The method still returns true, so
						// callers cannot tell a partial commit from a full one. Only an exception
						// gives false.
						if (p_appVariables.isStopEventRaised)
						{
							break;
						}
						leafNodeDictionaryCollection.Commit();
						continue;
					}
					result = true;
				}
			}
			catch (Exception ex)
			{
				m_objLogFile.Error(ex.Message);
				m_objLogFile.Error(ex.StackTrace);
			}
			return result;
		}

		public static bool SortAllKeysArrayLists(Hashtable p_hshPages, ApplicationVariables m_appVariables)
		{
			// Null or empty input returns true straight away, without taking the lock.
			if (p_hshPages == null || p_hshPages.Count == 0)
			{
				return true;
			}
			bool result = false;
			try
			{
				lock (m_appVariables.ObjectHolder_locker)
				{
					foreach (LeafNodeDictionaryCollection<IntX, int> value in p_hshPages.Values)
					{
						// As in CommitTransaction, a stop ends the loop but the method still
						// reports success.
						if (m_appVariables.isStopEventRaised)
						{
							break;
						}
						value.SortAllArrayLists();
					}
					return result = true;
				}
			}
			catch (Exception ex)
			{
				result = false;
				m_objLogFile.Error(ex.Message);
				m_objLogFile.Error(ex.StackTrace);
				return result;
			}
		}

		/// <summary>
		/// Maps the table name to its id, then collects every leaf page number recorded for that id
		/// and gives the list to EdbTable for reading. Returns false only when the read fails or an
		/// exception occurs. A name that is not found is logged and still returns true, and so does
		/// an empty page list.
		/// </summary>
		public static bool ReadTableLeafPages(string p_strTableName, ApplicationVariables p_appVariables)
		{
			bool result = true;
			LeafNodeDictionaryCollection<IntX, int> leafNodeDictionaryCollection = null;
			ArrayList arrayList = new ArrayList();
			EdbTable edbTable = null;
			try
			{
				if (p_appVariables.m_hshTabNameMap.ContainsKey(p_strTableName))
				{
					int key = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
					if (p_appVariables.m_hshEDBTable.ContainsKey(key))
					{
						edbTable = (EdbTable)p_appVariables.m_hshEDBTable[key];
					}
					leafNodeDictionaryCollection = (LeafNodeDictionaryCollection<IntX, int>)p_appVariables.m_hshLeafPages[key];
					arrayList.Clear();
					for (int i = 0; i < leafNodeDictionaryCollection.g_iTotalCollectionCount; i++)
					{
						if (p_appVariables.isStopEventRaised)
						{
							break;
						}
						// When there are no per-slot key lists, the collection's own full page
						// list is used and the loop stops.
						if (leafNodeDictionaryCollection.m_arlLocalKeys == null)
						{
							arrayList = leafNodeDictionaryCollection.GetAllLeafPages();
							break;
						}
						// A null slot ends the scan, so slots after the first null slot are not
						// read.
						if (leafNodeDictionaryCollection.m_arlLocalKeys[i] == null)
						{
							break;
						}
						for (int j = 0; j < leafNodeDictionaryCollection.m_arlLocalKeys[i].Count; j++)
						{
							IntX key2 = (IntX)leafNodeDictionaryCollection.m_arlLocalKeys[i][j];
							// Looks up each stored key and keeps only the page number. The second
							// out value is discarded.
							leafNodeDictionaryCollection.Search(key2, out int pgno, out int _);
							arrayList.Add(pgno);
						}
					}
					if (arrayList.Count != 0 && arrayList != null)
					{
						edbTable.m_strTableName = p_strTableName;
						// Init must run with the page list before ReadLeafPagesForTable, which
						// receives the same list by reference.
						edbTable.Init(arrayList);
						if (!edbTable.ReadLeafPagesForTable(ref arrayList))
						{
							result = false;
							m_objLogFile.Info("Error in reading " + p_strTableName + "table");
						}
						else
						{
							result = true;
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
				result = false;
				m_objLogFile.Error(ex.Message);
				m_objLogFile.Error(ex.StackTrace);
			}
			return result;
		}
	}
}
namespace PrinoVex.Recovery.Edb
{
	/// <summary>
	/// Work item for one scan thread: start and end offsets into the shared FileStream and the
	/// ManualResetEvent it signals when finished. The properties expose the same fields read-only.
	/// </summary>
	public class AdvScanThreadParam
	{
		public long m_lngStartOffset;

		public long m_lngEndOffset;

		public FileStream m_fileStream;

		public ManualResetEvent m_objDonEvent;

		public long StartOffset => m_lngStartOffset;

		public long EndOffset => m_lngEndOffset;

		public ManualResetEvent DoneEvent => m_objDonEvent;

		public AdvScanThreadParam(long p_lngStartOffset, long p_lngEndOffset, FileStream p_FileStream, ManualResetEvent p_objDoneEvent)
		{
			m_lngStartOffset = p_lngStartOffset;
			m_lngEndOffset = p_lngEndOffset;
			m_fileStream = p_FileStream;
			m_objDonEvent = p_objDoneEvent;
		}
	}
	/// <summary>
	/// Plain data holder for one branch record: the common and local key sizes, the local key text
	/// and the child page number. It has no behaviour of its own.
	/// </summary>
	internal class BranchRecord
	{
		internal ushort m_ui16CommonPgKeySize;

		internal ushort m_ui16LocalPgKeySz;

		internal string m_strLocalPgKey;

		internal int m_intChildPgNo;
	}
}
