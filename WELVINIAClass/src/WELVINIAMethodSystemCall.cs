/*
 * System method 'call', which runs the user-defined function named by the node's Ref. It binds the
 * function's parameters from the node's arguments, starting at index 0, and runs the function in
 * the caller's shell for a Sub or in a new shell otherwise.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// 系统调用
    /// </summary>
    /// <example>调用指定标签内容</example>
    public class WELVINIAMethodSystemCall : XMLSIMethod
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
                return WELVINIAScript.Var;
            }
        }

        /// <summary>
        /// 函数名称("call")
        /// </summary>
        public string Name
        {
            get
            {
                return "call";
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
        /// 系统调用,调用指定标签内容
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            WELVINIAShell callShell;
            WELVINIAFunction func;

            // The function name comes from node.Ref rather than from an argument, so parameters
            // bind from index 0 here instead of from 1 as in the shell class's call.
            if (shell.Environ.Method.TryGetValue(node.Ref, out func) == false)
            {
                return shell.ThrowError(node, WELVINIAErrorType.Define, node.Ref);
            }

            // A Sub shares the caller's shell and variables; other function types run in a new
            // shell built on the same environment.
            if (func.Type == WELVINIAFunctionType.Sub)
            {
                callShell = shell;
            }
            else
            {
                callShell = new WELVINIAShell(shell.Environ);
            }

            if (func.Parameters != null)
            {
                WELVINIAVar var;

                for (int i = 0; i < func.Parameters.Length; i++)
                {
                    // For a function declaring (x, y), arguments 0 and 1 become x and y; a missing
                    // argument aborts with Error before the body runs.
                    if (node.TryGetAttribute(shell, i, out var))
                    {
                        callShell.SetVar(func.Parameters[i], var);
                    }
                    else
                    {
                        return WELVINIAReturn.Error;
                    }
                }                
            }

            WELVINIAReturn res = WELVINIAScript.Run(callShell, func.Node);

            // On Return, the node gets callShell.Return, which for a Sub is the caller's own
            // Return slot. Error is passed back, and every other outcome becomes Continue, so
            // Return never propagates past this call.
            if (res == WELVINIAReturn.Return)
            {
                node.SetReturnValue(shell, callShell.Return);
            }
            else if (res == WELVINIAReturn.Error)
            {
                return res;
            }
            return WELVINIAReturn.Continue;
        }
    }
}
