/*
 * Turns a create request into an Exchange database reader chosen by version. Both public
 * CreateInstance overloads pack their inputs into an InstanceParams and hand it to
 * CreateReaderInstance. That method picks one of three routes by which fields are filled: a named
 * file type, a page size read from the file header, or a type string read back from a saved file
 * through getReaderType. Each route builds EdbLog2003, EdbLog2010 or EdbLog2013. Exceptions along
 * the way are logged through ObjectHolder.m_objLogFile and turn into a null result instead of
 * reaching the caller.
 */
using System;
using System.Runtime.CompilerServices;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using EdbEngine;
using PrinoVex.Recovery.Edb;

namespace EdbLogReader
{
    public class EdbLogFactory : IReaderFactory2
    {
        /// <summary>
        /// To CreateInstance -- called by CORE
        /// </summary>
        /// <param name="p_objCreateInstanceParams">CreateParams class object</param>
        /// <param name="p_strkey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            // objOutInstance stays null unless CreateReaderInstance returns a reader, so null is
            // the caller's only sign of failure.
            InstanceParams p_oInstanceParams = null; EdbLogReader objOutInstance = null;
            DeSerialiseParams objDeserialiseParams;
            string strSTMPath = string.Empty;
            try
            {
                // The runtime type name is matched exactly, ignoring case, so only an object whose
                // own class is EDBCreateParam supplies m_stmFilePath. An instance of a subclass
                // skips this and falls back to the extra files list.
                if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == "TORTEZA.MAILEXAMINERCOMMON.EDBCREATEPARAM")
                {
                    strSTMPath = (p_objCreateInstanceParams as EDBCreateParam).m_stmFilePath;
                }
                // When no dedicated .stm path was given, the first entry of m_ExtraFilesPath is
                // used instead. A null argument fails here and is only logged; the second try
                // block then fails on the same null, logs again and returns null.
                if (string.IsNullOrEmpty(strSTMPath) && p_objCreateInstanceParams.m_ExtraFilesPath != null && p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0)
                {
                    strSTMPath = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "check for stm path [CreateInstance:CreateParam]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            try
            {
                
                // processing de-Serialisation
                p_oInstanceParams = new InstanceParams();

                //Processing De-Serialise process //
                if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
                {
                    // A deserialise file path takes precedence over everything else. Only the
                    // deserialise details, key and .stm path are copied. Source, destination and
                    // type stay empty from the InstanceParams constructor, which steers
                    // CreateReaderInstance past its first two routes into the deserialise route.
                    objDeserialiseParams = new DeSerialiseParams();
                    objDeserialiseParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                    objDeserialiseParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
                    objDeserialiseParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    // A non-empty file type here is used in place of the type saved in the
                    // deserialise file.
                    objDeserialiseParams.m_strType = p_objCreateInstanceParams.m_strFileType;
                    ///Edb Specific
                    p_oInstanceParams.m_objDeSerialiseParams = objDeserialiseParams;
                    p_oInstanceParams.m_strkey = p_strkey;
                    p_oInstanceParams.m_strSTMPath = strSTMPath;
                }
                else //Processing Normal Instatiation process //
                {
                    // The header branch of CreateReaderInstance reads the file header from
                    // m_objCreateParams when no file type is given.
                    p_oInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    p_oInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
                    p_oInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;
                    p_oInstanceParams.m_strkey = p_strkey;
                    p_oInstanceParams.m_strSTMPath = strSTMPath;
                    // The whole request is passed on, not just its paths, because the header route
                    // and the 2003 case build from it directly.
                    p_oInstanceParams.m_objCreateParams = p_objCreateInstanceParams;
                }
                objOutInstance = CreateReaderInstance(p_oInstanceParams);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:CreateParam]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return objOutInstance;
        }

