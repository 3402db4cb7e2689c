/*
 * Shell method 'app', taking no arguments, which sets the node's return value to the App string of
 * the environment's current application.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型集合方法:系统对象
    /// 获取当前程序集的应用程序名
	/// </summary>
	public class WELVINIAMethodShellApp : XMLSIMethod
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
		/// 函数名称("app")
		/// </summary>
		public string Name
		{
			get
			{
				return "app";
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
        /// 获取当前程序集的应用程序名
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Uses the parameterless GetApp, the same current-application lookup that name falls
            // back to when it gets no second argument.
            node.SetReturnValue(shell , shell.Environ.GetApp().App);
            return WELVINIAReturn.Continue;
        }
	}
}
