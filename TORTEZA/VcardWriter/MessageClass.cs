/*
 * Keeps one shared log4net logger in a static field, filled once by the static constructor.
 */
using log4net;

namespace TORTEZA.VcardWriter
{
   internal class MessageClass
    {
        // Fields
      internal static ILog m_ObjLogger;

        // Methods
      public MessageClass()
      {
      }

      static MessageClass()
      {
          m_ObjLogger = LogManager.GetLogger("");
      }
    }
}
