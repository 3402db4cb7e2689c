/*
 * Holds the one script method of the class named "while", a WELVINIAMethodWhileDefault, and looks
 * methods up by their Name through GetMethod.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAClassWhile : XMLSIClass
  {
    public string Name { get { return "while"; } }
    public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
    public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }
    private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(1);

    public WELVINIAClassWhile()
    {
      Add(new WELVINIAMethodWhileDefault());
    }

    private void Add(XMLSIMethod method)
    {
      // Parent is set before storing so the method points back to this class; Dictionary.Add
      // throws if two methods share a Name.
      method.Parent = this;
      _Methods.Add(method.Name, method);
    }

    public XMLSIMethod GetMethod(string method)
    {
      XMLSIMethod _method;
      // An unknown name gives null, not an exception, so callers must check the result.
      if (_Methods.TryGetValue(method, out _method))
        return _method;
      return null;
    }
  }
}
