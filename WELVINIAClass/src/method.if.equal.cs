/*
 * Implements the == script method, which reads two attributes as objects and sets the node's
 * return value to 1 when they match and 0 otherwise. Nulls are compared by reference, two doubles
 * numerically, and any other pair as strings.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodIfEqual : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return (WELVINIAScript.Number); }
		}
		public string Name
		{
			get { return ("=="); }
		}
		public string[] Parameters
		{
			get { return (new string[] { "value", "compare" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Convert Result
			double compare = 0;
			
			// Get Value
			object value;
			if (!node.TryGetAttribute(shell, 0, out value))
				return (WELVINIAReturn.Error);
			
			// Get Compare
			object check;
			if (!node.TryGetAttribute(shell, 1, out check))
				return (WELVINIAReturn.Error);
			
			// Is Both Values Null
			if (value == null || check == null)
			{
				// With at least one null, only null against null gives 1.
				if (value == check) compare = 1;
			}
			
			// Equals Number
			else if (value is double && check is double)
			{
				if (Convert.ToDouble(value) == Convert.ToDouble(check)) compare = 1;
			}
			
			// Equals String
			else
			{
				// Mixed types reach here, so a double 1 and a string "1" both convert to "1" and
				// count as equal.
				if (Convert.ToString(value) == Convert.ToString(check)) compare = 1;
			}
			
			// Return Value
			node.SetReturnValue(shell, compare);
			return (WELVINIAReturn.Continue);
		}
	}
}
