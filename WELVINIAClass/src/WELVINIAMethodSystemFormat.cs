/*
 * System method 'format', which returns the node's Value as a parsed WELVINIATextFormat template
 * without running it, so it can be expanded later.
 */
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型方法:format
	/// 返回XMLS解析模板
	/// </summary>
	public class WELVINIAMethodSystemFormat : XMLSIMethod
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
                return WELVINIAScript.Format;
			}
		}
		
		/// <summary>
		/// 函数名称("format")
		/// </summary>
		public string Name
		{
			get
			{
				return "format";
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
        /// 返回XMLS解析模板
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
		public WELVINIAReturn Execute(WELVINIAShell shell,WELVINIANode node)
		{
            // Uses the same node.Tag caching as eval, so each node parses its template once and
            // hands out that same instance on every later run.
            WELVINIATextFormat val = node.Tag as WELVINIATextFormat;

            if (val == null)
            {
                val = new WELVINIATextFormat(node.Value);
                node.Tag = val;
            }

            node.SetReturnValue(shell, val);

            return WELVINIAReturn.Continue;
		}
	}
}
