using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// The page's scripting object (window.external). Request runs an about: address of the host as a
    /// script request (1043) and waits for the answer that the host sends back to the page.
    /// </summary>
    [ComVisible(true)]
    public class ScriptExtend
    {
        WebBrowserPage Page;

        public string RequestBody;

        public bool RequestEnd;

        public ScriptExtend(WebBrowserPage page)
        {
            Page = page;
        }

        public string Request(string url)
        {
            return Request(url, null);
        }

        /// <summary>
        /// post is sent as the form data ($post) of the request.
        /// </summary>
        public string Request(string url, string post)
        {
            UrlData urlData = new UrlData();
            urlData.Url = url;
            urlData.PostData = post == null ? null : Encoding.ASCII.GetBytes(post);
            urlData.Mode = Page.Mode;
            urlData.Target = Page.Target;
            RequestBody = null;
            RequestEnd = false;
            HostMessage.SendObject(HostMessage.CMD_REQUEST, Page.Handle, Program.ServerHandle, urlData);
            while (!RequestEnd)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return RequestBody;
        }

        /// <summary>
        /// Writes a line to the Output window (1044).
        /// </summary>
        public void Out(string message)
        {
            HostMessage.SendText(HostMessage.CMD_OUT, Page.Handle, Program.ServerHandle, message);
        }
    }
}
