/*
 * Registers the static script class 'system' and its six methods: the empty-named default handler,
 * set, call, string, format and eval. Add sets each method's Parent to this class before storing
 * it by Name, so set, which reports its Parent as its return type, resolves to 'system'. GetMethod
 * returns null for names that are not registered.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// XMLS静态类型
    /// </summary>
    public class WELVINIAClassSystem : XMLSIClass
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name
        {
            get
            {
                return "system";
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
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(6);

        /// <summary>
        /// 初始化XMLS静态类型
        /// </summary>
        public WELVINIAClassSystem()
        {
            // 添加默认处理方法
            Add(new WELVINIAMethodSystemDefault());
            Add(new WELVINIAMethodSystemSet());

            // 添加语法标准中的成员方法
            Add(new WELVINIAMethodSystemCall());
            Add(new WELVINIAMethodSystemString());
            Add(new WELVINIAMethodSystemFormat());
            Add(new WELVINIAMethodSystemEval());
        }

        /// <summary>
        /// 添加一个成员方法到静态类型
        /// </summary>
        /// <param name="method"></param>
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws on a duplicate, so names must be unique within this class;
            // this class and the shell class can both hold a 'call' because each has its own
            // dictionary.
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

            if (_Methods.TryGetValue(method, out val))
            {
                return val;
            }
            return null;
        }
    }
}
