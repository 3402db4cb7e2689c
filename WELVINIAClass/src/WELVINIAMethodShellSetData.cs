/*
 * Stores a name/value pair as a global value of a shell app. Attribute 0 gives the name, attribute
 * 1 gives the value, and the optional attribute 2 picks the app; without it, the app returned by
 * GetApp() is used.
 */
using System;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodShellSetData : XMLSIMethod
    {
        #region 属性
        XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        /// <summary>
        /// Return gives back the parent class itself, unlike the write methods, which return the
        /// null script class.
        /// </summary>
        public XMLSIClass Return
        {
            get { return _Parent; }
        }

        public String Name
        {
            get { return "setData"; }
        }

        public String[] Parameters
        {
            get { return new String[] { "name", "value", "*app" }; }
        }
        #endregion

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            String name;
            if (!node.TryGetAttribute(shell, 0, out name))
                return WELVINIAReturn.Error;
            String value;
            if (!node.TryGetAttribute(shell, 1, out value))
                return WELVINIAReturn.Error;
            // The app attribute is read only when it is present, so a missing app is not an error,
            // while a missing or unreadable name or value is.
            if (node.ContainsAttribute(2))
            {
                String app;
                if (!node.TryGetAttribute(shell, 2, out app))
                    return WELVINIAReturn.Error;
                shell.Environ.GetApp(app).SetGlobalValue(name, value);
            }
            else
                shell.Environ.GetApp().SetGlobalValue(name, value);
            return WELVINIAReturn.Continue;
        }
    }
}
