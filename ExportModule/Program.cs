using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using GalneVan.Tools;
using TORTEZA.DalvoNix;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2;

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
            IReader2 reader = OpenSource(args[0], args.Length > 1 ? args[1] : null);
            if (reader == null)
            {
                Console.WriteLine("Could not open " + args[0]);
                return 2;
            }
            TreeView tree = new TreeView();
            FillTree(tree.Nodes, reader, args[0]);
            if (ShowExportDialog(tree.Nodes))
                ExportRun.Run(reader, Settings.GeneralSettings.m_TreeNodeView);
            return 0;
        }

        /// <summary>The key every EDB reader checks (EDBFactory.CreateInstance passes it on).</summary>
        public const string EdbReaderKey = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";

        /// <summary>
        /// Opens an Exchange database with the reader of the given version ("2003" ... "2016"; none:
        /// the one its header names), in demo mode unless the licence check passes, and scans it.
        /// A 2003 database takes the .stm beside it. Null when the file cannot be opened.
        /// </summary>
        public static IReader2 OpenSource(string path, string version)
        {
            EdbEngine.ApplicationVariables.DemoReader = !SysUtil.IsFullVersion();
            EDBCreateParam param = new EDBCreateParam();
            param.m_strSourcePath = Path.GetFullPath(path);
            param.m_strDestinationPath = Path.Combine(Path.GetTempPath(), "Security", Path.GetFileNameWithoutExtension(path));
            param.m_strFileType = version;
            // The readers built from the header take the .stm as the first extra file.
            if (File.Exists(Path.ChangeExtension(param.m_strSourcePath, ".stm")))
            {
                param.m_stmFilePath = Path.ChangeExtension(param.m_strSourcePath, ".stm");
                param.m_ExtraFilesPath = new System.Collections.ArrayList { param.m_stmFilePath };
            }
            Directory.CreateDirectory(param.m_strDestinationPath);
            IReader2 reader = Path.GetExtension(path).Equals(".log", StringComparison.OrdinalIgnoreCase) ? OpenLog(param)
                : new EdbEngine.EDBFactory().CreateInstance(param, EdbReaderKey);
            if (reader == null || !reader.Scan(new ScanParams { m_ObjScanObjectList = new CheckItemType { bChkAll = true }, m_iNumOfThreadsInPool = 1, m_objMode = Mode.Preview }))
                return null;
            return reader;
        }

        /// <summary>
        /// A transaction log (E*.log) goes to the log reader (EdbLogFactory) with the .edb of its
        /// folder as source: the mails the folder's logs still hold come in a "YearWise" mailbox,
        /// under Year\Month folders; a 2003 database's .stm goes with it (the attachments' content).
        /// Null when the folder holds no .edb.
        /// </summary>
        private static IReader2 OpenLog(EDBCreateParam param)
        {
            string[] edbs = Directory.GetFiles(Path.GetDirectoryName(param.m_strSourcePath), "*.edb");
            if (edbs.Length == 0)
                return null;
            param.m_strSourcePath = edbs[0];
            if (File.Exists(Path.ChangeExtension(edbs[0], ".stm")))
                param.m_ExtraFilesPath = new System.Collections.ArrayList { Path.ChangeExtension(edbs[0], ".stm") };
            return new EdbLogReader.EdbLogFactory().CreateInstance(param, EdbReaderKey);
        }

        /// <summary>
        /// Adds the file's node to nodes, under it a node per mailbox and under those the mailbox's
        /// folders as the reader reports them, each tagged with a NodeInfo as the export dialog
        /// reads it (the mailbox node holds a Folder standing for the mailbox).
        /// </summary>
        public static TreeNode FillTree(TreeNodeCollection nodes, IReader2 reader, string path)
        {
            TreeNode fileNode = nodes.Add(Path.GetFileName(path));
            fileNode.Tag = new NodeInfo { Nodetype = NodeType.File_ExportFileNode, FilePath = path };
            List<Mailbox> mailboxes = new List<Mailbox>();
            List<Folder> folders = new List<Folder>();
            reader.eGetMailbox += m => mailboxes.Add((Mailbox)m);
            reader.eGetFolder += f => folders.Add((Folder)f);
            reader.GetAllMailBoxes();
            foreach (Mailbox mailbox in mailboxes)
            {
                Folder store = new Folder(new FolderID(reader.GetReaderGuid().ToString(), mailbox.m_objMailboxID.m_strMailboxID, mailbox.m_objMailboxID.m_strMailboxID),
                    mailbox.m_strMailboxName, "", mailbox.m_strMailboxName, false);
                TreeNode mailboxNode = fileNode.Nodes.Add(mailbox.m_strMailboxName);
                mailboxNode.Tag = new NodeInfo { Nodetype = NodeType.Folder_ExportFolderStoreNode, Fldr = store, FilePath = path };
                folders.Clear();
                reader.GetAllFolders(mailbox.m_objMailboxID);
                Dictionary<string, TreeNode> byId = new Dictionary<string, TreeNode>();
                foreach (Folder folder in folders)
                {
                    TreeNode node = new TreeNode(folder.m_strFolderName);
                    node.Tag = new NodeInfo { Nodetype = NodeType.Folder_ExportFolderNode, Fldr = folder, FilePath = path };
                    byId[folder.m_objFolderID.m_strFolderID] = node;
                }
                foreach (Folder folder in folders)
                {
                    TreeNode parent;
                    if (folder.m_parentFolderID == null || !byId.TryGetValue(folder.m_parentFolderID, out parent) || parent == byId[folder.m_objFolderID.m_strFolderID])
                        parent = mailboxNode;
                    parent.Nodes.Add(byId[folder.m_objFolderID.m_strFolderID]);
                }
            }
            return fileNode;
        }

        /// <summary>
        /// Shows the export dialog (ExportOptionView) with the given folder tree; Adv. Settings opens
        /// from it. True when the user pressed Export: the choices are then in ExportOptionView.ExpAs,
        /// Settings.GeneralSettings (destination, options, filters, credentials, mailbox mapping) and
        /// Settings.GeneralSettings.m_TreeNodeView (the dialog's tree with the ticked folders).
        /// </summary>
        public static bool ShowExportDialog(TreeNodeCollection nodes)
        {
            ExportOptionView dialog = new ExportOptionView(true, SysUtil.IsFullVersion());
            dialog.ShowFolderSelTreeView(nodes, null);
            dialog.ShowDialog();
            return !dialog.ExportCanceled;
        }
    }
}
