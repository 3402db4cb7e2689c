// Stand-in for user32.dll's SendMessage, SetForegroundWindow and ShowWindowAsync, used by Win32
// when the programs run under Mono (Mono's own user32 delivers no message and lacks the other
// two). Messages go to the Windows Forms control of this process that owns the handle, on its
// UI thread, through the control's own WndProc. A handle of another process is not reached.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Stubs
{
    internal static class User32
    {
        static readonly MethodInfo WndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Returns once the window has handled the message, with the message's Result; zero when
        /// no window of this process owns the handle.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            Control control = Control.FromHandle(hWnd);
            if (control == null)
                return IntPtr.Zero;
            if (control.InvokeRequired)
                return (IntPtr)control.Invoke(new Func<IntPtr>(() => SendMessage(hWnd, msg, wParam, lParam)));
            object[] args = { Message.Create(hWnd, msg, wParam, lParam) };
            WndProc.Invoke(control, args);
            return ((Message)args[0]).Result;
        }

        /// <summary>
        /// The struct is copied to memory that lParam points at for the length of the call, and
        /// read back afterwards, as user32 does for a struct passed by reference.
        /// </summary>
        public static IntPtr SendMessage<T>(IntPtr hWnd, int msg, IntPtr wParam, ref T lParam) where T : struct
        {
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                Marshal.StructureToPtr(lParam, ptr, false);
                IntPtr result = SendMessage(hWnd, msg, wParam, ptr);
                lParam = (T)Marshal.PtrToStructure(ptr, typeof(T));
                return result;
            }
            finally
            {
                Marshal.FreeHGlobal(ptr);
            }
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            Control control = Control.FromHandle(hWnd);
            Form form = control == null ? null : control.FindForm();
            if (form == null)
                return false;
            if (form.InvokeRequired)
                return (bool)form.Invoke(new Func<bool>(() => SetForegroundWindow(hWnd)));
            form.Activate();
            return true;
        }

        /// <summary>
        /// cmdShow takes the SW_* values: 0 hides, 2 minimises, 3 maximises, 1, 4, 9 and 10 show
        /// the form restored. The change is posted to the form's thread and this returns at once,
        /// true when a form of this process owns the handle.
        /// </summary>
        public static bool ShowWindowAsync(IntPtr hWnd, int cmdShow)
        {
            Control control = Control.FromHandle(hWnd);
            Form form = control == null ? null : control.FindForm();
            if (form == null)
                return false;
            form.BeginInvoke(new Action(() =>
            {
                if (cmdShow == 0)
                {
                    form.Hide();
                    return;
                }
                form.Show();
                if (cmdShow == 2)
                    form.WindowState = FormWindowState.Minimized;
                else if (cmdShow == 3)
                    form.WindowState = FormWindowState.Maximized;
                else
                    form.WindowState = FormWindowState.Normal;
            }));
            return true;
        }
    }
}
