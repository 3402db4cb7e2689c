/*
 * Script method "totalSeconds" reads the time span the call is made on and returns its length as a
 * fractional number of seconds, typed as Number.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTimespanTotalSeconds : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Number; } }
    public string Name { get { return "totalSeconds"; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object timespan;
      if (!node.TryGetRef(shell, out timespan))
        return WELVINIAReturn.Error;
      // A receiver that is not a TimeSpan is reported with ThrowRef, not converted.
      if (!(timespan is TimeSpan))
        return shell.ThrowRef(node, WELVINIAErrorType.Type);

      // 2500 milliseconds gives 2.5.
      node.SetReturnValue(shell, ((TimeSpan)timespan).TotalSeconds);
      return WELVINIAReturn.Continue;
    }
  }
}
