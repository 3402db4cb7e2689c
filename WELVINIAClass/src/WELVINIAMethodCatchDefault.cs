/*
 * Implements a catch step. When the shell holds a pending error, it can copy the error description
 * into a string variable named by the node's variable attribute. It then clears the error and runs
 * the node through WELVINIAScript.Run, returning that result.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAMethodCatchDefault : XMLSIMethod
	{
		#region XMLSIMethod メンバ

		private XMLSIClass _Parent;
		public WELVINIA.XMLSIClass Parent
		{
			get
			{
				return _Parent;
			}
			set
			{
				_Parent = value;
			}
		}

		public WELVINIA.XMLSIClass Return
		{
			get
			{
				return WELVINIA.WELVINIAScript.Null;
			}
		}

		public string Name
		{
			get
			{
				return "";
			}
		}

		public string[] Parameters
		{
			get
			{
				return null;
			}
		}

		public WELVINIA.WELVINIAReturn Execute(WELVINIA.WELVINIAShell shell, WELVINIA.WELVINIANode node)
		{
			 // With no pending error the body is skipped and Continue is returned.
			 if (shell.Environ.Error != null)
			 {
				string d;
				if (node.ContainsAttribute(WELVINIA.WELVINIAScript.Variable))
				{
					// If the attribute is present but cannot be read, Error is returned and the
					// pending error stays set.
					if (!node.TryGetAttribute(shell, WELVINIA.WELVINIAScript.Variable, out d))
					{
						return WELVINIA.WELVINIAReturn.Error;
					}
					shell.SetVarObject(d, WELVINIA.WELVINIAScript.String, shell.Environ.Error.Description);
				}
				// The error is cleared only after its description has been copied, because that
				// copy reads it.
				shell.Environ.Error = null;
				return WELVINIA.WELVINIAScript.Run(shell, node);
			 }
			 return WELVINIA.WELVINIAReturn.Continue;
		}

		#endregion
	}
}
