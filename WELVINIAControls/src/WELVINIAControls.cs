/*
 * Defines four controls that share one contract: a Parameters list, and an Execute method that
 * turns an argument Hashtable into output for the shell. The input control either renders an HTML
 * form element or, in View mode, returns plain display text. The pager builds page links and
 * stores them in instance fields, which callbacks set on the shell then serve to a
 * WELVINIATextFormat while it runs. The call control loads a script file's "execute" function into
 * a new environment and runs it with bound parameters. The text control picks an argument by mode
 * and renders it if it is a format.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;
using System.Collections.Specialized;
using System.Collections.Generic;
using WELVINIA;
using System.Web.Security;
using System.Web.Configuration;

namespace WELVINIAControls
{
    /****************************************************************************************************
     * Control Element Input
     * ************************************************************************************************ */

    public class WELVINIAControlElementInput: XMLSIControl
    {
        /// <summary>
        /// Declared parameter names; Execute also reads "mode", "checked" and "options", which are
        /// not in this list.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                string[] arg = new string[6] { 
                    "type",
                    "name", 
                    "value", 
                    "style", 
                    "class",
                    "onclick"
                 };

                return arg;
            }
        }

        /// <summary>
        /// In View mode it returns display text rather than markup; in every other mode it writes
        /// one element in which each argument becomes an HTML-encoded attribute, except keys that a
        /// case handles separately.
        /// </summary>
        public object Execute(WELVINIAShell shell, Hashtable args)
        {

            // Any resolved mode other than exactly "View", including an empty one, falls through
            // to markup rendering.
            string mode = Convert.ToString(shell.GetInputValue(Convert.ToString(args["mode"])));
            
            if (mode == "View")
            {
                string type = Convert.ToString(shell.GetInputValue(Convert.ToString(args["type"])));

                if (type == "select")
                {
                    string selected = Convert.ToString(shell.GetInputValue(Convert.ToString(args["value"])));
                    NameValueCollection options = args["options"] as NameValueCollection;

                    if (options != null)
                    {
                        // The NameValueCollection indexer yields the label for the stored value,
                        // e.g. options {"de":"Deutsch"} with value "de" gives "Deutsch", and null
                        // when the key is absent.
                        return options[selected];
                    }

                    return selected;
                }
                else if (type == "password")
                {
                    return "********";
                }
                else if (type == "radio" || type == "checkbox")
                {
                    string selected = Convert.ToString(shell.GetInputValue(Convert.ToString(args["value"])));
                    string @checked = Convert.ToString(shell.GetInputValue(Convert.ToString(args["checked"])));

                    // Both sides are resolved strings, so value "yes" with checked "yes" shows
                    // "Yes"; any mismatch, including a missing checked argument against a
                    // non-empty value, shows "No".
                    if (selected == @checked)
                    {
                        return "Yes";
                    }

                    return "No";
                }

                // Other types return the resolved value unconverted, so a non-string value keeps
                // its type.
                return shell.GetInputValue(Convert.ToString(args["value"]));  
            }
            
            StringBuilder stringbuilder = new StringBuilder();
            string name;
            string value;
            // An unknown or empty type reaches the default case and renders a plain input.
            string type_name = Convert.ToString(shell.GetInputValue(Convert.ToString(args["type"])));
            string option;

            switch (type_name)
            {
                case "textarea":

                    stringbuilder.Append("<textarea ");
                                                         
                    // Every key except value is written, so keys such as type and mode also appear
                    // as attributes on the textarea.
                    foreach (DictionaryEntry arg_ in args)
                    {
                        name = arg_.Key.ToString();

                        if (name != "value")
                        {
                            value = Convert.ToString(shell.GetInputValue(Convert.ToString(arg_.Value)));
                            stringbuilder.AppendFormat("{0}=\"{1}\" ", arg_.Key, HttpUtility.HtmlEncode(value));
                        }
                    }

                    // A textarea has no value attribute, so the value goes between the tags as
                    // encoded content.
                    value = Convert.ToString(shell.GetInputValue(Convert.ToString(args["value"])));
                    stringbuilder.Append(">");
                    stringbuilder.Append(HttpUtility.HtmlEncode(value));
                    stringbuilder.Append("</textarea>");
                    break;

                case "radio":
                case "checkbox":
                    {
                        stringbuilder.Append("<input ");

                        option = "";

                        // checked is a comparison target rather than an attribute; the resolved
                        // value is captured in option during the same pass for the test below.
                        foreach (DictionaryEntry arg_ in args)
                        {
                            name = arg_.Key.ToString();
                            if (name != "checked")
                            {
                                value = Convert.ToString(shell.GetInputValue(Convert.ToString(arg_.Value)));
                                if (name == "value") option = value;
                                stringbuilder.AppendFormat("{0}=\"{1}\" ", arg_.Key, HttpUtility.HtmlEncode(value));
                            }
                        }

                        // checked="checked" is added only when the resolved checked argument
                        // equals this input's value, e.g. value "b" and checked "b".
                        if (args.ContainsKey("checked"))
                        {
                            value = Convert.ToString(shell.GetInputValue(args["checked"].ToString()));
                            if (value == option)
                            {
                                stringbuilder.Append("checked=\"checked\" ");
                            }
                        }

                        stringbuilder.Append("/>");
                    }
                    break;

                case "select":
                    {
                        stringbuilder.Append("<select ");

                        // The value attribute is written first, and the same resolved value
                        // decides which option is marked selected.
                        value = Convert.ToString(shell.GetInputValue(Convert.ToString(args["value"])));
                        stringbuilder.AppendFormat("value=\"{0}\" ", HttpUtility.HtmlEncode(value));

                       StringBuilder options = new StringBuilder();
                        
                        // The options collection is not passed through GetInputValue; its keys
                        // become option values and its entries become labels, both encoded.
                        foreach (DictionaryEntry arg_ in args)
                        {
                            name = arg_.Key.ToString();
                            if (name != "value")
                            {
                                if (name == "options")
                                {
                                    NameValueCollection values = arg_.Value as NameValueCollection;

                                    if (values != null)
                                    {
                                        for (int i = 0; i < values.Count; i++)
                                        {
                                            option = values.GetKey(i);
                                            // Exact string match: with value "2" and keys
                                            // "1","2","3", only the second option gets
                                            // selected="selected".
                                            if (option == value)
                                            {
                                                options.AppendFormat("<option value=\"{0}\" selected=\"selected\">{1}</option>", HttpUtility.HtmlEncode(option), HttpUtility.HtmlEncode(values.Get(i)));
                                            }
                                            else
                                            {
                                                options.AppendFormat("<option value=\"{0}\">{1}</option>", HttpUtility.HtmlEncode(option), HttpUtility.HtmlEncode(values.Get(i)));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    option = Convert.ToString(shell.GetInputValue(Convert.ToString(arg_.Value)));
                                    stringbuilder.AppendFormat("{0}=\"{1}\" ", arg_.Key, HttpUtility.HtmlEncode(option));
                                }
                            }
                        }

                        stringbuilder.Append(">");
                        // Options are collected in a separate builder so they land after the
                        // opening tag closes, wherever "options" falls in the Hashtable's
                        // enumeration order.
                        stringbuilder.Append(options);
                        stringbuilder.Append("</select>");

                    }
                    break;
                case "label":

                    // A label renders as a span whose encoded value is its text content.
                    stringbuilder.Append("<span ");

                    foreach (DictionaryEntry arg_ in args)
                    {
                        name = arg_.Key.ToString();

                        if (name != "value")
                        {
                            value = Convert.ToString(shell.GetInputValue(Convert.ToString(arg_.Value)));
                            stringbuilder.AppendFormat("{0}=\"{1}\" ", arg_.Key, HttpUtility.HtmlEncode(value));
                        }
                    }

                    stringbuilder.Append(">");
                    stringbuilder.Append(HttpUtility.HtmlEncode(Convert.ToString(shell.GetInputValue(Convert.ToString(args["value"])))));
                    stringbuilder.Append("</span>");

                    break;

                default:

                    stringbuilder.Append("<input ");
                                                         
                    // In the default case value is written as an attribute like every other key.
                    foreach (DictionaryEntry arg_ in args)
                    {
                        name = arg_.Key.ToString();
                        value = Convert.ToString(shell.GetInputValue(Convert.ToString(arg_.Value)));
                        stringbuilder.AppendFormat("{0}=\"{1}\" ", arg_.Key, HttpUtility.HtmlEncode(value));
                    }

                    stringbuilder.Append("/>");

                    break;

            }

            return stringbuilder.ToString();
        }
    }



    /****************************************************************************************************
     * Control Element Pager
     * ************************************************************************************************ */

    public class WELVINIAControlElementPager: XMLSIControl
    {
        /// <summary>
        /// Declared parameter names; none of these arguments are resolved through GetInputValue in
        /// Execute.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                string[] arg = new string[6] { 
                    "format",
                    "size",
                    "count",
                    "page",
                    "query",
                    "show"
                 };

                return arg;
            }
        }

        /// <summary>
        /// These fields hold the results of the latest Execute; GetEntryPage and GetEntryNavi read
        /// them while the format runs, so they must be assigned before each format.Run.
        /// </summary>
        private string Home;
        private string Next;
        private string Prev;
        private string Last;
        private int Count;
        private int Page;
        private int Pages;
        private string ListPage;
        private string Link;
        private string Text;

        /// <summary>
        /// Serves the names used by the "pager" section; numeric values come back boxed as int, and
        /// unknown keys give null.
        /// </summary>
        private object GetEntryPage(string key)
        {
            switch (key)
            {
                case "home":
                    return Home;
                case "next":
                    return Next;
                case "prev":
                    return Prev;
                case "last":
                    return Last;
                case "page":
                    return Page;
                case "total":
                    return Pages;
                case "count":
                    return Count;
                case "list":
                    return ListPage;
            }
            
            return null;
        }

        /// <summary>
        /// Serves text and link to the "option" and "selected" sections; the loop rewrites both
        /// fields before every run, so each run sees one page's values.
        /// </summary>
        private object GetEntryNavi(string key)
        {

            switch (key)
            {
                case "text":
                    return Text;
                case "link":
                    return Link;
            }

            return null;
        }
        
        public object Execute(WELVINIAShell shell, Hashtable args)
        {

            // Convert.ToInt32 turns a missing argument into 0, so an absent show means every page
            // is listed.
            int count = Convert.ToInt32(args["count"]);
            int size = Convert.ToInt32(args["size"]);
            int page = Convert.ToInt32(args["page"]);
            int show = Convert.ToInt32(args["show"]);
            string query = Convert.ToString(args["query"]); // query param
            WELVINIATextFormat format = args["format"] as WELVINIATextFormat;

            // The page size is clamped to at least 1 so the page count below never divides by
            // zero.
            size = size < 1 ? 1 : size;

            // Integer division rounds up: count 25, size 10 gives 24/10+1 = 3 pages; count 0 gives
            // -1/10+1 = 1, because division truncates toward zero.
            int PAGES = ((count - 1) / size) + 1; // pages count
            // NEXT and PREV stay within 1..PAGES: on page 3 of 3 NEXT is 3, and on page 1 PREV is
            // 1.
            int NEXT = page + 1 > PAGES ? PAGES : page + 1;  // next page
            int PREV = page - 1 < 1 ? 1 : page - 1; // prev page

            string vlink; // output link 
            // The current GET parameters, or an empty collection when there are none, so the loops
            // below need no null check.
            NameValueCollection req = shell.Environ.Location.Data["$get"] as NameValueCollection ?? new NameValueCollection(); // parameters

            // get controller file

            string control;

            // The extension of the top environment's file picks the suffix that virtual links end
            // with.
            WELVINIAEnviron env = shell.Environ.GetTop();
            
            if (env.FILE.EndsWith(".welvinia"))
            {
                control = WELVINIAGlobal.VirtualWelvinia;
            }
            else if (env.FILE.EndsWith(".html"))
            {
                control = WELVINIAGlobal.VirtualHtml;
            }
            else
            {
                control = WELVINIAGlobal.ControllerFile;
            }

            string param = "";

            // Virtual links take the form path-without-extension + "_" + query + "_" + number +
            // suffix, and carry the other GET parameters as a query string.
            if (shell.Environ.Location.Mode == WELVINIAMode.Virtual)
            {
                int index = env.FILE.LastIndexOf('.');
                vlink = shell.Environ.Location.ROOT + env.FILE.Substring(0, index);

                if (req.Count > 0)
                {
                    for (int i = 0; i < req.Count; i++)
                    {
                        // The paging parameter and "welvinia" are skipped because the link itself
                        // already encodes them.
                        if (req.GetKey(i) != query && req.GetKey(i) != "welvinia")
                        {
                            // Pairs are joined with "&amp;" because the links are written into
                            // HTML.
                            param = param + HttpUtility.UrlEncode(req.GetKey(i)) + "=" + HttpUtility.UrlEncode(req.Get(i)) + "&amp;";
                        }
                    }

                    if (param != "")
                    {
                        // Strips the trailing five-character "&amp;", e.g. "a=1&amp;" becomes
                        // "?a=1".
                        param = "?" + param.Substring(0, param.Length - 5);
                    }
                }

                Home = vlink + "_" + query + "_1" + control + param;
                // Next is "#" on the last page, and Prev is "#" when PREV equals page, i.e. on
                // page 1.
                Next = PAGES != page ? vlink + "_" + query + "_" + NEXT + control + param : "#";
                Prev = PREV != page ? vlink + "_" + query + "_" + PREV + control + param : "#";
                Last = vlink + "_" + query + "_" + PAGES + control + param;
            }
            else
            {
                // Each kept pair is followed by "&amp;", so the paging parameter can be appended
                // directly: "?welvinia=f&amp;a=1&amp;" + "p=2".
                vlink = "?welvinia=" + env.FILE + "&amp;";

                for (int i = 0; i < req.Count; i++)
                {
                    if (req.GetKey(i) != "welvinia" && req.GetKey(i) != query)
                    {
                        vlink = vlink + HttpUtility.UrlEncode(req.GetKey(i)) + "=" + HttpUtility.UrlEncode(req.Get(i)) + "&amp;";
                    }
                }

                Home = vlink + query + "=1";
                Next = PAGES != page ? vlink + query + "=" + NEXT : "#";
                Prev = PREV != page ? vlink + query + "=" + PREV : "#";
                Last = vlink + query + "=" + PAGES;
            }

            // Stored for GetEntryPage, which serves them as page, total and count.
            Page = page;
            Pages = PAGES;
            Count = count;

            int start;
            int output;

            // With show 2, page 5 and 10 pages the list covers 3..7; show 0 lists every page.
            if (show != 0)
            {
                start = page - show < 1 ? 1 : page - show;
                output = page + show > PAGES ? PAGES : page + show;
            }
            else
            {
                start = 1;
                output = PAGES;
            }

            WELVINIAEntry enter;

            // SetEntry hands back the entry it replaces; it is kept in enter and put back before
            // each return below.
            enter = shell.SetEntry(new WELVINIAEntry(GetEntryNavi));
    
            // A negative show skips the numbered list and leaves ListPage as it was.
            if(show >=0 ) {
     
            StringBuilder listpage = new StringBuilder(150);
            
                // The format must contain an "option" section; otherwise an Exist error is raised
                // and its message is returned as the output.
                if (!format.SetIndex("option"))
                {
                    shell.ThrowError(new WELVINIAError(WELVINIAErrorType.Exist, "option"));
                    shell.SetEntry(enter);
                    return shell.Environ.GetErrorMessage();
                }

                for (int i = start; i <= output; i++)
                {

                    // Text and Link must be set before Run, because the format reads them through
                    // GetEntryNavi.
                    Text = "" + i;

                    if (shell.Environ.Location.Mode == WELVINIAMode.Virtual)
                    {
                        Link = vlink + "_" + query + "_" + i + control + param;
                    }
                    else
                    {
                        Link = vlink + query + "=" + i;
                    }

                    // The current page renders with the "selected" section, and the index is then
                    // switched back to "option" for the pages after it.
                    if (i != page)
                    {
                        if (format.Run(shell, listpage) != WELVINIAReturn.Continue)
                        {
                            shell.SetEntry(enter);
                            return shell.Environ.GetErrorMessage();
                        }
                    }
                    else
                    {
                        if (!format.SetIndex("selected"))
                        {
                            shell.ThrowError(new WELVINIAError(WELVINIAErrorType.Exist, "selected"));
                            shell.SetEntry(enter);
                            return shell.Environ.GetErrorMessage();
                        }

                        if (format.Run(shell, listpage) != WELVINIAReturn.Continue)
                        {
                            shell.SetEntry(enter);
                            return shell.Environ.GetErrorMessage();
                        }
                        
                        format.SetIndex("option");
                    }
                }

                // The rendered list is exposed to the pager section under the key "list".
                ListPage = listpage.ToString();
            }

            // Home, Next, Prev, Last

            shell.SetEntry(new WELVINIAEntry(GetEntryPage));

            // generate pages format

            format.SetIndex("pager");

            // The pager section now resolves home, next, prev, last, page, total, count and list
            // through GetEntryPage.
            StringBuilder stringbuilder = new StringBuilder(300);

            if (format.Run(shell, stringbuilder) != WELVINIAReturn.Continue)
            {
                shell.SetEntry(enter);
                return shell.Environ.GetErrorMessage();
            }

            // Restores the caller's entry before returning the rendered pager.
            shell.SetEntry(enter);
            
            return stringbuilder.ToString();
        }
    }

    /****************************************************************************************************
     * Control Element Call
     * ************************************************************************************************ */

    public class WELVINIAControlElementCall : XMLSIControl
    {
        /// <summary>
        /// No declared list; Execute reads app, name and the function's parameter names directly
        /// from args.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                return null;
            }
        }
        /// <summary>
        /// Loads apps/&lt;app&gt;/call/&lt;name&gt;.welvinia into a new environment linked to the
        /// caller's, finds its "execute" function, binds its parameters by position when a "#" key
        /// is present and by name otherwise, runs it in its own shell and returns its return value.
        /// </summary>
        public object Execute(WELVINIAShell shell, Hashtable args)
        {

            // given parameters

            string app = Convert.ToString(args.Contains("#") ? args[0] : args["app"]);
            // The same "#" test chooses between positional and named lookup for app and name.
            string name = Convert.ToString(args.Contains("#") ? args[1] : args["name"]);
            string method = Convert.ToString(shell.GetInputValue(Convert.ToString(args["method"])));
            string file;

            // The new environment starts with an empty function table and gets the caller's
            // environment as its last argument.
            WELVINIAEnviron environ = new WELVINIAEnviron(shell.Environ.Location, new Dictionary<string, WELVINIAFunction>(), shell.Environ);
            
            // special object there is in the call

            if (app == "")
            {
                // An empty or missing app uses the current app: with current app "x" and name
                // "save", the file is "apps/x/call/save.welvinia".
                file = "apps/" + shell.Environ.GetApp().App + "/call/" + name + ".welvinia";
            }
            else
            {
                file = "apps/" + app + "/call/" + name + ".welvinia";
            }
                
            // A load failure is raised on the caller's shell using the new environment's error
            // type and description.
            if (!environ.Load(file))
            {
                return shell.ThrowError(new WELVINIAError(WELVINIAErrorStyle.Error, environ.Error.Type, environ.GetErrorDescription()));
            }
            
            WELVINIAFunction function;
            
            // A script without an "execute" function yields null rather than an error.
            if (!environ.Method.TryGetValue("execute", out function))
            {
                return null;
            }

            WELVINIAShell scal_shell;

            // A separate shell keeps the variables set below apart from the caller's shell.
            scal_shell = new WELVINIAShell(environ);

            // set parameters

            if (function.Parameters != null)
            {
                if (args.Contains("#"))
                {
                    for (int i = 0; i < function.Parameters.Length; i++)
                    {
                        // args also holds "call" and "#"; positions 0 and 1 are app and name
                        if (i + 2 < args.Count - 2)
                        {
                            // Values are resolved through the caller's shell, so references are
                            // evaluated in the calling context before being passed in.
                            scal_shell.SetVar(function.Parameters[i], new WELVINIAVar(WELVINIAScript.Var, shell.GetInputValue(Convert.ToString(args[i + 2]))));
                        }
                        else
                        {
                            // Declared parameters without a matching argument are still defined,
                            // with a null value.
                            scal_shell.SetVar(function.Parameters[i], new WELVINIAVar(WELVINIAScript.Var, null));
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < function.Parameters.Length; i++)
                    {
                        // Named binding matches argument keys to the function's parameter names;
                        // absent names are set to null.
                        if (args.ContainsKey(function.Parameters[i]))
                        {
                            scal_shell.SetVar(function.Parameters[i], new WELVINIAVar(WELVINIAScript.Var, shell.GetInputValue(Convert.ToString(args[function.Parameters[i]]))));
                        }
                        else
                        {
                            scal_shell.SetVar(function.Parameters[i], new WELVINIAVar(WELVINIAScript.Var, null));
                        }
                    }
                }
            }

            // run

            if (WELVINIAReturn.Error == WELVINIAScript.Run(scal_shell, function.Node))
            {
                // A run error is raised on the caller's shell using the called environment's error
                // type and description.
                return shell.ThrowError(new WELVINIAError(environ.Error.Type, environ.GetErrorDescription()));
            }

            // finish
            return scal_shell.Return.Value;
        }
    }

    /****************************************************************************************************
     * Control Element Text
     * ************************************************************************************************ */

    public class WELVINIAControlElementText : XMLSIControl
    {
        /// <summary>
        /// Only "value" is declared, though Execute also reads mode, view and edit.
        /// </summary>
        public string[] Parameters
        {
            get
            {
                string[] arg = new string[1] { 
                    "value", 
                };

                return arg;
            }
        }

        /// <summary>
        /// The resolved mode chooses the argument: "View" reads view, "Edit" reads edit, and
        /// anything else reads value; the chosen argument is not passed through GetInputValue.
        /// </summary>
        public object Execute(WELVINIAShell shell, Hashtable args)
        {
            string temp = Convert.ToString(shell.GetInputValue(Convert.ToString(args["mode"])));

            object value;

            switch (temp)
            {
                case "View":
                    value = args["view"];
                    break;
                case "Edit":
                    value = args["edit"];
                    break;
                default:
                    value = args["value"];
                    break;
            }

            // A missing argument for the chosen mode, e.g. mode "View" with no view key, yields
            // null.
            if (value == null)
            {
                return null;
            }

            // Formats are rendered; any other object is returned unchanged.
            if (value is WELVINIATextFormat)
            {
                WELVINIATextFormat format = value as WELVINIATextFormat;
                StringBuilder stringbuilder = new StringBuilder();

                // When the format does not finish with Continue, the result is null rather than
                // partial text.
                if (format.Run(shell, stringbuilder) == WELVINIAReturn.Continue)
                {
                    return stringbuilder.ToString();
                }
                else
                {
                    return null;
                }
            }

            return value;
        }
    }
}
