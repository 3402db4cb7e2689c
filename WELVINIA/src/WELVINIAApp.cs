/*
 * Holds one application's settings and table descriptions, found under Root either at the top
 * level (App "/") or under "apps/{App}/". The constructor loads the global key/value map from
 * data/global.data and the table views from data/default.db. Both are XML files with the
 * WELVINIAGlobal.Extension suffix, resolved through WELVINIAHelper.GetMapPath. The "name" global
 * also becomes Name, which ConvertName puts in front of table names. Global values can be read,
 * changed and written back with SaveGlobalFile, and views are looked up by a "connect.table" key.
 */
using System;
using System.Xml.XPath;
using System.Xml.Schema;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Resources;

namespace WELVINIA
{
	public class WELVINIAApp
	{
		/// <summary>
		/// Base path that every file name built here starts with; "apps/{App}/" is inserted after
		/// it unless App is "/".
		/// </summary>
		public string Root;
		public string App;
		public string Name;
		/// <summary>
		/// Global settings from global.data: filled by LoadGlobalFile and written out in full by
		/// SaveGlobalFile.
		/// </summary>
		private Dictionary<string,string> Global = new Dictionary<string, string> ();
		/// <summary>
		/// Views keyed "connect.table"; LoadDataView fills only keys starting with "default.".
		/// </summary>
		private Dictionary<string,WELVINIADataView> DbViews = new Dictionary<string, WELVINIADataView> ();

		public WELVINIAApp (string root,string location)
		{
			Root = root;
			App = location;
			LoadGlobalFile ();
			LoadDataView ();
		}

		/// <summary>
		/// Prefixes a table name with the app's "name" global, e.g. Name "blog_" and "post" give
		/// "blog_post"; if that key was never read, Name is null and val comes back unchanged.
		/// </summary>
		public string ConvertName (string val)
		{
			return Name + val;
		}

		public string GetFilePath (string path)
		{
			if (App != "/") {
				return Root + "apps/" + App + "/" + path;
			} else {
				return Root + path;
			}
		}

		public void LoadGlobalFile ()
		{
			// Clearing first makes a reload drop keys that are no longer in the file.
			Global.Clear ();
			string fileName;
			if (App != "/") {
				fileName = Root + "apps/" + App + "/data/global.data" + WELVINIAGlobal.Extension;
			} else {
				fileName = Root + "data/global.data" + WELVINIAGlobal.Extension;
			}
			// A missing or malformed file, or a repeated key (Dictionary.Add throws on
			// duplicates), ends loading silently and keeps the items read so far.
			try {
				XPathDocument doc = new XPathDocument (WELVINIAHelper.GetMapPath (fileName));
				XPathNavigator navigator = doc.CreateNavigator ();
				// Each child of <data name='global'> is one item: its key attribute names it and
				// its text is the value.
				navigator = navigator.SelectSingleNode ("data[@name='global']");
				if (navigator != null && navigator.MoveToFirstChild ()) {
					do { 
						string key = navigator.GetAttribute ("key", "");
						if (key == "name") {
							Name = navigator.Value;
						}
						Global.Add (key, navigator.Value);
					} while(navigator.MoveToNext ());
				}
			} catch {
			}
		}

		public WELVINIADataView GetDataView (string connect, string table)
		{
			WELVINIADataView dbview;
			if (DbViews.TryGetValue (connect + "." + table, out  dbview)) {
				return dbview;
			}
			return null;
		}

		public ArrayList GetAllDataView (string connect)
		{
			ArrayList list = new ArrayList ();
			// Adding the dot keeps "default" from also matching keys of a connection such as
			// "default2".
			connect += ".";
			foreach (KeyValuePair<string,WELVINIADataView> pair in DbViews) {
				if (pair.Key.StartsWith (connect)) {
					list.Add (pair.Value.Name);
				}
			}
			return list;
		}

		public void LoadDataView ()
		{
			string fileName;
			if (App != "/") {
				fileName = Root + "apps/" + App + "/data/default.db" + WELVINIAGlobal.Extension;
			} else {
				fileName = Root + "data/default.db" + WELVINIAGlobal.Extension;
			}
			// DbViews is not cleared, so a reload replaces same-named entries and keeps the
			// others; any read error is swallowed.
			try {
				XPathDocument doc = new XPathDocument (WELVINIAHelper.GetMapPath (fileName));
				XPathNavigator navigator = doc.CreateNavigator ();
				navigator = navigator.SelectSingleNode ("db");
				if (navigator != null && navigator.MoveToFirstChild ()) {
					do { 
						// Each child element of <db> becomes a view. It is read through its own
						// navigator copy, so the view constructor's moves do not shift this loop's
						// position.
						WELVINIADataView dataView = new WELVINIADataView (navigator.CreateNavigator ());
						DbViews ["default." + dataView.Name] = dataView;
					} while(navigator.MoveToNext ());
				}
			} catch(Exception) {
			}
		}

		public void SaveGlobalFile ()
		{
			string fileName;
			if (App != "/") {
				fileName = Root + "apps/" + App + "/data/global.data" + WELVINIAGlobal.Extension;
			} else {
				fileName = Root + "data/global.data" + WELVINIAGlobal.Extension;
			}
			// Keys and values are escaped with ToXmlString and written in the item layout
			// LoadGlobalFile reads back.
			System.Text.StringBuilder v = new System.Text.StringBuilder ();
			v.Append ("<data name=\"global\" type=\"map\">\r\n");
			foreach (KeyValuePair<string,string> pair in Global) {
				v.AppendFormat ("<item key=\"{0}\">{1}</item>\r\n", WELVINIAHelper.ToXmlString (Convert.ToString (pair.Key)), WELVINIAHelper.ToXmlString (Convert.ToString (pair.Value)));
			}
			v.Append ("</data>");
			WELVINIAHelper.SaveTextFile (fileName, v.ToString ());
		}

		public string GetGlobalValue (string name)
		{
			string value;
			// Unknown names give null.
			if (Global.TryGetValue (name, out value)) {
				return value;
			} else {
				return null;
			}
		}

		public void SetGlobalValue (string name, string value)
		{
			// Changes memory only; SaveGlobalFile must run to persist it. Unlike the Add in
			// LoadGlobalFile, the indexer overwrites an existing key.
			Global [name] = value;
		}
	}
}
