/*
 * Builds a connection.data whose single SQLite row points at a new database file, opens it with
 * WELVINIADb.CreateFromFile, creates two tables and checks the connection type and the table list.
 */
using System;
using System.Collections;
using System.IO;
using WELVINIADatabase;
using Xunit;

namespace WELVINIA.Tests
{
	public class SQLiteProviderTests
	{
		/// <summary>
		/// The editor's table list: CreateFromFile on a connection.data, then GetTables.
		/// </summary>
		[Fact]
		public void ASQLiteRowInAConnectionFileGivesTheDatabaseAndItsTables()
		{
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "editor" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "connection.data");
			File.WriteAllText(file, "<data><rows><row><connectionName>default</connectionName><connectionStrings>Data Source=" +
				Path.Combine(dir, "site.sqlite") + "</connectionStrings><providerName>SQLite</providerName></row></rows></data>");

			XMLSIDb db = WELVINIADb.CreateFromFile(file, "default");
			db.ExecuteNonQuery("create table news ([id] integer primary key autoincrement, [title] nvarchar(50))");
			db.ExecuteInsert("insert into news([title]) values('a')");
			db.ExecuteNonQuery("create table admin ([name] nvarchar(20))");

			Assert.Equal(WELVINIADbType.SQLite, db.DbType);
			// admin is created after news yet listed first. The expected list also leaves out any
			// table the engine keeps for the autoincrement column, so GetTables returns only the
			// tables created here.
			Assert.Equal(new ArrayList { "admin", "news" }, db.GetTables());
		}
	}
}
