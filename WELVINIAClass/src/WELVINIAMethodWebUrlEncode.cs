/*
 * Script method "urlEncode" percent-encodes the string from attribute 0. It uses the encoding
 * named in the optional attribute 1, or HttpUtility's UTF-8 default when that attribute is absent.
 */
using System;
using System.Text;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebUrlEncode : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "urlEncode"; } }
    public string[] Parameters { get { return new string[] { "url", "*encode" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string url;
      if (!node.TryGetAttribute(shell, 0, out url))
        return WELVINIAReturn.Error;

      // The marked "*encode" parameter is optional, so its presence is checked before it is read.
      if (node.ContainsAttribute(1))
      {
        string encode;
        // The name goes to Encoding.GetEncoding, which throws ArgumentException for a name it does
        // not know.
        if (!node.TryGetAttribute(shell, 1, out encode))
          return WELVINIAReturn.Error;
        // For example, "a b&c" becomes "a+b%26c": a space turns into a plus sign and reserved
        // characters into percent codes.
        node.SetReturnValue(shell, HttpUtility.UrlEncode(url, Encoding.GetEncoding(encode)));
      }
      else
        node.SetReturnValue(shell, HttpUtility.UrlEncode(url));
      return WELVINIAReturn.Continue;
    }
  }
}
