namespace GalneVan.Tools
{
    /// <summary>
    /// Buttons an alert shows (SysUtil.ShowAlert): OK / Ok one OK button, YesOrNo Yes and No,
    /// RECYCLE Retry and Cancel.
    /// </summary>
    public enum Choice
    {
        OK,
        Ok,
        RECYCLE,
        YesOrNo
    }
}
