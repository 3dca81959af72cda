namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Reading mode; in Preview the readers write each mail out as an .eml file. Left unset, a reader only reads.</summary>
    public enum Mode
    {
        Preview = 1
    }
}
