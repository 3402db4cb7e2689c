using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Else-if branch: runs its body only when the compare attribute is exactly 1. Values such as
	/// 0, 2 or 0.5 all skip the body and return Continue.
	/// </summary>
	public class WELVINIAMethodElseifDefault : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.Number; }
		}
		public string Name
		{
			get { return (""); }
		}
		public string[] Parameters
		{
			get { return (new string[] { "compare" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Compare Value
			double compare;
			if (!node.TryGetAttribute(shell, 0, out compare))
				return (WELVINIAReturn.Error);
			// Run If True
			if (compare == 1)
			{
				WELVINIAReturn run = WELVINIAScript.Run(shell, node);
				// A body that completes with Continue is reported as Jump, so the following elseif
				// and else are skipped. Error or any other result is passed up unchanged.
				if (run == WELVINIAReturn.Continue) return (WELVINIAReturn.Jump);
				else return (run);
			}
			// Return
			return (WELVINIAReturn.Continue);
		}
	}

	/// <summary>
	/// Else branch: always runs its body and passes the result up as it is, without turning Continue into
	/// Jump.
	/// </summary>
	public class WELVINIAMethodElseDefault : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.Null; }
		}
		public string Name
		{
			get { return (""); }
		}
		public string[] Parameters
		{
			get { return (null); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			return (WELVINIAScript.Run(shell, node));
		}
	}

	/// <summary>
	/// If branch: same rule as the else-if branch, so the compare value must be exactly 1.
	/// </summary>
	public class WELVINIAMethodIfDefault : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent
		{
			get { return (this._Parent); }
			set { this._Parent = value; }
		}
		public XMLSIClass Return
		{
			get { return WELVINIAScript.Null; }
		}
		public string Name
		{
			get { return (""); }
		}
		public string[] Parameters
		{
			get { return (new string[] { "compare" }); }
		}
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// Get Compare Value
			double compare;
			if (!node.TryGetAttribute(shell, 0, out compare))
				return (WELVINIAReturn.Error);
			// Run If True
			if (compare == 1)
			{
				WELVINIAReturn run = WELVINIAScript.Run(shell, node);
				if (run == WELVINIAReturn.Continue) return (WELVINIAReturn.Jump);
				else return (run);
			}
			// Return
			return (WELVINIAReturn.Continue);
		}
	}
}
