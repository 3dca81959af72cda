using System;
using System.Windows.Forms;

namespace ExportModule
{
    /// <summary>
    /// The start: opens an Exchange database, shows the export dialog with its mailboxes and
    /// folders, and hands the chosen folders' items to the writer of the chosen type.
    /// </summary>
    public static class Program
    {
        public const string Usage = "Usage: Security.exe <file.edb | E*.log> [2003|2007|2010|2013|2016]";

        [STAThread]
        public static int Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            if (args == null || args.Length == 0)
            {
                Console.WriteLine(Usage);
                return 1;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            return 0;
        }
    }
}
