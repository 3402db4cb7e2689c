/*
 * Holds process-wide settings as static fields (file extensions, cache and mode switches, key,
 * port, error and debug flags) and rewrites incoming request paths. RewritePath sends paths ending
 * in the controller extension through WELVINIAController.DecodeUrl. In Virtual mode it sends paths
 * ending in .ascx or .html outside /public/ through WELVINIAEncode.DecodeUrl, and leaves other
 * requests unchanged. ReLoad empties the whole runtime cache before calling Load.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Collections;

namespace WELVINIA
{
	public class WELVINIAGlobal 
	{
		public static string VirtualWelvinia = ".ascx";
		public static string VirtualHtml = ".html";
		public static string ControllerFile = ".aspx";
		public static string Home = "default.ashx";
		public static string Extension = "";

		public static int CacheFile = 0;
		public static int CacheData = 0;
		public static int CacheMode = 0;

		public static WELVINIAMode Mode = WELVINIAMode.Standard;
		public static WELVINIASite Site = WELVINIASite.Subsites;

		public static string Key;
		public static int Port = 9999;
		public static bool Error = true;
		public static bool Debug;

		public static void ReLoad()
		{
			IDictionaryEnumerator e = HttpRuntime.Cache.GetEnumerator();
			while (e.MoveNext())
			{
				HttpRuntime.Cache.Remove(e.Key.ToString());
			}
			Load();
		}

		public static void Load()
		{
		}

		public static void RewritePath()
		{
			string path = HttpContext.Current.Request.Path;

			// The controller test runs first, so a path ending in ".aspx" never reaches the
			// virtual branch, even in Virtual mode.
			if (path.EndsWith(ControllerFile))
			{
				HttpContext.Current.RewritePath(WELVINIAController.DecodeUrl(path, HttpContext.Current.Request.Url.Query));
			}
			else if(Mode == WELVINIAMode.Virtual && !HttpContext.Current.Request.Path.StartsWith("/public/"))
			{
				if (HttpContext.Current.Request.Path.EndsWith(VirtualWelvinia) || HttpContext.Current.Request.Path.EndsWith(VirtualHtml))
				{
					HttpContext.Current.RewritePath(WELVINIAEncode.DecodeUrl(path, HttpContext.Current.Request.Url.Query));
				}
			}
		}
	}
}
