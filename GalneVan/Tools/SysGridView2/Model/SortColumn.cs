using GalneVan.Tools.SysGridView2.Enumerators;

namespace GalneVan.Tools.SysGridView2.Model
{
	/// <summary>
	/// Column a DATABASE mode query is sorted on (none while ColumnName is empty).
	/// </summary>
	public class SortColumn
	{
		public string ColumnName { get; set; }

		public SortOrder sortorder { get; set; }
	}
}
