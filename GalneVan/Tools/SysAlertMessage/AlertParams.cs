namespace GalneVan.Tools.SysAlertMessage
{
    /// <summary>
    /// What an alert shows: title (ProductName), message, optional link, company, buttons and icon.
    /// </summary>
    public class AlertParams
    {
        public string ProductName;
        public string CompanyName;
        public string Message;
        public string LinkText;
        public string LinkValue;
        public Choice ChoiceButton = Choice.OK;
        public IconType ObjIconType = IconType.Information;
    }
}
