/*
 * Exposes the script class "regex" with the same name lookup as the other script classes. Its
 * method table starts empty and nothing in this class adds to it, so GetMethod returns null for
 * every name unless a caller fills Methods from outside.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Script class "regex". No file names a method of it, so it holds none.
    /// </summary>
    public class WELVINIAClassRegex : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "regex";
            }
        }
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>();
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }
        /// <summary>
        /// TryGetValue throws ArgumentNullException for a null name instead of returning null.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod func;
            if (this._Methods.TryGetValue(method, out func))
            {
                return func;
            }
            return null;
        }
    }
}
