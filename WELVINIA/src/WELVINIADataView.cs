/*
 * Describes one database table: its name, identity column, display text and an ordered array of
 * fields, read from a table element of a .db XML file. Fields are edited in memory through
 * AddField, SetField and Remove. The GetField lookups return Copy() results rather than the stored
 * entries, and SetField puts a field back by name. Save writes the whole description back into
 * data/{connect}.db under the app, replacing the matching element or appending a new one.
 * CreateTable, AddColumn, DropColumn and DropTable build SQL for SQLite or other databases and run
 * it on an XMLSIDb, with the table name passed through app.ConvertName.
 */
using System;
using System.Data;
using System.Xml.XPath;
using System.Xml;
using WELVINIADatabase;
using System.Collections.Generic;

namespace WELVINIA
{
	public  class WELVINIADataView
	{ 
		/// <summary>
		/// Column order, followed by Save, CreateTable and the index-based GetField.
		/// </summary>
		public WELVINIAField[] Fields;

		public string Name;

		/// <summary>
		/// Name of the field that GetIdentityField looks up.
		/// </summary>
		public string Identity;

		public string Text;

		public WELVINIADataView (XPathNavigator navigator)
		{
			// XPathNavigator.GetAttribute gives an empty string for a missing attribute, so these
			// are never null here.
			Name = navigator.GetAttribute ("name", "");
			Identity = navigator.GetAttribute ("identity", "");
			Text = navigator.GetAttribute ("text", "");
			List<WELVINIAField> list = new List<WELVINIAField> ();
			{
				if (navigator.MoveToFirstChild ()) {
					do { 
						// Only <field> children are read; other child elements are skipped.
						if (navigator.Name == "field") {
							WELVINIAField field = new WELVINIAField ();
							field.Name = navigator.GetAttribute ("name", "");
							field.Text = navigator.GetAttribute ("text", "");
							field.SetExtend (navigator.GetAttribute ("extend", ""));
							field.SetType (navigator.GetAttribute ("type", ""));
							field.SetSize (navigator.GetAttribute ("size", ""));
							field.Default = navigator.GetAttribute ("default", "");
							list.Add (field);
						}
					} while(navigator.MoveToNext ());
				}
			}
			Fields = new WELVINIAField[list.Count];
			list.CopyTo (Fields);
		}

		public void Save (WELVINIAApp app, string connect)
		{
			// The file is data/{connect}.db plus the extension under the app's folder
			// (GetFilePath), so the connect argument alone decides which file is rewritten.
			string fileName = WELVINIAHelper.GetMapPath (app.GetFilePath ("data/" + connect + ".db" + WELVINIAGlobal.Extension));
			XmlDocument doc = new XmlDocument ();
			doc.Load (fileName);
			// Root children are matched by their name attribute; the first match is rewritten in
			// place and the method returns after saving.
			foreach (XmlNode node in doc.DocumentElement) {
				if (((XmlElement)node).GetAttribute ("name") == Name) {
					// RemoveAll drops attributes as well as children, so name, identity and text
					// are set again before the fields are added back.
					node.RemoveAll ();
					((XmlElement)node).SetAttribute ("name", Name);
					((XmlElement)node).SetAttribute ("identity", Identity);
					((XmlElement)node).SetAttribute ("text", Text);
					for (int i = 0; i < Fields.Length; i++) {
						WELVINIAField field = Fields [i];
						XmlElement e = doc.CreateElement ("field");
						e.SetAttribute ("name", field.Name);
						e.SetAttribute ("text", field.Text);
						e.SetAttribute ("type", field.DataType);
						e.SetAttribute ("extend", field.GetExtend ());
						e.SetAttribute ("size", field.GetSize ());
						e.SetAttribute ("default", field.Default);
						node.AppendChild (e);
					}
					doc.Save (fileName);
					return;
				}
			}
			// No element carried this name, so a new <table> element is appended at the end of the
			// root.
			XmlElement table = doc.CreateElement ("table");
			table.SetAttribute ("name", Name);
			table.SetAttribute ("identity", Identity);
			table.SetAttribute ("text", Text);
			for (int i = 0; i < Fields.Length; i++) {
				WELVINIAField field = Fields [i];
				XmlElement e = doc.CreateElement ("field");
				e.SetAttribute ("name", field.Name);
				e.SetAttribute ("text", field.Text);
				e.SetAttribute ("type", field.DataType);
				e.SetAttribute ("extend", field.GetExtend ());
				e.SetAttribute ("size", field.GetSize ());
				e.SetAttribute ("default", field.Default);
				table.AppendChild (e);
			}
			doc.DocumentElement.AppendChild (table);
			doc.Save (fileName);
		}

