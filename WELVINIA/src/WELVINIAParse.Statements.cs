/*
 * A recursive-descent parser for the script language that works on Content between Index and End,
 * advancing Index as it consumes text. ParseScript reads top-level $sub/$function declarations
 * into Method and, when given a block, ordinary statements. ParseBlock and ParseStatement build
 * the statement tree, while ParseMethod and ParseRef turn '$' calls and '@' variables into nodes
 * bound to script methods at parse time. ParseRefer chains members onto those nodes. Every method
 * returns false after recording an error through ThrowError, and callers stop at the first false.
 */
using System;
using System.Collections.Generic;

namespace WELVINIA
{
    /// <summary>
    /// 脚本解析的另一半：文件、函数、语句块、方法调用与变量引用。
    /// $sub name(a,b) { ... } / $function name(a) { ... } 声明函数，// 为注释；
    /// 语句为 $class.method(args); 、@var = value; 、@var.method(args);
    /// 方法后面的 { ... } 是它的子节点 (if、elseif、else、while 等运行的语句块)。
    /// </summary>
    public partial class WELVINIAParse
    {
        /// <summary>
        /// 最后一个解析成员的引用节点，用于区分变量后的第一个成员
        /// </summary>
        private WELVINIANode Refer;

        /// <summary>
        /// 解析整个脚本文件
        /// </summary>
        public bool Parse()
        {
            // Parses from the start with no block, so only function declarations are accepted at
            // top level.
            Index = 0;
            return ParseScript(null);
        }

        /// <summary>
        /// 解析 Content 中 begin 到 end 的一段，页面模板中的 {@..}、{$..} 与脚本块用它
        /// </summary>
        public bool Parse(WELVINIANode node, int begin, int end, WELVINIANodeType type)
        {
            // Narrows the window to the given range; for Variable and Method, any text left
            // unconsumed after the single reference or call is a Grammar error at that position.
            Index = begin;
            End = end;
            bool ok;
            if (type == WELVINIANodeType.Variable)
                ok = ParseSingleRef(node);
            else if (type == WELVINIANodeType.Method)
                ok = ParseSingleMethod(node);
            else
                return ParseScript(node);
            if (ok && Index < end)
                return ThrowError(WELVINIAErrorType.Grammar, node, Index);
            return ok;
        }

        /// <summary>
        /// 函数声明加入 Method；其它语句加入 block，block 为空时是语法错误
        /// </summary>
        private bool ParseScript(WELVINIANode block)
        {
            while (true)
            {
                SkipSpace();
                if (Index >= End)
                    return true;
                int start = Index;
                WELVINIAFunctionType type;
                // IsWord needs whitespace after the keyword, so "$subtotal" is not a declaration
                // and goes on to the statement or error branch.
                if (IsWord("$sub"))
                    type = WELVINIAFunctionType.Sub;
                else if (IsWord("$function"))
                    type = WELVINIAFunctionType.Function;
                else if (block != null)
                {
                    if (!ParseStatement(block))
                        return false;
                    continue;
                }
                else
                    return ThrowError(WELVINIAErrorType.Grammar, new WELVINIANode(), start);

                // Skips the keyword: 4 is the length of "$sub", 9 of "$function".
                Index += type == WELVINIAFunctionType.Sub ? 4 : 9;
                SkipSpace();
                WELVINIAFunction function = new WELVINIAFunction();
                function.Type = type;
                function.FileName = FileName;
                function.Position = start;
                function.Node = new WELVINIANode(function);
                function.Node.Position = start;
                string name = ReadName(false);
                if (name == "")
                    return ThrowError(WELVINIAErrorType.Grammar, function.Node, Index);
                SkipSpace();
                if (Index < End && Content[Index] == '(')
                {
                    // The parameter list ends at the first ')' inside the window.
                    int close = Content.IndexOf(')', Index, End - Index);
                    if (close < 0)
                        return ThrowError(WELVINIAErrorType.Match, function.Node, Index);
                    List<string> parameters = new List<string>();
                    // "(@a, b,)" gives ["a","b"]: pieces are trimmed, a leading '@' is removed and
                    // empty pieces are dropped; an empty list leaves Parameters unassigned.
                    foreach (string p in Content.Substring(Index + 1, close - Index - 1).Split(','))
                    {
                        if (p.Trim() != "")
                            parameters.Add(p.Trim().TrimStart('@'));
                    }
                    if (parameters.Count > 0)
                        function.Parameters = parameters.ToArray();
                    Index = close + 1;
                    SkipSpace();
                }
                if (Index >= End || Content[Index] != '{')
                    return ThrowError(WELVINIAErrorType.Match, function.Node, Index);
                // The function is made current and registered under its name before its body is
                // parsed.
                Current = function;
                Method[name] = function;
                if (!ParseBlock(function.Node))
                    return false;
            }
        }

