namespace GalneVan.Tools
{
    /// <summary>
    /// The icon an alert shows (SysUtil.ShowAlert).
    /// </summary>
    public enum IconType
    {
        Error,
        INFORMATION,
        InfoIcon,
        Information,
        OK,
        QuestionIcon,
        Success,
        WARNING
    }
}
