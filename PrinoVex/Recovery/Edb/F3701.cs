/*
 * Parses a hex-encoded fragment list into a header and an array of fragment size and offset pairs.
 * Init turns the string into bytes through the application helper and, only when that yields at
 * least one byte, hands them to GetFragments, which fills the fields below in place. Both methods
 * log failures and return false instead of throwing, so callers must check the result before using
 * the fields.
 */
using System;

using System.IO;
using Microsoft.Win32;
using log4net;
using EdbEngine;
using System.Security.Cryptography;

namespace PrinoVex.Recovery.Edb
{
    class F3701
    {
        /// <summary>
        /// The three fields below come from the first 24 bytes of the data, read as three
        /// little-endian UInt64 values in this order.
        /// </summary>
        internal UInt64 m_ui64TotalSize;
        internal UInt64 m_ui64FragmentCnt;
        internal UInt64 m_ui64Unknown;
        /// <summary>
        /// One entry per fragment, sized from the count read above and filled only by GetFragments.
        /// </summary>
        internal F6659Fragment[] strtFragment;

        /// <summary>
        /// This method gathers fragment details with the help of fragment data.
        /// </summary>
        /// <param name="p_btFragmentData">fragment data byte array</param>
        /// <returns>true - if fragment details gathered successfully, else false</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool GetFragments(ref Byte[] p_btFragmentData)
        {
            bool blnRetval = false;
            System.IO.BinaryReader brData = null;
            try
            {
                brData = new System.IO.BinaryReader(new System.IO.MemoryStream(p_btFragmentData));
                m_ui64TotalSize = brData.ReadUInt64();
                m_ui64FragmentCnt = brData.ReadUInt64();
                m_ui64Unknown = brData.ReadUInt64();
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];
                // Each entry takes 24 bytes: size, then offset, then 8 bytes that are skipped.
                // Example: a count of 2 needs 24 + 2 × 24 = 72 bytes; shorter data makes a read
                // throw, the catch returns false, and fields already set keep their values.
                for (int i = 0; i < (int)m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = brData.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = brData.ReadUInt64();
                    brData.BaseStream.Seek(8, System.IO.SeekOrigin.Current);
                }
                blnRetval = true;
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Error(excep.Message);
                ObjectHolder.m_objLogFile.Error(excep.StackTrace.ToString());
            }
            finally
            {
                // Closing the reader also closes the MemoryStream beneath it.
                if (brData != null)
                {
                    brData.Close();
                    brData = null;
                }
            }
            return blnRetval;
        }
        /// <summary>
        /// This method initializes fragment variable with database data.
        /// </summary>
        /// <param name="p_strFragmentPointer">Fragment pointer string which requires data conversion in byte array</param>
        /// <returns>Boolean indicating successful fragment details extraction</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool Init(String p_strFragmentPointer, ApplicationVariables p_objAppVar)
        {
            Boolean blnRetVal = false;
            try
            {
                Byte[] btFragmentbytes;
                btFragmentbytes = p_objAppVar.m_objHelper.HexStringToByteArray(p_strFragmentPointer);
                // An empty byte array returns false without touching the fields, so they keep any
                // earlier values.
                if (btFragmentbytes.Length > 0)
                {
                    blnRetVal = GetFragments(ref btFragmentbytes);
                }
            }
            catch (Exception excep)
            {
                ObjectHolder.m_objLogFile.Error(excep.Message);
                ObjectHolder.m_objLogFile.Error(excep.StackTrace);
            }
            return blnRetVal;
        }
    }
}
