/*
 * Parses the binary recipient data of EDB mail records into semicolon-separated To, CC and BCC
 * lists. ExtractRecepients2013 walks length-prefixed property records and passes each one to
 * ReadRecipient_2013 or ReadRecipient_2016. Each of those returns a recipient type code and a
 * "Name <email>" string. ExtractRecipientsObject, ExtractRecipientsEmailItem_old and
 * ExtractRecipientsEmailItem first locate a recipient table, then cut one byte slice per entry
 * according to a type byte. They hand each slice to one of the two TraverseRecord overloads, which
 * pull out a name and an address by scanning for zero terminators, a 0x0C marker and '@'. Offset
 * searches and string reads go through p_objAppVar.m_objHelper. Most failures are caught and
 * written to ObjectHolder.m_objLogFile, so callers keep whatever was appended before the error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA;
using System.Text;
using TORTEZA.DalvoNix;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Has no fields. All working state lives in locals and in ref/out parameters, so separate
    /// calls do not affect each other.
    /// </summary>
    internal class ExtractRecepients
    {
        /// <summary>
        /// This method will extract To,CC and BCC recepients from binary stream
        /// </summary>
        /// <param name="p_btData">Byte array containing recpeints data</param>
        /// <param name="p_strTo">string to hold TO</param>
        /// <param name="p_strCC">string to hold CC</param>
        /// <param name="p_strBCC">string to hold BCC</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        public static void ExtractRecepients2013(ref byte[] p_btData, ref string p_strTo, ref string p_strCC, ref string p_strBCC, ApplicationVariables p_objAppVar)
        {
            // strValue receives the formatted recipient from whichever record parser runs. iCount
            // counts the records still to read.
            string strValue = "";
            short iCount = 0;
            // Record length. Only the width switch below sets it, so a prefix nibble other than 1,
            // 2 or 4 reuses the previous record's length (0 on the first record).
            ushort i16Ready = 0;
            short i16Data = 0;
            byte[] l_btTempData = null;

            MemoryStream l_msData = null;
            BinaryReader l_binData = null;

            // The stream is built before the try block, so a null p_btData throws to the caller
            // instead of being logged.
            l_msData = new MemoryStream(p_btData);
            l_binData = new BinaryReader(l_msData);

            try
            {
                // The first byte is skipped and the next single byte is the record count, so at
                // most 255 records are read.
                l_msData.Position += 1;
                iCount = l_binData.ReadByte();
                while (iCount > 0)
                {
                    // The low nibble of the prefix byte gives the width of the length field that
                    // follows. For example, prefix 0x12 gives nibble 2, so a UInt16 length is
                    // read. The ToString/Convert round trip just yields the byte's value.
                    int iFirstBytes = Convert.ToInt16(l_binData.ReadByte().ToString()) & 0xF;
                    switch (iFirstBytes)
                    {
                        case 1: i16Ready = Convert.ToUInt16(l_binData.ReadByte().ToString()); break;
                        case 2: i16Ready = l_binData.ReadUInt16(); break;
                        // A 4-byte length keeps only its low 16 bits after the cast to ushort.
                        case 4: i16Ready = (ushort)l_binData.ReadUInt32(); break;
                    }

                    l_btTempData = new byte[i16Ready];
                    // ReadBytes returns fewer bytes than asked when the stream ends, and the next
                    // check relies on that.
                    l_btTempData = l_binData.ReadBytes(i16Ready);
                    // A short read means the data ended inside a record. The loop stops and keeps
                    // every recipient appended so far.
                    if (l_btTempData.Length < i16Ready)
                        break;
                    // A record under 8 bytes cannot hold the 6-byte header and 2-byte entry count
                    // that both parsers read first. It is skipped but still counted.
                    if (l_btTempData.Length < 8)
                    {
                        iCount--;
                        continue;
                    }
                    // The byte at offset 5 of the record selects the layout: 0x04 goes to the 2016
                    // parser, anything else to the 2013 parser.
                    if (l_btTempData[5] == 0x04)
                        i16Data = ReadRecipient_2016(l_btTempData, out strValue, p_objAppVar);
                    else
                        i16Data = ReadRecipient_2013(l_btTempData, out strValue, p_objAppVar);

                    switch (i16Data)
                    {
                        case 1: p_strTo += strValue + ";"; break;
                        case 2: p_strCC += strValue + ";"; break;
                        case 3: p_strBCC += strValue + ";"; break;
                    }
                    iCount--;
                }
            }
            catch (Exception ex)
            {
                // An exception here ends the whole loop. The ref strings keep everything appended
                // before it.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
        }

        /// <summary>
        /// This method will read Recipients from 2013 EDB files.
        /// </summary>
        /// <param name="p_btRecord">Byte Array containing Recipients</param>
        /// <param name="p_strRecepient">String to hold recipient</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns>recipient type</returns>
        private static short ReadRecipient_2013(byte[] p_btRecord, out string p_strRecepient, ApplicationVariables p_objAppVar)
        {
            // Stays 0 unless a 0x0C15 entry supplies a value. The caller treats 0 as no list.
            short i16Data = 0;
            MemoryStream l_msData = null;
            BinaryReader l_binData = null;
            ushort iCount = 0;
            uint iPos = 0;
            ushort i_cType = 0;
            ushort l_i16Type = 0;
            uint l_i32Val = 0;
            DateTime l_dt = DateTime.Now;
            Recurrence l_blobmeeting = new Recurrence();
            // l_str is not cleared between entries. A name or email tag whose entry is not of kind
            // 0x4848 therefore takes the string left by an earlier entry.
            string l_str = "";
            string l_displayname = "";
            string l_email = "";
            // Reads only from this record's bytes. Offsets passed to the helper are relative to
            // the start of p_btRecord.
            l_msData = new MemoryStream(p_btRecord);
            l_binData = new BinaryReader(l_msData);
          
            p_strRecepient = "";
            // Skips the 6-byte header, whose byte 5 the caller already examined, and reads the
            // 16-bit entry count at offset 6.
            l_msData.Position += 6;            
            iCount = l_binData.ReadUInt16();
            while (iCount > 0)
            {
                // The try block covers one entry, so a failing entry is logged and the loop moves
                // on to the next one.
                try
                {
                    // The helper chooses where each entry starts. This method never assumes
                    // entries are packed back to back.
                    l_msData.Position = p_objAppVar.m_objHelper.GetNextValidPosition(l_binData);
                    // Each entry is a 2-byte kind, a 2-byte property tag and a 2-byte field. The
                    // field is either an offset or the start of a value.
                    i_cType = l_binData.ReadUInt16();
                    l_i16Type = l_binData.ReadUInt16();
                    iPos = l_binData.ReadUInt16();
                    // For kind 0x1818 the value is four bytes starting at the third field. The
                    // code steps back two bytes and rereads them as a UInt32.
                    if (i_cType == 0x1818)
                    {
                        l_binData.BaseStream.Position -= 2;
                        l_i32Val = l_binData.ReadUInt32();
                    }
                    else if (i_cType == 0x4848)
                    {
                        // For kind 0x4848 the third field is an offset into the whole record,
                        // where the helper reads the string into l_str.
                        p_objAppVar.m_objHelper.ReadRecord(p_btRecord, ref iPos, out l_str);
                    }
                    // Only these tags are kept. Other tags are read and ignored.
                    switch (l_i16Type)
                    {
                        case 0x0C15: // Recipient Type
                            i16Data = (short)l_i32Val;
                            break;

                        // Both display tags write the same variable, so the later of the two in
                        // the record wins.
                        case 0x3001: // Display Name                        
                        case 0x3A20: // Email Address in display format(Name)
                            l_displayname = l_str;
                            break;
                        case 0x39FE: // Email Address in General Format (Email)
                            l_email = l_str;
                            break;


                    }
                }
                catch(Exception ex)
                {
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                 }
                // Other kinds skip two trailing bytes. Kind 0x1818 already consumed them through
                // its 4-byte read, so every entry spans 8 bytes from where the helper placed the
                // stream.
                if (i_cType != 0x1818)
                    l_binData.BaseStream.Position += 2;
                // The count drops even when the entry threw, so a bad entry cannot make the loop
                // run forever.
                iCount--;
            }

            if (!string.IsNullOrEmpty(l_displayname))
            {
                p_strRecepient = l_displayname;
            }
            if (!string.IsNullOrEmpty(l_email))
            {
                if (string.IsNullOrEmpty(l_displayname))
                    p_strRecepient = l_email;
                else
                    p_strRecepient = p_strRecepient + " <" + l_email + ">";
            }
            // The caller maps this value to To, CC or BCC.
            return i16Data;
        }

        /// <summary>
        /// This method will read Recipients from 2016 EDB files.
        /// </summary>
        /// <param name="p_btRecord">Byte Array containing Recipients</param>
        /// <param name="p_strRecepient">String to hold recipient</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns>recipient type</returns>
        private static short ReadRecipient_2016(byte[] p_btRecord, out string p_strRecepient, ApplicationVariables p_objAppVar)
        {
            short i16Data = 0;
            MemoryStream l_msData = null;
            BinaryReader l_binData = null;
            ushort iCount = 0;
            uint iPos = 0;
            ushort i_cType = 0;
            int l_i16Type = 0;
            uint l_i32Val = 0;
            DateTime l_dt = DateTime.Now;
            Recurrence l_blobmeeting = new Recurrence();
            string l_str = "";
            string l_displayname = "";
            string l_email = "";
            // Maps each property tag to the kind byte that tells how to read its value. Keys must
            // be unique.
            Dictionary<ushort, int> objOffset = new Dictionary<ushort, int>();

            l_msData = new MemoryStream(p_btRecord);
            l_binData = new BinaryReader(l_msData);
            p_strRecepient = "";
            // Same 6-byte header and 16-bit entry count as the 2013 layout.
            l_msData.Position += 6;
            iCount = l_binData.ReadUInt16();
            // The inner loop brings iCount to zero, so the outer body runs once. The break in the
            // catch also ends it.
            while (iCount > 0)
            {
                try
                {
                    // A table of iCount 3-byte descriptors comes first: one kind byte, then a
                    // 2-byte tag. The values follow the table, read sequentially.
                    while(iCount > 0)
                    {
                        l_i16Type = l_binData.ReadByte();
                        i_cType = l_binData.ReadUInt16();

                        // Dictionary.Add throws ArgumentException on a repeated tag. The catch
                        // then logs and stops, so the record's values are never read.
                        objOffset.Add(i_cType, l_i16Type);
                        iCount--;                    
                    }

                    // Values are consumed in dictionary enumeration order. Each branch must
                    // consume exactly its value's bytes, or every later value is read from the
                    // wrong place.
                    foreach (var v in objOffset)
                    {
                        l_i16Type = v.Value;
                        i_cType = v.Key;
                        // Start of the current value, handed to the helper when the value is a
                        // string.
                        iPos = (ushort)l_binData.BaseStream.Position;

                        // Kind 0x08 is a one-byte value.
                        if(l_i16Type == 0x08)
                        {
                            l_i32Val = l_binData.ReadByte();
                        }
                        else if(l_i16Type == 0x18)
                        {
                            var l_i = l_binData.ReadByte();
                            if (l_i == 0x19)
                                l_i32Val = (uint)l_binData.ReadByte();
                            else if (l_i == 0x1A)
                                l_i32Val = (uint)l_binData.ReadInt16();
                            else if (l_i == 0x1B)
                            {
                                var l_bts = l_binData.ReadBytes(4);
                                l_i32Val = (uint)BitConverter.ToInt16(l_bts, 0);
                            }

                        }
                        else if (l_i16Type == 0x48)
                        {
                            // The helper reads a string at iPos and advances iPos. Moving the
                            // stream there makes the next value start after the string.
                            p_objAppVar.m_objHelper.ReadRecord(p_btRecord, ref iPos, out l_str);
                            l_binData.BaseStream.Position = (long)iPos;
                        }
                        else if (l_i16Type == 0x50)
                        {
                            // Kind 0x50 skips one byte, reads a length byte and skips that many
                            // bytes. For example, a length of 0x10 skips 16 bytes, and nothing is
                            // kept.
                            l_binData.BaseStream.Position += 1;
                            l_i32Val = l_binData.ReadByte();
                            l_binData.BaseStream.Position += l_i32Val;
                        }
                       

                        // l_str and l_i32Val carry over from earlier values when the current kind
                        // did not set them.
                        switch (i_cType)
                        {
                            case 0x0C15: // Recipient Type
                                i16Data = (short)l_i32Val;
                                break;

                            case 0x3001: // Display Name                        
                            case 0x3A20: // Email Address in display format(Name)
                                if (!string.IsNullOrEmpty(l_str) && l_str.Contains("(") && l_str.Contains("@") && string.IsNullOrEmpty(l_displayname))
                                    l_displayname = l_str.Substring(0,l_str.IndexOf("(")).TrimEnd();
                                else if(string.IsNullOrEmpty(l_displayname))
                                    l_displayname = l_str;
                                break;
                            case 0x3003: // Email Address in General Format (Email)
                            case 0x39FE:
                                // Keeps the first string from either address tag that contains
                                // '@'. Later ones are ignored.
                                if (l_email == null || l_email == "")
                                    if (!string.IsNullOrEmpty(l_str) && l_str.Contains("@"))
                                    l_email = l_str;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure ends parsing of this record. Values gathered so far still form
                    // the result below.
                    ObjectHolder.m_objLogFile.Error(ex.Message);
                    ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    break;
                }
                               
            }

            // Same composition as the 2013 parser: name, email or "Name <email>".
            if (!string.IsNullOrEmpty(l_displayname))
            {
                p_strRecepient = l_displayname;
            }
            if (!string.IsNullOrEmpty(l_email))
            {
                if (string.IsNullOrEmpty(l_displayname))
                    p_strRecepient = l_email;
                else
                    p_strRecepient = p_strRecepient + " <" + l_email + ">";
            }
            return i16Data;
        }




        /// <summary>
        /// This method can extract TO,CC,BCC recepients from EDB files
        /// </summary>
        /// <remarks>
        /// This method can extract TO,CC,BCC recepients from EDB files by scanning flags.
        /// </remarks>
        /// <param name="p_btData">byte array containing recipients information</param>
        /// <param name="p_emailItem">email message object</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns>true if succeeded else false</returns>
        internal static bool ExtractRecipientsEmailItem_old(ref byte[] p_btData, ref Mail p_emailItem, ApplicationVariables p_objAppVar)
        {
            // Becomes true once any entry is parsed by TraverseRecord, even if its recipient type
            // is not 1, 2 or 3.
            bool l_blnReturn = false;
            Stream l_msStream = null;
            BinaryReader l_brReader = null;
            byte[] l_btRec = null;
            try
            {
                l_msStream = new MemoryStream(p_btData);
                l_brReader = new BinaryReader(l_msStream);
                // Header: recipient count at offset 0, then a 16-bit value at offset 2 that this
                // method does not use further.
                short i_NumOfRecipients = l_brReader.ReadInt16();
                short l_i16StreamSize = l_brReader.ReadInt16();
                SearchCriteria l_scCriteria = new SearchCriteria();
                // Asks the helper for the 2-byte value 0x4E4. lPosfound[0] receives its position,
                // or -1 when it is absent.
                l_scCriteria.i16charsTosearch = new short[1] { 0x4E4 };// 1252 hex value
                l_scCriteria.bIsUnicodeChar = new bool[1] { true };
                l_scCriteria.bsearchDir = new bool[1] { true };
                l_scCriteria.bResetPos = new bool[1];
                l_scCriteria.lPosfound = null;
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria);
                int iPos = 0;
                if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] != -1)
                {
                    // When the value is found, the recipient table starts one byte before the
                    // match.
                    iPos = (int)(l_scCriteria.lPosfound[0] - 1);
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Begin);
                }
                else if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] == -1)
                {
                    // When it is not found, the Int16 at offset 4 times four bytes is skipped from
                    // offset 6. For example, 3 moves the stream to 18. A null lPosfound leaves the
                    // stream where the helper put it.
                    l_msStream.Position = 4;
                    iPos = l_brReader.ReadInt16() * 4;
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Current);
                }
                // Each entry is a modifier byte, two skipped bytes, a 16-bit size and a type byte.
                // The size counts from the type byte to the end of the entry, as each branch's
                // ReadBytes length shows.
                for (int i = 0; i < i_NumOfRecipients; i++)
                {
                    byte l_bModifier = l_brReader.ReadByte();
                    l_brReader.BaseStream.Seek(2, SeekOrigin.Current);
                    short l_i16Size = l_brReader.ReadInt16();
                    byte l_iType = l_brReader.ReadByte();
                    switch (l_iType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            #region email
                            // For these types three bytes follow the type byte before the payload,
                            // so the payload is size minus four.
                            l_brReader.BaseStream.Seek(3, SeekOrigin.Current);
                            l_btRec = l_brReader.ReadBytes(l_i16Size - 3 - 1);
                            #endregion
                            break;
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B: // 2016 Unicode Formate
                        case 0x30:
                            #region 
                            byte l_bData = l_brReader.ReadByte();
                            // && binds tighter than ||, so a data byte of 0x05 remaps any type in
                            // this group. The remap to 0xD1 sends the slice through
                            // TraverseRecord's name and 0x0C marker parsing.
                            if (l_iType == 0xDB && l_bData == 0x01 || l_bData == 0x05 || l_iType == 0xBB && l_bData == 0x01 || l_iType == 0xDB && l_bData == 0x00 || l_iType == 0xDB && l_bData == 0x04 || l_iType == 0xBB && l_bData == 0x04)
                            {
                                l_iType = 0xD1;
                            }
                            // The type byte and the data byte are already consumed, so the payload
                            // is size minus two.
                            l_btRec = l_brReader.ReadBytes(l_i16Size - 1 - 1);

                            #endregion
                            break;
                        case 0x18:
                            #region
                            byte l_bType = l_brReader.ReadByte();
                            int iOffset = 1;
                            // Skips a zero-terminated prefix. iOffset counts its bytes including
                            // the terminator, so bytes 07 03 00 give iOffset 3 and a payload of
                            // size minus four.
                            while (l_bType != 0x00)
                            {
                                l_bType = l_brReader.ReadByte();
                                iOffset++;
                            }
                            l_btRec = l_brReader.ReadBytes(l_i16Size - iOffset - 1);
                            #endregion
                            break;
                        default:
                            // An unknown type ends the whole scan at once. Recipients already
                            // appended stay on the mail item.
                            return l_blnReturn;
                    }

                    EdbRecipient l_recipient = null;
                    string l_strName = "", l_strEmail = "";
                    if (TraverseRecord(ref l_btRec, ref l_iType, out l_strName, out l_strEmail, p_objAppVar))
                    {
                        l_recipient = new EdbRecipient();
                        l_recipient.strName = l_strName;
                        l_recipient.strEmail = l_strEmail;
                        // Modifier 1, 2 or 3 selects To, CC or BCC, preferring the email over the
                        // name. Other modifiers add nothing.
                        switch (l_bModifier)
                        {
                            case 1:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_emailItem.To += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.To += (l_recipient.strName + ";");
                                break;
                            case 2:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_emailItem.CC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.CC += (l_recipient.strName + ";");
                                break;
                            case 3:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_emailItem.BCC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.BCC += (l_recipient.strName + ";");
                                break;
                        }

                        l_blnReturn = true;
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
                // The finally block closes both streams whether parsing succeeded or threw.
                if (l_msStream != null)
                {
                    l_msStream.Close();
                    l_msStream = null;
                }
                if (l_brReader != null)
                {
                    l_brReader.Close();
                    l_brReader = null;
                }
                l_btRec = null;
            }
            return l_blnReturn;
        }

        /// <summary>
        /// This method can extract TO,CC,BCC recepients from EDB files
        /// </summary>
        /// <remarks>
        /// This method can extract TO,CC,BCC recepients from EDB files by scanning flags.
        /// </remarks>
        /// <param name="p_btData">byte array containing recipients information</param>
        /// <param name="p_sTo">returns string containing to information</param>
        /// <param name="p_sCC">returns string containing cc information</param>
        /// <param name="p_sBCC">returns string containing bcc information</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns>true if succeeded else false</returns>
        internal static bool ExtractRecipientsObject(ref byte[] p_btData, ref string p_sTo, ref string p_sCC, ref string p_sBCC, ApplicationVariables p_objAppVar)
        {
            // True once any entry is parsed, regardless of which list, if any, it lands in.
            bool l_blnReturn = false;
            Stream l_msStream = null;
            BinaryReader l_brReader = null;
            byte[] l_btRec = null;
            try
            {
                l_msStream = new MemoryStream(p_btData);
                l_brReader = new BinaryReader(l_msStream);

                // Same header as the mail-item variant. The count bounds the loop, and the second
                // value is not used afterwards.
                short i_NumOfRecipients = l_brReader.ReadInt16();
                short l_i16StreamSize = l_brReader.ReadInt16();
                SearchCriteria l_scCriteria = new SearchCriteria();
                l_scCriteria.i16charsTosearch = new short[1] { 0x4E4 };
                l_scCriteria.bIsUnicodeChar = new bool[1] { true };
                l_scCriteria.bsearchDir = new bool[1] { true };
                l_scCriteria.bResetPos = new bool[1];
                l_scCriteria.lPosfound = null;
                // The same 0x4E4 search locates the start of the recipient table.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria);
                int iPos = 0;
                if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] != -1)
                {
                    iPos = (int)(l_scCriteria.lPosfound[0] - 1);
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Begin);
                }
                else if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] == -1)
                {
                    // Fallback offset: the Int16 at offset 4 times four bytes, skipped from offset
                    // 6.
                    l_msStream.Position = 4;
                    iPos = l_brReader.ReadInt16() * 4;
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Current);
                }
                for (int i = 0; i < i_NumOfRecipients; i++)
                {
                    byte l_bModifier = l_brReader.ReadByte();
                    l_brReader.BaseStream.Seek(2, SeekOrigin.Current);
                    short l_i16Size = l_brReader.ReadInt16();
                    byte l_iType = l_brReader.ReadByte();
                    // The type byte decides how many bytes precede the payload. The size always
                    // covers from the type byte to the entry's end.
                    switch (l_iType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            #region email
                            l_brReader.BaseStream.Seek(3, SeekOrigin.Current);
                            l_btRec = l_brReader.ReadBytes(l_i16Size - 3 - 1);
                            #endregion
                            break;
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B:
                        case 0x30:
                            #region 
                            byte l_bData = l_brReader.ReadByte();
                            // Only 0xDB with data 0x01, or any type with data 0x05, is treated as
                            // the 0xD1 layout here. This list is shorter than in
                            // ExtractRecipientsEmailItem_old.
                            if ((l_iType == 0xDB && l_bData == 0x01) || l_bData == 0x05)
                            {
                                l_iType = 0xD1;
                            }
                            l_btRec = l_brReader.ReadBytes(l_i16Size - 1 - 1);
                            #endregion
                            break;
                        case 0x18:
                            #region
                            byte l_bType = l_brReader.ReadByte();
                            int iOffset = 1;
                            // Counts the zero-terminated prefix bytes so the payload length stays
                            // within the entry.
                            while (l_bType != 0x00)
                            {
                                l_bType = l_brReader.ReadByte();
                                iOffset++;
                            }
                            l_btRec = l_brReader.ReadBytes(l_i16Size - iOffset - 1);
                            #endregion
                            break;
                        default:
                            // An unrecognised type stops at once and returns the flag as it
                            // stands. The ref strings keep earlier recipients.
                            return l_blnReturn;
                    }
                    EdbRecipient l_recipient = null;
                    string l_strName = "", l_strEmail = "";
                    if (TraverseRecord(ref l_btRec, ref l_iType, out l_strName, out l_strEmail, p_objAppVar))
                    {
                        l_recipient = new EdbRecipient();
                        l_recipient.strName = l_strName;
                        l_recipient.strEmail = l_strEmail;
                        // Appends to the ref strings instead of a mail object. The email is
                        // preferred, then the name, each followed by ';'.
                        switch (l_bModifier)
                        {
                            case 1:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_sTo += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_sTo += (l_recipient.strName + ";");
                                break;
                            case 2:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_sCC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_sCC += (l_recipient.strName + ";");
                                break;
                            case 3:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail))
                                    p_sBCC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_sBCC += (l_recipient.strName + ";");
                                break;
                        }
                        l_blnReturn = true;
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
                // Streams are closed in every case. l_btRec is cleared only as a local.
                if (l_msStream != null)
                {
                    l_msStream.Close();
                    l_msStream = null;
                }
                if (l_brReader != null)
                {
                    l_brReader.Close();
                    l_brReader = null;
                }
                l_btRec = null;
            }
            return l_blnReturn;
        }

        /// <summary>
        /// True only when every character is below 0x80, because only those encode as one UTF-8
        /// byte. "abc" gives 3 bytes for 3 chars, so it is true; "é" gives 2 bytes for 1 char, so
        /// it is false.
        /// </summary>
        private static bool IsASCII(string value)
        {
            // ASCII encoding replaces non-ascii with question marks, so we use UTF8 to see if multi-byte sequences are there
            return System.Text.Encoding.UTF8.GetByteCount(value) == value.Length;
        }
        /// <summary>
        /// This method can traverse the record to get name and email network address
        /// </summary>
        /// <param name="p_btRec">byte array to be traversed</param>
        /// <param name="p_intFlag">value determines the name of case</param>
        /// <param name="p_strName">returns string containing name</param>
        /// <param name="p_strEmail">returns string containing email</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns></returns>
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail, ApplicationVariables p_objAppVar)
        {
            // Returns true for a recognised flag once parsing reaches its success point, false for
            // any other flag or an early exception.
            bool l_blnReturn = false;
            p_strName = "";
            p_strEmail = "";
            Stream l_msStream = null;
            BinaryReader l_brReader = null;
            try
            {
                l_msStream = new MemoryStream(p_btRec);
                l_brReader = new BinaryReader(l_msStream);
                // Group A layout: a name string, then an address area located by a 0x0C marker or
                // by a stored offset.
                if (p_intFlag == 0xD1 || p_intFlag == 0xB1 || p_intFlag == 0x91)
                {
                    StringBuilder l_sbBuilder = new StringBuilder();
                    // Reads a single-byte, zero-terminated string as the first guess at the name.
                    byte l_bCh = l_brReader.ReadByte();
                    while (l_bCh != 0 && l_msStream.Position < l_msStream.Length)
                    {
                        l_sbBuilder.Append(Char.ConvertFromUtf32(l_bCh));
                        l_bCh = l_brReader.ReadByte();
                    }
                    p_strName = l_sbBuilder.ToString();
                    l_sbBuilder.Length = 0;
                    // Continues from the byte after that terminator, reading 16-bit units up to a
                    // zero. A unit of 0x8000 or more reads as negative, and ConvertFromUtf32
                    // throws; the outer catch then returns false.
                    short l_i16Unichar = l_brReader.ReadInt16();                    
                    while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                    {                        
                        l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                        l_i16Unichar = l_brReader.ReadInt16();   
                    }
                    string l_strNo = l_sbBuilder.ToString();
                    // The UTF-16 text replaces the name only when it is pure ASCII. An empty
                    // string also passes IsASCII, so it blanks the name.
                    if (IsASCII(l_strNo))
                    {
                        p_strName = l_strNo;
                    }

                    // From here the record counts as parsed even if no address is found.
                    l_blnReturn = true;
                    try
                    {
                        // Saved start of the address area, reused by the offset fallback below.
                        long l_lPos = l_brReader.BaseStream.Position;
                        if (l_msStream.Position < l_msStream.Length - 1)
                            l_i16Unichar = l_brReader.ReadInt16();
                        // If the next unit is not the 0x0C marker, the code skips the rest of the
                        // current UTF-16 string and takes the unit after it as the candidate
                        // marker.
                        if (l_i16Unichar != 0x0C)
                        {
                            #region

                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                            {
                                l_i16Unichar = l_brReader.ReadInt16();
                            }
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_i16Unichar = l_brReader.ReadInt16();

                            #endregion
                        }

                        #region
                        if (l_i16Unichar == 0x0C)
                        {
                            // Nine bytes are skipped only when at least nine remain. Otherwise the
                            // string is read from where the stream stands.
                            if (l_msStream.Position < l_msStream.Length - 8)
                                l_brReader.BaseStream.Seek(9, SeekOrigin.Current);
                            l_sbBuilder.Length = 0;
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_i16Unichar = l_brReader.ReadInt16();
                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                            {
                                l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                l_i16Unichar = l_brReader.ReadInt16();
                            }
                            p_strEmail = l_sbBuilder.ToString();
                            // If the first string after the marker has no '@', the next UTF-16
                            // string is tried instead.
                            if (!p_strEmail.Contains("@"))
                            {
                                l_sbBuilder.Length = 0;
                                l_i16Unichar = l_brReader.ReadInt16();

                                while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                                {
                                    l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                    l_i16Unichar = l_brReader.ReadInt16();
                                }
                                p_strEmail = l_sbBuilder.ToString();
                            }
                            p_strEmail = p_strEmail.ToLower();
                            // The address is lowercased, and anything without '@' is cleared so
                            // the fallback below runs.
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }

                        #endregion

                        #region


                        if (p_strEmail == "")
                        {
                            // Fallback: from the saved position plus seven, read a 16-bit relative
                            // offset and jump by it. For example, offset 4 makes the string start
                            // 13 bytes after l_lPos.
                            l_brReader.BaseStream.Position = l_lPos;
                            l_brReader.BaseStream.Position += 7;
                            int l_iOffset = 0;
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_iOffset = l_brReader.ReadInt16();
                            l_brReader.BaseStream.Position += l_iOffset;
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_i16Unichar = l_brReader.ReadInt16();
                            l_sbBuilder.Length = 0;
                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                            {
                                l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                l_i16Unichar = l_brReader.ReadInt16();
                            }
                            p_strEmail = l_sbBuilder.ToString();
                            // The fallback result is kept only when it contains '@'.
                            if (!p_strEmail.Contains("@"))
                            {
                                p_strEmail = "";
                            }
                        }
                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // Logged at Info only. l_blnReturn is already true, so the name found
                        // earlier is still returned.
                        ObjectHolder.m_objLogFile.Info(ex.Message);
                        ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    }
                }
                else if (p_intFlag == 0x18 || p_intFlag == 0xBB || p_intFlag == 0xDB || p_intFlag == 0x10 || p_intFlag == 0x9B || p_intFlag == 0x30)
                {
                    // Group B layout: the record starts with the address itself.
                    StringBuilder l_sbBuilder = new StringBuilder();
                    // email address
                    #region
                    long l_lPos = l_brReader.BaseStream.Position;
                    // Starts at -1 so a slice of under two bytes skips the loop and yields an
                    // empty address.
                    short i16uni = -1;
                    if (l_msStream.Position < l_msStream.Length - 1)
                        i16uni = l_brReader.ReadInt16();
                    while (i16uni != 0 && l_msStream.Position < l_msStream.Length - 1)
                    {
                        l_sbBuilder.Append(Char.ConvertFromUtf32(i16uni));
                        i16uni = l_brReader.ReadInt16();
                    }
                    p_strEmail = l_sbBuilder.ToString();
                    // Only a string that contains '@' is lowercased. Other text keeps its case.
                    if (p_strEmail.Contains("@"))
                        p_strEmail = p_strEmail.ToLower();
                    
                    // Two searches for 0x40, the '@' code, run from the current position: one as a
                    // 2-byte unit and one as a single byte.
                    SearchCriteria l_scCriteria = new SearchCriteria();
                    l_scCriteria.i16charsTosearch = new short[1] { 0x40 };
                    l_scCriteria.bIsUnicodeChar = new bool[1] { true };
                    l_scCriteria.bsearchDir = new bool[1] { true };
                    l_scCriteria.bResetPos = new bool[1];
                    l_scCriteria.lPosfound = null;
                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria);
                    SearchCriteria l_scCriteria1 = new SearchCriteria();
                    l_scCriteria1.i16charsTosearch = new short[1] { 0x40 };
                    l_scCriteria1.bIsUnicodeChar = new bool[1] { false };
                    l_scCriteria1.bsearchDir = new bool[1] { true };
                    l_scCriteria1.bResetPos = new bool[1];
                    l_scCriteria1.lPosfound = null;
                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria1);
                    // When the UTF-16 read gave no '@' but both searches found one, the start is
                    // reread as a single-byte string and used as the address.
                    if (!p_strEmail.Contains("@") && l_scCriteria.lPosfound[0] != -1 && l_scCriteria1.lPosfound[0] != -1)
                    {
                        l_brReader.BaseStream.Position = l_lPos;
                        l_sbBuilder.Length = 0;
                        byte bya = 0;
                        if (l_msStream.Position < l_msStream.Length)
                            bya = l_brReader.ReadByte();
                        while (bya != 0 && l_msStream.Position < l_msStream.Length)
                        {
                            l_sbBuilder.Append(Char.ConvertFromUtf32(bya));
                            bya = l_brReader.ReadByte();
                        }
                        p_strEmail = l_sbBuilder.ToString();
                        p_strEmail = p_strEmail.ToLower();
                    }
                    #endregion
                    l_blnReturn = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Both readers are closed in every case, including the early-return and exception
                // paths.
                if (l_msStream != null)
                {
                    l_msStream.Close();
                    l_msStream = null;
                }
                if (l_brReader != null)
                {
                    l_brReader.Close();
                    l_brReader = null;
                }
            }
            return l_blnReturn;
        }

        /// <summary>
        /// This method can traverse the record to get name and email network address
        /// </summary>
        /// <param name="p_btRec">byte array to be traversed</param>
        /// <param name="p_intFlag">value determines the name of case</param>
        /// <param name="p_EmailMarker">marker byte read from the recipients header</param>
        /// <param name="p_strName">returns string containing name</param>
        /// <param name="p_strEmail">returns string containing email</param>
        /// <param name="p_strType">returns string containing address type</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns></returns>
        private static bool TraverseRecord(ref byte[] p_btRec, ref byte p_intFlag, byte p_EmailMarker, out string p_strName, out string p_strEmail, out string p_strType, ApplicationVariables p_objAppVar)
        {
            // A fresh ApplicationVariables with its own EdbHelper is used only for IsUnicode
            // below. The '@' searches still use p_objAppVar.
            ApplicationVariables objApp = new ApplicationVariables();
            objApp.m_objHelper = new EdbHelper(objApp);
            bool l_blnReturn = false;
            p_strName = "";
            p_strEmail = "";
            p_strType = "";

            try
            {
                Stream l_msStream = new MemoryStream(p_btRec);
                BinaryReader l_brReader = new BinaryReader(l_msStream);
                // 0xBB and 0xDB are taken here, so the else branch below runs only for 0x18, 0x10,
                // 0x9B and 0x30.
                if (p_intFlag == 0xD1 || p_intFlag == 0xB1 || p_intFlag == 0x91 || p_intFlag == 0xBB || p_intFlag == 0xDB)
                {
                    #region
                    StringBuilder l_sbBuilder = new StringBuilder();
                    // A single-byte, zero-terminated read gives the first guess at the name.
                    byte l_bCh = l_brReader.ReadByte();
                    while (l_bCh != 0 && l_msStream.Position < l_msStream.Length)
                    {
                        l_sbBuilder.Append(Char.ConvertFromUtf32(l_bCh));
                        l_bCh = l_brReader.ReadByte();
                    }
                    p_strName = l_sbBuilder.ToString();
                    // Rewinding rereads the same bytes as UTF-16. For UTF-16 "Ab" (41 00 62 00 00
                    // 00) the byte read stops at "A", the UTF-16 read gets "Ab", and IsASCII keeps
                    // "Ab".
                    l_msStream.Position = 0;
                    l_sbBuilder.Length = 0;
                    short l_i16Unichar = l_brReader.ReadInt16();
                    // The extra > 0 test stops at units of 0x8000 or more instead of letting
                    // ConvertFromUtf32 throw.
                    while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1 && l_i16Unichar > 0)
                    {
                        l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                        l_i16Unichar = l_brReader.ReadInt16();
                    }
                    string l_strNo = l_sbBuilder.ToString();
                    // An empty UTF-16 result also counts as ASCII and replaces the byte-read name.
                    if (IsASCII(l_strNo))
                    {
                        p_strName = l_strNo;
                    }

                    // A name containing '@' is really the address. It moves to p_strEmail, and the
                    // next UTF-16 string becomes the name.
                    if (p_strName.Contains("@"))
                    {
                        p_strEmail = p_strName;
                        l_sbBuilder.Length = 0;
                        l_i16Unichar = l_brReader.ReadInt16();
                        while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                        {
                            l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                            l_i16Unichar = l_brReader.ReadInt16();
                        }
                        p_strName = l_sbBuilder.ToString();
                    }

                    StringBuilder l_sbTmpBuilder = new StringBuilder();
                    // The address scan below moves the stream freely. This saved position is
                    // restored afterwards for the 0x0C fallback.
                    long l_lPos = l_brReader.BaseStream.Position;
                    // Each pass reads one UTF-16 run and keeps it as the address if it contains
                    // '@'. A run that throws ends the scan.
                    while (l_msStream.Position < l_msStream.Length - 1)
                    {
                        try
                        {
                            l_sbTmpBuilder.Remove(0, l_sbTmpBuilder.Length);
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_i16Unichar = l_brReader.ReadInt16();

                            if (l_msStream.Position == l_msStream.Length)
                            {
                                break;
                            }
                            // A unit above 0xFF suggests the stream is one byte off. The code
                            // steps back a byte to realign, and if the reread is still above 0xFF
                            // it skips a zero-terminated byte run.
                            if (l_i16Unichar > 0xFF)
                            {
                                l_brReader.BaseStream.Position -= 1;
                                l_i16Unichar = l_brReader.ReadInt16();
                                if (l_i16Unichar > 0xFF)
                                {
                                    l_bCh = l_brReader.ReadByte();
                                    while (l_bCh != 0 && l_msStream.Position < l_msStream.Length - 1)
                                    {
                                        l_bCh = l_brReader.ReadByte();
                                    }
                                }
                            }
                            // Only units from 1 to 254 are collected, so non-Latin text ends the
                            // run.
                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1 && l_i16Unichar > 0 && l_i16Unichar < 255)
                            {
                                try
                                {
                                    l_sbTmpBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                    l_i16Unichar = l_brReader.ReadInt16();
                                }
                                catch
                                {
                                    break;
                                }
                            }
                            if (l_sbTmpBuilder.ToString().Contains("@"))
                            {
                                p_strEmail = l_sbTmpBuilder.ToString();
                                if (p_strEmail.Contains(":"))
                                {
                                    int iIndex = p_strEmail.LastIndexOf(":");
                                    p_strEmail = p_strEmail.Remove(0, (iIndex + 1));
                                }
                                p_strEmail = p_strEmail.Trim();
                                break;
                            }
                        }
                        catch
                        {
                            break;
                        }
                    }
                    l_brReader.BaseStream.Position = l_lPos;
                    // Either a name or an address is enough to return true without the 0x0C
                    // fallback.
                    if (!String.IsNullOrEmpty(p_strName) || !String.IsNullOrEmpty(p_strEmail))
                        return true;
                    else
                    {
                        // With nothing found, the same 0x0C marker and stored-offset search as in
                        // the other overload runs from the saved position.
                        l_blnReturn = true;
                        try
                        {
                            long l_lStartPos = l_brReader.BaseStream.Position;
                            if (l_msStream.Position < l_msStream.Length - 1)
                                l_i16Unichar = l_brReader.ReadInt16();
                            if (l_i16Unichar != 0x0C)
                            {
                                #region

                                while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                                {
                                    l_i16Unichar = l_brReader.ReadInt16();
                                }
                                if (l_msStream.Position < l_msStream.Length - 1)
                                    l_i16Unichar = l_brReader.ReadInt16();

                                #endregion
                            }

                            #region
                            if (l_i16Unichar == 0x0C)
                            {
                                if (l_msStream.Position < l_msStream.Length - 8)
                                    l_brReader.BaseStream.Seek(9, SeekOrigin.Current);
                                l_sbBuilder.Length = 0;
                                if (l_msStream.Position < l_msStream.Length - 1)
                                    l_i16Unichar = l_brReader.ReadInt16();
                                while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                                {
                                    l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                    l_i16Unichar = l_brReader.ReadInt16();
                                }
                                p_strEmail = l_sbBuilder.ToString();
                                if (!p_strEmail.Contains("@"))
                                {
                                    l_sbBuilder.Length = 0;
                                    l_i16Unichar = l_brReader.ReadInt16();

                                    while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                                    {
                                        l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                        l_i16Unichar = l_brReader.ReadInt16();
                                    }
                                    p_strEmail = l_sbBuilder.ToString();
                                }
                                p_strEmail = p_strEmail.ToLower();
                                // Without '@' the address is cleared so the offset fallback below
                                // runs.
                                if (!p_strEmail.Contains("@"))
                                {
                                    p_strEmail = "";
                                }
                            }

                            #endregion

                            #region


                            if (p_strEmail == "")
                            {
                                // From the saved start plus seven, a 16-bit offset gives how far
                                // to jump before reading the UTF-16 address.
                                l_brReader.BaseStream.Position = l_lStartPos;
                                l_brReader.BaseStream.Position += 7;
                                int l_iOffset = 0;
                                if (l_msStream.Position < l_msStream.Length - 1)
                                    l_iOffset = l_brReader.ReadInt16();
                                l_brReader.BaseStream.Position += l_iOffset;
                                if (l_msStream.Position < l_msStream.Length - 1)
                                    l_i16Unichar = l_brReader.ReadInt16();
                                l_sbBuilder.Length = 0;
                                while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1)
                                {
                                    l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                    l_i16Unichar = l_brReader.ReadInt16();
                                }
                                p_strEmail = l_sbBuilder.ToString();
                                if (!p_strEmail.Contains("@"))
                                {
                                    p_strEmail = "";
                                }
                            }
                            #endregion
                        }
                        catch (Exception ex)
                        {
                            // Logged at Debug only. l_blnReturn is already true, so the call still
                            // reports success.
                            ObjectHolder.m_objLogFile.Debug(ex.Message);
                            ObjectHolder.m_objLogFile.Debug(ex.StackTrace.ToString());
                        }
                    }
                    #endregion
                }
                else if (p_intFlag == 0x18 || p_intFlag == 0xBB || p_intFlag == 0xDB || p_intFlag == 0x10 || p_intFlag == 0x9B ||p_intFlag==0x30)
                {
                    StringBuilder l_sbBuilder = new StringBuilder();
                    #region
                    // Marker 0 from the header means the whole slice is one string, used as both
                    // name and address.
                    if (p_EmailMarker == 0)
                    {
                        // The helper decides whether the slice is UTF-16. Otherwise it is read as
                        // single bytes.
                        if (objApp.m_objHelper.IsUnicode(ref p_btRec))
                        {
                            short l_i16Unichar = l_brReader.ReadInt16();
                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length - 1 && l_i16Unichar > 0)
                            {
                                l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                l_i16Unichar = l_brReader.ReadInt16();
                            }
                        }
                        else
                        {
                            byte l_i16Unichar = l_brReader.ReadByte();
                            while (l_i16Unichar != 0 && l_msStream.Position < l_msStream.Length)
                            {
                                l_sbBuilder.Append(Char.ConvertFromUtf32(l_i16Unichar));
                                l_i16Unichar = l_brReader.ReadByte();
                            }
                        }
                      
                        p_strName = l_sbBuilder.ToString();  
                        // The same text fills both outputs. The caller strips brackets and may
                        // derive a name from it.
                        p_strEmail = p_strName;
                    }
                    else
                    {
                        // email address
                        #region
                        long l_lPos = l_brReader.BaseStream.Position;
                        // Starts at -1 so a slice of under two bytes yields an empty address.
                        short i16uni = -1;
                        if (l_msStream.Position < l_msStream.Length - 1)
                            i16uni = l_brReader.ReadInt16();
                        while (i16uni != 0 && l_msStream.Position < l_msStream.Length - 1)
                        {
                            // A direct char cast accepts any 16-bit unit without throwing, unlike
                            // ConvertFromUtf32.
                            l_sbBuilder.Append((char)i16uni);
                            i16uni = l_brReader.ReadInt16();
                        }
                        p_strEmail = l_sbBuilder.ToString();
                        if (p_strEmail.Contains("@"))
                            p_strEmail = p_strEmail.ToLower();

                        if (p_strEmail.Contains(":"))
                        {
                            p_strEmail = p_strEmail.Remove(0, (p_strEmail.IndexOf(":") + 1));
                        }

                        // The address-type lookup below repositions the reader. lPos lets both the
                        // success and failure paths restore it.
                        long lPos = 0;
                        try
                        {
                            lPos = l_brReader.BaseStream.Position;
                            // The address is re-encoded as UTF-16 so its bytes can be found in the
                            // record by comparing hex strings.
                            Byte[] bytName = System.Text.Encoding.Unicode.GetBytes(p_strEmail);
                            string strHex1 = BitConverter.ToString(p_btRec).Replace("-", "");
                            string strHex2 = BitConverter.ToString(bytName).Replace("-", "");
                            // Finds a fixed byte marker. Halving the hex index gives a byte
                            // offset, and a missing marker gives -1 / 2 = 0, so the search then
                            // covers the whole record.
                            int iPos = strHex1.IndexOf("2B1FA4BEA310");
                            iPos = iPos / 2;
                            l_brReader.BaseStream.Position = iPos;
                            // Takes the bytes from the marker to the end of the record for the
                            // address search.
                            Byte[] bytData = l_brReader.ReadBytes(p_btRec.Length - (int)l_brReader.BaseStream.Position);
                            l_brReader.BaseStream.Position = lPos;
                            MemoryStream l_ms = new MemoryStream(bytData);
                            BinaryReader l_br = new BinaryReader(l_ms);

                            string strExtract = BitConverter.ToString(bytData).Replace("-", "");
                            // Locates the address bytes within that tail, converted from hex index
                            // to byte offset.
                            int iPosNew = strExtract.IndexOf(strHex2);
                            iPosNew = iPosNew / 2;
                            l_br.BaseStream.Position = iPosNew;
                            l_br.BaseStream.Position += (strHex2.Length / 2);
                            // Moves past the address and its 2-byte zero terminator to where the
                            // type text starts.
                            l_br.BaseStream.Position += 2;

                            long l2016PosType = l_br.BaseStream.Position;

                            byte[] bytToSearch = l_br.ReadBytes((int)(bytData.Length - l_br.BaseStream.Position));
                            string strToSearch = BitConverter.ToString(bytToSearch).Replace("-", "");
                            // The type text runs up to the next occurrence of the address.
                            int iWantedOffset = strToSearch.IndexOf(strHex2);
                            iWantedOffset =iWantedOffset / 2;
                            l_br.BaseStream.Position = l2016PosType;
                            // For example, if the bytes after the terminator are the UTF-16 text
                            // T, a zero unit, then the address again, p_strType becomes T once
                            // NULs are removed.
                            p_strType = Encoding.Unicode.GetString(l_br.ReadBytes(iWantedOffset));
                            if (p_strType.Contains("\0"))
                                p_strType = p_strType.Replace("\0", "");
                        }
                        catch(Exception ex)
                        {
                            // A failed type lookup restores the reader, logs, and leaves p_strType
                            // as it was.
                            l_brReader.BaseStream.Position = lPos;
                            ObjectHolder.m_objLogFile.Error("mail type");
                            ObjectHolder.m_objLogFile.Error(ex.Message);
                            ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }

                        // Two searches for 0x40, the '@' code, one as a 2-byte unit and one as a
                        // single byte, decide whether the single-byte reread below may run.
                        SearchCriteria l_scCriteria = new SearchCriteria();
                        l_scCriteria.i16charsTosearch = new short[1] { 0x40 };
                        l_scCriteria.bIsUnicodeChar = new bool[1] { true };
                        l_scCriteria.bsearchDir = new bool[1] { true };
                        l_scCriteria.bResetPos = new bool[1];
                        l_scCriteria.lPosfound = null;
                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria);
                        SearchCriteria l_scCriteria1 = new SearchCriteria();
                        l_scCriteria1.i16charsTosearch = new short[1] { 0x40 };
                        l_scCriteria1.bIsUnicodeChar = new bool[1] { false };
                        l_scCriteria1.bsearchDir = new bool[1] { true };
                        l_scCriteria1.bResetPos = new bool[1];
                        l_scCriteria1.lPosfound = null;
                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria1);

                            // Runs only when the UTF-16 address lacks '@' and both searches found
                            // one. The slice is then reread from its start as single bytes.
                            if (!p_strEmail.Contains("@") && l_scCriteria.lPosfound[0] != -1 && l_scCriteria1.lPosfound[0] != -1)
                        {
                            l_brReader.BaseStream.Position = l_lPos;
                            l_sbBuilder.Length = 0;
                            byte bya = 0;
                            if (l_msStream.Position < l_msStream.Length)
                                bya = l_brReader.ReadByte();
                            while (bya != 0 && l_msStream.Position < l_msStream.Length)
                            {
                                l_sbBuilder.Append(Char.ConvertFromUtf32(bya));
                                bya = l_brReader.ReadByte();
                            }
                            p_strEmail = l_sbBuilder.ToString();
                            p_strEmail = p_strEmail.ToLower();
                        }
                        #endregion
                    }
                    #endregion
                    // Reached for 0x18, 0x10, 0x9B and 0x30 slices, even when the address stays
                    // empty.
                    l_blnReturn = true;
                }
            }
            catch (Exception ex)
            {
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // False only for unrecognised flags or an exception before the success point.
            return l_blnReturn;
        }
        /// <summary>
        /// This method can extract TO,CC,BCC recepients from EDB files
        /// </summary>
        /// <remarks>
        /// This method can extract TO,CC,BCC recepients from EDB files by scanning flags.
        /// </remarks>
        /// <param name="p_btData">byte array containing recipients information</param>
        /// <param name="p_emailItem">email message object</param>
        /// <param name="p_objAppVar">ApplicationVariables instance</param>
        /// <returns>true if succeeded else false</returns>
        internal static bool ExtractRecipientsEmailItem(ref byte[] p_btData, ref TORTEZA.DalvoNix.Mail p_emailItem, ApplicationVariables p_objAppVar)
        {
            // True once any entry is parsed by TraverseRecord.
            bool l_blnReturn = false;
            try
            {
                Stream l_msStream = new MemoryStream(p_btData);
                BinaryReader l_brReader = new BinaryReader(l_msStream);
                // Count and second header value as in the other extractors.
                short i_NumOfRecipients = l_brReader.ReadInt16();
                short l_i16StreamSize = l_brReader.ReadInt16();
                // The marker byte at offset 4 tells TraverseRecord whether a slice is a bare
                // single string (0) or an address followed by more data.
                byte l_bM = l_brReader.ReadByte();
                SearchCriteria l_scCriteria = new SearchCriteria();
                l_scCriteria.i16charsTosearch = new short[1] { 0x4E4 };
                l_scCriteria.bIsUnicodeChar = new bool[1] { true };
                l_scCriteria.bsearchDir = new bool[1] { true };
                l_scCriteria.bResetPos = new bool[1];
                l_scCriteria.lPosfound = null;
                // The 0x4E4 search runs with the stream just past the marker byte.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref l_msStream, ref l_brReader, ref l_scCriteria);
                int iPos = 0;
                if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] != -1)
                {
                    iPos = (int)(l_scCriteria.lPosfound[0] - 1);
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Begin);
                }
                else if (l_scCriteria.lPosfound != null && l_scCriteria.lPosfound[0] == -1)
                {
                    // The fallback rereads offset 4 as an Int16, so the marker byte forms its low
                    // half.
                    l_msStream.Position = 4;
                    iPos = l_brReader.ReadInt16() * 4;
                    l_brReader.BaseStream.Seek(iPos, SeekOrigin.Current);
                }
                for (int i = 0; i < i_NumOfRecipients; i++)
                {
                    byte l_bModifier = l_brReader.ReadByte();
                    // A zero modifier byte is treated as padding, and the next byte is taken as
                    // the modifier.
                    if(l_bModifier == 00 && i != i_NumOfRecipients)
                    {
                        l_bModifier = l_brReader.ReadByte();
                    }
                    l_brReader.BaseStream.Seek(2, SeekOrigin.Current);
                    short l_i16Size = l_brReader.ReadInt16();
                    byte l_iType = l_brReader.ReadByte();
                    // A zero type byte is likewise skipped, and the following byte becomes the
                    // type.
                    if(l_iType == 0x00 && i != i_NumOfRecipients)
                    {
                        l_iType = l_brReader.ReadByte();
                    }
                    byte[] l_btRec=null;
                    switch (l_iType)
                    {
                        case 0xD1:
                        case 0xB1:
                        case 0x91:
                            #region email
                            l_brReader.BaseStream.Seek(3, SeekOrigin.Current);
                            l_btRec = l_brReader.ReadBytes(l_i16Size - 3 - 1);
                            #endregion
                            break;
                        case 0xBB:
                        case 0xDB:
                        case 0x10:
                        case 0x9B: // 2016 Unicode Formate
                        case 0x30:
                        // Type 0x38 joins this group and is always remapped to the 0xD1 layout.
                        case 0x38:
                            #region 
                            byte l_bData = l_brReader.ReadByte();
                            if ((l_iType == 0xDB && l_bData == 0x01) || l_bData == 0x05)
                            {
                                l_iType = 0xD1;
                            }
                            if (l_iType == 0x38)
                                l_iType = 0xD1;
                            // An odd size reads size minus three bytes, an even size size minus
                            // two. For example, both 21 and 20 read 18 bytes.
                            if (l_i16Size % 2 != 0)
                                l_btRec = l_brReader.ReadBytes(l_i16Size - 3);
                            else
                                l_btRec = l_brReader.ReadBytes(l_i16Size - 1 - 1);
                            #endregion
                            break;
                        case 0x18:
                            #region
                            // The zero-terminated prefix is counted so the payload length stays
                            // within the entry.
                            byte l_bType = l_brReader.ReadByte();
                            int iOffset = 1;
                            while (l_bType != 0x00)
                            {
                                l_bType = l_brReader.ReadByte();
                                iOffset++;
                            }
                            l_btRec = l_brReader.ReadBytes(l_i16Size - iOffset - 1);
                            #endregion
                            break;
                        default:
                            // An unknown type ends the scan and returns the current flag.
                            // Recipients already added stay on the mail item.
                            return l_blnReturn;
                    }
                    EdbRecipient l_recipient = null;
                    string l_strName = "", l_strEmail = "", l_strType="";
                    // This overload also receives the header marker and reports an address type,
                    // which is not used here.
                    if (TraverseRecord(ref l_btRec, ref l_iType,l_bM, out l_strName, out l_strEmail,out l_strType, p_objAppVar))
                    {
                        // All spaces are removed from both values, so "Ann Lee" becomes "AnnLee".
                        l_strName = l_strName.Replace(" ", "");
                        l_strEmail = l_strEmail.Replace(" ", "");
                        if (l_strName.Contains("<"))
                        {
                            // Distance from '<' to '>'. When '<' is not first, the removal runs
                            // from the character before '<' through '>'. When '<' is first, it
                            // runs from '<' up to, but not including, '>'.
                            int iIndex = l_strName.IndexOf(">") - l_strName.IndexOf("<");
                            if (l_strName.IndexOf("<") == 0)
                            {
                                l_strName = l_strName.Remove(l_strName.IndexOf("<"), iIndex);
                            }
                            else
                            {
                                l_strName = l_strName.Remove(l_strName.IndexOf("<") - 1, (iIndex + 2));
                            }
                        }
                        if (l_strEmail.Contains("<"))
                        {
                            l_strEmail = l_strEmail.Remove(0, (l_strEmail.IndexOf("<") + 1));
                            l_strEmail = l_strEmail.Remove(l_strEmail.IndexOf(">"), 1);
                        }

                        ObjectHolder.m_objLogFile.Debug("name : " + l_strName);
                        ObjectHolder.m_objLogFile.Debug("address : " + l_strEmail);


                        l_recipient = new EdbRecipient();
                        try
                        {
                            if (!string.IsNullOrEmpty(l_strEmail) && string.IsNullOrEmpty(l_strName))
                            {
                                string l_str = null;
                                if (!(l_strEmail.IndexOf("@") == -1))
                                {

                                    l_str = l_strEmail.Substring(0, l_strEmail.IndexOf("@"));
                                    if (!(l_str.IndexOf(".") == -1))
                                    {
                                        l_strName = l_str.Substring(l_str.IndexOf(".") + 1);
                                        l_strName += (",");
                                        l_strName += l_str.Substring(0, l_str.IndexOf("."));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any error in deriving the name is logged at Debug, and the recipient
                            // is still added with the values it has.
                            ObjectHolder.m_objLogFile.Debug("settings..!!!");
                            ObjectHolder.m_objLogFile.Debug(ex.Message);
                            ObjectHolder.m_objLogFile.Debug(ex.StackTrace);
                        }
                        l_recipient.strName = l_strName;
                        l_recipient.strEmail = l_strEmail;
                        switch (l_bModifier)
                        {
                            case 1:
                                // Modifier 1, 2 or 3 selects To, CC or BCC. The address is used
                                // unless it is empty or just ".", and then the name is used.
                                if (!string.IsNullOrEmpty(l_recipient.strEmail) && l_recipient.strEmail != ".")
                                    p_emailItem.To += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.To += (l_recipient.strName + ";");
                                break;
                            case 2:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail) && l_recipient.strEmail != ".")
                                    p_emailItem.CC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.CC += (l_recipient.strName + ";");
                                break;
                            case 3:
                                if (!string.IsNullOrEmpty(l_recipient.strEmail) && l_recipient.strEmail != ".")
                                    p_emailItem.BCC += (l_recipient.strEmail + ";");
                                else if (!string.IsNullOrEmpty(l_recipient.strName))
                                    p_emailItem.BCC += (l_recipient.strName + ";");
                                break;
                        }
                        // Set for every parsed entry, including those whose modifier is not 1, 2
                        // or 3.
                        l_blnReturn = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the scan. Recipients already added to p_emailItem remain, and
                // the flag reflects them.
                ObjectHolder.m_objLogFile.Error(ex.Message);
                ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            return l_blnReturn;
        }
    }
}
