/*
 * Turns raw recipient blobs taken from mailbox database records into semicolon-separated To, CC
 * and BCC strings. ExtractRecepients2013 walks a list of rows, each prefixed by its size. It hands
 * each row to ReadRecipient_2016 or ReadRecipient_2013, which read tagged properties and return a
 * recipient type plus "Name <address>" text. ExtractRecipientsEmailItem,
 * ExtractRecipientsEmailItem_old and ExtractRecipientsObject first use the helper's
 * searchSpecifiedChars to find where the rows begin. For each row they read a list flag, a size
 * and a format flag, then pass the row bytes to one of the two TraverseRecord overloads, which
 * scan for a display name and an address. Each result is appended to the caller's fields, never
 * replaced, and most errors are logged through EdbEngine.ObjectHolder and swallowed, leaving
 * partial results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using TORTEZA.DalvoNix;
using System.Data;
using log4net;
using Oyster.Math;
namespace PrinoVex.Recovery.Edb
{
    #region Recepient editing
    /// <summary>
    /// Holds only static methods and no fields; each call builds its own MemoryStream and
    /// BinaryReader over the bytes it is given, so calls share nothing but the helper reached
    /// through p_objAppVar and the shared log.
    /// </summary>
    internal class N67b4
    {
        #region Exchange 2013 and 2016 recipients
        /// <summary>
        /// Reads the recipient table laid out as: one skipped byte, a one-byte row count, then for
        /// each row a header byte whose low four bits give the width of the size field (1, 2 or 4
        /// bytes), the size, and that many row bytes. The byte at index 5 of each row picks the
        /// 2016 or 2013 property reader, and types 1, 2 and 3 append "text;" to To, CC and BCC.
        /// Nothing here catches exceptions, so a short or damaged buffer throws to the caller after
        /// earlier rows have already been appended.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void ExtractRecepients2013(ref byte[] p_btData, ref string p_strTo, ref string p_strCC, ref string p_strBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {

            string recepients = "";
            ushort recipientDataSize = 0;
            short recipientType = 0;
            byte[] MessageRecipientData = null;

            System.IO.BinaryReader binReader = null;
            System.IO.MemoryStream ms = new System.IO.MemoryStream(p_btData);
            binReader = new System.IO.BinaryReader(ms);

            #region Read Recipient Data


            // Byte 0 is skipped and byte 1 is the row count, so at most 255 rows are read.
            ms.Position += 1;//Pointing to the number of recipients
            short noRcp = binReader.ReadByte();
            for (; noRcp > 0; noRcp--)
            {
                //One row of recipient MessageRecipientData. Ex: Mail sent to 3 recipients will have 3 rows in the recipient MessageRecipientData
                int noOfProptag = Convert.ToInt16(binReader.ReadByte().ToString()) & 15;

                // Only the low nibble of the header byte matters: 0x21 & 15 = 1 gives a one-byte
                // size, 0x12 & 15 = 2 gives a ushort. Any other width leaves recipientDataSize as
                // it was for the previous row, or 0 on the first row.
                switch (noOfProptag)
                {
                    case 1:
                        recipientDataSize = (ushort)Convert.ToInt16(binReader.ReadByte().ToString());
                        break;
                    case 2:
                        recipientDataSize = binReader.ReadUInt16();
                        break;
                    case 4:
                        // The four-byte size is narrowed to ushort, so a value of 0x10005 becomes
                        // 5.
                        recipientDataSize = (ushort)binReader.ReadUInt32();
                        break;
                }

                MessageRecipientData = new byte[recipientDataSize];
                // At the end of the stream ReadBytes returns fewer bytes than asked for, so the
                // last row can be shorter than its stated size.
                MessageRecipientData = binReader.ReadBytes(recipientDataSize);
                // Index 5 of the row is its format marker: the value 4 sends the row to
                // ReadRecipient_2016, any other value to ReadRecipient_2013. A row of fewer than
                // six bytes makes this index throw.
                if (MessageRecipientData != null && MessageRecipientData[5] == 4)
                {
                    recipientType = ReadRecipient_2016(MessageRecipientData, out recepients, p_objAppVar);
                }
                else
                {
                    recipientType = ReadRecipient_2013(MessageRecipientData, out recepients, p_objAppVar);
                }

                // Type 0, returned when no 0xC15 tag was seen, and any type above 3 add nothing.
                // Each kept entry ends with ';', e.g. two TO rows give "A <a>;B <b>;".
                switch (recipientType)
                {
                    case 1:
                        p_strTo += recepients + ";";
                        break;
                    case 2:
                        p_strCC += recepients + ";";
                        break;
                    case 3:
                        p_strBCC += recepients + ";";
                        break;
                }
            }
            #endregion
        }
        /// <summary>
        /// Parses one row as a property list: six bytes in, a ushort count, then per property a
        /// type word, a tag word and a length word. Type 0x1818 holds a four-byte number and type
        /// 0x4848 holds text that the helper's ReadRecord decodes. strOut and rcpProperty are not
        /// cleared between properties, so a matched tag whose type set neither keeps the value from
        /// the property before it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static short ReadRecipient_2013(byte[] p_btRecord, out string p_strRecepient, EdbEngine.ApplicationVariables p_objAppVar)
        {
            short recepientType = 0;
            System.IO.MemoryStream ms = null;
            System.IO.BinaryReader s = null;

            //Number of properties within the recipient MessageRecipientData
            ushort propertyCount = 0;
            uint dataLength = 0;
            ushort propTag = 0;
            ushort propType = 0;
            uint rcpProperty = 0;
            System.DateTime dt = System.DateTime.Now;
            Recurrence rRecurrence = new Recurrence();
            string strOut = "";
            string rcpDisplayName = "";
            string rcpSmtpAddress = "";
            ms = new System.IO.MemoryStream(p_btRecord);
            s = new System.IO.BinaryReader(ms);
            p_strRecepient = "";

            // The count sits at offset 6 of the row; the first six bytes are never read.
            ms.Position = ms.Position + 6;//Excluding the property count and reserved fields. Pointing to property count

            propertyCount = s.ReadUInt16();
            for (; propertyCount > 0; propertyCount--)
            {
                try
                {
                    // The helper chooses where each property starts, so this loop does not depend
                    // on the byte lengths of the values read before it.
                    ms.Position = p_objAppVar.m_objHelper.GetNextValidPosition(s);
                    propType = s.ReadUInt16();
                    propTag = s.ReadUInt16();
                    // This word is the length for text values, but for 0x1818 values it is the
                    // first half of the number and is read again below.
                    dataLength = s.ReadUInt16();
                    if (propType == 0x1818)//If 4 bytes value like Recipient type or any other number
                    {
                        // Stepping back two bytes rereads the length word and the next word
                        // together as one uint32, so a four-byte value occupies bytes 4 to 7 after
                        // the property start.
                        s.BaseStream.Position -= 2;
                        rcpProperty = s.ReadUInt32();
                    }
                    else if (propType == 0x4848)//Variable length data
                    {
                        // ReadRecord gets the whole row and dataLength by reference, and its
                        // decoded text comes back in strOut.
                        p_objAppVar.m_objHelper.ReadRecord(p_btRecord, ref dataLength, out strOut);
                    }
                    //Get the recipient type

                    switch (propTag)
                    {
                        // Later matches overwrite earlier ones, so if both 0x3001 and 0x3a20 are
                        // present, whichever comes last supplies the display name.
                        case 0xC15://Recipient Type
                            recepientType = (short)rcpProperty;
                            break;
                        case 0x3001://Display name of the recepient
                        case 0x3a20:
                            rcpDisplayName = strOut;
                            break;
                        case 0x39fe://Email Address of the recepient
                            rcpSmtpAddress = strOut;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failing property is logged and the loop moves on to the next one, keeping
                    // whatever was found so far.
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                }

                //In 2013, the display name follows '18' type. '18' type is already parsed and pointer is at the end in the previous function traverseRecord(...)
                //Hence pointer moves by 2 byte to point the next 
                //But if the display 16 byte value is 'x68' then 4 bytes which is already read before STORE the value
                if (propType != 0x1818)
                {
                    //x48 Tag is already read. Move the pointer 2 bytes to point to the data
                    s.BaseStream.Position += 2;
                }

            }
            // Builds the result as the name alone, the address alone, or "Name <address>" when
            // both were found. Both empty gives "".
            if (!string.IsNullOrEmpty(rcpDisplayName))
            {
                p_strRecepient = rcpDisplayName;
            }
            if (!string.IsNullOrEmpty(rcpSmtpAddress))
            {
                if (string.IsNullOrEmpty(rcpDisplayName))
                {
                    p_strRecepient = rcpSmtpAddress;
                }
                else
                {
                    p_strRecepient = p_strRecepient + " <" + rcpSmtpAddress + ">";
                }
            }
            // Stays 0 when no 0xC15 property was read, which makes the caller drop the row.
            return recepientType;
        }
        /// <summary>
        /// Parses the newer row layout. After six bytes and a ushort count, all descriptors come
        /// first as a type byte and a ushort tag, collected in a dictionary. The values follow and
        /// are read by walking that dictionary. Type 8 is one byte, type 24 carries a subtype byte
        /// that picks 1, 2 or 4 value bytes, type 72 is text read through ReadRecord, and type 80
        /// is a length byte followed by bytes that are skipped. Any other type reads nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static short ReadRecipient_2016(byte[] p_btRecord, out string p_strRecepient, EdbEngine.ApplicationVariables p_objAppVar)
        {
            short recepientType = 0;
            System.IO.BinaryReader s = null;

            //Number of properties within the recipient MessageRecipientData
            ushort propertyCount = 0;
            uint valueOffset = 0;
            ushort propTag = 0;
            int propertyType = 0;
            uint rcpProperty = 0;
            System.DateTime dt = System.DateTime.Now;

            Recurrence rRecurrence = new Recurrence();
            string strOut = "";
            string rcpDisplayName = "";
            string rcpSmtpAddress = "";
            // A tag that appears twice makes Add throw; the catch logs it and ends parsing, so
            // only earlier results, here none, are kept.
            Dictionary<ushort, int> rpcTagToPropTypeMap = new Dictionary<ushort, int>();
            System.IO.MemoryStream ms = new System.IO.MemoryStream(p_btRecord);
            s = new System.IO.BinaryReader(ms);
            p_strRecepient = "";
            ms.Position = ms.Position + 6;//Excluding the property count and reserved fields. Pointing to property count
            propertyCount = s.ReadUInt16();//Read the property count;
            // The inner for loop runs propertyCount down to zero, or the catch breaks out, so this
            // while body runs at most once.
            while (propertyCount > 0)
            {
                try
                {
                    //Read describe count. This variable is decremented to zero later            
                    for (; propertyCount > 0; propertyCount--)
                    {
                        //Getting the fixed length of property
                        propertyType = s.ReadByte();
                        //Getting the property tag
                        propTag = s.ReadUInt16();
                        rpcTagToPropTypeMap.Add(propTag, propertyType);
                    }

                    foreach (System.Collections.Generic.KeyValuePair<ushort, int> item in rpcTagToPropTypeMap)
                    {
                        propertyType = item.Value;
                        propTag = item.Key;
                        // The offset is narrowed to ushort, so positions past 65535 wrap, e.g.
                        // 65540 becomes 4.
                        valueOffset = (ushort)s.BaseStream.Position;
                        if (propertyType == 8)
                        {
                            rcpProperty = s.ReadByte();
                        }
                        else if (propertyType == 24)
                        {
                            byte propType = s.ReadByte();
                            if (propType == 0x19)
                            {
                                // Subtype 0x19 stores a one-byte value; 0x1a and 0x1B follow with
                                // two- and four-byte forms.
                                rcpProperty = s.ReadByte();
                            }
                            else if (propType == 0x1a)
                            {
                                rcpProperty = (uint)s.ReadInt16();
                            }
                            else if (propType == 0x1B)
                            {
                                // Four bytes are consumed but only the first two become the value,
                                // e.g. 03 00 00 00 gives 3.
                                rcpProperty = (uint)BitConverter.ToInt16(s.ReadBytes(0x4), 0);
                            }
                        }
                        else if (propertyType == 72)
                        {
                            p_objAppVar.m_objHelper.ReadRecord(p_btRecord, ref valueOffset, out strOut);
                            // ReadRecord updates valueOffset by reference, and the reader jumps
                            // there, so where the next value begins depends on how far ReadRecord
                            // moved the offset.
                            s.BaseStream.Position = valueOffset;

                        }
                        else if (propertyType == 80)
                        {
                            // One byte is skipped, a length byte is read, and that many bytes are
                            // skipped. rcpProperty is left holding that length, so a 0xC15 tag of
                            // this type would report the length as its type.
                            s.BaseStream.Position += 0x1;
                            rcpProperty = s.ReadByte();
                            s.BaseStream.Position += rcpProperty;
                        }
                        switch (propTag)
                        {
                            case 0xC15://Recipient Type
                                recepientType = (short)rcpProperty;
                                break;
                            case 0x3001://Display name of the recepient
                            case 0x3a20:
                                // Only the first display name is kept. When the text holds both
                                // "(" and "@", only the part before "(" is kept: "Name (x@y)"
                                // becomes "Name".
                                if (!string.IsNullOrEmpty(strOut) && strOut.Contains("(") && strOut.Contains("@") && string.IsNullOrEmpty(rcpDisplayName))
                                {
                                    rcpDisplayName = strOut.Substring(0, strOut.IndexOf("(")).TrimEnd();
                                }
                                else if (string.IsNullOrEmpty(rcpDisplayName))
                                {
                                    rcpDisplayName = strOut;
                                }
                                break;
                            case 0x39fe://Email Address of the recepient
                            case 0x3003:
                                // Either address tag counts, but only the first text containing
                                // "@" is kept; text without "@" is ignored.
                                if (rcpSmtpAddress == null || rcpSmtpAddress == "")
                                {
                                    if (!string.IsNullOrEmpty(strOut) && strOut.Contains("@"))
                                    {
                                        rcpSmtpAddress = strOut;
                                    }
                                }
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                    EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                    // Leaving the outer while here stops the loop from re-reading descriptors from
                    // wherever the exception left the stream.
                    break;
                }
            }

            // Formats the result the same way as the 2013 reader, and returns type 0 if no 0xC15
            // value was seen.
            if (!string.IsNullOrEmpty(rcpDisplayName))
            {
                p_strRecepient = rcpDisplayName;
            }
            if (!string.IsNullOrEmpty(rcpSmtpAddress))
            {
                if (string.IsNullOrEmpty(rcpDisplayName))
                {
                    p_strRecepient = rcpSmtpAddress;
                }
                else
                {
                    p_strRecepient = p_strRecepient + " <" + rcpSmtpAddress + ">";
                }
            }
            return recepientType;
        }
        #endregion
        /// <summary>
        /// Reads the count-prefixed row list: Int16 count, two skipped bytes, then a search for the
        /// value 1252 to find the first row. Each row has a list flag, two skipped bytes, an Int16
        /// size and a format flag that decides how many header bytes come before the row data. The
        /// data goes to the five-argument TraverseRecord, and the address (or the name when there
        /// is no address) is appended with ';' to the Mail's To, CC or BCC. Returns true when at
        /// least one row was traversed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsEmailItem_old(ref byte[] p_btData, ref Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool lStatus = false;
            System.IO.Stream ms = null;
            BinaryReader reader = null;
            byte[] data = null;

            try
            {
                ms = new MemoryStream(p_btData);
                reader = new BinaryReader(ms);

                // The count is signed; a value of zero or below means no rows are read.
                Int16 RecCount = reader.ReadInt16();  // Number Of Recipients

                reader.ReadInt16();                   // Pad bytes

                SearchCriteria objSearchCriteria = new SearchCriteria();
                objSearchCriteria.i16charsTosearch = new Int16[] { 1252 };
                objSearchCriteria.bIsUnicodeChar = new Boolean[] { true };
                objSearchCriteria.bsearchDir = new Boolean[] { true };
                objSearchCriteria.bResetPos = new Boolean[] { false };
                objSearchCriteria.lPosfound = null;
                // The search runs forward as a Unicode character starting after the four header
                // bytes; only lPosfound[0] is used below.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria);

                int index = 0;
                if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] != -1)
                {
                    // When the value is found, the reader moves one byte before the match: a match
                    // at offset 20 moves it to 19, where the first list flag is expected.
                    index = (int)objSearchCriteria.lPosfound[0] - 1;
                    reader.BaseStream.Seek(index, SeekOrigin.Begin);
                }
                else if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] == -1)
                {
                    ms.Position = 4;
                    // When the search reports -1, the Int16 at offset 4 times 4 is skipped: a
                    // value of 3 skips 12 bytes after that Int16, landing at offset 18. If
                    // lPosfound is null, neither branch runs and reading continues wherever the
                    // search left the stream.
                    index = reader.ReadInt16() * 4;
                    reader.BaseStream.Seek(index, SeekOrigin.Current);
                }
              
                //with this plcaing at correct location i.e. in start ,and now check if Email exist ,the function is called
                for (int i = 0; i < RecCount; i++)
                {
                    //Read Recipient flag, size & email flag
                    byte recipientFlag = reader.ReadByte(); // Recipient Flag
                    // Two bytes per row are skipped and never used.
                    reader.BaseStream.Seek(2, SeekOrigin.Current); // ROWID of the recipient

                    Int16 rec_size = reader.ReadInt16(); // Recipient Data Size
                    byte intEmailFlag = reader.ReadByte();

                    // For these flags the flag byte and three skipped bytes count against the
                    // size, so the data is rec_size - 4 bytes: a size of 40 gives 36.
                    if (intEmailFlag == 209 || intEmailFlag == 177 || intEmailFlag == 145)
                    {
                        reader.BaseStream.Seek(3, SeekOrigin.Current);
                        data = reader.ReadBytes(rec_size - 3 - 1);
                    }

                    else if (intEmailFlag == 187 || intEmailFlag == 219 || intEmailFlag == 16 || intEmailFlag == 155 || intEmailFlag == 48)
                    {
                        byte emlcount = reader.ReadByte();
                        // These flag and count pairs are relabelled 209 so that TraverseRecord
                        // takes its name-then-wide-string path. A count of 5 is relabelled
                        // whatever the flag.
                        if ((intEmailFlag == 219 && emlcount == 0x01) || emlcount == 0x05
                            || (intEmailFlag == 187 && emlcount == 0x01) || (intEmailFlag == 219 && emlcount == 0x00)
                            || (intEmailFlag == 219 && emlcount == 0x04) || (intEmailFlag == 187 && emlcount == 0x04))
                        {
                            intEmailFlag = 209;
                        }
                        // The flag byte and the count byte both count against the size, so the
                        // data is rec_size - 2 bytes.
                        data = reader.ReadBytes(rec_size - 1 - 1);
                    }

                    else if (intEmailFlag == 24)
                    {
                        // Bytes up to and including the first zero are counted: 41 42 00 gives
                        // noofloops = 3, and the data is rec_size - 4 bytes.
                        byte nextbyte = reader.ReadByte();
                        int noofloops = 1;
                        while (nextbyte != 0x00)
                        {
                            nextbyte = reader.ReadByte();
                            noofloops++;
                        }

                        data = reader.ReadBytes(rec_size - noofloops - 1);
                    }
                    else
                    {
                        // An unknown flag stops all remaining rows; entries already appended stay.
                        break;
                    }

                    EdbRecipient rec = null;
                    string dispname = "";
                    string email = "";

                    // TraverseRecord decodes the row bytes; when it returns false the row adds
                    // nothing.
                    if (TraverseRecord(ref data, ref intEmailFlag, out dispname, out email, p_objAppVar))
                    {
                        //Create recipient
                        rec = new EdbRecipient();
                        rec.strName = dispname;
                        rec.strEmail = email;

                        // The address is preferred and the name is the fallback. Flags other than
                        // 1, 2 and 3, or a row with neither text, add nothing but still set
                        // lStatus.
                        switch (recipientFlag)
                        {
                            case 0x01: //TO LIST
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_emailItem.To += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.To += rec.strName + ";";
                                break;

                            case 0x02: //CC LIST
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_emailItem.CC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.CC += rec.strName + ";";
                                break;

                            case 0x03: //BCC List
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_emailItem.BCC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.BCC += rec.strName + ";";
                                break;
                        }
                        lStatus = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception ends the loop; rows processed before it stay in the Mail and
                // lStatus keeps its value.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // The stream and reader are closed in finally, so they are released on the
                // exception path as well.
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                data = null;
            }
            return lStatus;
        }

        /// <summary>
        /// Reads the same row layout as ExtractRecipientsEmailItem_old but appends to three
        /// reference strings instead of a Mail. It relabels fewer flag and count pairs to 209
        /// before traversal.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsObject(ref byte[] p_btData, ref string p_sTo, ref string p_sCC, ref string p_sBCC, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool lStatus = false;
            System.IO.Stream ms = null;
            BinaryReader reader = null;
            byte[] data = null;

            try
            {
                ms = new MemoryStream(p_btData);
                reader = new BinaryReader(ms);

                // Row count, read as a signed Int16; zero or below reads no rows.
                Int16 RecCount = reader.ReadInt16();  // Number Of Recipients

                reader.ReadInt16();                   // Pad bytes

                SearchCriteria objSearchCriteria = new SearchCriteria();
                objSearchCriteria.i16charsTosearch = new Int16[] { 1252 };
                objSearchCriteria.bIsUnicodeChar = new Boolean[] { true };
                objSearchCriteria.bsearchDir = new Boolean[] { true };
                objSearchCriteria.bResetPos = new Boolean[] { false };
                objSearchCriteria.lPosfound = null;
                // Finds the first row the same way: by the value 1252 searched forward as a
                // Unicode character.
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria);

                int index = 0;
                if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] != -1)
                {
                    // A match at position p puts the reader at p - 1.
                    index = (int)objSearchCriteria.lPosfound[0] - 1;
                    reader.BaseStream.Seek(index, SeekOrigin.Begin);
                }
                else if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] == -1)
                {
                    ms.Position = 4;
                    // When not found, the Int16 at offset 4 times 4 bytes is skipped from just
                    // after it.
                    index = reader.ReadInt16() * 4;
                    reader.BaseStream.Seek(index, SeekOrigin.Current);
                }

                for (int i = 0; i < RecCount; i++)
                {
                    //Read Recipient flag, size & email flag
                    byte recipientFlag = reader.ReadByte(); // Recipient Flag
                    reader.BaseStream.Seek(2, SeekOrigin.Current); // ROWID of the recipient

                    // The row size includes the format flag byte read next.
                    Int16 rec_size = reader.ReadInt16(); // Recipient Data Size
                    byte intEmailFlag = reader.ReadByte();

                    if (intEmailFlag == 209 || intEmailFlag == 177 || intEmailFlag == 145)
                    {
                        reader.BaseStream.Seek(3, SeekOrigin.Current);
                        // The flag plus three skipped bytes leave rec_size - 4 bytes of data.
                        data = reader.ReadBytes(rec_size - 3 - 1);
                    }

                    else if (intEmailFlag == 187 || intEmailFlag == 219 || intEmailFlag == 16 || intEmailFlag == 155 || intEmailFlag == 48)
                    {
                        byte emlcount = reader.ReadByte();
                        // Only flag 219 with count 1, or any flag with count 5, is relabelled
                        // here; the _old variant also relabels several 187 and 219 pairs.
                        if ((intEmailFlag == 219 && emlcount == 0x01) || emlcount==0x05)
                        {
                            intEmailFlag = 209;
                        }
                        // The flag byte and the count byte come off the size.
                        data = reader.ReadBytes(rec_size - 1 - 1);
                    }

                    else if (intEmailFlag == 24)
                    {
                        byte nextbyte = reader.ReadByte();
                        int noofloops = 1;

                        while (nextbyte != 0x00)
                        {
                            nextbyte = reader.ReadByte();
                            noofloops++;
                        }

                        // The zero-terminated prefix, counted with its terminator, and the flag
                        // byte come off the size.
                        data = reader.ReadBytes(rec_size - noofloops - 1);
                    }
                    else
                    {
                        // An unrecognised format flag stops reading the rows that follow.
                        break;
                    }

                    EdbRecipient rec = null;
                    string dispname = "";
                    string email = "";

                    // Name and address come back through out parameters; the flag is passed by
                    // reference but this overload does not change it.
                    if (TraverseRecord(ref data, ref intEmailFlag, out dispname, out email, p_objAppVar))
                    {
                        //Create recipient
                        rec = new EdbRecipient();
                        rec.strName = dispname;
                        rec.strEmail = email;

                        // The address wins over the name, and each entry ends with ';'.
                        switch (recipientFlag)
                        {
                            case 0x01: //TO LIST
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_sTo += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_sTo += rec.strName + ";";
                                break;

                            case 0x02: //CC LIST
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_sCC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_sCC += rec.strName + ";";
                                break;

                            case 0x03: //BCC List
                                if (!string.IsNullOrEmpty(rec.strEmail))
                                    p_sBCC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_sBCC += rec.strName + ";";
                                break;
                        }
                        lStatus = true;
                    }
                }            
            }
            catch (Exception ex)
            {
                // Logged and swallowed; strings already appended stay and the method returns
                // whatever lStatus held.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                data = null;
            }
            return lStatus;
        }

        /// <summary>
        /// UTF-8 uses one byte per character only below 0x80, so the byte count equals Length only
        /// for pure 7-bit text: "Aé" takes 3 bytes for 2 characters and gives false, and an empty
        /// string gives true.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool IsASCII(string value)
        {
            return System.Text.Encoding.UTF8.GetByteCount(value) == value.Length;
        }

        /// <summary>
        /// Decodes one row into a display name and an address. Flags 209, 177 and 145 read a
        /// single-byte name and then a wide string, then look for the address after a 0x0C word or
        /// at a length-skipped fallback position. Flags 24, 187, 219, 16, 155 and 48 read a wide
        /// string as the address and fall back to a single-byte read when it has no '@'. Any other
        /// flag returns false with both outputs empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool TraverseRecord(
            ref byte[] p_btRec, ref byte p_intFlag, out string p_strName, out string p_strEmail, EdbEngine.ApplicationVariables p_objAppVar
            )
        {
            bool lStatus = false;
            p_strName = "";
            p_strEmail = "";

            System.IO.Stream ms = null;
            BinaryReader reader = null;
            try
            {
                ms = new MemoryStream(p_btRec);
                reader = new BinaryReader(ms);

                if (p_intFlag == 209 || p_intFlag == 177 || p_intFlag == 145)
                {
                    StringBuilder strBld = new StringBuilder();

                    byte fEmlNameSz = reader.ReadByte(); // Recipient email name size

                    // get dispname
                    while (fEmlNameSz != 0 && ms.Position < ms.Length)
                    {
                        // Each byte becomes the character with the same code, so 0xE9 gives 'é'.
                        // The loop stops at a zero byte or the end of the data.
                        strBld.Append(char.ConvertFromUtf32(fEmlNameSz));
                        fEmlNameSz = reader.ReadByte();
                    }
                    p_strName = strBld.ToString();

                    // get email
                    strBld.Length = 0;
                    // If the name ran to the end of the data, this read throws; the outer catch
                    // logs it and the method returns false.
                    Int16 lpshort = reader.ReadInt16();
                    // Checking for at least two remaining bytes before each iteration keeps the
                    // read inside the loop within the buffer.
                    while (lpshort != 0 && ms.Position < ms.Length - 1)
                    {
                        // A unit at or above 0x8000 reads as a negative Int16, so each unit is
                        // appended as its 16-bit char value, surrogates included.
                        strBld.Append(unchecked((char)lpshort));
                        lpshort = reader.ReadInt16();
                    }
                    string asci = strBld.ToString();
                    // The wide string replaces the single-byte name only when it is pure 7-bit
                    // text. An empty wide string also passes, so it can replace a non-empty name
                    // with "".
                    if (IsASCII(asci))
                    {
                        p_strName = asci;
                    }

                    lStatus = true;

                    try
                    {
                        // Saved as the anchor for the length-skipped fallback below.
                        long lPos = reader.BaseStream.Position;

                        if (ms.Position < ms.Length - 1)
                            lpshort = reader.ReadInt16();

                        // When the next word is not 0x0C, the rest of that zero-terminated run is
                        // skipped and the word after it is tested instead.
                        if (lpshort != 0x0c)
                        {
                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();

                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();
                        }

                        if (lpshort == 0x0C)
                        {
                            // next value may differ. that's random 9 byte value
                            if (ms.Position < ms.Length - 8)
                                reader.BaseStream.Seek(9, SeekOrigin.Current);

                            strBld.Length = 0;
                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16(); // email text size

                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                            {
                                strBld.Append((char)lpshort);
                                lpshort = reader.ReadInt16();
                            }
                            p_strEmail = strBld.ToString();
                            // If the first wide string after the 0x0C marker has no '@', the next
                            // zero-terminated wide string is tried.
                            if (!p_strEmail.Contains("@"))
                            {
                                strBld.Length = 0;
                                lpshort = reader.ReadInt16();
                                while (lpshort != 0 && ms.Position < ms.Length - 1)
                                {
                                    strBld.Append((char)lpshort);
                                    lpshort = reader.ReadInt16();
                                }
                                p_strEmail = strBld.ToString();
                            }
                            // The address is lower-cased and then dropped if it still has no '@'.
                            p_strEmail = p_strEmail.ToLower();

                            if (!p_strEmail.Contains("@"))
                                p_strEmail = "";
                        }

                        if (p_strEmail == "")
                        {
                            // Fallback: anchor plus 7 bytes holds an Int16 length, that many bytes
                            // are skipped, and a wide string is read. With the anchor at 30, Len
                            // is read from bytes 37 and 38, and Len = 10 starts the text at 49.
                            reader.BaseStream.Position = lPos;
                            reader.BaseStream.Position += 7;
                            int Len = 0;
                            if (ms.Position < ms.Length - 1)
                                Len = reader.ReadInt16();

                            reader.BaseStream.Position += Len;
                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();
                            strBld.Length = 0;
                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                            {
                                strBld.Append((char)lpshort);
                                lpshort = reader.ReadInt16();
                            }

                            p_strEmail = strBld.ToString();
                            if (!p_strEmail.Contains("@"))
                                p_strEmail = "";
                        }


                    }
                    catch (Exception ex)
                    {
                        // Failures in the address search are logged at Info level only; lStatus is
                        // already true, so the name found above is still returned.
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Info(ex.StackTrace.ToString());
                    }
                }
                else if (p_intFlag == 24 || p_intFlag == 187 || p_intFlag == 219 || p_intFlag == 16 || p_intFlag == 155 || p_intFlag == 48)
                {
                    StringBuilder strBld = new StringBuilder();

                    long lPos = reader.BaseStream.Position;
                    Int16 lpshort = -1;

                    if (ms.Position < ms.Length - 1)
                        lpshort = reader.ReadInt16();

                    // The whole row is read first as a UTF-16 string up to the first zero unit.
                    while (lpshort != 0 && ms.Position < ms.Length - 1)
                    {
                        strBld.Append((char)lpshort);
                        lpshort = reader.ReadInt16();
                    }
                    p_strEmail = strBld.ToString();

                    if (p_strEmail.Contains("@"))
                        p_strEmail = p_strEmail.ToLower();

                    // Two forward searches for '@' are run, one as a Unicode character and one as
                    // a single byte; only lPosfound[0] of each is used. A null lPosfound makes the
                    // check below throw, and the outer catch returns false.
                    SearchCriteria objSearchCriteria = new SearchCriteria();
                    objSearchCriteria.i16charsTosearch = new Int16[] { 0x40 };//@ symbol
                    objSearchCriteria.bIsUnicodeChar = new Boolean[] { true };
                    objSearchCriteria.bsearchDir = new Boolean[] { true };
                    objSearchCriteria.bResetPos = new Boolean[] { false };
                    objSearchCriteria.lPosfound = null;
                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria);

                    SearchCriteria objSearchCriteria2 = new SearchCriteria();
                    objSearchCriteria2.i16charsTosearch = new Int16[] { 0x40 };//@ symbol
                    objSearchCriteria2.bIsUnicodeChar = new Boolean[] { false };
                    objSearchCriteria2.bsearchDir = new Boolean[] { true };
                    objSearchCriteria2.bResetPos = new Boolean[] { false };
                    objSearchCriteria2.lPosfound = null;
                    p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria2);

                    // The single-byte reread from the start of the row happens only when the wide
                    // read lacked '@' and both searches reported a position other than -1.
                    if (!p_strEmail.Contains("@") && objSearchCriteria.lPosfound[0] != -1 && objSearchCriteria2.lPosfound[0] != -1)
                    {
                        reader.BaseStream.Position = lPos;

                        strBld.Length = 0;
                        byte bpchar = 0;
                        if (ms.Position < ms.Length)
                            bpchar = reader.ReadByte();
                        while (bpchar != 0 && ms.Position < ms.Length)
                        {
                            strBld.Append(char.ConvertFromUtf32(bpchar));
                            bpchar = reader.ReadByte();
                        }
                        p_strEmail = strBld.ToString();
                        p_strEmail = p_strEmail.ToLower();
                    }
                    // This branch reports success even when both outputs are empty.
                    lStatus = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                // Closes the stream and reader on every path, including the early failures above.
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            return lStatus;
        }

        /// <summary>
        /// Decodes one row, using p_EmailMarker and also returning a type string. Flags 209, 177,
        /// 145, 187 and 219 take the first branch. Because 187 and 219 are tested there first, the
        /// second branch only ever handles 24, 16, 155 and 48. In the second branch a zero marker
        /// reads one string as both name and address; otherwise a wide address is read, a type
        /// string is cut from between two copies of that address, and a single-byte fallback is
        /// tried.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool TraverseRecord(
            ref byte[] p_btRec, ref byte p_intFlag, byte p_EmailMarker, out string p_strName, out string p_strEmail, out string p_strType,
            EdbEngine.ApplicationVariables p_objAppVar
            )
        {
            // A separate ApplicationVariables and EdbHelper are built here; below they are used
            // only for the IsUnicode check.
            EdbEngine.ApplicationVariables local_objAppVar = new EdbEngine.ApplicationVariables();
            local_objAppVar.m_objHelper = new EdbHelper(local_objAppVar);

            bool lStatus = false;
            p_strName = "";
            p_strEmail = "";
            p_strType = "";

            System.IO.Stream ms = null;
            BinaryReader reader = null;
            try
            {
                ms = new MemoryStream(p_btRec);
                reader = new BinaryReader(ms);

                if (p_intFlag == 209 || p_intFlag == 177 || p_intFlag == 145 || p_intFlag == 187 || p_intFlag == 219)
                {
                    // here we can get the 0x3001 property value, but to get email address check the conditions below
                    StringBuilder strBld = new StringBuilder();

                    byte fEmlNameSz = reader.ReadByte(); // Recipient email name size

                    // get dispname
                    while (fEmlNameSz != 0 && ms.Position < ms.Length)
                    {
                        strBld.Append(char.ConvertFromUtf32(fEmlNameSz));
                        fEmlNameSz = reader.ReadByte();
                    }
                    p_strName = strBld.ToString();
                    // Rewinding to 0 lets the same bytes be read again as UTF-16, so both the
                    // single-byte and the wide reading of the row start at the same place.
                    ms.Position = 0;

                    // get email
                    strBld.Length = 0;
                    Int16 lpshort = reader.ReadInt16();
                    // Stops at a zero, at the end of the data, or at a unit of 0x8000 or above,
                    // since such a unit reads as a negative Int16.
                    while (lpshort != 0 && ms.Position < ms.Length - 1 && lpshort>0)
                    {
                        // A unit in the surrogate range 0xD800 to 0xDBFF reaches ConvertFromUtf32
                        // and throws; the outer catch then returns false.
                        strBld.Append(char.ConvertFromUtf32(lpshort));
                        lpshort = reader.ReadInt16();
                    }
                    string asci = strBld.ToString();
                    if (IsASCII(asci))
                    {
                        p_strName = asci;
                    }

                    // When the wide text contains '@' it is taken as the address, and the next
                    // wide string becomes the name.
                    if (p_strName.Contains("@"))
                    {
                        p_strEmail = p_strName;
                        // get dispname
                        strBld.Length = 0;
                        lpshort = reader.ReadInt16();
                        while (lpshort != 0 && ms.Position < ms.Length - 1)
                        {
                            strBld.Append((char)lpshort);
                            lpshort = reader.ReadInt16();
                        }
                        p_strName = strBld.ToString();
                    }

                    //Reading to get proper email address
                    StringBuilder strBld2 = new StringBuilder();
                    // The scan below looks for the first wide run that contains '@', and the
                    // position is put back here afterwards.
                    long lPosStart = reader.BaseStream.Position;
                    while(ms.Position < ms.Length - 1)
                    {
                        try
                        {
                            strBld2.Remove(0, strBld2.Length);
                            if (ms.Position < ms.Length - 1)
                            {
                                lpshort = reader.ReadInt16();
                            }
                            if (ms.Position == ms.Length)
                            {
                                break;
                            }
                            // A word above 255 is taken as a sign of reading one byte off, so the
                            // reader steps back one byte and reads again. If the word is still
                            // above 255, the bytes are skipped as single-byte text up to the next
                            // zero.
                            if (lpshort > 255)
                            {
                                reader.BaseStream.Position -= 1;
                                lpshort = reader.ReadInt16();                                    
                                if (lpshort > 255)
                                {
                                    //Unicode string written in non unicode format
                                    while (reader.ReadByte() != 0 && ms.Position < ms.Length - 1)
                                    {
                                    }
                                }
                            }                                
                            // Only units from 1 to 254 are collected; a zero, a value of 255 or
                            // more, or the end of the data ends the run.
                            while (lpshort != 0 && ms.Position < ms.Length - 1 && lpshort > 0 && lpshort < 255)
                            {
                                try
                                {
                                    strBld2.Append(char.ConvertFromUtf32(lpshort));
                                    lpshort = reader.ReadInt16();
                                }
                                catch
                                {
                                    break;
                                }

                            }
                            // Only the text after the last ':' is kept and trimmed: "tag:x@y"
                            // becomes "x@y". Without ':' LastIndexOf gives -1, Remove(0, 0)
                            // removes nothing, and the text stays as it is.
                            if (strBld2.ToString().Contains("@"))
                            {
                                p_strEmail = strBld2.ToString();
                                //Keeping the name and email separate
                                int nSeperator = p_strEmail.LastIndexOf(":");
                                p_strEmail = p_strEmail.Remove(0, nSeperator + 1);
                                p_strEmail = p_strEmail.Trim();
                                break;
                            }

                        }
                        catch
                        {
                            // Any error in the scan ends it quietly, keeping whatever name and
                            // address were already found.
                            break;
                        }
                    }
                    // Puts the reader back where the scan began, which is where the 0x0C search
                    // below expects to start.
                    reader.BaseStream.Position = lPosStart;
                    // Returns here when a name or an address is already known, so the 0x0C search
                    // and the length-skipped fallback below run only when both are empty. The
                    // finally block still closes the streams.
                    if (!string.IsNullOrEmpty(p_strName) || !string.IsNullOrEmpty(p_strEmail))
                        return true;

                    lStatus = true;
                    try
                    {
                        // From here on the search matches the five-argument overload: the 0x0C
                        // marker, skip 9 bytes, read a wide string, then the fallback at anchor
                        // plus 7.
                        long lPos = reader.BaseStream.Position;

                        if (ms.Position < ms.Length - 1)
                            lpshort = reader.ReadInt16();

                        if (lpshort != 0x0c)
                        {
                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();

                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();
                        }

                        if (lpshort == 0x0C)
                        {
                            // above value says number of property tags present ' 0x0c for 2 byte and 0x09 if one is smaller byte'
                            // 0x09 if ends with \0 and only one smalller byte, else its still 0x0C
                            // next value may differ. that's random 9 byte value
                            if (ms.Position < ms.Length - 8)
                                reader.BaseStream.Seek(9, SeekOrigin.Current);

                            strBld.Length = 0;
                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16(); // email text size

                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                            {
                                strBld.Append((char)lpshort);
                                lpshort = reader.ReadInt16();
                            }
                            p_strEmail = strBld.ToString();
                            if (!p_strEmail.Contains("@"))
                            {
                                strBld.Length = 0;
                                lpshort = reader.ReadInt16();
                                while (lpshort != 0 && ms.Position < ms.Length - 1)
                                {
                                    strBld.Append((char)lpshort);
                                    lpshort = reader.ReadInt16();
                                }
                                p_strEmail = strBld.ToString();
                            }
                            p_strEmail = p_strEmail.ToLower();

                            if (!p_strEmail.Contains("@"))
                                p_strEmail = "";
                        }
                        
                        if (p_strEmail == "")
                        {
                            // Fallback: the Int16 at anchor + 7 gives how many bytes to skip
                            // before the wide string that is read.
                            reader.BaseStream.Position = lPos;
                            reader.BaseStream.Position += 7;

                            int Len = 0;
                            if (ms.Position < ms.Length - 1)
                                Len = reader.ReadInt16();
                                                      
                            reader.BaseStream.Position += Len;
                            if (ms.Position < ms.Length - 1)
                                lpshort = reader.ReadInt16();
                            strBld.Length = 0;
                            while (lpshort != 0 && ms.Position < ms.Length - 1)
                            {
                                strBld.Append((char)lpshort);
                                lpshort = reader.ReadInt16();
                            }

                            p_strEmail = strBld.ToString();
                            if (!p_strEmail.Contains("@"))
                                p_strEmail = "";
                        }


                    }
                    catch (Exception ex)
                    {
                        // Logged at Debug level only; lStatus is already true, so the method still
                        // succeeds.
                        EdbEngine.ObjectHolder.m_objLogFile.Debug(ex.Message);
                        EdbEngine.ObjectHolder.m_objLogFile.Debug(ex.StackTrace.ToString());
                    }
                }

                else if (p_intFlag == 24 || p_intFlag == 187 || p_intFlag == 219 || p_intFlag == 16 || p_intFlag == 155 || p_intFlag == 48)
                {
                    StringBuilder strBld = new StringBuilder();
                    // A zero marker means the row holds a single name property. The helper's
                    // IsUnicode decides between a UTF-16 read and a byte read, and the same text
                    // is returned as both name and address.
                    if (p_EmailMarker == 0x00)
                    {//p_EmailMarker == 0x00 means p_strName property. 0x48 is not always for dispname, it has emails serparated with , too
                        //May be both name and email present in the 0x48 property. But email comes after \0 byte
                        if (local_objAppVar.m_objHelper.IsUnicode(ref p_btRec))
                        {
                            Int16 lpshort = reader.ReadInt16();
                            // The wide read stops at a zero, at a negative unit, or one byte
                            // before the end.
                            while (lpshort != 0 && ms.Position < ms.Length - 1 && lpshort > 0)
                            {
                                strBld.Append(char.ConvertFromUtf32(lpshort));
                                lpshort = reader.ReadInt16();
                            }
                        }
                        else
                        {
                            byte fEmlNameSz = reader.ReadByte();
                            while (fEmlNameSz != 0 && ms.Position < ms.Length)
                            {
                                strBld.Append(char.ConvertFromUtf32(fEmlNameSz));
                                fEmlNameSz = reader.ReadByte();
                            }
                        }
                        p_strName = strBld.ToString();
                        p_strEmail = p_strName;
                    }

                    else
                    {
                        // Any non-zero marker: the row starts with a wide string taken as the
                        // address.
                        long lPos = reader.BaseStream.Position;
                        Int16 lpshort = -1;
                        if (ms.Position < ms.Length - 1)
                            lpshort = reader.ReadInt16();

                        while (lpshort != 0 && ms.Position < ms.Length - 1)
                        {
                            strBld.Append((char)lpshort);
                            lpshort = reader.ReadInt16();
                        }
                        p_strEmail = strBld.ToString();

                        if (p_strEmail.Contains("@"))
                            p_strEmail = p_strEmail.ToLower();
                        //If name contains email, remove it and keep the email alone. But later update of email is needed to get domain name.
                        if (p_strEmail.Contains(":"))
                            p_strEmail = p_strEmail.Remove(0, p_strEmail.IndexOf(":") + 1);

                        long lPos1 = 0;
                        try
                        {
                            lPos1 = reader.BaseStream.Position;
                            // The address is turned into UTF-16LE bytes and both byte arrays into
                            // hex text, so that searches below run on strings. A hex index halved
                            // gives a byte offset by integer division: index 40 gives byte 20,
                            // index 41 also gives 20.
                            byte[] BArray_email = Encoding.Unicode.GetBytes(p_strEmail);
                            string strRecordHex = BitConverter.ToString(p_btRec).Replace("-", "");
                            string strEmailHex = BitConverter.ToString(BArray_email).Replace("-", "");
                            int markerOffset = strRecordHex.IndexOf("2B1FA4BEA310");//As in every can constatn
                            // When the marker is missing, IndexOf gives -1 and -1 / 2 is 0 in
                            // integer division, so the copy below starts at byte 0 and covers the
                            // whole row.
                            markerOffset = markerOffset / 2;
                            reader.BaseStream.Position = markerOffset;
                            // Reads from the marker to the end of the row, then puts the main
                            // reader back where it was.
                            byte[] btFromMarker = reader.ReadBytes(p_btRec.Length - (int)reader.BaseStream.Position);
                            reader.BaseStream.Position = lPos1;
                            System.IO.BinaryReader BRead = new BinaryReader(new MemoryStream(btFromMarker));
                            int emailOffset = BitConverter.ToString(btFromMarker).Replace("-", "").IndexOf(strEmailHex);
                            emailOffset = emailOffset / 2;
                            BRead.BaseStream.Position = emailOffset;
                            // The second reader moves past the first copy of the address and two
                            // more bytes; the type text starts there.
                            BRead.BaseStream.Position = BRead.BaseStream.Position + strEmailHex.Length / 2;
                            BRead.BaseStream.Position = BRead.BaseStream.Position + 2;
                            long typeStart = BRead.BaseStream.Position;
                            // The type runs up to the next copy of the address. If none follows,
                            // -1 / 2 gives 0 and the type is "".
                            int typeLength = BitConverter.ToString(BRead.ReadBytes(btFromMarker.Length - (int)BRead.BaseStream.Position)).Replace("-", "").IndexOf(strEmailHex);
                            typeLength = typeLength / 2;
                            BRead.BaseStream.Position = typeStart;
                            // The bytes between are decoded as UTF-16 and any embedded zero
                            // characters are removed.
                            p_strType = Encoding.Unicode.GetString(BRead.ReadBytes(typeLength));
                            if (p_strType.Contains("\0"))
                            {
                                p_strType = p_strType.Replace("\0", "");
                            }
                        }
                        catch (Exception ex)
                        {
                            // On failure the main reader goes back to where it was before the type
                            // search, so the '@' searches below start from the same place.
                            reader.BaseStream.Position = lPos1;
                            EdbEngine.ObjectHolder.m_objLogFile.Error("mail type");
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
                        }

                        // The same Unicode and single-byte '@' searches as in the five-argument
                        // overload; only lPosfound[0] of each is checked below.
                        SearchCriteria objSearchCriteria = new SearchCriteria();
                        objSearchCriteria.i16charsTosearch = new Int16[] { 0x40 };//@ symbol
                        objSearchCriteria.bIsUnicodeChar = new Boolean[] { true };
                        objSearchCriteria.bsearchDir = new Boolean[] { true };
                        objSearchCriteria.bResetPos = new Boolean[] { false };
                        objSearchCriteria.lPosfound = null;
                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria);

                        SearchCriteria objSearchCriteria2 = new SearchCriteria();
                        objSearchCriteria2.i16charsTosearch = new Int16[] { 0x40 };//@ symbol
                        objSearchCriteria2.bIsUnicodeChar = new Boolean[] { false };
                        objSearchCriteria2.bsearchDir = new Boolean[] { true };
                        objSearchCriteria2.bResetPos = new Boolean[] { false };
                        objSearchCriteria2.lPosfound = null;
                        p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria2);

                        // The row is read again from its start as single-byte text, and
                        // lower-cased, only when the wide address has no '@' and both searches
                        // found one.
                        if (!p_strEmail.Contains("@") && objSearchCriteria.lPosfound[0] != -1 && objSearchCriteria2.lPosfound[0] != -1)
                        {
                            reader.BaseStream.Position = lPos;

                            strBld.Length = 0;
                            byte bpchar = 0;
                            if (ms.Position < ms.Length)
                                bpchar = reader.ReadByte();
                            while (bpchar != 0 && ms.Position < ms.Length)
                            {
                                strBld.Append(char.ConvertFromUtf32(bpchar));
                                bpchar = reader.ReadByte();
                            }
                            p_strEmail = strBld.ToString();
                            p_strEmail = p_strEmail.ToLower();
                        }
                    }
                    // Success is reported even when name, address and type are all empty.
                    lStatus = true;
                }
            }
            catch (Exception ex)
            {
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            finally
            {
                if (ms != null)
                {
                    ms.Close();
                    ms = null;
                }
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
            }
            return lStatus;
        }
        /// <summary>
        /// Reads the row list like ExtractRecipientsEmailItem_old with these differences. It reads
        /// a marker byte after the header and passes it to the seven-argument TraverseRecord. It
        /// skips a zero byte in front of the list flag or the format flag. It also accepts format
        /// flag 56 and adjusts the data length for odd sizes. Names and addresses are cleaned up
        /// after traversal, and a name is built from the address when none was found.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static bool ExtractRecipientsEmailItem(ref byte[] p_btData, ref Mail p_emailItem, EdbEngine.ApplicationVariables p_objAppVar)
        {
            bool lStatus = false;

            try
            {
                System.IO.Stream ms = new MemoryStream(p_btData);
                BinaryReader reader = new BinaryReader(ms);

                Int16 RecCount = reader.ReadInt16();  // Number Of Recipients

                reader.ReadInt16();                   // Pad bytes
                // Reading this byte moves the stream one byte further before the search, unlike
                // the other two list readers. A marker of 0 makes TraverseRecord read one string
                // as both name and address.
                byte TNEF_Marker = reader.ReadByte(); //identifies whether the stored addresses are TNEF or not, values from EWS contain 2.4.1 or various other values like 9
                SearchCriteria objSearchCriteria = new SearchCriteria();
                objSearchCriteria.i16charsTosearch = new Int16[] { 1252 };
                objSearchCriteria.bIsUnicodeChar = new Boolean[] { true };
                objSearchCriteria.bsearchDir = new Boolean[] { true };
                objSearchCriteria.bResetPos = new Boolean[] { false };
                objSearchCriteria.lPosfound = null;
                p_objAppVar.m_objHelper.searchSpecifiedChars(ref ms, ref reader, ref objSearchCriteria);

                int index = 0;
                if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] != -1)
                {
                    index = (int)objSearchCriteria.lPosfound[0] - 1;
                    reader.BaseStream.Seek(index, SeekOrigin.Begin);
                }
                else if (objSearchCriteria.lPosfound != null && objSearchCriteria.lPosfound[0] == -1)
                {
                    ms.Position = 4;
                    index = reader.ReadInt16() * 4;
                    reader.BaseStream.Seek(index, SeekOrigin.Current);
                }

                for (int i = 0; i < RecCount; i++)
                {
                    //Read Recipient flag, size & email flag
                    byte recipientFlag = reader.ReadByte(); // Recipient Flag

                    // A zero list flag is treated as a filler byte, and the byte after it is used
                    // as the flag.
                    if (recipientFlag == 0)
                    {
                        //Some byte has been added to make the record consistent
                        //As noticed, this clean up byte is common for all the records. But add in last record check. This fix is added because to avoid exception
                        if (i != RecCount)
                        {
                            recipientFlag = reader.ReadByte();
                        }
                    }
                    reader.BaseStream.Seek(2, SeekOrigin.Current); // ROWID of the recipient

                    Int16 rec_size = reader.ReadInt16(); // Recipient Data Size
                    
                    byte intEmailFlag = reader.ReadByte();
                    // The same filler rule applies to the format flag: a zero here is skipped and
                    // the next byte is used.
                    if (intEmailFlag == 0)
                    {
                        //Some byte has been added to make the record consistent
                        //As noticed, this clean up byte is common for all the records. But add in last record check. This fix is added because to avoid exception
                        if (i != RecCount)
                        {
                            intEmailFlag = reader.ReadByte();
                        }
                    }

                    byte[] data = null;

                    if (intEmailFlag == 209 || intEmailFlag == 177 || intEmailFlag == 145)
                    {
                        reader.BaseStream.Seek(3, SeekOrigin.Current);
                        data = reader.ReadBytes(rec_size - 3 - 1);
                    }

                    else if (intEmailFlag == 187 || intEmailFlag == 219 || intEmailFlag == 16 || intEmailFlag == 155 || intEmailFlag == 56 || intEmailFlag == 48)
                    {
                        byte emlcount = reader.ReadByte();
                        if ((intEmailFlag == 219 && emlcount == 0x01) || emlcount == 0x05)
                        {
                            intEmailFlag = 209;
                        }
                        // Flag 56 is always relabelled 209, so it takes the first branch of
                        // TraverseRecord.
                        if (intEmailFlag == 56)
                        {
                            intEmailFlag = 209;
                        }
                        // Odd sizes are rounded down: a size of 41 gives 41 - 3 = 38 bytes and a
                        // size of 40 gives 40 - 2 = 38, so the data is the size rounded down to
                        // even, minus 2.
                        if (rec_size % 2 != 0)
                        {
                            data = reader.ReadBytes(rec_size - 3);

                        }
                        else
                        {
                            data = reader.ReadBytes(rec_size - 1 - 1);
                        }
                    }

                    else if (intEmailFlag == 24)
                    {
                        byte nextbyte = reader.ReadByte();
                        int noofloops = 1;

                        while (nextbyte != 0x00)
                        {
                            nextbyte = reader.ReadByte();
                            noofloops++;
                        }

                        // As in the other readers, the zero-terminated prefix and the flag byte
                        // come off the size.
                        data = reader.ReadBytes(rec_size - noofloops - 1);
                    }
                    else
                    {
                        // An unknown flag stops reading the remaining rows.
                        break;
                    }
                   
                    EdbRecipient rec = null;
                    string dispname = "";
                    string email = "";
                    string strRecpType = "";

                    // The type string returned in strRecpType is not used further in this method.
                    if (TraverseRecord(ref data, ref intEmailFlag, TNEF_Marker,out dispname, out email, out strRecpType, p_objAppVar))
                    {
                        //Format name and email if contains any additional invalid characters
                        
                        dispname = dispname.Replace(" ", "");
                        if (dispname.Contains("<"))
                        {
                            // The gap between '>' and '<' decides how many characters are removed.
                            // A missing '>' makes the gap negative, Remove throws, and the outer
                            // catch stops the remaining rows.
                            int nDiff = (dispname.IndexOf(">") - dispname.IndexOf("<"));
                            if (dispname.IndexOf("<") == 0)
                            {
                                // When the name starts with '<', nDiff characters are removed from
                                // the start, which leaves the '>'.
                                dispname = dispname.Remove(dispname.IndexOf("<"), nDiff);
                            }
                            else
                            {
                                // Otherwise the removal starts one character before '<' and takes
                                // nDiff + 2 characters, which covers the '>'.
                                dispname = dispname.Remove(dispname.IndexOf("<") - 1, nDiff + 2);
                            }
                        }
                        email = email.Replace(" ", "");
                        if (email.Contains("<"))
                        {
                            // Keeps the text inside angle brackets: "Name<x@y>" becomes "x@y>" and
                            // then "x@y". A '<' without a later '>' makes the second Remove throw,
                            // and the outer catch ends the loop.
                            email = email.Remove(0, email.IndexOf("<")+1);
                            email = email.Remove(email.IndexOf(">"), 1);

                        }
                        EdbEngine.ObjectHolder.m_objLogFile.Debug("name : " + dispname);
                        EdbEngine.ObjectHolder.m_objLogFile.Debug("address : " + email);

                        //Create recipient
                        rec = new EdbRecipient();
                        try
                        {
                            if (!string.IsNullOrEmpty(email) && string.IsNullOrEmpty(dispname))
                            {
                                string str = null;
                                if (email.IndexOf("@") != -1)
                                {
                                    // When only an address exists, its local part split at the
                                    // first '.' becomes "second,first": "ab.cd@host" gives
                                    // "cd,ab", and "a.b.c@host" gives "b.c,a". A local part
                                    // without '.' leaves the name empty.
                                    str = email.Substring(0, email.IndexOf("@"));
                                    if (str.IndexOf(".") != -1)
                                    {
                                        dispname = str.Substring(str.IndexOf(".") + 1);
                                        dispname = dispname + "," + str.Substring(0, str.IndexOf("."));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure while building the name is logged at Debug level, and the
                            // recipient is still added with whatever name and address it has.
                            EdbEngine.ObjectHolder.m_objLogFile.Debug("settings..!!!");
                            EdbEngine.ObjectHolder.m_objLogFile.Debug(ex.Message);
                            EdbEngine.ObjectHolder.m_objLogFile.Debug(ex.StackTrace);
                        }
                        
                        rec.strName = dispname;
                        rec.strEmail = email;

                        switch (recipientFlag)
                        {
                            case 0x01: //TO LIST
                                // An address of "." counts as missing, so the name is used
                                // instead; each entry ends with ';'.
                                if (!string.IsNullOrEmpty(rec.strEmail) && (rec.strEmail != "."))
                                    p_emailItem.To += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.To += rec.strName + ";";
                                break;

                            case 0x02: //CC LIST
                                if (!string.IsNullOrEmpty(rec.strEmail) && (rec.strEmail != "."))
                                    p_emailItem.CC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.CC += rec.strName + ";";
                                break;

                            case 0x03: //BCC List
                                if (!string.IsNullOrEmpty(rec.strEmail) && (rec.strEmail != "."))
                                    p_emailItem.BCC += rec.strEmail + ";";
                                else if (!string.IsNullOrEmpty(rec.strName))
                                    p_emailItem.BCC += rec.strName + ";";
                                break;
                        }
                        lStatus = true;
                    }
                    
                }
                
            }
            catch (Exception ex)
            {
                // Any exception stops the rows that follow. Fields already appended to the Mail
                // stay, and lStatus is true if an earlier row was traversed.
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(ex.StackTrace);
            }
            // True when at least one row was decoded by TraverseRecord, even if that row added no
            // text.
            return lStatus;
        }
    }
    #endregion
}
