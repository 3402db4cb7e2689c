using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WELVINIAEditor;
using Xunit;

namespace WELVINIA.Tests
{
	[CollectionDefinition("WELVINIAEditor")]
	public class EditorCollection : ICollectionFixture<EditorUi> { }

	/// <summary>
	/// Starts WELVINIAEditor as its Program does (MainForm in Program.MainWindow, then the message
	/// loop) on an STA thread, with a site folder and an FTP server of its own (FtpServer) that
	/// the ftp.xml beside the program points at.
	/// </summary>
	public class EditorUi : IDisposable
	{
		public static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
		static readonly string[] Files = { "welvinia.xml", "script.xml", "ftp.xml", "document.xml" };

		public MainForm Main;
		public string Site;
		public string FtpRoot;
		string keptFtp;
		FtpServer ftp = new FtpServer();
		Thread thread;

		public EditorUi()
		{
			Site = Path.Combine(Path.GetTempPath(), "welvinia-editor-" + Guid.NewGuid().ToString("N"), "site") + "/";
			FtpRoot = ftp.Root;
			Directory.CreateDirectory(Path.Combine(Site, "apps"));

			// The program reads its files at BaseDirectory + name; under the test host that folder
			// may lack its trailing '/', so the files go where the program looks.
			string output = Path.GetDirectoryName(new Uri(typeof(EditorUi).Assembly.CodeBase).LocalPath) + "/";
			foreach (string file in Files)
			{
				if (Base + file != output + file)
					File.Copy(output + file, Base + file, true);
			}
			keptFtp = File.ReadAllText(Base + "ftp.xml");
			File.WriteAllText(Base + "ftp.xml", "<sites><site name=\"test\" local=\"" + Site + "\" ip=\"" + ftp.Address + "\" user=\"" + FtpServer.User + "\" password=\"" + FtpServer.Password + "\" passive=\"1\" remote=\"\" /></sites>");

			Exception error = null;
			thread = new Thread(() =>
			{
				try
				{
					Program.MainWindow = new MainForm();
					Application.Run(Program.MainWindow);
				}
				catch (Exception e)
				{
					error = e;
				}
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.IsBackground = true;
			thread.Start();
			WelnezaUi.Until(() =>
			{
				if (error != null)
					throw error;
				Main = Program.MainWindow;
				// Mono gives the form its thread only once its handle is made: until then
				// InvokeRequired is false and Invoke would run the tests' jobs on this thread.
				return Main != null && Main.IsHandleCreated && Main.InvokeRequired && (bool)Main.Invoke(new Func<bool>(() => Main.Visible));
			}, 30);
		}

		public T UI<T>(Func<T> job)
		{
			return (T)Main.Invoke(job);
		}

		public void UI(Action job)
		{
			Main.Invoke(job);
		}

		public T Field<T>(string name)
		{
			return WelnezaUi.Field<T>(Main, name);
		}

		/// <summary>
		/// Clicks a tool button or menu item of the main window on its thread.
		/// </summary>
		public void Click(string item)
		{
			UI(() => Field<ToolStripItem>(item).PerformClick());
		}

		/// <summary>
		/// Runs a job that shows a message box on the main window's thread, answers the box with
		/// the button named answer and waits for the job to end.
		/// </summary>
		public void Answer(Action job, string answer)
		{
			IAsyncResult run = Main.BeginInvoke(job);
			Form box = null;
			WelnezaUi.Until(() =>
			{
				box = UI(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Assembly == typeof(Form).Assembly && f.Visible));
				return box != null;
			});
			box.Invoke(new Action(() => box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == answer).PerformClick()));
			Main.EndInvoke(run);
		}

		public SyntaxEditor Editor
		{
			get { return UI(() => (SyntaxEditor)Field<TabControl>("tabControlMain").SelectedTab.Tag); }
		}

		/// <summary>
		/// Writes a file of the site, creating its folders.
		/// </summary>
		public string Write(string relative, string text)
		{
			string path = Path.Combine(Site, relative);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			return path;
		}

		/// <summary>
		/// Opens a file as the command line does: message 1045 to the main window.
		/// </summary>
		public SyntaxEditor Open(string path)
		{
			IntPtr handle = UI(() => Main.Handle);
			Program.SendText(1045, IntPtr.Zero, handle, path);
			return UI(() =>
			{
				SyntaxEditor editor = Editor;
				Assert.Equal(path, editor.FileName);
				return editor;
			});
		}

		public void Dispose()
		{
			try
			{
				UI(() =>
				{
					foreach (TabPage page in Field<TabControl>("tabControlMain").TabPages)
						((SyntaxEditor)page.Tag).Modify = false;
					Main.FindWindow.Dispose();
					Main.Close();
				});
			}
			catch (Exception)
			{
			}
			File.WriteAllText(Base + "ftp.xml", keptFtp);
			ftp.Dispose();
		}
	}
}
