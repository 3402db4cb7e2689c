/*
 * Script method "unescape" expands regular-expression escape sequences in the string from
 * attribute 0 with Regex.Unescape and returns the result.
 */
using System;
using System.Text.RegularExpressions;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebUnescape : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "unescape"; } }
    public string[] Parameters { get { return new string[] { "value" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string value;
      if (!node.TryGetAttribute(shell, 0, out value))
        return WELVINIAReturn.Error;

      // For example, a backslash followed by n becomes a newline. A malformed escape makes
      // Regex.Unescape throw ArgumentException.
      node.SetReturnValue(shell, Regex.Unescape(value));
      return WELVINIAReturn.Continue;
    }
  }
}
