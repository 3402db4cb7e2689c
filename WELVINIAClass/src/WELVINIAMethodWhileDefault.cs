/*
 * Default "while" method: before each pass it re-reads attribute 0 as a number, and it runs the
 * node's body through WELVINIAScript.Run until that number is zero.
 */
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWhileDefault : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Null; } }
    public string Name { get { return ""; } }
    public string[] Parameters { get { return new string[] { "value" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      WELVINIAReturn type = WELVINIAReturn.Continue;
      while (true)
      {
        double value;
        // The condition is read again on every pass, so the body can end the loop by changing what
        // attribute 0 gives.
        if (!node.TryGetAttribute(shell, 0, out value))
          return WELVINIAReturn.Error;

        // Only an exact 0 stops the loop; any other value, negative ones included, runs the body
        // again.
        if (value == 0)
          break;
        type = WELVINIAScript.Run(shell, node);
        // Continue and Next start the next pass. Break leaves the switch, then the loop at the
        // following break, and the call ends with Continue. Any other result, such as Error, is
        // returned at once.
        switch (type)
        {
          case WELVINIAReturn.Continue: continue;
          case WELVINIAReturn.Next: continue;
          case WELVINIAReturn.Break: break;
          default: return type;
        }
        break;
      }
      return WELVINIAReturn.Continue;
    }
  }
}
