/*
 * Script method "textEncode" turns the plain text in attribute 0 into HTML: it encodes the text,
 * turns each CRLF pair into "<br/>" and each space into "&nbsp;", and returns an empty string for
 * null. For example, "a b\r\nc" becomes "a&nbsp;b<br/>c". A lone "\n" is left as it is.
 */
using System;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebTextEncode : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "textEncode"; } }
    public string[] Parameters { get { return new string[] { "text" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string text;
      if (!node.TryGetAttribute(shell, 0, out text))
        return WELVINIAReturn.Error;
      
      // The encoding runs before the replacements, so the inserted "<br/>" and "&nbsp;" are not
      // escaped again.
      if (text != null)
        node.SetReturnValue(shell, HttpUtility.HtmlEncode(text).Replace("\r\n", "<br/>").Replace(" ", "&nbsp;"));
      else
        node.SetReturnValue(shell, "");
      return WELVINIAReturn.Continue;
    }
  }
}
