using System.Windows.Forms;

namespace GalneVan.Tools.SysTreeView
{
    public class SysTreeView : TreeView
    {
        /// <summary>
        /// How the node texts are drawn (the tree's DrawMode).
        /// </summary>
        public TreeViewDrawMode TextDrawMode
        {
            get { return DrawMode; }
            set { DrawMode = value; }
        }

        public SysTreeView()
        {
        }
    }
}
