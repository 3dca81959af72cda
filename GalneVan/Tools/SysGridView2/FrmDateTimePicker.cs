using System;
using System.Drawing;
using System.Windows.Forms;

namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Asks for the from and to dates of a date column's filter. Canceled stays true unless OK is
	/// pressed; m_FromDate and m_ToDate hold the picked dates as yyyy-MM-dd.
	/// </summary>
	public class FrmDateTimePicker : Form
	{
		public bool Canceled = true;

		public string m_FromDate;

		public string m_ToDate;

		private DateTimePicker m_dtpFrom;
		private DateTimePicker m_dtpTo;
		private Label m_lblFrom;
		private Label m_lblTo;
		private Button m_btnOk;
		private Button m_btnCancel;

		public FrmDateTimePicker()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The dates are formatted only on OK, so after Cancel m_FromDate and m_ToDate stay null.
		/// Their order is not checked here; PrepareDateFilter rejects a reversed range.
		/// </summary>
		private void m_btnOk_Click(object sender, EventArgs e)
		{
			m_FromDate = m_dtpFrom.Value.ToString("yyyy-MM-dd");
			m_ToDate = m_dtpTo.Value.ToString("yyyy-MM-dd");
			Canceled = false;
			this.Close();
		}

		private void m_btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void InitializeComponent()
		{
			this.m_lblFrom = new Label();
			this.m_lblTo = new Label();
			this.m_dtpFrom = new DateTimePicker();
			this.m_dtpTo = new DateTimePicker();
			this.m_btnOk = new Button();
			this.m_btnCancel = new Button();
			this.SuspendLayout();
			this.m_lblFrom.Text = "From";
			this.m_lblFrom.Location = new Point(12, 15);
			this.m_lblFrom.Size = new Size(40, 20);
			this.m_dtpFrom.Format = DateTimePickerFormat.Short;
			this.m_dtpFrom.Location = new Point(60, 12);
			this.m_dtpFrom.Size = new Size(150, 20);
			this.m_lblTo.Text = "To";
			this.m_lblTo.Location = new Point(12, 45);
			this.m_lblTo.Size = new Size(40, 20);
			this.m_dtpTo.Format = DateTimePickerFormat.Short;
			this.m_dtpTo.Location = new Point(60, 42);
			this.m_dtpTo.Size = new Size(150, 20);
			this.m_btnOk.Text = "OK";
			this.m_btnOk.Location = new Point(54, 76);
			this.m_btnOk.Size = new Size(75, 23);
			this.m_btnOk.Click += new EventHandler(this.m_btnOk_Click);
			this.m_btnCancel.Text = "Cancel";
			this.m_btnCancel.Location = new Point(135, 76);
			this.m_btnCancel.Size = new Size(75, 23);
			this.m_btnCancel.Click += new EventHandler(this.m_btnCancel_Click);
			this.AcceptButton = this.m_btnOk;
			this.CancelButton = this.m_btnCancel;
			this.ClientSize = new Size(224, 111);
			this.Controls.Add(this.m_lblFrom);
			this.Controls.Add(this.m_dtpFrom);
			this.Controls.Add(this.m_lblTo);
			this.Controls.Add(this.m_dtpTo);
			this.Controls.Add(this.m_btnOk);
			this.Controls.Add(this.m_btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "FrmDateTimePicker";
			this.Text = "Date Filter";
			this.ResumeLayout(false);
		}
	}
}
