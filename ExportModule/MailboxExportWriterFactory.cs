using System.IO;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using static ExportModule.Settings;

namespace ExportModule
{
    /// <summary>The export run's factory for LIVE EXCHANGE and Office 365: a MailboxExportWriter of that type.</summary>
    public class MailboxExportWriterFactory : IWriterFactory
    {
        private readonly ExportAs m_expAs;

        public MailboxExportWriterFactory(ExportAs p_expAs)
        {
            m_expAs = p_expAs;
        }

        public override IWriter CreateInstance(CreateWriterParams p_objParams)
        {
            return new MailboxExportWriter(m_expAs, Path.GetTempPath());
        }
    }
}
