using System.Collections.Generic;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// State shared by the item views: the shortcut key table (key code to action name).
    /// </summary>
    internal class Common
    {
        internal Dictionary<int, string> m_strShortcutKeys = new Dictionary<int, string>();
    }
}
