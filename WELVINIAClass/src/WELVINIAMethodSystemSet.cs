/*
 * System method 'set', which turns a node into a value: a Variable node yields the named shell
 * variable, and any other node type yields its literal Value.
 */
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态集合方法:无名方法
    /// 设置指定直接量或变量返回值
	/// </summary>
	public class WELVINIAMethodSystemSet : XMLSIMethod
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
		/// 函数名称("set")
		/// </summary>
		public string Name
		{
			get
			{
				return "set";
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
        /// 设置指定直接量或变量返回值
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            if (node.NodeType == WELVINIANodeType.Variable)
            {
                WELVINIAVar var;

                // The variable is looked up by the node's Value; a name not defined in this shell
                // is a Define error carrying that name.
                if (shell.Var.TryGetValue(node.Value, out var))
                {
                    node.SetReturnValue(shell, var);
                    return WELVINIAReturn.Continue;
                }
                else
                {
                    return shell.ThrowError(node, WELVINIAErrorType.Define, node.Value);
                }
            }
            else
            {
                // Other node types involve no lookup, so the literal Value passes through
                // unchanged and this branch has no error path.
                node.SetReturnValue(shell, node.Value);
                return WELVINIAReturn.Continue;
            }
		}
	}
}
