/*
 * Default "var" method: returns attribute 0 as the call's value, optionally tagged with a type
 * named in attribute 1.
 */
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodVarDefault : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Var; } }
    public string Name { get { return ""; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object value;
      if (!node.TryGetAttribute(shell, 0, out value))
        return WELVINIAReturn.Error;

      // The type is checked only when attribute 1 is present. If WELVINIAScript.GetClass does not
      // know the name, a Type error is raised at index 1 and no value is set.
      if (node.ContainsAttribute(1))
      {
        string type;
        if (!node.TryGetAttribute(shell, 1, out type))
          return WELVINIAReturn.Error;
        XMLSIClass _type = WELVINIAScript.GetClass(type);
        if (_type == null)
          return shell.ThrowError(node, WELVINIAErrorType.Type, 1);
        // The type name string is passed on, not the class that was looked up.
        node.SetReturnValue(shell, type, value);
      }
      else
        node.SetReturnValue(shell, value);
      return WELVINIAReturn.Continue;
    }
  }
}
