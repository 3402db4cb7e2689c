/*
 * Starts the application in one of two modes and holds the process-wide state both modes share.
 * Main first loads three boolean switches from appSettings and then parses the command line. When
 * a "b" argument is present, it takes the window handle passed in "h" as ServerHandle and runs a
 * hidden WebMain form. Otherwise it creates MainForm, uses that form's own handle as ServerHandle,
 * registers the script command classes and named controls through Init, and runs it. Helper
 * methods look for another running process and write a value back into the executable's config
 * file.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using WELVINIA;
using WELVINIAClass;
using WELVINIAControls;

namespace Welneza
{
    internal static class Program
    {
        /// <summary>
        /// Handle of the hidden WebMain window, assigned only in the "b" mode.
        /// </summary>
        public static IntPtr MainHandle;

        /// <summary>
        /// In the "b" mode this is the handle received on the command line; in normal mode it is
        /// MainForm's own handle.
        /// </summary>
        public static IntPtr ServerHandle { get; set; }

        /// <summary>
        /// Main overwrites the initial values of this field and the next one from appSettings
        /// before any form runs.
        /// </summary>
        public static bool BlockedPopups = true;

        public static bool ShowScriptError = false;

        public static bool OpenForeground = true;

        public static MainForm MainWindow = null;

        [STAThread]
        private static void Main(string[] args)
        {
            // A missing key yields a null string, which Convert.ToBoolean turns into false, so an
            // absent setting switches the option off whatever the field's initial value was.
            Program.BlockedPopups = Convert.ToBoolean(ConfigurationManager.AppSettings["BlockedPopups"]);
            Program.ShowScriptError = Convert.ToBoolean(ConfigurationManager.AppSettings["ShowScriptError"]);
            Program.OpenForeground = Convert.ToBoolean(ConfigurationManager.AppSettings["OpenForeground"]);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            CommandArgs commandArgs = CommandLine.Parse(args);
            // Only the presence of "b" picks the mode; its value is never read.
            if (commandArgs.ArgPairs.ContainsKey("b"))
            {
                // "h" is parsed as an unsigned decimal number and widened to a handle, so "1312"
                // becomes handle 0x520.
                Program.ServerHandle = new IntPtr((long)Convert.ToUInt32(commandArgs.ArgPairs["h"]));
                // Placed at -3200,-3200 with zero size so the window exists without being visible
                // on screen.
                WebMain mainForm = new WebMain
                {
                    StartPosition = FormStartPosition.Manual,
                    Top = -3200,
                    Left = -3200,
                    Width = 0,
                    Height = 0
                };
                // Reading Handle forces the native window to be created now, so MainHandle is
                // valid before the message loop starts.
                Program.MainHandle = mainForm.Handle;
                // Run blocks until the form closes, and the return keeps the normal-mode setup
                // below from running afterwards.
                Application.Run(mainForm);
                return;
            }
            Program.MainWindow = new MainForm();
            // Reading Handle creates MainForm's native window, so ServerHandle is usable before
            // Init and Run.
            Program.ServerHandle = Program.MainWindow.Handle;
            // Init must come before Run, because Run does not return until the main window closes.
            Program.Init();
            Application.Run(Program.MainWindow);
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <returns></returns>
        public static Process RunningInstance()
        {
            // Returns the first process other than this one that has the same process name and a
            // non-empty main window title, or null. The path test compares the executing
            // assembly's location, with slashes turned into backslashes, against this process's
            // own main module file name, so when those differ no process is returned.
            Process currentProcess = Process.GetCurrentProcess();
            Process[] processesByName = Process.GetProcessesByName(currentProcess.ProcessName);
            for (int i = 0; i < processesByName.Length; i++)
            {
                Process process = processesByName[i];
                if (process.Id != currentProcess.Id && Assembly.GetExecutingAssembly().Location.Replace("/", "\\") == currentProcess.MainModule.FileName && process.MainWindowTitle != "")
                {
                    return process;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取实例
        /// </summary>
        /// <param name="processName"></param>
        /// <returns></returns>
        public static IntPtr GetRunningInstance(string processName)
        {
            // "." names the local machine; unlike RunningInstance, this search can match the
            // current process and compares names without regard to case.
            Process[] processes = Process.GetProcesses(".");
            for (int i = 0; i < processes.Length; i++)
            {
                // A process that ends while the list is read has no name any more and is skipped.
                string name;
                try
                {
                    name = processes[i].ProcessName;
                }
                catch (InvalidOperationException)
                {
                    continue;
                }
                if (string.Equals(processName, name, StringComparison.OrdinalIgnoreCase))
                {
                    // The first match wins, and its handle is IntPtr.Zero if that process has no
                    // main window, the same value returned when nothing matches.
                    return processes[i].MainWindowHandle;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // A missing MaxThreads setting becomes 0, because Convert.ToInt32 turns a null string
            // into zero.
            HostServer.MaxThreads = Convert.ToInt32(ConfigurationManager.AppSettings["MaxThreads"]);
            WELVINIAGlobal.Debug = Convert.ToBoolean(ConfigurationManager.AppSettings["Debug"]);
            // Script command classes are registered before the named controls.
            Program.RegisterClass();
            Program.RegisterControl();
        }

        /// <summary>
        /// Registers one instance of each script command class with WELVINIAScript, in this order.
        /// </summary>
        private static void RegisterClass()
        {
            WELVINIAScript.Add(new WELVINIAClassSystem());
            WELVINIAScript.Add(new WELVINIAClassShell());
            WELVINIAScript.Add(new WELVINIAClassNull());
            WELVINIAScript.Add(new WELVINIAClassEmpty());
            WELVINIAScript.Add(new WELVINIAClassVar());
            WELVINIAScript.Add(new WELVINIAClassCalculate());
            WELVINIAScript.Add(new WELVINIAClassIf());
            WELVINIAScript.Add(new WELVINIAClassElseif());
            WELVINIAScript.Add(new WELVINIAClassElse());
            WELVINIAScript.Add(new WELVINIAClassIif());
            WELVINIAScript.Add(new WELVINIAClassWhile());
            WELVINIAScript.Add(new WELVINIAClassBreak());
            WELVINIAScript.Add(new WELVINIAClassReturn());
            WELVINIAScript.Add(new WELVINIAClassContinue());
            WELVINIAScript.Add(new WELVINIAClassEnd());
            WELVINIAScript.Add(new WELVINIAClassCase());
            WELVINIAScript.Add(new WELVINIAClassDefault());
            WELVINIAScript.Add(new WELVINIAClassSwitch());
            WELVINIAScript.Add(new WELVINIAClassTry());
            WELVINIAScript.Add(new WELVINIAClassCatch());
            WELVINIAScript.Add(new WELVINIAClassString());
            WELVINIAScript.Add(new WELVINIAClassNumber());
            WELVINIAScript.Add(new WELVINIAClassDatetime());
            WELVINIAScript.Add(new WELVINIAClassTimespan());
            WELVINIAScript.Add(new WELVINIAClassList());
            WELVINIAScript.Add(new WELVINIAClassArray());
            WELVINIAScript.Add(new WELVINIAClassMap());
            WELVINIAScript.Add(new WELVINIAClassFormat());
            WELVINIAScript.Add(new WELVINIAClassDatatable());
            WELVINIAScript.Add(new WELVINIAClassDatarow());
            WELVINIAScript.Add(new WELVINIAClassWrite());
            WELVINIAScript.Add(new WELVINIAClassCall());
            WELVINIAScript.Add(new WELVINIAClassResource());
            WELVINIAScript.Add(new WELVINIAClassHttp());
            WELVINIAScript.Add(new WELVINIAClassDb());
            WELVINIAScript.Add(new WELVINIAClassField());
            WELVINIAScript.Add(new WELVINIAClassWeb());
            WELVINIAScript.Add(new WELVINIAClassControl());
            WELVINIAScript.Add(new WELVINIAClassQuery());
            WELVINIAScript.Add(new WELVINIAClassBrowser());
            WELVINIAScript.Add(new WELVINIAClassApplication());
            WELVINIAScript.Add(new WELVINIAClassFile());
            WELVINIAScript.Add(new WELVINIAClassRequest());
            WELVINIAScript.Add(new WELVINIAClassCsv());
            WELVINIAScript.Add(new WELVINIAClassDataview());
            WELVINIAScript.Add(new WELVINIAClassRegex());
            WELVINIAScript.Add(new WELVINIAClassFtp());
            WELVINIAScript.Add(new WELVINIAClassTranslate());
            WELVINIAScript.Add(new WELVINIAClassHtml());
            WELVINIAScript.Add(new WELVINIAClassCollector());
        }

        /// <summary>
        /// Registers one control instance under each of four lowercase names: input, text, call and
        /// pager.
        /// </summary>
        private static void RegisterControl()
        {
            WELVINIAControl.Controls.Add("input", new WELVINIAControlElementInput());
            WELVINIAControl.Controls.Add("text", new WELVINIAControlElementText());
            WELVINIAControl.Controls.Add("call", new WELVINIAControlElementCall());
            WELVINIAControl.Controls.Add("pager", new WELVINIAControlElementPager());
        }

        /// <summary>
        /// Writes one appSettings value into the executable's config file. The key must already
        /// exist, since the settings indexer returns null for an unknown key and assigning Value
        /// then throws.
        /// </summary>
        public static void UpdateAppConfig(string newKey, string newValue)
        {
            Configuration configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            configuration.AppSettings.Settings[newKey].Value = newValue;
            // Only changed sections are saved; RefreshSection drops the cached appSettings so the
            // next ConfigurationManager.AppSettings read returns newValue.
            configuration.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }
    }
}
