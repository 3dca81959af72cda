/*
 * Builds the version-specific EDB reader objects (Edb2003, Edb2007, Edb2010, Edb2013) behind the
 * IReaderFactory2 entry points. Each public CreateInstance overload copies its arguments into a
 * fresh GenerateInstanceParams and passes it to GenerateInstance. GenerateInstance picks a path by
 * which fields are non-empty: an explicit file-type string, a format number read from the file
 * header, or a saved-state file whose type is either given or read back with getReaderType.
 * Failures at any step are written to the shared ObjectHolder.m_objLogFile logger and reach
 * callers as a null reader rather than an exception.
 */
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using log4net;
using Oyster.Math;
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using PrinoVex.Recovery.Edb;

namespace EdbEngine
{
    /// <summary>
    /// Holds no fields, so every CreateInstance call builds its own parameter object and reader,
    /// and calls share no state apart from the static logger.
    /// </summary>
    public class EDBFactory : IReaderFactory2
    {
        #region IReaderFactory Members

        /// <summary>
        /// Returns Edb Interface instance
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_strFileType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strFileType, string p_strkey)
        {
            GenerateInstanceParams m_objInstanceParams = null;
            IEDBEngine m_objEdb = null;

            try
            {
                // Only source, destination, file type and key are filled and m_objCreateParams
                // stays null, so GenerateInstance takes its switch on the type string whenever all
                // three strings are non-empty.
                m_objInstanceParams = new GenerateInstanceParams();
                m_objInstanceParams.m_strSourcePath = p_strEdbPath;
                m_objInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                m_objInstanceParams.m_strFileType = p_strFileType;
                m_objInstanceParams.m_strkey = p_strkey;
                m_objEdb = GenerateInstance(m_objInstanceParams);

                m_objInstanceParams = null;
            }
            catch (Exception ex)
            {
                // The bracketed tag names the overload that failed, and the stack trace is logged
                // as a separate entry.
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance+srcPath+destPath+fileType]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            // This is null when anything threw or the type text was not recognised, because
            // GenerateInstance logs those cases and returns null.
            return m_objEdb;
        }

