using System;

namespace TORTEZA.Exceptions
{
    /// <summary>What Edb2010 makes when it resumes; nothing reads it, so it holds nothing.</summary>
    [Serializable]
    public class ExceptionHolder
    {
    }
}
