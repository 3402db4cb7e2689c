/*
 * Registers the script class 'shell' with its system methods and implements call, which runs a
 * user-defined function by name. The constructor adds each method under its Name with Parent set
 * to the class, and GetMethod returns null for unknown names. call looks the function up in the
 * environment's Method table and picks the shell it will run in. It binds the function's declared
 * parameters from the remaining arguments and runs the function's node with WELVINIAScript.Run. A
 * Return outcome from a separate shell becomes the node's return value.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// XMLS系统对象类型
    /// </summary>
    public class WELVINIAClassShell : XMLSIClass
    {
        /// <summary>
        /// 类型名称
        /// </summary>
        public string Name
        {
            get
            {
                return "shell";
            }
        }

        /// <summary>
        /// 类型
        /// </summary>
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }

        /// <summary>
        /// 成员方法集合
        /// </summary>
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        // 类型的成员
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(13);

        /// <summary>
        /// 初始化XMLS系统对象类型
        /// </summary>
        public WELVINIAClassShell()
        {
            // Sixteen methods are added against an initial capacity of thirteen; the dictionary
            // grows as needed.
            Add(new WELVINIAMethodShellApp());
            Add(new WELVINIAMethodShellMode());
            Add(new WELVINIAMethodShellName());
            Add(new WELVINIAMethodShellRoot());
            Add(new WELVINIAMethodShellCall());
            Add(new WELVINIAMethodShellSelf());
            Add(new WELVINIAMethodShellPath());
            Add(new WELVINIAMethodShellFile());
            Add(new WELVINIAMethodShellGetData());
            Add(new WELVINIAMethodShellSetData());
            Add(new WELVINIAMethodShellSaveData());
            Add(new WELVINIAMethodShellGet());
            Add(new WELVINIAMethodShellSet());
            Add(new WELVINIAMethodShellWait());
            Add(new WELVINIAMethodShellLocal());
            Add(new WELVINIAMethodShellGetAllDataview());
        }

        /// <summary>
        /// 添加一个成员方法到类型
        /// </summary>
        /// <param name="method"></param>
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // A duplicate Name makes Dictionary.Add throw, which aborts construction.
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// 尝试按名称查找对象方法
        /// </summary>
        /// <param name="method"></param>
        /// <returns></returns>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod val;

            if (_Methods.TryGetValue(method, out val))
            {
                return val;
            }
            return null;
        }
    }

    /// <summary>
    /// 调用函数
    /// </summary>
    /// <remarks>
    /// 语法: <?m>[var].call(call)</m>
    /// </remarks>
    public class WELVINIAMethodShellCall : XMLSIMethod
    {
        // 方法的基本数据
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
        ///  函数名称("call")
        /// </summary>
        public string Name
        {
            get
            {
                return "call";
            }
        }

        /// <summary>
        /// 参数:(call)
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "call" };
            }
        }

        /// <summary>
        /// 调用函数
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The first argument is the function name; the function's own parameters are then
            // bound from the arguments after it.
            string call;

            if (node.TryGetAttribute(shell, 0, out call) == false)
            {
                return WELVINIAReturn.Error;
            }

            WELVINIAFunction func;

            // An unknown function name is reported as a Define error carrying that name.
            if (shell.Environ.Method.TryGetValue(call, out func) == false)
            {
                return shell.ThrowError(node,WELVINIAErrorType.Define,call);
            }

            WELVINIAShell callShell;

            // A Sub runs in the caller's own shell, so its parameter bindings through SetVar land
            // in the caller's variables; any other function type gets a new shell built on the
            // same environment.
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

                // Each declared parameter takes the argument one place after its index, and any
                // missing argument aborts the call with Error.
                for (int i = 0; i < func.Parameters.Length; i++)
                {
                    // Arguments are evaluated in the caller's shell even when they are bound into
                    // callShell; for example, call('f', a, b) with f declaring (x, y) binds x to a
                    // and y to b.
                    if (node.TryGetAttribute(shell, i + 1, out var))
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

            // Only a separate shell's Return is turned into the node's value plus Continue; a
            // Sub's Return, and every other outcome, goes back to the caller unchanged.
            if (res == WELVINIAReturn.Return && callShell != shell)
            {
                node.SetReturnValue(shell, callShell.Return);
                return WELVINIAReturn.Continue;
            }
            return res;
        }
    }
}
