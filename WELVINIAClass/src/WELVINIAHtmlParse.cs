/*
 * Wraps one HTML string and works on it by scanning text rather than by building a document tree.
 * Query methods turn a path such as "div.class=main/span" into per-level entries with GetTagPath,
 * then narrow the match one level at a time through FindOutTag or FindInnerTag. Rewriting methods
 * walk the text with char pointers inside fixed blocks, so the project must allow unsafe code.
 * Each rewriter keeps a cut pointer: at a matching tag it copies text up to the attribute value,
 * appends the new value, moves the cut past the old one, and finally appends the tail.
 */
using System;
using WELVINIA;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;
using System.Web.Security;

namespace WELVINIAClass
{
    /// <summary>
    /// 网页处理
    /// </summary>
    
    public partial class WELVINIAHtmlParse
    {
        /// <summary>
        /// The HTML given to the constructor; the methods below read it and build new strings, so
        /// one instance can be queried and converted several times.
        /// </summary>
        private string Content;

         /// <summary>
        ///初始化接口
        /// </summary>
        /// <param name="html">网页</param>
        public WELVINIAHtmlParse(string html)
        {
            Content = html;
        }

        /// <summary>
        /// 搜索外部匹配
        /// </summary>
        /// <param name="path">标签搜索路径</param>
        /// <param name="find">需要匹配的文本</param> 
        /// <returns>返回值</returns>
        public string OuterHtml(string path, string find)
        {
            // Each path segment is one nesting level: paths[0] is searched in the whole Content,
            // and every later segment only inside the text the previous level returned.
            WELVINIAHtmlPath[] paths = GetTagPath(path);
            string value = null;
            // pos survives across loop passes and is passed by ref, so the retry loop relies on
            // FindOutTag moving it forward to reach the next top-level candidate instead of the
            // same one again.
            int pos = 0;
            int pos2 = 0;
            // Retries with the next top-level match while a deeper level fails or the result lacks
            // find; a null find accepts the first full chain. Only running out of top-level
            // matches returns null.
            do
            {
                value = FindOutTag(Content, paths[0], ref pos);
                if (value == null)
                {
                    return null;
                }
                for (int i = 1; i < paths.Length; i++)
                {
                    // Reset per level because each level searches a fresh string, the previous
                    // level's result, from its start.
                    pos2 = 0;
                    value = FindOutTag(value, paths[i], ref pos2);
                    if (value == null)
                    {
                        break;
                    }
                }
            }
            while (value == null || (find != null && value.IndexOf(find) < 0));

            return value;
        }

        /// <summary>
        /// 取出外部列表
        /// </summary>
        /// <param name="path">标签搜索路径</param>
        /// <returns>返回值</returns>
        public ArrayList OuterList(string path)
        {
            // Same level-by-level narrowing as OuterHtml, but collects every top-level match whose
            // whole chain succeeds, in document order; nothing matching gives an empty list.
            ArrayList array = new ArrayList();
            WELVINIAHtmlPath[] paths = GetTagPath(path);
            string temp;
            int pos = 0;
            int pos2;
            while (true)
            {
                temp = FindOutTag(Content, paths[0], ref pos);
                if (temp == null)
                {
                    break;
                }
                for (int i = 1; i < paths.Length; i++)
                {
                    pos2 = 0;
                    temp = FindOutTag(temp, paths[i], ref pos2);
                    if (temp == null)
                    {
                        break;
                    }
                }
                // A chain that breaks at a deeper level leaves temp null, so that candidate is
                // dropped and the scan moves on.
                if (temp != null)
                {
                    array.Add(temp);
                }
            }
            return array;
        }

        /// <summary>
        /// 搜索内部匹配
        /// </summary>
        /// <param name="path">标签搜索路径</param>
        /// <param name="find">需要匹配的文本</param> 
        /// <returns>返回值</returns>
        public string InnerHtml(string path, string find)
        {
            // Mirrors OuterHtml step for step but narrows with FindInnerTag, including the retry
            // on a failed chain or a missing find text.
            WELVINIAHtmlPath[] paths = GetTagPath(path);
            string value = null;
            int pos = 0;
            int pos2 = 0;
            do
            {
                value = FindInnerTag(Content, paths[0], ref pos);
                if (value == null)
                {
                    return null;
                }
                for (int i = 1; i < paths.Length; i++)
                {
                    pos2 = 0;
                    value = FindInnerTag(value, paths[i], ref pos2);
                    if (value == null)
                    {
                        break;
                    }
                }
            }
            while (value == null || (find != null && value.IndexOf(find) < 0));

            return value;
        }

