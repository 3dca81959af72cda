/*
 * Supplies a writer factory whose only job is to build an MboxWriterExecution from the creation
 * parameters passed in.
 */
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using System.Runtime.CompilerServices;

namespace TORTEZA.MboxWriter
{
    public class MboxWriterFactory : TORTEZA.Writer.IWriterFactory
    {

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
    public override TORTEZA.Writer.IWriter CreateInstance(CreateWriterParams p_objCreateParam) 
    { 
        // Every call returns a new writer, so nothing is cached or shared between calls.
        return new MboxWriterExecution(p_objCreateParam);
    }
    }
}
