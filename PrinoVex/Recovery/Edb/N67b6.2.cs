/*
 * Turns the raw bytes of a message's sender value into an EdbRecipient holding a display name and
 * an email address. GetFromValue reads an ASCII name whose length byte sits at offset 4, then
 * either a length-prefixed address or null-terminated strings, and keeps only strings that look
 * like addresses. GetFromValueWithCodePage first branches on a two-byte prefix to pick the text
 * encoding, and for the prefixes it recognizes it returns once the name is decoded. Both report
 * any exception by returning false, with objFrom holding whatever was set by then.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PrinoVex.Recovery.Edb
{
    internal class N67b6
    {
        #region Retrieve SENDER And RECIEPENT
        internal static bool GetFromValue(byte[] p_btData, out EdbRecipient objFrom)
        {
            bool m_result = false;
            System.IO.Stream strmTempBytes = null;
            System.IO.BinaryReader brReader = null;
            ASCIIEncoding objAscii = null;
            int m_intDisplayName = 0;
            objFrom = null;
            try
            {
                // A null p_btData makes the MemoryStream constructor throw, so the method returns
                // false with objFrom still null.
                strmTempBytes = new System.IO.MemoryStream(p_btData);

                brReader = new System.IO.BinaryReader(strmTempBytes);

                objAscii = new ASCIIEncoding();

                // Bytes 0-3 are skipped; the byte at offset 4 is the name length and the name
                // starts at offset 5, so a length of 6 takes bytes 5 to 10.
                strmTempBytes.Position = 4;
                
                int startpos = 5; // 4 for flag bytes + 1 for count of bytes

                m_intDisplayName = brReader.ReadByte();
                    
                // A zero name length leaves the name empty; the address is still read below.
                objFrom = new EdbRecipient();
                if (m_intDisplayName > 0)
                {
                    objFrom.strName = objAscii.GetString(p_btData, startpos, m_intDisplayName);
                }

                // After the length byte the reader sits at 5; adding the length puts it on the
                // byte after the name, 11 in the example above.
                brReader.BaseStream.Position += (m_intDisplayName);

                int m_intEmailType = brReader.ReadByte();

                int m_intEmailBytes = 0;

                // A byte below 65 ('A') is read as the address length, so 0x14 reads the next 20
                // bytes; anything else is taken as the first character of null-terminated text.
                if (m_intEmailType < 65) //65 represents start of ASCII Upper case characters
                {
                    m_intEmailBytes = m_intEmailType;
                    byte[] arrEmail = brReader.ReadBytes(m_intEmailBytes);
                    string strEmail = objAscii.GetString(arrEmail);
                    // An address without both '@' and '.' is dropped and strEmail stays unset.
                    if (strEmail.Contains("@") && strEmail.Contains("."))
                    {
                        objFrom.strEmail = strEmail;
                    }
                }
                else
                {
                    StringBuilder strBldr = new StringBuilder();
                    // Steps back one byte so the character just read as the type byte starts the
                    // first string.
                    brReader.BaseStream.Position = brReader.BaseStream.Position - 1;
                    string strInterimEmail = "";
                    byte btem = brReader.ReadByte();
                    while (btem != 0 && strmTempBytes.Position < strmTempBytes.Length)
                    {

                        // Each byte becomes the character with that code point, so bytes 0x80 to
                        // 0xFF map to Latin-1 characters rather than going through the ASCII
                        // decoder.
                        strBldr.Append(Char.ConvertFromUtf32(btem));
                        btem = brReader.ReadByte();
                    }
                    strInterimEmail = strBldr.ToString();
                    if (strInterimEmail.Contains("@") && strInterimEmail.Contains("."))
                    {
                        objFrom.strEmail = strInterimEmail;
                    }
                    strBldr.Length = 0;
                    // A second null-terminated string follows, and it replaces the first address
                    // if it contains '@', with no '.' check. If the stream has already ended,
                    // ReadByte throws and the method returns false.
                    btem = brReader.ReadByte();
                    while (btem != 0 && strmTempBytes.Position < strmTempBytes.Length)
                    {

                        strBldr.Append(Char.ConvertFromUtf32(btem));
                        btem = brReader.ReadByte();
                    }
                    strInterimEmail = strBldr.ToString();
                    if (strInterimEmail.Contains("@"))
                    {
                        objFrom.strEmail = strInterimEmail;
                    }
                }
                // Reached only when every read above succeeded.
                m_result = true;
            }
            catch (Exception oEx)
            {
                
            }
            finally
            {
                if (strmTempBytes != null)
                {
                    strmTempBytes.Close();
                    strmTempBytes = null;
                }

                if (brReader != null)
                {
                    brReader.Close();
                    brReader = null;
                }
            }
            return m_result;
        }

        /// <summary>
        /// Variant of GetFromValue that chooses an encoding from the first two bytes and the
        /// internet code page. A code page of 0 or less falls back to ASCII. The prefix 13488
        /// selects UTF-16 and any negative prefix selects UTF-8; these, like the prefixes 13489
        /// and 1252, return as soon as the name is read.
        /// </summary>
        internal static bool GetFromValueWithCodePage (byte[] p_btData, out EdbRecipient objFrom, int p_intInternetCodePageId)
        {
            bool m_result = false;
            int m_intDisplayName = 0;
            int number = 0;
            objFrom = null;
            System.IO.Stream strmTempBytes = null;
            System.IO.BinaryReader brReader = null;
            System.Text.Encoding objType = null;
            try
            {
                // The whole input is logged as hex at debug level before any parsing.
                string m_from = BitConverter.ToString(p_btData).Replace("-", "");
                EdbEngine.ObjectHolder.m_objLogFile.Debug("from bytes : " + m_from);
                strmTempBytes = new System.IO.MemoryStream(p_btData);

                brReader = new System.IO.BinaryReader(strmTempBytes);

                if (p_intInternetCodePageId > 0)
                {
                    // An unknown code page makes GetEncoding throw before objFrom is created, so
                    // the method returns false with objFrom null.
                    objType = System.Text.Encoding.GetEncoding(p_intInternetCodePageId);
                    EdbEngine.ObjectHolder.m_objLogFile.Debug("Internet code page id : "+ p_intInternetCodePageId);
                }
                else
                {
                    objType = new ASCIIEncoding();
                    EdbEngine.ObjectHolder.m_objLogFile.Debug("Using ASCII by default");
                }
                string emname = "";
                objFrom = new EdbRecipient();

                // ReadInt16 reads bytes 0-1 little-endian as a signed value, so 13489 comes from
                // B1 34, and any second byte of 0x80 or above gives a negative prefix.
                int prefix = brReader.ReadInt16();
                if(prefix == 13489 || prefix == 1252 )
                {
                    int startpos2 = 3;
                    number = brReader.ReadByte();
                    // The byte at offset 2 counts the name plus one, and the name is that count
                    // minus one bytes from offset 3. A count of 0 asks GetString for -1 bytes,
                    // which throws, so the method returns false.
                    emname = objType.GetString(p_btData, startpos2, number - 1);
                    objFrom.strName = emname;
                    return true;
                }
                else if(prefix == 13488)
                {
                    objType = new UnicodeEncoding();
                    int startpos2 = 3;
                    strmTempBytes.Position = 2;
                    
                    number = brReader.ReadByte();
                    // Here the count is a UTF-16 byte length, so 10 gives five characters;
                    // embedded nulls are removed.
                    emname = objType.GetString(p_btData, startpos2, number);
                    emname  = emname.Replace("\0", "");
                    objFrom.strName = emname;
                    return true;
                }
                else if (prefix < 0)
                {
                    objType = new UTF8Encoding();
                    // Bytes 2-3 are skipped; the count sits at offset 4 and the text starts at 5.
                    strmTempBytes.Position = 4;
                    number = brReader.ReadByte();
                    if (number==0) {
                        // A count of 0 decodes everything from offset 5 to the end of the array.
                        emname = objType.GetString(p_btData, (int)strmTempBytes.Position, (int)(p_btData.Length-(int)strmTempBytes.Position));
                        emname  = emname.Replace("\0", "");
                        objFrom.strName = emname;
                    }
                    else
                    {
                            emname = objType.GetString(p_btData, (int)strmTempBytes.Position, number);
                            // With a count, the decoded text is cut at its first null character.
                            int nullIndex = emname.IndexOf('\0');
                            if (nullIndex >= 0)
                                emname = emname.Substring(0, nullIndex);
                            emname = emname.Replace("\0", "");
                            objFrom.strName = emname;
                    }
                    return true;
                }
                   
                    // Any other prefix falls back to the layout GetFromValue uses: length at
                    // offset 4, name from offset 5.
                    strmTempBytes.Position = 4;

                int startpos = 5;

                // emname is still empty here: every prefix that decodes a name above has returned.
                if (emname == "")
                     m_intDisplayName = brReader.ReadByte();

                if (m_intDisplayName > 0)
                {
                    // Decodes one byte fewer than the length, but the reader still advances by the
                    // full length below. A name containing '@' is left out of strName but kept in
                    // emname for the fallback at the end.
                    emname = objType.GetString(p_btData, startpos, m_intDisplayName-1);
                    if(emname.Contains("@"))
                    {
                        objFrom.strName = "";
                    }
                    else
                        objFrom.strName = emname;
                }
                else if(m_intDisplayName == 0)
                {
                    // A zero name length returns false with objFrom empty.
                    return m_result;
                }
                

                brReader.BaseStream.Position += (m_intDisplayName);

                int m_intEmailType = brReader.ReadByte();

                int m_intEmailBytes = 0;

                // As in GetFromValue, a byte below 65 is an address length, and anything else is
                // the start of text.
                if (m_intEmailType < 65) //65 represents start of ASCII Upper case characters
                {
                    m_intEmailBytes = m_intEmailType;
                    byte[] arrEmail = brReader.ReadBytes(m_intEmailBytes);
                    string strEmail = objType.GetString(arrEmail);
                    if (strEmail.Contains("@") && strEmail.Contains("."))
                    {
                        objFrom.strEmail = strEmail;
                    }
					else
                    {
                        // When the length-prefixed address fails the check, the following bytes
                        // are scanned as text. The scan stops at a null, at the end of the stream,
                        // or once '/' or '=' has been collected. The check runs after appending,
                        // so "ab/c" yields "ab/".
                        StringBuilder strBldr = new StringBuilder();
                        byte btem = 0;

                        // The scan runs only when at least two bytes remain.
                        if (brReader.BaseStream.Position + 1 < brReader.BaseStream.Length) {
                            btem = brReader.ReadByte ();
                            while (btem != 0) {

                                strBldr.Append (Char.ConvertFromUtf32 (btem));
                                if (brReader.BaseStream.Position == brReader.BaseStream.Length) {
                                    break;
                                }
                                btem = brReader.ReadByte ();
                                if (strBldr.ToString ().Contains ("/") || strBldr.ToString ().Contains ("=")) {
                                    break;
                                }
                            }
                        }
                        strEmail = strBldr.ToString ();
                        if(strEmail.Contains("@") && strEmail.Contains("."))
                        {
                            objFrom.strEmail = strEmail;
                        }
                        strBldr.Length = 0;
                    }
                }
                else
                {
                    StringBuilder strBldr = new StringBuilder();
                    // Steps back two bytes, not one as in GetFromValue, so the first string starts
                    // one byte before the type byte.
                    brReader.BaseStream.Position = brReader.BaseStream.Position - 2;
                    string strInterimEmail = "";
                    byte btem = brReader.ReadByte();
                    // Three null-terminated strings are read in turn. The first two replace
                    // strEmail when they hold '@' and '.'. The third becomes the address only if
                    // none was found, and otherwise becomes the name if none is set.
                    while (btem != 0 && strmTempBytes.Position < strmTempBytes.Length)
                    {

                        strBldr.Append(Char.ConvertFromUtf32(btem));
                        btem = brReader.ReadByte();
                    }
                    strInterimEmail = strBldr.ToString();
                    if (strInterimEmail.Contains("@")&& strInterimEmail.Contains("."))
                    {
                        objFrom.strEmail = strInterimEmail;
                    }
                    strBldr.Length = 0;
                    btem = brReader.ReadByte();
                    while (btem != 0 && strmTempBytes.Position < strmTempBytes.Length)
                    {

                        strBldr.Append(Char.ConvertFromUtf32(btem));
                        btem = brReader.ReadByte();
                    }
                    strInterimEmail = strBldr.ToString();
                    if (strInterimEmail.Contains("@") && strInterimEmail.Contains("."))
                    {
                        objFrom.strEmail = strInterimEmail;
                    }
                    strBldr.Length = 0;
                    btem = brReader.ReadByte();
                    while (btem != 0 && strmTempBytes.Position < strmTempBytes.Length)
                    {

                        strBldr.Append(Char.ConvertFromUtf32(btem));
                        btem = brReader.ReadByte();
                    }
                    strInterimEmail = strBldr.ToString();
                    if (strInterimEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strEmail))
                    {
                        objFrom.strEmail = strInterimEmail;
                    }
                    else if (!strInterimEmail.Contains("@") && string.IsNullOrEmpty(objFrom.strName))
                    {
                        objFrom.strName = strInterimEmail;
                    }
                }
                // With neither field set, the name decoded earlier is used, even if it held '@'.
                if(string.IsNullOrEmpty(objFrom.strEmail) && string.IsNullOrEmpty(objFrom.strName))
                {
                    objFrom.strName = emname;
                }
                m_result = true;
            }
            catch (Exception oEx)
            {
                // Errors are logged; objFrom is null if the failure came before it was created,
                // and otherwise partly filled.
                EdbEngine.ObjectHolder.m_objLogFile.Error(oEx.Message);
                EdbEngine.ObjectHolder.m_objLogFile.Error(oEx.StackTrace);
            }
            finally
            {
                
            }
            return m_result;
        }


        /// <summary>
        /// Guesses a UTF-16 layout. An odd length is never Unicode. An even one is when the
        /// odd-index bytes among the first 15 are all 0x00 or 0x01, or failing that when any
        /// odd-index byte before the last is 0x00. An empty array returns true, and "A\0B\0"
        /// returns true because bytes 1 and 3 are zero.
        /// </summary>
        private static bool IsUnicode(byte[] p_objData)
        {
            bool retVal = true;
            if (p_objData.Length % 2 == 0)
            {
                int len = 0;
                // Only odd indices 1 to 13 are checked in the first pass.
                if (p_objData.Length > 15)
                    len = 15;
                else
                    len = p_objData.Length;
                for (int i = 1; i < len; i = i +2)
                {
                    if (p_objData[i] != 0x00 && p_objData[i]!= 0x01)
                    {
                        retVal = false;
                        break;
                    }
                }
                if (!retVal)
                {
                    for (int i = 1; i < p_objData.Length - 1; i = i + 2)
                    {
                        if(p_objData[i] == 0x00)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            else
                retVal = false;
            return retVal;
        }

        #endregion

        #region Initialize & Dispose
        /// <summary>
        /// Holds no state; the constructor only calls the shared initialization hook.
        /// </summary>
        public N67b6()
        {
            ModuleSetup.Initializer.Run();
        }
        #endregion
    }

}
