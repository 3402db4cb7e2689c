/*
 * Declares the script methods getCookie and setCookie for the interpreter. Each gives its script
 * name, its positional parameter names and the Var return class, and keeps the owning class in
 * Parent.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodHttpGetCookie : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return (WELVINIAScript.Var); }
		}
		public String Name
		{
			get { return ("getCookie"); }
		}
		public String[] Parameters
		{
			// A fresh array is returned on each get, so a caller that changes it cannot alter
			// later results.
			get { return (new String[] { "key", "default" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			return (WELVINIAReturn.Continue);
		}
	}

	public class WELVINIAMethodHttpSetCookie : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return (WELVINIAScript.Var); }
		}
		public String Name
		{
			get { return ("setCookie"); }
		}
		public String[] Parameters
		{
			// setCookie lists three positional parameters, id, value and expires, against two for
			// getCookie.
			get { return (new String[] { "id", "value", "expires" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			return (WELVINIAReturn.Continue);
		}
	}
}
