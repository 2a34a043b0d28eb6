/*
 * Holds the culture name, date format and quantity format text for one language as plain strings,
 * each null until it is set.
 */
namespace POSMySQL.POSControl
{
	public class FormatClass
	{
		private string cultureString;
		private string dateFormat;
		private string materialQtyFormat;

		public string CultureString
		{
			get { return cultureString; }
			set { cultureString = value; }
		}

		public string DateFormat
		{
			get { return dateFormat; }
			set { dateFormat = value; }
		}

		public string MaterialQtyFormat
		{
			get { return materialQtyFormat; }
			set { materialQtyFormat = value; }
		}
	}
}
