/*
 * Writes a connection.data file under a new site folder and checks that
 * WELVINIADb.GetConnectionFromFile keys the connections by connectionName and maps each
 * providerName to a WELVINIADbType.
 */
using System;
using System.IO;
using WELVINIADatabase;
using Xunit;

namespace WELVINIA.Tests
{
	public class ConnectionFileTests
	{
		[Fact]
		public void ConnectionDataGivesTheProviderItNames()
		{
			// The site is a relative name ending in '/', and its data folder sits under the base
			// directory.
			string site = "connsite" + Guid.NewGuid().ToString("N") + "/";
			string dir = AppDomain.CurrentDomain.BaseDirectory + site + "data";
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "connection.data"),
				"<data><rows>" +
				"<row><connectionName>default</connectionName><connectionStrings>Server=here</connectionStrings><providerName>MSSql</providerName></row>" +
				"<row><connectionName>old</connectionName><connectionStrings>Provider=Microsoft.Jet.OLEDB.4.0;Data Source=db.mdb</connectionStrings><providerName>OleDb</providerName></row>" +
				"</rows></data>");

			var conns = WELVINIADb.GetConnectionFromFile(site);

			Assert.Equal(WELVINIADbType.MSSql, conns["default"].DbType);
			Assert.Equal(WELVINIADbType.OleDb, conns["old"].DbType);
			// The relative Data Source in the OleDb string is rewritten to a full path inside the
			// site's data folder.
			Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(dir, "db.mdb"), conns["old"].ConnectionStrings);
		}
	}
}
