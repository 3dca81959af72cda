using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace EdbEngine
{
    /// <summary>The reader of one Exchange EDB version (Edb2003, Edb2007, Edb2010, Edb2013).</summary>
    public interface IEDBEngine : IReader2, IReader
    {
    }
}
