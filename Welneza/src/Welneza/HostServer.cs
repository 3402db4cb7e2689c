/*
 * Runs page requests on worker threads, holding the number of counted workers to MaxThreads
 * through the shared CurrentThreads counter and parking overflow in the Task queue. Create starts
 * a worker or enqueues, Execute always starts one, and Start drains the queue while slots are
 * free. For about: URLs other than about:blank, DoWork builds a WELVINIA environment with $get,
 * $post and $url. It runs the script named by the welvinia query parameter and hands the output to
 * the owning window or the main form through BeginInvoke. Other URLs are only passed to the
 * window's Navigate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Collections.Specialized;
using System.Collections;

using WELVINIA;

namespace Welneza
{
    public class HostServer
    {
        //Thread
        public static int MaxThreads = 5;
        public static int CurrentThreads = 0;
        /// <summary>
        /// Queue.Synchronized guards single calls; Start also locks the queue so that checking
        /// Count and dequeuing happen as one step.
        /// </summary>
        public static Queue Task = Queue.Synchronized(new Queue());

        public static void Create(ResponseData responseData)
        {
            if (CurrentThreads < MaxThreads)
            {
                CurrentThreads++;
                Thread thread = new Thread(new ParameterizedThreadStart(DoWork));
                // The apartment state has to be set before Thread.Start, because it cannot be
                // changed once the thread is running.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start(responseData);
            }
            else
            {
                // Queued requests sit here until Start is called; Create itself never starts a
                // thread for them.
                Task.Enqueue(responseData);
            }
        }

        /// <summary>
        /// Skips the MaxThreads check and counts the worker only when Asynchronous is set, matching
        /// the conditional decrement at the end of DoWork.
        /// </summary>
        public static void Execute(ResponseData responseData)
        {
            if (responseData.Asynchronous)
            {
                CurrentThreads++;
            }
            Thread thread = new Thread(new ParameterizedThreadStart(DoWork));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start(responseData);
        }

        //暂缓发送
        public void Start()
        {
            // Each pass reserves a slot before dequeuing, then either hands it to a new worker or
            // gives it back when the queue is empty. With MaxThreads 5, CurrentThreads 3 and two
            // queued requests, two workers start, the count reaches 5 and the next pass returns.
            while (true)
            {
                if (CurrentThreads < MaxThreads)
                {
                    CurrentThreads++;
                }
                else
                {
                    return;
                }

                ResponseData responseData = null;

                lock (Task)
                {
                    if (Task.Count > 0)
                    {
                        responseData = (ResponseData)Task.Dequeue();
                    }
                }

                if (responseData != null)
                {
                    Thread thread = new Thread(new ParameterizedThreadStart(DoWork));
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start(responseData);
                }
                else
                {
                    CurrentThreads--;
                    return;
                }
            }
        }

        //写入响应数据
        public static void DoWork(object data)
        {
            // data must be a ResponseData, since the ParameterizedThreadStart delegate passes it
            // as object.
            ResponseData responseData = (ResponseData)data;

            // BeginInvoke queues the call on the UI thread and returns at once, so the worker does
            // not wait for the form to repaint.
            Program.MainWindow.BeginInvoke(new MainForm.CallOutput(Program.MainWindow.SetStatusText), new object[] { responseData.URL.Url });

            Uri uri;

            // A URL that is not absolute is only echoed to the main output, but it still falls
            // through to the counter decrement at the end.
            if (!Uri.TryCreate(responseData.URL.Url, UriKind.Absolute, out uri))
            {
                Program.MainWindow.BeginInvoke(new MainForm.CallOutput(Program.MainWindow.Output), new object[] { responseData.URL.Url });
            }
            else if (uri.Scheme == "about" && uri.AbsolutePath!="blank")
            {
                //动态URL
                NameValueCollection getParams = WELVINIAHelper.GetQueryString(uri.Query, true);
                NameValueCollection postParams = null;

                // The welvinia query parameter names the script to load; when it is missing, the
                // URL itself is written into the buffer and becomes the output.
                string welviniaPath = getParams["welvinia"];
                
                if (responseData.URL.PostData != null)
                {
                    // Only one trailing NUL is removed, so "a=1&b=2\0" becomes "a=1&b=2" before it
                    // is parsed.
                    string postString = Encoding.ASCII.GetString(responseData.URL.PostData);

                    if (postString.EndsWith("\0"))
                    {
                        postString = postString.Substring(0, postString.Length - 1);
                    }

                    postParams = WELVINIAHelper.GetQueryString(postString, true);
                }
                else
                {
                    postParams = new NameValueCollection();
                }

                WELVINIALocation location = new WELVINIALocation(WELVINIAMode.Standard);
                // For about:shop?welvinia=x, AbsolutePath is "shop", giving PATH "about:shop" and
                // ROOT "application/shop/".
                location.PATH = "about:" + uri.AbsolutePath;
                location.ROOT = "application/" + uri.AbsolutePath + "/";

                WELVINIAEnviron environ = new WELVINIAEnviron(location, new Dictionary<string, WELVINIAFunction>(), null);
                environ.Location.Data.Add("$get", getParams);
                environ.Location.Data.Add("$post", postParams);
                environ.Location.Data.Add("$url", responseData.URL.Url);

                if (String.IsNullOrEmpty(welviniaPath))
                {
                    environ.Location.Buffer.Append(responseData.URL.Url);
                }
                else if(environ.Load(welviniaPath))
                {
                    // The shell runs only when Load succeeds; otherwise Write returns whatever the
                    // environment buffer already holds.
                    WELVINIAShell shell = new WELVINIAShell(environ);
                    shell.Run();
                }

                // Script requests send their output to the window's Request and report any
                // environment error on the main output.
                if (responseData.Script)
                {
                    if (responseData.Window != null)
                        Program.MainWindow.BeginInvoke(new ApplicationWindow.CallRequest(responseData.Window.Request), new object[] { environ.Write() });
                    
                    if (environ.Error != null)
                    {
                        Program.MainWindow.BeginInvoke(new MainForm.CallOutput(Program.MainWindow.Output), 
                            new object[1] { responseData.URL.Url + "\r\n" + environ.GetErrorMessage() });
                    }
                }
                else
                {
                    // Non-script requests keep their output in URL.Body so that Navigate or the
                    // main output can use it.
                    responseData.URL.Body = environ.Write();

                    // A body starting with "#go:" redirects: "#go:about:x?welvinia=y" becomes the
                    // new URL, and the post data and body are cleared. DoWork then recurses on the
                    // same thread and returns, so the counter decrement runs only once, in the
                    // innermost call.
                    if (responseData.URL.Body.StartsWith("#go:"))
                    {
                        responseData.URL.Url = responseData.URL.Body.Substring(4);
                        responseData.URL.PostData = null;
                        responseData.URL.Body = null;

                        DoWork(responseData);
                        return;
                    }
                    else
                    {
                        if (responseData.Window != null)
                        {
                            // A window with Mode 0 or below receives nothing for this request.
                            if (responseData.Window.Mode > 0)
                            {
                                Program.MainWindow.BeginInvoke(new ApplicationWindow.CallNavigate(responseData.Window.Navigate), new object[1] { responseData.URL });
                            }
                        }
                        else
                        {
                            // Without a window, an environment error replaces the body on the main
                            // output.
                            object[] webOutput = new object[1];

                            if (environ.Error != null)
                            {
                                webOutput[0] = responseData.URL.Url + "\r\n" + environ.GetErrorMessage();
                            }
                            else
                            {
                                webOutput[0] = responseData.URL.Body;
                            }

                            Program.MainWindow.BeginInvoke(new MainForm.CallOutput(Program.MainWindow.Output), webOutput);
                        }
                    }
                }
            }
            else
            {
                //静态URL
                if (responseData.Window != null && responseData.Window.Mode > 0)
                {
                    // Static URLs are only forwarded to a window whose Mode is above 0; in every
                    // other case nothing is shown.
                    Program.MainWindow.BeginInvoke(new ApplicationWindow.CallNavigate(responseData.Window.Navigate), new object[1] { responseData.URL });
                }
            }

            // Only asynchronous requests were counted when they started, so only they release a
            // slot here.
            if (responseData.Asynchronous)
            {
                CurrentThreads--;
            }
        }
    }
}
