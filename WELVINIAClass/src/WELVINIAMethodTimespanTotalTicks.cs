/*
 * Script method "ticks" reads the time span the call is made on and returns its Ticks, a whole
 * count of 100-nanosecond units.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTimespanTotalTicks : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Number; } }
    public string Name { get { return "ticks"; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object timespan;
      if (!node.TryGetRef(shell, out timespan))
        return WELVINIAReturn.Error;
      // A receiver that is not a TimeSpan is reported with ThrowRef, not converted.
      if (!(timespan is TimeSpan))
        return shell.ThrowRef(node, WELVINIAErrorType.Type);

      // One second gives 10,000,000.
      node.SetReturnValue(shell, ((TimeSpan)timespan).Ticks);
      return WELVINIAReturn.Continue;
    }
  }
}
