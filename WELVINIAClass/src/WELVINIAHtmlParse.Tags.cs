/*
 * Searches raw HTML text with pointer scans for tags and attribute values, without building a
 * tree. FindOutTag and FindInnerTag both call FindTag, which finds the next matching opening tag
 * from a position, optionally filtered by one attribute value, walks nested same-name tags to its
 * closing tag, and advances the position past it so repeated calls move through the document.
 * Attribute lookup goes through getAttributePos, used both by GetAttribute and by the filter in
 * IsAttribute; it only looks inside one tag, up to its first '>'. The helpers CompareTo, FindChar
 * and SkipBlank are used here with their results taken as offsets from the pointer passed in.
 */
using System;

namespace WELVINIAClass
{
    /// <summary>
    /// 网页处理: 标签与属性查找
    /// </summary>
    public partial class WELVINIAHtmlParse
    {
        /// <summary>
        /// 取出第一个标签的属性值
        /// </summary>
        /// <param name="name">属性名</param>
        /// <returns>属性值，没有则为null</returns>
        public unsafe string GetAttribute(string name)
        {
            if (string.IsNullOrEmpty(Content))
            {
                return null;
            }
            // Content is pinned so the scan can read raw chars; only the first tag, starting at
            // the first '<', is searched.
            fixed (char* pHtml = Content)
            {
                char* pEnd = pHtml + Content.Length;
                char* pTag = pHtml + FindChar(pHtml, pEnd, '<');
                char* pValue;
                int len;
                // The pTag < pEnd test covers text with no '<'; otherwise the attribute is sought
                // between that '<' and the next '>'.
                if (pTag < pEnd && getAttributePos(pTag, pEnd, name, out pValue, out len))
                {
                    return new string(pValue, 0, len);
                }
            }
            return null;
        }

        /// <summary>
        /// 从pos起查找标签，返回整个标签(含首尾)，pos移到标签之后
        /// </summary>
        private static string FindOutTag(string html, WELVINIAHtmlPath path, ref int pos)
        {
            int start, innerStart, innerEnd, end;
            if (!FindTag(html, path, ref pos, out start, out innerStart, out innerEnd, out end))
            {
                return null;
            }
            // start..end spans from the opening '<' through the closing tag's '>', e.g. all of
            // "<p>a</p>".
            return html.Substring(start, end - start);
        }

        /// <summary>
        /// 从pos起查找标签，返回标签之间的内容，pos移到标签之后
        /// </summary>
        private static string FindInnerTag(string html, WELVINIAHtmlPath path, ref int pos)
        {
            int start, innerStart, innerEnd, end;
            if (!FindTag(html, path, ref pos, out start, out innerStart, out innerEnd, out end))
            {
                return null;
            }
            // innerStart..innerEnd excludes both tags; for a self-closing or unclosed tag the two
            // are equal and the result is an empty string.
            return html.Substring(innerStart, innerEnd - innerStart);
        }

