namespace GalneVan.Tools.SysGridView2.Model
{
	/// <summary>
	/// Table, filter (an SQL condition) and sort column of a DATABASE mode query.
	/// </summary>
	public class FilterParams
	{
		public string TableName { get; set; }

		public string Filter { get; set; }

		public SortColumn Sort_Columns { get; set; } = new SortColumn();
	}
}
