using System;
using System.Data;
using GalneVan.Tools.SysGridView2.Model;

namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Keeps two pages of rows from a DataRetriever for the virtual grid. A row outside both pages
	/// loads its page in place of the page farther from it.
	/// </summary>
	public class Cache
	{
		private class DataPage
		{
			public DataTable Table;
			public int LowestIndex;
		}

		private readonly DataRetriever m_dataSupply;
		private readonly int m_rowsPerPage;
		private readonly DataPage[] m_cachePages = new DataPage[2];

		public Cache(DataRetriever dataSupplier, int rowsPerPage)
			: this(dataSupplier, rowsPerPage, null)
		{
		}

		public Cache(DataRetriever dataSupplier, int rowsPerPage, FilterParams filterParams)
		{
			m_dataSupply = dataSupplier;
			m_rowsPerPage = rowsPerPage;
			m_cachePages[0] = LoadPage(0, filterParams);
		}

		/// <summary>
		/// The value at rowIndex, columnIndex (null for a database NULL or a row past the end).
		/// </summary>
		public object RetrieveElement(int rowIndex, int columnIndex, FilterParams filterParams)
		{
			DataPage page = FindPage(rowIndex);

			if (page == null)
			{
				page = LoadPage(rowIndex - (rowIndex % m_rowsPerPage), filterParams);
				int replace = (m_cachePages[1] == null) ? 1 :
					(Math.Abs(m_cachePages[0].LowestIndex - rowIndex) > Math.Abs(m_cachePages[1].LowestIndex - rowIndex) ? 0 : 1);
				m_cachePages[replace] = page;
			}

			int row = rowIndex - page.LowestIndex;
			if (row >= page.Table.Rows.Count)
			{
				return null;
			}

			object value = page.Table.Rows[row][columnIndex];
			return value == DBNull.Value ? null : value;
		}

		private DataPage FindPage(int rowIndex)
		{
			foreach (DataPage page in m_cachePages)
			{
				if (page != null && rowIndex >= page.LowestIndex && rowIndex < page.LowestIndex + m_rowsPerPage)
				{
					return page;
				}
			}
			return null;
		}

		private DataPage LoadPage(int lowerPageBoundary, FilterParams filterParams)
		{
			return new DataPage { Table = m_dataSupply.SupplyPageOfData(lowerPageBoundary, m_rowsPerPage, filterParams), LowestIndex = lowerPageBoundary };
		}
	}
}
