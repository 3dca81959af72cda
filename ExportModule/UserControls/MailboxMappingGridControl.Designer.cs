namespace ExportModule.UserControls
{
    partial class MailboxMappingGridControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.mailboxGrid = new GalneVan.Tools.SysDataGridView.SysDataGridView();
            this.sysPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.mailboxGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.mailboxGrid);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPanel1.Size = new System.Drawing.Size(736, 403);
            this.sysPanel1.TabIndex = 0;
            // 
            // mailboxGrid
            // 
            this.mailboxGrid.AllowSort = true;
            this.mailboxGrid.AllowToolTipText = true;
            this.mailboxGrid.AllowUserToAddRows = false;
            this.mailboxGrid.AllowUserToDeleteRows = false;
            this.mailboxGrid.AllowUserToResizeRows = false;
            this.mailboxGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.mailboxGrid.BackgroundColor = System.Drawing.Color.White;
            this.mailboxGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.MidnightBlue;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.mailboxGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.mailboxGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.mailboxGrid.DefaultCellStyle = dataGridViewCellStyle2;
            this.mailboxGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mailboxGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.mailboxGrid.EnableHeadersVisualStyles = false;
            this.mailboxGrid.GridColor = System.Drawing.Color.FromArgb(190, 218, 255);
            this.mailboxGrid.Location = new System.Drawing.Point(0, 0);
            this.mailboxGrid.Margin = new System.Windows.Forms.Padding(0);
            this.mailboxGrid.MultiSelect = false;
            this.mailboxGrid.Name = "sysDataGridMailbox";
            this.mailboxGrid.PagingSize = 0;
            this.mailboxGrid.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.mailboxGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.mailboxGrid.RowHeadersVisible = false;
            this.mailboxGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.mailboxGrid.Size = new System.Drawing.Size(736, 403);
            this.mailboxGrid.TabIndex = 0;
            this.mailboxGrid.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.sysDataGridMailbox_CellBeginEdit);
            this.mailboxGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.sysDataGridMailbox_CellEnd_Edit);
            this.mailboxGrid.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.sysDataGridMailbox_EditingControlShowing);
            // 
            // MailboxMappingGridControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.sysPanel1);
            this.Name = "MailboxMappingGridControl";
            this.Size = new System.Drawing.Size(736, 403);
            this.sysPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mailboxGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        internal GalneVan.Tools.SysDataGridView.SysDataGridView mailboxGrid;
    }
}
