using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using WELVINIA;

namespace WELVINIA.Tests
{
	/// <summary>
	/// Registers the classes and controls through Welneza's Program.RegisterClass/RegisterControl,
	/// and runs a script the way HostServer.DoWork does: an app folder under application/, $get/$post/$url in Location.Data.
	/// </summary>
	static class ScriptHost
	{
		static readonly object Lock = new object();

		public static void Register()
		{
			lock (Lock)
			{
				// Welneza's Program.Init registers them: its RegisterClass and RegisterControl, once each
				Type program = typeof(Welneza.MainForm).Assembly.GetType("Welneza.Program");
				if (WELVINIAScript.GetClass("collector") == null)
				{
					WELVINIAScript.ClassFactory.Clear();
					program.GetMethod("RegisterClass", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
				}
				if (!WELVINIAControl.Controls.ContainsKey("input"))
					program.GetMethod("RegisterControl", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
			}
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
