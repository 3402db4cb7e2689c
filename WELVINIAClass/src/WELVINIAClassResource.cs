/*
 * Registers the script class 'resource' and its default method, which yields a resource object
 * that is either loaded from a site file or newly created. The constructor adds six methods,
 * setting each method's Parent to the class and keying it by Name. GetMethod returns null for
 * names that are not registered. The default method, keyed by the empty string, turns its optional
 * source argument into a path under the current site plus WELVINIAGlobal.Extension and prefers a
 * cached WELVINIAResource for that path. Otherwise it loads the file and reports any load failure
 * as a General error.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAClassResource : XMLSIClass
    {
        #region 属性
        public String Name
        {
            get { return "resource"; }
        }

        public WELVINIAClassType Type
        {
            get { return WELVINIAClassType.Method; }
        }

        /// <summary>
        /// The initial capacity matches the six methods added in the constructor.
        /// </summary>
        System.Collections.Generic.Dictionary<String, XMLSIMethod> _Methods = new System.Collections.Generic.Dictionary<string, XMLSIMethod>(6);
        public System.Collections.Generic.Dictionary<String, XMLSIMethod> Methods
        {
            get { return _Methods; }
        }
        #endregion

        public WELVINIAClassResource()
        {
            Add(new WELVINIAMethodResourceDefault());
            Add(new WELVINIAMethodResourceGet());
            Add(new WELVINIAMethodResourceGetValueKey());
            Add(new WELVINIAMethodResourceGetKeyValue());
            Add(new WELVINIAMethodResourceSet());
            Add(new WELVINIAMethodResourceSave());
        }

        void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws on a duplicate key, so two methods sharing a Name would make
            // the constructor fail.
            _Methods.Add(method.Name, method);
        }

        public XMLSIMethod GetMethod(String method)
        {
            XMLSIMethod value;
            // An unknown name yields null rather than an exception, so the caller must handle the
            // miss.
            return _Methods.TryGetValue(method, out value) ? value : null;
        }
    }

    public class WELVINIAMethodResourceDefault : XMLSIMethod
    {
        #region 属性
        XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            // The result type is the owning resource class itself.
            get { return _Parent; }
        }

        public String Name
        {
            get { return ""; }
        }

        public String[] Parameters
        {
            get { return new String[] { "*src" }; }
        }
        #endregion

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            WELVINIAResource resource;
            if (node.ContainsAttribute(0))
            {
                String file;
                if (!node.TryGetAttribute(shell, 0, out file))
                    return WELVINIAReturn.Error;
                file = shell.Environ.GetCurrentSitePath(file) + WELVINIAGlobal.Extension;
                // A cached object that is not an WELVINIAResource also counts as a miss, so the file
                // is loaded fresh.
                resource = WELVINIAEnviron.GetCacheFile(file) as WELVINIAResource;
                // On a miss, a new resource is loaded from the full path; if Load throws, a
                // General error is raised and no value is set.
                if (resource == null)
                {
                    resource = new WELVINIAResource();
                    try
                    {
                        resource.Load(file);
                    }
                    catch (Exception ex)
                    {
                        return shell.ThrowError(node, WELVINIAErrorType.General, ex.Message);
                    }
                }
            }
            else
                resource = new WELVINIAResource();

            node.SetReturnValue(shell, resource);
            return WELVINIAReturn.Continue;
        }
    }
}
