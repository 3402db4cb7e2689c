/*
 * Converts between files under a "wwwroot" folder beside the application and site paths that begin
 * with "/", treating ROOT as the shared base for every mapping. GetSiteFile turns a local path
 * into a site path, copying an outside file into the root after confirmation. OpenFile and
 * OpenSite hand a site file or the root folder to the operating system. ToLocal and ToHttp rewrite
 * img src and a href values in HTML in opposite directions: site path to local path, and back.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using HtmlAgilityPack;
using HtmlDocument = HtmlAgilityPack.HtmlDocument;
namespace SolmeLor
{
    public class SiteManger
    {
        /// <summary>
        /// Ends in a directory separator, so the prefix tests and the Substring(ROOT.Length) cuts
        /// below line up.
        /// </summary>
        public string ROOT = AppDomain.CurrentDomain.BaseDirectory + "wwwroot" + Path.DirectorySeparatorChar;
        public string GetSiteFile(string fileName)
        {
            // Ordinal ignore-case prefix test, so with ROOT "C:\app\wwwroot\" the file
            // "C:\App\wwwroot\img\a.png" yields "/img/a.png".
            if (fileName.StartsWith(ROOT, StringComparison.OrdinalIgnoreCase))
            {
                return "/" + fileName.Substring(ROOT.Length).Replace("\\", "/");
            }
            else
            {
                DialogResult result = MessageBox.Show("当前文件不存在站点目录，是否复制到站点目录？", "提示信息", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (result ==DialogResult.Yes)
                {
                    // Only the file name is kept, so the copy always lands directly in the root,
                    // not in a subfolder.
                    string fileName2 = ROOT + Path.GetFileName(fileName);
                    if (File.Exists(fileName2))
                    {
                        result = MessageBox.Show("当前文件已存在，是否覆盖？", "提示信息", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        // Both No and Cancel abandon the copy; an empty string means no site path
                        // was produced.
                        if (result != DialogResult.Yes)
                        {
                            return "";
                        }
                    }
                    // Overwriting is allowed here because either no file existed or the user
                    // agreed to replace it.
                    File.Copy(fileName, fileName2, true);
                    return "/" + fileName2.Substring(ROOT.Length).Replace("\\", "/");
                }
                else
                {
                   return "";
                }
            }
        }

        public void OpenFile(string fileName)
        {
            // Anything not starting with "/" is ignored without notice.
            if(fileName.StartsWith("/"))
            {
                Process process = new Process();
                process.StartInfo.FileName = ROOT + fileName.Replace('/', Path.DirectorySeparatorChar);
                process.Start();
            }
        }

        public void OpenSite()
        {
            System.Diagnostics.Process.Start("explorer.exe", ROOT);
        }

        public string ToLocal(string html)
        {
            HtmlDocument document = new HtmlDocument();
            document.LoadHtml(html);
            // SelectNodes returns null when nothing matches, hence the null check before looping.
            HtmlNodeCollection imgs = document.DocumentNode.SelectNodes("//img");
            if (imgs != null)
            {
                for (int i = 0; i < imgs.Count; i++)
                {
                    // The value is lowercased before rewriting, so "/Img/A.png" becomes ROOT +
                    // "img\a.png" and the output path is lowercase.
                    string src = imgs[i].GetAttributeValue("src","").ToLower();
                    if(src.StartsWith("/"))
                    {
                        src = ROOT + src.Substring(1).Replace('/', Path.DirectorySeparatorChar);
                        imgs[i].SetAttributeValue("src", src);
                    }
                }
            }
            imgs = document.DocumentNode.SelectNodes("//a");
            if (imgs != null)
            {
                for (int i = 0; i < imgs.Count; i++)
                {
                    // Links get the same treatment as images; other attributes and elements are
                    // left as they are.
                    string src = imgs[i].GetAttributeValue("href", "").ToLower();
                    if (src.StartsWith("/"))
                    {
                        src = ROOT + src.Substring(1).Replace('/', Path.DirectorySeparatorChar);
                        imgs[i].SetAttributeValue("href", src);
                    }
                }
            }
            return  document.DocumentNode.OuterHtml;
        }

        public string ToHttp(string html)
        {
            // Both sides are lowercased for a case-insensitive prefix test.
            string root = ROOT.ToLower();
            HtmlDocument document = new HtmlDocument();
            document.LoadHtml(html);
            HtmlNodeCollection imgs = document.DocumentNode.SelectNodes("//img");
            if (imgs != null)
            {
                for (int i = 0; i < imgs.Count; i++)
                {
                    string src = imgs[i].GetAttributeValue("src", "").ToLower();
                    if (src.StartsWith(root))
                    {
                        // The cut is taken from the original attribute, not the lowercased copy,
                        // so case is kept: ROOT + "img\A.png" becomes "/img/A.png".
                        src = "/" + imgs[i].GetAttributeValue("src", "").Substring(ROOT.Length).Replace("\\", "/");
                        imgs[i].SetAttributeValue("src", src);
                    }
                }
            }
            imgs = document.DocumentNode.SelectNodes("//a");
            if (imgs != null)
            {
                for (int i = 0; i < imgs.Count; i++)
                {
                    string src = imgs[i].GetAttributeValue("href", "").ToLower();
                    if (src.StartsWith(root))
                    {
                        src = "/" + imgs[i].GetAttributeValue("href","").Substring(ROOT.Length).Replace("\\","/");
                        imgs[i].SetAttributeValue("href", src);
                    }
                }
            }
            // The whole document is serialized again, including nodes that were not changed.
            return document.DocumentNode.OuterHtml;
        }

    }
}
