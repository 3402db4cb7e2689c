/*
 * Exercises each built-in WELVINIA class with one short script run from files on disk through
 * ScriptHost, comparing the text the script writes. Main passes bare statements for a main script,
 * and Script passes a whole script plus any extra files. App, Dir and Run are used when a test
 * must place files itself, pass request data or inspect what a script wrote.
 */
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Text;
using WELVINIA;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// One script per class, run from disk as Welneza runs it.
	/// </summary>
	public class ClassTests
	{
		static string Main(params string[] lines)
		{
			return ScriptHost.Main(lines);
		}

		[Fact]
		public void SystemBacksVariablesLiteralsTemplatesAndFunctionCalls()
		{
			Assert.Equal("[x]y", ScriptHost.Script(
				"$sub main()\r\n{\r\n\t@a = x;\r\n\t$write([\"[{@a}]\"]);\r\n\t$f(y);\r\n}\r\n" +
				"$function f(v)\r\n{\r\n\t$write(@v);\r\n}\r\n"));
		}

		[Fact]
		public void ShellStoresValuesAndTellsItsFileModeAndRoot()
		{
			string output = Main("$shell.set(k,v1);", "$write($shell.get(k));", "$write([' ']);",
				"$write($shell.file());", "$write($shell.mode());", "$shell.mode(Edit);", "$write($shell.mode());",
				"$write([' ']);", "$write($shell.root());", "$write([\"{~a.html}\"]);");
			// mode() reads Standard, then Edit after mode(Edit); in edit mode the {~a.html} link
			// gains &xmlsmode=edit, and root() is the app folder under application/, matched by
			// pattern because its name varies.
			Assert.Matches(@"^v1 main\.welviniaStandardEdit application/t\w+/\?welvinia=a\.html&xmlsmode=edit$", output);
		}

		/// <summary>
		/// An app's global.data as the demo app ships it (under apps/x/, where Welneza's Apps menu does not list it);
		/// shell.call hands the function the arguments after its name.
		/// </summary>
		[Fact]
		public void ShellReadsAndSavesTheAppsGlobalDataAndCallsAFunction()
		{
			// The demo app's global.data is copied to apps/x/data, where getData(title,x) and
			// saveData(x) find it.
			string app = ScriptHost.App("apps/x/data/global.data", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "application", "demo", "data", "global.data")),
				"main.welvinia", "$sub main()\r\n{\r\n\t$write($shell.getData(title,x));\r\n\t$shell.saveData(x);\r\n\t$write($shell.call(twice,7));\r\n}\r\n" +
				"$function twice(v)\r\n{\r\n\t$return((@v*2));\r\n}\r\n");
			WELVINIAEnviron environ;
			Assert.Equal("Demo14", ScriptHost.Run(app, "main.welvinia", null, out environ));
			// saveData writes the data back, so the title item is still in the file afterwards.
			Assert.Contains("<item key=\"title\">Demo</item>", File.ReadAllText(Path.Combine(ScriptHost.Dir(app), "apps", "x", "data", "global.data")));
		}

		[Fact]
		public void NullEmptyVarAndCalculateMakeValues()
		{
			// $iif picks null because @n equals $null(); the empty value prints nothing between
			// the bars; 6*7 gives 42 and 7%4 gives 3.
			Assert.Equal("null||ABC42 3", Main("@n = $null();", "$write($iif($if.==(@n,$null()),null,other));",
				"@e = $empty();", "$write([\"|{@e}|\"]);", "@v = $var(abc);", "$write(@v.to(string).toUpper());",
				"$write($calculate.*(6,7));", "$write([' ']);", "$write($calculate.%(7,4));"));
		}

		[Fact]
		public void StringMethodsWorkOnAStringVariable()
		{
			// replace then toLower gives hello there; substring(0,5) is Hello, of length 5;
			// subLastOf(::) leaves cd; isEmpty('') writes 1.
			Assert.Equal("hello there 5 cd 1", Main("@s = ['Hello World'];", "$write(@s.replace(World,There).toLower());",
				"$write([' ']);", "$write(@s.substring(0,5).length());", "$write([' ']);",
				"@t = ['ab::cd'];", "$write(@t.subLastOf(['::']));", "$write([' ']);", "$write($string.isEmpty(['']));"));
		}

		[Fact]
		public void NumberRoundsAndCompares()
		{
			// round(3.567,2) is 3.57, max(3,9) is 9 and abs(-4) is 4.
			Assert.Equal("3.57 9 4", Main("$write($number.round(3.567,2));", "$write([' ']);",
				"$write($number.max(3,9));", "$write([' ']);", "$write($number.abs(-4));"));
		}

		[Fact]
		public void DatetimeAddsAndChainsAndTimespanMeasures()
		{
			// Adding one month to 31 January 2020 gives 29 February, and 90 minutes moves 10:00 to
			// 11:30; 02:00 on 2 January minus midnight on 1 January is 26 hours.
			Assert.Equal("2020-02-29 11:30 26", Main("@d = $datetime(['2020-01-31 10:00:00']);",
				"$write($datetime.format(@d.addMonths(1).addMinutes(90),['yyyy-MM-dd HH:mm']));", "$write([' ']);",
				"@t = $timespan(['2020-01-02 02:00:00'],['2020-01-01']);", "$write(@t.totalHours());"));
		}

		[Fact]
		public void ArrayListAndMapHoldAndFormatItems()
		{
			// sort turns b,a into a,b, and merging the array with itself gives a,b,a,b. The map
			// counts 2 items and gets v2. The list gets 2 for y and formats each key=value. The
			// failing abs inside toString is caught, and {*k1} prints empty outside it. Inserting
			// at 5 into the four-item array is out of range.
			Assert.Equal("a,b a,b,a,b 2v2 2x=1;y=2; caught[] range", Main("@a = $array();", "@a.add(b);", "@a.add(a);", "@a.sort();",
				"$write(@a.toString([',']));", "$write([' ']);", "@a.merge(@a);", "$write(@a.toString([',']));", "$write([' ']);",
				"@m = $map();", "@m.set(k1,v1);", "@m.set(k2,v2);", "$write(@m.count());", "$write(@m.get(k2));", "$write([' ']);",
				"@l = $list();", "@l.add(x,1);", "@l.add(y,2);", "$write(@l.get(y));", "$write(@l.format([#{*key}={*value};#]));",
				"$try() { $write(@m.toString([#{*k1}{$number.abs(abc)}#])); }", "$catch() { $write([' caught']); }", "$write([\"[{*k1}]\"]);",
				"$try() { @a.insert(5,c); }", "$catch() { $write([' range']); }"));
		}

		[Fact]
		public void FormatSelectsAGroupAndRendersIt()
		{
			// @x is set after $format is built yet renders as 1, so values are read at toString;
			// select(b) leaves just the group marked {?b}.
			Assert.Equal("B1", Main("@f = $format(['<{?a}A{@x}{?b}B{@x}']);", "@x = 1;", "@f.select(b);", "$write(@f.toString());"));
		}

		[Fact]
		public void DatatableAndDatarowReadJsonRows()
		{
			// count is 3, format renders one (ab) pair per row, and get(1) is the second row,
			// whose b is y.
			Assert.Equal("3(1x)(2y)(3z)y", Main(
				"@t = $datatable.loadJson(['[{\"a\":\"1\",\"b\":\"x\"},{\"a\":\"2\",\"b\":\"y\"},{\"a\":\"3\",\"b\":\"z\"}]']);",
				"$write(@t.count());", "$write(@t.format([#({*a}{*b})#]));", "@r = @t.get(1);", "$write(@r.get(b));"));
		}

		[Fact]
		public void WriteHtmlRendersAPageTemplate()
		{
			Assert.Equal("<p>7</p>", ScriptHost.Script("$sub main()\r\n{\r\n\t@v = 7;\r\n\t$write.html(part.html);\r\n}\r\n",
				"part.html", "<p>{@v}</p>"));
		}

		[Fact]
		public void CallLoadsAScriptAndCallsItsFunction()
		{
			Assert.Equal("Hi X", ScriptHost.Script("$sub main()\r\n{\r\n\t@l = $call(lib.welvinia);\r\n\t@l.hello(X);\r\n}\r\n",
				"lib.welvinia", "$sub hello(who)\r\n{\r\n\t$write([\"Hi {@who}\"]);\r\n}\r\n"));
		}

		[Fact]
		public void ResourceSavesAndLoadsItsItems()
		{
			// After save and reload, get(k) is v1, and getValueKey finds the key red, whose value
			// in the saved map is ff0000.
			Assert.Equal("v1 red", Main("@r = $resource();", "@r.set(k,v1);", "@m = $map();", "@m.set(red,ff0000);",
				"@r.set(colors,@m);", "@r.save(res.xml);", "@q = $resource(res.xml);", "$write(@q.get(k));", "$write([' ']);", "$write(@q.getValueKey(colors,ff0000));"));
		}

		[Fact]
		public void HttpReadsTheHostsRequestData()
		{
			NameValueCollection get = new NameValueCollection();
			get["a"] = "1";
			get["b"] = "2";
			string app = ScriptHost.App("main.welvinia", "$sub main()\r\n{\r\n\t$write($http.get(a));\r\n\t$write($http.get(zz,def));\r\n" +
				"\t@g = $http.getMap();\r\n\t$write(@g.count());\r\n\t$write(@g.get(b));\r\n\t@p = $http.postMap();\r\n\t$write(@p.count());\r\n\t$write($http.url());\r\n}\r\n");
			WELVINIAEnviron environ;
			// a is 1; zz is absent, so the default def is written; the get map holds 2 items with
			// b = 2; the post map is empty; url() returns about:app?welvinia=main.welvinia.
			Assert.Equal("1def220about:" + app + "?welvinia=main.welvinia", ScriptHost.Run(app, "main.welvinia", get, out environ));
		}

		[Fact]
		public void WebEncodesHashesAndResolvesUrls()
		{
			Assert.Equal("&lt;b&gt;a+b900150983CD24FB0D6963F7D28E17F72 6 http://x/c a/d.html <i>7</i>", Main(
				"$write($web.htmlEncode(['<b>']));", "$write($web.urlEncode(['a b']));", "$write($web.md5(abc));", "$write([' ']);",
				"$write($web.rand(6,num).length());", "$write([' ']);", "$write($web.combine(['http://x/a/b'],['../c']));", "$write([' ']);",
				"$write($web.relative(['a/b/c.html'],['../d.html']));", "$write([' ']);", "@v = 7;", "$write($web.htmlEval(['x.html'],['<i>{@v}</i>']));"));
		}

		[Fact]
		public void WebMailSendsThroughSmtp()
		{
			// The netDumbster SimpleSmtpServer receives the mail in process, and its configured
			// port is passed to the script.
			using (netDumbster.smtp.SimpleSmtpServer smtp = netDumbster.smtp.SimpleSmtpServer.Start())
			{
				Assert.Equal("", Main("$web.mail(127.0.0.1,,,0," + smtp.Configuration.Port + ",a@x.org,b@y.org,0,utf-8,Hi,Body text);"));
				Assert.Equal(1, smtp.ReceivedEmailCount);
				Assert.Equal("Hi", smtp.ReceivedEmail[0].Subject);
				Assert.Contains("b@y.org", smtp.ReceivedEmail[0].ToAddresses[0].Address);
			}
		}

		[Fact]
		public void WebMakesThumbnailsWatermarksAndConvertsImages()
		{
			string app = ScriptHost.App();
			string dir = ScriptHost.Dir(app);
			// An 80x60 red PNG is the source for every image job.
			using (Bitmap bitmap = new Bitmap(80, 60))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(Color.Red);
				bitmap.Save(Path.Combine(dir, "a.png"), System.Drawing.Imaging.ImageFormat.Png);
			}
			File.WriteAllText(Path.Combine(dir, "main.welvinia"), "$sub main()\r\n{\r\n" +
				"\t@d = ['" + dir + "/'];\r\n" +
				"\t$web.convertImage([\"{@d}a.png\"],[\"{@d}b.jpg\"],.jpg);\r\n" +
				"\t$web.thumbnail([\"{@d}a.png\"],[\"{@d}c.png\"],40,30,Width);\r\n" +
				"\t$web.waterImage(Text,[\"{@d}a.png\"],[\"{@d}d.png\"],mark,0.5,RightBottom);\r\n" +
				"\t$web.waterImage(Text,[\"{@d}a.png\"],[\"{@d}e.png\"],mark,1,TopMiddle);\r\n}\r\n");
			WELVINIAEnviron environ;
			// convertImage keeps the 80-pixel width, thumbnail to 40x30 by Width gives width 40,
			// and the watermarked d.png keeps the source height of 60; e.png, the second
			// watermark, only has to exist.
			Assert.Equal("", ScriptHost.Run(app, "main.welvinia", null, out environ));
			using (Image b = Image.FromFile(Path.Combine(dir, "b.jpg")))
				Assert.Equal(80, b.Width);
			using (Image c = Image.FromFile(Path.Combine(dir, "c.png")))
				Assert.Equal(40, c.Width);
			using (Image d = Image.FromFile(Path.Combine(dir, "d.png")))
				Assert.Equal(60, d.Height);
			Assert.True(File.Exists(Path.Combine(dir, "e.png")));
		}

		[Fact]
		public void WebImageMethodsStopAtAMissingSource()
		{
			// Both jobs throw on a missing source, so neither writes no and each catch writes
			// caught.
			Assert.Equal("caught caught", Main("@t = $file.getMapPath(t.png);",
				"$try() { $web.thumbnail(nofile.png,@t,40,30); $write(no); }", "$catch() { $write(caught); }", "$write([' ']);",
				"$try() { $web.convertImage(nofile.png,@t,.png); $write(no); }", "$catch() { $write(caught); }"));
		}

		[Fact]
		public void FileSavesReadsAndEncodes()
		{
			// readText gives hello, existsFile gives 1 and getExtension gives .css; toBase64
			// yields a data URI of type text/css.
			Assert.Equal("hello1.css data:text/css;base64,77u/aGVsbG8=", Main("@dir = $file.getMapPath(files);", "$file.createDirectory(@dir);",
				"@p = $file.combine(@dir,a.css);", "$file.saveText(@p,hello);", "$write($file.readText(@p));",
				"$write($file.existsFile(@p));", "$write($file.getExtension(@p));", "$write([' ']);", "$write($file.toBase64(@p));"));
		}

		[Fact]
		public void CsvSavesAndLoadsRows()
		{
			// setValue replaces x, so row 0 holds 1,y, and count is 1 because the header is not a
			// row. Saving quotes every field. create on the loaded csv leaves just the new header,
			// with the quoted k saved as one quoted field.
			Assert.Equal("1y \"a\",\"b\"\r\n\"1\",\"y\"\r\n \"h\",\"k\"\r\n", Main("@c = $csv(1);", "@c.create(['a,b']);",
				"@r = $array();", "@r.add(1);", "@r.add(x);", "@c.addArray(@r);", "@c.setValue(0,1,y);",
				"@q = $file.getMapPath(a.csv);", "@c.save(@q);", "@d = $csv(1);", "@d.load(@q);",
				"$write(@d.count());", "$write(@d.getValue(0,1));", "$write([' ']);", "$write($file.readText(@q));",
				"@d.create(['h,\"k\"']);", "@d.save(@q);", "$write([' ']);", "$write($file.readText(@q));"));
		}

		/// <summary>
		/// A quoted field ending in an escaped quote, an empty quoted field, and a quoted last field before a bare LF,
		/// as rows (load) and as lines counted (load's total).
		/// </summary>
		[Fact]
		public void CsvReadsQuotedFieldsBeforeBareLineFeeds()
		{
			// load returns 5, the lines read including the header, while count is 4 data rows; the
			// empty quoted field keeps b in column 2, and the bare LF after "q" ends that row.
			Assert.Equal("5 4|Say \"hi\"|b|q|emil", ScriptHost.Script("$sub main()\r\n{\r\n\t@c = $csv(1);\r\n" +
				"\t$write(@c.load($file.getMapPath(n.csv),utf-8,1));\r\n\t$write([' ']);\r\n\t$write(@c.count());\r\n" +
				"\t$write(['|']);\r\n\t$write(@c.getValue(0,0));\r\n\t$write(['|']);\r\n\t$write(@c.getValue(1,2));\r\n" +
				"\t$write(['|']);\r\n\t$write(@c.getValue(2,2));\r\n\t$write(['|']);\r\n\t$write(@c.getValue(3,0));\r\n}\r\n",
				"n.csv", "h,i,j\n\"Say \"\"hi\"\"\",z,1\na,\"\",b\nx,y,\"q\"\nemil,z,2\n"));
		}

		[Fact]
		public void TranslateReplacesChineseRuns()
		{
			string app = ScriptHost.App("src.txt", "ab中文cd");
			string dir = ScriptHost.Dir(app);
			File.WriteAllText(Path.Combine(dir, "main.welvinia"), "$sub main()\r\n{\r\n\t@t = $translate();\r\n" +
				"\t@t.chinese(['" + dir + "/src.txt']);\r\n\t@t.foreach(w)\r\n\t{\r\n\t\t@w = ZH;\r\n\t}\r\n" +
				"\t@t.write(['" + dir + "/out.txt']);\r\n}\r\n");
			WELVINIAEnviron environ;
			Assert.Equal("", ScriptHost.Run(app, "main.welvinia", null, out environ));
			// chinese collects the run 中文 from the source, foreach sets it to ZH, and write
			// outputs the text with the run replaced.
			Assert.Equal("abZHcd", File.ReadAllText(Path.Combine(dir, "out.txt")));
		}

		[Fact]
		public void ControlRunsControlsAndFormatsAControlFile()
		{
			// execute(text,hello) writes hello; formatting ctl.xml binds p to each control, giving
			// [text|hi], and saving then reloading gives the same result.
			Assert.Equal("hello [text|hi][text|hi]", ScriptHost.Script("$sub main()\r\n{\r\n\t$write($control.execute(text,hello));\r\n\t$write([' ']);\r\n" +
				"\t@c = $control(ctl.xml);\r\n\t$write(@c.format([#[{@p.get(call)}|{@p.get(value)}]#],p));\r\n" +
				"\t@c.save(saved.xml);\r\n\t@d = $control(saved.xml);\r\n\t$write(@d.format([#[{@p.get(call)}|{@p.get(value)}]#],p));\r\n}\r\n",
				"ctl.xml", "<controls><text value=\"hi\" /></controls>"));
		}
	}
}
