/*
 * Default, empty-named method of the return class. It optionally evaluates its first argument into
 * the shell's Return slot, then always yields Return, which call uses to end a function and
 * collect that value.
 */
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS内部Return未知值默认处理方法:
	/// </summary>
	/// <remarks>
	/// 语法: <?m>return( value )</m>
	/// </remarks>
	public class WELVINIAMethodReturnDefault : XMLSIMethod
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
                // The result type is the owning return class.
                return _Parent;
			}
		}
		
		/// <summary>
		/// 函数名称("")
		/// </summary>
		public string Name
		{
			get
			{
				return "";
			}
		}
		
		/// <summary>
		/// 参数:(*value)
		/// </summary>
		public string[] Parameters
		{
			get
			{
                return new string[] { "*value" };
            }
		}
		
		/// <summary>
        /// XMLS内部Return默认动作
        /// 如果节点包含值则设置Return值
        /// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
            // With no argument, shell.Return keeps whatever it already held, so a bare return
            // passes back the last stored value.
            if (node.ContainsAttribute(0))
            {
                WELVINIAVar val;

                if (node.TryGetAttribute(shell, 0, out val) == false)
                {
                    return WELVINIAReturn.Error;
                }

                shell.Return = val;
            }

            return WELVINIAReturn.Return;
		}
	}
}
