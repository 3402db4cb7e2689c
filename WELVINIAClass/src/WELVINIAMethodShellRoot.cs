/*
 * Shell method 'root', taking no arguments, which returns the ROOT value of the environment's
 * Location as a string-typed result.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型集合方法:系统对象
    /// 获取当前程序集的根名称
	/// </summary>
	public class WELVINIAMethodShellRoot : XMLSIMethod
	{
		// 方法的基本数据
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
		/// 函数名称("root")
		/// </summary>
		public string Name
		{
			get
			{
				return "root";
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
        /// 获取当前程序集的根名称
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // ROOT is read again on every call, so any change to the location shows up at once;
            // nothing is cached on the node.
            node.SetReturnValue(shell, shell.Environ.Location.ROOT);
            return WELVINIAReturn.Continue;
        }
	}
}
