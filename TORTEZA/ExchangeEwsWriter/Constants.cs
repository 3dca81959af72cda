using System;

namespace TORTEZA.ExchangeEwsWriter
{
    /// <summary>
    /// Holds four nested classes, none of which declares any members.
    /// </summary>
    static class Constants
    {
        public class General
        {
        }

        /// <summary>
        /// Derives from Exception, so it can be thrown and caught.
        /// </summary>
        public class ExchangeExceptions : Exception
        {
        }

        public class LDAP
        {
        }

        public class UserProperties
        {
        }
    }
}
