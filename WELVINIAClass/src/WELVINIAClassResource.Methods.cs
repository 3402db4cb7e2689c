/*
 * Three script methods act on a resource object reached through the node's reference: set stores a
 * key/value pair, get returns the value for a key, and save writes the resource to a file under
 * the current site. Each Execute follows the same order: it resolves the reference, checks that it
 * is a WELVINIAResource, reads the positional arguments, then acts. A failed reference or argument
 * read returns WELVINIAReturn.Error directly, while a reference of another type is reported
 * through shell.ThrowRef as a type error. Name and Parameters give the script-facing name and
 * argument names, and Return gives the declared result class.
 */
using System;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// 设置资源键值对
    /// </summary>
    /// <remarks>
    /// 语法: <?m>[resource].set(key , value)</m>
    /// </remarks>
    /// <example>设置一个键值对</example>
    public class WELVINIAMethodResourceSet : XMLSIMethod
    {
        // 方法的基本数据
		private XMLSIClass _Parent;

		/// <summary>
		/// Parent holds whatever class object the host assigns; Execute never reads it.
		/// </summary>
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
        /// Declared result class; set produces no value, so it reports WELVINIAScript.Null.
        /// </summary>
        public XMLSIClass Return
		{
			get
			{
				return WELVINIAScript.Null;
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
		/// 参数:( key , value )
		/// </summary>
		public string[] Parameters
		{
            get
            {
                return new string[] { "key", "value" };
            }
		}
		
		/// <summary>
        /// 设置资源键值对
		/// </summary>
		/// <param name="shell"></param>
		/// <param name="node"></param>
		/// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
		{
            object refval;

            // Resolve the object the method is called on; if that fails the method stops with
            // Error and reads no arguments.
            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            // Only WELVINIAResource targets are accepted; any other object is raised as a type
            // error through the shell instead of a plain Error return.
            if (refval is WELVINIAResource == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string key;

            // Argument 0 is read as a string key; a failed read aborts before the resource is
            // touched.
            if (node.TryGetAttribute(shell, 0, out key) == false)
            {
                return WELVINIAReturn.Error;
            }

            object value;

            // Argument 1 is read as a plain object, so a script value of any type can be stored.
            if (node.TryGetAttribute(shell, 1, out value) == false)
            {
                return WELVINIAReturn.Error;
            }

            // A null key or a null value makes the call a silent no-op: nothing is stored and
            // execution still continues.
            if (key != null && value != null)
            {
                (refval as WELVINIAResource).Set(key, value);
            }

            return WELVINIAReturn.Continue;
        }
	}

    /// <summary>
    /// 获取资源键值
    /// </summary>
    /// <remarks>
    /// 语法: <?m>[resource].get(key)</m>
    /// </remarks>
    /// <example>根据键名获取值</example>
    public class WELVINIAMethodResourceGet : XMLSIMethod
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

        /// <summary>
        /// get declares WELVINIAScript.Var as its result class, since a stored value may be of any
        /// type.
        /// </summary>
        public XMLSIClass Return
        {
            get
            {
                return WELVINIAScript.Var;
            }
        }
        /// <summary>
        /// 函数名称("get")
        /// </summary>
        public string Name
        {
            get
            {
                return "get";
            }
        }

        /// <summary>
        /// 参数:( key )
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "key" };
            }
        }

        /// <summary>
        /// 获取资源键值
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refval;

            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            if (refval is WELVINIAResource == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string key;

            if (node.TryGetAttribute(shell, 0, out key) == false)
            {
                return WELVINIAReturn.Error;
            }

            // Whatever Get yields for the key becomes the node's return value; a missing key is
            // not checked here, so that case is left to WELVINIAResource.Get.
            node.SetReturnValue(shell, (refval as WELVINIAResource).Get(key));

            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// 保存资源值
    /// </summary>
    /// <remarks>
    /// 语法: <?m>[resource].save( file )</m>
    /// </remarks>
    /// <example>将资源保存到指定文件</example>
    public class WELVINIAMethodResourceSave : XMLSIMethod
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
                return WELVINIAScript.Null;
            }
        }
        /// <summary>
        /// 函数名称("save")
        /// </summary>
        public string Name
        {
            get
            {
                return "save";
            }
        }

        /// <summary>
        /// 参数:( src )
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return new string[] { "src" };
            }
        }

        /// <summary>
        /// 将资源保存到指定文件
        /// </summary>
        /// <param name="shell"></param>
        /// <param name="node"></param>
        /// <returns></returns>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object refval;

            if (node.TryGetRef(shell, out refval) == false)
            {
                return WELVINIAReturn.Error;
            }

            if (refval is WELVINIAResource == false)
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }

            string attr;

            if (node.TryGetAttribute(shell, 0, out attr) == false)
            {
                return WELVINIAReturn.Error;
            }

            // The argument becomes a path under the current site with WELVINIAGlobal.Extension
            // appended; save("x") writes to the site path for x followed by that extension.
            attr = shell.Environ.GetCurrentSitePath(attr) + WELVINIAGlobal.Extension;

            WELVINIAResource res = refval as WELVINIAResource;

            // The resource is registered in the environment's file cache under that path before
            // writing, so it stays registered even when Save throws.
            WELVINIAEnviron.SetCacheFile(attr, res);

            // Any exception from writing is turned into a script IO error carrying the exception
            // message instead of escaping Execute.
            try
            {
                res.Save(attr);
            }
            catch (System.Exception ex)
            {
                return shell.ThrowError(node, WELVINIAErrorType.IO, ex.Message);
            }
            return WELVINIAReturn.Continue;
        }
    }
}
