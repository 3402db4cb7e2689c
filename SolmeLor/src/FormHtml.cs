using System;
using System.Windows.Forms;

namespace SolmeLor
{
    /// <summary>
    /// Edits the HTML of one cell as source. Site paths ("/img/a.png") are shown as files of the
    /// site folder while editing and turned back into site paths on the way out.
    /// </summary>
    public class FormHtml : FormText
    {
        SiteManger site = new SiteManger();

        public FormHtml()
        {
            Text = "编辑HTML";
        }

        public void SetHtml(string html)
        {
            SetText(site.ToLocal(html));
        }

        public string GetHtml()
        {
            return site.ToHttp(GetText());
        }
    }
}
