using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELVINIA;
using Welneza;
using Xunit;

// Welneza's tests run its Program on a UI thread of their own while the engine's static registries
// (classes, controls) are shared by every test: the tests of this assembly run one at a time
// (tests/TestSettings.cs).

namespace WELVINIA.Tests
{
	[CollectionDefinition("Welneza")]
	public class WelnezaCollection : ICollectionFixture<WelnezaUi> { }

	/// <summary>
	/// Starts Welneza as `mono Welneza.exe` does: Program.Main (MainForm, its handle, Program.Init,
	/// the message loop) on an STA thread. The tests drive the form through Invoke.
	/// </summary>
	public class WelnezaUi : IDisposable
	{
		public MainForm Main;

		public static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;

		Thread thread;

		public WelnezaUi()
		{
			// The program reads its files at BaseDirectory + name; under the test host that folder
			// may lack its trailing '/', so the files go where the program looks.
			string output = Path.GetDirectoryName(new Uri(typeof(WelnezaUi).Assembly.CodeBase).LocalPath);
			if (!Base.EndsWith("/"))
			{
				foreach (string file in new[] { "open.xml", "ftp.xml", "error.data", "debug.html", "error.html" })
					File.Copy(Path.Combine(output, file), Base + file, true);
				// MainForm finds the apps at BaseDirectory + "application", the engine at
				// Path.Combine(BaseDirectory, "application"): one folder under both names.
				System.Diagnostics.Process.Start("rm", "-rf " + Base + "application").WaitForExit();
				System.Diagnostics.Process.Start("ln", "-s " + Path.Combine(output, "application") + " " + Base + "application").WaitForExit();
			}
			// In the test host the first use of System.Web (HttpRuntime.Cache: WELVINIADb, the engine's
			// cache) puts in a configuration system that does not read this assembly's App.config;
			// Welneza's own process reads its settings through the client one, put back here.
			typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null,
				new object[] { Activator.CreateInstance(typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem"), true) });
			// Program.Init registers every class and control once per process.
			WELVINIAScript.ClassFactory.Clear();
			WELVINIAControl.Controls.Clear();
			Type program = typeof(MainForm).Assembly.GetType("Welneza.Program");
			Exception error = null;
			thread = new Thread(() =>
			{
				try
				{
					program.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new string[0] });
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			Until(() =>
			{
				if (error != null)
					throw error;
				Main = (MainForm)program.GetField("MainWindow").GetValue(null);
				return Main != null && Main.IsHandleCreated && Main.Visible;
			}, 60);
		}

		/// <summary>
		/// The folder of the program's apps, as MainForm builds it.
		/// </summary>
		public static string Apps
		{
			get { return new Uri(Base + "application").LocalPath; }
		}

		public T UI<T>(Func<T> job)
		{
			return (T)Main.Invoke(job);
		}

		public void UI(Action job)
		{
			Main.Invoke(job);
		}

		public static void Until(Func<bool> done, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done())
			{
				if (DateTime.Now > end)
					throw new TimeoutException();
				Thread.Sleep(50);
			}
		}

		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
		}

		public static void Call(object owner, string name, params object[] args)
		{
			owner.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(owner, args);
		}

		public TabControl Tabs
		{
			get { return Field<TabControl>(Main, "tabControlMain"); }
		}

		/// <summary>
		/// Writes an app of the test into the program's application folder.
		/// </summary>
		public static string App(string file, string text)
		{
			string app = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
			Directory.CreateDirectory(Path.Combine(Apps, app));
			File.WriteAllText(Path.Combine(Apps, app, file), text);
			return app;
		}

		/// <summary>
		/// Waits for the window to finish loading and returns its page source.
		/// </summary>
		public string Source(ApplicationWindow window)
		{
			Until(() => window.Complete);
			return UI(() => (string)Main.GetDocument(window));
		}

		public void Dispose()
		{
			UI(() => Main.Close());
		}
	}

	/// <summary>
	/// A small HTTP server on 127.0.0.1 serving the given pages by path.
	/// </summary>
	public class PageServer : IDisposable
	{
		HttpListener listener = new HttpListener();

		public string Url;

		public PageServer(Dictionary<string, string> pages)
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); } catch (Exception) { return; }
					string page;
					byte[] body = Encoding.UTF8.GetBytes(pages.TryGetValue(context.Request.Url.AbsolutePath, out page) ? page : "");
					context.Response.StatusCode = page == null ? 404 : 200;
					context.Response.ContentType = "text/html; charset=utf-8";
					context.Response.KeepAlive = false;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
