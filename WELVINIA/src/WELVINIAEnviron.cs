/*
 * Holds the state of one page run: the loaded file and its folder, its app, the location and
 * method table, an optional parent, and the first error raised. Load parses a .welvinia or .html
 * file into Location and Method and records a failure through ThrowError. Write then returns
 * either the location buffer or an error page. The path helpers resolve "~", "../", "/" and plain
 * relative names against FILE, SELF and Location.ROOT. Error pages take type descriptions from
 * error.data, cached in HttpRuntime.Cache for five minutes unless WELVINIAGlobal.Debug is set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Xml.XPath;
using System.Text;
using System.Web;
using System.Web.Caching;

namespace WELVINIA
{
	public class WELVINIAEnviron
	{
		public WELVINIAEnviron Parent;
		public string FILE;
		/// <summary>
		/// Folder part of FILE from GetSelfPath, used as the base for plain relative paths.
		/// </summary>
		public string SELF;
		public WELVINIAApp App;
		public WELVINIALocation Location;
		public Dictionary<string,WELVINIAFunction> Method;
		public WELVINIAError Error;

		public WELVINIAEnviron ()
		{
		}

		/// <summary>
		/// Creates its own location and empty method table; the three-argument form instead takes
		/// them from the caller along with a parent.
		/// </summary>
		public WELVINIAEnviron (WELVINIAMode mode)
		{
			Location = new WELVINIALocation (mode);
			Method = new Dictionary<string, WELVINIAFunction> ();
		}

		public WELVINIAEnviron (WELVINIALocation location, Dictionary<string,WELVINIAFunction> method, WELVINIAEnviron parent)
		{
			Location = location;
			Method = method;
			Parent = parent;
		}

		public bool Load (string fileName)
		{  
			FILE = fileName;
			SELF = WELVINIAHelper.GetSelfPath (FILE);
			// Files ending in neither ".welvinia" nor ".html" are not parsed and count as loaded.
			if (FILE.EndsWith (".welvinia")) {
				WELVINIAParse parse = new WELVINIAParse (Location, Method);
				parse.Load (fileName);
				if (parse.IsError) {
					ThrowError (parse.Error);
					return false;
				}
			} else if (FILE.EndsWith (".html")) {  
				WELVINIAHtml html = new WELVINIAHtml (Location, Method);
				WELVINIAError error = html.Load (fileName);
				if (error != null) {
					ThrowError (error);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Resolves the app once and keeps it in App for later calls.
		/// </summary>
		public WELVINIAApp  GetApp ()
		{
			if (App != null)
				return App;
			// For "apps/blog/x.welvinia" the app name is the text between "apps/" and the next slash,
			// here "blog"; anything else belongs to the root app.
			if (FILE.StartsWith ("apps/")) {
				int index = FILE.IndexOf ('/', 5);
				if (index > 0) {
					App = Location.GetApp (FILE.Substring (5, index - 5));
					return App;
				}
			}
			App = Location.GetApp ("/");
			return App;
		}

		/// <summary>
		/// Follows Parent links up to the outermost environment.
		/// </summary>
		public WELVINIAEnviron GetTop ()
		{
			WELVINIAEnviron env = this;
			while (true) {
				if (env.Parent == null) {
					return env;
				}
				env = env.Parent;
			}
		}

		public WELVINIAApp GetApp (string name)
		{
			// The stored App is reused only when its Name matches; otherwise Location looks the
			// app up.
			if (App != null && App.Name == name)
				return App;
			return Location.GetApp (name);
		}

		/// <summary>
		/// A leading "/" is only stripped, "../" is resolved against path, and a plain name is
		/// appended to the folder GetSelfPath gives for path.
		/// </summary>
		public string GetCurrentWebPath (string path, string src)
		{
			if (src.StartsWith ("/")) {
				return src.Substring (1);
			} else if (src.StartsWith ("../")) {
				return WELVINIAHelper.ConvertRelativeUrl (path, src);
			} else {
				return WELVINIAHelper.GetSelfPath (path) + src;
			}
		}


		public string GetCurrentSitePath (string path)
		{
			// Calls the one-argument overload, so the argument is resolved against this
			// environment's FILE and SELF before Location.ROOT is prepended.
			return Location.ROOT + GetCurrentWebPath (path);
		}


		public string GetCurrentWebPath (string src)
		{
			if (src.StartsWith ("~")) {
				return src.Substring (1);
			} else if (src.StartsWith ("../")) {
				return WELVINIAHelper.ConvertRelativeUrl (FILE, src);
			} else {
				return SELF + src;
			}
		}


		public string GetRedirectPath (string src)
		{
			// Example: "?id=3" gives Location.PATH + "?id=3", "~/x" gives ROOT + "/x", and "x"
			// gives ROOT + SELF + "x"; "/" and scheme URLs pass unchanged.
			if (src.StartsWith ("?")) {
				return Location.PATH + src;
			} else if (src.StartsWith ("../")) {
				return WELVINIAHelper.ConvertRelativeUrl (FILE, src);
			} else if (src.StartsWith ("about:") || src.StartsWith ("/") || src.StartsWith ("http://") || src.StartsWith ("ftp://") || src.StartsWith ("https://")) {
				return src;
			} else if (src.StartsWith ("~")) {
				return Location.ROOT + src.Substring (1);
			} else {
				return Location.ROOT + SELF + src;
			}
		}

		/// <summary>
		/// With WELVINIAGlobal.Error set, a detailed page is built from debug.html; otherwise the fixed
		/// error.html is returned so no details leak.
		/// </summary>
		public string Write ()
		{
			if (Error != null) {
				if (WELVINIAGlobal.Error) {
					WELVINIATextFormat format = new WELVINIATextFormat (WELVINIAHelper.ReadTextFile ("debug.html"));
					Hashtable data = new Hashtable ();
					data ["title"] = GetErrorTypeDescription (Error.Type.ToString ());
					// Errors of style Error get the generated file, method and source block; other
					// styles show only their description.
					if (Error.Style == WELVINIAErrorStyle.Error) {
						data ["content"] = GetErrorDescription ();
					} else {
						data ["content"] = Error.Description;
					}
					return format.ToFormat (data);
				} else {
					return WELVINIAHelper.ReadTextFile ("error.html");
				}
			} else {
				return Location.Buffer.ToString ();
			}
		}

		public WELVINIAReturn ThrowError (WELVINIAError error)
		{
			// Only the first error is kept; later ones are dropped but still report
			// WELVINIAReturn.Error.
			if (Error == null)
				Error = error;
			return WELVINIAReturn.Error;
		}

		public string GetResourceString (string name)
		{
			return name;
		}

		public static void SetCacheFile (string name, object obj)
		{
			// With Debug set nothing is cached and GetCacheFile returns null, so data is reloaded
			// on each call; the five-minute expiry is sliding and renews on access.
			if (!WELVINIAGlobal.Debug) {
				HttpRuntime.Cache.Insert (name, obj, null, Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes (5));
			}
		}

		public static object GetCacheFile (string name)
		{
			object obj = null;
			if (!WELVINIAGlobal.Debug) {
				obj = HttpRuntime.Cache [name];
			}
			return obj;
		}

		public string GetErrorTypeDescription (string key)
		{
			string fileName = "error.data";
			// The type descriptions are cached under the file name. If loading fails, the error is
			// raised on this environment and null is returned.
			Dictionary<string,string> data = GetCacheFile (fileName) as Dictionary<string,string>;
			if (data != null) {
				return data [key];
			} else {
				data = new Dictionary<string, string> ();
				WELVINIAError error = WELVINIAResource.GetDictinary (fileName, "error", data);
				if (error != null) {
					ThrowError (error);
					return null;
				} else {
					SetCacheFile (fileName, data);
					return data [key];
				}
			}
		}

		public string GetErrorMessage ()
		{
			// Needs Error to be set; the result reads "{type description}:{description}".
			return GetErrorTypeDescription (Error.Type.ToString ()) + ":" + Error.Description;
		}

		public string GetErrorDescription ()
		{
			WELVINIANode node = Error.Node;
			StringBuilder build = new StringBuilder ();
			build.AppendFormat ("<div class=\"file\">File:{0}</div>", HttpUtility.HtmlEncode (FILE));
			if (node != null && node.Method != null) {
				string param = "";
				if (node.Method.Parameters != null) {
					// Joins the parameter names with commas, e.g. a, b and c give "a,b,c".
					for (int i = 0; i < node.Method.Parameters.Length; i++) {
						if (i == node.Method.Parameters.Length - 1) {
							param += node.Method.Parameters [i];
						} else {
							param += node.Method.Parameters [i] + ",";
						}
					}
				}
				// An unnamed method is shown by its parent's name alone.
				if (node.Method.Name == "") {
					build.AppendFormat ("<div class=\"method\">Method:{0}({1})</div>", node.Method.Parent.Name, param);
				} else {
					build.AppendFormat ("<div class=\"method\">Method:{0}({1})</div>", node.Method.Parent.Name + "." + node.Method.Name, param);
				}
			}
			build.AppendFormat ("<div class=\"content\">{0}</div>", HttpUtility.HtmlEncode (Error.Description));
			build.AppendFormat ("<div class=\"message\">{0}</div>", GetErrorTypeDescription (Error.Type.ToString ()));
			if (node != null) {
				WELVINIAFunction func = node.GetFunction ();
				if (func != null) {
					build.AppendFormat ("<div class=\"position\">{0}</div>", func.FileName);
					// Error.Position is used as a character index into that file's text.
					build.Append (GetErrorCode (func.FileName, Error.Position));
				}
			}
			return build.ToString ();
		}

		private string GetErrorCode (string  file, int pos)
		{
			StringBuilder build = new StringBuilder ();
			// If the file does not exist, an empty string is returned and no source block is
			// shown.
			string filename = Location.ROOT + file;
			if (File.Exists (WELVINIAHelper.GetMapPath (filename))) {
				StreamReader reader = File.OpenText (WELVINIAHelper.GetMapPath (filename));
				string text;
				text = reader.ReadToEnd ();
				reader.Close ();
				int maxlength = 500;
				build.Append ("<div class=\"source\">");
				build.Append ("<span class=\"good\">");
				// Up to 500 characters before pos are shown as "good" and up to 500 from pos as
				// "bad", with "..." marking a cut. Example: pos 800 in a 1000-character file shows
				// "..." and characters 300–799, then characters 800–999.
				if (pos > maxlength) {
					build.Append ("...");
					build.Append (HttpUtility.HtmlEncode (text.Substring (pos - maxlength, maxlength)).Replace ("\r\n", "<br/>"));
				} else {
					build.Append (HttpUtility.HtmlEncode (text.Substring (0, pos)).Replace ("\r\n", "<br/>"));
				}
				build.Append ("</span>");
				build.Append ("<span class=\"bad\">");
				if (text.Length - pos > maxlength) {
					build.Append (HttpUtility.HtmlEncode (text.Substring (pos, maxlength)).Replace ("\r\n", "<br/>"));
					build.Append ("...");
				} else {
					build.Append (HttpUtility.HtmlEncode (text.Substring (pos)).Replace ("\r\n", "<br/>"));
				}
				build.Append ("</span>");
				build.Append ("</div>");
			}
			return build.ToString ();
		}
	}
}
