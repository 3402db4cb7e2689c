/*
 * Implements the script operator %, which reads two numeric arguments and returns the remainder of
 * the first divided by the second as a Number.
 */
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
	/// Expression - Left operand MOD (%) right operand
	/// </summary>
	public class WELVINIAMethodCalculateMod : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return WELVINIAScript.Number; } }
		public string Name { get { return "%"; } }
		public string[] Parameters { get { return new string[] { "value", "number" }; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			double n;
			// If either argument cannot be read as a number, the call ends with Error before any
			// value is set.
			if (!node.TryGetAttribute(shell, 0, out n)) { return WELVINIAReturn.Error; }
			double d;
			if (!node.TryGetAttribute(shell, 1, out d)) { return WELVINIAReturn.Error; }
			// The double remainder keeps the dividend's sign and does not throw: 7.5 % 2 gives
			// 1.5, -7 % 3 gives -1, and a zero divisor gives NaN.
			node.SetReturnValue(shell, n % d);
			return WELVINIAReturn.Continue;
		}
	}
}
