// Stand-in for the Crystal Reports runtime (a report renderer that no registry serves). It lays
// nothing out: the export writes the loaded report's file name, its parameters and the data
// rows as plain UTF-8 text, so the page's output can be read and checked.

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Web;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Shared
{
	public enum ExportFormatType
	{
		PortableDocFormat
	}
}

namespace CrystalDecisions.Web
{
	public class CrystalReportViewer : System.Web.UI.WebControls.WebControl
	{
	}
}

namespace CrystalDecisions.CrystalReports.Engine
{
	public class ReportDocument : IDisposable
	{
		private string fileName;
		private DataSet dataSource;
		private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void Load(string filename)
		{
			if (!File.Exists(filename))
			{
				throw new FileNotFoundException("Report file not found.", filename);
			}
			fileName = filename;
		}

		public void SetDataSource(DataSet dataSet)
		{
			dataSource = dataSet;
		}

		public void SetParameterValue(string name, object val)
		{
			parameters[name] = val;
		}

		public void ExportToHttpResponse(ExportFormatType formatType, HttpResponse response, bool asAttachment,
		                                 string attachmentName)
		{
			var text = new StringBuilder();
			text.AppendLine("report: " + Path.GetFileName(fileName));
			foreach (var parameter in parameters)
			{
				text.AppendLine(parameter.Key + ": " + parameter.Value);
			}
			foreach (DataTable table in dataSource.Tables)
			{
				foreach (DataRow row in table.Rows)
				{
					text.AppendLine(string.Join("\t", row.ItemArray));
				}
			}
			response.Clear();
			response.ContentType = "text/plain";
			response.ContentEncoding = Encoding.UTF8;
			response.AddHeader("Content-Disposition",
			                   (asAttachment ? "attachment" : "inline") + "; filename=" + attachmentName);
			response.Write(text.ToString());
			response.End();
		}

		// Releases the loaded layout, its data and its parameters.
		public void Close()
		{
			fileName = null;
			dataSource = null;
			parameters.Clear();
		}

		public void Dispose()
		{
			Close();
		}
	}
}
