/*
 * Shell method 'mode', which reports the install mode held in the environment's Location and can
 * also change it.
 */
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型集合方法:系统对象
    /// 获取或设置当前安装模式
	/// </summary>
	public class WELVINIAMethodShellMode : XMLSIMethod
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
                return _Parent;
			}
		}
		
		/// <summary>
		/// 函数名称("mode")
		/// </summary>
		public string Name
		{
			get
			{
				return "mode";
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
        /// 获取或设置当前安装模式
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            // The current mode's name is stored as the return value before any change, so
            // mode('Edit') returns the mode that was in force before the switch.
            node.SetReturnValue(shell, shell.Environ.Location.Mode.ToString());

            if (node.ContainsAttribute(0))
            {
                string val;

                if (node.TryGetAttribute(shell, 0, out val) == false)
                {
                    return WELVINIAReturn.Error;
                }

                // Matching is exact and case-sensitive, so any other text, such as 'edit', leaves
                // the mode unchanged and the call still returns Continue.
                switch (val)
                {
                    case "Edit":
                        shell.Environ.Location.Mode = WELVINIAMode.Edit;
                        break;
                    case "Virtual":
						shell.Environ.Location.Mode = WELVINIAMode.Virtual;
						break;
					case "Standard":
						shell.Environ.Location.Mode = WELVINIAMode.Standard;
						break;
                }
            }
            return WELVINIAReturn.Continue;
		}
	}
}
