/*
 * Defines the kinds a class can be and the contract of a class: a name, a kind, and methods found
 * by name.
 */
using System;
using System.Collections.Generic;

namespace WELVINIA
{
    public enum WELVINIAClassType
    {
        Method,
        Compare,
        Jump,
        CompareJump
    }

    public interface XMLSIClass
    {
        string Name { get; }

        WELVINIAClassType Type { get; }

        Dictionary<string, XMLSIMethod> Methods { get; }

        XMLSIMethod GetMethod(string Name);
    }
}
