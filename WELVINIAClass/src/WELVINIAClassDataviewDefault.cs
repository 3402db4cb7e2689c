/*
 * Script method that looks up a data view by name and returns it to the script. Attribute 0 is the
 * view name, optional attribute 1 picks the connection name, and optional attribute 2 picks the
 * app; without attribute 2 the environment's app from the no-argument GetApp() is used.
 */
using WELVINIA;

namespace WELVINIAClass
{
	public class WELVINIAClassDataviewDefault : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		/// <summary>
		/// The result is typed as the owning class itself, the same value Parent holds.
		/// </summary>
		public XMLSIClass Return { get { return _Parent; } }
		public string Name { get { return ""; } }
		public string[] Parameters { get { return new string[] { "name", "*connect", "*app" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			string nameTemp;
			if (!node.TryGetAttribute(shell, 0, out nameTemp))
			{ return WELVINIAReturn.Error; }
			// The connection name is "default" only when attribute 1 is absent; if it is present
			// but cannot be read, the call fails instead of falling back.
			string c = "default";
			if (node.ContainsAttribute(1))
			{
				if (!node.TryGetAttribute(shell, 1, out c))
				{ return WELVINIAReturn.Error; }
			}
			WELVINIAApp app;
			if (node.ContainsAttribute(2))
			{
				string appTemp;
				if (!node.TryGetAttribute(shell, 2, out appTemp))
				{ return WELVINIAReturn.Error; }
				app = shell.Environ.GetApp(appTemp);
			}
			else
			{
				app = shell.Environ.GetApp();
			}
			// GetDataView takes the connection name first and the view name second.
			node.SetReturnValue(shell, app.GetDataView(c, nameTemp));
			return WELVINIAReturn.Continue;
		}
	}
}
