using System;

namespace TORTEZA.Exceptions
{
    /// <summary>Holds the exceptions a reader met (Edb2010 makes one when it resumes).</summary>
    [Serializable]
    public class ExceptionHolder
    {
        public System.Collections.Generic.List<Exception> Exceptions = new System.Collections.Generic.List<Exception>();
    }
}
