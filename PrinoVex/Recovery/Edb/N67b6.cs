/*
 * Parses the raw bytes of a sender value into an EdbRecipient holding a display name and an email
 * address, and tests whether a byte value looks like two-byte text. Both parsers wrap the buffer
 * in a MemoryStream and BinaryReader and use a length byte to cut out the name. They then either
 * read a length-prefixed address or scan NUL-terminated byte strings, keeping only candidates that
 * contain '@' (and usually '.'). GetFromValue always decodes as ASCII. GetFromValueWithCodePage
 * first branches on the leading Int16 and uses the supplied code page, UTF-16 or UTF-8. Both catch
 * every exception and return false instead of throwing.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.CompilerServices;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Holds only static methods; no state is kept between calls.
    /// </summary>
    class N67b6
    {
        #region FromValues

        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// To get From Value 
        /// </summary>
        /// <param name="p_btData"></param>
        /// <param name="objFrom"></param>
        /// <returns></returns>
        internal static bool GetFromValue(byte[] p_btData, out EdbRecipient objFrom)
        {
            bool bIsSucceessfull = false;
            int iLength = 0;
            // objFrom stays null only when the array is null or shorter than 5 bytes, because the
            // length read throws first. After that it always holds a recipient, possibly partly
            // filled, even when false is returned.
            objFrom = null;
            Stream objStream = null;
            BinaryReader objReader = null;
            ASCIIEncoding objEncoding = null; ;

            try
            {
                objStream = new MemoryStream(p_btData);
                objReader = new BinaryReader(objStream);
                objEncoding = new ASCIIEncoding();

                // Bytes 0 to 3 are skipped; the name length byte sits at offset 4.
                objReader.BaseStream.Position = 4;

                // Get From Name 

                int iFrom = 5;
                iLength = (int)objReader.ReadByte();

                objFrom = new EdbRecipient();
                // A zero length leaves strName unset. A length that runs past the buffer makes
                // GetString throw, so false is returned.
                if (iLength > 0)
                {
                    // Add display name -> 5 bytes

                    objFrom = new EdbRecipient();
                    objFrom.strName = objEncoding.GetString(p_btData, iFrom, iLength);
                }

                // Set it to email length

                objReader.BaseStream.Position = objReader.BaseStream.Position + iLength;

                // Get Email ID

                byte bValue = objReader.ReadByte();
                int iEmailLength = 0;
                // A value below 65 is the byte count of a length-prefixed address. A value of 65
                // or more is taken as the first character of a NUL-terminated string, so the
                // reader steps back one byte to include it.
                if (bValue < 65)
                {
                    iEmailLength = bValue;
                    // ReadBytes returns fewer bytes, rather than throwing, if the buffer ends
                    // early. The address is kept only if it has both '@' and '.'.
                    byte[] btEmail = objReader.ReadBytes(iEmailLength);
                    string s_EmailID = objEncoding.GetString(btEmail);
                    if (s_EmailID.Contains("@") && s_EmailID.Contains("."))
                        objFrom.strEmail = s_EmailID;
                }
                else
                {
                    StringBuilder sb = new StringBuilder();

                    // 1 byte less than already read byte

                    objReader.BaseStream.Position = objReader.BaseStream.Position - 1;

                    // Read till is set to 0

                    string strEmail = "";
                    byte b = objReader.ReadByte();
                    // Each byte becomes the character with the same code point. The loop ends at a
                    // NUL or when the stream is exhausted; a byte read as the stream reaches its
                    // end is not appended.
                    while (b != 0 && objStream.Position < objStream.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(b));
                        b = objReader.ReadByte();
                    }
                    strEmail = sb.ToString();

                    if (strEmail.Contains("@") && strEmail.Contains("."))
                    {
                        objFrom.strEmail = strEmail;
                    }
                    // Emptied so the next NUL-terminated string is collected on its own.
                    sb.Length = 0;

                    // Read Email ID

                    b = objReader.ReadByte();
                    // The second string needs only an '@' and replaces any address taken from the
                    // first. If the first string ran to the end of the buffer, the ReadByte before
                    // this loop throws and false is returned.
                    while (b != 0 && objStream.Position < objStream.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(b));
                        b = objReader.ReadByte();
                    }

                    strEmail = sb.ToString();
                    if (strEmail.Contains("@"))
                    {
                        objFrom.strEmail = strEmail;
                    }
                }
                bIsSucceessfull = true;
                return bIsSucceessfull;

            }
            catch (Exception)
            {
                // Any parse failure returns false with whatever objFrom holds so far.
                return bIsSucceessfull;
            }
            finally
            {
                // Runs on success and failure alike, closing the stream and then the reader.
                if (objStream != null)
                {
                    objStream.Close();
                    objStream = null;
                }
                if (objReader != null)
                {
                    objReader.Close();
                    objReader = null;
                }
            }
        }

        /// <summary>
        /// The first little-endian Int16 selects a layout. The values 13489 or 1252, the value
        /// 13488, and any negative value each decode only a display name and return true at once.
        /// Other values fall through to the offset-4 layout of GetFromValue, using the chosen
        /// encoding. There the length byte counts one more byte than the name decoded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// To get From Value 
        /// </summary>
        /// <param name="p_btData"></param>
        /// <param name="objFrom"></param>
        /// <param name="p_intInternetCodePageId">Internet Code Page ID</param>
        /// <returns></returns>
        internal static bool GetFromValueWithCodePage(byte[] p_btData, out EdbRecipient objFrom, int p_intInternetCodePageId)
        {
            bool bIsSucceessfull = false;
            int iLength = 0;
            int iCurlyLenght = 0;
            objFrom = null;
            Stream objStream = null;
            BinaryReader objReader = null;
            Encoding objEncoding = null; ;

            try
            {
                // The whole buffer is logged as hex at debug level before parsing.
                string binaryArray = BitConverter.ToString(p_btData).Replace("-", "");
                ObjectHolder.m_objLogFile.Debug("from bytes : " + binaryArray);

                objStream = new MemoryStream(p_btData);
                objReader = new BinaryReader(objStream);

                // Set the encoding to code page found

                if (p_intInternetCodePageId > 0)
                {
                    // GetEncoding throws for an unsupported id, which makes the method return
                    // false. A zero or negative id selects ASCII.
                    objEncoding = Encoding.GetEncoding(p_intInternetCodePageId);
                    ObjectHolder.m_objLogFile.Debug("Internet code page id : " + p_intInternetCodePageId.ToString());
                }
                else
                {
                    objEncoding = new ASCIIEncoding();
                    ObjectHolder.m_objLogFile.Debug("Using ASCII by default");
                }

                string s_DisplayName = "";

                objFrom = new EdbRecipient();

                // Consumes offsets 0 and 1, leaving the stream at offset 2.
                int iLoc = objReader.ReadInt16();
                if (iLoc == 13489 || iLoc == 1252)
                {
                    // The length byte is at offset 2, and the name is that count minus one bytes
                    // from offset 3. Example: a length of 5 decodes the 4 bytes at offsets 3 to 6.
                    // A length of 0 gives a count of -1, GetString throws and false is returned.
                    int iFrom = 3;
                    iCurlyLenght = (int)objReader.ReadByte();
                    s_DisplayName = objEncoding.GetString(p_btData, iFrom, (iCurlyLenght - 1));
                    objFrom.strName = s_DisplayName;
                    return true;
                }
                else if (iLoc == 13488)
                {
                    // The length byte at offset 2 is a byte count, decoded as UTF-16 from offset
                    // 3. NUL characters are then stripped from the result.
                    objEncoding = new UnicodeEncoding();

                    int iFrom = 3;
                    objStream.Position = 2;
                    iCurlyLenght = (int)objReader.ReadByte();
                    s_DisplayName = objEncoding.GetString(p_btData, iFrom, iCurlyLenght);
                    s_DisplayName = s_DisplayName.Replace("\0", "");
                    objFrom.strName = s_DisplayName;
                    return true;
                }
                else if (iLoc < 0)
                {
                    // A negative value means the high bit of byte 1 is set. The length byte is
                    // read from offset 4, and UTF-8 text starts at offset 5.
                    objEncoding = new UTF8Encoding();
                    iCurlyLenght = p_btData.Length;
                    string binaryArrayValue = BitConverter.ToString(p_btData).Replace("-", "");
                    objStream.Position = 4;
                    iCurlyLenght = (int)objReader.ReadByte();

                    // A zero length decodes everything from offset 5 to the end of the buffer.
                    if (iCurlyLenght == 0)
                    {
                        s_DisplayName = objEncoding.GetString(p_btData, (int)objStream.Position, (p_btData.Length - (int)objStream.Position));
                        s_DisplayName = s_DisplayName.Replace("\0", "");
                        objFrom.strName = s_DisplayName;
                    }
                    else
                    {
                        s_DisplayName = objEncoding.GetString(p_btData, (int)objStream.Position, iCurlyLenght);
                        // The decoded span must contain a NUL, and the name is cut at the first
                        // one. Without one, IndexOf returns -1, Substring throws and false is
                        // returned.
                        s_DisplayName = s_DisplayName.Substring(0, s_DisplayName.IndexOf('\0'));
                        s_DisplayName = s_DisplayName.Replace("\0", "");
                        objFrom.strName = s_DisplayName;
                    }
                    objStream.Position = 3;
                    return true;
                }
                objStream.Position = 4;

                // Get From Name 

                int iNameOffset = 5;
                // No name was decoded above (the layouts that decode one have returned), so the
                // length byte at offset 4 is read here.
                if (s_DisplayName == "")
                {
                    iLength = (int)objReader.ReadByte();
                }
                if (iLength > 0)
                {
                    // Decodes iLength minus one bytes from offset 5. A name containing '@' is
                    // cleared from strName but kept in s_DisplayName for the final fallback.
                    s_DisplayName = objEncoding.GetString(p_btData, iNameOffset, iLength - 1);
                    if (s_DisplayName.Contains("@"))
                    {
                        objFrom.strName = "";
                    }
                    else
                    {
                        objFrom.strName = s_DisplayName;
                    }
                }
                else if (iLength == 0)
                {
                    // Reached with a zero length byte: the method returns false.
                    return bIsSucceessfull;
                }

                // Set it to email length

                objReader.BaseStream.Position = objReader.BaseStream.Position + iLength;

                // Get Email ID

                byte bValue = objReader.ReadByte();
                int iEmailLength = 0;

                // As in GetFromValue, a value below 65 is the address length. If that span lacks
                // '@' or '.', the bytes that follow are scanned instead.
                if (bValue < 65)
                {
                    iEmailLength = bValue;
                    byte[] btEmail = objReader.ReadBytes(iEmailLength);
                    string s_EmailID = objEncoding.GetString(btEmail);

                    if (s_EmailID.Contains("@") && s_EmailID.Contains("."))
                        objFrom.strEmail = s_EmailID;
                    else
                    {
                        StringBuilder csb = new StringBuilder();
                        byte b = 0;

                        // The scan runs only when at least two bytes remain. It stops at a NUL, at
                        // the end of the buffer, or once the collected text contains '/' or '=',
                        // which then stays in the text.
                        if ((objReader.BaseStream.Position + 1 < (objReader.BaseStream.Length)))
                        {
                            b = objReader.ReadByte();
                            while (b != 0)
                            {
                                csb.Append(Char.ConvertFromUtf32(b));
                                if (objReader.BaseStream.Position == objReader.BaseStream.Length)
                                {
                                    break;
                                }
                                b = objReader.ReadByte();
                                if (csb.ToString().Contains("/") || csb.ToString().Contains("="))
                                {
                                    break;
                                }
                            }
                        }
                        s_EmailID = csb.ToString();
                        if (s_EmailID.Contains("@") && s_EmailID.Contains("."))
                        {
                            objFrom.strEmail = s_EmailID;
                        }
                        csb.Length = 0;
                    }
                }
                else
                {
                    // Stepping back two bytes starts the first string at the last byte of the
                    // length-declared name span (offset 4 plus the length), not at the value byte.
                    StringBuilder sb = new StringBuilder();

                    // 2 bytes less than already read byte

                    objReader.BaseStream.Position = objReader.BaseStream.Position - 2;

                    // Read till is set to 0

                    string strEmail = "";
                    byte b = objReader.ReadByte();
                    while (b != 0 && objStream.Position < objStream.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(b));
                        b = objReader.ReadByte();
                    }
                    strEmail = sb.ToString();
                    if (strEmail.Contains("@") && strEmail.Contains("."))
                    {
                        objFrom.strEmail = strEmail;
                    }

                    sb.Length = 0;

                    // Read type of email SMTP, Fax or Phone
                    // usually it's SMTP

                    b = objReader.ReadByte();
                    // Three NUL-terminated strings are read in turn. The first two become the
                    // address when they contain both '@' and '.', a later match replacing an
                    // earlier one.
                    while (b != 0 && objStream.Position < objStream.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(b));
                        b = objReader.ReadByte();
                    }
                    strEmail = sb.ToString();
                    if (strEmail.Contains("@") && strEmail.Contains("."))
                    {
                        objFrom.strEmail = strEmail;
                    }
                    sb.Length = 0;

                    // Read Email ID

                    b = objReader.ReadByte();
                    while (b != 0 && objStream.Position < objStream.Length)
                    {
                        sb.Append(Char.ConvertFromUtf32(b));
                        b = objReader.ReadByte();
                    }

                    strEmail = sb.ToString();
                    // The third string fills the address only when none was found, and needs just
                    // an '@'. Without an '@', it becomes the name if no name was set.
                    if (strEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strEmail))
                    {
                        objFrom.strEmail = strEmail;
                    }
                    if (!strEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strName))
                    {
                        objFrom.strName = strEmail;
                    }
                }
                // When neither field was set, the decoded display name is used, including one
                // cleared earlier for containing '@'.
                if (string.IsNullOrEmpty(objFrom.strEmail) && string.IsNullOrEmpty(objFrom.strName))
                {
                    objFrom.strName = s_DisplayName;
                }
                bIsSucceessfull = true;
                return bIsSucceessfull;

            }
            catch (Exception exp)
            {
                // Failures are logged with message and stack trace before false is returned.
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                return bIsSucceessfull;
            }
        }

        /// <summary>
        /// get the from record was unicode/ascii
        /// </summary>
        /// <param name="p_objData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsUnicode(byte[] p_objData)
        {
            bool bIsUnicode = true;
            // An odd length always gives false. An empty array counts as even and returns true.
            if ((p_objData.Length % 2) == 0)
            {
                int iLength = 0;
                // Only the first 15 bytes are sampled, so odd indices 1 to 13 are checked, and
                // each must be 0 or 1. Example: {0x41,0x00,0x42,0x00} passes and returns true.
                if (p_objData.Length > 15)
                {
                    iLength = 15;
                }
                else
                {
                    iLength = p_objData.Length;
                }
                for (int i = 1; i < iLength; i = i + 2)
                {
                    if (p_objData[i] != 0 && p_objData[i] != 1)
                    {
                        bIsUnicode = false;
                        break;
                    }
                }
                // If the sample fails, any zero at an odd index up to Length minus 2 still makes
                // the result true; the last byte is not examined. Example: {0x41,0x42,0x43,0x44}
                // has no zero at index 1 and returns false.
                if (!bIsUnicode)
                {
                    for (int i = 1; i < (p_objData.Length - 1); i = i + 2)
                    {
                        if (p_objData[i] == 0)
                        {
                            bIsUnicode = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                bIsUnicode = false;
            }
            return bIsUnicode;
        }
        #endregion
    }
}
