/*
 * This page turns one inventory's stock-count lines into a PDF and writes it straight into the
 * HTTP response. Page_Load opens a database connection, copies the query-string values into
 * fields, and builds number and date formatting for the language. It then calls getStockHistory.
 * That method gets the document header from getHistory when docId is not zero. It takes the lines
 * from either the saved history or the stock-card module, depending on stockType and crForm, and
 * fills a string table. It loads the matching report file, sets every report parameter and
 * exports. Page_Unload releases the connection and the report that these steps share.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using InventoryStockCount;
using MySql.Data.MySqlClient;
using POSInventoryStockCardModule;
using POSMySQL.POSControl;

#endregion

public partial class Inventory_Report_CrStockCountHistory : System.Web.UI.Page
{
	#region Attribute

	/// <summary>
	/// getStockHistory compares the "stockType" query value against these codes. Any other value
	/// matches no case, so the list stays empty and nothing is exported.
	/// </summary>
	public const string DAILY_STOCK = "1";
	public const string WEEKLY_STOCK = "2";
	public const string MONTHLY_STOCK = "3";

	/// <summary>
	/// Server.MapPath resolves these file names, so the files are looked up relative to the page.
	/// The "-EN" files are chosen only when langId is "1".
	/// </summary>
	public const string CR_FILE_NAME_TH = "CrStockHistory.rpt";
	public const string CR_FILE_NAME_EN = "CrStockHistory-EN.rpt";

	/// <summary>
	/// The stock-form report files are loaded when crForm is anything other than "1".
	/// </summary>
	public const string CR_STOCK_FORM_EN = "CrStockForm-EN.rpt";
	public const string CR_STOCK_FORM = "CrStockForm.rpt";

	/// <summary>
	/// The table keeps these six columns as default string columns, so quantities are formatted
	/// before they are stored. dataTableToList also reads COLUMN_CODE and COLUMN_NAME from the
	/// module's table.
	/// </summary>
	public const string TABLE_NAME = "StockCountHistory";
	public const string COLUMN_CODE = "MaterialCode";
	public const string COLUMN_NAME = "MaterialName";
	public const string COLUMN_BALANCE = "Balance";
	public const string COLUMN_COUNT = "Count";
	public const string COLUMN_DIFF = "Diff";
	public const string COLUMN_UNIT = "Unit";

	/// <summary>
	/// Every export sets all of these parameters. Without a document, the header ones receive empty
	/// strings.
	/// </summary>
	public const string HEADER_PARAM = "header";
	public const string INVENTORY_PARAM = "inventory";
	public const string DOCUMENT_NO_PARAM = "document_no";
	public const string REMARK_PARAM = "remark";
	public const string COUNT_DATE_PARAM = "count_date";
	public const string APPROVE_DATE_PARAM = "approve_date";
	public const string COUNT_STAFF_PARAM = "count_staff";
	public const string UPDATE_STAFF_PARAM = "update_staff";
	public const string APPROVE_STAFF_PARAM = "approve_staff";
	public const string CANCEL_STAFF_PARAM = "cancel_staff";

	/// <summary>
	/// The history report uses these header texts only when langId is exactly "2".
	/// </summary>
	private const string HEAD_DAILY_TH = "ประวัติการนับสต๊อกรายวัน";
	private const string HEAD_WEEKLY_TH = "ประวัติการนับสต๊อกรายสัปดาห์";
	private const string HEAD_MONTHLY_TH = "ประวัติการนับสต๊อกรายเดือน";

	private const string HEAD_DAILY_EN = "Daily Stock History";
	private const string HEAD_WEEKLY_EN = "Weekly Stock History";
	private const string HEAD_MONTHLY_EN = "Monthly Stock History";

	/// <summary>
	/// The stock-form report uses these header texts only when langId is exactly "2". Any other
	/// language value gets the matching text in the other set.
	/// </summary>
	private const string HEAD_FORM_DAILY_TH = "ฟอร์มนับสต๊อกรายวัน";
	private const string HEAD_FORM_DAILY_EN = "Daily Stock Form";

	private const string HEAD_FORM_WEEKLY_TH = "ฟอร์มนับสต๊อกรายสัปดาห์";
	private const string HEAD_FORM_WEEKLY_EN = "Weekly Stock Form";

	private const string HEAD_FORM_MONTH_TH = "ฟอร์มนับสต๊อกรายเดือน";
	private const string HEAD_FORM_MONTH_EN = "Monthly Stock Form";

	protected CrystalDecisions.Web.CrystalReportViewer CrReport;
	protected System.Web.UI.HtmlControls.HtmlForm form1;

	/// <summary>
	/// conn is opened in Page_Load, shared by every query on the page, and closed in Page_Unload.
	/// </summary>
	private CDBUtil dbUtil;
	private MySqlConnection conn;
	private FormatClass formatClass;
	private UtilityFunction posUtil;
	private CultureInfo culture;
	private StockCountHistory history;
	/// <summary>
	/// cryRpt stays null unless at least one row is exported. Page_Unload checks for that before
	/// closing it.
	/// </summary>
	private ReportDocument cryRpt;

	/// <summary>
	/// Page_Load overwrites all of these from the query string, so the initial values never reach
	/// the report. A missing key makes a field null.
	/// </summary>
	private string stockType = DAILY_STOCK;
	private string langId = "1";
	private string documentId;
	private string inventoryId = "1";
	private string inventoryName = "";
	/// <summary>
	/// Only getMonthlyStock reads these two values, which happens for monthly stock when crForm is
	/// not "1".
	/// </summary>
	private string yearParam;
	private string monthParam;
	private string crFormToUse = "1";

	#endregion

	protected void Page_Load(object sender, EventArgs e)
	{
		// The connection must exist before FormatParam, which receives it. The culture must exist
		// before any quantity or date is formatted in getStockHistory or getHistory.
		dbUtil = new CDBUtil();
		conn = dbUtil.EstablishConnection();
		history = new StockCountHistory();

		stockType = Request.QueryString["stockType"];
		langId = Request.QueryString["langId"];
		documentId = Request.QueryString["docId"];
		inventoryId = Request.QueryString["invId"];
		inventoryName = Request.QueryString["invName"];
		crFormToUse = Request.QueryString["crForm"];
		yearParam = Request.QueryString["year"];
		monthParam = Request.QueryString["month"];

		formatClass = new FormatClass();
		posUtil = new UtilityFunction();
		// Convert.ToInt32 turns a missing langId into 0, and a non-numeric one throws
		// FormatException.
		posUtil.FormatParam(ref formatClass, Convert.ToInt32(langId), conn);
		culture = new CultureInfo(formatClass.CultureString);
		createDataTable();
		getStockHistory();
	}

	/// <summary>
	/// The connection opened in Page_Load and the report exported from it are closed here, after
	/// the response has been written.
	/// </summary>
	protected void Page_Unload(object sender, EventArgs e)
	{
		conn.Close();
		if (cryRpt != null)
		{
			cryRpt.Close();
			cryRpt.Dispose();
		}
	}

	/// <summary>
	/// Builds the module's column layout, then asks the module to fill it for the inventory at the
	/// current moment.
	/// </summary>
	private DataTable getDailyStock()
	{
		DataTable tableDetail = StockCardModule.StockCountColumn(dbUtil, conn);
		return StockCardModule.DailyStockCountViewDetail(dbUtil, conn, tableDetail,
		                                                 Int32.Parse(inventoryId), DateTime.Now, 1, 1, 1, 1, "1");
	}

	private DataTable getWeeklyStock()
	{
		// The range runs from midnight on the first of the current month up to now. If today is
		// the 17th, the range covers the 1st through the current time on the 17th.
		var startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
		DateTime endDate = DateTime.Now;
		DataTable tableDetail = StockCardModule.StockCountColumn(dbUtil, conn);
		return StockCardModule.WeeklyStockCountViewDetail(dbUtil, conn,
		                                                  tableDetail, Int32.Parse(inventoryId), startDate, endDate, 1, 1, 1, 1, "1");
	}

	private DataTable getMonthlyStock()
	{
		// A non-numeric year or month throws FormatException. A month outside 1 to 12 makes the
		// DateTime constructor throw.
		int year = Int32.Parse(yearParam);
		int month = Int32.Parse(monthParam);

		var startDate = new DateTime(year, month, 1);
		// The last day comes from DaysInMonth. For example, month 2 of a leap year gives day 29.
		// The end time is midnight at the start of that day.
		var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month));
		DataTable tableDetail = StockCardModule.StockCountColumn(dbUtil, conn);
		return StockCardModule.MonthlyStockCountViewDetail(dbUtil, conn, tableDetail,
		                                                   Int32.Parse(inventoryId), startDate, endDate, 1, 1, 1, 1, "1");
	}

	/// <summary>
	/// Copies only code, name and unit into each Material. The quantity properties read later for
	/// Balance, Count and Diff are not set here, so they keep whatever a new Material starts with.
	/// </summary>
	private List<Material> dataTableToList(DataTable dtStockCount)
	{
		var listResult = new List<Material>();
		foreach (DataRow row in dtStockCount.Rows)
		{
			var model = new Material();
			model.MaterialCode = row[COLUMN_CODE].ToString();
			model.MaterialName = row[COLUMN_NAME].ToString();
			// The unit comes from the module's "StockCountUnitName" column, not from COLUMN_UNIT.
			model.MaterialUnitName = row["StockCountUnitName"].ToString();
			listResult.Add(model);
		}

		return listResult;
	}

	private void getStockHistory()
	{
		var listHistory = new List<Material>();
		var data = new HistoryData();
		bool isApprove = false;

		// docId must be present and numeric, since Int32.Parse throws otherwise. Zero means no
		// document, so isApprove stays false.
		if (Int32.Parse(documentId) != 0)
		{
			data = getHistory();
			// isApprove is true only for status 2. It is passed to the saved-history lookups
			// below.
			isApprove = (data.DocumentStatus == 2);
		}
		else
		{
			// With no document, every header parameter becomes an empty string.
			data.Remark = "";
			data.DocumentNo = "";
			data.CountDate = "";
			data.ApproveDate = "";
			data.CountStaff = "";
			data.UpdateStaff = "";
			data.ApproveStaff = "";
			data.CancelStaff = "";
		}

		// The export name is the type prefix plus the formatted approve date. Without an approve
		// date, a daily export is named just "daily_".
		string fileName = "";
		switch (stockType)
		{
			case DAILY_STOCK:
				fileName = "daily_" + data.ApproveDate;
				// crForm "1" reads the document's saved lines. Any other value builds the list
				// from the stock-card module's current figures.
				if (crFormToUse.Equals("1"))
				{
					listHistory = history.stockCountDailyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId),
					                                                   Convert.ToInt32(documentId), isApprove);
				}
				else
				{
					DataTable tableDetail = getDailyStock();
					listHistory = dataTableToList(tableDetail);
				}
				break;
			case WEEKLY_STOCK:
				fileName = "weekly_" + data.ApproveDate;
				if (crFormToUse.Equals("1"))
				{
					listHistory = history.stockCountWeeklyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId),
					                                                    Convert.ToInt32(documentId), isApprove);
				}
				else
				{
					DataTable tableDetail = getWeeklyStock();
					listHistory = dataTableToList(tableDetail);
				}
				break;
			case MONTHLY_STOCK:
				fileName = "monthly_" + data.ApproveDate;
				if (crFormToUse.Equals("1"))
				{
					listHistory = history.stockCountMonthlyHistoryDetail(dbUtil, conn, Convert.ToInt32(inventoryId),
					                                                     Convert.ToInt32(documentId), isApprove);
				}
				else
				{
					DataTable tableDetail = getMonthlyStock();
					listHistory = dataTableToList(tableDetail);
				}
				break;
		}

		// An empty list skips the report entirely, so the response carries no PDF.
		if (listHistory.Count > 0)
		{
			// A fresh table is built for each export, so rows never build up across calls.
			DataTable posDataTable = createDataTable();
			foreach (var material in listHistory)
			{
				DataRow row = posDataTable.NewRow();
				row[COLUMN_CODE] = material.MaterialCode;
				row[COLUMN_NAME] = material.MaterialName;
				// Balance comes from ProductDiscountAmount and Count from MaterialAmount. Both use
				// MaterialQtyFormat in the page culture.
				row[COLUMN_BALANCE] = material.ProductDiscountAmount.ToString(formatClass.MaterialQtyFormat, culture);
				row[COLUMN_COUNT] = material.MaterialAmount.ToString(formatClass.MaterialQtyFormat, culture);

				var diff = material.DiffAmount;
				var value = diff.ToString(formatClass.MaterialQtyFormat, culture);
				// Only positive differences get an explicit sign. With a format of "0.00", 2.5
				// becomes "+2.50", -2.5 keeps its own minus as "-2.50", and 0 stays "0.00".
				if (diff > 0)
				{
					value = "+" + diff.ToString(formatClass.MaterialQtyFormat, culture);
				}
				row[COLUMN_DIFF] = value;
				row[COLUMN_UNIT] = material.MaterialUnitName;
				posDataTable.Rows.Add(row);
			}

			// The data set holds just this one table, and SetDataSource receives the whole set.
			DataSet dataset = createDataSet();
			dataset.Tables.Add(posDataTable);

			cryRpt = new ReportDocument();
			// The report file follows langId "1" versus anything else. The header below follows
			// langId "2" versus anything else, so other values can pair a non-EN file with the
			// other-set header.
			if (langId.Equals("1"))
			{
				if (crFormToUse.Equals("1"))
				{
					cryRpt.Load(Server.MapPath(CR_FILE_NAME_EN));
				}
				else
				{
					cryRpt.Load(Server.MapPath(CR_STOCK_FORM_EN));
				}
			}
			else
			{
				if (crFormToUse.Equals("1"))
				{
					cryRpt.Load(Server.MapPath(CR_FILE_NAME_TH));
				}
				else
				{
					cryRpt.Load(Server.MapPath(CR_STOCK_FORM));
				}
			}
			
			// Parameters are set after the data source, and the header is set last, inside the
			// switch below.
			cryRpt.SetDataSource(dataset);
			cryRpt.SetParameterValue(INVENTORY_PARAM, inventoryName);
			cryRpt.SetParameterValue(REMARK_PARAM, data.Remark);
			cryRpt.SetParameterValue(DOCUMENT_NO_PARAM, data.DocumentNo);
			cryRpt.SetParameterValue(COUNT_DATE_PARAM, data.CountDate);
			cryRpt.SetParameterValue(APPROVE_DATE_PARAM, data.ApproveDate);
			cryRpt.SetParameterValue(COUNT_STAFF_PARAM, data.CountStaff);
			cryRpt.SetParameterValue(UPDATE_STAFF_PARAM, data.UpdateStaff);
			cryRpt.SetParameterValue(APPROVE_STAFF_PARAM, data.ApproveStaff);
			cryRpt.SetParameterValue(CANCEL_STAFF_PARAM, data.CancelStaff);
			// The stock type is checked again here to pick the header. This switch has no default,
			// and an unmatched type never reaches this point because its list is empty.
			switch (stockType)
			{
				case DAILY_STOCK:
					if (crFormToUse.Equals("1"))
					{
						if (!langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_DAILY_EN);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_DAILY_TH);
						}
					}
					else
					{
						if (langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_DAILY_TH);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_DAILY_EN);
						}
					}
					break;
				case WEEKLY_STOCK:
					if (crFormToUse.Equals("1"))
					{
						if (!langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_WEEKLY_EN);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_WEEKLY_TH);
						}
					}
					else
					{
						if (langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_WEEKLY_TH);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_WEEKLY_EN);
						}
					}
					break;
				case MONTHLY_STOCK:
					if (crFormToUse.Equals("1"))
					{
						if (!langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_MONTHLY_EN);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_MONTHLY_TH);
						}
					}
					else
					{
						if (langId.Equals("2"))
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_MONTH_TH);
						}
						else
						{
							cryRpt.SetParameterValue(HEADER_PARAM, HEAD_FORM_MONTH_EN);
						}
					}
					break;
			}
			// The PDF is written inline (not as an attachment), using fileName as its name.
			cryRpt.ExportToHttpResponse(ExportFormatType.PortableDocFormat, Response, false, fileName);
		}
	}

	/// <summary>
	/// Returns an empty DataSet for getStockHistory to add its single table to.
	/// </summary>
	private DataSet createDataSet()
	{
		var dataset = new DataSet();
		return dataset;
	}

	/// <summary>
	/// Loads one document's header for this store. Each staff name is first name plus last name.
	/// The document header text is looked up in the current language. Every missing value becomes
	/// an empty string. If no row matches, the string fields stay empty and the status stays 0.
	/// </summary>
	private HistoryData getHistory()
	{
		var data = new HistoryData();
		string sql = (" SELECT DocumentStatus, DocumentTypeID, DocumentYear, DocumentMonth, DocumentNumber," +
		              " InsertDate, ApproveDate, Remark," +
		              " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName)" +
		              " FROM Staffs WHERE a.InputBy=StaffID) AS InputStaff," +
		              " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName)" +
		              " FROM Staffs WHERE a.UpdateBy=StaffID) AS UpdateStaff," +
		              " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName)" +
		              " FROM Staffs WHERE a.ApproveBy=StaffID) AS ApproveStaff," +
		              " (SELECT CONCAT(StaffFirstName, ' ', StaffLastName)" +
		              " FROM Staffs WHERE a.VoidBy=StaffID) AS CancelStaff," +
		              " (SELECT DocumentTypeHeader" +
		              " FROM DocumentType WHERE a.DocumentTypeID=DocumentTypeID" +
		              " AND a.ShopID=ShopID AND LangID=@langId) AS DocumentHeader FROM Document a" +
		              " WHERE DocumentID=@documentId AND ShopID=@inventoryId");

		// The three values are bound as strings. Only the first matching row is read, and the
		// reader is closed before returning.
		var commandDoc = new MySqlCommand(sql, conn);
		commandDoc.Parameters.AddWithValue("@langId", langId);
		commandDoc.Parameters.AddWithValue("@documentId", documentId);
		commandDoc.Parameters.AddWithValue("@inventoryId", inventoryId);
		MySqlDataReader readerDoc = commandDoc.ExecuteReader();
		if (readerDoc.Read())
		{
			data.DocumentStatus = readerDoc.GetInt32("DocumentStatus");

			// The document number is built only when all four parts are present. For example,
			// header "SC", year 5, month 3 and number 57 give "SC0503/000057". A four-digit year
			// keeps all four digits under {0:00}.
			if (readerDoc["DocumentHeader"] != DBNull.Value
			    && readerDoc["DocumentYear"] != DBNull.Value
			    && readerDoc["DocumentMonth"] != DBNull.Value
			    && readerDoc["DocumentNumber"] != DBNull.Value)
			{
				data.DocumentNo = readerDoc.GetString("DocumentHeader") +
				                  string.Format("{0:00}", readerDoc.GetInt32("DocumentYear")) +
				                  string.Format("{0:00}", readerDoc.GetInt32("DocumentMonth")) + "/" +
				                  string.Format("{0:000000}", readerDoc.GetInt32("DocumentNumber"));
			}
			else
			{
				data.DocumentNo = "";
			}

			if (readerDoc["InsertDate"] != DBNull.Value)
			{
				// Both dates use formatClass.DateFormat in the page culture. ApproveDate also
				// becomes part of the export file name.
				data.CountDate = readerDoc.GetDateTime("InsertDate").ToString(formatClass.DateFormat, culture);
			}
			else
			{
				data.CountDate = "";
			}

			if (readerDoc["ApproveDate"] != DBNull.Value)
			{
				data.ApproveDate = readerDoc.GetDateTime("ApproveDate").ToString(formatClass.DateFormat, culture);
			}
			else
			{
				data.ApproveDate = "";
			}

			if (readerDoc["Remark"] != DBNull.Value)
			{
				data.Remark = readerDoc.GetString("Remark");
			}
			else
			{
				data.Remark = "";
			}

			if (readerDoc["InputStaff"] != DBNull.Value)
			{
				data.CountStaff = readerDoc.GetString("InputStaff");
			}
			else
			{
				data.CountStaff = "";
			}

			if (readerDoc["UpdateStaff"] != DBNull.Value)
			{
				data.UpdateStaff = readerDoc.GetString("UpdateStaff");
			}
			else
			{
				data.UpdateStaff = "";
			}

			if (readerDoc["ApproveStaff"] != DBNull.Value)
			{
				data.ApproveStaff = readerDoc.GetString("ApproveStaff");
			}
			else
			{
				data.ApproveStaff = "";
			}

			if (readerDoc["CancelStaff"] != DBNull.Value)
			{
				data.CancelStaff = readerDoc.GetString("CancelStaff");
			}
			else
			{
				data.CancelStaff = "";
			}
		}
		readerDoc.Close();

		return data;
	}

	/// <summary>
	/// Called by getStockHistory for each export. All six columns take the default string type.
	/// </summary>
	private DataTable createDataTable()
	{
		var table = new DataTable(TABLE_NAME);

		var column = new DataColumn(COLUMN_CODE);
		table.Columns.Add(column);
		column = new DataColumn(COLUMN_NAME);
		table.Columns.Add(column);
		column = new DataColumn(COLUMN_BALANCE);
		table.Columns.Add(column);
		column = new DataColumn(COLUMN_COUNT);
		table.Columns.Add(column);
		column = new DataColumn(COLUMN_DIFF);
		table.Columns.Add(column);
		column = new DataColumn(COLUMN_UNIT);
		table.Columns.Add(column);

		return table;
	}

	/// <summary>
	/// Holds one document's header as ready-made report strings. Each string starts empty and the
	/// status starts at 0, so an unmatched lookup still yields valid parameter values.
	/// </summary>
	private class HistoryData
	{
		private int documentStatus;
		private string documentNo = "";
		private string countDate = "";
		private string approveDate = "";
		private string remark = "";
		private string countStaff = "";
		private string updateStaff = "";
		private string approveStaff = "";
		private string cancelStaff = "";

		public int DocumentStatus
		{
			get { return documentStatus; }
			set { documentStatus = value; }
		}

		public string DocumentNo
		{
			get { return documentNo; }
			set { documentNo = value; }
		}

		public string CountDate
		{
			get { return countDate; }
			set { countDate = value; }
		}

		public string ApproveDate
		{
			get { return approveDate; }
			set { approveDate = value; }
		}

		public string Remark
		{
			get { return remark; }
			set { remark = value; }
		}

		public string CountStaff
		{
			get { return countStaff; }
			set { countStaff = value; }
		}

		public string UpdateStaff
		{
			get { return updateStaff; }
			set { updateStaff = value; }
		}

		public string ApproveStaff
		{
			get { return approveStaff; }
			set { approveStaff = value; }
		}

		public string CancelStaff
		{
			get { return cancelStaff; }
			set { cancelStaff = value; }
		}
	}
}
