/*
 * Renders tool strips in the system style but with no border, because the border override paints
 * nothing and never calls the base renderer.
 */
using System.Windows;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace SysPreviewControls.UserControls.Journal 
{
	public class MySystemRenderer : ToolStripSystemRenderer 
	{
        [MethodImpl(MethodImplOptions.NoInlining)]
		public MySystemRenderer() 

		{ 
		} 

        
        /// <summary>
        /// Adding a base call here would bring back the system border line.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{			
        }



	}
}
