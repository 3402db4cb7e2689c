/*
 * Script method "md5" hashes the string from attribute 0 with MD5 through
 * FormsAuthentication.HashPasswordForStoringInConfigFile and returns the hash as a hexadecimal
 * string.
 */
using System;
using System.Web.Security;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebMd5 : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "md5"; } }
    public string[] Parameters { get { return new string[] { "url" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      string url;
      if (!node.TryGetAttribute(shell, 0, out url))
        return WELVINIAReturn.Error;

      // The library call rejects a null input, so null is hashed as the empty string.
      if (url == null)
        url = string.Empty;
      // The result is always 32 hexadecimal characters, whatever the input length.
      node.SetReturnValue(shell, FormsAuthentication.HashPasswordForStoringInConfigFile(url, "MD5"));
      return WELVINIAReturn.Continue;
    }
  }
}
