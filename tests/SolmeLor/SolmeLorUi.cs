using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SolmeLor;
using Xunit;

namespace WELVINIA.Tests
{
	// The SolmeLor tests run one at a time, each on its own UI thread.
	[CollectionDefinition("SolmeLor")]
	public class SolmeLorCollection { }

	static class SolmeLorUi
	{
		/// <summary>
		/// Creates the MainForm as Program.Main does (Program.MainWindow, its handle, then the
		/// form shown) on an STA thread and runs the test body there.
		/// </summary>
		public static void Run(Action<MainForm> body)
		{
			Exception error = null;
			Thread thread = new Thread(() =>
			{
				MainForm form = new MainForm();
				typeof(MainForm).Assembly.GetType("SolmeLor.Program").GetField("MainWindow").SetValue(null, form);
				form.Show();
				// A dialog left open for seconds was not expected: it is closed and the test fails.
				Dictionary<Form, DateTime> open = new Dictionary<Form, DateTime>();
				List<string> unexpected = new List<string>();
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 200;
				timer.Tick += delegate
				{
					foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
					{
						if (!open.ContainsKey(f))
							open[f] = DateTime.Now;
						else if (DateTime.Now - open[f] > TimeSpan.FromSeconds(3))
						{
							unexpected.Add(Describe(f));
							f.DialogResult = DialogResult.Cancel;
						}
					}
				};
				timer.Start();
				try
				{
					body(form);
					Assert.Empty(unexpected);
				}
				catch (Exception e)
				{
					error = e;
				}
				timer.Dispose();
				foreach (TabPage page in form.tabControl.TabPages)
					((CsvDataView)page.Controls[0]).Modify = false;
				form.Close();
				form.Dispose();
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		/// <summary>
		/// Sends the file as Program does with the file named on the command line (command 1045).
		/// </summary>
		public static CsvDataView Open(MainForm form, string fileName)
		{
			typeof(MainForm).Assembly.GetType("SolmeLor.Program").GetMethod("SendText")
				.Invoke(null, new object[] { 1045, IntPtr.Zero, form.Handle, fileName });
			return form.GetView();
		}

		/// <summary>
		/// Clicks the menu item of that text.
		/// </summary>
		public static void Menu(MainForm form, string text)
		{
			foreach (ToolStripMenuItem menu in form.MainMenuStrip.Items)
				foreach (ToolStripItem item in menu.DropDownItems)
					if (item.Text == text)
					{
						item.PerformClick();
						return;
					}
			throw new ArgumentException(text);
		}

		/// <summary>
		/// Runs a job and answers the modal dialogs it shows, in order, with the given answers.
		/// </summary>
		public static void Answer(Action job, params Action<Form>[] answers)
		{
			int next = 0;
			List<string> unexpected = new List<string>();
			HashSet<Form> seen = new HashSet<Form>();
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (f.Modal && f.Visible && !seen.Contains(f))
					{
						seen.Add(f);
						if (next < answers.Length)
							answers[next++](f);
						else
						{
							// A dialog the test did not expect is closed, so the test fails
							// instead of waiting.
							unexpected.Add(Describe(f));
							f.DialogResult = DialogResult.Cancel;
						}
					}
				}
			};
			timer.Start();
			try
			{
				job();
			}
			finally
			{
				timer.Stop();
				timer.Dispose();
			}
			Assert.Empty(unexpected);
			Assert.Equal(answers.Length, next);
		}

		static string Describe(Form f)
		{
			return f.Text + ": " + string.Join(" ", All<Control>(f).Select(c => c.Text));
		}

		public static Action<Form> Button(DialogResult result)
		{
			return f => f.DialogResult = result;
		}

		public static readonly Action<Form> OK = Button(DialogResult.OK);

		/// <summary>
		/// Types the file name into a file dialog and presses its Open/Save button.
		/// </summary>
		public static Action<Form> FileName(string fileName)
		{
			return f =>
			{
				ComboBox name = All<ComboBox>(f).First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
				name.Text = fileName;
				All<System.Windows.Forms.Button>(f).First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
			};
		}

		public static IEnumerable<T> All<T>(Control parent) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				if (c is T)
					yield return (T)c;
				foreach (T t in All<T>(c))
					yield return t;
			}
		}

		public static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "solmelor" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Writes a CSV file in a new folder, in the encoding the program reads (Encoding.Default).
		/// </summary>
		public static string Csv(string text, string name = "t.csv")
		{
			string fileName = Path.Combine(NewDir(), name);
			File.WriteAllText(fileName, text, Encoding.Default);
			return fileName;
		}

		/// <summary>
		/// The cell texts of the grid as rows joined with "|", the way the view shows them.
		/// </summary>
		public static string[] Cells(CsvDataView view)
		{
			List<string> rows = new List<string>();
			for (int r = 0; r < view.RowCount - 1; r++)
			{
				List<string> cells = new List<string>();
				for (int c = 0; c < view.ColumnCount; c++)
					cells.Add(Convert.ToString(view.Rows[r].Cells[c].Value));
				rows.Add(string.Join("|", cells));
			}
			return rows.ToArray();
		}

		public static string[] Headers(CsvDataView view)
		{
			return view.Csv.FieldNames;
		}
	}
}
