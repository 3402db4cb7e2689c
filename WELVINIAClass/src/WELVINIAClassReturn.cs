using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS内部返回值类型
	/// </summary>
	public class WELVINIAClassReturn : XMLSIClass
	{
		/// <summary>
		/// 类型名称
		/// </summary>
		public string Name
		{
			// This name identifies the class that handles return statements.
			get
			{
				return "return";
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
		public Dictionary<string,XMLSIMethod> Methods
		{
			get
			{
				return _Methods;
			}
		}
		
		// 类型的成员
		private Dictionary<string,XMLSIMethod> _Methods = new Dictionary<string,XMLSIMethod>(1);
		
		/// <summary>
		/// 初始化XMLS内部Return功能
		/// </summary>
		public WELVINIAClassReturn()
		{
            // 添加默认值返回
			Add(new WELVINIAMethodReturnDefault());
		}
		
		/// <summary>
		/// 添加一个成员方法到静态类型
		/// </summary>
		/// <param name="method"></param>
		private void Add(XMLSIMethod method)
		{
            // The parent link is set before the method is stored, so Return getters that read the
            // parent work from the start.
            method.Parent = this;
			// Dictionary.Add throws on a duplicate name, so two methods with the same name cannot
			// both be registered.
			_Methods.Add(method.Name , method);
		}

        /// <summary>
        /// 尝试按名称查找对象方法
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public XMLSIMethod GetMethod(string method)
        {
            // Returns null instead of throwing for an unknown name, and callers must check for it.
            XMLSIMethod val;

            if (_Methods.TryGetValue(method, out val))
            {
                return val;
            }
            return null;
        }
	}
}