        /// <summary>
        /// 解析 { ... } 语句块，Index 在 '{' 上，结束后在 '}' 之后
        /// </summary>
        private bool ParseBlock(WELVINIANode node)
        {
            // start remembers the '{' so an unclosed block is reported there, not at the end of
            // the text.
            int start = Index++;
            // Even an empty block gets a non-null list, which ParseStatement reads as "this node
            // already has its block".
            if (node.Chlidren == null)
                node.Chlidren = new List<WELVINIANode>();
            while (true)
            {
                SkipSpace();
                if (Index >= End)
                    return ThrowError(WELVINIAErrorType.Match, node, start);
                if (Content[Index] == '}')
                {
                    Index++;
                    return true;
                }
                if (!ParseStatement(node))
                    return false;
            }
        }

        /// <summary>
        /// 解析一条语句，加入 block 的子节点
        /// </summary>
        private bool ParseStatement(WELVINIANode block)
        {
            if (block.Chlidren == null)
                block.Chlidren = new List<WELVINIANode>();
            // A lone ';' is an empty statement and adds nothing.
            char c = Content[Index];
            if (c == ';')
            {
                Index++;
                return true;
            }
            WELVINIANode n = new WELVINIANode(block);
            n.Position = Index;
            if (c == '$')
            {
                Index++;
                n.Position = Index;
                // The call node is added before parsing, so it comes before any member nodes
                // appended after it.
                block.Chlidren.Add(n);
                if (!ParseMethod(n, true))
                    return false;
                // A call that took a { ... } block ends the statement there, without a ';'.
                if (n.Chlidren != null)
                    return true;
                // Each chained ".member" or "[index]" becomes a node in the block whose parent is
                // the call, and the call is marked UMethod; the '.' or '[' must follow the call
                // directly, since no space is skipped here.
                while (Index < End && (Content[Index] == '.' || Content[Index] == '['))
                {
                    n.NodeType = WELVINIANodeType.UMethod;
                    WELVINIANode n1 = new WELVINIANode(n);
                    n1.Position = Index;
                    block.Chlidren.Add(n1);
                    if (Content[Index] == '.')
                        Index++;
                    if (!ParseRefer(n1))
                        return false;
                }
            }
            else if (c == '@')
            {
                Index++;
                int start = Index;
                ReadName(false);
                SkipSpace();
                // Looks past the name for a single '=': "@a = 1" is an assignment and "@a == 1" is
                // not; Index is then rewound so the chosen path reads the name again.
                bool assign = Index + 1 < End && Content[Index] == '=' && Content[Index + 1] != '=';
                Index = start;
                if (assign)
                {
                    n.Position = Index;
                    block.Chlidren.Add(n);
                    if (!ParseRef(n, true))
                        return false;
                }
                else if (!ParseSingleRef(block))
                    return false;
            }
            else
                return ThrowError(WELVINIAErrorType.Grammar, n, Index);
            SkipSpace();
            // 成员方法后面的 { ... } 是它的语句块 (如 @list.foreach() { ... })
            WELVINIANode last = block.Chlidren[block.Chlidren.Count - 1];
            // A following '{' becomes the block of the last node, e.g. the foreach member in
            // "@list.foreach() { ... }"; nodes that already have children and plain variable
            // references (method set) are excluded, and anything else must end with ';'.
            if (Index < End && Content[Index] == '{' && last.Chlidren == null && last.Method != WELVINIAScript.System.GetMethod("set"))
                return ParseBlock(last);
            if (Index >= End || Content[Index] != ';')
                return ThrowError(WELVINIAErrorType.Match, n, Index);
            Index++;
            return true;
        }

