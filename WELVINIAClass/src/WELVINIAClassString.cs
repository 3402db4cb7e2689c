/*
 * Registers the script type named "string" and its member methods. The constructor creates one
 * instance of each string method, points it back to this type and keys it by the method's own
 * Name. Callers then resolve a method by name through GetMethod. The dictionary is filled once at
 * construction and only read afterwards.
 */
using WELVINIA;
using System.Collections.Generic;

namespace WELVINIAClass
{
    /// <summary>
    /// XMLS静态类型
    /// </summary>
    public class WELVINIAClassString : XMLSIClass
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name
        {
            get
            {
                return "string";
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }

        /// <summary>
        /// 成员方法集合
        /// </summary>
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        // 类型的成员
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(21);

        /// <summary>
        /// 初始化XMLS静态类型
        /// </summary>
        public WELVINIAClassString()
        {
            // 添加标准集合方法
            Add(new WELVINIAMethodStringAppend());
            Add(new WELVINIAMethodStringDefault());
            Add(new WELVINIAMethodStringEndsWith());
            Add(new WELVINIAMethodStringIndexOf());
            Add(new WELVINIAMethodStringLastIndexOf());
            Add(new WELVINIAMethodStringLength());
            Add(new WELVINIAMethodStringRemove());
            Add(new WELVINIAMethodStringReplace());
            Add(new WELVINIAMethodStringSplit());
            Add(new WELVINIAMethodStringStartsWith());
            Add(new WELVINIAMethodStringSubIndexOf());
            Add(new WELVINIAMethodStringSubLastOf());
            Add(new WELVINIAMethodStringSubstring());
            Add(new WELVINIAMethodStringToLower());
            Add(new WELVINIAMethodStringToUpper());
            Add(new WELVINIAMethodStringTrim());
            Add(new WELVINIAMethodStringTrimEnd());
            Add(new WELVINIAMethodStringTrimStart());
            Add(new WELVINIAMethodStringJoin());
            Add(new WELVINIAMethodStringIsEmpty());
            Add(new WELVINIAMethodStringSubBetweenOf());

        }

        /// <summary>
        /// 添加一个成员方法到静态类型
        /// </summary>
        /// <param name="method"></param>
        private void Add(XMLSIMethod method)
        {
            // Parent is set before the method is stored, so every method reachable from Methods or
            // GetMethod refers back to this type.
            method.Parent = this;
            // Dictionary.Add throws if two methods report the same Name, so each registered method
            // must have a distinct name.
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// 尝试按名称查找对象方法
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod val;

            // TryGetValue lets an unknown name yield null instead of throwing, so callers must
            // test the result for null.
            if (_Methods.TryGetValue(method, out val))
            {
                return val;
            }
            return null;
        }
    }
}