		/// <summary>
		/// Returns the Copy() result of the first field with this name, not the array element
		/// itself; null when none matches.
		/// </summary>
		public WELVINIAField GetField (string name)
		{
			for (int i = 0; i < Fields.Length; i++) {
				if (Fields [i].Name == name) {
					return Fields [i].Copy ();
				}
			}
			return null;
		}

		/// <summary>
		/// Matches on display text instead of name; the first field with that text wins.
		/// </summary>
		public WELVINIAField GetFieldByText (string text)
		{
			for (int i = 0; i < Fields.Length; i++) {
				if (Fields [i].Text == text) {
					return Fields [i].Copy ();
				}
			}
			return null;
		}

		public WELVINIAField GetField (int index)
		{
			// An index at or past the end gives null.
			if (index < Fields.Length)
				return Fields [index].Copy ();
			return null;
		}

		public void Remove (string name)
		{
			// Removal is refused while only one field is left, so that field stays.
			if (Fields.Length == 1)
				return;
			int id = -1;
			for (int i = 0; i < Fields.Length; i++) {
				if (Fields [i].Name == name) {
					id = i;
					break;
				}
			}
			// An unknown name (id -1) leaves Fields unchanged.
			if (id >= 0) {
				// Example: four fields and id 1 give a three-element array holding the old entries
				// 0, 2 and 3.
				WELVINIAField[] f = new WELVINIAField[Fields.Length - 1];
				for (int i = 0; i < f.Length; i++) {
					if (i < id) {
						f [i] = Fields [i];
					} else if (i > id) {
						f [i] = Fields [i + 1];
					}
				}
				for (int i = 0; i < id; i++) {
					f [i] = Fields [i];
				}
				for (int i = id + 1; i < Fields.Length; i++) {
					f [i - 1] = Fields [i];
				}
				Fields = f;
			}
		}

		/// <summary>
		/// Null when no field has the Identity name.
		/// </summary>
		public WELVINIAField GetIdentityField ()
		{
			return GetField (Identity);
		}

		public bool AddField (WELVINIAField field)
		{
			// The copy is built while names are checked. On a duplicate name (case-sensitive ==)
			// it returns false and Fields stays as it was.
			WELVINIAField[] f = new WELVINIAField[Fields.Length + 1];
			for (int i = 0; i < Fields.Length; i++) {
				f [i] = Fields [i];
				if (field.Name == Fields [i].Name)
					return false;
			}
			f [Fields.Length] = field;
			Fields = f;
			return true;
		}

		/// <summary>
		/// Stores the given object in place of the first field with the same name; returns false
		/// and adds nothing if no name matches.
		/// </summary>
		public bool SetField (WELVINIAField field)
		{
			for (int i = 0; i < Fields.Length; i++) {
				if (Fields [i].Name == field.Name) {
					Fields [i] = field;
					return true;
				}
			}
			return false;
		}

		public  void DropTable(XMLSIDb db,WELVINIAApp app)
		{
			// The table name is the view name with the app's prefix from ConvertName.
			db.ExecuteNonQuery ("DROP TABLE " + app.ConvertName (Name));
		}

