using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>The kinds of item the user chose to scan or export.</summary>
    [Serializable]
    public class CheckItemType
    {
        public bool bChkAll;
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhContact;
        public bool bCkhJournal;
        public bool bCkhNote;
        public bool bCkhDistList;
        public bool bCkhTask;
    }
}
