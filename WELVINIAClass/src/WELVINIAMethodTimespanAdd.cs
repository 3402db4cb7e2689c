/*
 * Script method "add" takes the time span the call is made on, adds the span given in attribute 0
 * and returns the sum. Its result type is the owning class, read from Parent.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodTimespanAdd : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return _Parent; } }
    public string Name { get { return "add"; } }
    public string[] Parameters { get { return new string[] { "value" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      object timespan;
      // If a read fails, the call ends with Error. A value of the wrong type is reported through
      // the shell: the receiver with ThrowRef, the argument with ThrowError at index 0.
      if (!node.TryGetRef(shell, out timespan))
        return WELVINIAReturn.Error;
      if (!(timespan is TimeSpan))
        return shell.ThrowRef(node, WELVINIAErrorType.Type);

      object value;
      if (!node.TryGetAttribute(shell, 0, out value))
        return WELVINIAReturn.Error;
      if (!(value is TimeSpan))
        return shell.ThrowError(node, WELVINIAErrorType.Type, 0);

      // For example, one hour plus ninety minutes gives two and a half hours. TimeSpan.Add throws
      // OverflowException if the sum leaves the TimeSpan range.
      node.SetReturnValue(shell, ((TimeSpan)timespan).Add((TimeSpan)value));
      return WELVINIAReturn.Continue;
    }
  }
}
