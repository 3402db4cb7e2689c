using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WELVINIA;
using WELVINIAClass;
using WELVINIAControls;

namespace WELVINIA.Tests
{
	/// <summary>
	/// Registers the classes and controls as Welneza's Program.RegisterClass/RegisterControl do
	/// (Welneza's own browser, application, regex and ftp classes aside), and runs a script the way
	/// HostServer.DoWork does: an app folder under application/, $get/$post/$url in Location.Data.
	/// </summary>
	static class ScriptHost
	{
		static readonly object Lock = new object();

		public static void Register()
		{
			lock (Lock)
			{
				if (!WELVINIAControl.Controls.ContainsKey("input"))
				{
					WELVINIAControl.Controls.Add("input", new WELVINIAControlElementInput());
					WELVINIAControl.Controls.Add("text", new WELVINIAControlElementText());
					WELVINIAControl.Controls.Add("call", new WELVINIAControlElementCall());
					WELVINIAControl.Controls.Add("pager", new WELVINIAControlElementPager());
				}
				if (WELVINIAScript.GetClass("collector") != null)
					return;
				// In Program's order: switch reads the case and default classes when it is made
				Add(new WELVINIAClassSystem());
				Add(new WELVINIAClassShell());
				Add(new WELVINIAClassNull());
				Add(new WELVINIAClassEmpty());
				Add(new WELVINIAClassVar());
				Add(new WELVINIAClassCalculate());
				Add(new WELVINIAClassIf());
				Add(new WELVINIAClassElseif());
				Add(new WELVINIAClassElse());
				Add(new WELVINIAClassIif());
				Add(new WELVINIAClassWhile());
				Add(new WELVINIAClassBreak());
				Add(new WELVINIAClassReturn());
				Add(new WELVINIAClassContinue());
				Add(new WELVINIAClassEnd());
				Add(new WELVINIAClassCase());
				Add(new WELVINIAClassDefault());
				Add(new WELVINIAClassSwitch());
				Add(new WELVINIAClassTry());
				Add(new WELVINIAClassCatch());
				Add(new WELVINIAClassString());
				Add(new WELVINIAClassNumber());
				Add(new WELVINIAClassDatetime());
				Add(new WELVINIAClassTimespan());
				Add(new WELVINIAClassList());
				Add(new WELVINIAClassArray());
				Add(new WELVINIAClassMap());
				Add(new WELVINIAClassFormat());
				Add(new WELVINIAClassDatatable());
				Add(new WELVINIAClassDatarow());
				Add(new WELVINIAClassWrite());
				Add(new WELVINIAClassCall());
				Add(new WELVINIAClassResource());
				Add(new WELVINIAClassHttp());
				Add(new WELVINIAClassDb());
				Add(new WELVINIAClassField());
				Add(new WELVINIAClassWeb());
				Add(new WELVINIAClassControl());
				Add(new WELVINIAClassQuery());
				Add(new WELVINIAClassFile());
				Add(new WELVINIAClassRequest());
				Add(new WELVINIAClassCsv());
				Add(new WELVINIAClassDataview());
				Add(new WELVINIAClassTranslate());
				Add(new WELVINIAClassHtml());
				Add(new WELVINIAClassCollector());

			}
		}

		static void Add(XMLSIClass cls)
		{
			if (WELVINIAScript.GetClass(cls.Name) == null)
				WELVINIAScript.Add(cls);
		}

		/// <summary>
		/// A new app folder application/&lt;app&gt;/ holding the files (name, text pairs).
		/// </summary>
		public static string App(params string[] files)
		{
			Register();
			string app = "t" + Guid.NewGuid().ToString("N");
			string dir = Dir(app);
			for (int i = 0; i + 1 < files.Length; i += 2)
			{
				string path = Path.Combine(dir, files[i]);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				File.WriteAllText(path, files[i + 1]);
			}
			return app;
		}

		public static string Dir(string app)
		{
			string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "application", app);
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Runs file of app as HostServer.DoWork does; the output, or the error message.
		/// </summary>
		public static string Run(string app, string file, NameValueCollection get, out WELVINIAEnviron environ)
		{
			WELVINIALocation location = new WELVINIALocation(WELVINIAMode.Standard);
			location.PATH = "about:" + app;
			location.ROOT = "application/" + app + "/";
			environ = new WELVINIAEnviron(location, new Dictionary<string, WELVINIAFunction>(), null);
			environ.Location.Data.Add("$get", get ?? new NameValueCollection());
			environ.Location.Data.Add("$post", new NameValueCollection());
			environ.Location.Data.Add("$url", "about:" + app + "?welvinia=" + file);
			if (environ.Load(file))
			{
				WELVINIAShell shell = new WELVINIAShell(environ);
				shell.Run();
			}
			if (environ.Error != null)
				return "error " + environ.Error.Type + ": " + environ.Error.Description;
			return environ.Write();
		}

		/// <summary>
		/// Runs a main.welvinia holding script, beside the other files (name, text pairs).
		/// </summary>
		public static string Script(string script, params string[] files)
		{
			string[] all = new string[files.Length + 2];
			all[0] = "main.welvinia";
			all[1] = script;
			files.CopyTo(all, 2);
			WELVINIAEnviron environ;
			return Run(App(all), "main.welvinia", null, out environ);
		}

		/// <summary>
		/// A script whose main holds the given lines.
		/// </summary>
		public static string Main(params string[] lines)
		{
			return Script("$sub main()\r\n{\r\n\t" + string.Join("\r\n\t", lines) + "\r\n}\r\n");
		}
	}
}
