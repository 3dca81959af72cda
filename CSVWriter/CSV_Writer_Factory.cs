/*
 * Builds CSV_Writer instances for the writer framework from the given parameters; if the
 * constructor throws, the error goes to a shared static logger and null is returned, so callers
 * must check for null.
 */
using System;
using TORTEZA.Writer.SysWriterCommon;
using Logger;
using TORTEZA.Writer;

namespace CSVWriter
{
    public class CSV_Writer_Factory : TORTEZA.Writer.IWriterFactory
    {
        public static ExceptionLogger m_objLogFile;

        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            CSV_Writer objCSV_Writer = null;
            try
            {
                objCSV_Writer = new CSV_Writer(p_objCreateParam);
            }
            catch (Exception ex)
            {
                // The static constructor creates this logger before any instance use.
                m_objLogFile.LogError("CSV_Writer_Factory", "CreateInstance", "Exception : " + ex);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objCSV_Writer;
        }

        static CSV_Writer_Factory()
        {
            m_objLogFile = new ExceptionLogger("CSV_Writer_Factory");
        }
    }
}
