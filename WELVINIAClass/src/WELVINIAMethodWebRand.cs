/*
 * Script method "rand" returns a random string from the WELVINIAHelper generators. Attribute 0
 * gives its length and the type name in attribute 1 picks the generator.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAMethodWebRand : XMLSIMethod
  {
    private XMLSIClass _Parent;
    public XMLSIClass Parent { get { return _Parent; } set { _Parent = value; } }
    public XMLSIClass Return { get { return WELVINIAScript.String; } }
    public string Name { get { return "rand"; } }
    public string[] Parameters { get { return new string[] { "length", "type" }; } }
    
    public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
    {
      int length;
      if (!node.TryGetAttribute(shell, 0, out length))
        return WELVINIAReturn.Error;

      string result;
      string type;
      // Attribute 1 must be readable, or the call ends with Error.
      if (!node.TryGetAttribute(shell, 1, out type))
        return WELVINIAReturn.Error;
      // Only "char" and "code" pick other generators. "num", any other name and a null type all go
      // to RndNum, so a misspelled type quietly gives the num form.
      switch (type)
      {
        case "char": result = WELVINIAHelper.RndChar(length); break;
        case "code": result = WELVINIAHelper.RndCode(length); break;
        case "num": default: result = WELVINIAHelper.RndNum(length); break;
      }
      node.SetReturnValue(shell, result);
      return WELVINIAReturn.Continue;
    }
  }
}
