/*
 * Fallback method of the system class. When a node has no method bound yet, it resolves one from a
 * named shell variable or from the shell's Return value, then hands the node to
 * WELVINIAScript.Process.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态系统未知值默认处理方法
	/// </summary>
	public class WELVINIAMethodSystemDefault : XMLSIMethod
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
				return WELVINIAScript.Null;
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
		/// 参数:无限制
		/// </summary>
		public string[] Parameters
		{
			get
			{
                return null;
            }
		}
		
		/// <summary>
        /// XMLS静态系统未知值默认处理逻辑:
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            // The method that is found is stored on node.Method, so later runs of the same node
            // skip this lookup.
            if (node.Method == null)
            {
                if ((node.NodeType == WELVINIANodeType.RefMethod) || (node.NodeType == WELVINIANodeType.URef))
                {
                    WELVINIAVar val;
                    
                    // For RefMethod and URef nodes, Ref names a shell variable and Value names the
                    // method on it; an unknown variable leaves Method null and leads to the Define
                    // error below.
                    if(shell.Var.TryGetValue(node.Ref , out val))
                    {
                        node.Method = val.GetMethod(node.Value);
                    }

                    if (node.Method == null)
                    {
                        return shell.ThrowError(node, WELVINIAErrorType.Define , node.Ref);
                    }
                }
                else if (node.NodeType == WELVINIANodeType.RefReturn)
                {
                    // For RefReturn, the method is looked up on the current shell.Return, and a
                    // miss reports the method name rather than a reference.
                    node.Method = shell.Return.GetMethod(node.Value);

                    if (node.Method == null)
                    {
                        return shell.ThrowError(node, WELVINIAErrorType.Define, node.Value);
                    }
                }
            }
            // Nodes of other types, and nodes whose method is already bound, reach Process without
            // any lookup.
            return WELVINIAScript.Process(shell, node);
		}
	}
}
