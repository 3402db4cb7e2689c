/*
 * Runs WELVINIA scripts and pages end to end. Each test writes a source file into its own folder
 * under application, loads it into a WELVINIAEnviron set up like a Standard-mode request, runs it
 * with WELVINIAShell and compares the text Write returns. The tests cover the script language
 * (assignments, templates, functions, blocks, expressions, members and indexes), page rendering
 * with link rewriting, and the error pages for parse, run-time and caught errors.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WELVINIA;
using WELVINIAClass;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// 脚本与页面从磁盘加载，像 Welneza 的 HostServer 那样运行，输出由 Environ.Write() 取得
	/// </summary>
	public class EngineTests
	{
		/// <summary>
		/// A static constructor runs once before the first use of the class, so registration
		/// happens a single time for all these tests.
		/// </summary>
		static EngineTests()
		{
			// Welneza 的 Program.RegisterClass 注册的 004 类
			ScriptHost.Register();
		}

		/// <summary>
		/// 写入 application/app/file，按 HostServer.DoWork 的步骤加载、运行并取得输出
		/// </summary>
		static string Run(string file, string text, out WELVINIAEnviron environ)
		{
			string app = "engine" + Guid.NewGuid().ToString("N");
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "application", app);
			string path = Path.Combine(dir, file);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);

			WELVINIALocation location = new WELVINIALocation(WELVINIAMode.Standard);
			location.PATH = "about:" + app;
			location.ROOT = "application/" + app + "/";
			environ = new WELVINIAEnviron(location, new Dictionary<string, WELVINIAFunction>(), null);
			// $get, $post and $url give scripts request data to read; here both collections are
			// empty.
			environ.Location.Data.Add("$get", new NameValueCollection());
			environ.Location.Data.Add("$post", new NameValueCollection());
			environ.Location.Data.Add("$url", "about:" + app + "?welvinia=" + file);
			// Only a source that loads is run; when Load fails, Write still returns output, which
			// is the error page the parse-error test checks.
			if (environ.Load(file))
			{
				WELVINIAShell shell = new WELVINIAShell(environ);
				shell.Run();
			}
			return environ.Write();
		}

		static string Run(string file, string text)
		{
			WELVINIAEnviron environ;
			return Run(file, text, out environ);
		}

		[Fact]
		public void ScriptRunsMainWithAssignmentsTemplatesAndFunctions()
		{
			string output = Run("hello.welvinia",
				"// hello.welvinia\r\n" +
				"$sub main()\r\n" +
				"{\r\n" +
				"\t@name = World;\r\n" +
				"\t@n = (2*3+4);\r\n" +
				"\t$write([\"Hello {@name}, n={@n}\"]);\r\n" +
				"\t$show(@name);\r\n" +
				"}\r\n" +
				"$function show(who)\r\n" +
				"{\r\n" +
				"\t$write([' bye ']);\r\n" +
				"\t$write(@who);\r\n" +
				"}\r\n");

			// n is 2*3+4 = 10, and show's parameter who is bound to the passed value World.
			Assert.Equal("Hello World, n=10 bye World", output);
		}

		[Fact]
		public void PageRendersTemplatesServerScriptAndLinks()
		{
			// The server block between {% and %} prints nothing, but the line break after it
			// stays. \{@title} escapes the template, so it prints literally. Links resolve against
			// news/: item.html becomes news/item.html with @title filled in, and ../list.welvinia
			// becomes list.welvinia. The img src is left as it is, and the trailing & of end.html&
			// is dropped.
			string output = Run("news/page.html",
				"{%\r\n" +
				"@title = News;\r\n" +
				"$function greet(who)\r\n" +
				"{\r\n" +
				"\t$return([\"hello {@who}\"]);\r\n" +
				"}\r\n" +
				"%}\r\n" +
				"<h1>{@title}</h1>\r\n" +
				"<p>{@title} {$greet(Bob)} \\{@title}</p>\r\n" +
				"<a href=\"item.html&id=@title\">i</a><a href=\"../list.welvinia&p=2\">l</a><img src=\"a.png\"/>{~show.welvinia}<a href=\"end.html&\">e</a>");

			// 链接按 Standard 方式改写，.welvinia 的扩展名完整
			Assert.Equal("\r\n<h1>News</h1>\r\n" +
				"<p>News hello Bob {@title}</p>\r\n" +
				"<a href=\"?welvinia=news/item.html&id=News\">i</a><a href=\"?welvinia=list.welvinia&p=2\">l</a><img src=\"a.png\"/>?welvinia=news/show.welvinia<a href=\"?welvinia=news/end.html\">e</a>", output);
		}

		[Fact]
		public void BlocksFollowIfElseifElseLoopsSwitchAndMembers()
		{
			string output = Run("flow.welvinia",
				"$sub main()\r\n" +
				"{\r\n" +
				"\t$test(10);\r\n" +
				"\t$test(11);\r\n" +
				"\t$test(12);\r\n" +
				"\t@i = 0;\r\n" +
				"\t$while($if.<(@i,9)) { @i = (@i+1); $if($if.==(@i,4)) { $break(); } $write(@i); }\r\n" +
				"\t$switch(b) { $case(a) { $write(A); } $case(b) { $write(B); } $default { $write(D); } }\r\n" +
				"\t$switch(z) { $case(a) { $write(A); } $default { $write(D); } }\r\n" +
				"\t@list = $array();\r\n" +
				"\t@list.add(x);\r\n" +
				"\t@list.add(y);\r\n" +
				"\t@list.foreach() { $write([\"{*value},\"]); }\r\n" +
				"}\r\n" +
				"$sub test(n)\r\n" +
				"{\r\n" +
				"\t$if($if.==(@n,10)) { $write(ten); }\r\n" +
				"\t$elseif($if.==(@n,11)) { $write(eleven); }\r\n" +
				"\t$else { $write(other); }\r\n" +
				"\t$write(|);\r\n" +
				"}\r\n");

			// The while writes 1, 2 and 3 and breaks when i reaches 4; switch(b) matches case b,
			// switch(z) falls to default, and foreach writes each value followed by a comma.
			Assert.Equal("ten|eleven|other|123BDx,y,", output);
		}

		[Fact]
		public void ExpressionsMembersAndIndexes()
		{
			string output = Run("expr.welvinia",
				"$sub main()\r\n" +
				"{\r\n" +
				"\t@a = (5);\r\n" +
				"\t@b = (1+2*3*4-(8-2)/3);\r\n" +
				"\t@c = (@a*-2);\r\n" +
				"\t@s = abc;\r\n" +
				"\t@n = @s.length();\r\n" +
				"\t@list = $array();\r\n" +
				"\t@list.add(x);\r\n" +
				"\t@list.add(y);\r\n" +
				"\t$write([\"{@a} {@b} {@c} {@n} {@s.toUpper()} \"]);\r\n" +
				"\t$write(@list[1]);\r\n" +
				"\t$write($twice(@a));\r\n" +
				"\t@d = (1+2*2*2*2);\r\n" +
				"\t$write([\" {@d}\"]);\r\n" +
				"}\r\n" +
				"$function twice(v)\r\n" +
				"{\r\n" +
				"\t$return((@v*2));\r\n" +
				"}\r\n");

			// (1+2*3*4-(8-2)/3) = 1+24-2 = 23 and (1+2*2*2*2) = 17, so * and / bind tighter than +
			// and -; @a*-2 applies the unary minus, giving -10.
			Assert.Equal("5 23 -10 3 ABC y10 17", output);
		}

		[Fact]
		public void ParseErrorsGiveTheErrorPage()
		{
			WELVINIAEnviron environ;
			string output = Run("bad.welvinia", "$sub main()\r\n{\r\n\t$write.nothing(x);\r\n}\r\n", out environ);

			// An unknown member, write.nothing, is a Define error whose page names it and marks
			// the failing line.
			Assert.Equal(WELVINIAErrorType.Define, environ.Error.Type);
			Assert.Contains("<title>未定义</title>", output);
			Assert.Contains("<div class=\"content\">write.nothing</div>", output);
			Assert.Contains("<span class=\"bad\">write.nothing(x);", output);

			// A main with no closing brace fails as a Match error.
			output = Run("open.welvinia", "$sub main()\r\n{\r\n\t$write(a);\r\n", out environ);
			Assert.Equal(WELVINIAErrorType.Match, environ.Error.Type);
			Assert.Contains("<title>不匹配</title>", output);

			// Text after a call inside a page's {$...} template is a Grammar error.
			output = Run("semicolon.html", "<p>{$write(a) x}</p>", out environ);
			Assert.Equal(WELVINIAErrorType.Grammar, environ.Error.Type);
			Assert.Contains("<title>语法错误</title>", output);
		}

		[Fact]
		public void RunTimeErrorsGiveTheErrorPageUnlessCaught()
		{
			WELVINIAEnviron environ;
			string script = "$sub main()\r\n{\r\n\t$write(a);\r\n\t$write(@missing);\r\n\t$write(b);\r\n}\r\n";
			string output = Run("run.welvinia", script, out environ);

			// The run stops at @missing with an Exist error; the page names the method being run
			// and marks that statement.
			Assert.Equal(WELVINIAErrorType.Exist, environ.Error.Type);
			Assert.Contains("<title>不存在</title>", output);
			Assert.Contains("<div class=\"method\">Method:write(", output);
			Assert.Contains("<span class=\"bad\">write(@missing);", output);
			Assert.Equal("不存在:missing", environ.GetErrorMessage());

			output = Run("catch.welvinia", "$sub main()\r\n{\r\n\t$try { $write(@missing); }\r\n\t$catch(e) { $write([\"caught {@e}\"]); }\r\n}\r\n");
			// Inside $try the same error goes to $catch, which receives the missing name, so no
			// error page is produced.
			Assert.Equal("caught missing", output);

			// With the global Error flag off, the page shows the general 页面出现错误 heading; the flag
			// is static, so finally restores it whatever happens in the run.
			WELVINIAGlobal.Error = false;
			try
			{
				output = Run("run.welvinia", script);
			}
			finally
			{
				WELVINIAGlobal.Error = true;
			}
			Assert.Contains("<h1>页面出现错误</h1>", output);
		}
	}
}