		public void AddColumn (XMLSIDb db, WELVINIAApp app, WELVINIAField field)
		{
			System.Text.StringBuilder cmd = new System.Text.StringBuilder ();
			cmd.Append ("alter table " + app.ConvertName (Name) + " add ");
			// Each case writes one bracketed column definition after "add". Text and non-"now()"
			// datetime defaults are quoted for any database other than SQLite and written raw for
			// SQLite.
			switch (field.DataType) {
			case "integer":
				if (field.Default == "") {
					cmd.AppendFormat (" [{0}] {1}", field.Name, field.DataType);
				} else {
					cmd.AppendFormat (" [{0}] {1} default {2}", field.Name, field.DataType, field.Default);
				}
				break;
			case "decimal":
				if (field.Default == "") {
					// Size and Scale become precision and scale, e.g. 10 and 2 write
					// decimal(10,2).
					cmd.AppendFormat (" [{0}] {1}({2},{3})", field.Name, field.DataType, field.Size, field.Scale);
				} else {
					cmd.AppendFormat (" [{0}] {1}({2},{3}) default {4}", field.Name, field.DataType, field.Size, field.Scale, field.Default);
				}
				break;
			case "identity":
				// SQLite always gets integer primary key autoincrement. Elsewhere a positive Size
				// gives IDENTITY(Size), e.g. 5 gives IDENTITY(5), and otherwise IDENTITY(1,1) is
				// used.
				if (field.Size > 0) {
					if (db.DbType == WELVINIADbType.SQLite) {
						cmd.AppendFormat (" [{0}] integer primary key {1}", field.Name, "autoincrement");
					} else {
						cmd.AppendFormat (" [{0}]  integer not null {1}({2}) primary key", field.Name, "IDENTITY", field.Size);
					}
				} else {
					if (db.DbType == WELVINIADbType.SQLite) {
						cmd.AppendFormat (" [{0}] integer primary key {1}", field.Name, "autoincrement");
					} else {
						cmd.AppendFormat (" [{0}] integer not null {1}(1,1) primary key", field.Name, "IDENTITY");
					}
				}

				break;
			case "text":
			case "ntext":
				cmd.AppendFormat (" [{0}] {1}", field.Name, field.DataType);
				break;
			case "varchar":
			case "nvarchar":
			case "char":
			case "nchar":
				if (field.Default == "") {
					cmd.AppendFormat (" [{0}] {1}({2})", field.Name, field.DataType, field.Size);
				} else {
					if (db.DbType == WELVINIADbType.SQLite) {
						cmd.AppendFormat (" [{0}] {1}({2})  default {3}", field.Name, field.DataType, field.Size, field.Default);
					} else {

						cmd.AppendFormat (" [{0}] {1}({2})  default '{3}'", field.Name, field.DataType, field.Size, field.Default);
					}
				}

				break;
			case "datetime":
				if (field.Default == "") {
					cmd.AppendFormat (" [{0}] {1}", field.Name, field.DataType);
				} else {
					if (db.DbType == WELVINIADbType.SQLite) {
						cmd.AppendFormat (" [{0}] {1} default {2}", field.Name, field.DataType, field.Default == "now()" ? "(datetime('now','localtime'))" : field.Default);
					} else {
						// The "now()" default is written as getdate() on SQL Server and as
						// datetime('now','localtime') on SQLite; other SQLite defaults pass unchanged.
						if (field.Default == "now()") {
							cmd.AppendFormat (" [{0}] {1} default {2}", field.Name, field.DataType, "getdate()");
						} else {
							cmd.AppendFormat (" [{0}] {1} default '{2}'", field.Name, field.DataType, field.Default);
						}
					}
				}
				break;
			}
			db.ExecuteNonQuery (cmd.ToString ());
			// An Index flag in Extend adds an index named IDX_{table}_{field} once the column
			// exists; DropColumn later drops an index by that same name.
			if ((field.Extend & WELVINIAFieldExtend.Index) == WELVINIAFieldExtend.Index) {
				db.ExecuteNonQuery ("CREATE INDEX IDX_" + app.ConvertName (Name) + "_" + field.Name + " on " + app.ConvertName (Name) + " ([" + field.Name + "])");
			}
		}

		public void DropColumn (XMLSIDb db, WELVINIAApp app, WELVINIAField field)
		{
			// The index is dropped before its column. SQLite names the index alone, while other
			// databases take the table.index form.
			if ((field.Extend & WELVINIAFieldExtend.Index) == WELVINIAFieldExtend.Index) {
				if (db.DbType == WELVINIADbType.SQLite) {
					db.ExecuteNonQuery ("drop index IDX_" + app.ConvertName (Name) + "_" + field.Name);
				} else {
					db.ExecuteNonQuery ("drop index " + app.ConvertName (Name) + ".IDX_" + app.ConvertName (Name) + "_" + field.Name);
				}
			}
			// SQL Server will not drop a column bound to a default constraint, so a default named
			// DF% on this column is looked up in syscolumns/sysobjects and dropped first.
			if (db.DbType == WELVINIADbType.MSSql) {
				object df = db.ExecuteScalar ("select b.name from syscolumns a,sysobjects b where a.id=object_id('" + app.ConvertName (Name) +
				             "') and b.id=a.cdefault and a.name='" + field.Name + "' and b.name like 'DF%'");
				if (df != null) {
					db.ExecuteNonQuery ("alter table " + app.ConvertName (Name) + " drop  constraint " + df.ToString ());
				}
			}
			db.ExecuteNonQuery ("alter table " + app.ConvertName (Name) + " drop column [" + field.Name + "]");
		}

