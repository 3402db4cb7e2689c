/*
 * System method 'eval', which expands the node's Value as an inline template and returns the
 * expanded text.
 */
using System;
using System.Text;
using WELVINIA;

namespace WELVINIAClass
{
	/// <summary>
	/// XMLS静态类型方法:eval
    /// eval 函数 WELVINIA Inline解析
	/// </summary>
    /// <remarks>
    /// 语法: <?m>[format].eval()</m>
    /// </remarks>
	public class WELVINIAMethodSystemEval : XMLSIMethod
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
		/// 函数名称("eval")
		/// </summary>
		public string Name
		{
			get
			{
				return "eval";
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
        /// eval 函数 WELVINIA Inline解析
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            // The parsed template is cached in node.Tag, so parsing happens only on the first run;
            // a Tag holding any other type is replaced.
            WELVINIATextFormat format = node.Tag as WELVINIATextFormat;

            if (format == null)
            {
                format = new WELVINIATextFormat(node.Value);
                node.Tag = format;
            }

            StringBuilder sb = new StringBuilder();

            // Output goes into a new StringBuilder on each run; if the expansion does not return
            // Continue, that result is passed back and no value is set.
            WELVINIAReturn res = format.Run(shell, node, sb);

            if (res != WELVINIAReturn.Continue)
            {
                return res;
            }

            // The StringBuilder itself becomes the return value, not a string copied from it.
            node.SetReturnValue(shell, sb);
            
            return WELVINIAReturn.Continue;
		}
	}
}
