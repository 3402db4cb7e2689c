/*
 * Default method that builds a time span as the difference of two date-time attributes: "value" at
 * index 0 and "compare" at index 1.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTimespanDefault : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return _Parent; } }
    public string Name { get { return ""; } }
    public string[] Parameters { get { return new string[] { "value", "compare" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      DateTime value;
      if (!node.TryGetAttribute(shell, 0, out value))
        return WELVINIAReturn.Error;
      DateTime compare;
      if (!node.TryGetAttribute(shell, 1, out compare))
        return WELVINIAReturn.Error;

      // The order matters: if compare is two hours after value, the result is minus two hours.
      TimeSpan result = value - compare;
      node.SetReturnValue(shell, result);
      return WELVINIAReturn.Continue;
    }
  }
}
