/*
 * Runs database script lines inside a fresh app and compares what the script writes with an
 * expected string. Run wraps the lines in $sub main, gives the app the table descriptions in
 * DefaultDb, writes a connection.data whose default connection is a SQLite file in the app folder,
 * and runs main. Tests built on Create and Table make the news table with plain SQL. Tests built
 * on View and Query let the dataview create it from DefaultDb, so only those tables have the day
 * column and the defaults. Expected values are traced from the three rows in Rows or from rows the
 * script inserts.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// The db, query, dataview and field classes run from a script against a fresh SQLite file,
	/// named by the app's data/connection.data; the tables are described in data/default.db.
	/// </summary>
	public class DatabaseScriptTests
	{
		/// <summary>
		/// news has four fields, so a dataview over it counts 4 before any edit. title is required
		/// and indexed, hits defaults to 0 and day to now(). The two table names, news then tag,
		/// are what the shell lists.
		/// </summary>
		const string DefaultDb = "<db><table name=\"news\" identity=\"id\" text=\"News\">" +
			"<field name=\"id\" type=\"identity\" text=\"Id\"/>" +
			"<field name=\"title\" type=\"nvarchar\" size=\"50\" extend=\"required|index\" text=\"Title\"/>" +
			"<field name=\"hits\" type=\"integer\" default=\"0\" text=\"Hits\"/>" +
			"<field name=\"day\" type=\"datetime\" default=\"now()\" text=\"Day\"/>" +
			"</table><table name=\"tag\" identity=\"id\"><field name=\"id\" type=\"identity\"/></table></db>";

		/// <summary>
		/// Runs a main holding the lines in an app whose default connection is a new SQLite file.
		/// </summary>
		static string Run(params string[] lines)
		{
			string app;
			return Run(out app, lines);
		}

		static string Run(out string app, params string[] lines)
		{
			// Each line goes on its own tab-indented line between the braces: Run("a","b") gives
			// $sub main()\r\n{\r\n\ta\r\n\tb\r\n}\r\n.
			app = ScriptHost.App("main.welvinia", "$sub main()\r\n{\r\n\t" + string.Join("\r\n\t", lines) + "\r\n}\r\n",
				"data/default.db", DefaultDb);
			// WELVINIADb reads the program's folder + ROOT + data/connection.data
			string file = Path.Combine(ScriptHost.Dir(app), "data", "site.sqlite");
			string data = AppDomain.CurrentDomain.BaseDirectory + "application/" + app + "/data/";
			// Created first because File.WriteAllText does not create missing folders.
			Directory.CreateDirectory(data);
			// The single row names the connection default, points Data Source at the new file and
			// picks the SQLite provider. This is what lets $db() with no arguments reach the file.
			File.WriteAllText(data + "connection.data",
				"<data><rows><row><connectionName>default</connectionName><connectionStrings>Data Source=" + file +
				"</connectionStrings><providerName>SQLite</providerName></row></rows></data>");
			WELVINIAEnviron environ;
			return ScriptHost.Run(app, "main.welvinia", null, out environ);
		}

		const string Create = "@db = $db();";
		/// <summary>
		/// Unlike news in DefaultDb, this table has no day column and no defaults, and id
		/// autoincrements from 1.
		/// </summary>
		const string Table = "@db.nonQuery(['create table news ([id] integer primary key autoincrement, [title] nvarchar(50), [hits] integer)']);";
		/// <summary>
		/// One batch that inserts a/1, b/2 and c/3, which get ids 1, 2 and 3.
		/// </summary>
		const string Rows = "@db.transaction([\"insert into news([title],[hits]) values('a',1);insert into news([title],[hits]) values('b',2);insert into news([title],[hits]) values('c',3)\"]);";

		[Fact]
		public void DbNonQueryAndDataScalar()
		{
			Assert.Equal("1 1", Run(Create, Table,
				"$write(@db.nonQuery([\"insert into news([title],[hits]) values('a',1)\"]));", "$write([' ']);",
				"$write(@db.dataScalar(['select count(*) from news']));"));
		}

		[Fact]
		public void DbTransactionRunsAllOrNothing()
		{
			// TrimEnd strips the trailing semicolon so the transaction call can sit inside $write.
			// The second batch fails on the table nowhere and the count stays 3, so its insert of
			// d did not persist.
			Assert.Equal("1 3", Run(Create, Table, "$write(" + Rows.TrimEnd(';') + ");", "$write([' ']);",
				"$try { @db.transaction([\"insert into news([title]) values('d');insert into nowhere values(1)\"]); }", "$catch { }",
				"$write(@db.dataScalar(['select count(*) from news']));"));
		}

		[Fact]
		public void DbDataTableAndDataMap()
		{
			// format repeats #{*title},# for each row, giving a,b,c, for ids 1 to 3. dataMap holds
			// the single selected row, so the hits of b is 2.
			Assert.Equal("3 a,b,c, 2", Run(Create, Table, Rows,
				"@t = @db.dataTable(['select * from news order by [id]']);", "$write(@t.count());", "$write([' ']);",
				"$write(@t.format([#{*title},#]));", "$write([' ']);",
				"@m = @db.dataMap(['select [hits] from news where [title]=\\'b\\'']);", "$write(@m.get(hits));"));
		}

		[Fact]
		public void DbFieldsFillTheSql()
		{
			// {#number(id)} fills in the db's current id: 2 after set gives title b. Setting the
			// field from getField to 3 changes the id the SQL sees, giving hits 3. {#in(id)} built
			// from '2,x' selects only row 2, b.
			Assert.Equal("2 b 3 b", Run(Create, Table, Rows,
				"@db.setField($field(id,1,number));", "@db.set(id,2);", "$write(@db.get(id));", "$write([' ']);",
				"$write(@db.dataScalar(['select [title] from news where [id]={#number(id)}']));", "$write([' ']);",
				"@f = @db.getField(id);", "@f.set(value,3);", "$write(@db.dataScalar(['select [hits] from news where [id]={#number(id)}']));", "$write([' ']);",
				"@db.set(id,['2,x']);", "$write(@db.dataScalar(['select [title] from news where [id] in {#in(id)}']));"));
		}

		[Fact]
		public void DbDataPagerGivesAPageAndTheCount()
		{
			// With page size 2 and page 1, ordered by id, the page holds a and b, and n receives
			// the total matching count, 3.
			Assert.Equal("a,b, 3", Run(Create, Table, Rows, "@p = @db.dataPager(news,*,['[hits]>0'],['[id]'],2,1,n);",
				"$write(@p.format([#{*title},#]));", "$write([' ']);", "$write(@n);"));
		}

		[Fact]
		public void AFailedStatementIsADatabaseError()
		{
			Assert.StartsWith("error Database:", Run(Create, "@db.nonQuery(['select * from nowhere']);"));
			Assert.StartsWith("error Database:", Run(Create, "@db.dataPager(nowhere,*,,id,2,1);"));
		}

		const string View = "@v = $dataview(news);";
		/// <summary>
		/// createTable builds news from DefaultDb before $query(news) is made, so the query works
		/// on a table with DefaultDb's columns and defaults.
		/// </summary>
		const string Query = "@v.createTable();@q = $query(news);";

		[Fact]
		public void QueryInsertsRowsFromItsValues()
		{
			// identity() inserts a with hits 5 and writes the new id 1. After new(), b goes in
			// without hits and insert writes 1. Only b then matches [hits]=0, the default, and the
			// count is 2.
			Assert.Equal("1 1 2 b", Run(View, Query, "@q.set(title,a);", "@q.set(hits,5);", "$write(@q.identity());", "$write([' ']);",
				"@q.new();", "@q.set(title,b);", "$write(@q.insert());", "$write([' ']);",
				"$write(@q.scalar(['count(*)']));", "$write([' ']);", "$write(@q.scalar(title,['[hits]=0']));"));
		}

		[Fact]
		public void QueryUpdatesPostsAndDeletesByIdentity()
		{
			// post inserts a when no id is set and returns 1. With id 1 set, update and post each
			// change that row and write 1. The later post inserts b as id 2, which delete removes,
			// leaving only x.
			Assert.Equal("1 1 1 2 x", Run(View, Query, "@q.set(title,a);", "@id = @q.post();", "$write(@id);", "$write([' ']);",
				"@q.set(id,@id);", "@q.set(title,x);", "$write(@q.update());", "$write([' ']);", "$write(@q.post());", "$write([' ']);",
				"@q.new();", "@q.set(title,b);", "@id = @q.post();", "$write(@id);", "$write([' ']);",
				"@q.set(id,@id);", "@q.delete();", "$write(@q.dataScalar(['select group_concat([title]) from {#sql(*table)}']));"));
		}

		[Fact]
		public void QuerySelectsTablesRowsAndMaps()
		{
			// An empty day takes its now() default, written as the current culture writes it.
			Assert.Equal("c,b, b a 3", Run(View, Query, "@q.set(day,['']);", "@q.set(title,a);", "@q.insert();", "@q.set(title,b);", "@q.insert();",
				"@q.set(title,c);", "@q.insert();",
				"$write(@q.table(title,,['[id] desc'],2).format([#{*title},#]));", "$write([' ']);",
				"$write(@q.row(2).get(title));", "$write([' ']);",
				"$write(@q.map(title,['[id]<3'],['[id]']).get(title));", "$write([' ']);",
				"$write(@q.dataScalar(['select max([id]) from {#sql(*table)}']));"));
		}

		[Fact]
		public void QueryKeepsValuesRowsAndFields()
		{
			// setRow copies the map's values in, and the title field's text, Title, comes from
			// DefaultDb. The first remove of hits writes 1 and the second writes 0, printed
			// together as 10. setField adds n with the value 7.
			Assert.Equal("b 5 Title 10 7", Run(View, Query, "@m = $map();", "@m.set(title,b);", "@m.set(hits,5);", "@q.setRow(@m);",
				"$write(@q.get(title));", "$write([' ']);", "$write(@q.getRow().get(hits));", "$write([' ']);",
				"$write(@q.getField(title).get(text));", "$write([' ']);",
				"$write(@q.remove(hits));", "$write(@q.remove(hits));", "$write([' ']);",
				"@q.setField($field(n,7,number));", "$write(@q.get(n));"));
		}

		[Fact]
		public void QueryRunsSqlFilledWithItsValues()
		{
			// The update touches both rows and writes 2, and {#string(title)} fills in b, the last
			// title set. The statement built with $number.abs(abc) fails, so $write(no) is skipped
			// and caught is written, followed directly by the pager's count 1. Page 1 of size 1 by
			// id is a, and n is 2.
			Assert.Equal("2 b 2 caught1 a 2", Run(View, Query, "@q.set(title,a);", "@q.insert();", "@q.set(title,b);", "@q.insert();",
				"@q.set(hits,2);", "$write(@q.nonQuery(['update {#sql(*table)} set [hits]={#number(hits)}']));", "$write([' ']);",
				"$write(@q.dataMap(['select [title] from {#sql(*table)} where [title]={#string(title)}']).get(title));", "$write([' ']);",
				"$write(@q.dataTable(['select * from {#sql(*table)} where [hits]=2']).count());", "$write([' ']);",
				"$try() { @t = @q.dataTable(['select * from {#sql(*table)} where [hits]={$number.abs(abc)}']); $write(no); }", "$catch() { $write(caught); }",
				"@p = @q.dataPager(title,,['[id]'],1,1,n);", "$write(@p.count());", "$write([' ']);",
				"$write(@p.format([#{*title}#]));", "$write([' ']);", "$write(@n);"));
		}

		[Fact]
		public void DataviewCreatesAltersAndDropsItsTable()
		{
			// Columns writes the news column names in table order and Indexes the number of
			// indexes, each followed by a space.
			const string Columns = "$write(@db.dataScalar(['select group_concat(name) from pragma_table_info(\\'news\\')']));$write([' ']);";
			const string Indexes = "$write(@db.dataScalar(['select count(*) from sqlite_master where type=\\'index\\'']));$write([' ']);";
			// Traced: five columns with note last and 2 indexes, and the insert writes 1.
			// dropColumn removes note and leaves 1 index, and after dropTable no news entry
			// remains.
			Assert.Equal("id,title,hits,day,note 2 1 id,title,hits,day 1 0", Run(Create, View, "@v.createTable();",
				"@f = $field(note,,nvarchar,index,Note,20);", "@v.addColumn(@f);", Columns, Indexes,
				"$write(@db.nonQuery([\"insert into news([title],[note]) values('a','n')\"]));", "$write([' ']);",
				"@v.dropColumn(@f);", Columns, Indexes,
				"@v.dropTable();", "$write(@db.dataScalar(['select count(*) from sqlite_master where name=\\'news\\'']));"));
		}

		[Fact]
		public void DataviewEditsItsFieldsAndSavesThemToDefaultDb()
		{
			string app;
			// Traced: text News, then adding note makes 5 fields. Removing day leaves 4 with id
			// first, and removing id leaves 3. The text becomes News!, and save writes all of this
			// back to data/default.db, which is checked below.
			Assert.Equal("News 5 note 4 id 3 News!", Run(out app, View, "$write(@v.getAttribute(text));", "$write([' ']);",
				"@v.add($field(note,,nvarchar,,Note,20));", "$write(@v.count());", "$write([' ']);",
				"$write(@v.get(note).get(name));", "$write([' ']);", "@v.remove(day);", "$write(@v.count());", "$write([' ']);",
				"$write(@v.getByIndex(0).get(name));", "@v.remove(id);", "$write([' ']);", "$write(@v.count());", "$write([' ']);",
				"@v.setAttribute(text,News!);", "$write(@v.getAttribute(text));", "@v.save();"));
			XmlDocument saved = new XmlDocument();
			saved.Load(Path.Combine(ScriptHost.Dir(app), "data", "default.db"));
			XmlElement news = (XmlElement)saved.SelectSingleNode("/db/table[@name='news']");
			Assert.Equal("News!", news.GetAttribute("text"));
			// The saved news element keeps only its remaining fields, in order, with id and day
			// gone.
			Assert.Equal("title hits note", string.Join(" ", news.ChildNodes.Cast<XmlElement>().Select(e => e.GetAttribute("name"))));
		}

		[Fact]
		public void FieldGetsAndSetsItsParts()
		{
			// $field(n,5,number) takes name, value and type in that order. text, size and extend
			// are set afterwards and read back as set.
			Assert.Equal("n 5 number Count 10 required", Run("@f = $field(n,5,number);", "$write(@f.get(name));", "$write([' ']);",
				"$write(@f.get(value));", "$write([' ']);", "$write(@f.get(type));", "$write([' ']);",
				"@f.set(text,Count);", "$write(@f.get(text));", "$write([' ']);", "@f.set(size,10);", "$write(@f.get(size));", "$write([' ']);",
				"@f.set(extend,required);", "$write(@f.get(extend));"));
		}

		[Fact]
		public void ShellListsTheAppsDataviews()
		{
			Assert.Equal("news,tag", Run("$write($shell.getAllDataview().toString([',']));"));
		}

		[Fact]
		public void FieldVerifyChecksRequiredNumberAndDatetime()
		{
			// An empty value fails required and abc is not a number, while -1.5 passes. 2020-02-30
			// is no real date, but 2020-02-29 exists in that leap year. An empty date without
			// required passes. The query's title is required in DefaultDb, so an empty title gives
			// Required.
			Assert.Equal("Required Number None Datetime None None Required", Run("@n = $field(n,,number,required);",
				"$write(@n.verify(['']));", "$write([' ']);", "$write(@n.verify(abc));", "$write([' ']);", "$write(@n.verify(-1.5));", "$write([' ']);",
				"@d = $field(d,,datetime);", "$write(@d.verify(['2020-02-30']));", "$write([' ']);", "$write(@d.verify(['2020-02-29 10:00']));", "$write([' ']);",
				"$write(@d.verify(['']));", "$write([' ']);",
				View, Query, "@q.set(title,['']);", "$write(@q.verify(title));"));
		}

		[Fact]
		public void PagesEndWithTheRemainderAndStopPastTheLast()
		{
			// Page 2 of size 2 over 3 rows holds only c. Page 3 lies past the last page and has 0
			// rows, while n still receives the total, 3.
			Assert.Equal("c, 0 3", Run(Create, Table, Rows, "$write(@db.dataPager(news,*,,['[id]'],2,2,n).format([#{*title},#]));", "$write([' ']);",
				"$write(@db.dataPager(news,*,,['[id]'],2,3,n).count());", "$write([' ']);", "$write(@n);"));
		}
	}
}
