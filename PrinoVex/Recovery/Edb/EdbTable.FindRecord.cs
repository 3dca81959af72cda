/*
 * Looks up a record in an EDB table by a hex search key and reads the values stored under matching
 * keys. FindRecord builds the key from a record index and resolves the table through the shared
 * ApplicationVariables hashtables. It gets a leaf page either from a prebuilt leaf-page collection
 * (advance scan) or from a B+ tree descent from the table's root, then scans that page and, if
 * needed, its successor. Pages are scanned by walking 4-byte tags back from the end of the page
 * body: tag 0 gives the page's common key, and later tags give local keys rebuilt by
 * GetLocalPageKey. The long-value readers reuse this walk. Errors are logged, not rethrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Oyster.Math;

namespace PrinoVex.Recovery.Edb
{
    internal partial class EdbTable
    {
        /// <summary>
        /// Function to find whether record exist or not with output parameter
        /// </summary>
        /// <param name="p_strTableName">EDB table name</param>
        /// <param name="p_strRecordIndex">Search key of String datatype</param>
        /// <param name="p_objParam">Message parameter object</param>
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex,
            ref MsgParam p_objParam, ref string p_strType, EdbEngine.ApplicationVariables p_appVariables)
        {
            // Returns true only when ReadLeafPageGivenRecordKey finds the key on the located page
            // or on intNextPage. Every EdbException and other exception is caught below, so a
            // missing table, an unmatched key, a raised stop event or a read failure all come back
            // as false.
            bool isFlag = false;
            string strSearchkey = string.Empty;            
            int key = 0;            
            EdbTable objEdbTable = null;            
            int intPageNo = 0;
            int intNextPage = 0;
            B_PlusTree objPlustree = null;
            LeafNodeDictionaryCollection<IntX,int> objLeafPages = null;

            try
            {
                // A raised stop event ends the lookup before any key is built or any page is read,
                // and the method returns false.
                if (p_appVariables.isStopEventRaised)
                    return false;

                // Only the text after the last hyphen is kept as the index, so "1-23" becomes "23"
                // and "A-B-7C" becomes "7C". The overload below does no such stripping.
                if (p_strRecordIndex.Contains("-"))
                {
                    p_strRecordIndex = p_strRecordIndex.Remove(0, p_strRecordIndex.LastIndexOf("-") + 1);
                }
                // Builds the hex search key that is compared with page keys. For a format version
                // other than 20, the index gets a "7F" prefix, plus an "08" suffix unless the page
                // size is 32768. So "1A2B" becomes "7F1A2B" with 32768-byte pages and "7F1A2B08"
                // otherwise. Format version 20 uses the index unchanged.
                if (p_appVariables.m_formatVersion != 20)
                {                   
                    if (p_appVariables.m_intPageSize == 32768)
                        strSearchkey = "7F" + p_strRecordIndex;
                    else
                        strSearchkey = "7F" + p_strRecordIndex + "08";
                }
                else strSearchkey = p_strRecordIndex;


                EdbEngine.ObjectHolder.m_objLogFile.Info("Find!!!");
                EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper Test Statement");
                EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper " + strSearchkey);
                
                // A table name that is absent from the name map throws here; the EdbException
                // catch below logs it, and the method returns false.
                if (!p_appVariables.m_hshTabNameMap.Contains (p_strTableName))                    
                    throw new EdbException(Convert.ToUInt32("0xE0000097", 16), "Could not find " + p_strTableName + " table");

                // The name map yields an integer key that indexes both the table hashtable and, on
                // the advance-scan path, the leaf-page hashtable.
                key = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                objEdbTable = (EdbTable)p_appVariables.m_hshEDBTable[key];
                
                objPlustree = new B_PlusTree(p_appVariables);
                // The message parameter object is attached to the shared table instance only for
                // this lookup. The finally block detaches it again, including when an exception is
                // thrown.
                objEdbTable.m_objParam = p_objParam;
              
                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName))
                {
                    //Advance scan has been enabled
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");
                       
                        // Advance scan reads the leaf-page collection stored for this table and
                        // parses the search key as a base-16 IntX. Search reports both the page to
                        // scan and the next page used by the retry below.
                        objLeafPages = (LeafNodeDictionaryCollection<IntX,int>)p_appVariables.m_hshLeafPages[key];
                        objLeafPages.Search(IntX.Parse(strSearchkey,16), out intPageNo, out intNextPage);
                    }
                    //Advance scan has not been enabled
                    else
                    {
                        if (p_strTableName == "Msg")
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");

                        //Get table page information
                        objEdbTable.ReadTable(false);

                        EdbEngine.ObjectHolder.m_objLogFile.Info("Search root " + objEdbTable.m_i32RootPgNo);
                        
                        // The key is passed by reference, so the leaf scan below compares with
                        // whatever value SearchLeafPage leaves in strSearchkey. A returned page
                        // number of 0 is treated as not found and thrown.
                        intPageNo = objPlustree.SearchLeafPage(objEdbTable.m_i32RootPgNo, ref strSearchkey);

                        EdbEngine.ObjectHolder.m_objLogFile.Info("Rec found " + p_strTableName + " page " + intPageNo);

                        if (intPageNo == 0)
                            throw new EdbException(Convert.ToUInt32("0xE0000009", 16), "Could not find record with key " + p_strRecordIndex);
                    }

                    // Scans the tags of the located page for an exact key match. On a match,
                    // GetTableRecord receives p_strType by reference and supplies the result.
                    isFlag = objEdbTable.ReadLeafPageGivenRecordKey(intPageNo, ref strSearchkey, ref objPlustree, ref p_strType);

                    // When the located page has no match, page intNextPage is scanned with the
                    // same key.
                    if (!isFlag)
                    {
                        isFlag = objEdbTable.ReadLeafPageGivenRecordKey(intNextPage, ref strSearchkey, ref objPlustree, ref p_strType);
                    }
                }
                else
                {
                    switch (p_strTableName)
                    {
                        case "Msg":
                            throw new EdbException(Convert.ToUInt32("0xE0000097", 16), "Could not find " + p_strTableName + " table");
                        default:
                            throw new EdbException(Convert.ToUInt32("0xE0000008", 16), "Could not find " + p_strTableName + " table");
                    }
                }
            }
            catch (EdbException ex)
            {
                // Errors from any step end here and are logged with code, message and stack trace.
                // isFlag is still false at this point, so the method returns false.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.m_uintErrorCode + " : " + ex.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            finally
            {
                
                // Whenever the table was fetched, the parameter object is cleared from the shared
                // table, so a later lookup on the same table does not carry this call's parameter.
                if (objEdbTable != null)
                {
                    objEdbTable.m_objParam = null;
                }
            }

            return isFlag;
        }        

        /// <summary>
        /// Function to find whether record exist or not without output parameter
        /// </summary>
        /// <param name="p_strTableName">EDB table name</param>
        /// <param name="p_strRecordIndex">Search key of String datatype</param>
        internal static bool FindRecord(string p_strTableName, string p_strRecordIndex, ref string p_strType,
            EdbEngine.ApplicationVariables p_appVariables)
        {
            // Performs the same lookup as the overload above but without a message parameter. Here
            // the index is used as given, there is no stop-event check, the table's page
            // information is read only once, and a miss on the second page is logged.
            bool isFlag = false;
            string strSearchkey = string.Empty;
            int key = 0;
            EdbTable objEdbTable = null;
            int intPageNo = 0;
            int intNextPage = 0;
            B_PlusTree objPlustree = null;
            string data = null;
            LeafNodeDictionaryCollection<IntX,int> objLeafPages = null;

            try
            {
                // The search key follows the same rule as above; for example, "1A2B" gives
                // "7F1A2B08" when the page size is not 32768 and the format version is not 20.
                if (p_appVariables.m_formatVersion != 20)
                {
                    if (p_appVariables.m_intPageSize == 32768)
                        strSearchkey = "7F" + p_strRecordIndex;
                    else
                        strSearchkey = "7F" + p_strRecordIndex + "08";
                }
                else strSearchkey = p_strRecordIndex;

                key = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                objEdbTable = (EdbTable)p_appVariables.m_hshEDBTable[key];

                if (p_strTableName == "Msg")
                    EdbEngine.ObjectHolder.m_objLogFile.Info("Wrapper " + strSearchkey);

                if (p_appVariables.m_hshTabNameMap.Contains(p_strTableName))
                {                    
                    objPlustree = new B_PlusTree(p_appVariables);

                    //Advance scan has been enabled
                    if (p_appVariables.m_bIsAdvanceScan)
                    {
                        if (p_strTableName == "Msg")
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Msg found!!!");
                        
                        key = (int)p_appVariables.m_hshTabNameMap[p_strTableName];
                        objLeafPages = (LeafNodeDictionaryCollection<IntX,int>)p_appVariables.m_hshLeafPages[key];

                        // As above, advance scan takes the page and its successor from the
                        // prebuilt collection instead of walking the tree.
                        objLeafPages.Search(IntX.Parse(strSearchkey,16),out intPageNo,out intNextPage);
                    }
                    //Advance scan has not been enabled
                    else
                    {
                        if (p_strTableName == "Msg")
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Found!!!");

                        //Get table page information
                         if (objEdbTable.m_arlPages == null)
                        {
                            objEdbTable.ReadTable(false);
                        }

                        if (p_strTableName == "Msg")
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Root " + objEdbTable.m_i32RootPgNo);

                        // A page number of 0 from the tree descent is thrown as an EdbException,
                        // which the catch below turns into a false result.
                        intPageNo = objPlustree.SearchLeafPage(objEdbTable.m_i32RootPgNo, ref strSearchkey);

                        if (intPageNo == 0)
                            throw new EdbException(Convert.ToUInt32("0xE0000009", 16), "Could not find record with key " + p_strRecordIndex);
                    }

                    //Get Leaf page records information
                    isFlag = objEdbTable.ReadLeafPageGivenRecordKey(intPageNo, ref strSearchkey, ref objPlustree, ref p_strType);

                    // When the first page yields nothing, intNextPage gets a second scan with the
                    // same key. A second miss is only logged, and the method then returns false.
                    if (!isFlag)
                    {
                        isFlag = objEdbTable.ReadLeafPageGivenRecordKey(intNextPage, ref strSearchkey, ref objPlustree, ref p_strType);

                        if (!isFlag)
                        {
                            EdbEngine.ObjectHolder.m_objLogFile.Info("Record not found in second page also...");
                        }
                    }                
                    
                }
                else
                {
                    switch (p_strTableName)
                    {
                        case "Msg":
                            throw new EdbException(Convert.ToUInt32("0xE0000097", 16), "Could not find " + p_strTableName + " table");
                        default:
                            throw new EdbException(Convert.ToUInt32("0xE0000008", 16), "Could not find " + p_strTableName + " table");
                    }
                }
            }
            catch (EdbException ex)
            {
                // As in the overload above, every error is logged and swallowed, so callers get
                // false instead of an exception.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.m_uintErrorCode + " : " + ex.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }            

            return isFlag;
        }
        /// <summary>
        /// Read leaf page of results table given the record key
        /// </summary>
        /// <param name="f_intPageNo">the result table's page number to be read</param>
        /// <param name="f_strSearchKey">record key in hex(bytes) format</param>
        /// <param name="f_strType">record type</param>
        /// <returns>True if records found, False if failed or not found</returns>
        private bool ReadLeafPageGivenRecordKey(int f_intPageNo, ref string f_strSearchKey,
            ref B_PlusTree p_objTree, ref string f_strType)
        {
            // Walks the tags of one leaf page, rebuilds each tag's key, and hands the first tag
            // whose key equals f_strSearchKey to GetTableRecord. The result is GetTableRecord's
            // result, or false when no tag matches or the stop event is raised. The page is loaded
            // before the try block, so a failure in loading it propagates to the caller.
            bool isFlag = false;
            EdbPage objLeafPg = m_appVariables.m_objHelper.GetEdbPageInstance(f_intPageNo, m_appVariables);             
            // intIdxInc is the distance of the current tag from the end of the page body. It grows
            // by 4 per tag because each tag is 4 bytes.
            int intIdxInc = 4;
            int intPageTagCount = 0;
            short p_i16RecOffset = 0;
            short p_i16Flag = 0, prefix = 0;
            Stream objLeafPageStream = null;
            BinaryReader objLeafPgReader = null;
            byte[] buffer = new byte[4];
            byte[] inbuffer = objLeafPg.pageBody;
            string strCommonPageKey = "";
            string strLocalPageKey = "";
            string fullKey = "";

            try
            {
                objLeafPageStream = new MemoryStream(inbuffer);
                objLeafPgReader = new BinaryReader(objLeafPageStream);

                // TagMicFree from the page header bounds the number of tags walked, counting tag
                // 0.
                while (intPageTagCount < objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        // The stop event is checked once per tag, so a long page walk can be
                        // interrupted between tags.
                        if (m_appVariables.isStopEventRaised)
                        {
                            break;
                        }
                        // Tags are stored back from the end of the body, so tag n is read at
                        // m_intPgBodySize - 4*(n+1). With an 8192-byte body, tag 0 is at 8188 and
                        // tag 1 at 8184.
                        objLeafPgReader.BaseStream.Seek((m_appVariables.m_intPgBodySize - intIdxInc), SeekOrigin.Begin);
                        buffer = objLeafPgReader.ReadBytes(4);

                        // ScanPageTag decodes the 4 tag bytes into record offset, flag and prefix
                        // for this page size. A tag for which it returns false is skipped but
                        // still counted.
                        if (ScanPageTag(ref buffer, out p_i16RecOffset, out p_i16Flag, out prefix, m_appVariables.m_intPageSize))
                        {                          
                            // Offsets that are not below the page size are skipped.
                            if (p_i16RecOffset < m_appVariables.m_intPageSize)
                            {
                                // Tag 0 holds the key data shared by the page. Its hex form is
                                // kept as the common key from which later tags copy their
                                // prefixes, and tag 0 itself is never compared with the search
                                // key.
                                if (intPageTagCount == 0)
                                {
                                    strCommonPageKey = p_objTree.GetCommonPageKey(ref inbuffer, p_i16RecOffset, p_i16Flag, prefix);
                                }
                                else
                                {
                                    strLocalPageKey = GetLocalPageKey(ref objLeafPg, ref p_i16RecOffset, ref p_i16Flag, ref prefix, ref strCommonPageKey);
                                    // When the search key is exactly two hex digits (one byte)
                                    // longer than the local key, "08" is appended before
                                    // comparing. This matches the suffix FindRecord may add: local
                                    // "7F1A2B" against search "7F1A2B08" becomes equal, while
                                    // search "7F1A2BFF" still cannot match.
                                    if (f_strSearchKey.Length == strLocalPageKey.Length + 2)
                                    {
                                        strLocalPageKey += "08";
                                    }
                                    if (f_strSearchKey == strLocalPageKey)
                                    {
                                        // Only the first matching tag is read, and the walk stops
                                        // there. isFlag takes GetTableRecord's result, so a match
                                        // whose record read reports false still returns false.
                                        isFlag = GetTableRecord(ref objLeafPg, ref p_i16RecOffset, ref p_i16Flag, ref prefix, ref f_strType, f_intPageNo);
                                        break;
                                    }
                                }                                
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An error in one tag is logged and the walk moves on to the next tag,
                        // since the counters below are advanced outside this inner try.
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                    }
                    intIdxInc += 4;
                    intPageTagCount++;
                }
            }
            catch (System.Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            finally
            {
                // The stream and reader over the page body are closed however the walk ends: by
                // match, stop event or error.
                if (objLeafPageStream != null)
                {
                    objLeafPageStream.Close();
                    objLeafPageStream = null;
                }
                if (objLeafPgReader != null)
                {
                    objLeafPgReader.Close();
                    objLeafPgReader = null;
                }
                buffer = null;
                inbuffer = null;
            }

            return isFlag;
        }
        /// <summary>
        /// Get record key 
        /// </summary>
        /// <param name="objEdbPg">EDB page object containing current record</param>
        /// <param name="p_intRecOffset">Starting offset of the current record</param>
        /// <param name="p_i16TagFlg">Page tag flag of the current record</param>
        /// <param name="p_i16Size">Size of the current record</param>
        /// <param name="m_strCommonKey">Common page key</param>
        /// <returns>Returns local extracted record key</returns>
        public string GetLocalPageKey(ref EdbPage objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg,
            ref short p_i16Size, ref string m_strCommonKey)
        {
            // Rebuilds the full hex key of one tag. The first N bytes come from the common page
            // key, where N is the prefix count in the record, and the rest are the suffix bytes
            // stored in the record. Errors are logged, and the key built so far, possibly empty,
            // is returned. For 16384- and 32768-byte pages, p_i16TagFlg is overwritten from the
            // record, and callers use that flag afterwards.
            short strKeySuffixSize = 0;
            short strKeySize = 0;//local suffix key size
            byte[] inbuffer = null;//local suffix key
            byte[] bRecdata = null;
            string strTrim = "";
            string strExcat = "";

            Stream objLeafPageStream = null;
            Stream objPageTagStream = null;
            BinaryReader objLeafPageReader = null;
            BinaryReader objPageTagReader = null;

            try
            {
                #region Read from Page
                objLeafPageStream = new MemoryStream(objEdbPg.pageBody);
                objLeafPageReader = new BinaryReader(objLeafPageStream);

                objLeafPageReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                // Reads p_i16Size bytes starting at the record offset; the tag walks pass the
                // prefix value from ScanPageTag here. A read at or past the end of the body
                // returns no bytes, which gives an empty key.
                bRecdata = objLeafPageReader.ReadBytes(p_i16Size);

                if (bRecdata.Length == 0)
                    return strExcat;
                #endregion

                #region Parse the Tag
                objPageTagStream = new MemoryStream(bRecdata);
                objPageTagReader = new BinaryReader(objPageTagStream);
                // On 32768- and 16384-byte pages, the tag flag is taken from the record's first
                // two bytes through GetPageTagFlag. The position is then moved back by 2, so the
                // same bytes are read again as the prefix or suffix count.
                if (m_appVariables.m_intPageSize == 32768
                    || m_appVariables.m_intPageSize == 16384)
                {
                    ushort rawFlag = objPageTagReader.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref rawFlag);
                    objPageTagReader.BaseStream.Position = objPageTagReader.BaseStream.Position - 2;
                }
                #region Key Prefix
                // Flag bit 0x4 means a prefix count is present. Its low 13 bits (mask 0x1fff,
                // range 0 to 8191) give how many bytes to copy from the common key.
                if ((p_i16TagFlg & 0x4) == 0x4)
                {
                    //key prefix decompression size
                    strKeySuffixSize = (short)(objPageTagReader.ReadInt16() & 0x1fff);
                }
                #endregion

                //Key Suffix, and it's size         
                strKeySize = (short)(objPageTagReader.ReadInt16() & 0x1fff);

                if (strKeySize < 0)
                    throw new EdbException(Convert.ToUInt32("0xE0000004", 16), "Invalid key-size value in record");

                // The next Int16, masked the same way, is the suffix length. A nonzero length is
                // read and turned into uppercase hex without separators, so bytes 0x1A 0x2B give
                // "1A2B".
                if (strKeySize != 0)
                {
                    inbuffer = objPageTagReader.ReadBytes(strKeySize);
                    strTrim = BitConverter.ToString(inbuffer);
                    strTrim = strTrim.Replace("-", "");
                }

                // The prefix count is in bytes, so twice as many hex characters are taken. Prefix
                // 3 with common key "7F1A2B3C" and suffix "44" yields "7F1A2B" + "44" =
                // "7F1A2B44". A common key shorter than that makes Substring throw, and the catch
                // leaves strExcat empty.
                if (strKeySuffixSize != 0)
                    strExcat = m_strCommonKey.Substring(0, strKeySuffixSize * 2);

                strExcat += strTrim;
                #endregion
            }
            catch (EdbException ex)
            {
                // Errors are logged; the finally block closes both readers and both streams, and
                // strExcat is returned as built so far.
                EdbEngine.ObjectHolder.m_objLogFile.Info("Error :" + ex.m_uintErrorCode + " " + ex.m_strErrorMsg);
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                inbuffer = null;//local suffix key
                bRecdata = null;
                if (objLeafPageStream != null)
                {
                    objLeafPageStream.Close();
                    objLeafPageStream = null;
                }
                if (objPageTagReader != null)
                {
                    objPageTagReader.Close();
                    objPageTagReader = null;
                }

                if (objPageTagStream != null)
                {
                    objPageTagStream.Close();
                    objPageTagStream = null;
                }
                if (objLeafPageReader != null)
                {
                    objLeafPageReader.Close();
                    objLeafPageReader = null;
                }
            }
            return strExcat;
        }

        /// <summary>
        /// Reads one long-value record and returns its value as the string from GetColumnValue,
        /// "Unknown" for other column types, or null when reading fails. The layout parsed is: an
        /// optional 2-byte prefix count when flag bit 0x4 is set, a 2-byte key length masked with
        /// 0x1fff, the key bytes, then the value. p_intRecSize receives half the returned string's
        /// length. p_isCompressed may be set to true here but is never reset to false.
        /// </summary>
        private string GetLongValueRecord(ref EdbPage p_objEdbPg, ref short p_intRecOffset, ref short p_i16TagFlg,
            ref short p_i16Size, ref string p_strColtype, ref int p_intRecSize, ref bool p_isCompressed, string p_strColName)
        {
            byte[] inputbuffer = null;
            byte[] resultbuffer = null;
            byte[] valuebuffer = null;
            Stream longValueStreamReader = null;
            Stream longValue2StreamReader = null;
            BinaryReader longvalueReader = null;
            BinaryReader longvalue2Reader = null;
            string strRetVal = null;
            short Prefix = 0, Suffix = 0;

            try
            {
                inputbuffer = p_objEdbPg.pageBody;
                longValueStreamReader = new MemoryStream(inputbuffer);
                longvalueReader = new BinaryReader(longValueStreamReader);

                longvalueReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                // The record is copied out of the page body, starting at p_intRecOffset and
                // p_i16Size bytes long, into its own stream, so its fields are read from position
                // 0.
                resultbuffer = longvalueReader.ReadBytes(p_i16Size);

                longValue2StreamReader = new MemoryStream(resultbuffer);
                longvalue2Reader = new BinaryReader(longValue2StreamReader);
                // As in GetLocalPageKey, large pages take the flag from the record's first two
                // bytes and then rewind, so those bytes are parsed again as the count fields.
                if(m_appVariables.m_intPageSize == 32768
                    || m_appVariables.m_intPageSize == 16384)
                {
                    ushort rawFlag = longvalue2Reader.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref rawFlag);
                    longvalue2Reader.BaseStream.Position = longvalue2Reader.BaseStream.Position - 2;
                }
                // The prefix count is read only to advance past those two bytes.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    Prefix = longvalue2Reader.ReadInt16();

                Suffix = longvalue2Reader.ReadInt16();
                Suffix = (short)(Suffix & 0x1fff);

                // Skips the key bytes, leaving the reader at the start of the value.
                longvalue2Reader.BaseStream.Position = longvalue2Reader.BaseStream.Position + Suffix;

                // The value length is the record size minus the count fields and the key. With
                // p_i16Size 20, flag bit 0x4 set and a 6-byte key, 20 - 4 - 6 = 10 bytes are read;
                // without the prefix field it would be 20 - 2 - 6 = 12.
                if ((p_i16TagFlg & 0x4) == 0x4)
                    valuebuffer = longvalue2Reader.ReadBytes(p_i16Size - 4 - Suffix);
                else
                    valuebuffer = longvalue2Reader.ReadBytes(p_i16Size - 2 - Suffix);

                // Compression is detected only for Exchange 2013 format databases, and only for
                // the SUBOBJECTSBLOB and NATIVEBODY columns, compared case-insensitively through
                // ToUpper.
                if (m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    #region decompression code
                    if (p_strColName.ToUpper() == "SUBOBJECTSBLOB" || p_strColName.ToUpper() == "NATIVEBODY")
                    {
                        // p_isCompressed is set only when byte 0 is not 24 and each of bytes 8 to
                        // 11 differs from its listed value. Because && stops at the first false
                        // test, bytes 8 to 11 are read only when byte 0 is not 24. A value too
                        // short for the bytes read throws, and the catch below makes the method
                        // return null.
                        if (valuebuffer[0] != 24 && valuebuffer[8] != 0x4c && valuebuffer[9] != 0x5a && valuebuffer[10] != 0x46 && valuebuffer[11] != 0x75)                        
                        {
                            p_isCompressed = true;
                        }                       
                    }
                    #endregion
                }

                // Binary, text and SLV types all go through GetColumnValue with the compression
                // flag.
                if (p_strColtype == "JET_coltypLongBinary" || p_strColtype == "JET_coltypBinary")
                {
                    strRetVal = GetColumnValue(valuebuffer, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText")
                {
                    strRetVal = GetColumnValue(valuebuffer, p_strColtype, p_isCompressed);
                }
                else if (p_strColtype == "JET_coltypSLV")
                {
                    strRetVal = GetColumnValue(valuebuffer, p_strColtype, p_isCompressed);
                }
                else
                    strRetVal = "Unknown";
                // p_intRecSize is half the string length: 40 characters give 20, and "Unknown"
                // gives 3.
                p_intRecSize = strRetVal.Length / 2;
            }
            catch (System.Exception ex)
            {
                // Any failure leaves strRetVal null and only the stack trace is logged.
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
            }
            finally
            {
                inputbuffer = null;
                resultbuffer = null;
                valuebuffer = null;
                if (longValueStreamReader != null)
                {
                    longValueStreamReader.Close();
                    longValueStreamReader = null;
                }
                if (longvalueReader != null)
                {
                    longvalueReader.Close();
                    longvalueReader = null;
                }

                if (longValue2StreamReader != null)
                {
                    longValue2StreamReader.Close();
                    longValue2StreamReader = null;
                }
                if (longvalue2Reader != null)
                {
                    longvalue2Reader.Close();
                    longvalue2Reader = null;
                }
            }
            return strRetVal;
        }

        /// <summary>
        /// Parses the record exactly like GetLongValueRecord, but for binary columns it puts the
        /// value into p_btLongData as bytes and returns an empty string. The bytes are decompressed
        /// when p_isCompressed is true. Text columns still return GetColumnValue's string and leave
        /// p_btLongData null. When p_bIsChunkOfSameData is true, this method never sets
        /// p_isCompressed, so only the caller's incoming value applies.
        /// </summary>
        private string GetLongValueRecordInBytes(ref EdbPage p_objEdbPg, ref short p_intRecOffset, 
            ref short p_i16TagFlg, ref short p_i16Size, ref string p_strColtype, ref int p_intRecSize, 
            ref bool p_isCompressed, string p_strColName, out byte[] p_btLongData, bool p_bIsChunkOfSameData)
        {
            byte[] inputbuffer = null;
            byte[] resultbuffer = null;
            byte[] valuebuffer = null;
            Stream longValueStreamReader = null;
            Stream longValue2StreamReader = null;
            BinaryReader longvalueReader = null;
            BinaryReader longvalue2Reader = null;
            // p_btLongData starts null, so any path that fails before assigning it reports no
            // bytes.
            p_btLongData = null;
            string strRetVal = null;
            short Prefix = 0, Suffix = 0;

            try
            {
                inputbuffer = p_objEdbPg.pageBody;
                longValueStreamReader = new MemoryStream(inputbuffer);
                longvalueReader = new BinaryReader(longValueStreamReader);

                longvalueReader.BaseStream.Seek(p_intRecOffset, SeekOrigin.Begin);

                resultbuffer = longvalueReader.ReadBytes(p_i16Size);

                longValue2StreamReader = new MemoryStream(resultbuffer);
                longvalue2Reader = new BinaryReader(longValue2StreamReader);
                if (m_appVariables.m_intPageSize == 32768
                    || m_appVariables.m_intPageSize == 16384)
                {
                    ushort rawFlag = longvalue2Reader.ReadUInt16();
                    p_i16TagFlg = (short)GetPageTagFlag(ref rawFlag);
                    longvalue2Reader.BaseStream.Position = longvalue2Reader.BaseStream.Position - 2;
                }
                if ((p_i16TagFlg & 0x4) == 0x4)
                    Prefix = longvalue2Reader.ReadInt16();

                Suffix = longvalue2Reader.ReadInt16();
                Suffix = (short)(Suffix & 0x1fff);

                longvalue2Reader.BaseStream.Position = longvalue2Reader.BaseStream.Position + Suffix;

                if ((p_i16TagFlg & 0x4) == 0x4)
                    valuebuffer = longvalue2Reader.ReadBytes(p_i16Size - 4 - Suffix);
                else
                    valuebuffer = longvalue2Reader.ReadBytes(p_i16Size - 2 - Suffix);

                if(m_appVariables.m_formatVersion == (int)EdbEngine.FormatVersion.EXCHANGE2013)
                {
                    #region decompression code
                    if (p_strColName.ToUpper() == "SUBOBJECTSBLOB" || p_strColName.ToUpper() == "NATIVEBODY")
                    {
                        if (valuebuffer[0] != 24 && valuebuffer[8] != 0x4c && valuebuffer[9] != 0x5a && valuebuffer[10] != 0x46 && valuebuffer[11] != 0x75 && !p_bIsChunkOfSameData)                        
                        {
                            p_isCompressed = true;
                        }
                       
                    }
                    #endregion
                }

                // For JET_coltypBinary, a compressed value whose byte 0 is not 24 goes through
                // AsciiDeCompressionAlgorithm; a compressed value whose byte 0 is 24 goes through
                // DecompressWin2k3. An uncompressed value is returned as read.
                if (p_strColtype == "JET_coltypBinary")
                {
                    if (p_isCompressed)
                    {
                        if (valuebuffer[0] != 24)
                        {
                            string strTrim = "";
                            strTrim = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref valuebuffer);
                            // ASCIIEncoding turns every character above 127 into '?', so the bytes
                            // delivered hold only 7-bit values.
                            byte[] convertedBytes = new System.Text.ASCIIEncoding().GetBytes(strTrim);
                            p_btLongData = convertedBytes;
                        }
                        else
                        {
                            byte[] aryByte = null;
                            m_appVariables.m_objHelper.DecompressWin2k3(ref valuebuffer, out aryByte);
                            p_btLongData = aryByte;
                        }                        
                    }
                    else
                        p_btLongData = valuebuffer;

                    // On this path p_intRecSize is the byte count of the delivered data rather
                    // than half a string length, and the returned string carries no data.
                    if (p_btLongData != null)
                        p_intRecSize = p_btLongData.Length;
                    return ""; ;
                }
                else if (p_strColtype == "JET_coltypLongBinary")
                {                   
                    // JET_coltypLongBinary uses the same two decompression choices when
                    // p_isCompressed is true.
                    if (p_isCompressed)
                    {
                        if (valuebuffer[0] != 24)
                        {
                            string strTrim = "";
                            strTrim = m_appVariables.m_objHelper.AsciiDeCompressionAlgorithm(ref valuebuffer);
                            byte[] convertedBytes = new System.Text.ASCIIEncoding().GetBytes(strTrim);
                            p_btLongData = convertedBytes;
                        }
                        else
                        {
                            byte[] aryByte = null;
                            m_appVariables.m_objHelper.DecompressWin2k3(ref valuebuffer, out aryByte);
                            p_btLongData = aryByte;
                        }
                    }
                    else
                    {
                        // The value may carry Microsoft compression, with the data chunk length
                        // written at its start; such data is matched by its signature and decompressed
                        byte[] btDecompressed = null;
                        short lLength = 0;
                        try
                        {
                            // Bytes 1 and 2 are read as an Int16 length with BitConverter. A value
                            // under 3 bytes makes it throw; that exception is swallowed and leaves
                            // lLength at 0.
                            lLength = BitConverter.ToInt16(valuebuffer, 1);
                        }
                        catch { }

                        // Decompression is attempted only when m_iColumnFlagId is 5, byte 0 is 24
                        // and the buffer is no longer than lLength. Because of &&,
                        // DecompressWin2k3 runs last, and a false result from it keeps the raw
                        // bytes. A 100-byte value starting with 24 and a length field of 200 is
                        // decompressed, while one with a length field of 80 or 0 is returned as
                        // is.
                        if (m_iColumnFlagId == 5 && valuebuffer[0] == 24 && valuebuffer.Length <= lLength
                            && m_appVariables.m_objHelper.DecompressWin2k3(ref valuebuffer, out btDecompressed))
                        {
                            p_btLongData = btDecompressed;
                        }
                        else
                            p_btLongData = valuebuffer;
                    }
                    if (p_btLongData != null)
                        p_intRecSize = p_btLongData.Length;
                    return "";
                }
                else if (p_strColtype == "JET_coltypLongText" || p_strColtype == "JET_coltypText")
                {
                    // Text columns fall back to the string form: p_btLongData stays null, and
                    // p_intRecSize is half the string length, as in GetLongValueRecord.
                    strRetVal = GetColumnValue(valuebuffer, p_strColtype, p_isCompressed);
                }
                else
                    strRetVal = "Unknown";
                p_intRecSize = strRetVal.Length / 2;
            }
            catch (System.Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
            }
            finally
            {
                inputbuffer = null;
                resultbuffer = null;
                valuebuffer = null;
                if (longValueStreamReader != null)
                {
                    longValueStreamReader.Close();
                    longValueStreamReader = null;
                }
                if (longvalueReader != null)
                {
                    longvalueReader.Close();
                    longvalueReader = null;
                }

                if (longValue2StreamReader != null)
                {
                    longValue2StreamReader.Close();
                    longValue2StreamReader = null;
                }
                if (longvalue2Reader != null)
                {
                    longvalue2Reader.Close();
                    longvalue2Reader = null;
                }
            }
            return strRetVal;
        }

        /// <summary>
        /// Loads page p_intPageNo and walks its tags like ReadLeafPageGivenRecordKey, but compares
        /// keys after left-padding them with zeros. On the first match it reads the value with
        /// GetLongValueRecord into p_strData and p_intLongValSize, and returns true even when that
        /// read yields null. When nothing matches, p_strData is "" and p_intLongValSize is 0. The
        /// page load is inside the try here, so a failure there is logged and returns false.
        /// </summary>
        private bool GetLongLeafPageRecGivenIdxKey(int p_intPageNo, ref string p_strSearchKey,
            ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName,out int p_intLongValSize,out string p_strData)
        {
            bool isFlag = false;            
            p_strData = "";
            p_intLongValSize = 0;
            System.IO.Stream objRsltTblStream = null;
            System.IO.BinaryReader objRsltTblReader = null;
            byte[] buffer = null;
            byte[] inbuffer = null;

            try
            {
                EdbPage objLeafPg = m_appVariables.m_objHelper.GetEdbPageInstance(p_intPageNo, m_appVariables);
                int intIdxInc = 4;
                int intPageTagCount = 0;
                short p_i16RecOffset = 0;
                short p_i16Flag = 0;
                short prefix = 0;

                buffer = new byte[4];
                inbuffer = objLeafPg.pageBody;
                string strCommonPageKey = "";
                string strLocalPageKey = "";
                objRsltTblStream = new MemoryStream(inbuffer);
                objRsltTblReader = new BinaryReader(objRsltTblStream);

                // This walk makes no stop-event check, unlike ReadLeafPageGivenRecordKey.
                while (intPageTagCount < objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        objRsltTblReader.BaseStream.Seek((m_appVariables.m_intPgBodySize - intIdxInc), System.IO.SeekOrigin.Begin);
                        buffer = objRsltTblReader.ReadBytes(4);

                        if (ScanPageTag(ref buffer, out p_i16RecOffset, out p_i16Flag, out prefix, m_appVariables.m_intPageSize))
                        {
                            if (p_i16RecOffset < m_appVariables.m_intPageSize)
                            {
                                if (intPageTagCount == 0)
                                {
                                    strCommonPageKey = p_objTree.GetCommonPageKey(ref inbuffer, p_i16RecOffset, p_i16Flag, prefix);
                                }
                                else
                                {
                                    strLocalPageKey = GetLocalPageKey(ref objLeafPg, ref p_i16RecOffset, 
                                        ref p_i16Flag, ref prefix, ref strCommonPageKey);

                                    // Keys of the table named "1-23" are logged as they are
                                    // rebuilt.
                                    if (m_strTableName == "1-23")
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Full Key ->" + strLocalPageKey);
                                    }

                                    // A shorter local key is padded with leading "0" characters to
                                    // the search key's length, so local "1F" equals search "001F".
                                    // A longer local key is left as is and cannot match.
                                    if (strLocalPageKey.Length < p_strSearchKey.Length)
                                    {
                                        while (!(strLocalPageKey.Length == p_strSearchKey.Length))
                                            strLocalPageKey = "0" + strLocalPageKey;
                                    }

                                    if (p_strSearchKey == strLocalPageKey)
                                    {

                                        // Only the first matching tag is read. p_blIsCompressed
                                        // and p_intLongValSize are updated through
                                        // GetLongValueRecord's ref parameters.
                                        p_strData = GetLongValueRecord(ref objLeafPg, ref p_i16RecOffset, ref p_i16Flag, 
                                            ref prefix, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);

                                        isFlag = true;
                                        break;
                                    }
                                }
                            }
                        }
                        intIdxInc = intIdxInc + 4;
                        intPageTagCount++;
                    }
                    catch (System.Exception ex)
                    {
                        // An error in any tag ends the walk, unlike ReadLeafPageGivenRecordKey,
                        // which moves on to the next tag. isFlag is still false here, so the
                        // method returns false.
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                        break;
                    }
                }
            }
            catch (Exception obExc)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(obExc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(obExc.StackTrace);
            }
            finally
            {
                if (objRsltTblStream != null)
                {
                    objRsltTblStream.Close();
                    objRsltTblStream = null;
                }
                if (objRsltTblReader != null)
                {
                    objRsltTblReader.Close();
                    objRsltTblReader = null;
                }
                buffer = null;
                inbuffer = null;
            }

            return isFlag;
        }

        /// <summary>
        /// Performs the same walk and zero-padded key match over a page the caller has already
        /// loaded, so no page is loaded here. Binary and long binary columns are read with
        /// GetLongValueRecordInBytes, whose bytes end up in p_longData; other types go through
        /// GetLongValueRecord. p_bIsChunkOfSameData is passed through to the byte reader.
        /// </summary>
        private bool GetLongLeafPageRecGivenIdxKey(ref EdbPage f_objLeafPg, int p_intPageNo, ref string p_strSearchKey,
            ref B_PlusTree p_objTree, ref string p_strColType, ref bool p_blIsCompressed, string p_strColName, 
            out int p_intLongValSize, out string p_strData, out byte[] p_longData, bool p_bIsChunkOfSameData)
        {
            bool isFlag = false;
            p_strData = "";
            p_intLongValSize = 0;
            System.IO.Stream objRsltTblStream = null;
            System.IO.BinaryReader objRsltTblReader = null;
            byte[] buffer = null;
            byte[] inbuffer = null;
            byte[] aryByte = null;

            try
            {
                int intIdxInc = 4;
                int intPageTagCount = 0;
                short p_i16RecOffset = 0;
                short p_i16Flag = 0;
                short prefix = 0;

                buffer = new byte[4];
                inbuffer = f_objLeafPg.pageBody;
                string strRecordPageKey = System.BitConverter.ToString(f_objLeafPg.pageBody).Replace("-", "");

                string strCommonPageKey = "";
                string strLocalPageKey = "";
                objRsltTblStream = new MemoryStream(inbuffer);
                objRsltTblReader = new BinaryReader(objRsltTblStream);

                while (intPageTagCount < f_objLeafPg.m_pgHead.TagMicFree)
                {
                    try
                    {
                        objRsltTblReader.BaseStream.Seek((m_appVariables.m_intPgBodySize - intIdxInc), System.IO.SeekOrigin.Begin);
                        buffer = objRsltTblReader.ReadBytes(4);

                        if (ScanPageTag(ref buffer, out p_i16RecOffset, out p_i16Flag, out prefix, m_appVariables.m_intPageSize))
                        {
                            if (p_i16RecOffset < m_appVariables.m_intPageSize)
                            {
                                if (intPageTagCount == 0)
                                {
                                    strCommonPageKey = p_objTree.GetCommonPageKey(ref inbuffer, p_i16RecOffset, p_i16Flag, prefix);
                                }
                                else
                                {
                                    strLocalPageKey = GetLocalPageKey(ref f_objLeafPg, ref p_i16RecOffset, 
                                        ref p_i16Flag, ref prefix, ref strCommonPageKey);

                                    if (m_strTableName == "1-23")
                                    {
                                        EdbEngine.ObjectHolder.m_objLogFile.Info("Full Key ->" + strLocalPageKey);
                                    }

                                    if (strLocalPageKey.Length < p_strSearchKey.Length)
                                    {
                                        while (!(strLocalPageKey.Length == p_strSearchKey.Length))
                                            strLocalPageKey = "0" + strLocalPageKey;
                                    }

                                    if (p_strSearchKey == strLocalPageKey)
                                    {
                                        if (p_strColType == "JET_coltypBinary" || p_strColType == "JET_coltypLongBinary")
                                        {
                                            p_strData = GetLongValueRecordInBytes(ref f_objLeafPg, ref p_i16RecOffset,
                                                ref p_i16Flag, ref prefix, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName, out aryByte, p_bIsChunkOfSameData);
                                        }
                                        else
                                        {
                                            p_strData = GetLongValueRecord(ref f_objLeafPg, ref p_i16RecOffset,
                                                ref p_i16Flag, ref prefix, ref p_strColType, ref p_intLongValSize, ref p_blIsCompressed, p_strColName);
                                        }
                                        // isFlag is set on any match, whether or not the read
                                        // produced data.
                                        isFlag = true;
                                        break;
                                    }
                                }
                            }
                        }
                        intIdxInc = intIdxInc + 4;
                        intPageTagCount++;
                    }
                    catch (System.Exception ex)
                    {
                        // As in the other overload, an error in one tag stops the walk.
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace);
                        break;
                    }
                }
            }
            catch (Exception obExc)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Info(obExc.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Info(obExc.StackTrace);
            }
            finally
            {
                if (objRsltTblStream != null)
                {
                    objRsltTblStream.Close();
                    objRsltTblStream = null;
                }
                if (objRsltTblReader != null)
                {
                    objRsltTblReader.Close();
                    objRsltTblReader = null;
                }
                buffer = null;
                inbuffer = null;
                // p_longData is assigned in finally, so it is set on every exit. It holds the
                // matched bytes, or null when no tag matched or the column was not binary.
                p_longData = aryByte;
                aryByte = null;
            }

            return isFlag;
        }
    }

    /// <summary>
    /// Carries a numeric error code with its message. The message is also passed to Exception, so
    /// Message and m_strErrorMsg hold the same text.
    /// </summary>
    internal class EdbException : Exception
    {
        /// <summary>
        /// Error code given by the thrower, such as the values that FindRecord parses from
        /// hexadecimal strings with Convert.ToUInt32.
        /// </summary>
        internal uint m_uintErrorCode;
        internal string m_strErrorMsg;
        public EdbException(uint p_intErrorCode, string p_strErrorMsg)
            : base(p_strErrorMsg)
        {
            this.m_uintErrorCode = p_intErrorCode;
            this.m_strErrorMsg = p_strErrorMsg;
        }

    }
}
