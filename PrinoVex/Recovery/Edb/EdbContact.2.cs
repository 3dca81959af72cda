/*
 * Models a contact record as a set of string fields, each exposed by a property that any caller
 * can read but only code in the same assembly can set. Private helpers check whether text survives
 * ASCII encoding, check whether text has zero high bytes in UTF-16, round-trip text through
 * UTF-16, and append a column name and value line to a text file. ParseDistListMembers walks a
 * binary blob of distribution list members and turns each member into a DistListEntry holding a
 * name, an address type and an address. The encoding helpers and the parser log failures through
 * ObjectHolder.m_objLogFile instead of throwing. Their callers therefore get false, an empty
 * string or a shorter list rather than an exception.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Collections;
using TORTEZA.DalvoNix;
using System.Runtime.CompilerServices;
using EdbEngine;
namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// This class will represent the modeled storage for a Contact fetched from the ESE database.
    /// </summary>
    [Serializable]
    public class EdbContact
    {
        /// <summary>
        /// Every field has no initializer, so each one stays null until its internal setter assigns
        /// it, and readers of these properties must allow for null. Because the class is marked
        /// Serializable, all of these fields take part in binary serialization.
        /// </summary>
        private string m_strBusinessAddressCity;
        private string m_strBusinessAddressPostalCode;
        private string m_strBusinessAddressState;
        private string m_strBusinessAddressStreet;
        private string m_strDepartment;
        private string m_strOffice;
        private string m_strProfession;
        private string m_strJobTitle;
        private string m_strAssistantName;
        private string m_strAssistantPhone;
        private string m_strManagerName;
        private string m_strPager;
        private string m_strCarPhoneNumber;
        private string m_strOtherPhoneNumber;
        private string m_strISDN;
        private string m_strIFBR;
        private string m_strHomeFax;
        private string m_strTelexNumber;
        private string m_strBusinessAddress;
        private string m_strOtherFax;
        private string m_strWebPageAddress1;
        private string m_strEmail1Address;
        private string m_strEmail2Address;
        private string m_strEmail3Address;
        private string m_strEmailAddress2DisplayAs;
        private string m_strEmailAddress3DisplayAs;
        private string m_strType;
        private string m_strDate;
        private string m_strAnniversaryDate;
        private string m_strIMAddress;
        private string m_strHobby;
        private string m_strTTYTDDTelephoneNumber;
        private string m_strZIPorPostalCode;

        #region Public Properties
        /// <summary>
        /// Each property below is a plain pass-through to one backing field, with no validation,
        /// trimming or conversion, so whatever string the assembly assigns is returned unchanged.
        /// </summary>
        public string strBusinessAddressCity
        {
            // NoInlining on every accessor makes each get and set run as a real method call rather
            // than being folded into the caller by the JIT.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strBusinessAddressCity;
            }
            // The internal setter means only code compiled into this assembly can fill the record,
            // while outside callers see it as read-only.
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strBusinessAddressCity = value;
            }
        }

        /// <summary>
        /// Naming is mixed: some properties carry the str prefix and some, such as this one, do
        /// not, but each still maps one-to-one to the m_str field of the same stem.
        /// </summary>
        public string BusinessAddressPostalCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strBusinessAddressPostalCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strBusinessAddressPostalCode = value;
            }
        }


        public string strBusinessAddressState
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strBusinessAddressState;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strBusinessAddressState = value;
            }
        }


        public string strBusinessAddressStreet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strBusinessAddressStreet;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strBusinessAddressStreet = value;
            }
        }


        public string strDepartment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strDepartment;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strDepartment = value;
            }
        }


        public string strOffice
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strOffice;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strOffice = value;
            }
        }

        public string strProfession
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strProfession;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strProfession = value;
            }
        }
        public string strJobTitle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strJobTitle;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strJobTitle = value;
            }
        }

        public string strAssistantName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strAssistantName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]

            internal set
            {
                m_strAssistantName = value;
            }
        }

        public string strAssistantPhone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strAssistantPhone;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strAssistantPhone = value;
            }
        }

        public string strManagerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strManagerName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strManagerName = value;
            }
        }

        public string strPager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strPager;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strPager = value;
            }
        }


        public string strCarPhoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strCarPhoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strCarPhoneNumber = value;
            }
        }

        public string strOtherPhoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strOtherPhoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strOtherPhoneNumber = value;
            }
        }

        public string strISDN
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strISDN;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strISDN = value;
            }
        }

        public string strIFBR
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strIFBR;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strIFBR = value;
            }
        }

        public string strHomeFax
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strHomeFax;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strHomeFax = value;
            }
        }

        /// <summary>
        /// TelexNumber, like the Email and IMAddress properties further on, drops the str prefix,
        /// and any caller binding by name must use the name exactly as declared here.
        /// </summary>
        public string TelexNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strTelexNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strTelexNumber = value;
            }
        }

        /// <summary>
        /// This single business address field is stored apart from the street, city, state and
        /// postal code fields, and nothing in this class keeps them in step with each other.
        /// </summary>
        public string strBusinessAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strBusinessAddress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strBusinessAddress = value;
            }
        }

        public string strOtherFax
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strOtherFax;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strOtherFax = value;
            }
        }

        public string strWebPageAddress1
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strWebPageAddress1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strWebPageAddress1 = value;
            }
        }


        /// <summary>
        /// The three email slots are independent fields, so filling Email2Address does not require
        /// Email1Address to be set.
        /// </summary>
        public string Email1Address
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmail1Address;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmail1Address = value;
            }
        }

        public string Email2Address
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmail2Address;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmail2Address = value;
            }
        }

        public string Email3Address
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmail3Address;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmail3Address = value;
            }
        }

        public string strEmailAddress2DisplayAs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmailAddress2DisplayAs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmailAddress2DisplayAs = value;
            }
        }

        public string strEmailAddress3DisplayAs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strEmailAddress3DisplayAs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strEmailAddress3DisplayAs = value;
            }
        }

        /// <summary>
        /// strType and strDate keep text exactly as assigned. No parsing into a type or a date
        /// takes place in this class.
        /// </summary>
        public string strType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strType = value;
            }
        }

        public string strDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strDate = value;
            }
        }


        /// <summary>
        /// The anniversary date is kept as a string too, so its format is whatever the code that
        /// sets it provides.
        /// </summary>
        public string strAnniversaryDate
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strAnniversaryDate;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strAnniversaryDate = value;
            }
        }

        public string IMAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strIMAddress;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strIMAddress = value;
            }
        }

        public string Hobby
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strHobby;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strHobby = value;
            }
        }

        public string TTYTDDTelephoneNumber
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strTTYTDDTelephoneNumber;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strTTYTDDTelephoneNumber = value;
            }
        }

        /// <summary>
        /// ZIPorPostalCode is a separate field from BusinessAddressPostalCode, and the two can hold
        /// different values.
        /// </summary>
        public string ZIPorPostalCode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_strZIPorPostalCode;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal set
            {
                m_strZIPorPostalCode = value;
            }
        }

        #endregion Public Properties

        /// <summary>
        /// This method determines whether a given string is unicode encoded or not
        /// </summary>
        /// <param name="p_strText">String that needs to be checked</param>
        /// <returns>Returns true if the string specified is unicode encoded, else returns false</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsUnicodeEncoding(String p_strText)
        {
            // Starting at false means any exception caught below also leads to a false result.
            bool l_bRetVal = false;
            // ASCIIEncoding replaces every character outside the range 0 to 127 with '?', which is
            // byte 3F. For example, "é" encodes to 3F and "aé" encodes to 61 3F.
            ASCIIEncoding l_objEncoding = new ASCIIEncoding();
            try
            {
                byte[] iso_8859_1_bytes = l_objEncoding.GetBytes(p_strText);

                // Once the dashes are removed, each byte takes exactly two hex digits. For "ab"
                // the bytes 61 62 give "6162", and the pattern built below becomes "(3F){2}".
                string strHex = BitConverter.ToString(iso_8859_1_bytes);
                strHex = strHex.Replace("-", "");
                // A pattern of n repeats of 3F, searched in a hex string exactly 2n characters
                // long, can only match the whole string. A match therefore means every byte was
                // 3F. For example, "aé" gives "613F", which does not match "(3F){2}", so the
                // method returns true. "é" gives "3F", which matches "(3F){1}", so it returns
                // false, and a literal "??" also returns false.
                string strSearchExpress = "(3F){" + iso_8859_1_bytes.Length.ToString() + "}";
                if (!System.Text.RegularExpressions.Regex.IsMatch(strHex, strSearchExpress))
                {
                    // Any input without a match, that is, not all '?' (3F), returns true. An empty
                    // string gives the hex text "", which (3F){0} matches, so it returns false.
                    l_bRetVal = true;
                }
            }
            catch (Exception objException)
            {
                // A null argument makes GetBytes throw ArgumentNullException, which ends up here,
                // is logged, and results in false.
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_bRetVal;
        }

        /// <summary>
        /// This method determines whether a given string is unicode encoded or not 
        /// </summary>      
        /// <param name="p_strText">String that needs to be checked</param>  
        /// <returns>Returns true if the string specified is unicode encoded, else returns false</returns>  

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsUnicodeEncodingAlternate(String p_strText)
        {
            // UTF-16 little-endian puts each character's low byte first and its high byte second,
            // so bytes 1 and 3 are the high bytes of the first two characters. Only those
            // characters are examined.
            bool l_bRetVal = false;
            UnicodeEncoding objEncoding = new UnicodeEncoding();
            try
            {
                byte[] l_bytArray = objEncoding.GetBytes(p_strText);
                if (l_bytArray.Length >= 4)
                {
                    // "AB" encodes to 41 00 42 00, so both high bytes are zero and the result is
                    // true. "A中" encodes to 41 00 2D 4E, so the result is false. Characters after
                    // the second one never affect the result.
                    if (l_bytArray[1] == 0 && l_bytArray[3] == 0)
                    {
                        return true;
                    }
                }
                else if (l_bytArray.Length < 4 && l_bytArray.Length >= 1)
                {
                    // UTF-16 byte counts are always even, so this branch only sees a single
                    // character of two bytes, and index 1 exists. "A" encodes to 41 00 and returns
                    // true. An empty string yields zero bytes, skips both branches, and returns
                    // false.
                    if (l_bytArray[1] == 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception objException)
            {
                // A null argument throws inside GetBytes, is logged here, and the method falls
                // through to return false.
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_bRetVal;
        }

        /// <summary>
        /// This method converts a given Unicode string to ASCII
        /// </summary>       
        /// <param name="strUnicode">Unicode string that needs to be converted</param>    
        /// <returns>Return string in ASCII format</returns>    
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ConvertAssciStringFromUnicode(string strUnicode)
        {
            // This empty string is what the caller gets back if the encoding steps throw, for
            // example on a null argument.
            string l_objRetVal = "";
            UnicodeEncoding objUnicodeEncoder = new UnicodeEncoding();
            ASCIIEncoding objAsciiEncoder = new ASCIIEncoding();
            try
            {
                // Each character becomes two bytes, low byte first. UTF-16 decoding then gives
                // the same text back, so "AB" comes back as "AB".
                byte[] l_unicode = objUnicodeEncoder.GetBytes(strUnicode);
                l_objRetVal = objUnicodeEncoder.GetString(l_unicode);
            }
            catch (Exception objException)
            {

                // The error is logged and not rethrown, so the caller cannot tell a failed
                // conversion from an empty input.
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }
            return l_objRetVal;

        }

        /// <summary>
        /// This method takes the column name and corresponding value
        /// and logs them in an secondary file
        /// </summary>
        /// <param name="f_strFileName">Name of the log file to be created</param>
        /// <param name="colName">Name of the corresponding column</param>
        /// <param name="p_strValue">Corresponding value of column</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addColValues(string f_strFileName, string colName, string p_strValue)
        {


            StreamWriter sw = null;
            // The path is built from a fixed directory, the given name and ".txt". The directory
            // must already exist, otherwise CreateText throws, and because nothing here catches
            // exceptions, the failure reaches the caller.
            if (!File.Exists(@"D:\Column  Information\" + f_strFileName + ".txt"))
            {
                sw = File.CreateText(@"D:\Column  Information\" + f_strFileName + ".txt");
                sw.Close();
            }
            // Each call appends one line of the form "column value". For example, ("Contacts",
            // "City", "Paris") adds the line "City Paris" to Contacts.txt, and repeated calls with
            // the same column add duplicate lines.
            using (sw = File.AppendText(@"D:\Column  Information\" + f_strFileName + ".txt"))
            {

                sw.Write(colName + " ");
                sw.WriteLine(p_strValue);
                sw.Close();
            }

        }


        /// <summary>
        /// This method parses a given byte array and converts the
        /// contents to DistList members
        /// </summary>   
        /// <param name="p_btData">Input byte array holding the member entries</param>        
        /// <param name="p_allRecords">Arraylist containing the user records</param>   
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ParseDistListMembers(ref byte[] p_btData, out ArrayList p_allRecords)
        {
            int length = 0;
            string strEmailAddress = null;
            string strEmailType = null;
            string strEmailAdrr = null;
            int l_intIndex = 0;
            short single;
            DistListEntry objItem;
            BinaryReader bw = null;
            StringBuilder objStringBuilder = null;
            // The list is created before the try block, so the caller always receives a non-null
            // list, which is empty when not even the header can be read.
            p_allRecords = new ArrayList();
            try
            {
                objItem = new DistListEntry();
                objStringBuilder = new StringBuilder();
                
                
                // BinaryReader reads Int16 values little-endian, which matches the low-byte-first
                // UTF-16 units expected in each entry.
                bw = new BinaryReader(new MemoryStream(p_btData));
                // This first byte serves both to derive the entry count and to locate where the
                // first entry starts.
                l_intIndex = bw.ReadByte();
                // A first byte of 6 gives 3 entries and sets reading to start at offset 30. A
                // first byte of 7 also gives 3 entries, because integer division drops the
                // remainder, but reading then starts at offset 31.
                length = l_intIndex / 2;
                // A seek past the end of the array is allowed by the stream, but the first
                // ReadInt16 after it throws, and the inner catch handles that.
                bw.BaseStream.Position = l_intIndex + 24;
                for (int l_intCtr = 0; l_intCtr < length; l_intCtr++)
                {
                    try
                    {
                        // The builder is reused across entries, so it must be emptied before each
                        // name is collected.
                        if (objStringBuilder.Length > 0)
                        {
                            objStringBuilder.Remove(0, objStringBuilder.Length);
                        }
                        // A new DistListEntry is created on every pass, so the objects added to
                        // the list never share state.
                        objItem = new DistListEntry();
                        objItem.Type = null;
                        objItem.Name = null;
                        objItem.EmailID = null;
                        // Each entry holds three zero-terminated strings of 16-bit units, read in
                        // order as name, address type and address. Each unit is cast to char, so
                        // units of 0x8000 or above and surrogate halves are kept as UTF-16 units.
                        single = bw.ReadInt16();
                        // Reading stops at the first zero unit. If the stream ends before a zero
                        // appears, ReadInt16 throws EndOfStreamException, and control goes to the
                        // inner catch.
                        while (single != 0)
                        {
                            objStringBuilder.Append((char)single);
                            single = bw.ReadInt16();
                        }
                        strEmailAddress = objStringBuilder.ToString();
                        objItem.Name = strEmailAddress;
                        // Clearing here keeps the name's characters out of the address type that
                        // is read next.
                        objStringBuilder.Remove(0, objStringBuilder.Length);
                        single = bw.ReadInt16();
                        while (single != 0)
                        {
                            objStringBuilder.Append((char)single);
                            single = bw.ReadInt16();
                        }
                        strEmailType = objStringBuilder.ToString();
                        objItem.Type = strEmailType;
                        // The builder is cleared again so the address string starts empty.
                        objStringBuilder.Remove(0, objStringBuilder.Length);
                        single = bw.ReadInt16();
                        while (single != 0)
                        {
                            objStringBuilder.Append((char)single);
                            single = bw.ReadInt16();
                        }
                        strEmailAdrr = objStringBuilder.ToString();
                        objItem.EmailID = strEmailAdrr;
                        // An entry is added only after all three strings have been read, so a
                        // member that fails partway through is left out of the list.
                        p_allRecords.Add(objItem);
                        // A 24-byte gap is skipped between entries but not after the last one.
                        // With 3 entries, the skip happens after the first and the second only.
                        if (l_intCtr != length - 1)
                        {
                            bw.BaseStream.Position = bw.BaseStream.Position + 24;
                        }
                        
                    }
                    catch (Exception objException)
                    {
                        // The failure is logged and the loop moves on to the next counter. The
                        // stream stays wherever the failed read left it, so once the end is
                        // reached, each remaining pass throws and logs again.
                        ObjectHolder.m_objLogFile.Error("in loop");
                        ObjectHolder.m_objLogFile.Error(objException.Message);
                        ObjectHolder.m_objLogFile.Error(objException.StackTrace);
                    }
                }
                    
                
            }
            catch (Exception objException)
            {
                // This catch covers failures before the loop. A null array makes the MemoryStream
                // constructor throw, and an empty array makes ReadByte throw EndOfStreamException.
                // In both cases the list comes back empty.
                ObjectHolder.m_objLogFile.Error(objException.Message);
                ObjectHolder.m_objLogFile.Error(objException.StackTrace);
            }

        }
    }
}
