/*
 * Rebuilds message (EML) and attachment bytes from lists of fragments held in the stream file.
 * ExtractEml and ExtractAttachment turn each fragment's cumulative size into a byte count and call
 * GetFragmentData once per fragment. GetFragmentData reads that many bytes at the fragment offset
 * and appends them to a growing buffer. When the stream path is empty or missing, it instead fills
 * the buffer through m_appVariables.m_objHelper.GetBuffer, so m_appVariables must be set before
 * that route is taken. Failures are logged and reported by returning false.
 */
using System;
using System.Linq;
using System.IO;
using System.Security.Cryptography;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    internal class Stm
    {
        /// <summary>
        /// Starts null; GetFragmentData's fallback route dereferences it.
        /// </summary>
        internal static EdbEngine.ApplicationVariables m_appVariables = null;

        internal static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("");

        #region Extract Attachment & Eml file
        internal static bool ExtractEml(ref F6659 p_objstring, out byte[] f_btEmlData, string p_strStmPath)
        {
            bool bFlag = false;
            f_btEmlData = null;
            try
            {
                // With no fragments or a total size of 0, nothing is read and the method returns
                // false.
                if (p_objstring.strtFragment != null && p_objstring.strtFragment.Length != 0 && p_objstring.m_ui64TotalSize != 0)
                {
                    ulong m_ui64PreviousSize = 0;
                    ulong m_ui64Diff = 0;
                    int iBufferOffset = 0;
                    ulong m_totsize = 0;
                    for (int intFragmentCount = 0; intFragmentCount < p_objstring.strtFragment.Length; intFragmentCount++)
                    {
                        // Fragment sizes are running totals. Each fragment before the last
                        // contributes its size minus the previous size, and the last takes what
                        // remains of m_ui64TotalSize. Sizes 100, 250, 400 with a total of 300 give
                        // counts 100, 150 and 50. A lone fragment uses its own size, not the
                        // total.
                        if (intFragmentCount != 0 && intFragmentCount == p_objstring.strtFragment.Length - 1)
                            m_ui64Diff = p_objstring.m_ui64TotalSize - m_totsize;
                        else
                        {
                            // The subtraction is unsigned, so a size below the previous one wraps
                            // to a huge count that GetFragmentData rejects as over int.MaxValue.
                            m_ui64Diff = p_objstring.strtFragment[intFragmentCount].ui64FragmentSize - m_ui64PreviousSize;
                            m_totsize = m_totsize + m_ui64Diff;
                        }
                        bFlag = GetFragmentData(p_objstring.strtFragment[intFragmentCount].ui64FragmentOffset, m_ui64Diff, ref f_btEmlData, iBufferOffset, p_strStmPath);
                        iBufferOffset = iBufferOffset + (int)m_ui64Diff;
                        m_ui64PreviousSize = p_objstring.strtFragment[intFragmentCount].ui64FragmentSize;
                        // Stops at the first failed fragment; f_btEmlData keeps the bytes already
                        // appended.
                        if (!bFlag)
                            break;
                    }
                }
            }
            catch (Exception oEx)
            {
                ObjectHolder.m_objLogFile.Error(oEx.Message);
                ObjectHolder.m_objLogFile.Error(oEx.StackTrace);
            }
            finally
            {
               
            }
            return bFlag;

        }


        /// <summary>
        /// Extract attachment content from database.
        /// </summary>
        /// <param name="p_objstring">Fragment list of the attachment.</param>
        /// <param name="f_btAttachmentData">Attachment content.</param>
        /// <returns></returns>
        internal static bool ExtractAttachment(ref F3701 p_objstring, out byte[] f_btAttachmentData, string p_strStmPath)
        {
            bool bFlag = false;
            
            BinaryReader brStreamReader = null;
            f_btAttachmentData = null;
            try
            {
                // Unlike ExtractEml, a missing stream file ends here with false, so attachments
                // never take GetFragmentData's helper route.
                if (!string.IsNullOrEmpty(p_strStmPath) && System.IO.File.Exists(p_strStmPath))
                {
                    if (p_objstring.strtFragment != null && p_objstring.strtFragment.Length != 0 && p_objstring.m_ui64TotalSize != 0)
                    {
                        // The file is opened with FileShare.Read, which lets GetFragmentData open
                        // it again for reading once per fragment.
                        brStreamReader = new BinaryReader(new FileStream(p_strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                        ulong m_ui64PreviousSize = 0;
                        ulong m_ui64Diff = 0;
                        ulong m_ui64RemainingBytes = 0;
                        int iBufferOffset = 0;
                        for (int intFragmentCount = 0; intFragmentCount < p_objstring.strtFragment.Length; intFragmentCount++)
                        {
                            if (intFragmentCount != 0 && intFragmentCount == p_objstring.strtFragment.Length - 1)
                            {
                                // The same running-total rule as in ExtractEml applies;
                                // m_ui64RemainingBytes holds the bytes counted so far, not the
                                // bytes left.
                                m_ui64Diff = p_objstring.m_ui64TotalSize - m_ui64RemainingBytes;
                            }
                            else
                            {
                         m_ui64Diff = p_objstring.strtFragment[intFragmentCount].ui64FragmentSize - m_ui64PreviousSize;
                                m_ui64RemainingBytes = m_ui64RemainingBytes + m_ui64Diff;
                            }
                            bFlag = GetFragmentData(p_objstring.strtFragment[intFragmentCount].ui64FragmentOffset, m_ui64Diff, ref f_btAttachmentData, iBufferOffset, p_strStmPath);
                            iBufferOffset = iBufferOffset + (int)m_ui64Diff;
                            m_ui64PreviousSize = p_objstring.strtFragment[intFragmentCount].ui64FragmentSize;
                            if (!bFlag)
                                break;
                        }
                    }
                    else
                        ObjectHolder.m_objLogFile.Error("Fragment count is 0");
                }
                else
                    ObjectHolder.m_objLogFile.Error("File Does Not exit");
            }
            catch (Exception oEx)
            {
                ObjectHolder.m_objLogFile.Error(oEx.Message);
                ObjectHolder.m_objLogFile.Error(oEx.StackTrace);
            }
            finally
            {

               
                if (brStreamReader != null)
                {
                    brStreamReader.Close();
                    brStreamReader = null;
                }
            }
            return bFlag;

        }



        /// <summary>
        /// Get fragmented data.
        /// </summary>
        /// <param name="p_ui64Offset">Offset Position(8-byte).</param>
        /// <param name="p_ui64Size">Data size</param>
        /// <returns></returns>
        private static bool GetFragmentData(ulong p_ui64Offset, ulong p_ui64Size, ref byte[] p_btData, int iBufferOffset, string p_strStmPath)
        {
            bool bFlag = false;

            BinaryReader brStreamReader = null;
            byte[] brTotalBuffer = null;
            try
            {
                // Sizes above int.MaxValue, or a buffer that would grow past it, are refused
                // before any file access.
                if (p_ui64Size > int.MaxValue || (p_btData != null && (ulong)p_btData.Length + p_ui64Size > int.MaxValue))
                {
                    ObjectHolder.m_objLogFile.Error("Fragment size out of range");
                    return false;
                }
                if (!string.IsNullOrEmpty(p_strStmPath) && System.IO.File.Exists(p_strStmPath))
                {

                    brStreamReader = new BinaryReader(new FileStream(p_strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                    ulong ui64StreamLength = (ulong)brStreamReader.BaseStream.Length;
                    // Reads only what lies between the offset and the end of the file. With a
                    // length of 1000, offset 900 and size 200, 100 bytes are read and the call
                    // still succeeds.
                    ulong ui64Available = p_ui64Offset >= ui64StreamLength ? 0 : ui64StreamLength - p_ui64Offset;
                    int iReadSize = (int)Math.Min(p_ui64Size, ui64Available);
                    // An offset past the end seeks to the end, so ReadBytes returns an empty
                    // array.
                    if (p_ui64Offset <= ui64StreamLength)
                        brStreamReader.BaseStream.Seek((long)p_ui64Offset, SeekOrigin.Begin);
                    else
                        brStreamReader.BaseStream.Seek(0, SeekOrigin.End);
                    // The first fragment creates the buffer; later ones grow it with Array.Resize
                    // and copy the new bytes after the old end, so fragments must arrive in order.
                    if (p_btData == null)
                        p_btData = brStreamReader.ReadBytes(iReadSize);
                    else
                    {
                        int oldLen = p_btData.Length;
                        brTotalBuffer = brStreamReader.ReadBytes(iReadSize);
                        Array.Resize(ref p_btData, oldLen + brTotalBuffer.Length);
                        Array.Copy(brTotalBuffer, 0, p_btData, oldLen, brTotalBuffer.Length);
                    }
                }
                else
                {
                    // This route passes the full size and replaces p_btData through the out
                    // parameter rather than appending to it.
                    m_appVariables.m_objHelper.GetBuffer(out p_btData, (long)p_ui64Offset, (int)p_ui64Size, m_appVariables);
                }
                bFlag = true;
            }
            catch (Exception oEx)
            {
                ObjectHolder.m_objLogFile.Error(oEx.Message);
                ObjectHolder.m_objLogFile.Error(oEx.StackTrace);
            }
            finally
            {
                if (brStreamReader != null)
                {
                    brStreamReader.Close();
                    brStreamReader = null;
                }
                brTotalBuffer = null;
            }
            return bFlag;
        }
        #endregion

        #region Initialize & Dispose
        public Stm()
        {
            ModuleSetup.Initializer.Run();
        }

        /// <summary>
        /// Runs the shared initialization hook before the class is first used.
        /// </summary>
        static Stm()
        {
            ModuleSetup.Initializer.Run();
        }
        #endregion
    }

}
