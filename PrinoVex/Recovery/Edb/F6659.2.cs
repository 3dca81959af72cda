/*
 * Parses a fragment table from a hex string. Init decodes the string with the application's helper
 * and, for a non-empty result, GetFragments reads a three-value header and then one record per
 * fragment into the instance fields. The fields are meaningful only when Init returned true; after
 * a failure they may hold whatever was read before the error.
 */
using System;
using System.IO;
using System.Diagnostics;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    /// <summary>
    /// Size and offset of one fragment; ui64FragmentCount is never filled by the parsers shown.
    /// </summary>
    struct F6659Fragment
    {
        public UInt64 ui64FragmentSize;
        public UInt64 ui64FragmentCount;
        public UInt64 ui64FragmentOffset;
    };

    class F6659
    {
        internal ulong m_ui64TotalSize;
        internal ulong m_ui64FragmentCnt;
        internal ulong m_ui64Unknown;
        internal F6659Fragment[] strtFragment;

        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool bRetVal = false;
            ulong i = 0;
            BinaryReader brReader = null;

            try
            {
                brReader = new BinaryReader(new MemoryStream(p_btFragmentData));

                m_ui64TotalSize = brReader.ReadUInt64();
                m_ui64FragmentCnt = brReader.ReadUInt64();
                m_ui64Unknown = brReader.ReadUInt64();

                // Sized straight from the header count, so a count too large for an array makes
                // the allocation throw, which is logged and returns false.
                strtFragment = new F6659Fragment[m_ui64FragmentCnt];

                for (i = 0; i < m_ui64FragmentCnt; i++)
                {
                    // Each record is three little-endian UInt64 values: size, offset, and an
                    // 8-byte field passed over by the Seek; a count of 3 therefore consumes 24 + 3
                    // × 24 = 96 bytes.
                    strtFragment[i].ui64FragmentSize = brReader.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = brReader.ReadUInt64();
                    brReader.BaseStream.Seek(8, SeekOrigin.Current);
                }

                bRetVal = true;
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Error(e1.Message);
                ObjectHolder.m_objLogFile.Error(e1.StackTrace.ToString());
            }
            finally
            {
                // Closing the reader also closes the MemoryStream over the caller's array, and the
                // array itself is left unchanged.
                if (brReader != null)
                {
                    brReader.Close();
                    brReader = null;
                }
            }
            return bRetVal;

        }

        internal bool Init(string p_strFragmentPointer, ApplicationVariables p_objAppVar)
        {
            bool bRetVal = false;

            byte[] btFragment = null;

            try
            {
                btFragment = p_objAppVar.m_objHelper.HexStringToByteArray(p_strFragmentPointer);

                if (btFragment.Length != 0)
                    bRetVal = GetFragments(ref btFragment);
            }
            catch (Exception e1)
            {
                ObjectHolder.m_objLogFile.Error(e1.Message);
                ObjectHolder.m_objLogFile.Error(e1.StackTrace);
            }
            return bRetVal;
        }
    }
}
