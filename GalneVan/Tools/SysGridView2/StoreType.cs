namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Kind of database behind the grid in DATABASE mode.
	/// </summary>
	public enum StoreType
	{
		SQLITE
	}
}
