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
	/// Expression - Default value in a switch statement
	/// </summary>
	public class WELVINIAMethodContinueDefault : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }

		public XMLSIClass Return { get { return _Parent; } }
		public string Name { get { return ""; } }
		public string[] Parameters { get { return null; } }

		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			// This returns the Next signal, not a value. The loops react to it by moving on to
			// their next item without writing any text.
			return WELVINIAReturn.Next;
		}
	}
}
