using System;
using System.Data;
using Mono.Data.Sqlite;
using GalneVan.Tools.SysGridView2.Enumerators;
using GalneVan.Tools.SysGridView2.Model;

namespace GalneVan.Tools.SysGridView2
{
	/// <summary>
	/// Reads one table of a SQLite database for the DATABASE mode grid: its columns, the number of
	/// rows that pass the filter, and pages of rows in the requested order.
	/// </summary>
	public class DataRetriever
	{
		private readonly string m_connectionString;
		private readonly FilterParams m_filterParams;
		private DataColumnCollection m_columns;

		public DataRetriever(string connectionString, FilterParams filterParams)
		{
			m_connectionString = connectionString;
			m_filterParams = filterParams;
		}

		/// <summary>
		/// The table's columns, read once.
		/// </summary>
		public DataColumnCollection Columns
		{
			get
			{
				if (m_columns == null)
				{
					DataTable table = new DataTable();
					using (SqliteConnection connection = new SqliteConnection(m_connectionString))
					using (SqliteCommand command = new SqliteCommand("SELECT * FROM " + From(m_filterParams) + " LIMIT 0", connection))
					using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
					{
						adapter.Fill(table);
					}
					m_columns = table.Columns;
				}
				return m_columns;
			}
		}

		/// <summary>
		/// Rows that pass the current filter; counted on each call, as the filter can change.
		/// </summary>
		public int RowCount
		{
			get
			{
				using (SqliteConnection connection = new SqliteConnection(m_connectionString))
				using (SqliteCommand command = new SqliteCommand("SELECT COUNT(*) FROM " + From(m_filterParams) + Where(m_filterParams), connection))
				{
					connection.Open();
					return Convert.ToInt32(command.ExecuteScalar());
				}
			}
		}

		/// <summary>
		/// The rows from lowerPageBoundary on, at most rowsPerPage of them, with the filter and sort
		/// of filterParams (of this retriever's own when null).
		/// </summary>
		public DataTable SupplyPageOfData(int lowerPageBoundary, int rowsPerPage, FilterParams filterParams)
		{
			FilterParams query = filterParams ?? m_filterParams;
			string orderBy = string.Empty;

			if (!string.IsNullOrEmpty(query.Sort_Columns.ColumnName))
			{
				orderBy = " ORDER BY " + Quote(query.Sort_Columns.ColumnName) + (query.Sort_Columns.sortorder == SortOrder.desc ? " DESC" : " ASC");
			}

			DataTable table = new DataTable();
			using (SqliteConnection connection = new SqliteConnection(m_connectionString))
			using (SqliteCommand command = new SqliteCommand("SELECT * FROM " + From(query) + Where(query) + orderBy + " LIMIT @limit OFFSET @offset", connection))
			using (SqliteDataAdapter adapter = new SqliteDataAdapter(command))
			{
				command.Parameters.AddWithValue("@limit", rowsPerPage);
				command.Parameters.AddWithValue("@offset", lowerPageBoundary);
				adapter.Fill(table);
			}
			return table;
		}

		private static string From(FilterParams query)
		{
			return Quote(query.TableName);
		}

		private static string Where(FilterParams query)
		{
			return string.IsNullOrEmpty(query.Filter) ? string.Empty : " WHERE " + query.Filter;
		}

		private static string Quote(string name)
		{
			return "[" + name + "]";
		}
	}
}
