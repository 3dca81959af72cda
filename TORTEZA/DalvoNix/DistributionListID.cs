/*
 * Identifies a distribution list item. The item id goes into both the base's m_strGenericID and
 * strDistributionListID.
 */
using System;

namespace TORTEZA.DalvoNix
{
    [Serializable]
    public class DistributionListID : GenericItemID
    {
        public string strDistributionListID;

        public DistributionListID()
        {
        }

        public DistributionListID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID)
        {
            strDistributionListID = p_strItemID;
        }
    }
}
