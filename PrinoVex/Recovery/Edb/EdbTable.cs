/*
 * Reads one record's packed property list and picks out its message class, using the mailbox's
 * name mapping to turn mailbox-specific property tags into fixed ones. The constructor stores the
 * shared engine variables, and Init stores the table's leaf-page list. GetProperties_2013 walks
 * the property entries, reads string values through the shared helper, and passes matching values
 * through validateMessageClass. Errors are logged through the engine's shared log and do not stop
 * the parse.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    [Serializable()]
    partial class EdbTable
    {
        public string m_strMailboxIdFor2013;

        public string strMailboxIdFor2013
        {
            get { return m_strMailboxIdFor2013; }
            set { m_strMailboxIdFor2013 = value; }
        }

        internal string m_strTableName;
        internal string m_strTemplateTabName;
        internal int m_i32TableId;
        internal int m_intColCnt;
        internal int m_i32VarColCnt;
        internal int m_i32TagColCnt;
        internal int m_i32RootPgNo;
        internal int m_i32LongValueRoot;
        internal int m_i32LongValueId;

        internal ArrayList m_arlColumns;
        internal ArrayList m_arlVarColumns;
        internal ArrayList m_arlColIdx;
        internal ArrayList m_arlVarColIdx;

        internal Hashtable m_hshAllColumns;
        internal Hashtable m_hshVarColumns;
        internal Hashtable m_hshTaggedColumns;
        internal Hashtable m_hshLongValLeafPages;

        internal ArrayList m_arlPages;
        internal MsgParam m_objParam;

        int m_intItemCount;
        int m_iColumnFlagId;
        public EdbEngine.ApplicationVariables m_appVariables = null;
        /// <summary>
        /// Only the engine variables and the long-value page table get values here; the page list
        /// stays null until Init supplies it. log4net is configured again for each table built.
        /// </summary>
        internal EdbTable(EdbEngine.ApplicationVariables p_appVariables)
        {
            m_appVariables = p_appVariables;
            m_strTableName = null;
            m_strTemplateTabName = null;
            m_i32TableId = 0;
            m_intColCnt = 0;
            m_i32VarColCnt = 0;
            m_i32TagColCnt = 0;
            m_arlColumns = null;
            m_arlVarColumns = null;

            m_hshLongValLeafPages = new Hashtable();
            m_arlPages = null;
            log4net.Config.XmlConfigurator.Configure();
        }

        /// <summary>
        /// Keeps a reference to the caller's list rather than a copy, so later changes to that list
        /// show through m_arlPages; returns true once it is stored.
        /// </summary>
        internal bool Init(ArrayList p_objLeafPgLst)
        {
            bool success = false;

            try
            {
                m_arlPages = p_objLeafPgLst;
                success = true;
            }
            catch (System.Exception)
            {

            }
            
            return success;     // default - false
        }

        #region For Exchange 2013 Begin
        
        /// <summary>
        /// p_MessageClass is empty unless a matching tag is found; if several entries match, the
        /// last one wins. When the mailbox id is not in hshMailbox, nothing is parsed.
        /// </summary>
        internal bool GetProperties_2013(byte[] p_btData, string p_strMailboxId, out string p_MessageClass)
        {
            bool success = false;
            System.IO.MemoryStream objMemStrm = new System.IO.MemoryStream(p_btData); //makes stream to memory buffer
            System.IO.BinaryReader objBR = new System.IO.BinaryReader(objMemStrm);// binaryReader has functions, used here to read Int, Int64 and Datetime from stream
            ushort iPropCnt = 0;
            uint ulOffset = 0;
            ushort i16ACtagPropName = 0;
            ushort i16PropType = 0;
            UInt64 utick = 0;
            DateTime dt = DateTime.MinValue;
            String sValue = "";

            ushort iCurPos1 = 0;

            p_MessageClass = string.Empty;

            try
            {
                EdbMailbox objMailbox = m_appVariables.hshMailbox[p_strMailboxId] as EdbMailbox;
                if (objMailbox != null)
                {
                    // The list starts with 6 bytes that are skipped, then a 16-bit entry count,
                    // then 8-byte entries.
                    objMemStrm.Position += 6;
                    iPropCnt = objBR.ReadUInt16(); // gets value from stream, increases strm place automatically
                    // Stops at the stated count or when fewer than 8 bytes remain for a full
                    // entry, so a count larger than the buffer cannot read past its end.
                    while (iPropCnt > 0 && (objBR.BaseStream.Length - objBR.BaseStream.Position) >= 8)
                    {
                        try
                        {
                            // Each entry holds a 2-byte type, a 2-byte tag and a 4-byte offset to
                            // its value in the same buffer.
                            i16PropType = objBR.ReadUInt16();
                            i16ACtagPropName = objBR.ReadUInt16();
                            ulOffset = objBR.ReadUInt32();
                            // Types 0x1818 and 0x808 take no value read here; the tag is still
                            // checked against the mapping and the switch below.
                            if (i16PropType != 0x1818 && i16PropType != 0x808)// is int or IndirectLong
                            {

                                if (i16PropType == 0x3838) // is a Datetime
                                {
                                    // Saves the position of the next entry, because the value is
                                    // read from elsewhere in the buffer.
                                    iCurPos1 = (ushort)objBR.BaseStream.Position;
                                    dt = System.DateTime.MinValue;
                                    // The 8-byte value begins one byte past the stored offset and
                                    // is read as a file time only if all 8 bytes are present.
                                    objBR.BaseStream.Position = ulOffset + 1;
                                    if ((objBR.BaseStream.Length - objBR.BaseStream.Position) >= 8)
                                    {
                                        utick = objBR.ReadUInt64();
                                        try
                                        {
                                            System.DateTime date1 = DateTime.FromFileTime((long)utick);
                                        }
                                        catch (Exception) { }
                                    }
                                    objBR.BaseStream.Position = iCurPos1;
                                }
                                else if (i16PropType == 0xC8C8)// is Unicode
                                {
                                    // sValue is set only by the string types, so a matched tag
                                    // uses the last string read in this record, or "" if none was.
                                    m_appVariables.m_objHelper.ReadMultivaluedData_2013(p_btData, ref ulOffset, out sValue);
                                }
                                else if (i16PropType == 0x4848)// is ANSI string
                                {
                                    // Both this type and the next are decoded with the UTF-8 code
                                    // page.
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffset, System.Text.Encoding.UTF8.CodePage, out sValue);
                                }
                                else if (i16PropType == 0x5050)// is  String8 
                                {
                                    m_appVariables.m_objHelper.ReadRecord(p_btData, ref ulOffset, System.Text.Encoding.UTF8.CodePage, out sValue);
                                }
                                else if (i16PropType == 0x3030)// is  double
                                {
                                    // Same save, read at offset + 1, and restore pattern as the
                                    // date value, so the entry walk keeps its place.
                                    iCurPos1 = (ushort)objBR.BaseStream.Position;
                                    objBR.BaseStream.Position = ulOffset + 1;
                                    objBR.ReadDouble();
                                    objBR.BaseStream.Position = iCurPos1;

                                }

                            }

                            // Mapping keys are the tag written in decimal: tag 0x8005 is looked up
                            // as "32773". A mapped value of "26" turns it into 0x001A. A value
                            // that does not parse as a ushort is ignored and the original tag is
                            // kept.
                            if (objMailbox.m_extendedPropertyNameMapping != null && objMailbox.m_extendedPropertyNameMapping.ContainsKey(i16ACtagPropName.ToString()))
                            {
                                try
                                {
                                    string sValue1 = objMailbox.m_extendedPropertyNameMapping[i16ACtagPropName.ToString()] as string;
                                    if (!string.IsNullOrEmpty(sValue1))
                                    {
                                        i16ACtagPropName = Convert.ToUInt16(sValue1);
                                    }
                                }
                                catch (Exception) { }
                            }

                            // Tag 0x001A, or 0x85D8 (34264 in decimal), carries the message class.
                            switch (i16ACtagPropName)
                            {
                                case 0x001A:
                                    {
                                        p_MessageClass = validateMessageClass(sValue);
                                        break;
                                    }
                                case 0x85D8:
                                    {
                                        p_MessageClass = validateMessageClass(sValue);
                                        break;
                                    }
                
                            }
                            // If the entry throws before this line, the count is not lowered. The
                            // 8 bytes already read still move the loop to the next entry.
                            iPropCnt--;
                        }
                        catch (Exception excep)
                        {
                            // An error in one entry is logged and the loop continues with the next
                            // entry.
                            EdbEngine.ObjectHolder.m_objLogFile.Error("in loop");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(excep.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(excep.StackTrace);
                        }
                    } 
                }
            }
            catch (Exception excep)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excep.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excep.StackTrace);
            }
            return success;
        }

        /// <summary>
        /// Falls back to "IPM.Note" when the text contains a NUL character. A null input makes
        /// Contains throw; the error is logged and the same fallback is returned.
        /// </summary>
        string validateMessageClass(string f_strData)
        {
            string strRet = "IPM.Note";
            
            try
            {
                if (f_strData.Contains("\0"))
                {
                    return strRet;
                }
                return f_strData;
            }
            catch (Exception excep)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(excep.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(excep.StackTrace);
            }

            return strRet;
        }

        #endregion
    }
}
