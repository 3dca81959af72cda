using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Modal "working" dialog shown while SysDataGridView2 queries the database; the grid closes it
	/// when the query has finished.
	/// </summary>
	public class SysSuperGridProgress : Form
	{
		private ProgressBar m_progressBar;

		public SysSuperGridProgress()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.m_progressBar = new ProgressBar();
			this.SuspendLayout();
			this.m_progressBar.Style = ProgressBarStyle.Marquee;
			this.m_progressBar.Location = new Point(12, 12);
			this.m_progressBar.Size = new Size(260, 18);
			this.ClientSize = new Size(284, 42);
			this.Controls.Add(this.m_progressBar);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.ControlBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "SysSuperGridProgress";
			this.ResumeLayout(false);
		}
	}
}
