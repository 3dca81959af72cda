/*
 * Turns a hex-encoded fragment pointer into a table of fragment sizes and offsets. Init converts
 * the string to bytes through the application helper and, when any bytes result, passes them to
 * GetFragments, which fills the instance fields; these hold meaningful values only after Init
 * returns true.
 */
using System;
using System.IO;
using System.Diagnostics;
using EdbEngine;

namespace PrinoVex.Recovery.Edb
{
    class F3701
    {
        /// <summary>
        /// First header value, kept as read and not compared with the fragment sizes.
        /// </summary>
        internal ulong m_ui64TotalSize;
        internal ulong m_ui64FragmentCnt;
        internal ulong m_ui64Unknown;
        /// <summary>
        /// One entry per fragment in record order; it stays null, or is only partly filled, when
        /// parsing fails.
        /// </summary>
        internal F6659Fragment[] strtFragment;

        private bool GetFragments(ref byte[] p_btFragmentData)
        {
            bool bRetVal = false;

            BinaryReader brReader = null;
            ulong i = 0;
            try
            {
                brReader = new BinaryReader(new MemoryStream(p_btFragmentData));

                // BinaryReader reads little-endian: a 24-byte header, then 24 bytes per fragment,
                // so a count of 2 needs 24 + 2 × 24 = 72 bytes, and fewer bytes end in a logged
                // EndOfStreamException and false.
                m_ui64TotalSize = brReader.ReadUInt64();
                m_ui64FragmentCnt = brReader.ReadUInt64();
                m_ui64Unknown = brReader.ReadUInt64();

                strtFragment = new F6659Fragment[m_ui64FragmentCnt];

                for (i = 0; i < m_ui64FragmentCnt; i++)
                {
                    strtFragment[i].ui64FragmentSize = brReader.ReadUInt64();
                    strtFragment[i].ui64FragmentOffset = brReader.ReadUInt64();
                    // The third 8 bytes of each record are skipped, so ui64FragmentCount is left
                    // at 0.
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

                // An empty conversion result returns false without parsing, and an exception
                // during conversion is logged and also gives false.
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
