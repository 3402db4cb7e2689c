/*
 * Script method "path" passes the string from attribute 0 to Location.GetPath, taken from the
 * shell's Environ, and returns what that call gives as a String.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebPath : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "path"; } }
    public string[] Parameters { get { return new string[] { "url" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string url;
      // If the read fails, the call ends with Error before GetPath is reached.
      if (!node.TryGetAttribute(shell, 0, out url))
        return WELVINIAReturn.Error;

      url = shell.Environ.Location.GetPath(url);
      node.SetReturnValue(shell, url);
      return WELVINIAReturn.Continue;
    }
  }
}
