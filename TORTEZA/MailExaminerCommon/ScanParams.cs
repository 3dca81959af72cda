using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>How a reader is to scan its store.</summary>
    [Serializable]
    public class ScanParams
    {
        public GetParams m_objGetParams;
        public CheckItemType m_ObjScanObjectList;
        public bool m_bSkipSystemFolders;
        public int m_iNumOfThreadsInPool;
        public Mode m_objMode;
        public ScanType m_objScanType;
    }
}