		public void CreateTable (XMLSIDb db, WELVINIAApp app)
		{
			System.Text.StringBuilder cmd = new System.Text.StringBuilder ();
			// Names of index-flagged fields are collected while the column list is built, and
			// their indexes are created only after the table exists.
			List<string> indexField = new List<string> ();
			cmd.Append ("CREATE TABLE " + app.ConvertName (Name) + " (");
			for (int i = 0; i < Fields.Length; i++) {
				WELVINIAField field = Fields [i];
				if ((field.Extend & WELVINIAFieldExtend.Index) == WELVINIAFieldExtend.Index) {
					indexField.Add (field.Name);
				}
				// Every case ends its definition with a comma.
				switch (field.DataType) {
				case "integer":
					if (field.Default == "") {
						cmd.AppendFormat (" [{0}] {1},", field.Name, field.DataType);
					} else {
						cmd.AppendFormat (" [{0}]  {1} default {2},", field.Name, field.DataType, field.Default);
					}
					break;
				case "decimal":
					if (field.Default == "") {
						cmd.AppendFormat (" [{0}] {1}({2},{3}),", field.Name, field.DataType, field.Size, field.Scale);
					} else {
						cmd.AppendFormat (" [{0}] {1}({2},{3})  default {4},", field.Name, field.DataType, field.Size, field.Scale, field.Default);
					}
					break;
				case "identity":
					if (field.Size > 0) {
						if (db.DbType == WELVINIADbType.SQLite) {
							cmd.AppendFormat (" [{0}] integer primary key {1},", field.Name, "autoincrement");
						} else {
							cmd.AppendFormat (" [{0}] integer not null {1}({2}) primary key,", field.Name, "IDENTITY", field.Size);
						}
					} else {
						if (db.DbType == WELVINIADbType.SQLite) {
							cmd.AppendFormat (" [{0}] integer primary key {1},", field.Name, "autoincrement");
						} else {
							cmd.AppendFormat (" [{0}] integer not null {1}(1,1) primary key ,", field.Name, "IDENTITY");
						}
					}

					break;
				case "text":
				case "ntext":
					cmd.AppendFormat (" [{0}] {1},", field.Name, field.DataType);
					break;
				case "varchar":
				case "nvarchar":
				case "char":
				case "nchar":
					if (field.Default == "") {
						cmd.AppendFormat (" [{0}] {1}({2}),", field.Name, field.DataType, field.Size);
					} else {
						if (db.DbType == WELVINIADbType.SQLite) {
							cmd.AppendFormat (" [{0}] {1}({2})  default {3},", field.Name, field.DataType, field.Size, field.Default);
						} else {

							cmd.AppendFormat (" [{0}] {1}({2})  default '{3}',", field.Name, field.DataType, field.Size, field.Default);
						}
					}

					break;
				case "datetime":
					if (field.Default == "") {
						cmd.AppendFormat (" [{0}] {1},", field.Name, field.DataType);
					} else {
						if (db.DbType == WELVINIADbType.SQLite) {
							cmd.AppendFormat (" [{0}]  {1} default {2},", field.Name, field.DataType, field.Default == "now()" ? "(datetime('now','localtime'))" : field.Default);
						} else {
							if (field.Default == "now()") {
								cmd.AppendFormat (" [{0}] {1} default {2},", field.Name, field.DataType, "getdate()");
							} else {
								cmd.AppendFormat (" [{0}] {1} default '{2}',", field.Name, field.DataType, field.Default);
							}
						}
					}
					break;
				}
			}
			// Removes the comma after the last definition so the list closes cleanly, e.g. "( [id]
			// integer," becomes "( [id] integer)".
			cmd.Length -= 1;
			cmd.Append (")");
			db.ExecuteNonQuery (cmd.ToString ());
 
			for (int i = 0; i < indexField.Count; i++) {
				db.ExecuteNonQuery ("CREATE INDEX IDX_" + app.ConvertName (Name) + "_" + indexField [i] + " on " +
							app.ConvertName (Name) + " ([" + indexField [i] + "])");
			}
		}
	}
}
