using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Welneza
{
    /// <summary>
    /// The files a page links to (src, href and welvinia= values) and the functions it defines.
    /// WELVINIAEditor reads them from a local page, Welneza from a page of an FTP site by URL.
    /// Shared by Welneza and WELVINIAEditor (linked into 007's project).
    /// </summary>
    public class HtmlFileEdit
    {
        private static readonly Regex FileRegex = new Regex("\\b(?:src|href|welvinia)[\\s]*=[\\s]*[\"']?(?<file>[^\\s\"'<>?&#]+)", RegexOptions.IgnoreCase);
        private static readonly Regex FunctionRegex = new Regex("\\bfunction[\\s]+(?<name>[\\w$]+)[\\s]*\\(|@(?<name>\\w+)=");

        private string BaseUrl;
        private string FileName;
        private string Html;

        /// <summary>
        /// A local page: relative links resolve against its folder, links starting with "/" against
        /// the nearest folder above it that holds "apps" (the site root).
        /// </summary>
        public HtmlFileEdit(string fileName, string html)
        {
            FileName = fileName;
            Html = html;
        }

        /// <summary>
        /// A page at url on the site whose address is baseUrl.
        /// </summary>
        public HtmlFileEdit(string baseUrl, string url, string html)
        {
            BaseUrl = baseUrl;
            FileName = url;
            Html = html;
        }

        private List<string> GetLinks()
        {
            return Matches(FileRegex, "file");
        }

        /// <summary>
        /// The values of the group in the page's matches of regex, each once.
        /// </summary>
        private List<string> Matches(Regex regex, string group)
        {
            List<string> values = new List<string>();
            foreach (Match m in regex.Matches(Html))
            {
                string value = m.Groups[group].Value;
                if (!values.Contains(value))
                {
                    values.Add(value);
                }
            }
            return values;
        }

        /// <summary>
        /// The existing local files with extension ext (".css", ".welvinia") that the page links.
        /// </summary>
        public List<string> GetFiles(string ext)
        {
            List<string> files = new List<string>();
            string folder = Path.GetDirectoryName(FileName);
            string root = folder;
            while (root != null && !Directory.Exists(Path.Combine(root, "apps")))
            {
                root = Path.GetDirectoryName(root);
            }
            foreach (string link in GetLinks())
            {
                if (!link.EndsWith(ext, StringComparison.OrdinalIgnoreCase) || link.Contains("://"))
                {
                    continue;
                }
                string relative = link.Replace('/', Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
                string path = link.StartsWith("/") ? Path.Combine(root ?? folder, relative.TrimStart(Path.DirectorySeparatorChar)) : Path.Combine(folder, relative);
                path = Path.GetFullPath(path);
                if (File.Exists(path) && !files.Contains(path))
                {
                    files.Add(path);
                }
            }
            return files;
        }

        /// <summary>
        /// The addresses of the linked files on the page's own site, resolved against the page.
        /// </summary>
        public List<string> GetEditorFiles()
        {
            List<string> urls = new List<string>();
            Uri page = new Uri(FileName);
            foreach (string link in GetLinks())
            {
                Uri uri;
                if (Uri.TryCreate(page, link, out uri))
                {
                    string url = uri.ToString();
                    if (url.StartsWith(BaseUrl, StringComparison.OrdinalIgnoreCase) && url != page.ToString() && !urls.Contains(url))
                    {
                        urls.Add(url);
                    }
                }
            }
            return urls;
        }

        /// <summary>
        /// The names of the functions the page defines: "function name(" and "@name=".
        /// </summary>
        public List<string> GetFunction()
        {
            return Matches(FunctionRegex, "name");
        }
    }
}
