/*
 * Script method execute runs a control by name with the remaining arguments and returns its
 * result. It builds a parameter table with the name under call, maps any extra arguments by
 * declared parameter name or by position, and hands the table to WELVINIAControl.Run.
 */
using System;
using System.Collections;
using System.Data.Linq;
using System.Data.Linq.Provider;
using System.Linq.Expressions;
using System.Runtime;
using System.Web;
using System.Web.Caching;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Expression - Directly run a control
	/// </summary>
	public class WELVINIAMethodControlExecute : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Var; } }
		public string Name { get { return "execute"; } }
		public string[] Parameters { get { return new string[] { "call", "*" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			string name;
			if (!node.TryGetAttribute(shell, 0, out name)) { return WELVINIAReturn.Error; }
			Hashtable p = new Hashtable();
			p["call"] = name;
			XMLSIControl c;
			// Extra arguments are read only when the name is a known control and at least one
			// argument follows the name. Otherwise Run gets a table that holds only call.
			if (WELVINIAControl.Controls.TryGetValue(name, out c) && node.Attribute.Count > 1)
			{
				object o;
				string[] parameters = c.Parameters;
				if (parameters != null)
				{
					for (int i = 1; i < node.Attribute.Count; i++)
					{
						if (!node.TryGetAttribute(shell, i, out o)) { return WELVINIAReturn.Error; }
						// Arguments beyond the declared names are still evaluated but dropped.
						// With names value and number, execute(x, 1, 2, 3) stores value=1 and
						// number=2.
						if (i - 1 < parameters.Length) { p[parameters[i - 1]] = o; }
					}
				}
				else
				{
					// The # entry marks the table as positional, with integer keys from 0:
					// execute(x, a, b) stores 0=a and 1=b.
					p["#"] = 1;
					for (int i = 1; i < node.Attribute.Count; i++)
					{
						if (!node.TryGetAttribute(shell, i, out o)) { return WELVINIAReturn.Error; }
						p[i - 1] = o;
					}
				}
			}
			node.SetReturnValue(shell, WELVINIAControl.Run(shell, p));
			return WELVINIAReturn.Continue;
		}
	}
}
