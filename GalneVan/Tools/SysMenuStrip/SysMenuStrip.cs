/*
 * MenuStrip subclass with an empty constructor, so it behaves as a plain MenuStrip.
 */
using System.Windows.Forms;

namespace GalneVan.Tools.SysMenuStrip
{
    public class  SysMenuStrip : MenuStrip
    {
        public  SysMenuStrip() { }
          
    }
}
