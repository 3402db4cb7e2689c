/*
 * Provides a script type named "translate" whose object splits a text file into runs of Chinese
 * and non-Chinese characters, lets script code rewrite each Chinese run, and writes the joined
 * result to a file. The empty-named method creates a WELVINIATranslate as its return value, and
 * "chinese" segments a file into its TranslateList. "foreach" runs the node's script body for each
 * Chinese run not yet cached, and "write" concatenates all runs into an output file. The expected
 * order is create, chinese, foreach, write, with Catch reusing one rewrite for repeated identical
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using WELVINIA;

namespace WELVINIAClass
{
    /// <summary>
    /// Script class translate; the method named by the empty string is the constructor that creates
    /// the WELVINIATranslate object.
    /// </summary>
    public class WELVINIAClassTranslate : XMLSIClass
    {
        public string Name { get { return "translate"; } }
        public WELVINIAClassType Type { get { return WELVINIAClassType.Method; } }
        public Dictionary<string, XMLSIMethod> Methods { get { return _Methods; } }
        private Dictionary<string, XMLSIMethod> _Methods = new Dictionary<string, XMLSIMethod>(4);

        public WELVINIAClassTranslate()
        {
            Add(new WELVINIAMethodTranslateDefault());
            Add(new WELVINIAMethodTranslateChinese());
            Add(new WELVINIAMethodTranslateForeach());
            Add(new WELVINIAMethodTranslateWrite());
        }

        private void Add(XMLSIMethod method)
        {
            method.Parent = this;
            _Methods.Add(method.Name, method);
        }

        /// <summary>
        /// Returns null rather than throwing when no method has the given name; the empty string
        /// resolves to the creating method.
        /// </summary>
        public XMLSIMethod GetMethod(string method)
        {
            XMLSIMethod m;
            if (_Methods.TryGetValue(method, out m))
            {
                return m;
            }
            return null;
        }
    }

    public class WELVINIAMethodTranslateForeach : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public XMLSIClass Return { get { return WELVINIAScript.Null; } }
        public string Name { get { return "foreach"; } }
        public string[] Parameters { get { return null; } }
        /// <summary>
        /// Walks the segments in order. A Chinese segment whose text is already a key in Catch is
        /// replaced from it without running the body. Otherwise the text goes into the script
        /// variable named by the first attribute, the body runs, and the variable's final value
        /// becomes both the segment value and the cached result. Example: segments "ab", "中文",
        /// "cd", "中文" run the body once; if it sets the variable to "Chinese", the second "中文" is
        /// replaced from Catch.
        /// </summary>
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
            {
                return WELVINIAReturn.Error;
            }
            if (!(o is WELVINIATranslate))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string name;
            if (!node.TryGetAttribute(shell, 0, out name))
            {
                return WELVINIAReturn.Error;
            }
            WELVINIATranslate t = (WELVINIATranslate)o;
            StringBuilder sb = new StringBuilder();
            WELVINIAReturn r;
            WELVINIATranslateData translateValue;
            for (int i = 0; i < t.TranslateList.Count; i++)
            {
                translateValue = t.TranslateList[i];
                if (translateValue.IsTranslat)
                {
                    if (!t.TranslateText(translateValue))
                    {
                        shell.SetVar(name, new WELVINIAVar(WELVINIAScript.String, translateValue.Value));
                        r = WELVINIAScript.Run(shell, node);
                        // The variable is read back and recorded before the return code is
                        // checked, so a body that breaks or fails still leaves its rewrite in
                        // place; Convert.ToString turns a null variable into an empty string.
                        t.TranslateText(translateValue, Convert.ToString(shell.GetVarObject(name)));
                        // Break ends the loop but the method still returns Continue; Continue and
                        // Next move to the next segment; any other code is returned to the caller
                        // at once.
                        if (r == WELVINIAReturn.Break)
                        {
                            break;
                        }
                        else if (r != WELVINIAReturn.Continue && r != WELVINIAReturn.Next)
                        {
                            return r;
                        }
                    }
                }
            }
            return WELVINIAReturn.Continue;
        }
    }

    public class WELVINIAMethodTranslateDefault : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return ""; } }
        public string[] Parameters { get { return new string[] { "file" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            // The new object starts with an empty segment list and cache and is handed to the
            // script as this call's return value.
            WELVINIATranslate t = new WELVINIATranslate();

            node.SetReturnValue(shell, t);
            return WELVINIAReturn.Continue;

        }
    }

    /// <summary>
    /// One segment of the source text: Value holds its current text, and IsTranslat is true when
    /// the segment is a run of characters in the '一' to '龥' range.
    /// </summary>
    public class WELVINIATranslateData
    {
        public string Value;
        public bool IsTranslat;

        public WELVINIATranslateData(string v, bool t)
        {
            Value = v;
            IsTranslat = t;
        }
    }

    public class WELVINIATranslate
    {
        public List<WELVINIATranslateData> TranslateList = new List<WELVINIATranslateData>();

        /// <summary>
        /// Maps an original segment text to its rewritten text, so equal Chinese runs are rewritten
        /// only once.
        /// </summary>
        public Dictionary<string, string> Catch = new Dictionary<string, string>();

        public WELVINIATranslate()
        {
        }

        /// <summary>
        /// Stores the rewrite under the segment's old text before overwriting Value; reversing
        /// these two lines would key the cache by the new text.
        /// </summary>
        public void TranslateText(WELVINIATranslateData data, string v)
        {
            Catch[data.Value] = v;
            data.Value = v;
        }

        /// <summary>
        /// Returns true and swaps in the cached text when this exact text was rewritten before;
        /// otherwise returns false and leaves Value unchanged.
        /// </summary>
        public bool TranslateText(WELVINIATranslateData data)
        {
            if (Catch.ContainsKey(data.Value))
            {
                data.Value = Catch[data.Value];
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the whole file and cuts it into maximal runs, each flagged by whether its
        /// characters fall in '一'..'龥'. Segments are appended to TranslateList, so a second call
        /// adds to the existing list. An empty file adds nothing.
        /// </summary>
        public void ChineseTranslate(string srcFile)
        {
            StreamReader sr = File.OpenText(srcFile);
            string s = sr.ReadToEnd();
            sr.Close();

            Char c;
            bool prevTranslate = false;
            StringBuilder strBuilder = new StringBuilder();
            int chrLength = s.Length;
            if (chrLength == 0)
            {
                return;
            }
            // The first character's class seeds prevTranslate, so the loop's first iteration
            // appends to the builder instead of emitting an empty segment.
            c = s[0];
            if (c >= '一' && c <= '龥')
            {
                prevTranslate = true;
            }
            for (int i = 0; i < chrLength; i++)
            {
                c = s[i];

                if (c >= '一' && c <= '龥')
                {
                    if (prevTranslate)
                    {
                        strBuilder.Append(c);
                    }
                    else
                    {
                        // A class change flushes the finished run with its flag and starts a new
                        // run with the current character; e.g. "ab中" emits "ab" as non-Chinese
                        // when '中' is reached.
                        TranslateList.Add(new WELVINIATranslateData(strBuilder.ToString(), prevTranslate));
                        strBuilder.Length = 0;
                        strBuilder.Append(c);
                        prevTranslate = true;
                    }
                }
                else
                {
                    if (prevTranslate)
                    {
                        TranslateList.Add(new WELVINIATranslateData(strBuilder.ToString(), prevTranslate));
                        strBuilder.Length = 0;
                        strBuilder.Append(c);
                        prevTranslate = false;
                    }
                    else
                    {
                        strBuilder.Append(c);
                    }
                }
            }
            // The last run is never followed by a class change, so it is flushed here.
            if (strBuilder.Length > 0)
            {
                TranslateList.Add(new WELVINIATranslateData(strBuilder.ToString(), prevTranslate));
            }
        }

        /// <summary>
        /// Joins all segment values in order, so untouched runs reproduce the source text and
        /// rewritten runs appear in their place; the file is overwritten and written as UTF-8.
        /// </summary>
        public void Write(string fileName)
        {
            StringBuilder sb = new StringBuilder();
            int i;
            for (i = 0; i < TranslateList.Count; i++)
            {
                sb.Append(TranslateList[i].Value);
            }
            StreamWriter fs = new StreamWriter(fileName, false, UTF8Encoding.UTF8);
            fs.Write(sb);
            fs.Close();
        }
    }

    public class WELVINIAMethodTranslateChinese : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }
        public XMLSIClass Return { get { return _Parent; } }
        public string Name { get { return "chinese"; } }
        public string[] Parameters { get { return new string[] { "file" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
            {
                return WELVINIAReturn.Error;
            }
            if (!(o is WELVINIATranslate))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string file;
            if (!node.TryGetAttribute(shell, 0, out file))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIATranslate t = o as WELVINIATranslate;

            t.ChineseTranslate(file);
            return WELVINIAReturn.Continue;

        }
    }

    public class WELVINIAMethodTranslateWrite : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.Null; } }
        public string Name { get { return "write"; } }
        public string[] Parameters { get { return new string[] { "file" }; } }
        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            object o;
            if (!node.TryGetRef(shell, out o))
            {
                return WELVINIAReturn.Error;
            }
            if (!(o is WELVINIATranslate))
            {
                return shell.ThrowRef(node, WELVINIAErrorType.Type);
            }
            string file;
            if (!node.TryGetAttribute(shell, 0, out file))
            {
                return WELVINIAReturn.Error;
            }

            WELVINIATranslate t = o as WELVINIATranslate;
            t.Write(file);
            return WELVINIAReturn.Continue;
        }
    }
}