        /// <summary>
        /// To CreateInstance -- called for automation process
        /// </summary>
        /// <param name="p_strSourcePath">selected path for scanning</param>
        /// <param name="p_strDestFolderPath">selected destination path</param>
        /// <param name="p_strFileType">selected file type</param>
        /// <param name="p_strKey">license Key</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey)
        {
            // m_objDeSerialiseParams is not set here. With an empty source path, the deserialise
            // branch reads the null m_objDeSerialiseParams; that error is logged and null is
            // returned.
            InstanceParams p_oInstanceParams = null; EdbLogReader objOutInstance = null;
            try
            {
                p_oInstanceParams = new InstanceParams();
                p_oInstanceParams.m_strSourcePath = p_strSourcePath;
                p_oInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                p_oInstanceParams.m_strFileType = p_strFileType;
               p_oInstanceParams.m_strkey = p_strKey;
                // This fresh CreateParam holds only source, destination and type plus whatever its
                // constructor sets, so the 2003 case and the header route see nothing else from
                // this overload.
                CreateParam objCreateParams = new CreateParam();
                objCreateParams.m_strSourcePath = p_strSourcePath;
                objCreateParams.m_strDestinationPath = p_strDestFolderPath;
                objCreateParams.m_strFileType = p_strFileType;
                p_oInstanceParams.m_objCreateParams = objCreateParams;
                objOutInstance = CreateReaderInstance(p_oInstanceParams);
                p_oInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance+srcPath+destPath+fileType]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return objOutInstance;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private EdbLogReader CreateReaderInstance(InstanceParams p_oInstanceParams)
        {
            EdbLogReader objOutInstance = null;
            try
            {
                // Routes are tried in order: source, destination and type all set; then source and
                // destination only; otherwise the deserialise route. A set source with an empty
                // destination therefore also lands in the deserialise route.
                if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath) && !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                {
                    try
                    {                 
                        if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                        {
                            // 2003 and 2007 share EdbLog2003 and differ only in page size, 4096
                            // against 8192. 2010 and 2013 both use 32768 but separate classes. An
                            // unknown version throws, the inner catch logs it, and null is
                            // returned. 2003 is built from the create params, which name its .stm
                            // (m_ExtraFilesPath), the attachments' content.
                            switch (p_oInstanceParams.m_strFileType.ToUpper())
                            {
                                case "2003":
                                    objOutInstance = new EdbLog2003(p_oInstanceParams.m_objCreateParams, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    // Version lines go through the same Error call as the
                                    // failures, so they appear wherever errors are logged.
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;

                                case "2007":
                                    objOutInstance = new EdbLog2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;

                                case "2010":
                                    objOutInstance = new EdbLog2010(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;

                                case "2013":
                                    objOutInstance = new EdbLog2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2013, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;
                                default:
                                    // The message says size 0 because this route reads no page
                                    // size; it is the type text that matched no case.
                                    throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size 0");
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:srcPath+DestPath+FileType]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        // Returning here bypasses the outer catch, so a failure in this route is
                        // logged once, under this route's own tag.
                        return null;
                    }
                }
                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath))
                {
                    try
                    {
                        // dynamically identify file format
                        int iPgSize = 0;
                        EdbHelper objHelper = new EdbHelper();
                        // ReadFileHeader reports the page size through iPgSize and returns a
                        // second value, int_maxPageLmt. The chosen reader receives that value in
                        // the position where the other routes pass a fixed page size.
                        int int_maxPageLmt = objHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out iPgSize);
                        // The first test reduces to iPgSize <= EXCHANGE2007, so any smaller value,
                        // including zero or a negative one, selects the 2003 reader. The ranges
                        // run upward with no gaps: up to EXCHANGE2007, then up to EXCHANGE2010,
                        // then up to EXCHANGE2013, and anything larger is rejected. For a size
                        // just above EXCHANGE2007 but not above EXCHANGE2010, both sides of the
                        // first test fail and the second test picks EdbLog2010.
                        if (iPgSize <= Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2003) || iPgSize > Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2003) && iPgSize <= Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2007))
                        {
                            objOutInstance = new EdbLog2003(p_oInstanceParams.m_objCreateParams, int_maxPageLmt, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                        }
                        else if (iPgSize > Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2007) && iPgSize <= Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2010))
                        {
                            objOutInstance = new EdbLog2010(p_oInstanceParams.m_objCreateParams, int_maxPageLmt, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                        }
                        else if (iPgSize > Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2010) && iPgSize <= Convert.ToInt32(EdbEngine.FormatVersion.EXCHANGE2013))
                        {
                            objOutInstance = new EdbLog2013(p_oInstanceParams.m_objCreateParams, int_maxPageLmt, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                        }

                        else
                        {
                            // Unlike the named-type routes, this message carries the page size
                            // that matched no range.
                            throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + iPgSize.ToString());
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:srcPath+destPath]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        return null;
                    }
                }
                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))
                {
                    // Reached when the source or destination path is empty. m_objDeSerialiseParams
                    // is read in the condition above. If it is null, as on the normal and
                    // automation paths, the exception falls to the outer catch and null is
                    // returned.
                    string strType = string.Empty;
                    
                    //readerType to decide pgSize, if there is no type then, read deserialise DLL - type
                    if (string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType))
                    {
                        // With no explicit type, the type string saved in the deserialise file is
                        // read back. getReaderType returns an empty string on any failure.
                        strType = getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);
                    }
                    else
                    {
                        strType = p_oInstanceParams.m_objDeSerialiseParams.m_strType;
                    }
                    try
                    {                      
                        // An empty type skips the switch, so objOutInstance stays null and null is
                        // returned without a log entry here.
                        if (!string.IsNullOrEmpty(strType))
                        {
                            switch (strType.ToUpper())
                            {
                                case "2003":
                                    // Each deserialise case passes the saved DeSerialiseParams,
                                    // with the page size fixed by the type and not read from a
                                    // file.
                                    objOutInstance = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;

                                case "2007":
                                    objOutInstance = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;

                                case "2010":
                                    objOutInstance = new EdbLog2010(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;

                                case "2013":
                                    objOutInstance = new EdbLog2013(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2013, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;
                                default:
                                    throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size 0");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance:DeSerialiseParams]");
                        ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try blocks, such as a null
                // m_objDeSerialiseParams in the third condition. objOutInstance is still null
                // then, so null is returned.
                ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return objOutInstance;
        }

        /// <summary>
        /// used to get required reader type : Exchange version
        /// </summary>
        /// <param name="f_filePath">file path where serialised file stored</param>
        /// <returns>reader type of Exchange version</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getReaderType(string f_filePath)
        {
            System.IO.Stream stream = null; string reDeserializedObject = string.Empty;
            try
            {
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter strObj
                    = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                strObj.Binder = new NoTypesBinder();
                // A missing path or missing file gives an empty type, and CreateReaderInstance
                // then builds no reader.
                if (string.IsNullOrEmpty(f_filePath)) return reDeserializedObject;
                if (!System.IO.File.Exists(f_filePath)) return reDeserializedObject;
                // File.Open with only a mode asks for read and write access without sharing. A
                // read-only or locked file therefore fails here, and the catch returns an empty
                // type.
                stream = System.IO.File.Open(f_filePath, System.IO.FileMode.Open);
                // The cast expects the stream to hold a single string. The binder rejects anything
                // that needs a type, and a failed cast also ends in the catch.
                reDeserializedObject = (string)strObj.Deserialize(stream);
                return reDeserializedObject;
            }
            catch (Exception e)
            {
                ObjectHolder.m_objLogFile.Error(e.Message);
                ObjectHolder.m_objLogFile.Error(e.StackTrace.ToString());
                return reDeserializedObject;
            }
            finally
            {
                // The finally block closes the file on every exit once it is open, including exits
                // through the catch.
                if (stream != null)
                    stream.Close();
            }
        }

        /// <summary>
        /// only a plain string is expected in the serialised file, so no type may be loaded
        /// </summary>
        private sealed class NoTypesBinder : System.Runtime.Serialization.SerializationBinder
        {
            /// <summary>
            /// Every call throws, so deserialization succeeds only when the stream holds nothing
            /// that needs a type lookup, such as a lone string. For anything else the exception
            /// reaches getReaderType's catch, and an empty type results.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                throw new System.Runtime.Serialization.SerializationException("Unexpected type in serialised reader type: " + typeName);
            }
        }
    }
}
