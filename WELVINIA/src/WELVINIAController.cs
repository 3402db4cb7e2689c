/*
 * Maps between controller-style URLs and .ashx handler URLs: DecodeUrl turns "name_key_value"
 * paths ending in WELVINIAGlobal.ControllerFile into "name.ashx?key=value", and EncodeUrl builds
 * the controller form from a handler path.
 */
using System;
using System.Text;

namespace WELVINIA
{
	public class WELVINIAController
	{
		public static string DecodeUrl (string path, string query)
		{
			StringBuilder build = new StringBuilder (100);
			// Example: path "news_id_5" plus ControllerFile with query "?p=2" splits into news, id
			// and 5 and gives "news.ashx?id=5&p=2". The query's first character is dropped so it
			// can be joined with "&"; with no pairs it is appended whole.
			string dcUrl = path.Remove (path.Length - WELVINIAGlobal.ControllerFile.Length);
			string[] objs = dcUrl.Split ('_');
			build.Append (objs [0]);
			build.Append (".ashx");
			if (objs.Length > 1) {
				build.Append ("?");
				// Pairs are read two at a time; with an odd count of parts after the first, the
				// last key gets an empty value.
				for (var i = 1; i < objs.Length; i+=2) {
					build.Append (objs [i]);
					build.Append ("=");
					build.Append (i + 1 < objs.Length ? objs [i + 1] : "");
					if (i + 2 < objs.Length) {
						build.Append ("&");
					}
				}
				if (query != "") {
					build.Append ("&");
					build.Append (query.Substring (1));
				}
			} else {
				build.Append (query);
			}
			return build.ToString ();
		}

		public static string EncodeUrl (string root,string path)
		{
			string _path; 
			StringBuilder build = new StringBuilder (100);
			build.Append (root);
			// Only a "?" after position 0 splits off the query, which is appended unchanged after
			// ControllerFile.
			int pos = path.IndexOf ("?");
			if (pos > 0) {
				_path = path.Substring (0, pos);
			} else {
				_path = path; 
			}
			int  keys = _path.IndexOf ("&");
			if (keys > 0) {
				// Dropping the last five characters takes off the length of ".ashx".
				build.Append (_path.Substring (0, _path.Length - 5));
				build.Append ("_");
				build.Append (_path.Replace ("=", "_"));
			} else {
				build.Append (_path.Substring (0, _path.Length - 5));
			}
			build.Append (WELVINIAGlobal.ControllerFile);
			if (pos > 0) {
				build.Append (path.Substring (pos));
			}
			return  build.ToString ();
		}
	}
}
