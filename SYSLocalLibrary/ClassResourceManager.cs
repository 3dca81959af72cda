using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace SYSLocalLibrary
{
    /// <summary>
    /// Localized strings of one part of the program, looked up by name and language. Where the
    /// assembly carries no such resources a lookup gives null and the caller uses the name itself.
    /// </summary>
    public class ClassResourceManager
    {
        private readonly ResourceManager m_objResourceManager;

        /// <summary>Shortcut keys by command number, for the grids and views that show them.</summary>
        public Dictionary<int, string> m_dictShortcutKeys = new Dictionary<int, string>();

        public ClassResourceManager(string p_strBaseName, Assembly p_objAssembly)
        {
            m_objResourceManager = new ResourceManager(p_strBaseName, p_objAssembly);
        }

        public string GetString(string p_strName, string p_strLanguage)
        {
            try
            {
                return m_objResourceManager.GetString(p_strName, string.IsNullOrEmpty(p_strLanguage) ? CultureInfo.InvariantCulture : new CultureInfo(p_strLanguage));
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
