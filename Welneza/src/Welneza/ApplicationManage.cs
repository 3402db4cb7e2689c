using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// The browser windows of Welneza, found by target name or by the handle of their page. The pages
    /// run in this process: CreateWindow makes them on the calling UI thread, CreateNewWindow (mode 4,
    /// a window acting as a second thread) on a UI thread of their own.
    /// </summary>
    public class ApplicationManage
    {
        /// <summary>
        /// Worker processes whose main window gets the option commands (1037). The pages share this
        /// process and its Program options, so there is none.
        /// </summary>
        public static List<Process> Hosts = new List<Process>();

        static List<ApplicationWindow> Windows = new List<ApplicationWindow>();

        public static ApplicationWindow GetWindow(string target)
        {
            lock (Windows)
            {
                return Windows.Find(w => w.Target == target);
            }
        }

        public static ApplicationWindow GetWindow(IntPtr page)
        {
            lock (Windows)
            {
                return Windows.Find(w => w.BrowserWinow == page);
            }
        }

        public static ApplicationWindow CreateWindow(string url)
        {
            ApplicationWindow window = new ApplicationWindow();
            window.Url = url;
            lock (Windows)
            {
                Windows.Add(window);
            }
            return window;
        }

        /// <summary>
        /// The window and its page are made on a new STA thread that runs their messages until the
        /// window is closed.
        /// </summary>
        public static ApplicationWindow CreateNewWindow(string url)
        {
            ApplicationWindow window = null;
            ManualResetEvent created = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                window = CreateWindow(url);
                window.OwnThread = true;
                created.Set();
                // A message loop of its own that ends with the window (Mono's ExitThread would end
                // every loop of the process).
                while (!window.IsDisposed)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            // The new thread may ask this one to handle window messages while it makes its windows.
            while (!created.WaitOne(10))
            {
                Application.DoEvents();
            }
            return window;
        }

        public static void CloseWindow(ApplicationWindow window, int end)
        {
            window.Close();
        }

        internal static void Remove(ApplicationWindow window)
        {
            lock (Windows)
            {
                Windows.Remove(window);
            }
        }
    }
}
