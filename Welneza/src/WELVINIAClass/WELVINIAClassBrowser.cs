/*
 * Registers the script-facing browser handlers in a table keyed by name and hands them out by
 * name. The constructor creates each handler once. Through Add, it sets the handler's Parent to
 * this class and stores it under the handler's own Name. The interpreter then finds handlers with
 * GetMethod. Every call made through one instance of this class shares these same handler objects.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Script class "browser". It maps each method name to its handler. Window state is kept in
    /// WELVINIAMethodBrowser handles, not here.
    /// </summary>
    public class WELVINIAClassBrowser : XMLSIClass
    {
        #region 字段

        /// <summary>
        /// Keyed by each handler's Name and filled only in the constructor.
        /// </summary>
        Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(13);

        #endregion

        #region 属性

        public string Name
        {
            get
            {
                return "browser";
            }
        }
        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return this._Methods;
            }
        }

        #endregion

        #region 构造

        /// <summary>
        /// The order of the Add calls does not affect lookup. Each handler's Name must be distinct,
        /// because Dictionary.Add throws ArgumentException on a repeated key, and that would fail
        /// construction.
        /// </summary>
        public WELVINIAClassBrowser()
        {
            Add(new WELVINIAMethodBrowserDefault());
            Add(new WELVINIAMethodBrowserClose());
            Add(new WELVINIAMethodBrowserGetActive());
            Add(new WELVINIAMethodBrowserGetUrl());
            Add(new WELVINIAMethodBrowserInsertScript());
            Add(new WELVINIAMethodBrowserInvokeScript());
            Add(new WELVINIAMethodBrowserOpen());
            Add(new WELVINIAMethodBrowserWait());
            Add(new WELVINIAMethodBrowserGet());
            Add(new WELVINIAMethodBrowserSet());
            Add(new WELVINIAMethodBrowserGetDocument());
            Add(new WELVINIAMethodBrowserGetLinks());
            Add(new WELVINIAMethodBrowserSaveImage());
            Add(new WELVINIAMethodBrowserScrollBottom());
            Add(new WELVINIAMethodBrowserGetName());
        }

        #endregion

        #region 方法

        /// <summary>
        /// Parent is set before the handler is stored, so any handler whose Return reports its
        /// Parent (such as the default constructor handler) refers to this class.
        /// </summary>
        void Add(XMLSIMethod method)
        {
            //设置Parent引用
            method.Parent = this;
            //添加方法
            this._Methods.Add(method.Name, method);
        }   
        /// <summary>
        /// Returns null for an unknown name instead of throwing. A null name makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod mObj;
            if (this._Methods.TryGetValue(method, out mObj))
            {
                return mObj;
            }
            return null;
        }

        #endregion
    }
}
