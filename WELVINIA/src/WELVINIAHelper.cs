/*
 * Static helpers for both a web context and a desktop one. GetMapPath checks HttpContext.Current
 * and falls back to the application folder, so the text file helpers work in either setting. The
 * rest are separate text, query-string, JSON-conversion, random-string and folder-copy utilities;
 * the only shared state is one Random, locked around each use.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace WELVINIA
{
	/// <summary>
	/// 路径、文件、文本的公用函数。站点路径在 ASP.NET 下用 Server.MapPath，
	/// 在桌面程序 (Welneza) 下对应程序自己的目录。
	/// </summary>
	public static class WELVINIAHelper
	{
		private static Random random = new Random();

		public static string GetMapPath(string path)
		{
			if (HttpContext.Current != null)
				return HttpContext.Current.Server.MapPath(path);
			// The leading '/' and '~' are stripped because Path.Combine returns a rooted second
			// path on its own; "~/img/a.png" becomes the base folder plus "img/a.png".
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path.TrimStart('/', '~'));
		}

		/// <summary>
		/// 当前请求的脚本文件 (?welvinia=)，没有请求时为空
		/// </summary>
		public static string GetFile()
		{
			if (HttpContext.Current == null)
				return "";
			return HttpContext.Current.Request.QueryString["welvinia"] ?? "";
		}

		/// <summary>
		/// 文件所在的目录，带结尾的 "/"
		/// </summary>
		public static string GetSelfPath(string file)
		{
			// "a/b/c.htm" gives "a/b/"; null or a name without '/' gives an empty string.
			int i = file == null ? -1 : file.LastIndexOf('/');
			return i < 0 ? "" : file.Substring(0, i + 1);
		}

		/// <summary>
		/// 以 urlBase 所在的目录解析相对路径 ("../"、"./"、文件名)
		/// </summary>
		public static string ConvertRelativeUrl(string urlBase, string urlRelative)
		{
			ArrayList parts = new ArrayList(GetSelfPath(urlBase).Split('/'));
			// Splitting "a/b/" leaves a trailing empty part; without it, base "a/b/c.htm" with
			// "../d.htm" gives [a,b], then [a], then "a/d.htm". A ".." above the top is dropped.
			parts.RemoveAt(parts.Count - 1);
			foreach (string s in urlRelative.Split('/'))
			{
				if (s == "..")
				{
					if (parts.Count > 0)
						parts.RemoveAt(parts.Count - 1);
				}
				else if (s != ".")
					parts.Add(s);
			}
			return String.Join("/", (string[])parts.ToArray(typeof(string)));
		}

		public static string ReadTextFile(string file)
		{
			StreamReader reader = File.OpenText(GetMapPath(file));
			string text = reader.ReadToEnd();
			reader.Close();
			return text;
		}

		public static void SaveTextFile(string file, string text)
		{
			File.WriteAllText(GetMapPath(file), text, Encoding.UTF8);
		}

		public static string ToXmlString(this string text)
		{
			if (text == null)
				return "";
			// & is replaced first so the entities added by the later replacements are not escaped
			// again.
			return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
		}

		/// <summary>
		/// 只接受十进制数 (可带符号和小数)，用于 SQL 数值
		/// </summary>
		public static bool IsNumeric(string text)
		{
			// Accepts "12", "-3." and ".5"; rejects "1e5", "" and " 1".
			return text != null && Regex.IsMatch(text, @"^[+-]?(\d+(\.\d*)?|\.\d+)$");
		}

		public static bool IsDateTime(string text)
		{
			DateTime dt;
			return text != null && DateTime.TryParse(text, out dt);
		}

		/// <summary>
		/// 显示宽度 width 内能放下的字符数，全角 (中文) 字符算 2
		/// </summary>
		public static int GetCharWidth(ref string text, int width)
		{
			int w = 0;
			for (int i = 0; i < text.Length; i++)
			{
				// Characters above 255 count double; with width 5, "ab中文" runs 1, 2, 4, 6 and
				// returns 3.
				w += text[i] > 255 ? 2 : 1;
				if (w > width)
					return i;
			}
			return text.Length;
		}

		public static NameValueCollection GetQueryString(string query, bool decode)
		{
			NameValueCollection values = new NameValueCollection();
			if (String.IsNullOrEmpty(query))
				return values;
			if (query.StartsWith("?"))
				query = query.Substring(1);
			foreach (string pair in query.Split('&'))
			{
				// Empty pairs from "&&" or a trailing '&' are skipped; a pair without '=' becomes
				// a key with an empty value.
				if (pair == "")
					continue;
				int i = pair.IndexOf('=');
				string key = i < 0 ? pair : pair.Substring(0, i);
				string value = i < 0 ? "" : pair.Substring(i + 1);
				if (decode)
				{
					key = HttpUtility.UrlDecode(key);
					value = HttpUtility.UrlDecode(value);
				}
				values.Add(key, value);
			}
			return values;
		}

		/// <summary>
		/// JavaScriptSerializer 的结果 (Dictionary、object[]) 换成 Hashtable、ArrayList
		/// </summary>
		public static void JsonToMap(Hashtable map)
		{
			if (map == null)
				return;
			// The keys are copied first because setting map[key] while enumerating map.Keys would
			// break the enumeration.
			foreach (object key in new ArrayList(map.Keys))
				map[key] = JsonToObject(map[key]);
		}

		public static void JsonToArray(ArrayList array)
		{
			if (array == null)
				return;
			for (int i = 0; i < array.Count; i++)
				array[i] = JsonToObject(array[i]);
		}

		private static object JsonToObject(object value)
		{
			// Dictionaries and lists are copied into a new Hashtable or ArrayList and converted
			// recursively, so nested objects and arrays end up as these two types.
			if (value is IDictionary)
			{
				Hashtable map = new Hashtable();
				foreach (DictionaryEntry de in (IDictionary)value)
					map[de.Key] = de.Value;
				JsonToMap(map);
				return map;
			}
			if (value is IList)
			{
				ArrayList array = new ArrayList((IList)value);
				JsonToArray(array);
				return array;
			}
			return value;
		}

		public static string RndChar(int length)
		{
			return Rnd("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ", length);
		}

		public static string RndCode(int length)
		{
			return Rnd("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789", length);
		}

		public static string RndNum(int length)
		{
			return Rnd("0123456789", length);
		}

		private static string Rnd(string chars, int length)
		{
			StringBuilder sb = new StringBuilder(length);
			// Random is not thread-safe, so the shared instance is locked for each whole string.
			lock (random)
			{
				for (int i = 0; i < length; i++)
					sb.Append(chars[random.Next(chars.Length)]);
			}
			return sb.ToString();
		}

		public static void CopyDirectory(string source, string target)
		{
			Directory.CreateDirectory(target);
			// Files already in the target are overwritten, and subfolders are copied recursively
			// under the same names.
			foreach (string file in Directory.GetFiles(source))
				File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
			foreach (string dir in Directory.GetDirectories(source))
				CopyDirectory(dir, Path.Combine(target, Path.GetFileName(dir)));
		}
	}
}
