using System;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Which attachments to leave out: all of them, or those whose extension is in ExtToExclude.</summary>
    [Serializable]
    public class AttachFilterOptions
    {
        public bool ExcludeAll;
        public bool ExcludeSpecific;
        public string ExtToExclude;
    }
}
