using System;

namespace TORTEZA.DalvoNix
{
    /// <summary>A piece of a document handed to a mailbox writer (ImailBoxWriter2.AppendChunk).</summary>
    [Serializable]
    public class DocumentChunk
    {
    }
}
