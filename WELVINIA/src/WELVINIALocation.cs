/*
 * Resolves per-site paths, roots and shared resources for a request. The caller sets ROOT and
 * PATH, and GetPath and GetAbsolutePath build on them. GetApp hands out WELVINIAApp objects from a
 * static cache that every instance shares, keyed by root and name. Database handles come from
 * WELVINIADb.Create for this ROOT.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Web;
using System.IO;
using WELVINIADatabase;

namespace WELVINIA
{
    public class WELVINIALocation
    {
        /// <summary>
        /// Static, so one cache serves all instances and threads; every access to it below locks on
        /// it.
        /// </summary>
        private static Dictionary<string, WELVINIAApp> Apps = new Dictionary<string, WELVINIAApp>();
        public StringBuilder Buffer = new StringBuilder();    
        public string ROOT;
        public string PATH;
        public Dictionary<string, WELVINIANode> Nodes = new Dictionary<string, WELVINIANode>();
        public Hashtable Data = new Hashtable();
        private WELVINIADatabase.XMLSIDb Db = null;
        public WELVINIAMode Mode;

      

        public WELVINIALocation()
        {
            // Without an explicit mode, the global mode is copied once at construction and is not
            // re-read later.
            this.Mode = WELVINIAGlobal.Mode;

            
        }
        public WELVINIALocation(WELVINIAMode mode)
        {
            this.Mode = mode;

        }

        public string GetPath(string path)
        {
            // Virtual mode encodes path against ROOT; any other mode joins PATH and path as plain
            // text, so PATH supplies any separator needed.
            if (this.Mode == WELVINIAMode.Virtual)
            {
                return WELVINIAEncode.EncodeUrl(ROOT, path);
            }
            else
            {
                return PATH + path;
            }
        }

        public static string GetRoot()
        {
            if (WELVINIAGlobal.Site == WELVINIASite.Subsites)
            {
                // In Subsites mode the root is the first path segment: for "/shop/index.aspx" the
                // second slash is at index 5, giving "/shop/", while "/index.aspx" has no second
                // slash and yields null.
                int iSlash = HttpContext.Current.Request.CurrentExecutionFilePath.IndexOf("/", 1);
                if (iSlash > 0)
                {
                    return HttpContext.Current.Request.CurrentExecutionFilePath.Substring(0, iSlash + 1);
                }
                else {
                    return null;
                }
            }
            else
            {
                return "/";
            }
        }

        public static string GetRoot(string path)
        {
            if (WELVINIAGlobal.Site == WELVINIASite.Subsites)
            {
                int iSlash = path.IndexOf("/", 1);
                if (iSlash > 0)
                {
                    return path.Substring(0, iSlash + 1);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return "/";
            }
        }

        public WELVINIAApp GetApp(string name)
        {
            // ROOT "/shop/" and name "cart" give the key "/shop/.cart", so equal names under
            // different roots get separate apps.
            string appName = ROOT + "." + name;
            WELVINIAApp app;
            lock (Apps)
            {
                if (Apps.TryGetValue(appName, out app))
                {
                    return app;
                }
                app = new WELVINIAApp(ROOT, name);
                Apps.Add(appName, app);
                return app;
            }
        }
        public WELVINIADatabase.XMLSIDb GetDb()
        {
            // The default connection is created once per instance and reused, while GetDb(string)
            // below creates a new handle on every call.
            if (Db == null)
            {
                this.Db = WELVINIADb.Create(ROOT,"default");
            }
            return Db;
        }

        public WELVINIADatabase.XMLSIDb GetDb(string connenct)
        {
           
            return WELVINIADb.Create(ROOT,connenct);
        }

        public string GetAbsolutePath(string path)
        {
            return WELVINIAHelper.GetMapPath(ROOT+path);
        }

        public static void Clear()
        {
            // GetApp calls made after this build fresh apps.
            lock (Apps)
            {
                Apps.Clear();
            }

        }
    }
}
