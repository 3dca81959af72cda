/*
 * Builds the log reader that fits a database version. Both public CreateInstance overloads copy
 * their inputs into an InstanceParams object and pass it to CreateReaderInstance, which picks one
 * of three routes. On the first, a version string is given. On the second, the version and page
 * size are read from the database file header. On the third, the version string comes from the
 * deserialisation parameters, or from the file they name when it is absent. On the string routes
 * the page size follows the version: 4096 for "2003", 8192 for "2007" and 32768 for "2010" and
 * "2013". Failures are logged and give a null reader instead of an exception.
 */
using System;





namespace EdbLogReader

{
    using TORTEZA.Reader;

    using TORTEZA.MailExaminerCommon;

    using EdbEngine;

    using System.IO;

    using System.Runtime.Serialization;

    using System.Runtime.Serialization.Formatters.Binary;



    /// <summary>

    /// Gives the instance of Edb Reader based on the edb version

    /// </summary>

    public class EdbLogFactory : Reader2.IReaderFactory2

    {

        /// <summary>

        /// Returns the Edb Reader based on the Eb Version

        /// </summary>

        /// <param name="p_objCreateInstanceParams">parameters of the source to read</param>

        /// <param name="p_strkey">field to be used while comparison</param>

        /// <returns>EdbReader</returns>

        public override Reader2.IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)

        {

            InstanceParams f_objInstanceParams = null;

            EdbLogReader f_objReader2 = null;

            // DeSerialiseParams is used without new, so it is a value type. Its fields are filled
            // one by one, and then the whole value is copied into the instance parameters.
            DeSerialiseParams f_objDeSerialiseParms;

            // Path of the STM file that goes with the database. It comes from an EDBCreateParam,
            // or else from the first extra file path, and stays empty if neither has one.
            string p_m_strStmfilePath = string.Empty;



            try

            {

                // A null argument passes the type check but throws on the extra-files test; the
                // inner catch logs it. The next access then throws into the outer catch, so the
                // method returns null.
                try

                {

                    // The upper-cased full type names are compared, so only an object whose
                    // runtime type is exactly EDBCreateParam matches; a derived type does not.
                    if (p_objCreateInstanceParams != null && p_objCreateInstanceParams.GetType().ToString().ToUpper() == (typeof(EDBCreateParam)).ToString().ToUpper())

                    {

                        p_m_strStmfilePath = ((EDBCreateParam)p_objCreateInstanceParams).m_stmFilePath;

                    }

                    if (string.IsNullOrEmpty(p_m_strStmfilePath) && (p_objCreateInstanceParams.m_ExtraFilesPath != null && p_objCreateInstanceParams.m_ExtraFilesPath.Count > 0))

                        p_m_strStmfilePath = p_objCreateInstanceParams.m_ExtraFilesPath[0].ToString();

                }

                catch (Exception exx)

                {

                    ObjectHolder.m_objLogFile.Error(exx.Message + "check for stm path [CreateInstance:CreateParam]");

                    ObjectHolder.m_objLogFile.Error(exx.StackTrace.ToString());

                }

                f_objInstanceParams = new InstanceParams();



                // On this route m_strSourcePath is left empty. CreateReaderInstance then fails its
                // first two checks and falls through to the deserialisation branch, which takes
                // the source, destination and type from DeSerialiseParams.
                if (!string.IsNullOrEmpty(p_objCreateInstanceParams.m_strDeSerialiseFilePath))

                {

                    f_objDeSerialiseParms.m_strDeserialiseFilePath = p_objCreateInstanceParams.m_strDeSerialiseFilePath;

                    f_objDeSerialiseParms.m_strDestinationPath = p_objCreateInstanceParams.m_strDestinationPath;

                    f_objDeSerialiseParms.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;

                    f_objDeSerialiseParms.m_strType = p_objCreateInstanceParams.m_strFileType;



                    f_objInstanceParams.m_objDeSerialiseParams = f_objDeSerialiseParms;

                    f_objInstanceParams.m_strkey = p_strkey;

                    f_objInstanceParams.m_strSTMPath = p_m_strStmfilePath;

                }

                else

                {

                    f_objInstanceParams.m_strSourcePath = p_objCreateInstanceParams.m_strSourcePath;

                    f_objInstanceParams.m_DestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;

                    f_objInstanceParams.m_strFileType = p_objCreateInstanceParams.m_strFileType;

                    f_objInstanceParams.m_strkey = p_strkey;

                    f_objInstanceParams.m_strSTMPath = p_m_strStmfilePath;

                    // The original CreateParam is kept so that, when m_strFileType is empty, the
                    // header branch can read the file through it.
                    f_objInstanceParams.m_objCreateParams = p_objCreateInstanceParams;

                }



                f_objReader2 = CreateReaderInstance(f_objInstanceParams);

            }

            catch (Exception exEdbLogFactory)

            {

                ObjectHolder.m_objLogFile.Error(exEdbLogFactory.Message + "[CreateInstance:CreateParam]");

                ObjectHolder.m_objLogFile.Error(exEdbLogFactory.StackTrace.ToString());

            }

            return f_objReader2;

        }