        private unsafe static bool FindTag(string html, WELVINIAHtmlPath path, ref int pos, out int start, out int innerStart, out int innerEnd, out int end)
        {
            // The outs are zeroed first so every early return leaves them defined.
            start = innerStart = innerEnd = end = 0;
            if (string.IsNullOrEmpty(html) || pos >= html.Length)
            {
                return false;
            }
            int nameLen = path.TagName.Length;
            fixed (char* pHtml = html, cName = path.TagName)
            {
                char* pEnd = pHtml + html.Length;
                // The loop only runs while there is room for '<', the name and one following char,
                // so the reads below stay inside the string.
                for (char* pNext = pHtml + pos; pNext + nameLen + 1 < pEnd; pNext++)
                {
                    // A candidate must be '<', the tag name, then a space, '>', '/', tab or line
                    // break, so searching for "p" skips "<pre".
                    if (*pNext != '<' || !CompareTo(pNext + 1, cName, nameLen) || !IsTagEnd(*(pNext + nameLen + 1)))
                    {
                        continue;
                    }
                    // With a TagAttribute filter the attribute search starts at the char after the
                    // name; a tag without the wanted value is passed over and the scan goes on.
                    if (path.TagAttribute != null && !IsAttribute(pNext + nameLen + 1, pEnd, path.TagAttribute.Name, path.TagAttribute.Value))
                    {
                        continue;
                    }
                    char* pClose = pNext + FindChar(pNext, pEnd, '>');
                    start = (int)(pNext - pHtml);
                    innerStart = (int)(pClose - pHtml) + 1;
                    // If no '>' follows, innerStart is clamped to html.Length so the Substring
                    // calls stay in range.
                    if (innerStart > html.Length)
                    {
                        innerStart = html.Length;
                    }
                    innerEnd = end = innerStart;
                    // A tag ending in "/>" has no body, so the nesting walk is skipped and the
                    // inner range stays empty.
                    if (pClose < pEnd && *(pClose - 1) != '/')
                    {
                        // 同名标签的嵌套层数
                        int level = 1;
                        // Example: in "<p>a<p>b</p></p>" searching for p, the opener at 4 raises
                        // level to 2, the closer at 8 lowers it to 1 and the closer at 12 ends it:
                        // innerEnd is 12, end is 16 and the inner text is "a<p>b</p>".
                        for (char* p = pClose + 1; p + nameLen + 1 < pEnd; p++)
                        {
                            if (*p != '<')
                            {
                                continue;
                            }
                            // A closer is "</" plus the name and a tag-end char; the extra bound
                            // check keeps the read of that char inside the string.
                            if (*(p + 1) == '/' && CompareTo(p + 2, cName, nameLen) && p + nameLen + 2 < pEnd && IsTagEnd(*(p + nameLen + 2)))
                            {
                                level--;
                                if (level == 0)
                                {
                                    innerEnd = (int)(p - pHtml);
                                    end = innerEnd + FindChar(p, pEnd, '>') + 1;
                                    if (end > html.Length)
                                    {
                                        end = html.Length;
                                    }
                                    break;
                                }
                            }
                            else if (CompareTo(p + 1, cName, nameLen) && IsTagEnd(*(p + nameLen + 1)))
                            {
                                // Nested openers of the same name raise the level so their closers
                                // are not taken for this tag's closer.
                                level++;
                            }
                        }
                    }
                    // pos moves past the whole element, or just past the opening tag when no
                    // closer was found, so the next call starts after it.
                    pos = end;
                    return true;
                }
            }
            // On failure pos is moved to the end, so a loop of FindOutTag or FindInnerTag calls
            // stops.
            pos = html.Length;
            return false;
        }

        private static bool IsTagEnd(char c)
        {
            return c == ' ' || c == '>' || c == '/' || c == '\r' || c == '\n' || c == '\t';
        }

        /// <summary>
        /// 标签(从标签名之后到'>')是否有指定的属性值
        /// </summary>
        private unsafe static bool IsAttribute(char* pStart, char* pEnd, string name, string value)
        {
            char* pValue;
            int len;
            if (!getAttributePos(pStart, pEnd, name, out pValue, out len))
            {
                return false;
            }
            // Values are compared ordinally ignoring case, so class="Main" matches "main".
            return string.Equals(new string(pValue, 0, len), value, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 查找标签中的属性值位置，pTag指向标签内，查到'>'为止
        /// </summary>
        private unsafe static bool getAttributePos(char* pTag, char* pEnd, string name, out char* pValue, out int len)
        {
            pValue = null;
            len = 0;
            // The search window ends at the first '>' after pTag, so only this one tag's
            // attributes are seen.
            char* pClose = pTag + 1 + FindChar(pTag + 1, pEnd, '>');
            fixed (char* cName = name)
            {
                for (char* p = pTag + 1; p + name.Length < pClose; p++)
                {
                    char before = *(p - 1);
                    // The name must follow whitespace or a quote, so looking up "id" does not
                    // match inside "data-id".
                    if (!(before == ' ' || before == '\r' || before == '\n' || before == '\t' || before == '"' || before == '\'')
                        || !CompareTo(p, cName, name.Length))
                    {
                        continue;
                    }
                    char* pNext = p + name.Length;
                    pNext += SkipBlank(pNext, pClose);
                    // A name not followed, after blanks, by '=' is skipped, e.g. a bare attribute
                    // such as checked.
                    if (pNext >= pClose || *pNext != '=')
                    {
                        continue;
                    }
                    pNext += 1;
                    pNext += SkipBlank(pNext, pClose);
                    // Quoted values run to the matching quote; in <a href = 'x.htm'> the value
                    // starts after the quote and len is 5.
                    if (pNext < pClose && (*pNext == '"' || *pNext == '\''))
                    {
                        char quote = *pNext;
                        pValue = pNext + 1;
                        len = FindChar(pValue, pClose, quote);
                    }
                    else
                    {
                        // Unquoted values run to the next space, tab or line break, or to the '>'.
                        pValue = pNext;
                        while (pNext < pClose && *pNext != ' ' && *pNext != '\r' && *pNext != '\n' && *pNext != '\t')
                        {
                            pNext++;
                        }
                        len = (int)(pNext - pValue);
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
