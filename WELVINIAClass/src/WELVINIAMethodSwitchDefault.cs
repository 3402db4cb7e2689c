/*
 * Implements the unnamed default method of the switch class. It compares attribute 0 with the
 * Value of each child node and runs the first case child that matches. Children are classified by
 * their method's Parent, which the case and default classes set when they register. If no case
 * matches, the last default child seen is run.
 */
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodSwitchDefault : XMLSIMethod
    {
        private XMLSIClass _Parent = null;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Null; } }
        public string Name { get { return ""; } }
        public string[] Parameters { get { return new string[] { "value" }; } }
        /// <summary>
        /// Both classes are fetched once per instance. They are compared by reference against each
        /// child's method Parent.
        /// </summary>
        private XMLSIClass _CaseType = WELVINIAScript.GetClass("case"),
            _DefaultType = WELVINIAScript.GetClass("default");
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string str;
            if(!node.TryGetAttribute(shell, 0, out str))
                return WELVINIAReturn.Error;

            List<WELVINIANode> children = node.Chlidren;

            // A switch with no children does nothing and lets execution continue.
            if (children == null)
                return WELVINIAReturn.Continue;

            XMLSIClass ic = null;
            WELVINIANode defaultNode = null;

            for(int i = 0 ; i < children.Count ; i ++)
            {
                ic = children[i].Method.Parent;
                if(ic == _CaseType)
                {
                    // Uses exact, case-sensitive string equality. A match returns at once, so
                    // later children are never visited, and a default placed before a matching
                    // case does not run.
                    if(children[i].Value == str)
                        return WELVINIAScript.Run(shell, children[i]);
                }
                else if(ic == _DefaultType)
                    defaultNode = children[i];
            }

            if(defaultNode != null)
                return WELVINIAScript.Run(shell, defaultNode);

            return WELVINIAReturn.Continue;
        }
    }
}