        /// <summary>

        /// Creates a new Instance of Reader based on params.

        /// </summary>

        /// <param name="p_strSourcePath">Physical Access path</param>

        /// <param name="p_strDestFolderPath">Destination path for binary emlx file path.</param>

        /// <param name="p_strFileType">FileType</param>

        /// <param name="p_strKey">Key for Items</param>

        /// <returns>Instance of Reader</returns>

        public override IReader CreateInstance(string p_strSourcePath, string p_strDestFolderPath, string p_strFileType, string p_strKey)

        {

            InstanceParams f_objInstanceParams = null;

            EdbLogReader f_objReader2 = null;



            try

            {

                f_objInstanceParams = new InstanceParams();

                f_objInstanceParams.m_strSourcePath = p_strSourcePath;

                f_objInstanceParams.m_DestFolderPath = p_strDestFolderPath;

                f_objInstanceParams.m_strFileType = p_strFileType;

                f_objInstanceParams.m_strkey = p_strKey;

                // A new CreateParam is built from the same three strings so that the header branch
                // has an object to read from when p_strFileType is empty.
                f_objInstanceParams.m_objCreateParams = new CreateParam();

                f_objInstanceParams.m_objCreateParams.m_strSourcePath = p_strSourcePath;

                f_objInstanceParams.m_objCreateParams.m_strDestinationPath = p_strDestFolderPath;

                f_objInstanceParams.m_objCreateParams.m_strFileType = p_strFileType;

                f_objReader2 = CreateReaderInstance(f_objInstanceParams);

                f_objInstanceParams = null;

            }

            catch (Exception exEdbLogFactory2)

            {

                ObjectHolder.m_objLogFile.Error(exEdbLogFactory2.Message + "[CreateInstance+srcPath+destPath+fileType]");

                ObjectHolder.m_objLogFile.Error(exEdbLogFactory2.StackTrace.ToString());

            }

            return f_objReader2;

        }





        /// <summary>

        /// Creates an instance of Edb Log Reader based on the parameters passed.

        /// </summary>

        /// <param name="p_oInstanceParams">Instance params</param>

        /// <returns>Edb Log Reader object.</returns>

        EdbLogReader CreateReaderInstance(InstanceParams p_oInstanceParams)

        {

            EdbLogReader f_edbReturnObj = null;

            try

            {

                // The routes are tried in this order. With all three strings set, the version
                // string is used. With only the source and destination set, the file header is
                // read. Otherwise the deserialisation parameters are used.
                if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath)

                && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath)

