using System.Web;
using WELVINIA;
using HtmlAgilityPack;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //--------------- Html SetAttribute Method ----------------//
    //--------------------------------------------------//

    public class WELVINIAMethodHtmlSetAttribute : XMLSIMethod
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
                return WELVINIAScript.Null;
            }
        }

        public string Name
        {
            get
            {
                return "setAttribute";
            }
        }

        public string[] Parameters
        {
            get
            {
                string[] result = new string[2];
                result[0] = "name";
                result[1] = "value";
                return result;
            }
        }

        /// <summary>
        /// Sets or overwrites one attribute on the referenced node. The two arguments are read in
        /// order, name and then value.
        /// </summary>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object t;
            if (!node.TryGetRef(shell, out t))
            {
                return WELVINIAReturn.TryGet;
            }
            if (!(t is HtmlNode))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.ClassType);
            }
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.TryGet;
            }
            string value;
            if (!node.TryGetAttribute(shell, 1, out value))
            {
                return WELVINIAReturn.TryGet;
            }
            ((HtmlNode)t).SetAttributeValue(name, value);
            return WELVINIAReturn.Default;
        }
    }
}
