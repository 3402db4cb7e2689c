using System;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodIfGerater : XMLSIMethod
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
			get { return (">"); }
		}
		public string[] Parameters
		{
			get { return (new string[] { "value", "compare" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Value
			object value;
			if (!node.TryGetAttribute(shell, 0, out value))
				return (WELVINIAReturn.Error);
			
			// Get Compare
			object check;
			if (!node.TryGetAttribute(shell, 1, out check))
				return (WELVINIAReturn.Error);
			
			// Convert Value
			double leftValue;
			// A null attribute converts to 0 and a numeric string such as "10" converts to 10, so
			// "10" > 9 gives 1; text such as "abc" throws and reports a type error for index 0.
			try { leftValue = Convert.ToDouble(value); }
			catch { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			
			// Convert Compare
			double rightValue;
			// Same conversion for the second attribute; a failure is reported against index 1.
			try { rightValue = Convert.ToDouble(check); }
			catch { return shell.ThrowError(node, WELVINIAErrorType.Type, 1); }
			
			// Return Result
			if (leftValue > rightValue) node.SetReturnValue(shell, 1);
			else node.SetReturnValue(shell, 0);
			
			// Return
			return (WELVINIAReturn.Continue);
		}
	}

	/// <summary>
	/// Differs from &gt; only in the operator: 3 and 3 give 1 here but 0 there.
	/// </summary>
	public class WELVINIAMethodIfGeraterEqual : XMLSIMethod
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
			get { return (">="); }
		}
		public string[] Parameters
		{
			get { return (new string[] { "value", "compare" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Value
			object value;
			if (!node.TryGetAttribute(shell, 0, out value))
				return (WELVINIAReturn.Error);

			// Get Compare
			object check;
			if (!node.TryGetAttribute(shell, 1, out check))
				return (WELVINIAReturn.Error);

			// Convert Value
			double leftValue;
			// Conversion rules match the > method, including null becoming 0.
			try { leftValue = Convert.ToDouble(value); }
			catch { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }

			// Convert Compare
			double rightValue;
			try { rightValue = Convert.ToDouble(check); }
			catch { return shell.ThrowError(node, WELVINIAErrorType.Type, 1); }

			// Return Result
			if (leftValue >= rightValue) node.SetReturnValue(shell, 1);
			else node.SetReturnValue(shell, 0);

			// Return
			return (WELVINIAReturn.Continue);
		}
	}
}
