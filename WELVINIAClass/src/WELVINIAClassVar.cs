/*
 * Holds the three script methods of the class named "var": the default one, "to" and "get".
 * GetMethod looks them up by their Name.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
  public class WELVINIAClassVar : XMLSIClass
  {
    public string Name { get { return "var"; } }
    public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
    public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }
    private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(3);

    public WELVINIAClassVar()
    {
      Add(new WELVINIAMethodVarDefault());
      Add(new WELVINIAMethodVarTo());
      Add(new WELVINIAMethodVarGet());
    }

    private void Add(XMLSIMethod method)
    {
      // Parent is set before storing so each method points back to this class; Dictionary.Add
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
