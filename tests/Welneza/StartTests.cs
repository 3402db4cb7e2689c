/*
 * Covers start-up registration, the Apps menu, packaging and installing apps, the Output window
 * with its local TCP listener, and launching external programs for opened or dropped files, all
 * through the shared WelnezaUi fixture. Private handlers and fields are reached by name through
 * WelnezaUi.Call and WelnezaUi.Field, and asynchronous effects are awaited with WelnezaUi.Until.
 * Answer and All let the install test fill a modal file dialog from a timer. CommandLine reads
 * process arguments from /proc for the drop test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELVINIA;
using Welneza;
using Xunit;

namespace WELVINIA.Tests
{
	/// <summary>
	/// The start, the apps menu, the Output window and the application class.
	/// </summary>
	[Collection("Welneza")]
	public class StartTests
	{
		WelnezaUi ui;

		public StartTests(WelnezaUi ui)
		{
			this.ui = ui;
		}

		[Fact]
		public void StartRegistersEveryClassAndControl()
		{
			// Each script class name that start-up must register; a missing one fails its NotNull
			// check.
			string[] classes = { "system", "shell", "write", "if", "while", "string", "datatable", "http", "db", "query", "browser", "application", "regex", "ftp", "html" };
			foreach (string name in classes)
				Assert.NotNull(WELVINIAScript.GetClass(name));
			// The keys are compared in order, so the application class must expose exactly open
			// and ftpManager.
			Assert.Equal(new[] { "open", "ftpManager" }, WELVINIAScript.GetClass("application").Methods.Keys.ToArray());
			// The control names are sorted first, so only the set of names matters, not the order
			// they were registered in.
			Assert.Equal(new[] { "call", "input", "pager", "text" }, WELVINIAControl.Controls.Keys.OrderBy(k => k).ToArray());
		}

		[Fact]
		public void AppsMenuListsTheSampleAppAndOpensItsHome()
		{
			// FirstOrDefault yields null when no Demo entry exists, and the next assert reports
			// that.
			ToolStripMenuItem demo = ui.UI(() => WelnezaUi.Field<ToolStripDropDownItem>(ui.Main, "toolStripApps").DropDownItems.OfType<ToolStripMenuItem>().FirstOrDefault(m => m.Text == "Demo"));
			Assert.NotNull(demo);
			// The menu entry carries a UrlData tag holding the app's home address.
			Assert.Equal("about:demo?welvinia=index.welvinia", ((UrlData)demo.Tag).Url);

			ui.UI(() => demo.PerformClick());
			ApplicationWindow window = ui.UI(() => ui.Main.ActiveWindow);
			Assert.Contains("<p>Hello demo</p>", ui.Source(window));
			// The new tab takes the menu entry's text as its caption.
			Assert.Equal("Demo", ui.UI(() => ((TabPage)window.Parent).Text));
		}

		[Fact]
		public void InstallsAnAppFromAZipAndBuildsThePackages()
		{
			// Creates a new app folder holding one script; the returned name is used as the folder
			// below.
			string source = WelnezaUi.App("index.welvinia", "$sub main()\r\n{\r\n\t$write(zipped);\r\n}\r\n");
			Directory.CreateDirectory(Path.Combine(WelnezaUi.Apps, source, "data"));
			// global.data gives the app its title, set to the folder name, and its home page; the
			// Apps menu entries are later counted by that title.
			File.WriteAllText(Path.Combine(WelnezaUi.Apps, source, "data", "global.data"), "<data name=\"global\" type=\"map\"><item key=\"title\">" + source + "</item><item key=\"home\">?welvinia=index.welvinia</item><item key=\"target\"></item><item key=\"icon\"></item></data>");

			// The create handler leaves a zip named after the folder beside it in Apps.
			ui.UI(() => WelnezaUi.Call(ui.Main, "toolStripMenuAppsCreate_Click", null, EventArgs.Empty));
			string zip = Path.Combine(WelnezaUi.Apps, source + ".zip");
			Assert.True(File.Exists(zip));

			// A random name makes installing create a second folder instead of writing over the
			// source.
			string copy = Path.Combine(Path.GetTempPath(), "z" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".zip");
			File.Copy(zip, copy);
			// The install handler blocks on a modal file dialog, so Answer fills the dialog from a
			// timer while the call is running.
			ui.UI(() => Answer(() => WelnezaUi.Call(ui.Main, "toolStripMenuAppsInstall_Click", null, EventArgs.Empty), copy));
			string installed = Path.Combine(WelnezaUi.Apps, Path.GetFileNameWithoutExtension(copy));
			Assert.Equal("$sub main()\r\n{\r\n\t$write(zipped);\r\n}\r\n", File.ReadAllText(Path.Combine(installed, "index.welvinia")));
			// Both the source and the installed copy carry the same title, so the menu shows two
			// entries with that text.
			Assert.Equal(2, ui.UI(() => WelnezaUi.Field<ToolStripDropDownItem>(ui.Main, "toolStripApps").DropDownItems.OfType<ToolStripMenuItem>().Count(m => m.Text == source)));
		}

		/// <summary>
		/// Runs the job with a timer that answers its file dialog with the file name.
		/// </summary>
		static void Answer(Action job, string fileName)
		{
			// A Windows Forms timer ticks through the message loop, which the modal dialog keeps
			// running while job is blocked.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				// A tick that comes before the dialog is visible finds nothing and waits for the
				// next 100 ms tick.
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
				if (dialog == null)
					return;
				// Stopped before filling in the name, so a later tick cannot act on another modal
				// form.
				timer.Stop();
				// Mono's file dialog: the file name box is the plain combo box that starts empty.
				All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.Text == "").Text = fileName;
				// Confirming through AcceptButton closes the dialog, which lets job return.
				dialog.AcceptButton.PerformClick();
			};
			timer.Start();
			job();
			timer.Dispose();
		}

		/// <summary>
		/// Depth-first, with each parent before its children, so boxes nested inside panels are
		/// found as well.
		/// </summary>
		static System.Collections.Generic.IEnumerable<Control> All(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in All(c))
					yield return d;
			}
		}

		[Fact]
		public void WriteOutReachesTheOutputWindowAndOpenOpensAWindow()
		{
			// Opens the Output window before the app runs and writes to it.
			ui.UI(() => WelnezaUi.Field<ToolStripButton>(ui.Main, "toolStripButtonOut").PerformClick());
			// write.out sends its text to the Output window, while a plain $write goes to the
			// page.
			string app = WelnezaUi.App("out.welvinia", "$sub main()\r\n{\r\n\t$write.out(['line from the script']);\r\n\t$write(done);\r\n}\r\n");
			ui.UI(() => ui.Main.OpenWindow("about:" + app + "?welvinia=out.welvinia"));
			RichTextBox output = WelnezaUi.Field<RichTextBox>(WelnezaUi.Field<OutputForm>(ui.Main, "OutForm"), "richTextBoxOut");
			WelnezaUi.Until(() => ui.UI(() => output.Text).Contains("line from the script"));

			int tabs = ui.UI(() => ui.Tabs.TabCount);
			// The listener on WELVINIAGlobal.Port reads the text it is sent; text starting with
			// #open: opens the address that follows in a new tab.
			using (TcpClient client = new TcpClient("127.0.0.1", WELVINIAGlobal.Port))
			{
				byte[] text = Encoding.UTF8.GetBytes("#open:about:" + app + "?welvinia=out.welvinia");
				// Sent after the listener has taken the connection, which must still read it.
				Thread.Sleep(300);
				client.GetStream().Write(text, 0, text.Length);
			}
			// One extra tab shows that the #open text was read and acted on.
			WelnezaUi.Until(() => ui.UI(() => ui.Tabs.TabCount) == tabs + 1);
			// A character whose bytes fall on both sides of the 1024-byte read comes out whole.
			using (TcpClient client = new TcpClient("127.0.0.1", WELVINIAGlobal.Port))
			{
				// The 1023 ASCII bytes put the first byte of the next, multi-byte character at the
				// end of the first 1024-byte read and its remaining bytes in the next read. Text
				// without a command reaches the Output window.
				byte[] text = Encoding.UTF8.GetBytes(new string('x', 1023) + "中文");
				Thread.Sleep(300);
				client.GetStream().Write(text, 0, text.Length);
			}
			WelnezaUi.Until(() => ui.UI(() => output.Text).Contains("x中文"));
		}

		[Fact]
		public void ApplicationOpenStartsTheFile()
		{
			// The script creates this unique path when it runs, and the test polls for it.
			string marker = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			string script = marker + ".sh";
			File.WriteAllText(script, "#!/bin/sh\necho opened > " + marker + "\n");
			// chmod makes the script executable so it can be started directly.
			System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
			// application.open receives the .sh path; the test passes once the script has written
			// "opened" and a newline to the marker.
			string app = WelnezaUi.App("open.welvinia", "$sub main()\r\n{\r\n\t$application.open(['" + script + "']);\r\n}\r\n");
			ui.UI(() => ui.Main.OpenWindow("about:" + app + "?welvinia=open.welvinia"));
			WelnezaUi.Until(() => File.Exists(marker) && File.ReadAllText(marker) == "opened\n");
		}

		[Fact]
		public void ADroppedPageAndTableOpenInTheSiblingProgramsOfTheirOutputFolders()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// The parent of the main assembly's folder, which holds the folders of the sibling
			// programs checked below.
			string bin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath), ".."));
			string cwd = Environment.CurrentDirectory;
			// Started as the README says, from bin/Welneza.
			Environment.CurrentDirectory = Path.Combine(bin, "Welneza");
			// The directory is restored in finally, so a failed drop cannot change it for later
			// tests.
			try
			{
				foreach (string file in new[] { "page.html", "table.csv" })
				{
					// Both files get the same small content; only the file extension differs.
					File.WriteAllText(Path.Combine(dir, file), "a\r\n1\r\n");
					DataObject data = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(dir, file) });
					// Calls the private drop handler directly with a FileDrop payload holding one
					// path.
					ui.UI(() => WelnezaUi.Call(ui.Main, "tabControlMain_DragDrop", null, new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy)));
				}
			}
			finally
			{
				Environment.CurrentDirectory = cwd;
			}
			// Each is still running once it has read the files beside it.
			Thread.Sleep(3000);
			// Each entry pairs a program path, relative to bin, with the dropped file that program
			// should receive.
			foreach (string program in new[] { "WELVINIAEditor/WELVINIAEditor.exe page.html", "SolmeLor/SolmeLor.exe table.csv" })
			{
				string exe = Path.Combine(bin, program.Split(' ')[0]), file = Path.Combine(dir, program.Split(' ')[1]);
				System.Diagnostics.Process started = null;
				// A process is matched when its command line contains the full path of the dropped
				// file.
				WelnezaUi.Until(() => (started = System.Diagnostics.Process.GetProcesses().FirstOrDefault(p => CommandLine(p).Contains(file))) != null);
				Assert.False(started.HasExited);
				// /proc separates arguments with NUL characters. The first argument that ends in
				// .exe and is not the mono runtime is resolved against bin/Welneza and must be the
				// expected sibling program.
				Assert.Equal(exe, Path.GetFullPath(Path.Combine(bin, "Welneza", CommandLine(started).Split('\0').First(a => a.EndsWith(".exe") && !a.EndsWith("mono.exe")))));
				// Killed so the launched programs do not keep running after the test.
				started.Kill();
			}
		}

		static string CommandLine(System.Diagnostics.Process process)
		{
			// Returns an empty string when the process's /proc entry cannot be read, for example
			// when the process exited during the scan.
			try { return File.ReadAllText("/proc/" + process.Id + "/cmdline"); } catch (IOException) { return ""; }
		}
	}
}
