/*
 * Script method format loops over a control list and binds each control's parameters to a map
 * variable before running the node's body. When the body finishes normally, the given text format
 * appends its output to a shared buffer. The joined text is returned as a string.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Provider;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime;
using System.Text;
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
	/// Expression - Format each control of a list with a text format
	/// </summary>
	public class WELVINIAMethodControlFormat : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.String; } }
		public string Name { get { return "format"; } }
		public string[] Parameters { get { return new string[] { "format", "parameters" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object o;
			if (!node.TryGetRef(shell, out o)) { return WELVINIAReturn.Error; }
			if (!(o is List<WELVINIAControl>)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			List<WELVINIAControl> list = o as List<WELVINIAControl>;
			object _o;
			if (!node.TryGetAttribute(shell, 0, out _o)) { return WELVINIAReturn.Error; }
			// The first argument must already be a text format object. Anything else raises a type
			// error against argument 0.
			if (!(_o is WELVINIATextFormat)) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			WELVINIATextFormat format = (WELVINIATextFormat)_o;
			string varname;
			if (!node.TryGetAttribute(shell, 1, out varname)) { return WELVINIAReturn.Error; }
			// The map class is looked up once and then used to type the loop variable on every
			// pass.
			XMLSIClass map = WELVINIAScript.GetClass("map");
			WELVINIAReturn r;
			StringBuilder sb = new StringBuilder();
			bool stop = false;
			for (int i = 0; i < list.Count && !stop; i++)
			{
				// The variable named by the second argument is overwritten on each pass and is not
				// cleared after the loop.
				shell.SetVar(varname, new WELVINIAVar(map, list[i].GetParameters()));
				r = WELVINIAScript.Run(shell, node);
				switch (r)
				{
					// Break ends the loop without formatting this control.
					case WELVINIAReturn.Break: stop = true; break;
					// Next skips the text for this control but keeps looping.
					case WELVINIAReturn.Next: continue;
					case WELVINIAReturn.Continue:
						// If the body for the second of three controls returns Next, the buffer
						// holds only the first and third texts, in list order.
						r = format.Run(shell, node, sb);
						if (r != WELVINIAReturn.Continue) { return r; }
						break;
					// Any other signal, such as Error, leaves at once without setting a return
					// value, and the text built so far is discarded.
					default: return r;
				}
			}
			node.SetReturnValue(shell, sb.ToString());
			return WELVINIAReturn.Continue;
		}
	}
}
