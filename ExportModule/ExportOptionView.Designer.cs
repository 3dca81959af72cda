namespace ExportModule
{
    partial class ExportOptionView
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExportOptionView));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.imageListFolders = new System.Windows.Forms.ImageList(this.components);
            this.sysTblLayPnl_Main = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPnl_Title = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTitleIcon = new GalneVan.Tools.SysPictureBox.SysPictureBox();
            this.sysLblTitle = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysPnl_Bottom = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysBtnBack = new GalneVan.Tools.SysButton.SysButton();
            this.sysBtnNext = new GalneVan.Tools.SysButton.SysButton();
            this.sysBtnCancle = new GalneVan.Tools.SysButton.SysButton();
            this.sysBtnExport = new GalneVan.Tools.SysButton.SysButton();
            this.sysPanelMainContainer = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTblMainBody = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPnl_FolderTree = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGroupBox1 = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysTreeView_ExportList = new GalneVan.Tools.SysTreeView.SysTreeView();
            this.sysPnlExportControls = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysTableLayoutPanel1 = new GalneVan.Tools.SysTableLayout.SysTableLayoutPanel();
            this.sysPanel1 = new GalneVan.Tools.SysPanel.SysPanel();
            this.sysGrpExportType = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysDataGridViewExportOptionHolder = new GalneVan.Tools.SysDataGridView.SysDataGridView();
            this.sysPnlControls = new GalneVan.Tools.SysPanel.SysPanel();
            this.lbldontExportEmptyFolderOption = new System.Windows.Forms.Label();
            this.cb_singlepdf = new System.Windows.Forms.CheckBox();
            this.sysCheckBoxRemoveEmptyFolders = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.linkLabelMaintainFolderHierarchy = new System.Windows.Forms.LinkLabel();
            this.sysChkMergeVcard = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysChkBxMaintainFolderHirarchy = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysChkSkipSystemFolders = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysBtnAdvSettings = new GalneVan.Tools.SysButton.SysButton();
            this.lnkLblSystemFolders = new System.Windows.Forms.LinkLabel();
            this.sysChkUseOutlook = new GalneVan.Tools.SysCheckBox.SysCheckBox();
            this.sysGrpDestination = new GalneVan.Tools.SysGroupBox.SysGroupBox();
            this.sysLabel1 = new GalneVan.Tools.SysLabel.SysLabel();
            this.sysBtnDestination = new GalneVan.Tools.SysButton.SysButton();
            this.txtbxDestinationPath = new GalneVan.Tools.SysTextBox.SysTextBox();
            this.sysTblLayPnl_Main.SuspendLayout();
            this.sysPnl_Title.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysTitleIcon)).BeginInit();
            this.sysPnl_Bottom.SuspendLayout();
            this.sysPanelMainContainer.SuspendLayout();
            this.sysTblMainBody.SuspendLayout();
            this.sysPnl_FolderTree.SuspendLayout();
            this.sysGroupBox1.SuspendLayout();
            this.sysPnlExportControls.SuspendLayout();
            this.sysTableLayoutPanel1.SuspendLayout();
            this.sysPanel1.SuspendLayout();
            this.sysGrpExportType.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewExportOptionHolder)).BeginInit();
            this.sysPnlControls.SuspendLayout();
            this.sysGrpDestination.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListFolders
            // 
            this.imageListFolders.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListFolders.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListFolders.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // sysTblLayPnl_Main
            // 
            this.sysTblLayPnl_Main.BackColor = System.Drawing.Color.White;
            this.sysTblLayPnl_Main.ColumnCount = 1;
            this.sysTblLayPnl_Main.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblLayPnl_Main.Controls.Add(this.sysPnl_Title, 0, 0);
            this.sysTblLayPnl_Main.Controls.Add(this.sysPnl_Bottom, 0, 2);
            this.sysTblLayPnl_Main.Controls.Add(this.sysPanelMainContainer, 0, 1);
            this.sysTblLayPnl_Main.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTblLayPnl_Main.Location = new System.Drawing.Point(0, 0);
            this.sysTblLayPnl_Main.Margin = new System.Windows.Forms.Padding(0);
            this.sysTblLayPnl_Main.Name = "sysTblLayPnl_Main";
            this.sysTblLayPnl_Main.RowCount = 3;
            this.sysTblLayPnl_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 30F));
            this.sysTblLayPnl_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblLayPnl_Main.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.sysTblLayPnl_Main.Size = new System.Drawing.Size(719, 500);
            this.sysTblLayPnl_Main.TabIndex = 0;
            // 
            // sysPnl_Title
            // 
            this.sysPnl_Title.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sysPnl_Title.Controls.Add(this.sysTitleIcon);
            this.sysPnl_Title.Controls.Add(this.sysLblTitle);
            this.sysPnl_Title.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnl_Title.DoubleBuffer = false;
            this.sysPnl_Title.IsCurledEdge = false;
            this.sysPnl_Title.Location = new System.Drawing.Point(0, 0);
            this.sysPnl_Title.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnl_Title.Movable = true;
            this.sysPnl_Title.Name = "sysPnl_Title";
            this.sysPnl_Title.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnl_Title.Size = new System.Drawing.Size(719, 30);
            this.sysPnl_Title.TabIndex = 0;
            // 
            // sysTitleIcon
            // 
            this.sysTitleIcon.BackColor = System.Drawing.Color.Transparent;
            this.sysTitleIcon.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("sysTitleIcon.BackgroundImage")));
            this.sysTitleIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.sysTitleIcon.Location = new System.Drawing.Point(8, 8);
            this.sysTitleIcon.Name = "sysTitleIcon";
            this.sysTitleIcon.Size = new System.Drawing.Size(15, 15);
            this.sysTitleIcon.TabIndex = 1;
            this.sysTitleIcon.TabStop = false;
            // 
            // sysLblTitle
            // 
            this.sysLblTitle.AutoSize = true;
            this.sysLblTitle.BackColor = System.Drawing.Color.Transparent;
            this.sysLblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysLblTitle.Location = new System.Drawing.Point(35, 8);
            this.sysLblTitle.Movable = false;
            this.sysLblTitle.Name = "sysLblTitle";
            this.sysLblTitle.Size = new System.Drawing.Size(63, 13);
            this.sysLblTitle.TabIndex = 0;
            this.sysLblTitle.Text = "sysLabel1";
            // 
            // sysPnl_Bottom
            // 
            this.sysPnl_Bottom.Controls.Add(this.sysBtnBack);
            this.sysPnl_Bottom.Controls.Add(this.sysBtnNext);
            this.sysPnl_Bottom.Controls.Add(this.sysBtnCancle);
            this.sysPnl_Bottom.Controls.Add(this.sysBtnExport);
            this.sysPnl_Bottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnl_Bottom.DoubleBuffer = false;
            this.sysPnl_Bottom.IsCurledEdge = false;
            this.sysPnl_Bottom.Location = new System.Drawing.Point(0, 468);
            this.sysPnl_Bottom.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnl_Bottom.Movable = true;
            this.sysPnl_Bottom.Name = "sysPnl_Bottom";
            this.sysPnl_Bottom.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnl_Bottom.Size = new System.Drawing.Size(719, 32);
            this.sysPnl_Bottom.TabIndex = 1;
            // 
            // sysBtnBack
            // 
            this.sysBtnBack.FlatAppearance.BorderSize = 2;
            this.sysBtnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnBack.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.sysBtnBack.Location = new System.Drawing.Point(12, 3);
            this.sysBtnBack.Name = "sysBtnBack";
            this.sysBtnBack.Size = new System.Drawing.Size(75, 26);
            this.sysBtnBack.TabIndex = 6;
            this.sysBtnBack.Text = "Back";
            this.sysBtnBack.UseVisualStyleBackColor = true;
            this.sysBtnBack.Visible = false;
            this.sysBtnBack.Click += new System.EventHandler(this.sysBtnBack_Click);
            // 
            // sysBtnNext
            // 
            this.sysBtnNext.BackColor = System.Drawing.Color.WhiteSmoke;
            this.sysBtnNext.FlatAppearance.BorderSize = 2;
            this.sysBtnNext.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnNext.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.sysBtnNext.Location = new System.Drawing.Point(537, 3);
            this.sysBtnNext.Name = "sysBtnNext";
            this.sysBtnNext.Size = new System.Drawing.Size(75, 26);
            this.sysBtnNext.TabIndex = 5;
            this.sysBtnNext.Text = "Next";
            this.sysBtnNext.UseVisualStyleBackColor = false;
            this.sysBtnNext.Visible = false;
            this.sysBtnNext.Click += new System.EventHandler(this.sysBtnNext_Click);
            // 
            // sysBtnCancle
            // 
            this.sysBtnCancle.FlatAppearance.BorderSize = 2;
            this.sysBtnCancle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnCancle.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.sysBtnCancle.Location = new System.Drawing.Point(621, 3);
            this.sysBtnCancle.Name = "sysBtnCancle";
            this.sysBtnCancle.Size = new System.Drawing.Size(75, 26);
            this.sysBtnCancle.TabIndex = 1;
            this.sysBtnCancle.Text = "sysBtnCancle";
            this.sysBtnCancle.UseVisualStyleBackColor = true;
            this.sysBtnCancle.Click += new System.EventHandler(this.btn_cancle_click);
            // 
            // sysBtnExport
            // 
            this.sysBtnExport.FlatAppearance.BorderColor = System.Drawing.Color.Black;
            this.sysBtnExport.FlatAppearance.BorderSize = 2;
            this.sysBtnExport.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnExport.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.sysBtnExport.Location = new System.Drawing.Point(537, 3);
            this.sysBtnExport.Name = "sysBtnExport";
            this.sysBtnExport.Size = new System.Drawing.Size(75, 26);
            this.sysBtnExport.TabIndex = 0;
            this.sysBtnExport.Text = "save";
            this.sysBtnExport.UseVisualStyleBackColor = true;
            this.sysBtnExport.Click += new System.EventHandler(this.sysBtnExport_Click);
            // 
            // sysPanelMainContainer
            // 
            this.sysPanelMainContainer.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.sysPanelMainContainer.Controls.Add(this.sysTblMainBody);
            this.sysPanelMainContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanelMainContainer.DoubleBuffer = false;
            this.sysPanelMainContainer.IsCurledEdge = false;
            this.sysPanelMainContainer.Location = new System.Drawing.Point(0, 30);
            this.sysPanelMainContainer.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanelMainContainer.Movable = false;
            this.sysPanelMainContainer.Name = "sysPanelMainContainer";
            this.sysPanelMainContainer.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPanelMainContainer.Size = new System.Drawing.Size(719, 438);
            this.sysPanelMainContainer.TabIndex = 2;
            // 
            // sysTblMainBody
            // 
            this.sysTblMainBody.ColumnCount = 2;
            this.sysTblMainBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.sysTblMainBody.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.sysTblMainBody.Controls.Add(this.sysPnl_FolderTree, 0, 0);
            this.sysTblMainBody.Controls.Add(this.sysPnlExportControls, 1, 0);
            this.sysTblMainBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTblMainBody.Location = new System.Drawing.Point(0, 0);
            this.sysTblMainBody.Margin = new System.Windows.Forms.Padding(0);
            this.sysTblMainBody.Name = "sysTblMainBody";
            this.sysTblMainBody.RowCount = 1;
            this.sysTblMainBody.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTblMainBody.Size = new System.Drawing.Size(719, 438);
            this.sysTblMainBody.TabIndex = 0;
            // 
            // sysPnl_FolderTree
            // 
            this.sysPnl_FolderTree.Controls.Add(this.sysGroupBox1);
            this.sysPnl_FolderTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnl_FolderTree.DoubleBuffer = false;
            this.sysPnl_FolderTree.IsCurledEdge = false;
            this.sysPnl_FolderTree.Location = new System.Drawing.Point(0, 0);
            this.sysPnl_FolderTree.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnl_FolderTree.Movable = false;
            this.sysPnl_FolderTree.Name = "sysPnl_FolderTree";
            this.sysPnl_FolderTree.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnl_FolderTree.Size = new System.Drawing.Size(251, 438);
            this.sysPnl_FolderTree.TabIndex = 2;
            // 
            // sysGroupBox1
            // 
            this.sysGroupBox1.Controls.Add(this.sysTreeView_ExportList);
            this.sysGroupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGroupBox1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGroupBox1.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGroupBox1.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGroupBox1.Location = new System.Drawing.Point(0, 0);
            this.sysGroupBox1.Name = "sysGroupBox1";
            this.sysGroupBox1.Size = new System.Drawing.Size(251, 438);
            this.sysGroupBox1.TabIndex = 0;
            this.sysGroupBox1.TabStop = false;
            this.sysGroupBox1.Text = "Folder List";
            // 
            // sysTreeView_ExportList
            // 
            this.sysTreeView_ExportList.CheckBoxes = true;
            this.sysTreeView_ExportList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTreeView_ExportList.Location = new System.Drawing.Point(3, 18);
            this.sysTreeView_ExportList.Name = "sysTreeView_ExportList";
            this.sysTreeView_ExportList.ShowNodeToolTips = true;
            this.sysTreeView_ExportList.Size = new System.Drawing.Size(245, 417);
            this.sysTreeView_ExportList.TabIndex = 0;
            this.sysTreeView_ExportList.TextDrawMode = System.Windows.Forms.TreeViewDrawMode.Normal;
            this.sysTreeView_ExportList.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.sysTreeView_ExportList_AfterCheck);
            // 
            // sysPnlExportControls
            // 
            this.sysPnlExportControls.Controls.Add(this.sysTableLayoutPanel1);
            this.sysPnlExportControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlExportControls.DoubleBuffer = false;
            this.sysPnlExportControls.IsCurledEdge = false;
            this.sysPnlExportControls.Location = new System.Drawing.Point(251, 0);
            this.sysPnlExportControls.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnlExportControls.Movable = false;
            this.sysPnlExportControls.Name = "sysPnlExportControls";
            this.sysPnlExportControls.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnlExportControls.Size = new System.Drawing.Size(468, 438);
            this.sysPnlExportControls.TabIndex = 0;
            // 
            // sysTableLayoutPanel1
            // 
            this.sysTableLayoutPanel1.ColumnCount = 1;
            this.sysTableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sysTableLayoutPanel1.Controls.Add(this.sysPanel1, 0, 0);
            this.sysTableLayoutPanel1.Controls.Add(this.sysPnlControls, 0, 1);
            this.sysTableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysTableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysTableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysTableLayoutPanel1.Name = "sysTableLayoutPanel1";
            this.sysTableLayoutPanel1.RowCount = 2;
            this.sysTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.sysTableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.sysTableLayoutPanel1.Size = new System.Drawing.Size(468, 438);
            this.sysTableLayoutPanel1.TabIndex = 0;
            // 
            // sysPanel1
            // 
            this.sysPanel1.Controls.Add(this.sysGrpExportType);
            this.sysPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPanel1.DoubleBuffer = false;
            this.sysPanel1.IsCurledEdge = false;
            this.sysPanel1.Location = new System.Drawing.Point(0, 0);
            this.sysPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.sysPanel1.Movable = false;
            this.sysPanel1.Name = "sysPanel1";
            this.sysPanel1.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPanel1.Size = new System.Drawing.Size(468, 175);
            this.sysPanel1.TabIndex = 0;
            // 
            // sysGrpExportType
            // 
            this.sysGrpExportType.Controls.Add(this.sysDataGridViewExportOptionHolder);
            this.sysGrpExportType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysGrpExportType.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGrpExportType.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGrpExportType.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpExportType.Location = new System.Drawing.Point(0, 0);
            this.sysGrpExportType.Margin = new System.Windows.Forms.Padding(0);
            this.sysGrpExportType.Name = "sysGrpExportType";
            this.sysGrpExportType.Size = new System.Drawing.Size(468, 175);
            this.sysGrpExportType.TabIndex = 0;
            this.sysGrpExportType.TabStop = false;
            this.sysGrpExportType.Text = "Select Export Type";
            // 
            // sysDataGridViewExportOptionHolder
            // 
            this.sysDataGridViewExportOptionHolder.AllowSort = true;
            this.sysDataGridViewExportOptionHolder.AllowToolTipText = true;
            this.sysDataGridViewExportOptionHolder.AllowUserToAddRows = false;
            this.sysDataGridViewExportOptionHolder.AllowUserToDeleteRows = false;
            this.sysDataGridViewExportOptionHolder.AllowUserToResizeRows = false;
            this.sysDataGridViewExportOptionHolder.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridViewExportOptionHolder.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.sysDataGridViewExportOptionHolder.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.sysDataGridViewExportOptionHolder.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.AliceBlue;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.MidnightBlue;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.sysDataGridViewExportOptionHolder.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.sysDataGridViewExportOptionHolder.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.sysDataGridViewExportOptionHolder.ColumnHeadersVisible = false;
            this.sysDataGridViewExportOptionHolder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysDataGridViewExportOptionHolder.EnableHeadersVisualStyles = false;
            this.sysDataGridViewExportOptionHolder.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.sysDataGridViewExportOptionHolder.Location = new System.Drawing.Point(3, 18);
            this.sysDataGridViewExportOptionHolder.Margin = new System.Windows.Forms.Padding(0);
            this.sysDataGridViewExportOptionHolder.Name = "sysDataGridViewExportOptionHolder";
            this.sysDataGridViewExportOptionHolder.PagingSize = 0;
            this.sysDataGridViewExportOptionHolder.ReadOnly = true;
            this.sysDataGridViewExportOptionHolder.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.sysDataGridViewExportOptionHolder.RowHeadersVisible = false;
            this.sysDataGridViewExportOptionHolder.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.sysDataGridViewExportOptionHolder.Size = new System.Drawing.Size(462, 154);
            this.sysDataGridViewExportOptionHolder.StandardTab = true;
            this.sysDataGridViewExportOptionHolder.TabIndex = 0;
            this.sysDataGridViewExportOptionHolder.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sysDataGridViewExportOptionHolder_CellContentClick);
            this.sysDataGridViewExportOptionHolder.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.sysDataGridViewExportOptionHolder_CellMouseClick);
            this.sysDataGridViewExportOptionHolder.CellPainting += new System.Windows.Forms.DataGridViewCellPaintingEventHandler(this.sysDataGridViewExportOptionHolder_CellPainting);
            // 
            // sysPnlControls
            // 
            this.sysPnlControls.Controls.Add(this.lbldontExportEmptyFolderOption);
            this.sysPnlControls.Controls.Add(this.cb_singlepdf);
            this.sysPnlControls.Controls.Add(this.sysCheckBoxRemoveEmptyFolders);
            this.sysPnlControls.Controls.Add(this.linkLabelMaintainFolderHierarchy);
            this.sysPnlControls.Controls.Add(this.sysChkMergeVcard);
            this.sysPnlControls.Controls.Add(this.sysChkBxMaintainFolderHirarchy);
            this.sysPnlControls.Controls.Add(this.sysChkSkipSystemFolders);
            this.sysPnlControls.Controls.Add(this.sysBtnAdvSettings);
            this.sysPnlControls.Controls.Add(this.lnkLblSystemFolders);
            this.sysPnlControls.Controls.Add(this.sysChkUseOutlook);
            this.sysPnlControls.Controls.Add(this.sysGrpDestination);
            this.sysPnlControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sysPnlControls.DoubleBuffer = false;
            this.sysPnlControls.IsCurledEdge = false;
            this.sysPnlControls.Location = new System.Drawing.Point(0, 175);
            this.sysPnlControls.Margin = new System.Windows.Forms.Padding(0);
            this.sysPnlControls.Movable = false;
            this.sysPnlControls.Name = "sysPnlControls";
            this.sysPnlControls.PanelBorderColor = default(GalneVan.Tools.SysPanel.SysPanel.MyEnum);
            this.sysPnlControls.Size = new System.Drawing.Size(468, 263);
            this.sysPnlControls.TabIndex = 1;
            // 
            // lbldontExportEmptyFolderOption
            // 
            this.lbldontExportEmptyFolderOption.AutoSize = true;
            this.lbldontExportEmptyFolderOption.Enabled = false;
            this.lbldontExportEmptyFolderOption.ForeColor = System.Drawing.Color.Blue;
            this.lbldontExportEmptyFolderOption.Location = new System.Drawing.Point(185, 146);
            this.lbldontExportEmptyFolderOption.Name = "lbldontExportEmptyFolderOption";
            this.lbldontExportEmptyFolderOption.Size = new System.Drawing.Size(254, 13);
            this.lbldontExportEmptyFolderOption.TabIndex = 11;
            this.lbldontExportEmptyFolderOption.Text = " (To use, Uncheck Maintain Folder Hierarchy option)";
            this.lbldontExportEmptyFolderOption.Visible = false;
            // 
            // cb_singlepdf
            // 
            this.cb_singlepdf.AutoSize = true;
            this.cb_singlepdf.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cb_singlepdf.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.cb_singlepdf.ForeColor = System.Drawing.Color.MidnightBlue;
            this.cb_singlepdf.Location = new System.Drawing.Point(24, 170);
            this.cb_singlepdf.Name = "cb_singlepdf";
            this.cb_singlepdf.Size = new System.Drawing.Size(114, 17);
            this.cb_singlepdf.TabIndex = 10;
            this.cb_singlepdf.Text = "Create Single PDF";
            this.cb_singlepdf.UseVisualStyleBackColor = true;
            this.cb_singlepdf.Visible = false;
            // 
            // sysCheckBoxRemoveEmptyFolders
            // 
            this.sysCheckBoxRemoveEmptyFolders.AutoSize = true;
            this.sysCheckBoxRemoveEmptyFolders.Enabled = false;
            this.sysCheckBoxRemoveEmptyFolders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysCheckBoxRemoveEmptyFolders.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysCheckBoxRemoveEmptyFolders.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysCheckBoxRemoveEmptyFolders.Location = new System.Drawing.Point(24, 144);
            this.sysCheckBoxRemoveEmptyFolders.Name = "sysCheckBoxRemoveEmptyFolders";
            this.sysCheckBoxRemoveEmptyFolders.Size = new System.Drawing.Size(158, 17);
            this.sysCheckBoxRemoveEmptyFolders.TabIndex = 10;
            this.sysCheckBoxRemoveEmptyFolders.Text = "Don't Export Empty Folder";
            this.sysCheckBoxRemoveEmptyFolders.UseVisualStyleBackColor = true;
            this.sysCheckBoxRemoveEmptyFolders.Visible = false;
            this.sysCheckBoxRemoveEmptyFolders.CheckedChanged += new System.EventHandler(this.sysCheckBoxRemoveEmptyFolders_CheckedChanged);
            // 
            // linkLabelMaintainFolderHierarchy
            // 
            this.linkLabelMaintainFolderHierarchy.AutoSize = true;
            this.linkLabelMaintainFolderHierarchy.Location = new System.Drawing.Point(174, 242);
            this.linkLabelMaintainFolderHierarchy.Name = "linkLabelMaintainFolderHierarchy";
            this.linkLabelMaintainFolderHierarchy.Size = new System.Drawing.Size(19, 13);
            this.linkLabelMaintainFolderHierarchy.TabIndex = 9;
            this.linkLabelMaintainFolderHierarchy.TabStop = true;
            this.linkLabelMaintainFolderHierarchy.Text = "[?]";
            this.linkLabelMaintainFolderHierarchy.Visible = false;
            this.linkLabelMaintainFolderHierarchy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // sysChkMergeVcard
            // 
            this.sysChkMergeVcard.AutoSize = true;
            this.sysChkMergeVcard.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysChkMergeVcard.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkMergeVcard.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkMergeVcard.Location = new System.Drawing.Point(24, 190);
            this.sysChkMergeVcard.Name = "sysChkMergeVcard";
            this.sysChkMergeVcard.Size = new System.Drawing.Size(197, 17);
            this.sysChkMergeVcard.TabIndex = 8;
            this.sysChkMergeVcard.Text = "Merge Contacts in to single vCard";
            this.sysChkMergeVcard.UseVisualStyleBackColor = true;
            this.sysChkMergeVcard.CheckedChanged += new System.EventHandler(this.sysChkMergeVcard_CheckedChanged);
            // 
            // sysChkBxMaintainFolderHirarchy
            // 
            this.sysChkBxMaintainFolderHirarchy.AutoSize = true;
            this.sysChkBxMaintainFolderHirarchy.Checked = true;
            this.sysChkBxMaintainFolderHirarchy.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sysChkBxMaintainFolderHirarchy.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysChkBxMaintainFolderHirarchy.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkBxMaintainFolderHirarchy.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkBxMaintainFolderHirarchy.Location = new System.Drawing.Point(24, 239);
            this.sysChkBxMaintainFolderHirarchy.Name = "sysChkBxMaintainFolderHirarchy";
            this.sysChkBxMaintainFolderHirarchy.Size = new System.Drawing.Size(156, 17);
            this.sysChkBxMaintainFolderHirarchy.TabIndex = 7;
            this.sysChkBxMaintainFolderHirarchy.Text = "Maintain Folder Hierarchy";
            this.sysChkBxMaintainFolderHirarchy.UseVisualStyleBackColor = true;
            this.sysChkBxMaintainFolderHirarchy.CheckedChanged += new System.EventHandler(this.sysChkBxMaintainFolderHirarchy_CheckedChanged);
            // 
            // sysChkSkipSystemFolders
            // 
            this.sysChkSkipSystemFolders.AutoSize = true;
            this.sysChkSkipSystemFolders.Enabled = false;
            this.sysChkSkipSystemFolders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysChkSkipSystemFolders.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkSkipSystemFolders.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkSkipSystemFolders.Location = new System.Drawing.Point(24, 190);
            this.sysChkSkipSystemFolders.Name = "sysChkSkipSystemFolders";
            this.sysChkSkipSystemFolders.Size = new System.Drawing.Size(136, 17);
            this.sysChkSkipSystemFolders.TabIndex = 2;
            this.sysChkSkipSystemFolders.Text = "Ignore System Folders";
            this.sysChkSkipSystemFolders.UseVisualStyleBackColor = true;
            this.sysChkSkipSystemFolders.Visible = false;
            this.sysChkSkipSystemFolders.CheckedChanged += new System.EventHandler(this.sysChkSkipSystemFolders_CheckedChanged);
            // 
            // sysBtnAdvSettings
            // 
            this.sysBtnAdvSettings.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.sysBtnAdvSettings.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(228)))), ((int)(((byte)(237)))), ((int)(((byte)(254)))));
            this.sysBtnAdvSettings.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnAdvSettings.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnAdvSettings.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysBtnAdvSettings.Location = new System.Drawing.Point(342, 16);
            this.sysBtnAdvSettings.Name = "sysBtnAdvSettings";
            this.sysBtnAdvSettings.Size = new System.Drawing.Size(114, 24);
            this.sysBtnAdvSettings.TabIndex = 6;
            this.sysBtnAdvSettings.Text = "Adv. Settings...";
            this.sysBtnAdvSettings.UseVisualStyleBackColor = false;
            this.sysBtnAdvSettings.Click += new System.EventHandler(this.sysBtnAdvSettings_Click);
            // 
            // lnkLblSystemFolders
            // 
            this.lnkLblSystemFolders.AutoSize = true;
            this.lnkLblSystemFolders.Location = new System.Drawing.Point(164, 194);
            this.lnkLblSystemFolders.Name = "lnkLblSystemFolders";
            this.lnkLblSystemFolders.Size = new System.Drawing.Size(129, 13);
            this.lnkLblSystemFolders.ForeColor = System.Drawing.Color.MidnightBlue;
            this.lnkLblSystemFolders.TabIndex = 4;
            this.lnkLblSystemFolders.TabStop = true;
            this.lnkLblSystemFolders.Text = "What are system folders ?";
            this.lnkLblSystemFolders.Visible = false;
            this.lnkLblSystemFolders.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkLblSystemFolders_LinkClicked);
            // 
            // sysChkUseOutlook
            // 
            this.sysChkUseOutlook.AutoSize = true;
            this.sysChkUseOutlook.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysChkUseOutlook.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysChkUseOutlook.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysChkUseOutlook.Location = new System.Drawing.Point(24, 216);
            this.sysChkUseOutlook.Name = "sysChkUseOutlook";
            this.sysChkUseOutlook.Size = new System.Drawing.Size(326, 17);
            this.sysChkUseOutlook.TabIndex = 3;
            this.sysChkUseOutlook.Text = "Use Outlook (Requires outlook to be installed on machine)";
            this.sysChkUseOutlook.UseVisualStyleBackColor = true;
            this.sysChkUseOutlook.Visible = false;
            this.sysChkUseOutlook.CheckedChanged += new System.EventHandler(this.sysChkUseOutlook_CheckedChanged);
            // 
            // sysGrpDestination
            // 
            this.sysGrpDestination.Controls.Add(this.sysLabel1);
            this.sysGrpDestination.Controls.Add(this.sysBtnDestination);
            this.sysGrpDestination.Controls.Add(this.txtbxDestinationPath);
            this.sysGrpDestination.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysGrpDestination.ForeColor = System.Drawing.Color.MidnightBlue;
            this.sysGrpDestination.GroupBoxBorderColor = System.Drawing.Color.Empty;
            this.sysGrpDestination.Location = new System.Drawing.Point(3, 46);
            this.sysGrpDestination.Name = "sysGrpDestination";
            this.sysGrpDestination.Size = new System.Drawing.Size(460, 86);
            this.sysGrpDestination.TabIndex = 1;
            this.sysGrpDestination.TabStop = false;
            this.sysGrpDestination.Text = "Destination  ";
            // 
            // sysLabel1
            // 
            this.sysLabel1.AutoSize = true;
            this.sysLabel1.ForeColor = System.Drawing.Color.Red;
            this.sysLabel1.Location = new System.Drawing.Point(69, 1);
            this.sysLabel1.Movable = false;
            this.sysLabel1.Name = "sysLabel1";
            this.sysLabel1.Size = new System.Drawing.Size(12, 13);
            this.sysLabel1.TabIndex = 2;
            this.sysLabel1.Text = "*";
            // 
            // sysBtnDestination
            // 
            this.sysBtnDestination.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.sysBtnDestination.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sysBtnDestination.Location = new System.Drawing.Point(337, 32);
            this.sysBtnDestination.Name = "sysBtnDestination";
            this.sysBtnDestination.Size = new System.Drawing.Size(114, 23);
            this.sysBtnDestination.TabIndex = 1;
            this.sysBtnDestination.Text = "Browse";
            this.sysBtnDestination.UseVisualStyleBackColor = true;
            this.sysBtnDestination.Click += new System.EventHandler(this.sysBtnDestination_Click);
            // 
            // txtbxDestinationPath
            // 
            this.txtbxDestinationPath.BackColor = System.Drawing.Color.White;
            this.txtbxDestinationPath.CueText = null;
            this.txtbxDestinationPath.Location = new System.Drawing.Point(21, 32);
            this.txtbxDestinationPath.Name = "txtbxDestinationPath";
            this.txtbxDestinationPath.Size = new System.Drawing.Size(291, 22);
            this.txtbxDestinationPath.TabIndex = 0;
            this.txtbxDestinationPath.MouseEnter += new System.EventHandler(this.txtbxDestinationPath_MouseEnter);
            this.txtbxDestinationPath.MouseLeave += new System.EventHandler(this.txtbxDestinationPath_MouseLeave);
            this.txtbxDestinationPath.MouseHover += new System.EventHandler(this.ComboGridCommon_MouseHover);
            this.txtbxDestinationPath.Validated += new System.EventHandler(this.txtbxDestinationPath_Validated);
            // 
            // ExportOptionView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.LightSkyBlue;
            this.ClientSize = new System.Drawing.Size(719, 500);
            this.Controls.Add(this.sysTblLayPnl_Main);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExportOptionView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ExportOptionView";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.Load += new System.EventHandler(this.ExportOptionView_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HotKeyDownEvent);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.HotKeyPressEvent);
            this.sysTblLayPnl_Main.ResumeLayout(false);
            this.sysPnl_Title.ResumeLayout(false);
            this.sysPnl_Title.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sysTitleIcon)).EndInit();
            this.sysPnl_Bottom.ResumeLayout(false);
            this.sysPanelMainContainer.ResumeLayout(false);
            this.sysTblMainBody.ResumeLayout(false);
            this.sysPnl_FolderTree.ResumeLayout(false);
            this.sysGroupBox1.ResumeLayout(false);
            this.sysPnlExportControls.ResumeLayout(false);
            this.sysTableLayoutPanel1.ResumeLayout(false);
            this.sysPanel1.ResumeLayout(false);
            this.sysGrpExportType.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridViewExportOptionHolder)).EndInit();
            this.sysPnlControls.ResumeLayout(false);
            this.sysPnlControls.PerformLayout();
            this.sysGrpDestination.ResumeLayout(false);
            this.sysGrpDestination.PerformLayout();
            this.ResumeLayout(false);
        }

        private GalneVan.Tools.SysPanel.SysPanel sysPnl_Bottom;
        private GalneVan.Tools.SysPanel.SysPanel sysPnl_Title;
        private GalneVan.Tools.SysPictureBox.SysPictureBox sysTitleIcon;
        private GalneVan.Tools.SysLabel.SysLabel sysLblTitle;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblLayPnl_Main;
        private GalneVan.Tools.SysPanel.SysPanel sysPanelMainContainer;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTblMainBody;
        private GalneVan.Tools.SysPanel.SysPanel sysPnlExportControls;
        private GalneVan.Tools.SysButton.SysButton sysBtnCancle;
        private GalneVan.Tools.SysButton.SysButton sysBtnExport;
        private GalneVan.Tools.SysTableLayout.SysTableLayoutPanel sysTableLayoutPanel1;
        private GalneVan.Tools.SysPanel.SysPanel sysPanel1;
        private GalneVan.Tools.SysPanel.SysPanel sysPnlControls;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpDestination;
        private GalneVan.Tools.SysButton.SysButton sysBtnDestination;
        private GalneVan.Tools.SysTextBox.SysTextBox txtbxDestinationPath;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkUseOutlook;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkSkipSystemFolders;
        private System.Windows.Forms.LinkLabel lnkLblSystemFolders;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGrpExportType;
        private System.Windows.Forms.ImageList imageListFolders;
        private GalneVan.Tools.SysDataGridView.SysDataGridView sysDataGridViewExportOptionHolder;
        private GalneVan.Tools.SysButton.SysButton sysBtnNext;
        private GalneVan.Tools.SysButton.SysButton sysBtnAdvSettings;
        private GalneVan.Tools.SysButton.SysButton sysBtnBack;
        private GalneVan.Tools.SysPanel.SysPanel sysPnl_FolderTree;
        private GalneVan.Tools.SysGroupBox.SysGroupBox sysGroupBox1;
        public GalneVan.Tools.SysTreeView.SysTreeView sysTreeView_ExportList;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkBxMaintainFolderHirarchy;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysChkMergeVcard;
        private GalneVan.Tools.SysLabel.SysLabel sysLabel1;
        private System.Windows.Forms.LinkLabel linkLabelMaintainFolderHierarchy;
        private GalneVan.Tools.SysCheckBox.SysCheckBox sysCheckBoxRemoveEmptyFolders;
        public System.Windows.Forms.CheckBox cb_singlepdf;
        private System.Windows.Forms.Label lbldontExportEmptyFolderOption;
    }
}
