// Requests the page served by ./run.sh (on 127.0.0.1:$PORT) over the sample data of db/sample.sql.
using System;
using System.Net;
using System.Net.Http;
using Xunit;

public class StockCountReportTests
{
	/// <summary>
	/// One client serves every case, and each request blocks on .Result until the page answers.
	/// </summary>
	private static readonly HttpClient client = new HttpClient();

	private static HttpResponseMessage Get(string query)
	{
		// Without PORT set, the tests go to port 8080.
		string port = Environment.GetEnvironmentVariable("PORT") ?? "8080";
		// invName=Shop is sent with every request, which is why each report is expected to open
		// with an inventory line of Shop.
		return client.GetAsync("http://127.0.0.1:" + port + "/Daily_Weekly_Monthly_Stock_Count_History.aspx?invName=Shop&" + query).Result;
	}

	private static string Report(string query)
	{
		HttpResponseMessage response = Get(query);
		// Any status other than 200 fails here before the body is read, so cases that expect
		// another status call Get directly.
		Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		return response.Content.ReadAsStringAsync().Result;
	}

	// One case a job. History: English approved daily, Thai draft weekly, English approved monthly.
	[Theory]
	[InlineData("stockType=1&langId=1&invId=1&docId=1&crForm=1", "CrStockHistory-EN.rpt", "Daily Stock History",
		"document_no: DC2612/000037\ncount_date: 01 Dec 2026 08:30\napprove_date: 01 Dec 2026 18:00\ncount_staff: Somchai Jaidee\nupdate_staff: Anna Smith\napprove_staff: มาลี ศรีสุข\ncancel_staff: \n",
		"M001\tSugar\t10.00\t12.00\t+2.00\tkg\nM002\tMilk\t5.00\t5.00\t0.00\tpcs\n")]
	[InlineData("stockType=2&langId=2&invId=1&docId=2&crForm=1", "CrStockHistory.rpt", "ประวัติการนับสต๊อกรายสัปดาห์",
		"document_no: นส2612/000005\ncount_date: 07/12/2569\napprove_date: \ncount_staff: Anna Smith\nupdate_staff: \n",
		"M001\tSugar\t20.000\t17.000\t-3.000\tkg\nM003\tน้ำปลา\t1.500\t2.250\t+0.750\tขวด\n")]
	[InlineData("stockType=3&langId=1&invId=1&docId=3&crForm=1", "CrStockHistory-EN.rpt", "Monthly Stock History",
		"remark: สิ้นเดือน\ndocument_no: MC2611/000001\n",
		"M001\tSugar\t1,250.00\t1,248.00\t-2.00\tkg\nM002\tMilk\t12.00\t11.50\t-0.50\tpcs\nM003\tน้ำปลา\t4.00\t6.00\t+2.00\tขวด\nM004\tCoffee beans\t2.50\t2.50\t0.00\tkg\n")]
	// Blank forms: English daily, Thai weekly, English monthly, each with the empty header of docId 0.
	[InlineData("stockType=1&langId=1&invId=1&docId=0&crForm=0", "CrStockForm-EN.rpt", "Daily Stock Form",
		"remark: \ndocument_no: \ncount_date: \napprove_date: \ncount_staff: \nupdate_staff: \napprove_staff: \ncancel_staff: \n",
		"M001\tSugar\t0.00\t0.00\t0.00\tkg\nM002\tMilk\t0.00\t0.00\t0.00\tpcs\n")]
	[InlineData("stockType=2&langId=2&invId=1&docId=0&crForm=2", "CrStockForm.rpt", "ฟอร์มนับสต๊อกรายสัปดาห์", "document_no: \n",
		"M001\tSugar\t0.000\t0.000\t0.000\tkg\nM002\tMilk\t0.000\t0.000\t0.000\tpcs\nM003\tน้ำปลา\t0.000\t0.000\t0.000\tขวด\n")]
	[InlineData("stockType=3&langId=1&invId=1&docId=0&crForm=0&year=2024&month=2", "CrStockForm-EN.rpt", "Monthly Stock Form",
		"document_no: \n",
		"M001\tSugar\t0.00\t0.00\t0.00\tkg\nM002\tMilk\t0.00\t0.00\t0.00\tpcs\nM003\tน้ำปลา\t0.00\t0.00\t0.00\tขวด\nM004\tCoffee beans\t0.00\t0.00\t0.00\tkg\n")]
	public void PrintsTheReportOfEachJob(string query, string layout, string header, string documentFields, string rows)
	{
		string report = Report(query);
		// The layout name is expected to follow language and kind: langId 1 adds -EN, crForm 1
		// gives the History layout, and crForm 0 or 2 gives the Form layout.
		Assert.StartsWith("report: " + layout + "\ninventory: Shop\n", report);
		// documentFields is matched as one block, so those parameters must appear together and in
		// that order; where they sit relative to the header is not checked.
		Assert.Contains(documentFields, report);
		Assert.Contains("header: " + header + "\n", report);
		// Rows come last, with two decimals for English and three for Thai. The third figure is
		// the second less the first, with a sign: 17.000 less 20.000 gives -3.000.
		Assert.EndsWith(rows, report);
	}

	[Fact]
	public void SendsTheReportInlineNamedByTypeAndApproveDate()
	{
		HttpResponseMessage response = Get("stockType=1&langId=1&invId=1&docId=1&crForm=1");
		// NonValidated returns the header text as sent, so the exact value is compared, with the
		// unquoted spaces of the approve date after the daily_ prefix.
		Assert.Equal(new[] { "inline; filename=daily_01 Dec 2026 18:00" },
		             response.Content.Headers.NonValidated["Content-Disposition"]);
	}

	// A document of another period or store, or a store with no count list, has no lines: no report.
	[Theory]
	[InlineData("stockType=2&langId=1&invId=1&docId=1&crForm=1")]
	[InlineData("stockType=1&langId=1&invId=2&docId=1&crForm=1")]
	[InlineData("stockType=1&langId=2&invId=2&docId=0&crForm=0")]
	public void WritesNoReportWithoutLines(string query)
	{
		// The page still answers 200 in these cases, as Report asserts, but writes no report text.
		Assert.DoesNotContain("report:", Report(query));
	}

	[Fact]
	public void MonthlyFormNeedsYearAndMonth()
	{
		// Without year and month, a monthly blank form ends in status 500, while the daily and
		// weekly forms in the cases above are requested without them.
		Assert.Equal(HttpStatusCode.InternalServerError, Get("stockType=3&langId=1&invId=1&docId=0&crForm=0").StatusCode);
	}
}
