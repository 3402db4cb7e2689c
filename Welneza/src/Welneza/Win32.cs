/*
 * Collects Win32 window-message constants, structures and user32/gdi32 P/Invoke declarations. For
 * ShowWindowAsync, SendMessage and SetForegroundWindow, private extern entry points sit behind
 * wrappers that test the Mono flag on each call and route to Stubs.User32 under Mono, or to user32
 * otherwise. The int SendMessage overload reaches that routing by delegating to the IntPtr
 * overload. The remaining externs, including SendMessageTimeout, SetWindowPos, GetWindowDC and
 * MoveWindow, are called directly with no Mono branch.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;

namespace Welneza
{
    public class Win32
    {
        // Under Mono, user32 delivers no message: the declarations below then call the stand-in
        // in stubs/User32.cs, which hands the message to this process's window itself.
        static readonly bool Mono = Type.GetType("Mono.Runtime") != null;

        //SendMessage
        //绘制子窗口 1024
        //注意：1024定义是从0x400开始，相当于有1024个内部消息。
        public const int WM_USER = 1024;
        //pc版需要滚动到屏幕底部
        public const int EM_GETSCROLLPOS = 1245;
        /// <summary>
        /// 1246 is WM_USER (1024) plus 222, one above EM_GETSCROLLPOS. Both are rich-edit messages
        /// whose lParam points at a POINT holding the scroll position.
        /// </summary>
        public const int EM_SETSCROLLPOS = 1246;

        //EnumWindow
        public const int GW_HWNDFIRST = 0;
        public const int GW_HWNDLAST = 1;
        public const int GW_HWNDNEXT = 2;
        public const int GW_HWNDPREV = 3;
        public const int GW_OWNER = 4;
        /// <summary>
        /// GW_CHILD gives a window's first child. GW_HWNDNEXT then steps through its siblings when
        /// passed to GetWindow below.
        /// </summary>
        public const int GW_CHILD = 5;


        //窗体相关
        public const int WM_NCCALCSIZE = 0x83;//计算窗体大小
        public const int WM_WINDOWPOSCHANGING = 0x46;//窗体改变大小
        public const int WM_PAINT = 0xf;//绘画
        public const int WM_CREATE = 0x1;
        public const int WM_NCCREATE = 0x81;
        public const int WM_NCPAINT = 0x85;
        public const int WM_PRINT = 0x0317;
        public const int WM_DESTROY = 0x0002;
        public const int WM_SHOWWINDOW = 0x0018;
        public const int WM_SHARED_MENU = 0x01e2;//可能是绘制菜单


        // A error hock
        public const int HC_ACTION = 0;
        public const int WH_CALLWNDPROC = 4;
        public const int GWL_WNDPROC = (-4);

        /// <summary>
        /// WM_COPYDATA carries a CopyDataStruct through SendMessage. Windows copies cbData bytes
        /// from lpData into the receiving process, and that copy is valid only while the receiver
        /// handles the message.
        /// </summary>
        public const int WM_COPYDATA = 0x4a;

        /// <summary>
        /// With wParam 0, WM_SETREDRAW stops a window from repainting, and with 1 it allows
        /// repainting again.
        /// </summary>
        public const int WM_SETREDRAW = 11;

        [DllImport("User32.dll", EntryPoint = "ShowWindowAsync")]
        static extern bool ShowWindowAsyncW(IntPtr hWnd, int cmdShow);
        public static bool ShowWindowAsync(IntPtr hWnd, int cmdShow)
        {
            // The Mono flag is computed once when the class is initialized. Under Mono the call
            // goes to Stubs.User32, otherwise to user32 ShowWindowAsync, which posts the show
            // command without waiting for the target window.
            return Mono ? Stubs.User32.ShowWindowAsync(hWnd, cmdShow) : ShowWindowAsyncW(hWnd, cmdShow);
        }
        public const int SW_HIDE = 0;           //使窗口隐藏，同时激活其他窗口
        public const int SW_SHOWNORMAL = 1;     //用于激活并显示一个窗口。如果窗口被最小化或被最大化，系统将恢复到原来的尺寸和大小。应用程序在第一次显示窗口的时候应该指定此标志
        public const int SW_SHOWMINIMIZED = 2;  //激活窗口并将其最小化
        public const int SW_SHOWMAXIMIZED = 3;  //激活窗口并将其最大化。
        public const int SW_SHOWNOACTIVATE = 4; //以窗口最近一次的大小和状态显示窗口。激活窗口仍然维持激活状态
        public const int SW_RESTORE = 9;        //激活并显示窗口。如果窗口最小化或最大化，则系统将窗口恢复到原来的尺寸和位置
        public const int SW_SHOWDEFAULT = 10;   //依据在STARTUPINFO结构中指定的SW_FLAG标志设定显示状态，STARTUPINFO 结构是由启动应用程序的程序传递给CreateProcess函数

        /// <summary>
        /// SetWindowPos has no Mono branch. Its flags argument takes the Windows SWP_ bit values,
        /// for which this class defines no constants.
        /// </summary>
        [DllImport("user32")]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndlnsertAfter, int X, int Y, int cx, int cy, int flags);

        #region
        //设置子窗体
        public struct POINT
        {
            public int x;
            public int y;
        }

        /// <summary>
        /// Field order follows the Win32 RECT layout. Right and Bottom are edges, not sizes, so a
        /// 100 by 50 client area reads 0, 0, 100, 50.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public struct NCCALCSIZE_PARAMS
        {
            public RECT rgc;
            public WINDOWPOS wndpos;
        }

        /// <summary>
        /// Unlike RECT, cx and cy here are width and height.
        /// </summary>
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public uint flags;
        }

        #endregion
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        //发送的消息类型
        static extern int SendMessageW(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);
        public static int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam)
        {
            // On the Mono path, wParam is widened to IntPtr and the IntPtr result is cast back to
            // int. The native path keeps int throughout.
            return Mono ? (int)Stubs.User32.SendMessage(hWnd, Msg, (IntPtr)wParam, ref lParam) : SendMessageW(hWnd, Msg, wParam, ref lParam);
        }

        //对给定消息发送指定时间。
        [Flags]
        public enum SendMessageTimeoutFlags : uint
        {
            SMTO_NORMAL = 0x0,
            SMTO_BLOCK = 0x1,
            SMTO_ABORTIFHUNG = 0x2,
            SMTO_NOTIMEOUTIFNOTHUNG = 0x8
        }
        /// <summary>
        /// The returned IntPtr is zero when the call fails or times out. result receives the
        /// message's reply.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr windowHandle, int Msg, int wParam, ref CopyDataStruct lParam, SendMessageTimeoutFlags flags, uint timeout, out long result);

        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        //发送指消息至指定窗口
        static extern IntPtr SendMessageW(
                      IntPtr hWnd,      // 信息发送至的窗口的句柄
                      int Msg,   // 消息标识符
                      IntPtr wParam, // 附加的消息特定信息
                      IntPtr lParam  // 其他为消息域特定的附加信息
        );
        public static int SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam)
        {
            // Delegates to the IntPtr overload below, so this form gets the same Mono routing.
            return (int)SendMessage(hWnd, Msg, (IntPtr)wParam, lParam);
        }
        public static IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam)
        {
            return Mono ? Stubs.User32.SendMessage(hWnd, Msg, wParam, lParam) : SendMessageW(hWnd, Msg, wParam, lParam);
        }

        /// <summary>
        /// The DC covers the whole window, including the non-client area. It must be handed back
        /// with ReleaseDC on the same window handle.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        /*
             取得指定窗口的DC
         */
        public static extern IntPtr GetWindowDC(IntPtr handle);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        /*
            释放DC
        */
        public static extern IntPtr ReleaseDC(IntPtr handle, IntPtr hDC);

        [DllImport("Gdi32.dll", CharSet = CharSet.Auto)]
        /*
            建立兼容的DC
        */
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        //windows API
        //获得指定窗体的呢类名，如果没有获得返回0;获得成功>0
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern Int32 GetClassName(IntPtr hwnd, char[] className, Int32 maxCount);

        //警察某个窗体的的handle
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindow(IntPtr hwnd, int uCmd);

        //测试制定窗体是否可见
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern bool IsWindowVisible(IntPtr hwnd);

        /// <summary>
        /// Client coordinates start at 0,0, so Right and Bottom give the client width and height.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int GetClientRect(IntPtr hwnd, ref RECT lpRect);

        /// <summary>
        /// Rectangle is laid out as X, Y, Width, Height, so Windows' right and bottom edges land in
        /// Width and Height. For a client area they equal the size because the origin is 0,0.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern int GetClientRect(IntPtr hwnd, [In, Out] ref System.Drawing.Rectangle rect);

        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern bool MoveWindow(IntPtr hwnd, int X, int Y, int nWidth, int nHeight, bool bRepaint);
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern bool UpdateWindow(IntPtr hwnd);
        /// <summary>
        /// Windows reads the four fields as left, top, right and bottom, so Width and Height must
        /// hold the right and bottom edges.
        /// </summary>
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern bool InvalidateRect(IntPtr hwnd, ref Rectangle rect, bool bErase);
        [DllImport("user32", CharSet = CharSet.Auto)]
        public static extern bool ValidateRect(IntPtr hwnd, ref Rectangle rect);

        /// <summary>
        /// Screen coordinates are written into X, Y, Width and Height as left, top, right and
        /// bottom. For example, a window at x 200 that is 300 wide reads Width 500.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        internal static extern bool GetWindowRect(IntPtr hWnd, [In, Out] ref Rectangle rect);

        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        //消息转发给前台窗口
        static extern bool SetForegroundWindowW(IntPtr hWnd);
        internal static bool SetForegroundWindow(IntPtr hWnd)
        {
            // Windows may refuse to bring the window forward. The bool reports whether the window
            // became the foreground window.
            return Mono ? Stubs.User32.SetForegroundWindow(hWnd) : SetForegroundWindowW(hWnd);
        }
    }
    /// <summary>
    /// Layout matches COPYDATASTRUCT: dwData is a caller-chosen tag, and cbData is the byte count
    /// of the block at lpData. The field order must stay as is, since the struct is passed by ref
    /// to SendMessage.
    /// </summary>
    public struct CopyDataStruct
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }
}
