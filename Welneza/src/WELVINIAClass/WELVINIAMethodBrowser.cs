/*
 * Wraps one browser window for scripts and forwards operations to the main window. An instance
 * holds at most one window in Host. The three-argument constructor opens a window and keeps it,
 * GetActive rebinds to the active or a named window, and the other methods act on whatever Host
 * currently is. Calls into the window are wrapped in a delegate of matching signature and passed
 * to the main window's Invoke, which returns the result; Url, Target and Data are read directly.
 * When Host is null, every method except Open and GetActive does nothing, and those that return a
 * value give null.
 */
using System;
using System.Threading;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodBrowser
    {
        #region 委托
        /// <summary>
        /// 创建窗口
        /// </summary>
        /// <param name="urlData"></param>
        /// <returns></returns>
        public delegate Welneza.ApplicationWindow CallOpen(Welneza.UrlData urlData);
        /// <summary>
        /// 当前窗口
        /// </summary>
        /// <returns></returns>
        public delegate Welneza.ApplicationWindow CallGetActive();
        /// <summary>
        /// 取指定名称的窗口
        /// </summary>
        /// <returns></returns>
        public delegate Welneza.ApplicationWindow CallGetBrowser(string name);
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="host"></param>
        /// <param name="end"></param>
        public delegate void CallClose(Welneza.ApplicationWindow host, int end);
        /// <summary>
        /// 脚本插入
        /// </summary>
        /// <param name="host"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public delegate object CallInvoke(Welneza.ApplicationWindow host, Welneza.ScriptData data);
        /// <summary>
        /// 存储图形
        /// </summary>
        /// <param name="host"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public delegate object CallSaveImage(Welneza.ApplicationWindow host, Welneza.ImageData data);

        /// <summary>
        /// Delegate for the main window's ScrollBottom. It takes the window and a time value that
        /// is passed through unchanged.
        /// </summary>
        public delegate void CallScrollBottom(Welneza.ApplicationWindow host, int time);

        /// <summary>
        /// Shared delegate for window calls that take only the window and return an object. Both
        /// GetDocument and GetLinks use it.
        /// </summary>
        public delegate object CallGetObject(Welneza.ApplicationWindow host);
        #endregion

        #region 字段

        /// <summary>
        /// The bound window. It is null until the three-argument constructor or a successful
        /// GetActive sets it, and an unsuccessful GetActive sets it back to null.
        /// </summary>
        Welneza.ApplicationWindow Host;

        #endregion

        /// <summary>
        /// Creates an unbound wrapper. Every operation except Open and GetActive is a no-op until
        /// GetActive binds a window.
        /// </summary>
        public WELVINIAMethodBrowser() { }
        /// <summary>
        /// Opens a new window through the main window's Open with the given mode, url and target,
        /// and keeps the returned object as Host. If Open returns null or anything that is not an
        /// ApplicationWindow, Host stays null.
        /// </summary>
        public WELVINIAMethodBrowser(int mode,string url, string target)
        {
            Welneza.UrlData urlData = new Welneza.UrlData();
            urlData.Target = target ;
            urlData.Url = url ;
            urlData.Mode = mode;
            CallOpen th = new CallOpen(Welneza.Program.MainWindow.Open);
            object host = Welneza.Program.MainWindow.Invoke(th, new object[] { urlData });
            this.Host = host as Welneza.ApplicationWindow;
        }
        //创建窗口
        public void Open(string url)
        {
            // Opens url through the main window's Open, copying Target and Mode from the bound
            // window. When unbound, they keep their UrlData defaults. The returned window is
            // discarded, so Host is not changed by this call.
            Welneza.UrlData urlData = new Welneza.UrlData();
            urlData.Url = url;
            if (this.Host != null)
            {
                urlData.Target = this.Host.Target;
                urlData.Mode = this.Host.Mode;
            }
            CallOpen th=new CallOpen(Welneza.Program.MainWindow.Open);
            Welneza.Program.MainWindow.Invoke(th,new object[]{urlData});
        }
        //取当前窗口
        public bool GetActive()
        {
            // Replaces Host with whatever the main window reports as active. A null result leaves
            // the wrapper unbound and returns false; otherwise it returns true.
            CallGetActive th = new CallGetActive(Welneza.Program.MainWindow.GetActive);
            object host = Welneza.Program.MainWindow.Invoke(th);
            this.Host = host as Welneza.ApplicationWindow;
            if (this.Host == null) return false;
            return true;
        }
        //取指定窗口
        public bool GetActive(string name)
        {
            // Like GetActive() but finds the window by name through GetBrowser. A failed lookup
            // also drops any window that was bound before.
            CallGetBrowser th = new CallGetBrowser(Welneza.Program.MainWindow.GetBrowser);
            object host=Welneza.Program.MainWindow.Invoke(th,new object[]{name});
            this.Host = host as Welneza.ApplicationWindow ;
            if (this.Host == null) return false;
            return true;
        }
        /// <summary>
        /// Reads Url straight from the window object, without going through Invoke.
        /// </summary>
        public string GetUrl()
        {
            if (this.Host != null)
            {
                return this.Host.Url;
            }
            return null;
        }
        public string GetName()
        {
            // Gives the window's Target as its name, or null when unbound.
            if (this.Host != null)
            {
                return this.Host.Target;
            }
            return null;
        }
        /// <summary>
        /// Writes into the window's Data table under a lock on that table, so SetValue and GetValue
        /// calls from different threads on the same window do not overlap. An unbound wrapper drops
        /// the value.
        /// </summary>
        public void SetValue(string key, object value)
        {
            if(this.Host!=null)
            {
                lock (this.Host.Data)
                {
                    this.Host.Data[key] = value;
                }
            }
        }
        /// <summary>
        /// Reads under the same lock as SetValue. Returns null when unbound; otherwise it returns
        /// whatever the table's indexer yields, including for a missing key.
        /// </summary>
        public object GetValue(string key)
        {
            object value;
            if (this.Host != null)
            {
                lock (this.Host.Data)
                {
                    value = this.Host.Data[key];
                }
            }
            else
            {
                return null;
            }
            return value;
        }
        //等待
        public void Wait(int min, int max)
        {
            // Polls once per second. It stops after more than max seconds, or earlier once the
            // window reports Complete and more than min seconds have passed. Example with min 3
            // and a page already complete: the checks at about 1, 2 and 3 s fail the min test, and
            // it returns at about 4 s. With max 5 and a page that never completes, it returns at
            // about 6 s. A bound wrapper always sleeps at least one second; an unbound one returns
            // at once.
            if (this.Host != null)
            {
                DateTime time = DateTime.Now;
                while (true)
                {
                    System.Threading.Thread.Sleep(1000);
                    // Whole elapsed seconds: TotalSeconds rounded to the nearest integer by
                    // Convert.ToInt32, so 3.4 s counts as 3.
                    int msec = Convert.ToInt32((DateTime.Now - time).TotalSeconds);
                    if (msec > max) break;
                    if (this.Host.Complete == true && msec > min) break;
                }
            }
        }
        //插入脚本
        public void InsertScript(string script)
        {
            if (this.Host != null)
            {
                // The delegate is bound to the window's own InsertScript, but it runs through the
                // main window's Invoke instead of being called directly from this thread.
                Welneza.ApplicationWindow.CallInsertScript th=new Welneza.ApplicationWindow.CallInsertScript(this.Host.InsertScript);
                Welneza.Program.MainWindow.Invoke(th,new object[]{script});
            }
        }
        //存储图像
        public object SaveImage(int w, int h, string path)
        {
            if (this.Host != null)
            {
                // Packs width, height and path into one ImageData for the main window's SaveImage
                // and returns that call's result unchanged.
                Welneza.ImageData data = new Welneza.ImageData();
                data.Height = h;
                data.Width = w;
                data.Path = path;
                CallSaveImage th=new CallSaveImage(Welneza.Program.MainWindow.SaveImage);
                object obj=Welneza.Program.MainWindow.Invoke(th,new object[]{this.Host,data});
                return obj;
            }
            return null;
        }
        //脚本插入
        public object InvokeScript(string method, object[] args)
        {
            if (this.Host != null)
            {
                // The method name and argument array go to the main window's InvokeScript in one
                // ScriptData. A null Args is passed on as is.
                Welneza.ScriptData data = new Welneza.ScriptData();
                data.Method = method;
                data.Args = args;
                CallInvoke th = new CallInvoke(Welneza.Program.MainWindow.InvokeScript);
                object value=Welneza.Program.MainWindow.Invoke(th,new object[]{this.Host,data});
                return value;
            }
            return null;
        }
        //滚动到底部
        public object ScrollBottom(int time)
        {
            if (this.Host != null)
            {
                // The result is null in every case, since the ScrollBottom delegate returns
                // nothing.
                CallScrollBottom th = new CallScrollBottom(Welneza.Program.MainWindow.ScrollBottom);
                Welneza.Program.MainWindow.Invoke(th, new object[] { this.Host, time });
            }
            return null;
        }

        //取网页DOM文档
        public object GetDocument()
        {
            if (this.Host != null)
            {
                // Returns whatever the main window's GetDocument gives for this window; the object
                // type is not narrowed here.
                CallGetObject th = new CallGetObject(Welneza.Program.MainWindow.GetDocument);
                object obj = Welneza.Program.MainWindow.Invoke(th, new object[] { this.Host });
                return obj;
            }
            return null;

        }
        public object GetLinks()
        {
            if (this.Host != null)
            {
                // Same call shape as GetDocument, through the shared CallGetObject delegate, but
                // for the main window's GetLinks.
                CallGetObject th = new CallGetObject(Welneza.Program.MainWindow.GetLinks);
                object obj = Welneza.Program.MainWindow.Invoke(th, new object[] { this.Host });
                return obj;
            }
            return null;
        }
        //关闭窗口
        public void Close(int ret)
        {
            if (this.Host != null)
            {
                // Passes ret through to the main window's CloseWindow. Host is not cleared after
                // this call.
                CallClose th = new CallClose(Welneza.Program.MainWindow.CloseWindow);
                Welneza.Program.MainWindow.Invoke(th,new object[]{this.Host,ret});
            }
        }
    }
}
