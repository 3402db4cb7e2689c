/*
 * Sets up the script class "html", whose methods work on HtmlAgilityPack nodes. The constructor
 * creates one object for each method and passes it to Add. Add points the method's Parent back at
 * this class and stores it under its Name, so GetMethod can later find a script call by name.
 * Methods whose Return is their Parent hand results back as this same class, so calls can chain on
 * the nodes they return.
 */
using System;
using System.Collections.Generic;
using WELVINIA;

namespace WELVINIAClass
{
    //--------------------------------------------------//
    //-------------------- Html Class --------------------//
    //--------------------------------------------------//

    public class WELVINIAClassHtml : XMLSIClass
    {
        public string Name
        {
            get
            {
                return "html";
            }
        }

        public WELVINIAClassType Type
        {
            get
            {
                return WELVINIAClassType.Method;
            }
        }

        /// <summary>
        /// Six is only the starting capacity. The constructor adds eleven methods, and the
        /// dictionary grows to hold them.
        /// </summary>
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(6);
        public Dictionary<string, XMLSIMethod> Methods
        {
            get
            {
                return _Methods;
            }
        }

        public WELVINIAClassHtml()
        {
            // This method's Name is the empty string, so it is stored under the empty key.
            Add(new WELVINIAMethodHtmlDefault());

            Add(new WELVINIAMethodHtmlGetAttribute());
            Add(new WELVINIAMethodHtmlSetAttribute());

            Add(new WELVINIAMethodHtmlInnerHtml());
            Add(new WELVINIAMethodHtmlInnerText());

            Add(new WELVINIAMethodHtmlLoadHtml());
            Add(new WELVINIAMethodHtmlLoadUrl());

            Add(new WELVINIAMethodHtmlOuterHtml());

            Add(new WELVINIAMethodHtmlSelect());
            Add(new WELVINIAMethodHtmlSelectSingle());

            Add(new WELVINIAMethodHtmlRemove());
        }

        /// <summary>
        /// Parent must be set before the method is stored, because methods such as loadHtml report
        /// their Parent as their Return class.
        /// </summary>
        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            // Dictionary.Add throws ArgumentException on a repeated key, so two methods with the
            // same Name would stop construction.
            _Methods.Add(method.Name,method);
        }
        /// <summary>
        /// Returns null rather than throwing when no method has the given name.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod result;
            if (_Methods.TryGetValue(method, out result))
            {
                return result;
            }
            return null;
        }
    }
}
