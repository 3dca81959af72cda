using System.Data;
using TORTEZA.DalvoNix;

namespace TORTEZA.Writer.IMailboxWriter
{
    public interface ImailBoxWriter2 : IMailboxWriter
    {
        event ExportFileNameChanged onExportFileNameChanged;

        void Release();
        void AppendChunk(Folder p_objFolder, DocumentChunk p_objDocumentChunk);
        bool Deseriallize(string p_strDeserializePath);
        DataTable GetMigratedIDCollection(string p_strDataFilePath);
    }
}
