using System;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>Which kinds of item a scan reports (set by SysReader2CommanMethods.GetScanObject).</summary>
    [Serializable]
    public class scanObject
    {
        public bool m_bMail;
        public bool m_bCalendar;
        public bool m_bContact;
        public bool m_bTask;
        public bool m_bJournal;
        public bool m_bNote;
        public bool m_bDistList;
    }
}
