namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Where SysDataGridView2 takes its rows from: DATA, a DataTable filled by the host through
	/// event_LoadVirtulRow_Gridview; DATABASE, a database table read page by page.
	/// </summary>
	public enum Mode
	{
		DATA,
		DATABASE
	}
}