        /// <summary>
        ///  Returns Edb Interface instance
        /// </summary>
        /// <param name="p_strEdbPath"></param>
        /// <param name="p_strDestFolderPath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(string p_strEdbPath, string p_strDestFolderPath, string p_strkey)
        {
            GenerateInstanceParams m_objInstanceParams = null;
            IEDBEngine m_objEdb = null;

            try
            {
                // No file type is set, so with non-empty source and destination GenerateInstance
                // goes to its header-reading branch. That branch reads from the CreateParam built
                // here, which carries the same source and destination paths.
                m_objInstanceParams = new GenerateInstanceParams();
                m_objInstanceParams.m_strSourcePath = p_strEdbPath;
                m_objInstanceParams.m_DestFolderPath = p_strDestFolderPath;
                m_objInstanceParams.m_strkey = p_strkey;
                m_objInstanceParams.m_objCreateParams = new CreateParam();
                m_objInstanceParams.m_objCreateParams.m_strSourcePath = p_strEdbPath;
                m_objInstanceParams.m_objCreateParams.m_strDestinationPath = p_strDestFolderPath;
                m_objEdb = GenerateInstance(m_objInstanceParams);

                m_objInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:srcPath+DestPath]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return null;
            }
            return m_objEdb as IReader;
        }

        /// <summary>
        /// Returns EDb Interface instance
        /// </summary>
        /// <param name="p_objDeSerialiseParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader CreateInstance(DeSerialiseParams p_objDeSerialiseParams, string p_strkey)
        {
            GenerateInstanceParams m_objInstanceParams = null;
            IEDBEngine m_objEdb = null;

            try
            {
                // Only the deserialise parameters and key are set. Source and destination keep the
                // empty strings from the GenerateInstanceParams constructor, so GenerateInstance
                // falls through to its saved-state branch.
                m_objInstanceParams = new GenerateInstanceParams();
                m_objInstanceParams.m_objDeSerialiseParams = p_objDeSerialiseParams;
                m_objInstanceParams.m_strkey = p_strkey;

                m_objEdb = GenerateInstance(m_objInstanceParams);
                m_objInstanceParams = null;
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:DeSerialiseParams]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return m_objEdb;
        }

        /// <summary>
        /// Returns edb Interface instance
        /// </summary>
        /// <param name="p_objCreateInstanceParams"></param>
        /// <param name="p_strkey"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            GenerateInstanceParams m_objInstanceParams = null;
            IEDBEngine m_objEdb = null;
            string stmPath = string.Empty;
            DeSerialiseParams m_objParams;
            try
            {
                // The STM lookup has its own try block, so a failure while finding the path is
                // logged and creation still goes ahead with whatever stmPath holds.
                try
                {
                    // The check compares the upper-cased full runtime type name with
                    // EDBCreateParam's, so only that exact type supplies m_stmFilePath; a subclass
                    // instance has a different name and is skipped.
                    if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == "TORTEZA.MAILEXAMINERCOMMON.EDBCREATEPARAM")
                    {
                        stmPath = (p_objCreateInstanceParams as EDBCreateParam).m_stmFilePath;
                    }
                    // When EDBCreateParam gave no STM path, the first entry of m_ExtraFilesPath is
                    // used instead; a null or empty list leaves stmPath empty.
                    if (string.IsNullOrEmpty(stmPath))
                    {
                        if (p_objCreateInstanceParams.m_ExtraFilesPath != null)
                        {
                            if (p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0)
                            {
                                stmPath = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message + "check for stm path [CreateInstance:CreateParam]");
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                }

                m_objInstanceParams = new GenerateInstanceParams();

                // A non-empty deserialise path selects the saved-state route. Source, destination
                // and type are copied into the DeSerialiseParams value, and the top-level source
                // and destination stay empty, which steers GenerateInstance past its first two
                // branches to the deserialise branch.
                if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))
                {
                    m_objParams.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;
                    m_objParams.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;
                    m_objParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    m_objParams.m_strType = p_objCreateInstanceParams.m_strFileType;

                    m_objInstanceParams.m_objDeSerialiseParams = m_objParams;
                    m_objInstanceParams.m_strkey = p_strkey;
                    m_objInstanceParams.m_strSTMPath = stmPath;
                }
                else
                {
                    // Otherwise the fields go to the top level and the CreateParam itself is
                    // passed on, because the header-reading branch (used when m_strFileType is
                    // empty) reads from it.
                    m_objInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;
                    m_objInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
                    m_objInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;
                    m_objInstanceParams.m_strkey = p_strkey;
                    m_objInstanceParams.m_strSTMPath = stmPath;
                    m_objInstanceParams.m_objCreateParams = p_objCreateInstanceParams;
                }

                m_objEdb = GenerateInstance(m_objInstanceParams);

            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message + "[CreateInstance:CreateParam]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
                return null;
            }
            return m_objEdb;
        }

        #endregion IReaderFactory Members

        /// <summary>
        /// Generates the interface object
        /// </summary>
        /// <param name="p_oInstanceParams"> Object of collection of parameters supplied for instance generation </param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private IEDBEngine GenerateInstance(GenerateInstanceParams p_oInstanceParams)
        {
            // This stays null on every failure path: each branch's own catch logs and returns
            // null, and the outer catch logs anything thrown outside them.
            IEDBEngine m_objFactory = null;

            try
            {
                // Branches are tried in order and the first match wins: source, destination and
                // type all set; then source and destination set; then a deserialise file path. If
                // none matches, null is returned without any log entry.
                if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) &&
                    !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath) &&
                    !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                {
                    try
                    {
                        if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))
                        {
                            // Matching is on the exact year text, so a value such as
                            // "Exchange2013" falls to the default case and throws.
                            switch (p_oInstanceParams.m_strFileType.ToUpper())
                            {
                                case "2003":
                                    // Only the 2003 reader receives the STM path, which is the
                                    // empty string unless the CreateParam overload found one.
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_strSTMPath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;

                                case "2007":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2007(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;

                                case "2010":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2010(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;

                                case "2016":
                                    // The "2016" text reuses the Edb2013 reader and passes 32768
                                    // directly as the page-size argument, where the other cases
                                    // pass a PageSize value.
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
                                    break;

                                case "2013":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, (int)PageSize.EXCHANGE2013, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;

                                default:
                                    // Unrecognised type text throws an EdbException, which the
                                    // catch just below logs and turns into a null return.
                                    throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + 0.ToString());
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
                        // ReadFileHeader reports a format number through intformat and returns a
                        // database version that the chosen reader constructor receives; only the
                        // format number decides which reader is built.
                        int intformat = 0;
                        EdbHelper objHelper = new EdbHelper();
                        int shDBVersion = objHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out intformat);
                        // Formats are compared with the FormatVersion values as upper-inclusive
                        // ranges, since an enum's GetHashCode yields its underlying integer.
                        // Anything up to the 2003 value gives Edb2003, above that up to the 2007
                        // value gives Edb2007, and so on through 2013; for example, one above the
                        // 2010 value selects Edb2013. The 2016 value must match exactly and also
                        // maps to Edb2013.
                        if (intformat <= FormatVersion.EXCHANGE2003.GetHashCode())
                        {
                            m_objFactory = new PrinoVex.Recovery.Edb.Edb2003(p_oInstanceParams.m_objCreateParams, shDBVersion, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                        }
                        else if (intformat > FormatVersion.EXCHANGE2003.GetHashCode() && intformat <= FormatVersion.EXCHANGE2007.GetHashCode())
                        {
                            m_objFactory = new PrinoVex.Recovery.Edb.Edb2007(p_oInstanceParams.m_objCreateParams, shDBVersion, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                        }
                        else if (intformat > FormatVersion.EXCHANGE2007.GetHashCode() && intformat <= FormatVersion.EXCHANGE2010.GetHashCode())
                        {
                            m_objFactory = new PrinoVex.Recovery.Edb.Edb2010(p_oInstanceParams.m_objCreateParams, shDBVersion, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                        }
                        else if (intformat > FormatVersion.EXCHANGE2010.GetHashCode() && intformat <= FormatVersion.EXCHANGE2013.GetHashCode())
                        {
                            m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_objCreateParams, shDBVersion, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                        }
                        else if (intformat == FormatVersion.EXCHANGE2016.GetHashCode())
                        {
                            m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_objCreateParams, shDBVersion, p_oInstanceParams.m_strkey);
                            ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
                        }
                        else
                        {
                            // A format above the 2013 value that is not exactly the 2016 value
                            // ends here; the message carries the unmatched number, and the catch
                            // below logs it and returns null.
                            throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + intformat.ToString());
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
                    string m_strType = string.Empty;

                    // An empty stored type is recovered from the saved file with getReaderType; if
                    // that also yields empty text, no case runs and null is returned.
                    if (string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType))
                    {
                        m_strType = getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);
                    }
                    else
                    {
                        m_strType = p_oInstanceParams.m_objDeSerialiseParams.m_strType;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(m_strType))
                        {
                            switch (m_strType.ToUpper())
                            {
                                case "2003":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2003(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2003, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");
                                    break;

                                case "2007":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2007(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2007, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");
                                    break;

                                case "2010":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2010(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2010_32K, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");
                                    break;

                                case "2016":
                                    // As in the first switch, "2016" maps to Edb2013 with 32768
                                    // passed directly as the page-size argument.
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2016");
                                    break;

                                case "2013":
                                    m_objFactory = new PrinoVex.Recovery.Edb.Edb2013(p_oInstanceParams.m_objDeSerialiseParams, (int)PageSize.EXCHANGE2013, p_oInstanceParams.m_strkey);
                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");
                                    break;

                                default:
                                    throw new EdbException((uint)EdbErrorCodes.UNKNOWN_FORMAT, "Unknown EDB file format with Size " + 0.ToString());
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
                // This catches exceptions raised outside the three inner handlers, including
                // during the type lookup before the last switch; m_objFactory is still null at
                // that point.
                ObjectHolder.m_objLogFile.Error(ex.Message + "[GenerateInstance]");
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            return m_objFactory;
        }

        /// <summary>
        /// deSeralise the readerType
        /// </summary>
        /// <param name="f_filePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getReaderType(string f_filePath)
        {
            Stream stream = null;
            string m_strType = string.Empty;
            // The method reads one serialized string from the file and returns it; a null, empty
            // or missing path returns string.Empty without opening anything.
            try
            {
                BinaryFormatter m_BinformatReader = new BinaryFormatter();
                // The binder rejects every type except System.String, so a file holding any other
                // object throws during Deserialize, gets logged, and yields string.Empty.
                m_BinformatReader.Binder = new StringOnlyBinder();
                if (string.IsNullOrEmpty(f_filePath))
                {
                    return m_strType;
                }
                if (!File.Exists(f_filePath))
                {
                    return m_strType;
                }
                // If the file becomes unavailable between the existence check and this call,
                // File.Open throws; the catch logs it and the empty result is returned.
                stream = File.Open(f_filePath, FileMode.Open);
                // Deserialize reads only the first object graph in the stream, and anything after
                // it is ignored.
                m_strType = (string)m_BinformatReader.Deserialize(stream);
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // The finally block closes the stream on success and on failure; stream is still
                // null when the path checks returned early.
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return m_strType;
        }

        /// <summary>
        /// Allows only a string to be read from the reader type file
        /// </summary>
        private sealed class StringOnlyBinder : SerializationBinder
        {
            /// <summary>
            /// BinaryFormatter calls this for each type name in the stream. The assembly name is
            /// ignored, and only the full name of string is accepted.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == typeof(string).FullName)
                {
                    return typeof(string);
                }
                throw new SerializationException("Unexpected type in reader type file: " + typeName);
            }
        }

        #region unused code

        /// <summary>
        /// To Close EDB Engine
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool CloseEDBEngine()
        {
            return false;
        }

        #endregion unused code
    }
}
