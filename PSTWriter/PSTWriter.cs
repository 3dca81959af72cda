using Logger;

namespace PSTWriter
{
    /// <summary>
    /// Base of the PST writers: holds the log that RedemptionWriter writes to.
    /// </summary>
    public abstract class PSTWriter
    {
        protected ExceptionLogger m_objLogFile = new ExceptionLogger("PSTWriter");
    }
}
