using System;
using System.Windows.Forms;
using GalneVan.Tools;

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
            // The opened file's folder tree goes here once the reader is in; until then it is empty.
            ShowExportDialog(new TreeView().Nodes);
            return 0;
        }

        /// <summary>
        /// Shows the export dialog (ExportOptionView) with the given folder tree; Adv. Settings opens
        /// from it. True when the user pressed Export: the choices are then in ExportOptionView.ExpAs,
        /// Settings.GeneralSettings (destination, options, filters, credentials, mailbox mapping) and
        /// Settings.GeneralSettings.m_TreeNodeView (the dialog's tree with the ticked folders).
        /// </summary>
        public static bool ShowExportDialog(TreeNodeCollection nodes, ImageList images = null)
        {
            ExportOptionView dialog = new ExportOptionView(true, SysUtil.IsFullVersion());
            dialog.ShowFolderSelTreeView(nodes, images);
            dialog.ShowDialog();
            return !dialog.ExportCanceled;
        }
    }
}