                    && !string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))

                {

                    try

                    {

                        if (!string.IsNullOrEmpty(p_oInstanceParams.m_strFileType))

                        {

                            // Only the four exact strings match. For example, "2007" gives an
                            // EdbLog2003 with 8192-byte pages. Any other value throws, and the
                            // catch below turns that into a null return.
                            switch (p_oInstanceParams.m_strFileType.ToUpper())

                            {

                                case "2003":

                                    f_edbReturnObj = new EdbLog2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 4096, p_oInstanceParams.m_strkey);

                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2003");

                                    break;

                                case "2007":

                                    f_edbReturnObj = new EdbLog2003(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 8192, p_oInstanceParams.m_strkey);

                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2007");

                                    break;

                                case "2010":

                                    f_edbReturnObj = new EdbLog2010(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);

                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2010");

                                    break;

                                case "2013":

                                    f_edbReturnObj = new EdbLog2013(p_oInstanceParams.m_strSourcePath, p_oInstanceParams.m_DestFolderPath, 32768, p_oInstanceParams.m_strkey);

                                    ObjectHolder.m_objLogFile.Error("Exchange version : 2013");

                                    break;

                                default:

                                    throw new PrinoVex.Recovery.Edb.EdbException(0xE000000Au, "Unknown EDB file format with Size " + 0.ToString());

                            }

                        }

                    }

                    catch (Exception exEdbLogReader)

                    {

                        ObjectHolder.m_objLogFile.Error(exEdbLogReader.Message + "[GenerateInstance:srcPath+DestPath+FileType]");

                        ObjectHolder.m_objLogFile.Error(exEdbLogReader.StackTrace.ToString());

                        return null;

                    }

                }

                else if (!string.IsNullOrEmpty(p_oInstanceParams.m_strSourcePath) && !string.IsNullOrEmpty(p_oInstanceParams.m_DestFolderPath))

                {

                    try

                    {

                        int f_iFileFormat = 0;

                        //read file header - exchange version(content type)

                        PrinoVex.Recovery.Edb.EdbHelper f_objEdbHelper = new PrinoVex.Recovery.Edb.EdbHelper();

                        // The page size passed to the reader here is the one from the header, not
                        // a fixed value, and f_iFileFormat selects the reader class.
                        int f_intPageSize = f_objEdbHelper.ReadFileHeader(p_oInstanceParams.m_objCreateParams, out f_iFileFormat);

                        // Format values up to the 2003 one, or between it and the 2007 one, go to
                        // EdbLog2003. Values above the 2013 one throw and end in a null return.
                        if ((f_iFileFormat <= (int)FormatVersion.EXCHANGE2003) || ((f_iFileFormat > (int)FormatVersion.EXCHANGE2003) && (f_iFileFormat <= (int)FormatVersion.EXCHANGE2007)))

                        {

                            f_edbReturnObj = new EdbLog2003(p_oInstanceParams.m_objCreateParams, f_intPageSize, p_oInstanceParams.m_strkey);

                            ObjectHolder.m_objLogFile.Error("Exchange version : 2003");

                        }

                        else if ((f_iFileFormat > (int)FormatVersion.EXCHANGE2007) && (f_iFileFormat <= (int)FormatVersion.EXCHANGE2010))

                        {

                            f_edbReturnObj = new EdbLog2010(p_oInstanceParams.m_objCreateParams, f_intPageSize, p_oInstanceParams.m_strkey);

                            ObjectHolder.m_objLogFile.Error("Exchange version : 2010");

                        }

                        else if ((f_iFileFormat > (int)FormatVersion.EXCHANGE2010) && (f_iFileFormat <= (int)FormatVersion.EXCHANGE2013))

                        {

                            f_edbReturnObj = new EdbLog2013(p_oInstanceParams.m_objCreateParams, f_intPageSize, p_oInstanceParams.m_strkey);

                            ObjectHolder.m_objLogFile.Error("Exchange version : 2013");

                        }

                        else

                            throw new PrinoVex.Recovery.Edb.EdbException(0xE000000Au, "Unknown EDB file format with Size " + f_iFileFormat.ToString());

                        f_objEdbHelper = null;

                    }

                    catch (Exception exEdbLogReader)

                    {

                        ObjectHolder.m_objLogFile.Error(exEdbLogReader.Message + "[GenerateInstance:srcPath+destPath]");

                        ObjectHolder.m_objLogFile.Error(exEdbLogReader.StackTrace.ToString());

                        return null;

                    }

                }

                else

                {

                    // On the string overload this struct keeps its default value with null fields,
                    // so this test fails, no reader is created and null is returned without a log
                    // entry.
                    if (!string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath))

                    {

                        string f_strType = string.Empty;

                        if (string.IsNullOrEmpty(p_oInstanceParams.m_objDeSerialiseParams.m_strType))

                        {

                            // With no type given, the type is read from the file that holds the
                            // saved state; an empty result skips the switch below and leaves the
                            // reader null.
                            f_strType = getReaderType(p_oInstanceParams.m_objDeSerialiseParams.m_strDeserialiseFilePath);

                        }

                        else

                            f_strType = p_oInstanceParams.m_objDeSerialiseParams.m_strType;



                        try

                        {

                            if (!string.IsNullOrEmpty(f_strType))

                            {

                                switch (f_strType.ToUpper())

                                {

                                    case "2003":

                                        f_edbReturnObj = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams, 4096, p_oInstanceParams.m_strkey);

                                        ObjectHolder.m_objLogFile.Error("Exchange version : 2003");

                                        break;

                                    case "2007":

                                        f_edbReturnObj = new EdbLog2003(p_oInstanceParams.m_objDeSerialiseParams, 8192, p_oInstanceParams.m_strkey);

                                        ObjectHolder.m_objLogFile.Error("Exchange version : 2007");

                                        break;

                                    case "2010":

                                        f_edbReturnObj = new EdbLog2010(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);

                                        ObjectHolder.m_objLogFile.Error("Exchange version : 2010");

                                        break;

                                    case "2013":

                                        f_edbReturnObj = new EdbLog2013(p_oInstanceParams.m_objDeSerialiseParams, 32768, p_oInstanceParams.m_strkey);

                                        ObjectHolder.m_objLogFile.Error("Exchange version : 2013");

                                        break;

                                    default:

                                        throw new PrinoVex.Recovery.Edb.EdbException(0xE000000Au, "Unknown EDB file format with Size " + 0.ToString());

                                }

                            }

                        }

                        catch (Exception exEdbLogReader)

                        {

                            ObjectHolder.m_objLogFile.Error(exEdbLogReader.Message + "[GenerateInstance:DeSerialiseParams]");

                            ObjectHolder.m_objLogFile.Error(exEdbLogReader.StackTrace.ToString());

                            return null;

                        }

                    }

                }

            }

            catch (Exception exCreateReaderInstance)

            {

                // Catches anything the inner blocks don't handle, such as a null
                // p_oInstanceParams; the reader stays null.
                ObjectHolder.m_objLogFile.Error(exCreateReaderInstance.Message + "[GenerateInstance]");

                ObjectHolder.m_objLogFile.Error(exCreateReaderInstance.StackTrace.ToString());

            }

            return f_edbReturnObj;

        }



        /// <summary>

        /// Based on the dat file sent as input it will read the stored data and return the Edb version type stored inside DAT

        /// </summary>

        /// <param name="f_filePath">Dat file path</param>

        /// <returns>string containign the edb version</returns>

        public string getReaderType(string f_filePath)

        {

            System.IO.Stream DeserializeReadStream = null;

            string EdbType = string.Empty;

            try

            {

                BinaryFormatter DeserializeBinaryformatter = new BinaryFormatter();

                // With this binder, any record that needs a type to be resolved makes Deserialize
                // throw into the catch, and an empty string is returned.
                DeserializeBinaryformatter.Binder = new NoTypesBinder();

                if (string.IsNullOrEmpty(f_filePath))

                    return EdbType;



                if (!(File.Exists(f_filePath)))

                    return EdbType;





                // FileMode.Open without an access argument opens the file for reading and writing
                // with no sharing, so a read-only or locked file ends in the catch.
                DeserializeReadStream = File.Open(f_filePath, FileMode.Open);

                // If the stored root object is not a string, the cast throws, the error is logged
                // and EdbType stays empty.
                EdbType = (string)DeserializeBinaryformatter.Deserialize(DeserializeReadStream);

            }

            catch (Exception f_Exception)

            {

                ObjectHolder.m_objLogFile.Error(f_Exception.Message);

                ObjectHolder.m_objLogFile.Error(f_Exception.StackTrace.ToString());

            }

            finally

            {

                // Runs on success and on failure. The early returns above happen before the stream
                // is opened, so there is nothing to close on those paths.
                if (DeserializeReadStream != null)

                    DeserializeReadStream.Close();

            }

            return EdbType;

        }



        /// <summary>

        /// Refuses every serialized type, so only a plain string can be read.

        /// </summary>

        sealed class NoTypesBinder : SerializationBinder

        {

            public override Type BindToType(string assemblyName, string typeName)

            {

                // The exception leaves Deserialize and is logged by the catch in getReaderType.
                throw new SerializationException("Unexpected type in reader type file: " + typeName);

            }

        }

    }



}
