/*
 * Shows the first table of a SQL query's result in a read-only grid that fills the window; if the
 * query throws, its message appears in a message box and the grid keeps whatever it showed before.
 */
using System;
using System.Data;
using System.Windows.Forms;
using WELVINIADatabase;

namespace WELVINIAEditor
{
    /// <summary>
    /// Shows the rows of a query in a grid.
    /// </summary>
    public class TableForm : Form
    {
        private DataGridView grid = new DataGridView();

        public TableForm()
        {
            this.Size = new System.Drawing.Size(640, 400);
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            this.Controls.Add(grid);
        }

        public void Execute(XMLSIDb db, string sql)
        {
            try
            {
                grid.DataSource = db.DataSet(sql).Tables[0];
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
