using System;
using System.Windows.Forms;
using Logger;

namespace GalneVan.Widgets.BriroNex
{
    /// <summary>
    /// The widgets' main control. Only its log is here: the widgets write their errors and notes
    /// through LogError and LogInfo.
    /// </summary>
    public class MainUserControl : UserControl
    {
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("");

        public static void LogError(string p_strClassName, string p_strMethodName, Exception p_ex)
        {
            m_objLogFile.LogError(p_strClassName, p_strMethodName, p_ex);
        }

        public static void LogInfo(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLogFile.LogInfo(p_strClassName, p_strMethodName, p_strMessage);
        }
    }
}