        public bool ParseMethod(WELVINIANode node)
        {
            return ParseMethod(node, false);
        }

        /// <summary>
        /// 解析 '$' 之后的 class.method(args)，在解析时由 WELVINIAScript.GetClass 找到方法；
        /// 不是类名时为自定义函数调用 (system.call，Ref 为函数名)。
        /// statement 为 true 时是语句：if/elseif/else 取类的节点类型，并解析后面的 { ... } 语句块
        /// </summary>
        public bool ParseMethod(WELVINIANode node, bool statement)
        {
            string name = ReadName(false);
            if (name == "")
                return ThrowError(WELVINIAErrorType.Grammar, node, Index);
            node.NodeType = WELVINIANodeType.Method;
            // A name that is not a script class is a call to a user function: system.call, with
            // the function name kept in Ref.
            XMLSIClass cls = WELVINIAScript.GetClass(name);
            string member = "";
            if (cls == null)
            {
                node.Method = WELVINIAScript.System.GetMethod("call");
                node.Ref = name;
            }
            else
            {
                if (Index < End && Content[Index] == '.')
                {
                    Index++;
                    // The member is read with operators allowed, so "if.==" gives "=="; with no
                    // member, GetMethod is asked for "".
                    member = ReadName(true);
                }
                node.Method = cls.GetMethod(member);
                if (node.Method == null)
                    return ThrowError(WELVINIAErrorType.Define, node, member == "" ? name : name + "." + member);
                // Only a bare class name used as a statement (such as $if(...)) takes its node
                // type from the class type: Compare, CompareJump or Jump; anything else keeps
                // Method.
                if (statement && member == "")
                {
                    if (cls.Type == WELVINIAClassType.Compare)
                        node.NodeType = WELVINIANodeType.Compare;
                    else if (cls.Type == WELVINIAClassType.CompareJump)
                        node.NodeType = WELVINIANodeType.CompareJump;
                    else if (cls.Type == WELVINIAClassType.Jump)
                        node.NodeType = WELVINIANodeType.Jump;
                }
            }
            if (Index < End && Content[Index] == '(')
            {
                // Value 保留参数原文，case 的标签由它比较
                int begin = ++Index;
                if (!ParseArguments(node, ')'))
                    return false;
                // After ParseArguments, Index is just past ')', so Index - 1 - begin is the length
                // of the text inside: "$case(1, 2)" gives Value "1, 2".
                node.Value = Content.Substring(begin, Index - 1 - begin);
            }
            if (statement)
            {
                // Looks past spaces for a block; without one, Index goes back to just after the
                // call, so the caller sees the next character unchanged, such as a '.' of a
                // chained member.
                int index = Index;
                SkipSpace();
                if (Index < End && Content[Index] == '{')
                    return ParseBlock(node);
                Index = index;
            }
            return true;
        }

        public bool ParseRef(WELVINIANode node)
        {
            return ParseRef(node, false);
        }

        /// <summary>
        /// 解析 '@' 之后的变量名。节点为 Variable，Value 为变量名，运行时由 system.set 取出变量。
        /// statement 为 true 时是赋值语句 @name = value，结果存入 Name
        /// </summary>
        public bool ParseRef(WELVINIANode node, bool statement)
        {
            string name = ReadName(false);
            if (name == "")
                return ThrowError(WELVINIAErrorType.Grammar, node, Index);
            if (statement)
            {
                SkipSpace();
                if (Index >= End || Content[Index] != '=')
                    return ThrowError(WELVINIAErrorType.Grammar, node, Index);
                Index++;
                // Only plain whitespace is skipped after '=', not // comments, before
                // ParseAssignment reads the value.
                while (Index < End && (Content[Index] == ' ' || Content[Index] == '\t' || Content[Index] == '\r' || Content[Index] == '\n'))
                    Index++;
                node.Name = name;
                node.NodeType = WELVINIANodeType.Variable;
                return ParseAssignment(node);
            }
            node.NodeType = WELVINIANodeType.Variable;
            node.Value = name;
            node.Ref = name;
            // The system set method marks a plain variable reference; ParseRefer and
            // ParseStatement test for it.
            node.Method = WELVINIAScript.System.GetMethod("set");
            return true;
        }

