namespace GalneVan.Tools.SysGridView2.Enumerators
{
	/// <summary>
	/// Sort order of a DATABASE mode query.
	/// </summary>
	public enum SortOrder
	{
		asc,
		desc
	}
}
