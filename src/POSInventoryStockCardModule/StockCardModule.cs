/*
 * Builds the material lists that fill the blank stock count forms. A caller takes the empty
 * three-column table from StockCountColumn and passes it to the daily, weekly or monthly method,
 * which fills it with the store's list for type 1, 2 or 3. The table is filled in place, and the
 * same instance is returned.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace POSInventoryStockCardModule
{
	/// <summary>
	/// The store's material lists for the blank count forms. The dates and the trailing options
	/// (the page passes 1, 1, 1, 1, "1") choose nothing: the form lists the materials alone.
	/// </summary>
	public static class StockCardModule
	{
		private const int DAILY_LIST = 1;
		private const int WEEKLY_LIST = 2;
		private const int MONTHLY_LIST = 3;

		/// <summary>
		/// Neither argument is used; the table only defines the columns that the fill query must
		/// match.
		/// </summary>
		public static DataTable StockCountColumn(CDBUtil dbUtil, MySqlConnection conn)
		{
			var table = new DataTable();
			// Fill maps result columns to these by name, so the names must match the query's
			// columns, including the StockCountUnitName alias.
			table.Columns.Add("MaterialCode");
			table.Columns.Add("MaterialName");
			table.Columns.Add("StockCountUnitName");
			return table;
		}

		public static DataTable DailyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable table,
		                                                  int inventoryId, DateTime date, int option1, int option2,
		                                                  int option3, int option4, string option5)
		{
			return fillStockCountList(conn, table, inventoryId, DAILY_LIST);
		}

		public static DataTable WeeklyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable table,
		                                                   int inventoryId, DateTime startDate, DateTime endDate,
		                                                   int option1, int option2, int option3, int option4,
		                                                   string option5)
		{
			return fillStockCountList(conn, table, inventoryId, WEEKLY_LIST);
		}

		public static DataTable MonthlyStockCountViewDetail(CDBUtil dbUtil, MySqlConnection conn, DataTable table,
		                                                    int inventoryId, DateTime startDate, DateTime endDate,
		                                                    int option1, int option2, int option3, int option4,
		                                                    string option5)
		{
			return fillStockCountList(conn, table, inventoryId, MONTHLY_LIST);
		}

		private static DataTable fillStockCountList(MySqlConnection conn, DataTable table, int inventoryId,
		                                            int stockType)
		{
			// Rows come only from the store's list for the requested type, sorted by material
			// code; a store with no list for that type leaves the table with its columns and no
			// rows.
			var command = new MySqlCommand(" SELECT m.MaterialCode, m.MaterialName, u.UnitName AS StockCountUnitName" +
			                               " FROM StockCountMaterial s INNER JOIN Materials m ON s.MaterialID=m.MaterialID" +
			                               " INNER JOIN Units u ON s.UnitID=u.UnitID" +
			                               " WHERE s.ShopID=@inventoryId AND s.StockType=@stockType" +
			                               " ORDER BY m.MaterialCode", conn);
			command.Parameters.AddWithValue("@inventoryId", inventoryId);
			command.Parameters.AddWithValue("@stockType", stockType);
			// Fill adds rows to the table passed in, so filling the same table twice leaves both
			// sets of rows in it.
			new MySqlDataAdapter(command).Fill(table);
			return table;
		}
	}
}
