namespace GalneVan.Tools.SysAboutUs
{
    /// <summary>
    /// What the About window shows.
    /// </summary>
    public class AboutUsParams
    {
        public string ProductName;
        public string ProductVersion;
        public string CompanyName;
        public string ProductWebSite;
        public string Year;
    }
}
