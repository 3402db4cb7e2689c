/*
 * Turns script text into a tree of WELVINIANode objects by walking the text with a raw char
 * pointer and a shared cursor. Content holds the text, End its length, and Index is the cursor:
 * each parse method reads it on entry and leaves it on the first character it did not consume, so
 * callers chain calls by reading Index back. Load reads a file, fills Content and End, and then
 * calls Parse. Assignment values, argument lists and parenthesized arithmetic each have their own
 * method; '$' calls, '@' references and '.'/'[' member chains go to ParseMethod, ParseRef and
 * ParseRefer. ParseCompute passes its flat operand groups to MathNode, which uses IsHigh to give
 * '*', '/' and '%' priority over '+' and '-'. Errors are not thrown as exceptions: the ThrowError
 * overloads store the first one in Error and return false, and the parse methods pass that false
 * straight up.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Script.Serialization;
using System.IO;

namespace WELVINIA
{
    public partial class WELVINIAParse
    {
        /// <summary>
        /// 错误对象
        /// </summary>
        public WELVINIAError Error;
        /// <summary>
        /// 解析的文本内容
        /// </summary>
        private string Content;
        /// <summary>
        /// 解析位置
        /// </summary>
        private int Index;
        /// <summary>
        /// 文本结束位置
        /// </summary>
        private int End;

        /// <summary>
        /// Supplies ROOT, the folder prefix that Load puts before the script's file name.
        /// </summary>
        private WELVINIALocation Location;

        /// <summary>
	    /// 方法集合，不常使用的方法能够在解析中生成
	    /// </summary>
        public Dictionary<string,WELVINIAFunction> Method;
        /// <summary>
	    /// 当前方法
	    /// </summary>
        private WELVINIAFunction Current;

        /// <summary>
        /// 入口方法
        /// </summary>
        public string Main = "main";

        /// <summary>
        /// 当前解析文件名称
        /// </summary>
        public string FileName;

        /// <summary>
        /// 存在错误
        /// </summary>
        public bool IsError
        {
            get
            {
                // True once a ThrowError overload or a failed Load has stored an Error; nothing in
                // this class sets it back to null.
                if (Error == null)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="med">方法集合</param>
        public WELVINIAParse(WELVINIALocation xl, Dictionary<string, WELVINIAFunction> med)
        {
            // This overload sets no text, so Content stays null and End stays 0 until Load
            // supplies them.
            Method = med;
            Location = xl;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="content">方法格式脚本</param>
        public WELVINIAParse(WELVINIALocation xl, WELVINIAFunction function, string content)
        {
            Location = xl;
            Content = content;
            End = Content.Length;
            // Only this overload sets Current; the other constructors leave it null.
            Current = function;
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="content">脚本</param>
        public WELVINIAParse(WELVINIALocation xl, string content)
        {
            // Method stays null with this overload, and so does FileName.
            Location = xl;
            Content = content;
            End = Content.Length;
        }

        /// <summary>
        /// Same as the two-argument text overload, but it also records FileName, which Load
        /// otherwise sets.
        /// </summary>
        public WELVINIAParse(WELVINIALocation xl, string fileName, string content)
        {
            Location = xl;
            Content = content;
            End = Content.Length;
            FileName = fileName;
        }

        /// <summary>
        /// 加载脚本
        /// </summary>
        public void Load(string fileName)
        {
            FileName = fileName;
            // The path is ROOT, then the name, then the global script extension; for ROOT
            // "scripts/" and name "home" it starts "scripts/home". GetMapPath then maps that path
            // before it is opened.
            string s = Location.ROOT+fileName + WELVINIAGlobal.Extension;
            string media = "";
            try
            {
                // Any failure while opening or reading, such as a missing file, becomes an IO
                // error carrying the exception's message. Content is then left as it was and Parse
                // is not run.
                StreamReader sr = File.OpenText(WELVINIAHelper.GetMapPath(s));
                media = sr.ReadToEnd();
                sr.Close();
            }
            catch (Exception e)
            {
                Error = new WELVINIAError(WELVINIAErrorType.IO, e.Message);
                return;
            }
            // Content and End are replaced together before Parse runs, since the parse methods
            // bound their pointer walks with End.
            Content = media;
            End = Content.Length;
            Parse();
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public bool ThrowError(WELVINIAErrorType errorType, WELVINIANode node)
        {
            // Only the first error is kept: later calls leave Error untouched, so the reported
            // error is the earliest one raised.
            if (Error == null)
            {
                int index = node.Position;
                Error = new WELVINIAError();
                Error.Node = node;
                // The description is up to 20 characters of source starting at the node. With a
                // Content length of 100, Position 50 gives characters 50–69 and Position 90 gives
                // the last 10. Position 100 or more gives "Unfinished".
                if (index < Content.Length - 20)
                {
                    Error.Description = Content.Substring(index, 20);
                }
                else if (Content.Length - index > 0)
                {
                    Error.Description = Content.Substring(index);
                }
                else
                {
                    Error.Description = "Unfinished";
                }
                Error.Type = errorType;
            }
            // Always false, so a parse method can end with return ThrowError(...) and report
            // failure in one step.
            return false;
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="node"></param>
        /// <param name="errorPos"></param>
        /// <returns></returns>
        public bool ThrowError(WELVINIAErrorType errorType, WELVINIANode node, int errorPos)
        {
            if (Error == null)
            {
                Error = new WELVINIAError();
                // When the failure point lies after the node's start, the description is exactly
                // the text between them; Position 10 and errorPos 14 give characters 10–13.
                if (errorPos > node.Position)
                {
                    Error.Description = Content.Substring(node.Position, errorPos - node.Position);
                }
                else
                {
                    int index = node.Position;
                    if (index < Content.Length - 20)
                    {
                        Error.Description = Content.Substring(index, 20);
                    }
                    else if (Content.Length - index > 0)
                    {
                        Error.Description = Content.Substring(index);
                    }
                    else
                    {
                        Error.Description = "Unfinished";
                    }
                }
                // The node is moved to the failure point, so Error.Node.Position reports where
                // parsing stopped rather than where the node began.
                node.Position = errorPos;
                Error.Type = errorType;
                Error.Node = node;
            }
            return false;
        }

        /// <summary>
        /// 错误处理
        /// </summary>
        /// <param name="errorType"></param>
        /// <param name="node"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool ThrowError(WELVINIAErrorType errorType, WELVINIANode node, string msg)
        {
            if (Error == null)
            {
                // The caller's message is used as the description instead of a source snippet; as
                // in the other overloads, an earlier error is not replaced.
                Error = new WELVINIAError();
                Error.Node = node;
                Error.Description = msg;
                Error.Type = errorType;
            }
            return false;
        }

        /// <summary>
        /// 解析单方法
        /// </summary>
        /// <param name="parent">起始节点</param>
        /// <returns></returns>
        public unsafe bool ParseSingleMethod(WELVINIANode parent)
        {
            // Parses one method call starting at Index, plus any '.' or '[' access chain after it,
            // adding the call and each chain step to parent.Chlidren in source order.
            fixed (char* sp = Content)
            {
                char* pCur = sp + Index;
                if (parent.Chlidren == null)
                {
                    parent.Chlidren = new List<WELVINIANode>();
                }
                WELVINIANode n=new WELVINIANode(parent);
                // Position is taken before ParseMethod moves Index, so an error on this node
                // points at the start of the call.
                n.Position = Index;
                parent.Chlidren.Add(n);
                if (!ParseMethod(n, false))
                {
                    return false;
                }
                // pCur has to be rebuilt from Index because ParseMethod advances the shared
                // cursor, not this local pointer.
                pCur = sp + Index;
                while (*pCur == '.' || *pCur == '[')
                {
                    // A call that is followed by at least one access is retyped UMethod.
                    n.NodeType = WELVINIANodeType.UMethod;
                    WELVINIANode n1 = new WELVINIANode(n);
                    n1.Position = Index;
                    // The step node is constructed with n, yet it is stored in parent.Chlidren as
                    // a sibling after n. ParseParameter, by contrast, nests its steps under the
                    // head node.
                    parent.Chlidren.Add(n1);
                    // '.' is consumed here, while '[' is left at Index for ParseRefer to read.
                    if (*pCur == '.')
                    {
                        Index++;
                    }
                    if (!ParseRefer(n1))
                    {
                        return false;
                    }
                    pCur = sp + Index;
                }
                return true;
            }
        }

        /// <summary>
        /// 解析单引用
        /// </summary>
        /// <param name="parent">起始节点</param>
        /// <returns></returns>
        public unsafe bool ParseSingleRef(WELVINIANode parent)
        {
            // Follows the same flow as ParseSingleMethod, but the head is parsed by ParseRef; a
            // head followed by an access chain is still retyped UMethod here.
            fixed (char* sp = Content)
            {
                char* pCur = sp + Index;
                if (parent.Chlidren == null)
                {
                    parent.Chlidren = new List<WELVINIANode>();
                }
                WELVINIANode n = new WELVINIANode(parent);
                n.Position = Index;
                parent.Chlidren.Add(n);
                if (!ParseRef(n, false))
                {
                    return false;
                }
                // Re-read from Index because ParseRef moved the cursor.
                pCur = sp + Index;
                while (*pCur == '.' || *pCur == '[')
                {
                    n.NodeType = WELVINIANodeType.UMethod;
                    WELVINIANode n1 = new WELVINIANode(n);
                    n1.Position = Index;
                    parent.Chlidren.Add(n1);
                    if (*pCur == '.')
                    {
                        Index++;
                    }
                    if (!ParseRefer(n1))
                    {
                        return false;
                    }
                    pCur = sp + Index;
                }
                return true;
            }
        }

        /// <summary>
        /// Returns the first pointer at or after pCur that is not a space, CR, LF or tab, or pEnd
        /// when only blanks remain. It never reads at or past pEnd.
        /// </summary>
        private unsafe char* SkipBlank(char* pCur, char* pEnd)
        {
            while (pCur < pEnd)
            {
                if (*pCur == ' ' || *pCur == '\r' || *pCur == '\n' || *pCur == '\t')
                {
                    pCur++;
                }
                else
                {
                    return pCur;
                }
            }
            return pCur;
        }

        /// <summary>
        /// 解析参数列表
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <returns></returns>
        public unsafe bool ParseParameter(WELVINIANode parent)
        {
            // Reads a comma-separated argument list from Index and appends one node per argument
            // to parent.Attribute. It returns true with Index on the ')' or ']' that ended the
            // list, or on the first character after a '$', '@' or '(' argument when that character
            // is not a comma.
            fixed (char* sp = Content)
            {
                char* pEnd = sp + End;
                char* pCur = sp + Index;
                while (pCur < pEnd)
                {
                    // '$' starts a method call argument. Index is set past the sigil before
                    // ParseMethod, so n.Position points at the name, not at '$'.
                    if (*pCur == '$') //解析函数
                    {
                        if (parent.Attribute == null)
                        {
                            parent.Attribute = new List<WELVINIANode>();
                        }
                        WELVINIANode n = new WELVINIANode(parent);
                        parent.Attribute.Add(n);
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        n.Position = Index;
                        if (!ParseMethod(n, false))
                        {
                            return false;
                        }
                        pCur = sp + Index;
                        // Chain steps here become children of the call node, and n.Ref records the
                        // name of the node that owns the argument list.
                        while (*pCur == '.' || *pCur == '[')
                        {
                            n.NodeType = WELVINIANodeType.UMethod;
                            WELVINIANode n1 = new WELVINIANode(n);
                            n.Ref = parent.Name;
                            n1.Position = Index;
                            if (n.Chlidren == null)
                            {
                                n.Chlidren = new List<WELVINIANode>();
                            }
                            n.Chlidren.Add(n1);
                            if (*pCur == '.')
                            {
                                Index++;
                            }
                            if (!ParseRefer(n1))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                        }
                        // A comma after the argument moves on to the next one; any other character
                        // ends the list and is left at Index for the caller.
                        if (sp[Index] == ',')
                        {
                            pCur = sp + Index + 1;
                            continue;
                        }
                        return true;
                    }

                    // '@' takes the same steps through ParseRef, and a reference with a chain is
                    // retyped URef.
                    if (*pCur == '@') //解析引用
                    {
                        if (parent.Attribute == null)
                        {
                            parent.Attribute = new List<WELVINIANode>();
                        }
                        WELVINIANode n = new WELVINIANode(parent);
                        parent.Attribute.Add(n);
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        n.Position = Index;
                        if (!ParseRef(n, false))
                        {
                            return false;
                        }
                        pCur = sp + Index;
                        while (*pCur == '.' || *pCur == '[')
                        {
                            n.NodeType = WELVINIANodeType.URef;
                            WELVINIANode n1 = new WELVINIANode(n);
                            n.Ref = parent.Name;
                            n1.Position = Index;
                            if (n.Chlidren == null)
                            {
                                n.Chlidren = new List<WELVINIANode>();
                            }
                            n.Chlidren.Add(n1);
                            if (*pCur == '.')
                            {
                                Index++;
                            }
                            if (!ParseRefer(n1))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                        }
                        if (sp[Index] == ',')
                        {
                            pCur = sp + Index + 1;
                            continue;
                        }
                        return true;
                    }

                    // '(' starts an arithmetic argument. Index stays on the '(' itself, since
                    // ParseCompute opens its outermost group on that character.
                    if (*pCur == '(')
                    {
                        if (parent.Attribute == null)
                        {
                            parent.Attribute = new List<WELVINIANode>();
                        }
                        WELVINIANode n = new WELVINIANode(parent);
                        n.NodeType = WELVINIANodeType.Method;
                        parent.Attribute.Add(n);
                        Index = Convert.ToInt32(pCur - sp);
                        if (!ParseCompute(n))
                        {
                            return false;
                        }
                        pCur = sp + Index;
                        if (sp[Index] == ',')
                        {
                            pCur = sp + Index + 1;
                            continue;
                        }
                        return true;
                    }

                    // Any other character starts a literal, and its Position is the literal's own
                    // first character.
                    if (parent.Attribute == null)
                    {
                        parent.Attribute = new List<WELVINIANode>();
                    }
                    WELVINIANode node = new WELVINIANode(parent);
                    node.Position = Convert.ToInt32(pCur - sp);
                    parent.Attribute.Add(node);

                    //解析变量
                    char* tp = pCur + 1;
                    // A '[' followed by '#', '"' or a single quote opens a bracketed literal. It
                    // can hold commas and ')' freely, because it ends only at the same quote
                    // followed by ']'.
                    if (*pCur == '[')
                    {
                        if (*tp == '#' || *tp == '"' || *tp == '\'')
                        {
                            // The opening quote decides the node: '#' gets the system format
                            // method, '"' gets eval, and a single quote makes a plain string
                            // Value.
                            if (*tp == '#')
                            {
                                node.NodeType = WELVINIANodeType.Method;
                                node.Method = WELVINIAScript.System.GetMethod("format");
                            }
                            else if (*tp == '"')
                            {
                                node.NodeType = WELVINIANodeType.Method;
                                node.Method = WELVINIAScript.System.GetMethod("eval");
                            }
                            else
                            {
                                node.Method = WELVINIAScript.System.GetMethod("string");
                                node.NodeType = WELVINIANodeType.Value;
                            }
                            // Skips '[' and the quote, so the value starts at its first inner
                            // character.
                            pCur += 2;
                            for (char* ep = pCur; ep < pEnd; ep++)
                            {
                                // A backslash skips the next character, so an escaped quote does
                                // not end the value. The text is copied raw, escapes included.
                                if (*ep == '\\')
                                {
                                    ep++;
                                    continue;
                                }
                                // Example: ['a,b'] stores a,b. The closing quote must sit directly
                                // before ']'.
                                if (*(ep + 1) == ']' && *ep == *tp)
                                {
                                    node.Value = new String(pCur, 0, Convert.ToInt32(ep - pCur));
                                    pCur = ep + 2;
                                    // After the closing ']', a comma moves on to the next argument
                                    // and ')' or ']' ends the list. Anything else is a Match error
                                    // spanning from the literal's start to that character.
                                    if (*pCur == ',')
                                    {
                                        break;
                                    }
                                    else if (*pCur == ')' || *pCur == ']')
                                    {
                                        Index = Convert.ToInt32(pCur - sp);
                                        return true;
                                    }
                                    else
                                    {
                                        return ThrowError(WELVINIAErrorType.Match, node, Convert.ToInt32(pCur - sp));
                                    }
                                }
                            }
                            // After the comma break above, pCur sits on the comma, and this steps
                            // past it before the next argument.
                            pCur++;
                            continue;
                        }
                    }
                    // An unquoted literal is a string Value. Its text runs up to the next
                    // unescaped ',' or the ')' or ']' that closes the list.
                    node.Method = WELVINIAScript.System.GetMethod("string");
                    node.NodeType = WELVINIANodeType.Value;

                    char* cp = pCur;
                    // Example: for a,b) the first pass stores a and stops on the comma; the second
                    // stores b and returns with Index on ')'. An empty list () still yields one
                    // literal node, decoded from an empty range.
                    for (; cp < pEnd; cp++)
                    {
                        if (*cp == '\\')
                        {
                            cp++;
                            continue;
                        }
                        if (*cp == ')' || *cp == ']')
                        {
                            // The range is passed through DecodeChar, whereas bracketed literals
                            // are copied directly with new String.
                            node.Value = WELVINIAEncode.DecodeChar(pCur, cp);
                            Index = Convert.ToInt32(cp - sp);
                            return true;
                        }
                        if (*cp == ',')
                        {
                            node.Value = WELVINIAEncode.DecodeChar(pCur, cp);
                            pCur = cp;
                            break;
                        }
                    }

                    // Moves past the comma found above.
                    pCur++;
                }
                return true;
            }
        }

        /// <summary>
        /// 解析赋值
        /// </summary>
        /// <param name="parent">父节点</param>
        /// <returns></returns>
        public unsafe bool ParseAssignment(WELVINIANode parent)
        {
            // Parses the value to the right of an assignment, reading from Index. When parent is a
            // Variable node, the value is written into parent itself; otherwise a new node holding
            // it is added to parent.Attribute.
            fixed (char* sp = Content)
            {
                char* pEnd = sp + End;
                char* pCur = sp + Index;
                for (; pCur < pEnd; pCur++)
                {
                    if (*pCur == '$') //解析函数
                    {
                        // Skips the '$' so ParseMethod starts on the name.
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        if (parent.NodeType == WELVINIANodeType.Variable)
                        {
                            // ParseMethod fills the Variable node itself, so the variable and the
                            // call share one node.
                            if (!ParseMethod(parent, false))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                            while (*pCur == '.' || *pCur == '[')
                            {
                                // Chain steps after a call assigned to a variable are not nested.
                                // Each becomes a sibling in the variable's parent list, with the
                                // variable's name in both Name and Ref. That list must already
                                // exist, since it is not created here.
                                WELVINIANode node = new WELVINIANode(parent.Parent);
                                node.Name = parent.Name;
                                node.Ref = parent.Name;
                                node.Position = Index;
                                ((WELVINIANode)parent.Parent).Chlidren.Add(node);
                                if (*pCur == '.')
                                {
                                    Index++;
                                }
                                if (!ParseRefer(node))
                                {
                                    return false;
                                }
                                // The type is set after ParseRefer returns, so RefMethod is what
                                // each step ends up with.
                                node.NodeType = WELVINIANodeType.RefMethod;
                                pCur = sp + Index;
                            }
                        }
                        else
                        {
                            if (parent.Attribute == null)
                            {
                                parent.Attribute = new List<WELVINIANode>();
                            }
                            WELVINIANode node = new WELVINIANode(parent);
                            node.Position = Index;
                            parent.Attribute.Add(node);
                            if (!ParseMethod(node, false))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                            while (*pCur == '.' || *pCur == '[')
                            {
                                node.NodeType = WELVINIANodeType.UMethod;
                                WELVINIANode n1 = new WELVINIANode(node);
                                node.Ref = parent.Name;
                                n1.Position = Index;
                                if (node.Chlidren == null)
                                {
                                    node.Chlidren = new List<WELVINIANode>();
                                }
                                node.Chlidren.Add(n1);
                                if (*pCur == '.')
                                {
                                    Index++;
                                }
                                if (!ParseRefer(n1))
                                {
                                    return false;
                                }
                                pCur = sp + Index;
                            }
                        }
                        // Returns without checking for ';'. Index is left on the first character
                        // after the call or its chain.
                        return true;
                    }

                    if (*pCur == '@') //解析引用
                    {
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        if (parent.NodeType == WELVINIANodeType.Variable)
                        {
                            if (!ParseRef(parent, false))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                            while (*pCur == '.' || *pCur == '[')
                            {
                                // Here each step is constructed with the variable itself, while in
                                // the '$' branch it is constructed with the variable's parent. In
                                // both branches it is stored in the variable's parent list.
                                WELVINIANode node = new WELVINIANode(parent);
                                node.Name = parent.Name;
                                node.Ref = parent.Name;
                                node.Position = Index;
                                ((WELVINIANode)parent.Parent).Chlidren.Add(node);
                                if (*pCur == '.')
                                {
                                    Index++;
                                }
                                if (!ParseRefer(node))
                                {
                                    return false;
                                }
                                node.NodeType = WELVINIANodeType.RefMethod;
                                pCur = sp + Index;
                            }
                        }
                        else
                        {
                            if (parent.Attribute == null)
                            {
                                parent.Attribute = new List<WELVINIANode>();
                            }
                            WELVINIANode node = new WELVINIANode(parent);
                            node.Position = Index;
                            parent.Attribute.Add(node);
                            if (!ParseRef(node, false))
                            {
                                return false;
                            }
                            pCur = sp + Index;
                            while (*pCur == '.' || *pCur == '[')
                            {
                                node.NodeType = WELVINIANodeType.URef;
                                WELVINIANode n1 = new WELVINIANode(node);
                                node.Ref = parent.Name;
                                n1.Position = Index;
                                if (node.Chlidren == null)
                                {
                                    node.Chlidren = new List<WELVINIANode>();
                                }
                                node.Chlidren.Add(n1);
                                if (*pCur == '.')
                                {
                                    Index++;
                                }
                                if (!ParseRefer(n1))
                                {
                                    return false;
                                }
                                pCur = sp + Index;
                            }
                        }
                        return true;
                    }

                    // '(' hands the rest to ParseCompute, either into the Variable node directly
                    // or into a new Method node in the attributes. Index is not moved to the '('
                    // here, so ParseCompute starts from the Index this method was entered with.
                    if (*pCur == '(')
                    {
                        if (parent.NodeType == WELVINIANodeType.Variable)
                        {
                            return ParseCompute(parent);
                        }
                        if (parent.Attribute == null)
                        {
                            parent.Attribute = new List<WELVINIANode>();
                        }
                        WELVINIANode node = new WELVINIANode(parent);
                        node.NodeType = WELVINIANodeType.Method;
                        node.Position = Index;
                        parent.Attribute.Add(node);
                        return ParseCompute(node);

                    }

                    // pNode is the node that receives the literal: either the Variable itself or a
                    // new Value node in parent.Attribute.
                    WELVINIANode pNode = parent;
                    if (parent.NodeType != WELVINIANodeType.Variable)
                    {
                        if (parent.Attribute == null)
                        {
                            parent.Attribute = new List<WELVINIANode>();
                        }
                        pNode = new WELVINIANode(parent);
                        pNode.NodeType = WELVINIANodeType.Value;
                        pNode.Position = Index;
                        parent.Attribute.Add(pNode);
                    }

                    //解析变量
                    char* tp = pCur + 1;
                    // Bracketed literals use the same quote rules as in ParseParameter. However,
                    // the closing ']' must be followed directly by ';', which is left at Index;
                    // anything else is a Match error.
                    if (*pCur == '[')
                    {
                        if (*tp == '#' || *tp == '"' || *tp == '\'')
                        {
                            if (*tp == '#')
                            {
                                pNode.NodeType = WELVINIANodeType.Method;
                                pNode.Method = WELVINIAScript.System.GetMethod("format");
                            }
                            else if (*tp == '"')
                            {
                                pNode.NodeType = WELVINIANodeType.Method;
                                pNode.Method = WELVINIAScript.System.GetMethod("eval");
                            }
                            else
                            {
                                pNode.Method = WELVINIAScript.System.GetMethod("string");
                                pNode.NodeType = WELVINIANodeType.Value;
                            }
                            pCur += 2;
                            for (char* ep = pCur; ep < pEnd; ep++)
                            {
                                if (*ep == '\\')
                                {
                                    ep++;
                                    continue;
                                }
                                if (*(ep + 1) == ']' && *ep == *tp)
                                {
                                    pNode.Value = new String(pCur, 0, Convert.ToInt32(ep - pCur));
                                    pCur = ep + 2;
                                    if (*pCur == ';')
                                    {
                                        Index = Convert.ToInt32(pCur - sp);
                                        return true;
                                    }
                                    return ThrowError(WELVINIAErrorType.Match, pNode, Convert.ToInt32(pCur - sp));
                                }
                            }
                            continue;
                        }
                    }
                    // An unquoted value is a string Value running to the first unescaped ';'. For
                    // example, abc; stores abc with Index on the ';'.
                    pNode.Method = WELVINIAScript.System.GetMethod("string");
                    pNode.NodeType = WELVINIANodeType.Value;

                    char* cp = pCur;
                    for (; cp < pEnd; cp++)
                    {
                        if (*cp == '\\')
                        {
                            cp++;
                            continue;
                        }
                        if (*cp == ';')
                        {
                            pNode.Value = WELVINIAEncode.DecodeChar(pCur, cp);
                            Index = Convert.ToInt32(cp - sp);
                            return true;
                        }
                    }
                }
                // Reached when the text runs out before any branch has returned; the result is
                // still true.
                return true;
            }
        }

        /// <summary>
        /// Parses an arithmetic expression into nested group nodes, then turns the outermost group
        /// into an operator tree with MathNode. That tree becomes parent's only attribute, and the
        /// Calculate method with the empty name becomes parent.Method. Each operand or closed group
        /// holds, in its Tag, the operator that follows it.
        /// </summary>
        public unsafe bool ParseCompute(WELVINIANode parent)
        {
            // Root only holds the groups. Just its first child, the group opened by a leading '(',
            // is turned into the result.
            WELVINIANode Root = new WELVINIANode();
            Root.Chlidren = new List<WELVINIANode>();
            // pNode is the group being filled, and c is the last operand or closed group, which
            // receives the Tag of the next operator. c starts as Root, so an operator before any
            // operand tags Root.
            WELVINIANode pNode = Root, c = pNode;
            

            fixed (char* sp = Content)
            {
                char* pEnd = sp + End;
                char* pCur = sp + Index;
                // pBegin marks the start of the current group, so a '-' found there is read as a
                // sign, not as subtraction.
                char* pBegin = pCur;
                while (pCur < pEnd)
                {
                    if (*pCur == '(')
                    {
                        // The new group's Parent is the current group, and ')' follows that link
                        // to climb back up.
                        WELVINIANode node = new WELVINIANode(pNode);
                        node.Chlidren = new List<WELVINIANode>();
                        pNode.Chlidren.Add(node);
                        pNode = node;
                        c = pNode;
                        pBegin = pCur + 1;
                        pCur++;
                        continue;
                    }
                    if (*pCur == ')')
                    {
                        // The closed group becomes c, so an operator after ')' tags the group as a
                        // whole; in ((a+b)*c) the '*' goes on the inner group.
                        c = pNode;
                        pNode = (WELVINIANode)pNode.Parent;
                        // Closing the outermost group finishes the expression with Index just past
                        // ')', and any text after it is left for the caller.
                        if (pNode == Root)
                        {
                            pNode = MathNode(Root.Chlidren[0]);
                            pNode.Position = Index;
                            parent.Attribute = new List<WELVINIANode>();
                            parent.Attribute.Add(pNode);
                            parent.Method = WELVINIAScript.Calculate.GetMethod("");
                            Index = Convert.ToInt32(pCur - sp) + 1;
                            return true;
                        }
                        pCur++;
                        continue;
                    }
                    // ';' also finishes the expression, but here Index stays on the ';', leaving
                    // the statement end for the caller.
                    if (*pCur == ';')
                    {
                        pNode = MathNode(Root.Chlidren[0]);
                        pNode.Position = Index;
                        parent.Attribute = new List<WELVINIANode>();
                        parent.Attribute.Add(pNode);
                        parent.Method = WELVINIAScript.Calculate.GetMethod("");
                        Index = Convert.ToInt32(pCur - sp);
                        return true;
                    }
                    if (*pCur == '+')
                    {
                        c.Tag = WELVINIAScript.Calculate.GetMethod("+");
                        pCur++;
                        continue;
                    }
                    if (*pCur == '-')
                    {
                        // '-' is subtraction only when it is not at the group start and the
                        // character before it is not an operator. In (3*-2) it follows '*', so it
                        // falls through and becomes part of the operand -2.
                        if (pCur > pBegin && *(pCur - 1) != '+' && *(pCur - 1) != '-' && *(pCur - 1) != '*' && *(pCur - 1) != '/' && *(pCur - 1) != '%')
                        {
                            c.Tag = WELVINIAScript.Calculate.GetMethod("-");
                            pCur++;
                            continue;
                        }
                    }
                    if (*pCur == '*')
                    {
                        c.Tag = WELVINIAScript.Calculate.GetMethod("*");
                        pCur++;
                        continue;
                    }
                    if (*pCur == '/')
                    {
                        c.Tag = WELVINIAScript.Calculate.GetMethod("/");
                        pCur++;
                        continue;
                    }
                    if (*pCur == '%')
                    {
                        c.Tag = WELVINIAScript.Calculate.GetMethod("%");
                        pCur++;
                        continue;
                    }
                    // A '$' call operand is added to the group only after ParseMethod succeeds,
                    // while an '@' reference below is added before ParseRef runs.
                    if (*pCur == '$') //解析函数
                    {
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        WELVINIANode node = new WELVINIANode(pNode);
                        node.Position = Index;
                        if (!ParseMethod(node, false))
                        {
                            return false;
                        }
                        pNode.Chlidren.Add(node);
                        c = node;
                        pCur = sp + Index;
                        continue;
                    }

                    if (*pCur == '@') //解析引用
                    {
                        Index = Convert.ToInt32(pCur - sp) + 1;
                        WELVINIANode node = new WELVINIANode(pNode);
                        node.Position = Index;
                        pNode.Chlidren.Add(node);
                        if (!ParseRef(node, false))
                        {
                            return false;
                        }
                        c = node;
                        pCur = sp + Index;
                        continue;
                    }

                    // Any other character starts a literal operand, stored as a Value with the
                    // system set method. Unlike the '$' and '@' operands, it is constructed with
                    // parent rather than the current group.
                    WELVINIANode n = new WELVINIANode(parent);
                    n.Position = Index;
                    n.Method = WELVINIAScript.System.GetMethod("set");
                    n.NodeType = WELVINIANodeType.Value;
                    pNode.Chlidren.Add(n);
                    char* cp = pCur;
                    while (cp < pEnd)
                    {
                        if (*cp == '-')
                        {
                            // A '-' at the group start or right after another operator is a sign
                            // and stays in the operand's text.
                            if (cp == pBegin || *(cp - 1) == '+' || *(cp - 1) == '-' || *(cp - 1) == '*' || *(cp - 1) == '/' || *(cp - 1) == '%')
                            {
                                cp++;
                                continue;
                            }
                            // Example: in (5-2) the scan stops at '-', storing 5 and leaving pCur
                            // there for the subtraction branch.
                            n.Value = new String(pCur, 0, Convert.ToInt32(cp - pCur));
                            Index = Convert.ToInt32(cp - sp);
                            pCur = cp;
                            break;
                        }
                        // The operand ends at ';', any operator, or a parenthesis, and pCur is
                        // left on that character so the main loop handles it next.
                        if (*cp == ';' || *cp == '+' || *cp == '*' || *cp == '/' || *cp == '%' || *cp == '(' || *cp == ')')
                        {
                            n.Value = new String(pCur, 0, Convert.ToInt32(cp - pCur));
                            Index = Convert.ToInt32(cp - sp);
                            pCur = cp;
                            break;
                        }
                        cp++;
                    }
                    // Running off the end without any terminator is a Match error for this
                    // operand.
                    if (cp == pEnd)
                    {
                        return ThrowError(WELVINIAErrorType.Match, n, Convert.ToInt32(pCur - sp));
                    }
                    c = n;
                }
                // Text that ends without ';' or the outermost ')' still builds the tree from what
                // was read, with Index at the end.
                pNode = MathNode(Root.Chlidren[0]);
                pNode.Position = Index;
                parent.Attribute = new List<WELVINIANode>();
                parent.Attribute.Add(pNode);
                parent.Method = WELVINIAScript.Calculate.GetMethod("");
                Index = Convert.ToInt32(pCur - sp);
                return true;
            }
        }

        /// <summary>
        /// Turns one group's flat operand list into a binary operator tree. Nested groups are
        /// converted first, recursively, and each operator is read from the Tag of the operand
        /// before it.
        /// </summary>
        private WELVINIANode MathNode(WELVINIANode parent)
        {
            List<WELVINIANode> l = parent.Chlidren;
            WELVINIANode c = l[0];
            // 只有一个操作数时没有运算符，操作数本身就是结果
            if (l.Count == 1)
            {
                return c.Chlidren != null ? MathNode(c) : c;
            }

            WELVINIANode pNode = new WELVINIANode();
            // The root starts with the operator that follows the first operand; for a+b*c that is
            // '+'.
            pNode.Method = (XMLSIMethod)c.Tag;
            pNode.Attribute = new List<WELVINIANode>();
            pNode.NodeType = WELVINIANodeType.Method;

            // The Calculate method with the empty name serves as "no operator yet", which IsHigh
            // treats like an additive operator.
            XMLSIMethod beginMethod = WELVINIAScript.Calculate.GetMethod("");
            XMLSIMethod firstMethod = beginMethod, lastMethod = firstMethod;
            for (int i = 0; i < l.Count; i++)
            {
                if (l[i].Chlidren != null)
                {
                    c = MathNode(l[i]);
                }
                else
                {
                    c = l[i];
                }
                // The first two operands fill the root directly; the binding decisions start with
                // the third.
                if (pNode.Attribute.Count < 2)
                {
                    pNode.Attribute.Add(c);
                }
                else if (IsHigh(pNode.Method, firstMethod, lastMethod))
                {
                    // When the next operator binds tighter, the current right operand and c are
                    // wrapped in a node for lastMethod, and that node replaces the right side. For
                    // example, a+b*c gives +(a, *(b,c)).
                    WELVINIANode node = new WELVINIANode(pNode);
                    node.Method = lastMethod;
                    node.NodeType = WELVINIANodeType.Method;
                    node.Attribute = new List<WELVINIANode>();
                    pNode.Attribute[1].Parent = node;
                    node.Attribute.Add(pNode.Attribute[1]);
                    c.Parent = node;
                    node.Attribute.Add(c);
                    pNode.Attribute[1] = node;
                }
                else
                {
                    // Otherwise the tree built so far is folded into the left side, c becomes the
                    // new right side, and lastMethod becomes the root operator. For example, a*b+c
                    // gives +(*(a,b), c) and a-b-c gives -(-(a,b), c).
                    WELVINIANode node = new WELVINIANode(pNode);
                    node.Method = pNode.Method;
                    node.NodeType = WELVINIANodeType.Method;
                    node.Attribute = new List<WELVINIANode>();
                    pNode.Attribute[0].Parent = node;
                    node.Attribute.Add(pNode.Attribute[0]);
                    pNode.Attribute[1].Parent = node;
                    node.Attribute.Add(pNode.Attribute[1]);
                    pNode.Attribute[0] = node;
                    pNode.Attribute[1] = c;
                    pNode.Method = lastMethod;
                }
                // These two values slide along one operand at a time. Once they shift,
                // lastMethod is the operator just before the next operand, and firstMethod is the
                // operator before it.
                firstMethod = lastMethod;
                lastMethod = (XMLSIMethod)l[i].Tag;
            }
            // Example: a*b+c*d first folds to +(*(a,b), c), then IsHigh wraps the right side,
            // giving +(*(a,b), *(c,d)).
            return pNode;
        }

        /// <summary>
        /// Decides whether the next operator should bind to the current right operand instead of
        /// wrapping the whole tree. It is true when a multiplicative operator follows an additive
        /// one or the start. It is also true when it follows another multiplicative operator while
        /// the root operator is additive, which keeps chaining onto the same right-hand subtree,
        /// as in a+b*c*d*e.
        /// </summary>
        private bool IsHigh(XMLSIMethod rootMethod, XMLSIMethod firstMethod, XMLSIMethod lastMethod)
        {
            if (firstMethod.Name == "" || firstMethod.Name == "+" || firstMethod.Name == "-")
            {
                if (lastMethod.Name == "*" || lastMethod.Name == "/" || lastMethod.Name == "%")
                {
                    return true;
                }
            }
            if (firstMethod.Name == "*" || firstMethod.Name == "/" || firstMethod.Name == "%")
            {
                if (lastMethod.Name == "*" || lastMethod.Name == "/" || lastMethod.Name == "%")
                {
                    if (rootMethod.Name == "+" || rootMethod.Name == "-")
                    {
                        return true;
                    }
                    // A multiplicative operator after another one under a multiplicative root
                    // folds left instead, so a*b*c becomes *(*(a,b), c).
                    return false;
                }
            }
            // Any additive operator after another operator ends here, so the tree folds left and
            // operators of equal priority group left to right.
            return false;
        }
    }
}
