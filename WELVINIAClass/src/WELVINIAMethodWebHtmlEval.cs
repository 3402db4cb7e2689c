/*
 * Implements the script method "htmlEval": it parses template text with WELVINIAHtml, runs the
 * resulting function with its output redirected into a private buffer, and returns that text to
 * the script. An optional third attribute names a cache entry that is returned directly when
 * present and filled with the result otherwise.
 */
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIAMethodWebHtmlEval : XMLSIMethod
    {
        private XMLSIClass _Parent;
        public string Name { get { return "htmlEval"; } }

        public XMLSIClass Parent
        {
            get { return this._Parent; }
            set { this._Parent = value; }
        }

        public XMLSIClass Return { get { return WELVINIAScript.String; } }

        public string[] Parameters { get { return new string[] { "path", "text" }; } }

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            string path;
            if (!node.TryGetAttribute(shell, 0, out path))
            { return WELVINIAReturn.Error; }

            string text;
            if (!node.TryGetAttribute(shell, 1, out text))
            { return WELVINIAReturn.Error; }

            string cacheKey = null;
            // Attribute 2 is optional. When given, a cached string under that key is returned
            // without parsing or running anything.
            if (node.ContainsAttribute(2))
            {
                if (!node.TryGetAttribute(shell, 2, out cacheKey))
                { return WELVINIAReturn.Error; }

                string html = WELVINIAEnviron.GetCacheFile(cacheKey) as string;
                if (html != null)
                {
                    node.SetReturnValue(shell, html);
                    return WELVINIAReturn.Continue;
                }
            }

            var html1 = new System.Text.StringBuilder();
            var htmlParser = new WELVINIAHtml(shell.Environ.Location, shell.Environ.Method);
            // The node's position string serves as the name of the parsed function, which is then
            // looked up by that same name in the environment's method table.
            htmlParser.Main = node.Position.ToString();
            // The current output buffer is saved and swapped for html1 while the template runs,
            // then restored afterwards, so the rendered text goes into the return value rather
            // than the page output.
            var output = shell.Environ.Location.Buffer;
            var error = htmlParser.Parse(path, text);
            if (error == null)
            {
                WELVINIAFunction htmlFunction;
                if (shell.Environ.Method.TryGetValue(node.Position.ToString(), out htmlFunction))
                {
                    shell.Environ.Location.Buffer = html1;
                    if (WELVINIAHtml.Run(shell, htmlFunction.Node) != WELVINIAReturn.Continue)
                    {
                        if (shell.Environ.Error != null)
                        {
                            html1.Append(shell.Environ.Error.ToString());
                        }
                    }
                }
            }
            else
            {
                html1.Append(error.ToString());
            }
            shell.Environ.Location.Buffer = output;

            // Parse or run errors are appended to html1, so they are also cached and returned as
            // the result text.
            if (cacheKey != null)
            {
                WELVINIAEnviron.SetCacheFile(cacheKey, html1.ToString());
            }
            node.SetReturnValue(shell, html1.ToString());

            return WELVINIAReturn.Continue;
        }
    }
}
