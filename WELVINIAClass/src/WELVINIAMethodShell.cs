/*
 * Provides the script methods of the "shell" class, which read and write state held by
 * shell.Environ. Several of them select an app with an optional name argument and otherwise fall
 * back to the current app: getAllDataview lists data views, getData reads a global value, and
 * saveData writes the global file. self and file return fields of the environment, and path builds
 * a page address from a source. get and set share the Location.Data store, so a value written by
 * set can be read back with get using the same key.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// shell.getAllDataview(*connect,*app)
    /// 获取APP中的所有条目
    /// </summary>
    public class WELVINIAMethodShellGetAllDataview : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        private XMLSIClass _Return;
        public XMLSIClass Return
        {
            get
            {
                // The "array" class is looked up on the first read and cached, so later reads skip
                // the lookup.
                if (_Return == null)
                    _Return = WELVINIAScript.GetClass("array");

                return _Return;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "getAllDataview";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "*connect", "*app" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // With no first argument, the connection name "default" is used.
            string connect = "default";
            if (node.ContainsAttribute(0))
            {
                if (!node.TryGetAttribute(shell, 0, out connect))
                { return WELVINIAReturn.Error; }
            }
            WELVINIAApp app;
            // Attribute 1 names an app. Without it, the current app returned by GetApp() is used.
            if (node.ContainsAttribute(1))
            {
                string packStr;
                if (!node.TryGetAttribute(shell, 1, out packStr))
                { return WELVINIAReturn.Error; }
                // The app is looked up by the given name through the environment.
                app = shell.Environ.GetApp(packStr);
            }
            else
            {
                app = shell.Environ.GetApp();
            }

            // The app's data views for the chosen connection become the script's return value.
            node.SetReturnValue(shell, app.GetAllDataView(connect));
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.getData(name,*app)
    /// </summary>
    public class WELVINIAMethodShellGetData : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "getData";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "name", "*app" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string name;

            // The value name is required. Its read failing stops the method before any app is
            // touched.
            if (!node.TryGetAttribute(shell, 0, out name))
            { return WELVINIAReturn.Error; }

            if (node.ContainsAttribute(1))
            {
                string packStr;
                if (!node.TryGetAttribute(shell, 1, out packStr))
                { return WELVINIAReturn.Error; }
                // Reads the global value from the named app and not from the current one.
                node.SetReturnValue(shell, shell.Environ.GetApp(packStr).GetGlobalValue(name));
            }
            else
            {
                // Without an app argument, the global value comes from the current app.
                node.SetReturnValue(shell, shell.Environ.GetApp().GetGlobalValue(name));
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.saveData(*app)
    /// </summary>
    public class WELVINIAMethodShellSaveData : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return _Parent;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "saveData";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] {  "*app" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The only argument, at position 0, is an optional app name.
            if (node.ContainsAttribute(0))
            {
                string packStr;
                if (!node.TryGetAttribute(shell, 0, out packStr))
                { return WELVINIAReturn.Error; }
                // Writes the named app's global data to its file, so values changed earlier in the
                // script are persisted only for that app.
                shell.Environ.GetApp(packStr).SaveGlobalFile();
            }
            else
            {
                shell.Environ.GetApp().SaveGlobalFile();
            }

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.self()
    /// </summary>
    public class WELVINIAMethodShellSelf : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "self";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Returns the environment's SELF value unchanged.
            node.SetReturnValue(shell, shell.Environ.SELF);
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.path(src,*get)
    /// </summary>
    public class WELVINIAMethodShellPath : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "path";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string src;
            // The source at position 0 is required.
            if (!node.TryGetAttribute(shell, 0, out src))
            { return WELVINIAReturn.Error; }

            // The query is built in the form "?welvinia=<web path of src>". Example: with extra "a=1",
            // this becomes "?welvinia=<path>&a=1". An empty extra string adds nothing.
            src = "?welvinia=" + shell.Environ.GetCurrentWebPath(src);

            // An optional extra query string at position 1 is appended after the generated part.
            if (node.ContainsAttribute(1))
            {
                string attr = "";

                if (!node.TryGetAttribute(shell, 1, out attr))
                { return WELVINIAReturn.Error; }

                // Empty text is skipped, so no dangling "&" is added.
                if (attr != "")
                    src = src + "&" + attr;
            }
            // The assembled query is passed to Location.GetPath, which produces the final returned
            // path.
            src = shell.Environ.Location.GetPath(src);
            node.SetReturnValue(shell, src);

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.file()
    /// </summary>
    public class WELVINIAMethodShellFile : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.String;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "file";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // Returns the environment's FILE value unchanged.
            node.SetReturnValue(shell, shell.Environ.FILE);
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.get(key)
    /// </summary>
    public class WELVINIAMethodShellGet : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "get";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[]{"key"};
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
            { return WELVINIAReturn.Error; }
            
            // Reads from the same Location.Data store that shell.set writes, so set("a", 1)
            // followed by get("a") returns 1.
            node.SetReturnValue(shell, shell.Environ.Location.Data[key]);
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// shell.set(key,value)
    /// </summary>
    public class WELVINIAMethodShellSet : XMLSIMethod
    {
        #region 实现XMLSIMethod接口
        /// <summary>
        /// 所属类接口
        /// </summary>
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

        /// <summary>
        /// 返回值类型
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                // Declares a Null return type because this method stores a value without setting a
                // return value on the node.
                return WELVINIAScript.Null;
            }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string Name
        {
            get
            {
                return "set";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "key", "value" };
            }
        }
        #endregion

        /// <summary>
        /// 执行方法
        /// </summary>
        /// <param name="shell">Shell对象</param>
        /// <param name="node">XML树节点</param>
        /// <returns>执行返回状态</returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string key;
            if (!node.TryGetAttribute(shell, 0, out key))
            { return WELVINIAReturn.Error; }
            Object value;
            if (!node.TryGetAttribute(shell, 1, out value))
            { return WELVINIAReturn.Error; }
            // Writing to an existing key replaces its earlier value in the shared store.
            shell.Environ.Location.Data[key] = value;

            return WELVINIAReturn.Continue;
        }
    }
}
