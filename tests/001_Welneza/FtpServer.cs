using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace WELVINIA.Tests
{
    /// <summary>
    /// The FTP test peer: ftpserver.py (pyftpdlib) on 127.0.0.1 with a free port, serving a temp folder.
    /// </summary>
    public class FtpServer : IDisposable
    {
        public readonly string Root;
        public readonly string Address;
        public const string User = "welneza";
        public const string Password = "secret";
        private readonly Process process;

        public FtpServer()
        {
            Root = Path.Combine(Path.GetTempPath(), "ftproot" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "001_Welneza", "ftpserver.py");
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" \"" + Root + "\" " + User + " " + Password);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            process = Process.Start(psi);
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            Address = "127.0.0.1:" + process.StandardOutput.ReadLine().Trim();
        }

        /// <summary>
        /// A fresh folder under the server root and a fresh local folder, both ending in '/'.
        /// </summary>
        public string NewFolder(out string local)
        {
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(Root, name));
            local = Path.Combine(Path.GetTempPath(), "ftplocal" + name) + "/";
            Directory.CreateDirectory(local);
            return "/" + name + "/";
        }

        public string Remote(string path)
        {
            return Path.Combine(Root, path.TrimStart('/'));
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            process.WaitForExit();
            Directory.Delete(Root, true);
        }
    }

    [CollectionDefinition("ftp")]
    public class FtpCollection : ICollectionFixture<FtpServer>
    {
    }

    /// <summary>
    /// Runs forms scenarios one after another on one thread of their own (Mono's forms keep to the
    /// thread that made the first form), where the first form installs the forms synchronization
    /// context that FtpCtrl raises its callbacks on.
    /// </summary>
    public static class FormsThread
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        static FormsThread()
        {
            Thread thread = new Thread(delegate ()
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                queue.Add(delegate
                {
                    try
                    {
                        action();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    done.Set();
                });
                done.WaitOne();
            }
            if (error != null)
            {
                throw new Exception(error.Message, error);
            }
        }

        /// <summary>
        /// Pumps messages until the condition holds (at most 30 s).
        /// </summary>
        public static bool Until(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        /// <summary>
        /// Invokes a form's own event handler, as its menu item does.
        /// </summary>
        public static void Click(object target, string handler)
        {
            target.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .Invoke(target, new object[] { null, EventArgs.Empty });
        }
    }
}
