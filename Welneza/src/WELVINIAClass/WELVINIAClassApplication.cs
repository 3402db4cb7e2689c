/*
 * Registers two script methods under the class name "application" and looks them up by name. The
 * constructor hands each method to Add, which sets this object as the method's Parent and keys it
 * by the method's own Name. GetMethod returns null for any unregistered name instead of throwing.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Script class "application": the desktop program's own commands, open and ftpManager.
    /// </summary>
    public class WELVINIAClassApplication : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "application";
            }
        }
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }
        /// <summary>
        /// The capacity of 2 matches the two methods the constructor adds; more entries would still
        /// fit.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(2);
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        public WELVINIAClassApplication()
        {
            this.Add(new WELVINIAMethodApplicationOpen());
            this.Add(new WELVINIAMethodApplicationFtpManager());
        }
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws if two methods report the same Name.
            this._Methods.Add(method.Name, method);
        }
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
