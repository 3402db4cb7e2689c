/*
 * Script method "htmlDecode" turns HTML entities in the string from attribute 0 back into plain
 * characters with HttpUtility.HtmlDecode and returns the result as a String.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebHtmlDecode : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "htmlDecode"; } }
    public string[] Parameters { get { return new string[] { "url", "encode" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string url;
      // If the read fails, the call ends with Error and no return value is set.
      if (!node.TryGetAttribute(shell, 0, out url))
        return WELVINIAReturn.Error;
      
      // Entities such as "&amp;" become "&"; HttpUtility.HtmlDecode returns null for null input.
      node.SetReturnValue(shell, HttpUtility.HtmlDecode(url));
      return WELVINIAReturn.Continue;
    }
  }
}
