using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// The program's log: each line names the class and method it comes from. Writes through
    /// log4net, under a logger named after the class the caller gives.
    /// </summary>
    public class ExceptionLogger
    {
        private readonly ILog m_objLog;

        public ExceptionLogger(string p_strClassName)
        {
            // A null or empty class name falls back to the "Security" logger, so the log4net
            // logger name is never empty.
            m_objLog = LogManager.GetLogger(string.IsNullOrEmpty(p_strClassName) ? "Security" : p_strClassName);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLog.Error(Format(p_strClassName, p_strMethodName, p_strMessage));
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            // The message is just the "[Class.Method] " prefix, and the exception goes to log4net
            // as its own argument.
            m_objLog.Error(Format(p_strClassName, p_strMethodName, null), p_objException);
        }

        public void LogInfo(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLog.Info(Format(p_strClassName, p_strMethodName, p_strMessage));
        }

        public void LogInformation(string p_strMessage)
        {
            // Written as given, without the class and method prefix.
            m_objLog.Info(p_strMessage);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }

        public void LogDebug(string p_strClassName, string p_strMethodName, Exception p_objException)
        {
            m_objLog.Debug(Format(p_strClassName, p_strMethodName, null), p_objException);
        }

        private static string Format(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            // Null parts become empty text. For example, ("Office365EWSWriter", "AddFolder", "x")
            // gives "[Office365EWSWriter.AddFolder] x".
            return "[" + p_strClassName + "." + p_strMethodName + "] " + p_strMessage;
        }
    }
}
