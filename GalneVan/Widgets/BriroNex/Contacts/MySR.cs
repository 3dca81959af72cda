/*
 * Renders tool strips with the system look but paints no border around them.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace GalneVan.Widgets.BriroNex.Contacts
{
	public class MySR : ToolStripSystemRenderer
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MySR()
		{
		}

		/// <summary>
		/// Overriding without calling the base method means no border is drawn.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
		}
	}
}
