/*
 * Provides a script method, combine, that joins two path arguments into one string. Execute
 * returns an error if either argument cannot be read; otherwise it stores the joined path as the
 * node's return value.
 */
using System;
using System.IO;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodFileCombine : XMLSIMethod
    {
        #region XMLSIMethod Members
        private XMLSIClass _Parent = null;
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
            get { return WELVINIAScript.String; }
        }

        public string Name
        {
            get { return "combine"; }
        }
        public string[] Parameters
        {
            get { return new string[] { "path1", "path2" }; }
        }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path1;
            // Arguments are read by position, so index 0 must be path1 and index 1 must be path2,
            // the order that Parameters lists them in.
            if (!node.TryGetAttribute(shell, 0, out path1))
            {
                return WELVINIAReturn.Error;
            }
            string path2;
            if (!node.TryGetAttribute(shell, 1, out path2))
            {
                return WELVINIAReturn.Error;
            }
            // Path.Combine returns path2 alone when it is rooted, so combining "a" with "/b"
            // yields "/b".
            node.SetReturnValue(shell, Path.Combine(path1, path2));
            return (WELVINIAReturn.Continue);
        }
        #endregion
    }
}
