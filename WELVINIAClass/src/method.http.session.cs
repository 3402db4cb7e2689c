/*
 * Declares the script methods getSession and setSession, giving each its script name, positional
 * parameter names and return class, with the owning class kept in Parent.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodHttpGetSession : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.Var; }
		}
		public String Name
		{
			get { return ("getSession"); }
		}
		public String[] Parameters
		{
			get { return (new String[] { "key" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			return (WELVINIAReturn.Continue);
		}
	}

	public class WELVINIAMethodHttpSetSession : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			// setSession declares Null as its return class, while getSession declares Var.
			get { return WELVINIAScript.Null; }
		}
		public String Name
		{
			get { return ("setSession"); }
		}
		public String[] Parameters
		{
			// Two positional parameters, key then value; a fresh array is built on each get.
			get { return (new String[] { "key", "value" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			return (WELVINIAReturn.Continue);
		}
	}
}
