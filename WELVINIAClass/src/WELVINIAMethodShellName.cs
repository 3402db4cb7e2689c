/*
 * Shell method 'name', which converts a name through an application's ConvertName. It uses the
 * current application, or the application registered under the second argument's name when that
 * argument is given.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型集合方法:系统对象
	/// 返回当前路径的名称
	/// </summary>
	/// <remarks>
	/// 语法: <?m>[shell].name( single [,app])</m>
	/// [app]此参数可以指向另外一个应用程序名
	/// </remarks>
	public class WELVINIAMethodShellName : XMLSIMethod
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
		/// 函数名称("name")
		/// </summary>
		public string Name
		{
			get
			{
				return "name";
			}
		}
		
		/// <summary>
		/// 参数:(name)
		/// </summary>
		public string[] Parameters
		{
			get
			{
                return new string[] { "name" };
            }
		}
		
        /// <summary>
        /// 返回当前路径的名称
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
            string name;

            // Argument 0 is required, and failing to read it returns Error before any application
            // is chosen.
            if (node.TryGetAttribute(shell, 0, out name) == false)
            {
                return WELVINIAReturn.Error;
            }

            WELVINIAApp app;

            if (node.ContainsAttribute(1))
            {
                string appName;
                if (node.TryGetAttribute(shell, 1, out appName) == false)
                {
                    return WELVINIAReturn.Error;
                }
                // An unknown application name is reported as a Define error carrying that name;
                // there is no fallback to the current application.
                app = shell.Environ.GetApp(appName);
                if (app == null)
                {
                    return shell.ThrowError(node, WELVINIAErrorType.Define, appName);
                }
            }
            else
            {
                app = shell.Environ.GetApp();
            }

            // The result is exactly what ConvertName produces, with no further formatting here.
            node.SetReturnValue(shell,app.ConvertName(name));
            return WELVINIAReturn.Continue;
		}
	}
}
