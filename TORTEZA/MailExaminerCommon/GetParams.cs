using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>How a reader is to fetch items: filters, attachment options and mode.</summary>
    [Serializable]
    public class GetParams
    {
        public ObjectFilter ObjectFilter;
        public AttachFilterOptions AttachFilter;
        public Mode EnumMode;
        public bool PreviewAll;
    }
}
