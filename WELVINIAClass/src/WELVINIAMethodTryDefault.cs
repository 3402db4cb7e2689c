/*
 * Runs the body of a try node through WELVINIAScript.Run and absorbs an Error result.
 */
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTryDefault : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Null; } }
    public string Name { get { return ""; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      WELVINIAReturn type = WELVINIAScript.Run(shell, node);
      // Error becomes Continue, so the script goes on after the block. Any other result, such as
      // Break, is passed up unchanged.
      if (type == WELVINIAReturn.Error)
        return WELVINIAReturn.Continue;
      
      return type;
    }
  }
}
