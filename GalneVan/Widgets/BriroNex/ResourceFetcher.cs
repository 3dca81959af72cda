using SYSLocalLibrary;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// The widgets' localized resources (the shortcut key table among them).
    /// </summary>
    public class ResourceFetcher
    {
        public static ClassResourceManager LocalManager = new ClassResourceManager("BriroNex.BriroNex", typeof(ResourceFetcher).Assembly);
    }
}
