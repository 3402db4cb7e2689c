/*
 * System method 'string', which returns the node's raw Value typed as String, with no template
 * expansion or variable lookup, unlike eval and set.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型方法:string
	/// 返回字符串
	/// </summary>
	public class WELVINIAMethodSystemString : XMLSIMethod
	{
		private XMLSIClass _Parent;
		
		public XMLSIClass Parent
		{
			get
			{
				return _Parent;
			}
			set
			{
                _Parent = value;
            }
		}
		
		public XMLSIClass Return
		{
			get
			{
				return WELVINIAScript.String;
			}
		}
		
		/// <summary>
		/// 函数名称("string")
		/// </summary>
		public string Name
		{
			get
			{
				return "string";
			}
		}
		
		/// <summary>
		/// 参数:无
		/// </summary>
		public string[] Parameters
		{
			get
			{
                return null;
            }
		}
		
		/// <summary>
		/// 返回字符串
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            // Value is passed on exactly as it is, so empty text stays empty and this method never
            // reports an error.
            node.SetReturnValue(shell, node.Value);
            return WELVINIAReturn.Continue;
		}
	}
}
