/*
 * Script method "get" takes a name from attribute 0 and returns the value the shell holds under
 * that name, as GetEntryValue finds it.
 */
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodVarGet : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Var; } }
    public string Name { get { return "get"; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string name;
      // If the name can't be read, the call ends with Error before the shell is asked.
      if (!node.TryGetAttribute(shell, 0, out name))
        return WELVINIAReturn.Error;

      node.SetReturnValue(shell, shell.GetEntryValue(name));
      return WELVINIAReturn.Continue;
    }
  }
}
