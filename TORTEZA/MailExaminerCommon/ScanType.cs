namespace TORTEZA.MailExaminerCommon
{
    /// <summary>Kind of scan; ADVANCE also searches the whole store for items no folder lists. Left unset, a scan is the plain one.</summary>
    public enum ScanType
    {
        ADVANCE = 1,
        ADVANCE_SCAN = ADVANCE, AdvanceScan = ADVANCE
    }
}
