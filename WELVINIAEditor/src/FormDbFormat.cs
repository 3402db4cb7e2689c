using System;
using System.Windows.Forms;
using WELVINIADatabase;

namespace WELVINIAEditor
{
    /// <summary>
    /// Lists the tables of the project's database (none when no connection was loaded).
    /// </summary>
    public class FormDbFormat : Form
    {
        private XMLSIDb Db;
        private ListBox tables = new ListBox();

        public FormDbFormat(XMLSIDb db)
        {
            Db = db;
            this.Text = "数据库";
            tables.Dock = DockStyle.Fill;
            this.Controls.Add(tables);
            if (db != null)
            {
                foreach (object table in db.GetTables())
                {
                    tables.Items.Add(table);
                }
            }
        }
    }
}
