/*
 * Reads the lines of one saved stock count document into Material objects. The daily, weekly and
 * monthly methods differ only in the document type number they pass (1, 2 or 3) to one shared
 * query. Each ignores its CDBUtil argument and runs on the connection it is given, which must
 * already be open and stays open afterwards for the caller to close.
 */
using System.Collections.Generic;
using MySql.Data.MySqlClient;
using POSMySQL.POSControl;

namespace InventoryStockCount
{
	public class StockCountHistory
	{
		private const int DAILY_COUNT_DOCUMENT = 1;
		private const int WEEKLY_COUNT_DOCUMENT = 2;
		private const int MONTHLY_COUNT_DOCUMENT = 3;

		public List<Material> stockCountDailyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn, int inventoryId,
		                                                   int documentId, bool isApprove)
		{
			return historyDetail(conn, DAILY_COUNT_DOCUMENT, inventoryId, documentId, isApprove);
		}

		public List<Material> stockCountWeeklyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn, int inventoryId,
		                                                    int documentId, bool isApprove)
		{
			return historyDetail(conn, WEEKLY_COUNT_DOCUMENT, inventoryId, documentId, isApprove);
		}

		public List<Material> stockCountMonthlyHistoryDetail(CDBUtil dbUtil, MySqlConnection conn, int inventoryId,
		                                                     int documentId, bool isApprove)
		{
			return historyDetail(conn, MONTHLY_COUNT_DOCUMENT, inventoryId, documentId, isApprove);
		}

		/// <summary>
		/// Lines of one count document of this store and type, by material code: the approved lines
		/// when isApprove, else the draft lines.
		/// </summary>
		private List<Material> historyDetail(MySqlConnection conn, int documentTypeId, int inventoryId,
		                                     int documentId, bool isApprove)
		{
			// Document and line are joined on both DocumentID and ShopID, and all four filters
			// must match. A document of another type, another store or the other approval state
			// yields an empty list rather than an error.
			string sql = " SELECT m.MaterialCode, m.MaterialName, u.UnitName, d.BalanceAmount, d.CountAmount" +
			             " FROM Document a INNER JOIN DocDetail d ON a.DocumentID=d.DocumentID AND a.ShopID=d.ShopID" +
			             " INNER JOIN Materials m ON d.MaterialID=m.MaterialID INNER JOIN Units u ON d.UnitID=u.UnitID" +
			             " WHERE a.DocumentID=@documentId AND a.ShopID=@inventoryId" +
			             " AND a.DocumentTypeID=@documentTypeId AND d.IsApproved=@isApprove ORDER BY m.MaterialCode";
			var command = new MySqlCommand(sql, conn);
			command.Parameters.AddWithValue("@documentId", documentId);
			command.Parameters.AddWithValue("@inventoryId", inventoryId);
			command.Parameters.AddWithValue("@documentTypeId", documentTypeId);
			// The bool is bound to IsApproved, so true selects the approved lines and false the
			// draft lines of the same document.
			command.Parameters.AddWithValue("@isApprove", isApprove);
			var listResult = new List<Material>();
			MySqlDataReader reader = command.ExecuteReader();
			while (reader.Read())
			{
				var model = new Material();
				model.MaterialCode = reader.GetString("MaterialCode");
				model.MaterialName = reader.GetString("MaterialName");
				model.MaterialUnitName = reader.GetString("UnitName");
				// The line's balance goes into ProductDiscountAmount, which is the value
				// subtracted below.
				model.ProductDiscountAmount = reader.GetDecimal("BalanceAmount");
				model.MaterialAmount = reader.GetDecimal("CountAmount");
				// The difference is the counted amount less the balance: counted 17, balance 20
				// gives -3, and counted 12, balance 10 gives 2.
				model.DiffAmount = model.MaterialAmount - model.ProductDiscountAmount;
				listResult.Add(model);
			}
			// The reader is closed before returning so the same connection can run its next
			// command.
			reader.Close();
			return listResult;
		}
	}
}
