using System;
using System.Collections.Specialized;
using System.Text;

namespace WELVINIA
{
    public class WELVINIAPath
    {
        private NameValueCollection Query = new NameValueCollection();
        private NameValueCollection SearchQuery;
        private int fileType = 0;//0-html,1-welvinia,2-controller

        public WELVINIAPath(string basePath, string url)
        {

            if (String.IsNullOrEmpty(url))
            {
                return;
            }

            string tempURL;
            int pos = url.IndexOf("?");
            if (pos > 0)
            {
                tempURL = url.Substring(0, pos);
                string search = url.Substring(pos + 1);

                int ix0 = search.Length;
                SearchQuery = new NameValueCollection();

                for (int i = 0; i < ix0; i++)
                {
                    int qsIndex = i;
                    int equalIndex = -1;
                    for (; i < ix0; i++)
                    {
                        char c = search[i];
                        if (c == '=')
                        {
                            if (equalIndex < 0)
                            {
                                equalIndex = i;
                            }
                        }
                        else if (c == '&')
                        {
                            break;
                        }
                    }
                    string key = null;
                    string value = null;
                    if (equalIndex >= 0)
                    {
                        key = search.Substring(qsIndex, equalIndex - qsIndex);
                        value = search.Substring(equalIndex + 1, i - equalIndex - 1);
                    }
                    else
                    {
                        key = search.Substring(qsIndex, i - qsIndex);
                    }
                    SearchQuery[key] = value;
                    if (i == ix0 - 1 && search[i] == '&')
                    {
                        SearchQuery[key] = String.Empty;
                    }
                    else if (i + 4 < ix0 && search[i + 1] == 'a' && search[i + 2] == 'm' && search[i + 3] == 'p' && search[i + 4] == ';')
                    {
                        i += 4;
                        continue;
                    }
                }
            }
            else
            {
                tempURL = url;
            }

            pos = tempURL.IndexOf("&");

            if (pos > 0)
            {
                string welviniaUrl = tempURL.Substring(0, pos);
                if (welviniaUrl.EndsWith(".html"))
                {
                    fileType = 0;
                }
                else if (welviniaUrl.EndsWith(".welvinia"))
                {
                    fileType = 1;
                }
                else
                {
                    fileType = 2;
                }

                if (pos + 4 < tempURL.Length && tempURL[pos + 1] == 'a' && tempURL[pos + 2] == 'm' && tempURL[pos + 3] == 'p' && tempURL[pos + 4] == ';')
                {
                    pos += 4;
                }
                Query["welvinia"] = WELVINIAHelper.ConvertRelativeUrl(basePath, welviniaUrl.Substring(0, welviniaUrl.Length - (fileType == 1 ? 9 : 5)));

                int ix0 = tempURL.Length;

                for (int i = pos + 1; i < ix0; i++)
                {
                    int qsIndex = i;
                    int equalIndex = -1;
                    for (; i < ix0; i++)
                    {
                        char c = tempURL[i];
                        if (c == '=')
                        {
                            if (equalIndex < 0)
                            {
                                equalIndex = i;
                            }
                        }
                        else if (c == '&')
                        {
                            break;
                        }
                    }
                    string key = null;
                    string value = null;
                    if (equalIndex >= 0)
                    {
                        key = tempURL.Substring(qsIndex, equalIndex - qsIndex);
                        value = tempURL.Substring(equalIndex + 1, i - equalIndex - 1);
                    }
                    else
                    {
                        key = tempURL.Substring(qsIndex, i - qsIndex);
                    }
                    Query[key] = value;
                    if (i == ix0 - 1 && tempURL[i] == '&')
                    {
                        Query[key] = String.Empty;
                    }
                    else if (i + 4 < ix0 && tempURL[i + 1] == 'a' && tempURL[i + 2] == 'm' && tempURL[i + 3] == 'p' && tempURL[i + 4] == ';')
                    {
                        i += 4;
                        continue;
                    }
                }
            }
            else
            {
                if (tempURL.EndsWith(".html"))
                {
                    fileType = 0;
                }
                else if (tempURL.EndsWith(".welvinia"))
                {
                    fileType = 1;
                }
                else
                {
                    fileType = 2;
                }
                Query["welvinia"] = WELVINIAHelper.ConvertRelativeUrl(basePath, tempURL.Substring(0, tempURL.Length - (fileType == 1 ? 9 : 5)));
            }
        }

        public string ToString(WELVINIAShell shell)
        {
            StringBuilder sb = new StringBuilder();
            Run(shell, sb);
            return sb.ToString();
        }

        public void Run(WELVINIAShell shell, StringBuilder sb)
        {
            if (Query.Count == 0)
            {
                sb.Append(shell.Environ.Location.ROOT);
                return;
            }
            string value;
            if (shell.Environ.Location.Mode == WELVINIAMode.Virtual || fileType == 2)
            {
                sb.Append(shell.Environ.Location.ROOT);
                sb.Append(Query.Get(0));
                if (Query.Count > 1)
                {
                    sb.Append("_");
                }
                for (int n = 1; n < Query.Count; n++)
                {
                    sb.Append(Query.GetKey(n));
                    sb.Append("_");
                    value = Query.Get(n);
                    sb.Append(shell.GetInputValue(value));
                    if (n < Query.Count - 1)
                    {
                        sb.Append("_");
                    }
                }
                if (fileType == 0)
                {
                    sb.Append(WELVINIAGlobal.VirtualHtml);
                }
                else if (fileType == 1)
                {
                    sb.Append(WELVINIAGlobal.VirtualWelvinia);
                }
                else
                {
                    sb.Append(WELVINIAGlobal.ControllerFile);
                }
                if (shell.Environ.Location.Mode == WELVINIAMode.Edit)
                {
                    if (SearchQuery != null)
                    {
                        sb.Append("?xmlsmode=edit&");
                    }
                    else
                    {
                        sb.Append("?xmlsmode=edit");
                    }
                }
                else
                {
                    if (SearchQuery != null)
                    {
                        sb.Append("?");
                    }
                }
            }
            else
            {
                sb.Append("?welvinia=");
                sb.Append(Query.Get(0));
                if (fileType == 0)
                {
                    sb.Append(".html");
                }
                else if (fileType == 1)
                {
                    sb.Append(".welvinia");
                }
                for (int n = 1; n < Query.Count; n++)
                {
                    sb.Append("&");
                    sb.Append(Query.GetKey(n));
                    sb.Append("=");
                    value = Query.Get(n);
                    sb.Append(shell.GetInputValue(value));
                }
                if (shell.Environ.Location.Mode == WELVINIAMode.Edit)
                {
                    if (SearchQuery != null)
                    {
                        sb.Append("&xmlsmode=edit&");
                    }
                    else
                    {
                        sb.Append("&xmlsmode=edit");
                    }
                }
                else
                {
                    if (SearchQuery != null)
                    {
                        sb.Append("&");
                    }
                }
            }
            if (SearchQuery != null)
            {
                for (int n = 0; n < SearchQuery.Count; n++)
                {
                    sb.Append(SearchQuery.GetKey(n));
                    sb.Append("=");
                    value = SearchQuery.Get(n);
                    sb.Append(shell.GetInputValue(value));
                    if (SearchQuery.Count > n + 1)
                    {
                        sb.Append("&");
                    }
                }
            }
        }
    }
}
