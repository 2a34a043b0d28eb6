using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
	public class UtilityFunction
	{
		/// <summary>
		/// Loads the culture name, date format and material quantity format stored for langId. An
		/// unknown language leaves the formats unset.
		/// </summary>
		public void FormatParam(ref FormatClass formatClass, int langId, MySqlConnection conn)
		{
			var command = new MySqlCommand("SELECT CultureString, DateFormat, MaterialQtyFormat" +
			                               " FROM LanguageFormat WHERE LangID=@langId", conn);
			command.Parameters.AddWithValue("@langId", langId);
			MySqlDataReader reader = command.ExecuteReader();
			if (reader.Read())
			{
				formatClass.CultureString = reader.GetString("CultureString");
				formatClass.DateFormat = reader.GetString("DateFormat");
				formatClass.MaterialQtyFormat = reader.GetString("MaterialQtyFormat");
			}
			reader.Close();
		}
	}
}
