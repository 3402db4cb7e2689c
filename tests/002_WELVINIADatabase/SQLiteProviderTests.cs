using System;
using System.Collections;
using System.IO;
using WELVINIADatabase;
using Xunit;

namespace WELVINIA.Tests
{
	public class SQLiteProviderTests
	{
		static string MakeSite(string dbFile)
		{
			string site = "sqlitesite" + Guid.NewGuid().ToString("N") + "/";
			string dir = AppDomain.CurrentDomain.BaseDirectory + site + "data";
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "connection.data"),
				"<data><rows><row><connectionName>default</connectionName><connectionStrings>Data Source=" + dbFile +
				"</connectionStrings><providerName>SQLite</providerName></row></rows></data>");
			return site;
		}

		[Fact]
		public void ASQLiteRowGivesADatabaseWithIdentityTransactionsAndTables()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".sqlite");
			XMLSIDb db = WELVINIADb.Create(MakeSite(file), "default");

			Assert.Equal(WELVINIADbType.SQLite, db.DbType);
			db.ExecuteNonQuery("create table news ([id] integer primary key autoincrement, [title] nvarchar(50))");
			Assert.Equal(1L, db.ExecuteInsert("insert into news([title]) values('a')"));
			Assert.Equal(2L, db.ExecuteInsert("insert into news([title]) values('b');"));
			// A failing statement rolls back the whole transaction.
			Assert.ThrowsAny<Exception>(() => db.ExecuteTransaction("insert into news([title]) values('c'); insert into nowhere values(1)"));
			Assert.True(db.ExecuteTransaction("update news set [title]='B' where [id]=2; delete from news where [id]=1"));
			Assert.Equal(1L, db.ExecuteScalar("select count(*) from [news]"));
			Assert.Equal("B", db.DataMap("select [title] from news")["TITLE"]);
			Assert.Equal(new ArrayList { "news" }, db.GetTables());
		}
	}
}