        /// <summary>
        /// 取出内部部列表
        /// </summary>
        /// <param name="html">网页</param>
        /// <param name="path">标签搜索路径</param>
        /// <returns>返回值</returns>
        public ArrayList InnerList(string html, string path)
        {
            // Mirrors OuterList with FindInnerTag, returning an empty list when no top-level match
            // exists.
            ArrayList array = new ArrayList();
            WELVINIAHtmlPath[] paths = GetTagPath(path);
            string temp;
            int pos = 0;
            int pos2;
            while (true)
            {
                temp = FindInnerTag(Content, paths[0], ref pos);
                if (temp == null)
                {
                    break;
                }
                for (int i = 1; i < paths.Length; i++)
                {
                    pos2 = 0;
                    temp = FindInnerTag(temp, paths[i], ref pos2);
                    if (temp == null)
                    {
                        break;
                    }
                }
                if (temp != null)
                {
                    array.Add(temp);
                }
            }
            return array;
        }

        /// <summary>
        /// 解析Html标签路径
        /// </summary>
        /// <param name="value">路径</param>
        /// <returns></returns>
        private static WELVINIAHtmlPath[] GetTagPath(string value)
        {
            // Segments are split on '/', then a '.' separates the tag name from one name=value
            // attribute filter. Example: "div.class=main/span" gives {TagName "div", attribute
            // class=main} and {TagName "span", no attribute}.
            string[] v = value.Split('/');
            WELVINIAHtmlPath[] array = new WELVINIAHtmlPath[v.Length];
            for (int i = 0; i < v.Length; i++)
            {
                string s = v[i];
                string[] s2 = s.Split('.');
                WELVINIAHtmlPath item = new WELVINIAHtmlPath();
                item.TagName = s2[0];
                if (s2.Length > 1)
                {
                    // Only s2[1] is used, so text after a second '.' is ignored; a filter without
                    // '=' leaves s3 with one element and s3[1] throws IndexOutOfRangeException.
                    string[] s3 = s2[1].Split('=');
                    WELVINIAHtmlAttribute att = new WELVINIAHtmlAttribute();
                    att.Name = s3[0];
                    att.Value = s3[1];
                    item.TagAttribute = att;
                }
                else
                {
                    item.TagAttribute = null;
                }
                array[i] = item;
            }
            return array;
        }

