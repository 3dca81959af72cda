namespace GalneVan.Tools.SysGridView2.Model
{
	/// <summary>
	/// Date range picked for a date column's filter.
	/// </summary>
	public class DateFilterParams
	{
		public string ColumnName { get; set; }

		public string DateFormat { get; set; }

		public string From_Date { get; set; }

		public string To_Date { get; set; }
	}
}
