/*
 * Turns a page template into the child nodes of a new Html function registered under Main. One
 * left-to-right scan copies plain text into Value nodes; at each tag, script block or link
 * attribute it flushes the pending text and adds one typed node. The WELVINIAParse instance shares
 * the same Method table, so functions declared in scripts and the generated inline script
 * functions are stored beside Main. `last` marks the start of text not yet emitted, and `i` jumps
 * past each consumed construct. It returns null on success or the parser's error on the first
 * failure.
 */
using System;
using System.Collections.Generic;

namespace WELVINIA
{
	/// <summary>
	/// 页面模板解析：文本为 Value 节点；{@var}、{$call()} 为 Variable、Method 节点，
	/// {#cmd(args)} 为 Command，{*field} 为 Symbol，{~link} 和 href/src/background 中
	/// 指向 .html、.welvinia 的链接为 Path；{% ... %} 的内容是脚本，
	/// 其中的函数加入 Method，语句成为一个内联函数 (Script 节点)。
	/// </summary>
	public partial class WELVINIAHtml
	{
		public unsafe WELVINIAError Parse(string file, string text)
		{
			WELVINIAFunction function = new WELVINIAFunction();
			function.Type = WELVINIAFunctionType.Html;
			function.FileName = file;
			function.Node = new WELVINIANode(function);
			function.Node.Chlidren = new List<WELVINIANode>();
			Method[Main] = function;

			List<WELVINIANode> items = function.Node.Chlidren;
			WELVINIAParse parse = new WELVINIAParse(Location, file, text);
			parse.Method = Method;
			int last = 0;

			// The text is pinned so IsHtmlAttribute and GetConvertType can scan it by pointer,
			// with pEnd as their bound.
			fixed (char* sp = text)
			{
				char* pEnd = sp + text.Length;
				for (int i = 0; i < text.Length; i++)
				{
					char c = text[i];
					// A backslash before '{' is dropped: text up to it is flushed and last moves
					// to the '{', which the loop then steps over, so the brace stays literal text
					// and never opens a tag.
					if (c == '\\' && i + 1 < text.Length && text[i + 1] == '{')
					{
						AddValue(function, text, last, i);
						last = ++i;
					}
					else if (c == '{' && i + 1 < text.Length && text[i + 1] == '%')
					{
						// {% ... %} 是脚本，"%\}" 为转义
						int begin = i + 2;
						int end = begin;
						// Finds the first "%}" not preceded by a backslash; for each escaped one
						// the next search starts one character later.
						while ((end = text.IndexOf("%}", end)) > 0 && text[end - 1] == '\\')
							end++;
						WELVINIANode item = new WELVINIANode(function.Node);
						item.Position = i;
						if (end < 0)
							return Error(parse, WELVINIAErrorType.Match, item);
						AddValue(function, text, last, i);
						WELVINIAFunction script = new WELVINIAFunction();
						script.Type = WELVINIAFunctionType.Sub;
						script.FileName = file;
						script.Position = begin;
						script.Node = new WELVINIANode(script);
						script.Node.Position = begin;
						item.NodeType = WELVINIANodeType.Script;
						// The script body becomes its own Sub function under a generated name, and
						// the Script node only refers to it by that name.
						item.Ref = GetUniqueName();
						Method[item.Ref] = script;
						if (!parse.Parse(script.Node, begin, end, WELVINIANodeType.Script))
							return parse.Error;
						items.Add(item);
						// last skips both closing characters, and i lands on the '}' so the loop's
						// increment continues after it.
						last = end + 2;
						i = end + 1;
					}
					else if (c == '{' && i + 1 < text.Length && "@$#*~".IndexOf(text[i + 1]) >= 0)
					{
						int end = i;
						while ((end = text.IndexOf('}', end)) > 0 && text[end - 1] == '\\')
							end++;
						WELVINIANode item = new WELVINIANode(function.Node);
						item.Position = i;
						if (end < 0)
							return Error(parse, WELVINIAErrorType.Match, item);
						AddValue(function, text, last, i);
						// Only the '#', '*' and '~' cases use the decoded text; '@' and '$'
						// reparse the raw range through the script parser, which fails if text
						// remains before end.
						string value = WELVINIAEncode.DecodeTagChar(text.Substring(i + 2, end - i - 2));
						switch (text[i + 1])
						{
							case '@':
								item.NodeType = WELVINIANodeType.Variable;
								if (!parse.Parse(item, i + 2, end, WELVINIANodeType.Variable))
									return parse.Error;
								break;
							case '$':
								item.NodeType = WELVINIANodeType.Method;
								if (!parse.Parse(item, i + 2, end, WELVINIANodeType.Method))
									return parse.Error;
								break;
							case '#':
								WELVINIACommand command = new WELVINIACommand(value);
								command.Code = WELVINIACommandMethod.GetTextMethodCode(command.Name);
								item.NodeType = WELVINIANodeType.Command;
								item.Tag = command;
								break;
							case '*':
								item.NodeType = WELVINIANodeType.Symbol;
								item.Value = value;
								break;
							default:
								item.NodeType = WELVINIANodeType.Path;
								item.Tag = new WELVINIAPath(file, value);
								break;
						}
						items.Add(item);
						last = end + 1;
						i = end;
					}
					else if (c == ' ')
					{
						// A space may start a link attribute; a nonzero length is the offset from
						// the space to where the link value starts, and the value runs up to the
						// next double quote.
						int length = IsHtmlAttribute(sp + i, pEnd);
						if (length == 0)
							continue;
						int begin = i + length;
						int end = text.IndexOf('"', begin);
						if (end < 0)
							continue;
						int pos, nCx;
						int type = GetConvertType(sp + begin, pEnd, out pos, out nCx);
						string url = text.Substring(begin, end - begin);
						// Only the part before the first '&' or '?' is checked for the extension,
						// e.g. "list.welvinia?id=3" gives "list.welvinia".
						string page = url.Split('&', '?')[0];
						// Type 2, or type 4 with a .welvinia page, turns the link into a Path
						// node; any other link stays in the surrounding text.
						if (type == 2 || (type == 4 && page.EndsWith(".welvinia")))
						{
							AddValue(function, text, last, begin);
							WELVINIANode item = new WELVINIANode(function.Node);
							item.Position = begin;
							item.NodeType = WELVINIANodeType.Path;
							item.Tag = new WELVINIAPath(file, url);
							items.Add(item);
							// last = end keeps the closing quote as text, and i = end - 1 lets the
							// increment land on it.
							last = end;
							i = end - 1;
						}
					}
				}
			}
			// Flushes whatever text follows the last construct.
			AddValue(function, text, last, text.Length);
			return null;
		}

		private void AddValue(WELVINIAFunction function, string text, int begin, int end)
		{
			// Empty ranges, such as between two adjacent tags, add no node.
			if (end > begin)
			{
				WELVINIANode item = new WELVINIANode(function.Node);
				item.NodeType = WELVINIANodeType.Value;
				item.Position = begin;
				item.Value = text.Substring(begin, end - begin);
				function.Node.Chlidren.Add(item);
			}
		}

		private WELVINIAError Error(WELVINIAParse parse, WELVINIAErrorType type, WELVINIANode node)
		{
			// ThrowError records the error on the parser, so Parse can return it the same way it
			// returns errors from parse.Parse.
			parse.ThrowError(type, node);
			return parse.Error;
		}
	}
}
