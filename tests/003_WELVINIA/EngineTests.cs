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
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, file), text);

			WELVINIALocation location = new WELVINIALocation(WELVINIAMode.Standard);
			location.PATH = "about:" + app;
			location.ROOT = "application/" + app + "/";
			environ = new WELVINIAEnviron(location, new Dictionary<string, WELVINIAFunction>(), null);
			environ.Location.Data.Add("$get", new NameValueCollection());
			environ.Location.Data.Add("$post", new NameValueCollection());
			environ.Location.Data.Add("$url", "about:" + app + "?welvinia=" + file);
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

			Assert.Equal("Hello World, n=10 bye World", output);
		}
	}
}
