using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace WELVINIAEditor
{
    /// <summary>
    /// Merges stylesheets: Parse collects the rules of each file in order, a selector seen again
    /// takes the later value of each property; Create writes the rules that a page uses.
    /// At-rules (@media, @font-face, ...) are kept whole.
    /// </summary>
    public class HtmlCss
    {
        /// <summary>
        /// First-seen order of selectors, which Create follows when writing.
        /// </summary>
        private List<string> Selectors = new List<string>();
        /// <summary>
        /// Properties per normalized selector, in the order of their latest definition.
        /// </summary>
        private Dictionary<string, List<KeyValuePair<string, string>>> Rules = new Dictionary<string, List<KeyValuePair<string, string>>>();
        private List<string> AtRules = new List<string>();

        public void Parse(string cssFile)
        {
            string css = Regex.Replace(SyntaxEditor.OpenTextFile(cssFile), "/\\*.*?\\*/", "", RegexOptions.Singleline);
            int pos = 0;
            while (pos < css.Length)
            {
                int open = css.IndexOf('{', pos);
                int semi = css.IndexOf(';', pos);
                string head = (open == -1 ? css.Substring(pos) : css.Substring(pos, open - pos)).Trim();
                // An at-rule whose ';' comes before any '{' is a statement such as @import and
                // ends at that semicolon.
                if (head.StartsWith("@") && semi != -1 && (open == -1 || semi < open))
                {
                    // @import and @charset end at the semicolon.
                    AtRules.Add(css.Substring(pos, semi - pos + 1).Trim());
                    pos = semi + 1;
                    continue;
                }
                // Text after the last block that has no '{' is dropped.
                if (open == -1)
                {
                    break;
                }
                // Braces are counted so a block holding nested blocks, such as @media, ends at its
                // own matching '}'.
                int depth = 0;
                int close = open;
                for (; close < css.Length; close++)
                {
                    if (css[close] == '{')
                        depth++;
                    else if (css[close] == '}' && --depth == 0)
                        break;
                }
                // If the closing brace is missing, close reaches css.Length and the body runs to
                // the end of the text.
                string body = css.Substring(open + 1, Math.Min(close, css.Length) - open - 1);
                if (head.StartsWith("@"))
                {
                    AtRules.Add(head + "{" + body + "}");
                }
                else if (head != "")
                {
                    // Whitespace runs in selectors collapse to one space, so a selector split over
                    // lines shares an entry with its one-line form.
                    AddRule(Regex.Replace(head, "\\s+", " "), body);
                }
                pos = close + 1;
            }
        }

        private void AddRule(string selector, string body)
        {
            List<KeyValuePair<string, string>> properties;
            if (!Rules.TryGetValue(selector, out properties))
            {
                properties = new List<KeyValuePair<string, string>>();
                Rules[selector] = properties;
                Selectors.Add(selector);
            }
            foreach (string item in body.Split(';'))
            {
                int colon = item.IndexOf(':');
                // Empty pieces and pieces with nothing before the colon are skipped.
                if (colon <= 0)
                    continue;
                string name = item.Substring(0, colon).Trim().ToLower();
                // An earlier value of the same property is removed and the new one appended;
                // "p{color:red;margin:0}" then "p{color:blue}" leaves margin: 0 then color: blue.
                properties.RemoveAll(p => p.Key == name);
                properties.Add(new KeyValuePair<string, string>(name, item.Substring(colon + 1).Trim()));
            }
        }

        /// <summary>
        /// A selector is used when each class and id it names occurs in html as a word; one used
        /// selector of a group keeps the whole rule.
        /// </summary>
        private static bool IsUsed(string selector, string html)
        {
            foreach (string one in selector.Split(','))
            {
                bool used = true;
                foreach (Match m in Regex.Matches(one, "[.#](?<name>[\\w-]+)"))
                {
                    // Names must occur with no letter, digit, '_' or '-' on either side; a
                    // selector part naming no class or id, such as body, counts as used.
                    if (!Regex.IsMatch(html, "(?<![\\w-])" + Regex.Escape(m.Groups["name"].Value) + "(?![\\w-])"))
                    {
                        used = false;
                        break;
                    }
                }
                if (used)
                    return true;
            }
            return false;
        }

        public void Create(string outPath, string html)
        {
            StringBuilder sb = new StringBuilder();
            // All at-rules are written unconditionally, ahead of the plain rules.
            foreach (string rule in AtRules)
            {
                sb.Append(rule).Append("\r\n");
            }
            foreach (string selector in Selectors)
            {
                if (!IsUsed(selector, html))
                    continue;
                sb.Append(selector).Append("\r\n{\r\n");
                foreach (KeyValuePair<string, string> p in Rules[selector])
                {
                    sb.Append("    ").Append(p.Key).Append(": ").Append(p.Value).Append(";\r\n");
                }
                sb.Append("}\r\n");
            }
            SyntaxEditor.SaveTextFile(outPath, sb.ToString());
        }
    }
}
