/*
 * The reference must be a WELVINIADataView and attribute 0 a WELVINIAField. Each mismatch is
 * reported as a type error, on the reference or on attribute 0. The view changes only after both
 * checks pass.
 */
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// Script method "add" appends the WELVINIAField in attribute 0 to the referenced view. No database
	/// connection is resolved here.
	/// </summary>
	public class WELVINIAMethodDataviewAdd : XMLSIMethod
	{
		private XMLSIClass _Parent;
		public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
		private XMLSIClass _Return;
		/// <summary>
		/// The "field" class is looked up on first access and cached in _Return.
		/// </summary>
		public XMLSIClass Return { get { if (_Return == null) { _Return = WELVINIAScript.GetClass("field"); } return _Return; } }
		public string Name { get { return "add"; } }
		public string[] Parameters { get { return new string[] { "field" }; } }
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
			object con;
			if (!node.TryGetRef(shell, out con)) { return WELVINIAReturn.Error; }
			if (!(con is WELVINIADataView)) { return shell.ThrowRef(node, WELVINIAErrorType.Type); }
			object field;
			if (!node.TryGetAttribute(shell, 0, out field)) { return WELVINIAReturn.Error; }
			if (!(field is WELVINIAField)) { return shell.ThrowError(node, WELVINIAErrorType.Type, 0); }
			WELVINIADataView dataView = (WELVINIADataView)con;
			// The cast cannot yield null here because the type was checked above.
			dataView.AddField(field as WELVINIAField);
			return WELVINIAReturn.Continue;
		}
	}
}
