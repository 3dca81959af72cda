namespace GalneVan.Tools
{
    /// <summary>
    /// What the prerequisite window lists (SysUtil.CheckPrerequisite).
    /// </summary>
    public class Requisite
    {
        public string ProductName;
        public string Message;
    }
}
