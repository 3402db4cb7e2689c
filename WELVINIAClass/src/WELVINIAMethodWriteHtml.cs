/*
 * Implements the script method "html", which runs a function taken from an HTML script file named
 * by attribute 0. Functions parsed from that file are looked up in the environment's file cache
 * keyed by root plus path; on a miss, the file is loaded with WELVINIAHtml using the environment's
 * Method dictionary. The function whose key equals this node's position is then run and its result
 * returned.
 */
using System.Collections.Generic;
using WELVINIA;
using System.Web;

namespace WELVINIAClass
{
    public class WELVINIAMethodWriteHtml : XMLSIMethod
    {
        private XMLSIClass _Parent = null;

        public XMLSIClass Parent
        {
            set { _Parent = value; }
            get { return _Parent; }
        }

        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "html";
            }
        }

        public string[] Parameters
        {
            get
            {
                return null;
            }
        }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
                return WELVINIAReturn.Error;

            path = shell.Environ.GetCurrentWebPath(path);

            Dictionary<string, WELVINIAFunction> functions = WELVINIAEnviron.GetCacheFile(shell.Environ.Location.ROOT + path) as Dictionary<string, WELVINIAFunction>;
            if (functions == null)
            {
                functions = shell.Environ.Method;
                WELVINIAHtml html = new WELVINIAHtml(shell.Environ.Location, functions);
                // The node's position string is assigned to Main here and also serves as the
                // lookup key below.
                html.Main = node.Position.ToString();
                WELVINIAError error = html.Load(path);
                if (error != null)
                    return shell.ThrowError(error);
                shell.Environ.Method = functions;
            }
            WELVINIAFunction function;
            if (functions.TryGetValue(node.Position.ToString(), out function))
            {
                return WELVINIAHtml.Run(shell, function.Node);
            }
            // When no function has that key, nothing runs and execution simply continues.
            return WELVINIAReturn.Continue;
        }
    }
}
