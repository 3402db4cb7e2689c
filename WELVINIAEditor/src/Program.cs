/*
 * Starts the editor as a single instance and hands the file path from the command line to the
 * window that should open it. Main either forwards the path to an already running copy and brings
 * it to the front, or creates a MainForm and sends the path to its own handle before the message
 * loop starts. SendText and TryGetText form the two sides of a WM_COPYDATA exchange.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using Welneza;

namespace WELVINIAEditor
{
    public static class Program
    {
        public static MainForm MainWindow;

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // A non-null result means another copy already has a visible main window, so this
            // process only forwards the path and exits without running a form.
            Process RunProcess = RunningInstance();
            if (RunProcess != null)
            {
                OpenEditor(RunProcess.MainWindowHandle);
                Win32.SetForegroundWindow(RunProcess.MainWindowHandle);
            }
            else
            {
                MainWindow = new MainForm();
                // Reading Handle creates the window handle, so the path message can be delivered
                // before Application.Run.
                OpenEditor(MainWindow.Handle);
                Application.Run(MainWindow);
            }
        }

        static void OpenEditor(IntPtr handle)
        {
            String[] arguments = Environment.GetCommandLineArgs();
            // Only the first argument after the executable path is forwarded, under command id
            // 1045.
            if (arguments.Length > 1)
                SendText(1045, IntPtr.Zero, handle, arguments[1]);
        }

        public static void SendText(int cmd, IntPtr sendHandle, IntPtr receiveHandle, string text)
        {
            CopyDataStruct data;
            data = new CopyDataStruct();
            // Encoding.Default is also used by TryGetText, so both ends decode the same bytes; no
            // terminating zero is added because cbData carries the length.
            byte[] byteSendString = System.Text.Encoding.Default.GetBytes(text);
            data.lpData = Marshal.AllocHGlobal(byteSendString.Length);
            data.cbData = byteSendString.Length;
            data.dwData = sendHandle;
            Marshal.Copy(byteSendString, 0, data.lpData, byteSendString.Length);
            Win32.SendMessage(receiveHandle, Win32.WM_COPYDATA, cmd, ref data);
            // SendMessage blocks until the receiver has handled WM_COPYDATA, so the buffer can be
            // freed right after it returns.
            Marshal.FreeHGlobal(data.lpData);
        }

        /// <summary>
        /// Returns true in every case; the sender handle comes back from dwData.
        /// </summary>
        public static bool TryGetText(IntPtr param, out string str, out IntPtr send)
        {
            CopyDataStruct data = (CopyDataStruct)Marshal.PtrToStructure(param, typeof(CopyDataStruct));
            send = data.dwData;
            byte[] bytes = new byte[data.cbData];
            Marshal.Copy(data.lpData, bytes, 0, bytes.Length);
            str = System.Text.Encoding.Default.GetString(bytes);
            return true;
        }

        public static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process process in processes)
            {
                // Picks the first process with the same name, a different id and a non-empty main
                // window title.
                if (process.Id != current.Id
                    && Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == current.MainModule.FileName
                    && process.MainWindowTitle != "")
                {
                    //Return another instance of the application that is running.
                    return process;
                }
            }
            return null;
        }

        public static string ConvertRelativeUrl(string urlBase, string urlRelative)
        {
            // A path starting with ".\" yields only the base directory, and the rest of the
            // relative path is dropped, e.g. "C:\a\file.txt" becomes "C:\a".
            if (urlRelative.StartsWith(".\\"))
            {
                if (urlBase.EndsWith("\\"))
                    return urlBase;
                return urlBase.Substring(0, urlBase.LastIndexOf('\\'));
            }

            // Counts the leading ".." segments; each removes one more trailing segment of the
            // base.
            string[] relative = urlRelative.Split('\\');
            int up = 0;
            for (int j = 0; j < relative.Length; j++)
            {
                if (relative[j] != "..")
                    break;
                up++;
            }
            string[] basePath = urlBase.Split('\\');
            StringBuilder newUrl = new StringBuilder();

            // Example: base "C:\a\b\file.txt" and relative "..\c\d.txt" give up = 1, so 4 - 1 - 1
            // = 2 base segments are kept ("C:\a\"), then "c\" and "d.txt" follow, giving
            // "C:\a\c\d.txt". If up exceeds the base depth the count is negative and no base
            // segment is kept.
            int length_1 = basePath.Length - up - 1;
            for (int j = 0; j < length_1; j++)
                newUrl.Append(basePath[j] + @"\");

            length_1 = relative.Length - 1;
            for (int j = up; j < length_1; j++)
                newUrl.Append(relative[j] + @"\");
            newUrl.Append(relative[length_1]);
            return newUrl.ToString();
        }
    }
}
