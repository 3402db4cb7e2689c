/*
 * Parses command text of the form name(arguments) into a command object and evaluates it by
 * numeric method code. The two lookup methods turn method names into codes: text methods get 1–18
 * and SQL methods get 100–106, so a single Code field can hold either family without clashing. The
 * constructor never sets Code, so it has to be assigned before either Run overload is called. One
 * Run overload turns named field values into SQL literals or fragments for a given database type.
 * The other reads values from a shell's environment, entries or request data and formats or
 * encodes them as text.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WELVINIA;
namespace WELVINIA
{
    /// <summary>
    /// 命令命令对像
    /// </summary>
    public class WELVINIACommand
    {
        /// <summary>
        /// 获取参数
        /// </summary>
        /// <param name="index">索引</param>
        public string GetParameter(int index)
        {
            // Gives back null rather than throwing when there are no arguments or the index is
            // past the end, so callers can test for optional arguments. A negative index is not
            // checked here.
            if (Argc != null && index < Argc.Count)
            {
                return Argc[index];
            }
            return null;
        }
        /// <summary>
        /// The command name, meaning the text before the first "(" or the whole input when there is
        /// no usable "(".
        /// </summary>
        public string Name;
        /// <summary>
        /// Numeric method code that both Run overloads switch on; it stays 0 unless assigned, and 0
        /// makes both Run overloads return null.
        /// </summary>
        public int Code;
        /// <summary>
        /// Parsed argument list; it stays null when the text has no "(" after its first character.
        /// </summary>
        public List<string> Argc;
        public object Tag;
        public WELVINIACommand(string data)
        {
            string cmd;
            // p must be greater than 0, so text that starts with "(" is kept whole as the name and
            // gets no arguments.
            int p = data.IndexOf("(");
            if (p > 0)
            {
                cmd = data.Substring(0, p);
                // Takes everything between the "(" and the last character, assuming that last
                // character is the closing ")". For example, "left(a,5)" gives p = 4 and
                // Substring(5, 3), which is "a,5".
                string param = data.Substring(p + 1, data.Length - p - 2);
                Argc = WELVINIAEncode.ParseParameter(param);
            }
            else
            {
                cmd = data;
            }
            Name = cmd;
        }
    }
    public class WELVINIACommandMethod
    {
        /// <summary>
        /// Maps a text-method name to a code from 1 to 18 that is handled by Run(WELVINIAShell,
        /// ...). Matching is exact and case-sensitive, and any other name returns 0.
        /// </summary>
        public static int GetTextMethodCode(string method)
        {
            switch (method)
            {
                case "root": return 1;
                case "self": return 2;
                case "path": return 3;
                case "file": return 4;
                case "left": return 5;
                case "leftw": return 6;
                case "toDate": return 7;
                case "toDatetime": return 8;
                case "whenEmpty": return 9;
                case "htmlEncode": return 10;
                case "urlEncode": return 11;
                case "xmlEncode": return 12;
                case "textEncode": return 13;
                case "get": return 14;
                case "post": return 15;
                case "app": return 16;
                case "local": return 17;
                case "base64": return 18;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Maps a SQL-method name to a code from 100 to 106 that is handled by Run(WELVINIACommand,
        /// dbType, ...). Any unknown name returns 0.
        /// </summary>
        public static int GetSqlMethodCode(string method)
        {
            switch (method)
            {
                case "string":
                    return 100;
                case "number":
                    return 101;
                case "datetime":
                    return 102;
                case "on":
                    return 103;
                case "sql":
                    return 104;
                case "like":
                    return 105;
                case "in":
                    return 106;
                default:
                    break;
            }
            return 0;
        }
        /// <summary>
        /// Builds a SQL text fragment from the field named by the command's first argument. A null
        /// return means the field is missing, has no value or fails the case's check, so the caller
        /// can drop the fragment.
        /// </summary>
        public static string Run(WELVINIACommand method, WELVINIADatabase.WELVINIADbType dbType, Dictionary<string,WELVINIAField> Parameters)
        {
            switch (method.Code)
            {
                // "string": null and empty values give null. Otherwise the value is quoted with
                // its single quotes doubled, so O'Brien becomes 'O''Brien'.
                case 100:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value != null)
                        {
                            string data = value.ToString();
                            if (data != "")
                                return "'" + data.Replace("'", "''") + "'";
                        }
                        return null;
                    }
                // "number": the value is returned unquoted, but only when WELVINIAHelper.IsNumeric
                // accepts its text.
                case 101:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value != null)
                        {
                            string data = value.ToString();
                            if (WELVINIAHelper.IsNumeric(data))
                                return data;
                        }
                        return null;
                    }
                // "datetime": Access gets the value between # signs and any other database type
                // gets it between single quotes. The value must first pass
                // WELVINIAHelper.IsDateTime.
                case 102:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value != null)
                        {
                            string data = value.ToString();
                            if (WELVINIAHelper.IsDateTime(data))
                            {
                                if (dbType == WELVINIADatabase.WELVINIADbType.Access)
                                    return "#" + data + "#";
                                else
                                    return "'" + data + "'";
                            }
                        }
                        return null;
                    }
                // "on": the value itself is never emitted. A non-empty value gives an empty but
                // non-null string, while a null or empty value gives null, so the result only
                // marks whether the field is set.
                case 103:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value == null)
                            return null;
                        if (value.ToString() == "")
                            return null;

                        return string.Empty;
                    }
                // "sql": single quotes are doubled but no quotes are added around the value.
                // Unlike "string", an empty value returns "" rather than null.
                case 104:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value == null)
                            return null;
                        return value.ToString().Replace("'", "''");
                    }
                // "like": the argument is a field name that may carry a leading or trailing "%".
                // The "%" is removed before the lookup and put back inside the quoted value. For
                // example, "%kw" with value ab gives '%ab', and "kw%" gives 'ab%'.
                case 105:
                    {
                        var name = method.GetParameter(0);
                        if (string.IsNullOrEmpty(name))
                            return null;
                        WELVINIAField field;
                        // The starts-with test must come first so that "%name%" takes the
                        // both-sides branch before the single-sided ones.
                        if (name.StartsWith("%"))
                        {
                            if (name.EndsWith("%"))
                            {
                                name = name.Substring(1, name.Length - 2);
                                if (!Parameters.TryGetValue(name, out field))
                                    return null;
                                var value = field.Value;
                                if (value == null)
                                    return null;
                                return "'%" + value.ToString().Replace("'", "''") + "%'";
                            }
                            name = name.Substring(1);
                            if (!Parameters.TryGetValue(name, out field))
                                return null;
                            var value1 = field.Value;
                            if (value1 == null)
                                return null;
                            return "'%" + value1.ToString().Replace("'", "''") + "'";
                        }
                        else if (name.EndsWith("%"))
                        {
                            name = name.Substring(0, name.Length - 1);
                            if (!Parameters.TryGetValue(name, out field))
                                return null;
                            var value = field.Value;
                            if (value == null)
                                return null;
                            return "'" + value.ToString().Replace("'", "''") + "%'";
                        }
                        else
                        {
                            if (!Parameters.TryGetValue(name, out field))
                                return null;
                            var value = field.Value;
                            if (value == null)
                                return null;
                            return "'" + value.ToString().Replace("'", "''") + "'";
                        }
                    }
                // "in": splits the value on commas, dropping empty pieces. Each piece that
                // field.Verify reports as WELVINIAErrorType.None is written through
                // field.GetDbValue, and the result is wrapped as " (a,b)" with a leading space.
                // For example, "1,,x,3", where x fails Verify, gives " (1,3)".
                case 106:
                    {
                        WELVINIAField field;
                        if (!Parameters.TryGetValue(method.GetParameter(0), out field))
                            return null;
                        var value = field.Value;
                        if (value == null)
                            return null;
                        string data = value.ToString();
                        StringBuilder sb = new StringBuilder();
                        sb.Append(" (");
                        string[] items = data.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        const string str = ",";
                        // Becomes true after the first accepted item. It is used to put commas
                        // only between items and to return null when every item was rejected.
                        bool status = false;
                        for (int i = 0; i < items.Length; i++)
                        {
                            if (field.Verify(items[i]) == WELVINIAErrorType.None)
                            {
                                if (status)
                                    sb.Append(str);
                                sb.Append(Convert.ToString(field.GetDbValue(dbType, items[i])));
                                status = true;
                            }
                        }
                        if (status == false)
                            return null;

                        sb.Append(")");
                        return sb.ToString();
                    }
                default:
                    break;
            }
            return null;
        }
        /// <summary>
        /// Evaluates a text method against the shell. The arguments usually name shell entries that
        /// are read through GetEntryValue, and args == null returns null in most cases.
        /// </summary>
        public static object Run(WELVINIAShell shell, WELVINIACommand method)
        {
            var args = method.Argc;
            switch (method.Code)
            {
                case 1:
                    // Codes 1–4 and 16 return environment values directly, without using any
                    // arguments.
                    return shell.Environ.Location.ROOT;
                case 2:
                    return shell.Environ.SELF;
                case 3:
                    return shell.Environ.Location.PATH;
                case 4:
                    return shell.Environ.FILE;
                case 16:
                    return shell.Environ.GetApp().App;
                case 17:
                    {
                        string url = new Uri(AppDomain.CurrentDomain.BaseDirectory + shell.Environ.Location.ROOT).ToString();
                        return url;
                    }
                // "base64": reads a whole file and returns it as a data URI. An argument starting
                // with "*" names a shell entry whose value is the file location; any other
                // argument is resolved as a site path under the base directory.
                case 18:
                    {
                        try
                        {
                            if (args == null)
                                return "";
                            string file = Convert.ToString(args[0]);
                            if (file.StartsWith("*"))
                            {
                                file = Convert.ToString(shell.GetEntryValue(file.Substring(1)));
                            }
                            else
                            {
                                file = AppDomain.CurrentDomain.BaseDirectory + shell.Environ.GetCurrentSitePath(file);
                            }
                            // new Uri(file).LocalPath needs an absolute location, which is why
                            // site paths are prefixed with the base directory above.
                            FileStream f = new FileStream(new Uri(file).LocalPath, FileMode.Open, FileAccess.Read);
                            long length = f.Length;
                            byte[] buffer = new byte[length];
                            f.Read(buffer, 0, buffer.Length);
                            f.Close();
                            // Only the .png, .gif, .jpg, .css and .js extensions, compared in
                            // lower case, produce a data URI. Any other extension falls through to
                            // the break and returns null, while any exception returns "".
                            string fileName = file.ToLower();
                            if (fileName.EndsWith(".png"))
                                return "data:image/png;base64," + Convert.ToBase64String(buffer);
                            else if (fileName.EndsWith(".gif"))
                                return "data:image/gif;base64," + Convert.ToBase64String(buffer);
                            else if (fileName.EndsWith(".jpg"))
                                return "data:image/jpeg;base64," + Convert.ToBase64String(buffer);
                            else if (fileName.EndsWith(".css"))
                                return "data:text/css;base64," + Convert.ToBase64String(buffer);
                            else if (fileName.EndsWith(".js"))
                                return "data:text/javascript;base64," + Convert.ToBase64String(buffer);
                        }
                        catch
                        {
                            return "";
                        }
                        break;
                    }
                // "left": truncates the entry's text to args[1] characters and appends args[2]
                // when it is given. For example, "abcdef" with 3 and "..." gives "abc...". A
                // non-integer length gives "", and text no longer than the limit is returned
                // unchanged.
                case 5:
                    {
                        if (args == null)
                            return null;
                        int length = 0;
                        string data = Convert.ToString(shell.GetEntryValue(args[0]));
                        if (!int.TryParse(args[1], out length))
                            return string.Empty;
                        if (length >= data.Length)
                            return data;
                        if (args.Count > 2)
                            return data.Substring(0, length) + args[2];
                        else
                            return data.Substring(0, length);
                    }
                case 6:
                    {
                        if (args == null)
                            return null;
                        int length = 0;
                        string data = Convert.ToString(shell.GetEntryValue(args[0]));
                        if (!int.TryParse(args[1], out length))
                            return string.Empty;
                        // The character limit becomes the count returned by
                        // WELVINIAHelper.GetCharWidth, which can also change data through ref.
                        // After that the same truncation rules as "left" apply.
                        length = WELVINIAHelper.GetCharWidth(ref data, length);
                        if (length >= data.Length)
                            return data;
                        if (args.Count > 2)
                            return data.Substring(0, length) + args[2];
                        else
                            return data.Substring(0, length);
                    }
                // "toDate": a DateTime value is used as it is, and anything else goes through
                // Convert.ToDateTime. The result uses the current culture's short date format, and
                // a conversion failure gives null.
                case 7:
                    {
                        if (args == null)
                            return null;

                        object date = shell.GetEntryValue(args[0]);
                        if (date is DateTime)
                        {
                            DateTime data = (DateTime)date;
                            return data.ToShortDateString();
                        }
                        else
                        {
                            try
                            {
                                // Convert.ToDateTime(null) returns DateTime.MinValue, so an entry
                                // with a null value gives that date rather than null.
                                DateTime data = Convert.ToDateTime(date);
                                return data.ToShortDateString();
                            }
                            catch
                            {
                                return null;
                            }
                        }
                    }
                // "toDatetime": same conversion as "toDate", but formatted with the format string
                // in args[1].
                case 8:
                    {
                        if (args == null)
                            return null;
                        object date = shell.GetEntryValue(args[0]);
                        if (date is DateTime)
                        {
                            DateTime data = (DateTime)date;
                            return data.ToString(args[1]);
                        }
                        else
                        {
                            try
                            {
                                return Convert.ToDateTime(date).ToString(args[1]);
                            }
                            catch
                            {
                                return null;
                            }
                        }
                    }
                // "whenEmpty": Convert.ToString of a null object is "", so both a missing entry
                // value and an empty one return the fallback in args[1].
                case 9:
                    {
                        if (args == null)
                            return null;
                        object value = shell.GetEntryValue(args[0]);
                        string text = Convert.ToString(value);
                        if (text.Length == 0)
                            return args[1];
                        else
                            return text;
                    }
                case 10:
                    {
                        if (args == null)
                            return null;
                        string text = Convert.ToString(shell.GetEntryValue(args[0]));
                        return System.Web.HttpUtility.HtmlEncode(text);
                    }
                case 11:
                    {
                        if (args == null)
                            return null;
                        string text = Convert.ToString(shell.GetEntryValue(args[0]));
                        return System.Web.HttpUtility.UrlEncode(text);
                    }
                // "xmlEncode": "&" is replaced first so that the ampersands of the entities added
                // afterwards are not escaped a second time. For example, "a<b" becomes "a&lt;b".
                case 12:
                    {
                        if (args == null)
                            return null;
                        string text = Convert.ToString(shell.GetEntryValue(args[0]));
                        text = text.Replace("&", "&amp;");
                        text = text.Replace(">", "&gt;");
                        text = text.Replace("<", "&lt;");
                        text = text.Replace("'", "&apos;");
                        text = text.Replace("\"", "&quot;");
                        return text;
                    }
                case 13:
                    {
                        if (args == null)
                            return null;
                        // "textEncode": the text is HTML-encoded before the <br/> and &nbsp;
                        // insertions so the inserted markup is not escaped. Only "\r\n" line
                        // breaks become <br/>; a lone "\n" is left as it is.
                        string text = System.Web.HttpUtility.HtmlEncode(Convert.ToString(Convert.ToString(shell.GetEntryValue(args[0]))));
                        text = text.Replace("\r\n", "<br/>").Replace(" ", "&nbsp;");
                        return text;
                    }
                case 14:
                    {
                        if (args == null)
                            return null;
                        // "get" reads the query collection stored under "$get" in the location
                        // data. An empty or missing value falls back to args[1] when it is given,
                        // and the result is HTML-encoded.
                        NameValueCollection get = shell.Environ.Location.Data["$get"] as NameValueCollection;
                        string value = get.Get(args[0]);
                        if (string.IsNullOrEmpty(value) && args.Count > 1)
                        {
                            value = args[1];
                        }
                        return System.Web.HttpUtility.HtmlEncode(value);
                    }
                case 15:
                    {
                        if (args == null)
                            return null;
                        // "post" works like "get" but reads the form collection stored under
                        // "$post".
                        NameValueCollection post = shell.Environ.Location.Data["$post"] as NameValueCollection;
                        string value = post.Get(args[0]);
                        if (string.IsNullOrEmpty(value) && args.Count > 1)
                        {
                            value = args[1];
                        }
                        return System.Web.HttpUtility.HtmlEncode(value);
                    }
                default:
                    break;
            }
            return null;
        }
    }
}
