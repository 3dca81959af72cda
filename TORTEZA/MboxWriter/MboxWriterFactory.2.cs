/*
 * Creates a new MboxWriterExecution from the caller's parameters whenever the shared writer
 * factory asks for a writer.
 */
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.MboxWriter
{
    public class MboxWriterFactory : TORTEZA.Writer.IWriterFactory
    {
        public override TORTEZA.Writer.IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {   
            // Each call builds a separate writer; none is cached or reused.
            MboxWriter tempMBoxWriter = new MboxWriterExecution(p_objCreateParam);
            return tempMBoxWriter;
        }
    }
}
