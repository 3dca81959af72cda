/*
 * Records one tagged column entry: a tag id, an offset, and an optional flag with its id.
 */
namespace PrinoVex.Recovery.Edb
{
    internal class EdbTaggedColumn
    {
        internal ushort m_ui16TagID;
        internal ushort m_ui16Offset;
        internal bool m_blTagFlgPresent;
        internal int m_intTagFlagId;

        /// <summary>
        /// No flag is marked present at first.
        /// </summary>
        internal EdbTaggedColumn()
        {
            m_ui16TagID = 0;
            m_ui16Offset = 0;
            m_intTagFlagId = 0;
            m_blTagFlgPresent = false;
        }
    }
}
