/*
 * Groups the arithmetic script methods under the class name "calculate". The constructor builds a
 * name-keyed table of six method objects and sets each one's Parent to this class, and GetMethod
 * resolves a requested name against that table.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassCalculate : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "calculate"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(6);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassCalculate()
        {
            Add(new WELVINIAMethodCalculateDefault());
            Add(new WELVINIAMethodCalculateAddition());
            Add(new WELVINIAMethodCalculateDivision());
            Add(new WELVINIAMethodCalculateMod());
            Add(new WELVINIAMethodCalculateMultiplication());
            Add(new WELVINIAMethodCalculateSubtraction());
        }

        /// <summary>
        /// A second method with the same Name makes Add throw, so construction fails on duplicates.
        /// </summary>
        void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// An unknown name returns null rather than throwing, while a null name makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public XMLSIMethod GetMethod(String method)
        {
            XMLSIMethod value;
            return _Methods.TryGetValue(method, out value) ? value : null;
        }
    }
}
