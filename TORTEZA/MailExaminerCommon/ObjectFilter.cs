using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>The user's item filters: the kinds of item and the date range of each kind.</summary>
    [Serializable]
    public class ObjectFilter
    {
        public bool bIsEmailFilter;
        public CheckItemType ObjChkItemType;
        public DateTime ObjDateMailFrom;
        public DateTime ObjDateMailTo;
        public DateTime ObjDateCalFrom;
        public DateTime ObjDateCalTo;
        public DateTime ObjDateTaskFrom;
        public DateTime ObjDateTaskTo;
        public DateTime ObjJournalFrom;
        public DateTime ObjJournalTo;
    }
}
