/*
 * Rebuilds stored data, an EML body or an attachment, from fragments of an stm file into one byte
 * array. ExtractEml and ExtractAttachment turn the fragment table of an F6659 or F3701 value into
 * per-fragment byte counts. They then call GetFragmentData once per fragment, in order, and each
 * piece is appended to the same array. GetFragmentData reads from the file at the given path when
 * it exists, and otherwise from the helper held in m_appVariables. Processing stops at the first
 * fragment that fails.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using log4net;
using EdbEngine;
using PrinoVex.Recovery;
using PrinoVex.Recovery.Edb;

namespace PrinoVex.Recovery.Edb
{
    class Stm
    {
        #region static membervariable
        /// <summary>
        /// Shared by all calls; holds the helper used when no stm file is found.
        /// </summary>
        internal static ApplicationVariables m_appVariables;
        internal static ILog m_objLogFile = LogManager.GetLogger("");
        #endregion

        /// <summary>
        /// ui64FragmentSize values are treated as running totals: each fragment's length is its
        /// value minus the previous one. The last of several fragments takes the total size minus
        /// the lengths before it. Example: values 100, 250 and 400 with a total of 380 give lengths
        /// 100, 150 and 130. A single fragment uses its own value, not the total.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExtractEml(ref F6659 p_objstring, out byte[] f_btEmlData, string p_strStmPath)
        {
            bool bIsSuccessfull = false;
            f_btEmlData = null;
            try
            {
                // Without fragments, or with a zero total, nothing is read and false is returned
                // with a null buffer.
                if (p_objstring.strtFragment != null && p_objstring.strtFragment.Length != 0 && p_objstring.m_ui64TotalSize > 0)
                {
                    ulong ui64PreFragmentSize = 0;
                    ulong ui64CurrentFragmentSize = 0;
                    int iBufferOffset = 0;
                    ulong ui64TtlFragmentSize = 0;
                    for (int iCount = 0; iCount < p_objstring.strtFragment.Length; iCount++)
                    {
                        if (iCount != 0 && iCount == p_objstring.strtFragment.Length - 1)
                        {
                            ui64CurrentFragmentSize = p_objstring.m_ui64TotalSize - ui64TtlFragmentSize;
                        }
                        else
                        {
                            // The values must not decrease, because the subtraction is on ulong.
                            ui64CurrentFragmentSize = p_objstring.strtFragment[iCount].ui64FragmentSize - ui64PreFragmentSize;
                            ui64TtlFragmentSize += ui64CurrentFragmentSize;
                        }
                        bIsSuccessfull = GetFragmentData(p_objstring.strtFragment[iCount].ui64FragmentOffset,
                            ui64CurrentFragmentSize, ref f_btEmlData, iBufferOffset, p_strStmPath);
                        iBufferOffset = iBufferOffset + (int)ui64CurrentFragmentSize;
                        ui64PreFragmentSize = p_objstring.strtFragment[iCount].ui64FragmentSize;
                        // On failure the loop stops, and f_btEmlData keeps the bytes appended so
                        // far.
                        if (!bIsSuccessfull)
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            return bIsSuccessfull;
        }

        /// <summary>
        /// Extracts the Attachment Data
        /// </summary>
        /// <param name="p_objstring">F3701 struct</param>
        /// <param name="f_btAttachmentData">f_btAttachmentData</param>
        /// <returns>true if successfull, false otherwise</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool ExtractAttachment(ref F3701 p_objstring, out byte[] f_btAttachmentData, string p_strStmPath)
        {
            // Uses the same fragment arithmetic as ExtractEml. Here the stm file must exist at the
            // given path; otherwise the method logs and returns false without using the helper.
            bool bIsSuccessfull = false;
            BinaryReader fs = null;
            f_btAttachmentData = null;
            try
            {
                if (!string.IsNullOrEmpty(p_strStmPath) && File.Exists(p_strStmPath))
                {
                    if (p_objstring.strtFragment != null && p_objstring.strtFragment.Length != 0 && p_objstring.m_ui64TotalSize > 0)
                    {
                        fs = new BinaryReader(new FileStream(p_strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                        ulong ui64PreFragmentSize = 0;
                        ulong ui64CurrentFragmentSize = 0;

                        ulong f_ui64TotalSize = 0;
                        int iBufferOffset = 0;
                        for (int iCount = 0; iCount < p_objstring.strtFragment.Length; iCount++)
                        {
                            if (iCount != 0 && iCount == p_objstring.strtFragment.Length - 1)
                            {
                                ui64CurrentFragmentSize = p_objstring.m_ui64TotalSize - f_ui64TotalSize;
                            }
                            else
                            {
                                ui64CurrentFragmentSize = p_objstring.strtFragment[iCount].ui64FragmentSize - ui64PreFragmentSize;
                                f_ui64TotalSize += ui64CurrentFragmentSize;
                            }
                            bIsSuccessfull = GetFragmentData(p_objstring.strtFragment[iCount].ui64FragmentOffset,
                                ui64CurrentFragmentSize, ref f_btAttachmentData, iBufferOffset, p_strStmPath);
                            iBufferOffset = iBufferOffset + (int)ui64CurrentFragmentSize;
                            ui64PreFragmentSize = p_objstring.strtFragment[iCount].ui64FragmentSize;
                            if (!bIsSuccessfull)
                                break;
                        }
                    }
                    else
                    {
                        ObjectHolder.m_objLogFile.Error("Fragment count is 0");
                    }
                }
                else
                {
                    ObjectHolder.m_objLogFile.Error("File Does Not exit");
                }
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
            return bIsSuccessfull;
        }

        /// <summary>
        /// Opens its own read-only stream for each fragment, seeks to the absolute offset and reads
        /// the requested count. A count above int.MaxValue turns negative after the cast, ReadBytes
        /// throws and false is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        /// <summary>
        /// Extracts the required data from the stm file
        /// </summary>
        /// <param name="p_ui64Offset">Offset</param>
        /// <param name="p_ui64Size">Size</param>
        /// <param name="p_btData">p_btData</param>
        /// <returns>p_btData</returns>
        private static bool GetFragmentData(ulong p_ui64Offset, ulong p_ui64Size, ref byte[] p_btData, int iBufferOffset, string p_strStmPath)
        {
            bool bIsSuccessfull = false;
            BinaryReader fs = null;
            byte[] p_btDataTmp = null;
            try
            {
                if (!string.IsNullOrEmpty(p_strStmPath) && File.Exists(p_strStmPath))
                {
                    fs = new BinaryReader(new FileStream(p_strStmPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                    fs.BaseStream.Seek((long)p_ui64Offset, SeekOrigin.Begin);
                    // The first fragment's bytes become the buffer. Later ones grow it by the
                    // requested size and copy what was read after the earlier content. If the file
                    // ends early, ReadBytes returns fewer bytes and the rest of the grown area
                    // stays zero.
                    if (p_btData == null)
                    {
                        p_btData = fs.ReadBytes((int)p_ui64Size);
                    }
                    else
                    {
                        int iTempArrayLength = p_btData.Length;
                        Array.Resize<byte>(ref p_btData, (int)((long)p_btData.Length + (long)p_ui64Size));
                        p_btDataTmp = fs.ReadBytes((int)p_ui64Size);
                        Array.Copy(p_btDataTmp, 0, p_btData, iTempArrayLength, p_btDataTmp.Length);
                    }
                }
                else
                {
                   // When there is no stm file at the path, the helper's output is appended to
                   // p_btData. m_appVariables must be set before this call;
                   // otherwise the call throws and false is returned.
                   m_appVariables.m_objHelper.GetBuffer(out p_btDataTmp, (long)p_ui64Offset, (int)p_ui64Size, m_appVariables);
                   if (p_btData == null)
                   {
                       p_btData = p_btDataTmp;
                   }
                   else
                   {
                       int iTempArrayLength = p_btData.Length;
                       // The array again grows by the requested size. A shorter helper result
                       // leaves the tail zero, and a longer one makes Array.Copy throw, so false
                       // is returned.
                       Array.Resize<byte>(ref p_btData, (int)((long)p_btData.Length + (long)p_ui64Size));
                       Array.Copy(p_btDataTmp, 0, p_btData, iTempArrayLength, p_btDataTmp.Length);
                   }
                }

                bIsSuccessfull = true;
                return bIsSuccessfull;
            }
            catch (Exception exp)
            {
                ObjectHolder.m_objLogFile.Error(exp.Message);
                ObjectHolder.m_objLogFile.Error(exp.StackTrace);
                return bIsSuccessfull;
            }
            finally
            {
                // The temporary stream is closed on every path; the caller's buffer keeps what was
                // built so far.
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
                p_btDataTmp = null;
            }
        }
    }
}
