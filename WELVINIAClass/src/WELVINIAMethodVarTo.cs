/*
 * Script method "to" takes the value the call is made on and tags it with the type named in
 * attribute 0.
 */
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodVarTo : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Var; } }
    public string Name { get { return "to"; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object value;
      if (!node.TryGetRef(shell, out value))
        return WELVINIAReturn.Error;

      string type;
      if (!node.TryGetAttribute(shell, 0, out type))
        return WELVINIAReturn.Error;
      // The name must be known to WELVINIAScript.GetClass; otherwise a Type error is raised at
      // index 0 and no value is set. Unlike the default method, the value comes from the receiver,
      // not from an attribute.
      XMLSIClass _type = WELVINIAScript.GetClass(type);
      if (_type == null)
        return shell.ThrowError(node, WELVINIAErrorType.Type, 0);
      node.SetReturnValue(shell, type, value);

      return WELVINIAReturn.Continue;
    }
  }
}