        /// <summary>
        /// 解析一个成员 name(args) 或下标 [index] (即 get(index))。
        /// 变量后的第一个成员由变量的类型找方法 (RefMethod)，其后的由上一个返回值找 (RefReturn)
        /// </summary>
        public bool ParseRefer(WELVINIANode node)
        {
            WELVINIANode parent = node.Parent as WELVINIANode;
            // A member becomes RefMethod, looked up on the variable's type, only when its parent
            // is a plain variable reference that differs from the previous member's parent. Refer
            // then holds that parent, so a later member with the same parent becomes RefReturn, a
            // member of the previous result.
            if (node.Ref == null && parent != null && parent != Refer && parent.Method == WELVINIAScript.System.GetMethod("set"))
            {
                node.NodeType = WELVINIANodeType.RefMethod;
                node.Ref = parent.Value;
            }
            else
            {
                node.NodeType = WELVINIANodeType.RefReturn;
            }
            Refer = parent;
            if (Index < End && Content[Index] == '[')
            {
                Index++;
                node.Value = "get";
                return ParseArguments(node, ']');
            }
            node.Value = ReadName(true);
            if (node.Value == "")
                return ThrowError(WELVINIAErrorType.Grammar, node, Index);
            // Without '(' the member takes no arguments.
            if (Index < End && Content[Index] == '(')
            {
                Index++;
                return ParseArguments(node, ')');
            }
            return true;
        }

        /// <summary>
        /// 解析参数直到 close，Index 停在 close 之后
        /// </summary>
        private bool ParseArguments(WELVINIANode node, char close)
        {
            // An empty list such as "()" skips ParseParameter.
            if (Index < End && Content[Index] != close && !ParseParameter(node))
                return false;
            if (Index >= End || Content[Index] != close)
                return ThrowError(WELVINIAErrorType.Match, node, Index);
            Index++;
            return true;
        }

        /// <summary>
        /// 读取名称：字母、数字、下划线；member 为 true 时也可以是运算符 (if.==、calculate.+)
        /// </summary>
        private string ReadName(bool member)
        {
            int start = Index;
            const string operators = "=<>!&|+-*/%";
            // With member true, a leading operator character reads the whole run of operators,
            // e.g. "+" or "!="; otherwise letters, digits (Unicode included) and '_' are read.
            // Nothing matched gives "", which callers turn into Grammar errors.
            if (member && Index < End && operators.IndexOf(Content[Index]) >= 0)
            {
                while (Index < End && operators.IndexOf(Content[Index]) >= 0)
                    Index++;
            }
            else
            {
                while (Index < End && (Char.IsLetterOrDigit(Content[Index]) || Content[Index] == '_'))
                    Index++;
            }
            return Content.Substring(start, Index - start);
        }

        /// <summary>
        /// 跳过空白与 // 注释
        /// </summary>
        private void SkipSpace()
        {
            while (Index < End)
            {
                char c = Content[Index];
                if (c == ' ' || c == '\t' || c == '\r' || c == '\n')
                    Index++;
                else if (c == '/' && Index + 1 < End && Content[Index + 1] == '/')
                {
                    // A // comment runs to the newline, which the next pass skips as whitespace.
                    while (Index < End && Content[Index] != '\n')
                        Index++;
                }
                else
                    return;
            }
        }

        private bool IsWord(string word)
        {
            int next = Index + word.Length;
            // An ordinal, case-sensitive match; the word must be followed by a whitespace
            // character inside the window, so a keyword that ends exactly at End does not match.
            return next < End && String.CompareOrdinal(Content, Index, word, 0, word.Length) == 0 && Char.IsWhiteSpace(Content[next]);
        }
    }
}