        /// <summary>
        /// 替换标签属性值
        /// </summary>
        /// <param name="html">网页</param>
        /// <param name="tagPath">标签路径</param>
        /// <param name="attrName">属性名</param>
        /// <param name="attr">属性值列表</param>
        /// <returns></returns>
        public unsafe static string SetTagAttribute(string html, string tagPath, string attrName, ArrayList attr)
        {
            // No replacement values means nothing to write, so the input is returned as is.
            if (attr.Count == 0)
            {
                return html;
            }
            // Only the first path segment counts, so matching is by tag name and optional
            // attribute filter anywhere in html.
            WELVINIAHtmlPath path = GetTagPath(tagPath)[0];
            int pos = 0;
            // pStart marks the start of text not yet copied to sb; it only moves forward, past
            // each replaced value.
            fixed (char* pHtml = html, cName = path.TagName)
            {

                StringBuilder sb = new StringBuilder();
                char* pNext = pHtml;
                char* pEnd = pHtml + html.Length;
                char* pValue;
                char* pStart = pNext;
                int len;
                do
                {
                    if (*pNext == '<')
                    {
                        pValue = pNext;
                        // Case-insensitive name match right after '<', so "<IMG" matches a path
                        // "img".
                        if (CompareTo(pNext + 1, cName, path.TagName.Length))
                        {
                            // The character after the name must be a space, tab, CR, LF or '>',
                            // which keeps a path "a" from matching "<abbr" or "<area".
                            if (*(UInt16*)(pNext + path.TagName.Length + 1) == ' '
                                || *(UInt16*)(pNext + path.TagName.Length + 1) == '>'
                                || *(UInt16*)(pNext + path.TagName.Length + 1) == '\r'
                                || *(UInt16*)(pNext + path.TagName.Length + 1) == '\n'
                                || *(UInt16*)(pNext + path.TagName.Length + 1) == '\t')
                            {
                                // Without a filter every tag with the name qualifies; with one,
                                // IsAttribute must also accept the tag.
                                if (path.TagAttribute == null ||
                                    (path.TagAttribute != null &&
                                     IsAttribute(pNext + path.TagName.Length + 1, pEnd, path.TagAttribute.Name, path.TagAttribute.Value)))
                                {
                                    // On success pValue and len give the span of the existing
                                    // value: text before it is copied, attr[pos] takes its place
                                    // and the cut moves past the old value.
                                    if (getAttributePos(pNext, pEnd, attrName, out pValue, out len))
                                    {

                                        // Stops at the first qualifying tag with the attribute
                                        // once all values are used; the rest of the text goes out
                                        // unchanged through the tail append.
                                        if (pos >= attr.Count)
                                        {
                                            break;
                                        }
                                        sb.Append(new string(pStart, 0, (int)(pValue - pStart)));
                                        sb.Append(attr[pos]);
                                        pStart = pValue + len;
                                    }
                                    // pos advances for every qualifying tag, even one lacking
                                    // attrName, so values pair with tags by position. Example:
                                    // three qualifying tags, the second without the attribute,
                                    // values ["x","y"]: the first gets x, the second uses index 1
                                    // without writing, and at the third pos is 2, so the loop
                                    // stops.
                                    pos++;
                                }
                            }
                        }
                    }
                    pNext += 1;

                }
                while (pNext < pEnd);

                // Copies everything after the last replaced value, or the whole html when nothing
                // was replaced.
                sb.Append(new string(pStart, 0, (int)(pEnd - pStart)));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 相对路径转换为绝对路径
        /// </summary>
        /// <param name="baseUrl">基础路径</param>
        /// <returns></returns>
        public unsafe string ToPath(string baseUrl)
        {
            // Null or empty content comes back unchanged before baseUrl is parsed.
            if (string.IsNullOrEmpty(Content))
            {
                return Content;
            }

            // new Uri throws on a relative or malformed baseUrl, so it must be an absolute URI.
            Uri baseUri = new Uri(baseUrl);
            fixed (char* pHtml = Content)
            {
                StringBuilder sb = new StringBuilder();
                char* pNext = pHtml;
                char* pEnd = pHtml + Content.Length;
                char* pValue;
                char* pStart = pNext;
                int len;
                string tagName, attr, value;
                do
                {
                    if (*pNext == '<')
                    {
                        // GetTagName returns null when no delimiter follows before the end;
                        // switching on null falls to default, leaving attr null and the tag
                        // untouched.
                        tagName = GetTagName(pNext, pEnd);
                        if (tagName != null)
                        {
                            tagName = tagName.ToLower();
                        }
                        // Only these four tags are rewritten: a and link through href, img and
                        // script through src.
                        switch (tagName)
                        {
                            case "a":
                                attr = "href";
                                break;
                            case "link":
                                attr = "href";
                                break;
                            case "img":
                                attr = "src";
                                break;
                            case "script":
                                attr = "src";
                                break;
                            default:
                                attr = null;
                                break;

                        }
                        if (attr != null && getAttributePos(pNext, pEnd, attr, out pValue, out len))
                        {

                            sb.Append(new string(pStart, 0, (int)(pValue - pStart)));
                            value = new string(pValue, 0, len);
                            try
                            {
                                // The value is resolved against the base, and an absolute value
                                // stays absolute. Example: with a base in folder /docs/guide/,
                                // "../img/x.png" becomes /docs/img/x.png on the base host. If the
                                // value cannot be parsed the exception is swallowed and the
                                // original text is written back.
                                value = new Uri(baseUri, value).ToString();
                            }
                            catch
                            {
                            }
                            sb.Append(value);
                            pStart = pValue + len;
                        }
                    }
                    pNext += 1;

                }
                while (pNext < pEnd);

                sb.Append(new string(pStart, 0, (int)(pEnd - pStart)));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 比较字符是否一样
        /// </summary>
        /// <param name="pValue">源字符位置</param>
        /// <param name="pCompare">比较字符指针</param>
        /// <param name="maxLen">最大长度</param>
        /// <returns></returns>
        private unsafe static bool CompareTo(char* pValue, char* pCompare, int maxLen)
        {
            // Compares exactly maxLen characters with ASCII case folding; both buffers need that
            // many readable characters.
            for (int i = 0; i < maxLen; i++)
            {
                if (*pValue != *pCompare)
                {
                    // '@' < c < '[' is A–Z and '`' < c < '{' is a–z; the other side must then be
                    // the same letter in the other case, 32 code units away. Example: 'D' (68)
                    // matches 'd' (100) because 68 + 32 = 100. Any other difference fails.
                    if (*pValue > '@' && *pValue < '[')
                    {
                        if (*pValue + 32 != *pCompare)
                        {
                            return false;
                        }
                    }
                    else if (*pValue > '`' && *pValue < '{')
                    {
                        if (*pValue - 32 != *pCompare)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;

                    }

                }
                pValue += 1;
                pCompare += 1;
            }
            return true;
        }

        /// <summary>
        /// Reads the tag name after '&lt;' and an optional '/', stopping at whitespace, '&gt;' or
        /// '/', and returns it lowercased. Example: "&lt;/Div&gt;" gives "div", "&lt;br/&gt;" gives
        /// "br", "&lt;&gt;" gives "". Returns null when the end pointer is reached first.
        /// </summary>
        private unsafe static string GetTagName(char* pHtml, char* pEnd)
        {
            char* pNext = pHtml, pStart = pHtml;
            if (*pNext == '<')
            {
                pStart += 1;
            }
            if (*pStart == '/')
            {
                pStart += 1;
            }
            pNext = pStart;
            while (pNext < pEnd)
            {
                if (*pNext == ' ' ||
                    *pNext == '\r' ||
                    *pNext == '\n' ||
                    *pNext == '\t' ||
                    *pNext == '>' ||
                    *pNext == '/')
                {
                    return new string(pStart, 0, Convert.ToInt32(pNext - pStart)).ToLower();

                }
                pNext += 1;
            }
            return null;
        }
        /// <summary>
        /// 清除属性,保留转义部份
        /// </summary>
        /// <param name="html">网页</param>
        /// <param name="skip">跳过</param>
        /// <returns></returns>
        private unsafe string ClearAttribute(string html, string skip)
        {
            // Strips attributes for Html: skip is a '|'-separated list of tag names, and each
            // listed tag is rewritten to '<', an optional '/', the name and '>'. All other text is
            // copied unchanged.
            if (string.IsNullOrEmpty(html))
            {
                return "";
            }
            if (string.IsNullOrEmpty(skip))
            {
                return Content;
            }
            // The trailing '|' lets every entry, the last included, be found as "name|".
            skip += "|";
            char[] value = new char[html.Length];
            fixed (char* pHtml = html)
            {
                fixed (char* pResult = value)
                {
                    char* pNext = pHtml;
                    char* pEnd = pNext + html.Length;
                    char* pStart;
                    string tag;
                    char* pWrite = pResult;
                    do
                    {
                        if (*pNext == '<' && skip != null)
                        {
                            pStart = pNext + 1;

                            if (*pStart == '/')
                            {
                                pStart += 1;
                            }
                            char* pEndTag = pStart;
                            // The name ends at whitespace, '>' or a new '<'; unlike Html, '/' is
                            // not a delimiter here, so "<br/>" reads as "br/".
                            while (pEndTag < pEnd)
                            {
                                if (*pEndTag == ' ' || *pEndTag == '>' || *pEndTag == '<' || *pEndTag == '\r' || *pEndTag == '\n' || *pEndTag == '\t')
                                {
                                    break;
                                }
                                pEndTag++;
                            }
                            tag = new string(pStart, 0, Convert.ToInt32(pEndTag - pStart)).ToLower();
                            // Example with skip "p": "<p class=\"x\">hi</p>" becomes "<p>hi</p>";
                            // the opening and closing tags both go through this branch.
                            if (tag != "" && skip.IndexOf(tag + "|") >= 0)
                            {
                                for (; pNext < pEndTag; pNext += 1)
                                {
                                    *pWrite = *pNext;
                                    pWrite += 1;
                                }
                                *pWrite = '>';
                                pWrite += 1;
                                // Jumps past the tag's closing '>'; without one, FindChar returns
                                // the distance to the end and the +1 moves pNext past pEnd, ending
                                // the loop.
                                pNext += FindChar(pNext, pEnd, '>') + 1;
                                continue;
                            }
                        }
                        *pWrite = *pNext;
                        pWrite += 1;
                        pNext += 1;

                    }
                    while (pNext < pEnd);
                    return new string(value, 0, Convert.ToInt32(pWrite - pResult));
                }
            }
        }

        /// <summary>
        /// 对指定值进行替换
        /// </summary>
        /// <param name="skip">跳过</param>
        /// <returns></returns>
        public string Replace(string skip)
        {
            // Applies text rules from skip in order, each seeing the result of the ones before:
            // rules are separated by "||", a rule "old>>new" replaces old with new, and a rule
            // without ">>" is deleted everywhere.
            if (string.IsNullOrEmpty(Content))
            {
                return "";
            }
            if (string.IsNullOrEmpty(skip))
            {
                return Content;
            }
            // Example: "foo>>bar||baz" turns "foo baz" into "bar ". Empty rules, as from a
            // trailing "||", are skipped.
            string[] temp = Regex.Split(skip, @"\|\|", RegexOptions.IgnoreCase);
            string content = Content;
            for (int i = 0; i < temp.Length; i++)
            {
                if (temp[i] == "")
                {
                    continue;
                }
                // Only the first two parts are used, so "a>>b>>c" replaces a with b; a rule
                // starting with ">>" has an empty old text, which string.Replace rejects with
                // ArgumentException.
                string[] reps = Regex.Split(temp[i], ">>", RegexOptions.IgnoreCase);
                if (reps.Length > 1)
                {
                    content = content.Replace(reps[0], reps[1]);
                }
                else
                {
                    content = content.Replace(temp[i], "");
                }
            }
            return content;
        }

        /// <summary>
        /// 取出Html
        /// </summary>
        /// <param name="keep">保留的标签</param>
        /// <param name="clearAttr">清除的属性，为null则不清除属性</param>
        /// <returns></returns>
        public unsafe string Html(string keep, string clearAttr)
        {
            // With keep null or empty every tag is removed and only text remains; otherwise keep
            // is a '|'-separated list of tag names to keep and all other tags are dropped. A
            // non-empty clearAttr then strips attributes through ClearAttribute.
            if (string.IsNullOrEmpty(Content))
            {
                return "";
            }
            if (string.IsNullOrEmpty(keep))
            {
                keep = null;
            }
            else
            {
                // Same trailing-'|' rule as ClearAttribute, so each kept name is found as "name|".
                keep += "|";//don't remove
            }
            char[] value = new char[Content.Length];
            fixed (char* pHtml = Content)
            {
                fixed (char* pResult = value)
                {
                    char* pNext = pHtml;
                    char* pEnd = pNext + Content.Length;
                    char* pStart;
                    string tag;
                    char* pWrite = pResult;
                    do
                    {
                        if (*pNext == '<')
                        {
                            if (keep == null)
                            {
                                // Drops the whole tag through its '>'; an unclosed '<' drops the
                                // rest of the content.
                                pNext += FindChar(pNext, pEnd, '>') + 1;
                                continue;
                            }
                            pStart = pNext + 1;

                            if (*pStart == '/')
                            {
                                pStart += 1;
                            }
                            // The name ends at whitespace, '>' or '/', so "<br/>" and "</br>" both
                            // read "br".
                            char* pEndTag = pStart;
                            while (pEndTag < pEnd)
                            {
                                if (*pEndTag == ' ' || *pEndTag == '>' || *pEndTag == '/'
                                    || *pEndTag == '\r' || *pEndTag == '\n' || *pEndTag == '\t')
                                {
                                    break;
                                }
                                pEndTag++;
                            }
                            tag = new string(pStart, 0, Convert.ToInt32(pEndTag - pStart)).ToLower();

                            // An empty name, as in "<>", is not dropped and falls through to be
                            // copied. Example with keep "p": "<div><p>a</p></div>" becomes
                            // "<p>a</p>".
                            if (tag != "" && keep.IndexOf(tag + "|") < 0)
                            {

                                pNext += FindChar(pNext, pEnd, '>') + 1;
                                continue;
                            }
                            // Copies the kept tag up to, not including, its '>'; the write after
                            // this block copies the '>' itself.
                            while (pNext < pEnd)
                            {
                                *pWrite = *pNext;
                                pWrite += 1;
                                pNext += 1;
                                if (*pNext == '>')
                                {
                                    break;
                                }
                            }
                            // A kept tag with no '>' ends the scan; what was copied so far is
                            // still returned.
                            if (pNext >= pEnd)
                            {
                                break;
                            }
                        }
                        *pWrite = *pNext;
                        pWrite += 1;
                        pNext += 1;

                    }
                    while (pNext < pEnd);
                    if (string.IsNullOrEmpty(clearAttr))
                    {
                        return new string(value, 0, Convert.ToInt32(pWrite - pResult));
                    }
                    else
                    {
                        // clearAttr is passed as ClearAttribute's skip, so it names the tags whose
                        // attributes are removed.
                        return ClearAttribute(new string(value, 0, Convert.ToInt32(pWrite - pResult)), clearAttr);

                    }
                }
            }
        }
        /// <summary>
        /// 替换multi为单个文本
        /// </summary>
        /// <param name="v">需要处理的文本</param>
        /// <returns>返回值</returns>
        public static string Trim(string v)
        {
            // Normalizes whitespace line by line: tabs are removed, full-width spaces become
            // ordinary spaces, each line is trimmed, blank lines are dropped and the rest are
            // joined with CRLF. Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(v))
            {
                return v;
            }
            v = v.Replace("\t", "").Replace("　", " ");
            StringBuilder sb = new StringBuilder();
            // Splitting on both CR and LF with RemoveEmptyEntries treats CRLF, LF and CR alike.
            // Example: "  a \r\n\r\n\tb " becomes "a\r\nb".
            foreach (string s in v.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string s2 = s.Trim();
                if (s2 != "")
                {
                    sb.Append(s2);
                    sb.Append("\r\n");
                }
            }
            // Removes the CRLF added after the last line; when no line survives, sb is empty and
            // the result is "".
            if (sb.Length > 2)
            {
                sb.Length = sb.Length - 2;
            }
            return sb.ToString();

        }



        /// <summary>
        /// 转换为纯文本
        /// </summary>
        /// <param name="length">最大长度,为0不限制长度 </param>
        /// <returns>返回值</returns>
        public unsafe string Text(int length)
        {
            // Strips tags and decodes entities into plain text, cut to length characters when
            // length is positive. Every ordinary space is dropped, while tabs and line breaks are
            // kept.
            if (Content == null)
            {
                return null;
            }
            char[] result = new char[Content.Length + 2];
            fixed (char* pHtml = Content)
            {

                fixed (char* pResult = result)
                {
                    char* pNext = pHtml;
                    char* pEnd = pNext + Content.Length;
                    char* pNext2, pWrite = pResult;

                    *pWrite = ' ';
                    do
                    {
                        // Skips from '<' to the next '>'; an unclosed tag puts pNext past pEnd and
                        // ends the loop.
                        if (*pNext == '<')
                        {
                            pNext2 = pNext + 1;
                            if (*pNext2 == '/')
                            {
                                pNext2 += 1;
                            }
                            while (pNext2 < pEnd)
                            {
                                if (*pNext2 == '>')
                                {
                                    break;
                                }
                                pNext2 += 1;
                            }
                            pNext = pNext2 + 1;
                        }
                        else
                        {
                            // Example: "<b>x y</b>&amp;" yields "xy&": both tags vanish, the space
                            // is dropped and the entity is decoded.
                            if (*pNext != ' ')
                            {
                                *pWrite = *pNext;
                                pWrite += 1;
                            }
                            pNext += 1;
                        }

                    }
                    while (pNext < pEnd);
                    if (pWrite > pResult && *pWrite == ' ')
                    {
                        pWrite -= 1;
                    }
                    string value = new string(result, 0, Convert.ToInt32(pWrite - pResult));
                    // Decoding runs after spaces are removed, so a space produced by an entity
                    // such as &#32; survives.
                    value = HttpUtility.HtmlDecode(value);
                    // The cut applies to decoded text, so "&amp;" counts as one character.
                    if (length > 0 && value.Length > length)
                    {
                        return value.Substring(0, length);
                    }
                    else
                    {
                        return value;
                    }
                }
            }
        }

        /// <summary>
        /// 取出首尾标签之间的内容
        /// </summary>
        /// <param name="html">网页</param>
        /// <returns>返回值</returns>
        public unsafe static bool BackTag(string html, out string innerHtml)
        {
            // Returns the content inside an outer tag. The first non-whitespace character must be
            // '<'; otherwise the result is false with innerHtml null.
            fixed (char* pStart = html)
            {
                bool find = false;
                char* pNext = pStart;
                char* pEnd = pStart + html.Length;
                char* pNext2;
                string tag = null, tag2 = null;
                while (pNext < pEnd)
                {
                    if (*pNext == '<')
                    {
                        tag = GetTagName(pNext, pEnd);
                        // Moves past the opening tag's '>', so its attributes are not part of the
                        // result.
                        pNext += FindChar(pNext, pEnd, '>') + 1;
                        find = true;
                        break;
                    }
                    else if (*pNext != ' ' && *pNext != '\r' && *pNext != '\t' && *pNext != '\n' && *pNext != 11)
                    {
                        break;
                    }


                    pNext += 1;
                }
                if (!find)
                {
                    innerHtml = null;
                    return false;
                }
                // Scans backward for the last '<' and reads its name; GetTagName skips the '/' of
                // a closing tag, so "</div>" compares equal to "div".
                pNext2 = pEnd;
                while (pNext2 > pStart)
                {
                    if (*pNext2 == '<')
                    {
                        tag2 = GetTagName(pNext2, pEnd);
                        break;
                    }
                    pNext2 -= 1;
                }
                // The inner part is cut only when the last tag comes after the opening one and has
                // the same name. Example: "  <div><b>x</b></div>" gives "<b>x</b>".
                if (pNext2 - pNext > 0 && tag == tag2)
                {
                    innerHtml = new string(pNext, 0, Convert.ToInt32(pNext2 - pNext));
                    return true;
                }
                else
                {
                    // Otherwise everything after the opening tag is kept and the result is still
                    // true. Example: "<div>text" has its only '<' at the opening tag, so "text" is
                    // returned.
                    innerHtml = new string(pNext, 0, Convert.ToInt32(pEnd - pNext));
                    return true;

                }
            }

        }
        /// <summary>
        /// 转换相对路径为绝对路径
        /// </summary>
        /// <param name="baseUrl">基础路径</param>
        /// <returns></returns>
        public unsafe string ToAbsolute(string baseUrl)
        {
            // Same pass as ToPath: a/link href and img/script src values are resolved against
            // baseUrl, and values that fail to parse stay as written.
            string value = Content;
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            Uri baseUri = new Uri(baseUrl);
            fixed (char* pHtml = value)
            {
                StringBuilder sb = new StringBuilder();
                char* pNext = pHtml;
                char* pEnd = pHtml + value.Length;
                char* pValue;
                char* pStart = pNext;
                int len;
                string tagName, attr, val;
                do
                {
                    if (*pNext == '<')
                    {
                        tagName = GetTagName(pNext, pEnd);
                        if (tagName != null)
                        {
                            tagName = tagName.ToLower();
                        }
                        switch (tagName)
                        {
                            case "a":
                                attr = "href";
                                break;
                            case "link":
                                attr = "href";
                                break;
                            case "img":
                                attr = "src";
                                break;
                            case "script":
                                attr = "src";
                                break;
                            default:
                                attr = null;
                                break;

                        }
                        if (attr != null && getAttributePos(pNext, pEnd, attr, out pValue, out len))
                        {

                            sb.Append(new string(pStart, 0, (int)(pValue - pStart)));
                            val = new string(pValue, 0, len);
                            try
                            {
                                val = new Uri(baseUri, val).ToString();
                            }
                            catch
                            {
                            }
                            sb.Append(val);
                            pStart = pValue + len;
                        }
                    }
                    pNext += 1;

                }
                while (pNext < pEnd);

                sb.Append(new string(pStart, 0, (int)(pEnd - pStart)));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 转换为下载路径
        /// </summary>
        /// <param name="baseUrl">基础路径</param>
        /// <param name="filePath">本地路径</param>
        /// <param name="startUrl">起始页路径</param>
        /// <returns>返回内容</returns>
        public unsafe string ToDownload(string baseUrl, string filePath, string startUrl)
        {
            // Like ToAbsolute, but each resolved URL is fetched into filePath through Download and
            // the value becomes startUrl followed by the local file name.
            string value = Content;
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            Uri baseUri = new Uri(baseUrl);
            fixed (char* pHtml = value)
            {
                StringBuilder sb = new StringBuilder();
                char* pNext = pHtml;
                char* pEnd = pHtml + value.Length;
                char* pValue;
                char* pStart = pNext;
                int len;
                string tagName, attr, val;
                do
                {
                    if (*pNext == '<')
                    {
                        tagName = GetTagName(pNext, pEnd);
                        if (tagName != null)
                        {
                            tagName = tagName.ToLower();
                        }
                        switch (tagName)
                        {
                            case "a":
                                attr = "href";
                                break;
                            case "link":
                                attr = "href";
                                break;
                            case "img":
                                attr = "src";
                                break;
                            case "script":
                                attr = "src";
                                break;
                            default:
                                attr = null;
                                break;

                        }
                        if (attr != null && getAttributePos(pNext, pEnd, attr, out pValue, out len))
                        {

                            sb.Append(new string(pStart, 0, (int)(pValue - pStart)));
                            val = new string(pValue, 0, len);
                            try
                            {
                                // The assignment happens only after Download returns, so a bad URL
                                // or a failed download leaves val as the original text.
                                val = startUrl + Download(new Uri(baseUri, val).ToString(), filePath);
                            }
                            catch
                            {
                            }
                            sb.Append(val);
                            pStart = pValue + len;
                        }
                    }
                    pNext += 1;

                }
                while (pNext < pEnd);

                sb.Append(new string(pStart, 0, (int)(pEnd - pStart)));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Saves url into filePath under a name built from the URL's MD5 hash plus its extension,
        /// and skips the download when that file exists, so repeated links to one URL are fetched
        /// once and share one name.
        /// </summary>
        private string Download(string url, string filePath)
        {
            WebClient web = new WebClient();
            // filePath is concatenated directly, so it needs a trailing separator; the hash is
            // given as hex, so the same URL always yields the same name.
            string file = filePath + FormsAuthentication.HashPasswordForStoringInConfigFile(url, "MD5") + System.IO.Path.GetExtension(url);
            if (!System.IO.File.Exists(file))
            {
                web.DownloadFile(url, file);
            }
            return System.IO.Path.GetFileName(file);
        }

        /// <summary>
        /// 跳过空白
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <returns></returns>
        private unsafe static int SkipBlank(char* pStart, char* pEnd)
        {
            // Returns how many spaces, tabs, CRs and LFs come before the first other character, or
            // the distance to pEnd when all of it is whitespace.
            int pos = 0;
            while (pStart < pEnd)
            {
                if (*pStart != ' ' &&
                   *pStart != '\r' &&
                   *pStart != '\n' &&
                   *pStart != '\t')
                {
                    break;
                }
                pos += 1;
                pStart += 1;
            }
            return pos;
        }

        /// <summary>
        /// 查找字符
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        /// <param name="c"></param>
        /// <returns></returns>
        private unsafe static int FindChar(char* pStart, char* pEnd, char c)
        {
            // Returns the offset of c from pStart, or pEnd - pStart when c is absent; callers add
            // 1 to step past c, which in the absent case puts them past the end and stops their
            // scans.
            int pos = 0;
            while (pStart < pEnd)
            {
                if (*pStart == c)
                {
                    break;
                }
                pos += 1;
                pStart += 1;
            }
            return pos;
        }
    }
}
