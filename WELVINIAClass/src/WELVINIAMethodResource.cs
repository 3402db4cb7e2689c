/*
 * Implements two script lookups on a WELVINIAResource taken from the node's reference. Each one
 * fetches a named entry with Get(name) and then looks inside it according to its runtime type: a
 * Hashtable, an ArrayList, a NameValueCollection, or any other value. getKeyValue maps a key or
 * index to a value, and getValueKey searches for the first entry whose value matches and returns
 * its key or index. In both, a null result is replaced by an optional third attribute when one is
 * supplied, and the final value is set on the node.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// resource.getKeyValue(name,key,*default)
    /// </summary>
    public class WELVINIAMethodResourceGetKeyValue : XMLSIMethod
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
                // The return type is Var because the result can be any stored value, key or index,
                // or the caller's default.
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
                return "getKeyValue";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // Only two parameters are declared, but Execute also reads an optional default
                // from position 2.
                return new string[] { "name", "key" };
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
            Object refObj;
            if (!node.TryGetRef(shell, out refObj))
            { return WELVINIAReturn.Error; }
            if (!(refObj is WELVINIAResource))
            { return shell.ThrowRef(node, WELVINIAErrorType.Type); }

            string name;
            string key;

            if (!node.TryGetAttribute(shell, 0, out name))
            { return WELVINIAReturn.Error; }
            if (!node.TryGetAttribute(shell, 1, out key))
            { return WELVINIAReturn.Error; }

            // The named entry is fetched once. Its runtime type then decides how key is
            // interpreted.
            Object obj = ((WELVINIAResource)refObj).Get(name);

            Object ret = null;
            // A missing key gives null from the Hashtable indexer instead of an exception, which
            // lets the default step take over.
            if (obj is Hashtable)
            {
                ret = ((Hashtable)obj)[key];
            }
            else if (obj is ArrayList)
            {
                try
                {
                    // key is parsed as an index. For example, "2" selects the third item. A
                    // non-numeric key or an out-of-range index throws here.
                    ret = ((ArrayList)obj)[Convert.ToInt32(key)];
                }
                catch
                {
                    // Any parse or range failure is treated the same as a missing entry.
                    ret = null;
                }
            }
            else if (obj is NameValueCollection)
            {
                ret = ((NameValueCollection)obj)[key];
            }
            else
            {
                // For any other type, including a missing resource (null), the entry itself is
                // returned and key is ignored.
                ret = obj;
            }

            // The default is used only for a null result. An empty string or zero found in the
            // resource is returned as it is.
            if (ret == null)
            {
                // If no default attribute is present, null is returned. Only a default that exists
                // but cannot be read produces Error.
                if (node.ContainsAttribute(2) && !node.TryGetAttribute(shell, 2, out ret))
                { return WELVINIAReturn.Error; }
            }

            node.SetReturnValue(shell, ret);
            return WELVINIAReturn.Continue;
        }
    }

    /// <summary>
    /// resource.getValueKey(name,value,*default)
    /// </summary>
    public class WELVINIAMethodResourceGetValueKey : XMLSIMethod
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
                return "getValueKey";
            }
        }

        /// <summary>
        /// 参数列表
        /// </summary>
        public string[] Parameters
        {
            get
            {
                // The second parameter is the value to search for, even though the local variable
                // is named key.
                return new string[] { "name", "Value" };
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
            Object refObj;
            if (!node.TryGetRef(shell, out refObj))
            { return WELVINIAReturn.Error; }
            if (!(refObj is WELVINIAResource))
            { return shell.ThrowRef(node, WELVINIAErrorType.Type); }

            string name;
            string key;

            if (!node.TryGetAttribute(shell, 0, out name))
            { return WELVINIAReturn.Error; }
            if (!node.TryGetAttribute(shell, 1, out key))
            { return WELVINIAReturn.Error; }

            // The entry is scanned linearly. The first match ends the search.
            Object obj = ((WELVINIAResource)refObj).Get(name);

            Object ret = null;
            if (obj is Hashtable)
            {
                // Values are compared through ToString(), so a stored 5 matches the search text
                // "5". Hashtable enumeration order is not defined, so with duplicate values the
                // key returned may be any of them.
                Hashtable hashtable = obj as Hashtable;
                foreach (DictionaryEntry de in hashtable)
                    if (de.Value.ToString() == key)
                    { ret = de.Key; break; }
            }
            else if (obj is ArrayList)
            {
                ArrayList array = obj as ArrayList;
                // For example, in ["a","b","b"], searching for "b" returns the index 1 as an int,
                // not as a string.
                for (int i = 0; i < array.Count; i++)
                {
                    if (Convert.ToString(array[i]) == key)
                    { ret = i; break; }
                }
            }
            else if (obj is NameValueCollection)
            {
                NameValueCollection nvc = obj as NameValueCollection;
                for (int i = 0; i < nvc.Count; i++)
                {
                    // NameValueCollection.Get(int) joins multiple values under one key with
                    // commas. Such a key matches only the joined text, for example "x,y".
                    if (nvc.Get(i) == key)
                    { ret = nvc.GetKey(i); break; }
                }
            }
            else
            {
                // For other types, as in getKeyValue, the whole entry is returned without any
                // search.
                ret = obj;
            }

            // A search with no match leaves ret null, which triggers the optional default at
            // position 2.
            if (ret == null)
            {
                if (node.ContainsAttribute(2) && !node.TryGetAttribute(shell, 2, out ret))
                { return WELVINIAReturn.Error; }
            }

            node.SetReturnValue(shell, ret);
            return WELVINIAReturn.Continue;
        }
    }
}
