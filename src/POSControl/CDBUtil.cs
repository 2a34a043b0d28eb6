using System.Configuration;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
	public class CDBUtil
	{
		public const string CONNECTION_NAME = "POSConnection";

		/// <summary>
		/// Opens a connection with the connection string of Web.config. The caller closes it.
		/// </summary>
		public MySqlConnection EstablishConnection()
		{
			var conn = new MySqlConnection(ConfigurationManager.ConnectionStrings[CONNECTION_NAME].ConnectionString);
			conn.Open();
			return conn;
		}
	}
}
