/*
 * Script method "htmlEncode" escapes HTML-special characters in the string from attribute 0 with
 * HttpUtility.HtmlEncode and returns the result as a String.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebHtmlEncode : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "htmlEncode"; } }
    public string[] Parameters { get { return new string[] { "url" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string url;
      // If the read fails, the call ends with Error and no return value is set.
      if (!node.TryGetAttribute(shell, 0, out url))
        return WELVINIAReturn.Error;
      
      // For example "<b>" becomes "&lt;b&gt;".
      node.SetReturnValue(shell, HttpUtility.HtmlEncode(url));
      return WELVINIAReturn.Continue;
    }
  }
}
