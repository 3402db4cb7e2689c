/*
 * Script method "totalHours" reads the time span the call is made on and returns its length as a
 * fractional number of hours, typed as Number.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTimespanTotalHours : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.Number; } }
    public string Name { get { return "totalHours"; } }
    public string[] Parameters { get { return null; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object timespan;
      if (!node.TryGetRef(shell, out timespan))
        return WELVINIAReturn.Error;
      // A receiver that is not a TimeSpan is reported with ThrowRef, not converted.
      if (!(timespan is TimeSpan))
        return shell.ThrowRef(node, WELVINIAErrorType.Type);

      // Ninety minutes gives 1.5.
      node.SetReturnValue(shell, ((TimeSpan)timespan).TotalHours);
      return WELVINIAReturn.Continue;
    }
  }
}
