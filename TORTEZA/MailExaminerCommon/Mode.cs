namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Reading mode; in Preview the readers write each mail out as an .eml file. Left unset, a reader only reads.</summary>
    public enum Mode
    {
        Preview = 1,
        // The readers of 2007, 2010 and 2013 name this same mode (items read in full, .eml files made).
        Recovery = Preview, FULL = Preview, MBox_Eml = Preview
    }
}
