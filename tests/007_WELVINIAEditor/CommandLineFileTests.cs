using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELVINIAEditor;
using Xunit;

namespace WELVINIA.Tests
{
    public class CommandLineFileTests
    {
        /// <summary>
        /// The file named on the command line reaches the editor's window as WM_COPYDATA command
        /// 1045 (Program.SendText, as a second copy sends it to the first): sent from another thread,
        /// it is handled on the window's UI thread, and the file is open in its own tab by the time
        /// SendMessage returns.
        /// </summary>
        [Fact]
        public void FileSentAsCommand1045OpensInItsOwnTab()
        {
            // The editor reads its files at BaseDirectory + name; under the test host that folder
            // may lack its trailing '/', so the files go where the program looks.
            string output = Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath);
            string baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            if (!baseDirectory.EndsWith("/"))
            {
                foreach (string name in new[] { "welvinia.xml", "script.xml", "document.xml", "ftp.xml" })
                    File.Copy(Path.Combine(output, name), baseDirectory + name, true);
            }
            string file = Path.Combine(Path.GetTempPath(), "editor" + Guid.NewGuid().ToString("N") + ".html");
            File.WriteAllText(file, "<html><body>hello 1045</body></html>", Encoding.Default);
            MainForm form = null;
            Exception error = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            Thread ui = new Thread(() =>
            {
                try
                {
                    form = new MainForm();
                    Program.MainWindow = form;
                    form.Shown += delegate { shown.Set(); };
                    Application.Run(form);
                }
                catch (Exception e)
                {
                    error = e;
                    shown.Set();
                }
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(30000));
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
            try
            {
                IntPtr handle = (IntPtr)form.Invoke(new Func<IntPtr>(() => form.Handle));

                Program.SendText(1045, IntPtr.Zero, handle, file);

                string[] opened = (string[])form.Invoke(new Func<string[]>(() =>
                {
                    TabControl tabs = (TabControl)form.Controls.Find("tabControlMain", true)[0];
                    SyntaxEditor editor = (SyntaxEditor)tabs.SelectedTab.Tag;
                    return new[] { tabs.SelectedTab.Text, editor.FileName, editor.Text, form.Text };
                }));
                Assert.Equal(Path.GetFileName(file), opened[0]);
                Assert.Equal(file, opened[1]);
                Assert.Equal("<html><body>hello 1045</body></html>", opened[2]);
                Assert.Equal(file + " - WELVINIAEditor", opened[3]);
            }
            finally
            {
                form.Invoke(new Action(form.Dispose));
                ui.Join(30000);
                File.Delete(file);
            }
        }
    }
}
