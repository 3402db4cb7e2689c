/*
 * Shows and edits a table held in a WELVINIACsv (Csv) through a DataGridView in virtual mode, so
 * the grid stores no cell values of its own. CellValueNeeded reads from Csv.RowAll and
 * CellValuePushed writes back into it. RowCount is kept at Csv.RowAll.Count + 1, so the last grid
 * row is a blank entry row that appends a record when typed into. Opening a table also loads a
 * side file with the same base name and an ".xde" extension into SM, together with the field
 * names; the save paths write that side file beside the CSV. The column, paste, find and bulk-edit
 * commands change Csv directly, then call ReLoad to rebuild columns or Invalidate to repaint, and
 * SetModify puts the unsaved state into the parent's title.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using System.IO;


namespace SolmeLor
{
    public class CsvDataView : DataGridView
    {

        /// <summary>
        /// Backing table for every shown row: grid row i maps to Csv.RowAll[i] and grid column j to
        /// Csv.FieldNames[j]. New(csv, ctrl) replaces it outright; every other command works on
        /// this instance.
        /// </summary>
        public WELVINIACsv Csv = new WELVINIACsv(true, ',', 0, 0);
        /// <summary>
        /// Stays null until Open, OpenExcel, New or New(csv, ctrl) assigns it. ReLoad reads it
        /// whenever there are field names, and myValueNeeded reads it whenever there are rows, so
        /// it must be set before either runs with data.
        /// </summary>
        public PropertyControl SM = null;
        /// <summary>
        /// An empty string means the table has no file yet. Save then asks for a path, GetTitle
        /// shows the new-document title, and the ".xde" side path cannot be built.
        /// </summary>
        public string FileName = "";
        /// <summary>
        /// Set through SetModify by edits and commands; Save and SaveAs clear it once the CSV is
        /// written.
        /// </summary>
        public bool Modify = false;
        public DateTime SelectTime = DateTime.Now;//记录选择时间

        /// <summary>
        /// Virtual mode makes the grid ask for each displayed value through CellValueNeeded and
        /// report each committed edit through CellValuePushed. RowStateChanged is used only to
        /// write 1-based numbers into the row headers.
        /// </summary>
        public CsvDataView()
        {
            this.VirtualMode = true;
            this.CellValueNeeded += new DataGridViewCellValueEventHandler(myValueNeeded);
            this.CellValuePushed += new DataGridViewCellValueEventHandler(myCellValuePushed);
            this.RowStateChanged += new DataGridViewRowStateChangedEventHandler(myRowStateChanged);
        }

        /// <summary>
        /// Returns false with nothing changed when the dialog is cancelled. On OK, the path is
        /// kept, handed to Csv.Load, and a new SM is loaded from the side file before ReLoad builds
        /// the columns.
        /// </summary>
        public bool Open()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "CSV文件（*.csv）|*.csv|所有文件|*.*";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                FileName = openFile.FileName;
                Csv.Load(FileName, null, false);
                // Side path in the same folder with the extension swapped, e.g. "D:\data\a.csv"
                // gives "D:\data\a.xde".
                String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
                SM = new PropertyControl();
                SM.Load(str, Csv.FieldNames);
                ReLoad();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only when Csv.LoadExecl returns true does the method rewrite FileName and load SM. On a
        /// false result it returns false, but FileName keeps the chosen workbook path.
        /// </summary>
        public bool OpenExcel()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Excel文件(*.xls;*.xlsx)|*.xls;*.xlsx|所有文件|*.*";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                FileName = openFile.FileName;
                if (Csv.LoadExecl(FileName))
                {
                    
                    // FileName becomes a CSV path beside the workbook, e.g. "C:\x\book.xlsx" gives
                    // "C:\x\book.csv", so a later Save writes a CSV there. The side path built
                    // next is then "C:\x\book.xde".
                    FileName = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".csv");
                    String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
                    SM = new PropertyControl();
                    SM.Load(str, Csv.FieldNames);
                    ReLoad();
                    // Set directly rather than through SetModify because the CSV does not exist on
                    // disk yet; the parent title is not refreshed here.
                    Modify = true;
                    return true;
                }
            }
            return false;
        }
       

        /// <summary>
        /// Each selected file is loaded into its own fresh WELVINIACsv and passed to Csv.AddCsv in
        /// the dialog's order. FileName, SM and Modify are left as they were, so the side file is
        /// not read again.
        /// </summary>
        public bool Add()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "CSV文件（*.csv）|*.csv|所有文件|*.*";
            openFile.Multiselect = true;
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                WELVINIACsv csv;
                foreach (String file in openFile.FileNames)
                {
                    csv = new WELVINIACsv(true, ',', 0, 0);
                    csv.Load(file, null, false);
                    Csv.AddCsv(csv);
                }
                ReLoad();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same steps as the dialog-driven Open, but for a known path, and it always returns true.
        /// ReLoad has already set RowCount to the same record count plus one.
        /// </summary>
        public bool Open(String fileName)
        {
            FileName = fileName;
            Csv.Load(FileName, null, false);
            String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
            SM = new PropertyControl();
            SM.Load(str, Csv.FieldNames);
            ReLoad();
            this.RowCount = Csv.RowAll.Count+1;
            return true;
        }
        /// <summary>
        /// Without a file name it asks for a path and writes both the CSV and the side file;
        /// cancelling returns early and leaves Modify untouched. With a file name only the CSV is
        /// written. In both written cases Modify is cleared and the parent title refreshed.
        /// </summary>
        public void Save()
        {
            if (FileName == "")
            {
                SaveFileDialog saveFile = new SaveFileDialog();
                saveFile.Filter = "CSV文件（*.csv）|*.csv|所有文件|*.*";
                if (saveFile.ShowDialog() == DialogResult.OK)
                {
                    FileName = saveFile.FileName;
                    // The cast on null picks the SaveFile overload that takes an Encoding.
                    Csv.SaveFile(FileName, (Encoding)null);
                    String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
                    SM.Save(str);
                }
                else
                {
                    return;
                }
            }
            else
            {
                Csv.SaveFile(FileName, (Encoding)null);
            }
            Modify = false;
            if (Parent != null)
            {
                Parent.Text = GetTitle();
            }
        }
        /// <summary>
        /// The dialog starts at the current path when there is one. On OK both the CSV and the side
        /// file are written and Modify is cleared; unlike Save, the parent title is not refreshed
        /// here.
        /// </summary>
        public void SaveAs()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "CSV文件（*.csv）|*.csv|所有文件|*.*";
            if (FileName != "")
            {
                saveFile.FileName = FileName;
            }
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                FileName = saveFile.FileName;
                Csv.SaveFile(FileName, (Encoding)null);
                String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
                SM.Save(str);
                Modify = false;
            }
        }
        /// <summary>
        /// Splits the records into numbered CSV files of count rows each, placed in FileName's
        /// folder. A count of zero throws DivideByZeroException at the remainder test.
        /// </summary>
        public void SaveAs(int count)
        {
            int num = 0;
            // Ceiling division: 2500 rows with count 1000 leaves 500 over, so num is 2 + 1 = 3.
            if (Csv.RowAll.Count % count == 0)
            {
                num = Csv.RowAll.Count / count;
            }
            else
            {
                num = Csv.RowAll.Count / count + 1;
            }
            int start = 0;
            string sName = Path.GetFileNameWithoutExtension(FileName);
            string path = Path.GetDirectoryName(FileName);
            for (int i = 0; i < num; i++)
            {
                // Files are named base + 1-based index, e.g. "a1.csv", "a2.csv", "a3.csv". They
                // get the ranges starting at 0, 1000 and 2000, each ending count rows later, even
                // past the last record.
                Csv.SaveFile(Path.Combine(path, sName +(i+1)+".csv"), start, start + count, (Encoding)null);
                start += count;
            }
        }
        /// <summary>
        /// A fresh SM is assigned before the dialog, so it replaces the previous one even on
        /// cancel. On OK the field names come from SM.GetFields; FileName and existing rows in Csv
        /// are not touched here.
        /// </summary>
        public bool New()
        {
            
            SM = new PropertyControl();
            FormProperty form = new FormProperty(SM);
            if (form.ShowDialog() == DialogResult.OK)
            {
                Csv.FieldNames = SM.GetFields();
                ReLoad();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Takes over the given table and SM as they are and rebuilds the columns. FileName and
        /// Modify keep their current values.
        /// </summary>
        public void New(WELVINIACsv csv,PropertyControl ctrl)
        {
            SM = ctrl;
            Csv = csv;
            ReLoad();
        }
        /// <summary>
        /// After the dialog, each current field name is replaced in place by SM.GetNewFieldName,
        /// where null keeps the old name. Only then does Csv.SetFields receive SM's field list. The
        /// side file is rewritten only when the table already has a path.
        /// </summary>
        public void Property()
        {
            FormProperty form = new FormProperty(SM);
            if (form.ShowDialog() == DialogResult.OK)
            {
                String newName;
                for (int i = 0; i < Csv.FieldNames.Length; i++)
                {
                    newName = SM.GetNewFieldName(Csv.FieldNames[i]);
                    if (newName != null)
                    {
                        Csv.FieldNames[i] = newName;
                    }
                }
                Csv.SetFields(SM.GetFields());
                if (FileName != "")
                {
                    String str = Path.Combine(Path.GetDirectoryName(FileName), Path.GetFileNameWithoutExtension(FileName) + ".xde");
                    SM.Save(str);
                }
                ReLoad();
                SetModify(true);
            }
        }
        /// <summary>
        /// Rebuilds the view from Csv. There is one column per field name, named by the field and
        /// headed by SM.GetFieldText. A null field list gives no columns. Because of virtual mode,
        /// cell values are requested again afterwards instead of being copied in.
        /// </summary>
        public void ReLoad()
        {
            Columns.Clear();
            Rows.Clear();
            if (Csv.FieldNames != null)
            {
                foreach (String str in Csv.FieldNames)
                {
                    Columns.Add(str, SM.GetFieldText(str));
                }
            }
            // The extra row is the blank entry row: 3 records give RowCount 4, and typing in grid
            // row 3 reaches the append branch of myCellValuePushed.
            RowCount = Csv.RowAll.Count+1;
        }
        /// <summary>
        /// Refuses when only one field is left. Otherwise it asks for confirmation, then removes
        /// the current column's field. Modify is not set here.
        /// </summary>
        public void DeleteField()
        {
            if (Csv.FieldNames.Length == 1)
            {
                MessageBox.Show("当前只有一列，不能被删除!");
                return;
            }
            if (CurrentCell != null)
            {
                DialogResult res = System.Windows.Forms.MessageBox.Show("将要删除的列“" +Csv.FieldNames[CurrentCell.ColumnIndex] + "”？", "提示信息",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (res == DialogResult.OK)
                { 
                  // The same index is removed from SM.Fields and from Csv, which keeps
                  // SM.Fields[j] matching grid column j as myValueNeeded and the other column
                  // commands expect.
                  SM.Fields.RemoveAt(CurrentCell.ColumnIndex);
                  Csv.DeleteFields(CurrentCell.ColumnIndex);
                  ReLoad();
                }
            }
        }
        /// <summary>
        /// For each record, the values in columns nOld and nNew are turned into file paths by each
        /// column's PropertyField.GetFile. The file is moved when both paths resolve, the source
        /// exists and the target does not, so an existing file is never overwritten. The result is
        /// the number of moves; a failed move is skipped without counting.
        /// </summary>
        public int Rename(int nOld,int nNew,ToolStripProgressBar bar)
        {
            int count = 0;
            bar.Minimum = 0;
            bar.Maximum = Csv.RowAll.Count;
            PropertyField field = SM.Fields[nOld];
            PropertyField field2 = SM.Fields[nNew];
            String str, str2;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                // The bar is updated only every 1000 rows, e.g. at 0, 1000 and 2000 for 2500 rows.
                // DoEvents then lets the window repaint and handle input while the loop is still
                // running.
                if(i%1000==0)
                {
                    bar.Value = i;
                    Application.DoEvents();
                }
                str = Csv.RowAll[i][nOld];
                str2 = Csv.RowAll[i][nNew];
                str = field.GetFile(str, SM);
                str2 = field2.GetFile(str2, SM);
                if (str != null && str2!=null &&File.Exists(str)&&!File.Exists(str2))
                {

                    try
                    {
                        File.Move(str, str2);
                        count++;
                    }
                    catch
                    {
                        
                    }
                }
            }
            bar.Minimum = 0;
            return count;
        }
        /// <summary>
        /// The nSrc cell is used unchanged as the download address, and the nNew cell is turned
        /// into a local path by GetFile. Rows whose path does not resolve are skipped, failures are
        /// swallowed, and the result counts completed downloads. Each call runs synchronously on
        /// the calling thread.
        /// </summary>
        public int Download(int nSrc, int nNew, ProgressBar bar)
        {
            System.Net.WebClient MyWebClient = new System.Net.WebClient();
             
            int count = 0;
            PropertyField field = SM.Fields[nSrc];
            PropertyField fieldNew = SM.Fields[nNew];
            String str, str2;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                str = Csv.RowAll[i][nSrc];
                str2 = Csv.RowAll[i][nNew];
                str2 = fieldNew.GetFile(str2, SM);
                // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum,
                // so the bar's range must already cover 0 to the last row index.
                bar.Value = i;
                if (str2 != null)
                {
                    try
                    {
                        MyWebClient.DownloadFile(str, str2);

                        count++;
                    }
                    catch
                    {
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// After confirmation, hands the current column index to Csv.DeleteRepeat, then rebuilds
        /// the view and marks the table modified.
        /// </summary>
        public void DeleteRepeatField()
        {
            if (CurrentCell != null)
            {
                DialogResult res = System.Windows.Forms.MessageBox.Show("将要过滤重复列“" + Csv.FieldNames[CurrentCell.ColumnIndex] + "”？", "提示信息",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (res == DialogResult.OK)
                {
                    Csv.DeleteRepeat(CurrentCell.ColumnIndex);
                    ReLoad();
                    SetModify(true);
                }
            }
        }
        /// <summary>
        /// Whatever Csv.CopyFields returns for the current column is passed to SM.AddFields. This
        /// keeps SM's field list in step with Csv before ReLoad builds the columns from it.
        /// </summary>
        public void CopyField()
        {
            if (CurrentCell != null)
            {
                DialogResult res =MessageBox.Show("复制列“" + Csv.FieldNames[CurrentCell.ColumnIndex] + "”？", "提示信息",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                if (res ==  DialogResult.OK)
                {
                    SM.AddFields(Csv.CopyFields(CurrentCell.ColumnIndex));
                    ReLoad();
                    SetModify(true);
                }
            }
        }
        /// <summary>
        /// Rewrites the non-empty cells of the current column according to the field type SM
        /// reports for it. Empty cells and columns of other types are left as they are.
        /// </summary>
        public void FormatField()
        {
            if (CurrentCell != null)
            {
                DialogResult res = MessageBox.Show("格式化列“"+Csv.FieldNames[CurrentCell.ColumnIndex]+ "”？", "提示信息",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (res == DialogResult.OK)
                {
                    int col = CurrentCell.ColumnIndex;
                    FieldType stype = SM.GetFieldType(Csv.FieldNames[col]);
                    string str;
                    for (int i = 0; i < Csv.RowAll.Count; i++)
                    {
                        str = Csv.RowAll[i][col];
                        if (!string.IsNullOrEmpty(str))
                        {
                            // Values already shaped as three dash-separated digit groups are kept.
                            // Other values that parse as a date become year-month-day, with only
                            // the month padded: year Y, month 3, day 5 gives "Y-03-5".
                            if(stype== FieldType.Cas)
                            {
                                if(Regex.IsMatch(str,@"^(\d+)-(\d+)-(\d+)$"))
                                {

                                }
                                else
                                {
                                    DateTime d;
                                    if(DateTime.TryParse(str,out d))
                                    {
                                       if(d.Month<10)
                                        {
                                           Csv.RowAll[i][col] = d.Year + "-0" + d.Month + "-" + d.Day;
                                        }
                                       else
                                        {
                                            Csv.RowAll[i][col] = d.Year + "-" + d.Month + "-" + d.Day;
                                        }
                                    }
                                    else
                                    {
                                        // Values that do not parse as a date but split into three
                                        // parts on '/' are joined with dashes, with a
                                        // one-character middle part padded: "a/7/b" gives
                                        // "a-07-b".
                                        string[] sps = str.Split('/');
                                        if(sps.Length==3)
                                        {
                                            if (sps[1].Length < 2)
                                                sps[1] = "0" + sps[1];
                                            Csv.RowAll[i][col] = sps[0] + "-" + sps[1] + "-" + sps[2];
                                        }
                                    }
                                }
                            }
                            else if(stype== FieldType.Float)
                            {
                                // Values that parse as numbers are kept exactly as typed, not
                                // reformatted. Anything else becomes "0".
                                double d;
                                if(!double.TryParse(str,out d))
                                {
                                    Csv.RowAll[i][col] = "0";
                                }
                            }
                          else if(stype==FieldType.Datetime)
                            {
                                // Values that parse as dates are kept as typed. Anything else
                                // becomes the current local time in yyyy-MM-dd HH:mm:ss form.
                                DateTime dt;
                                if (!DateTime.TryParse(str, out dt))
                                {
                                    Csv.RowAll[i][col] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                }
                            }
                        }
                    }
                    ReLoad();
                    SetModify(true);
                }
            }
        }
        public void Delete()
        {
            // The selected rows are taken first (removing a row may clear the selection) and
            // walked from the last one so that removing a row does not shift the positions of
            // rows still to be removed.
            List<int> selected = new List<int>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                selected.Add(row.Index);
            }
            selected.Sort();
            for (int i = selected.Count; i > 0; i--)
            {
                // The blank entry row has no record to remove.
                if (selected[i - 1] < Csv.RowAll.Count)
                {
                    // The same index is removed from Csv and from the grid, so both drop the same
                    // record.
                    Csv.RowAll.RemoveAt(selected[i - 1]);
                    Rows.RemoveAt(selected[i - 1]);
                }
            }
            // RowCount is reset to the records plus the entry row. Header numbers are then
            // rewritten from the current row up to the smaller of the record count and 100: with
            // the current row at 40 and 500 records, rows 40..99 get "41".."100". Modify is not
            // set here.
            RowCount = Csv.RowAll.Count + 1;
            if(CurrentRow!=null)
            {
                int start = CurrentRow.Index;
                int end = Csv.RowAll.Count;
                if (end > 100)
                    end = 100;
                for(int i=start;i<end;i++)
                {
                    Rows[i].HeaderCell.Value = (i + 1).ToString();
                }
               
            }
        }
        /// <summary>
        /// The current cell's text goes to the clipboard first. The returned table shares Csv's
        /// field names and holds either whole selected rows (IsAll left at its default) or, with no
        /// whole rows selected, only the selected cells with IsAll false.
        /// </summary>
        public WELVINIACsv CopyRow()
        {
            if (CurrentCell != null)
            {
                Clipboard.SetDataObject(Convert.ToString(CurrentCell.Value));
            }
            String[] rows;
            WELVINIACsv csv = new WELVINIACsv();
            csv.FieldNames = Csv.FieldNames;
            if (SelectedRows.Count > 0)
            {
                // The rows are copied in table order, whatever the order they were selected in.
                DataGridViewRow[] selected = new DataGridViewRow[SelectedRows.Count];
                SelectedRows.CopyTo(selected, 0);
                Array.Sort(selected, (x, y) => x.Index - y.Index);
                for (int i = 0; i < selected.Length; i++)
                {
                    // Rows for which Csv.GetRow gives null are left out of the copy.
                    rows = Csv.GetRow(selected[i].Index);
                    if (rows != null)
                    {
                        csv.RowAll.Add(rows);
                    }
                }
                return csv;
            }
            else
            {
                csv.IsAll = false;
                Dictionary<int, string[]> dic = new Dictionary<int, string[]>();
                
                // The dictionary groups cells by grid row so that cells on the same row share one
                // array; the rows are added in table order, whatever the order of SelectedCells.
                DataGridViewCell[] cells = new DataGridViewCell[SelectedCells.Count];
                SelectedCells.CopyTo(cells, 0);
                Array.Sort(cells, (x, y) => x.RowIndex - y.RowIndex);
                for (int i = 0; i < cells.Length; i++)
                {
                    // Cells of the blank entry row have no row in the table and are skipped.
                    if (cells[i].RowIndex >= Csv.RowAll.Count)
                    {
                        continue;
                    }
                    if(dic.ContainsKey( cells[i].RowIndex))
                    {
                        rows = dic[cells[i].RowIndex];
                    }
                    else
                    {
                        // Each copied row is a full-width array with null in unselected columns:
                        // with 5 fields, cells (2,0) and (2,3) give [v0, null, null, v3, null].
                        rows = new string[Csv.FieldNames.Length];
                        csv.RowAll.Add(rows);
                        dic[cells[i].RowIndex] = rows;
                    }
                    rows[cells[i].ColumnIndex] = Csv.RowAll[cells[i].RowIndex][cells[i].ColumnIndex];
                }
           
            }
            return csv;
        }
        /// <summary>
        /// Returns false for a null or empty copy, and for a whole-row copy when there is no
        /// current row. Modify is not set by either paste path.
        /// </summary>
        public bool PasteRow(WELVINIACsv csv)
        {
            if (csv != null)
            {
                if (csv.RowAll.Count == 0)
                    return false;
                // Whole rows are inserted at the current row, one after another, in their copied
                // order.
                if (csv.IsAll)
                {
                    if (CurrentRow != null)
                    {
                        // Copied row y goes to position nRow + y through Csv.InertMap, so the rows
                        // land as one run starting at the current row.
                        int nRow = CurrentRow.Index;
                        for (int y = 0; y < csv.RowAll.Count; y++)
                        {
                            Csv.InertMap(nRow + y,csv.GetMap(y));
                        }
                        // After the insert, e.g. 10 records give RowCount 11 and the entry row
                        // Rows[10] is labelled "11".
                        RowCount = Csv.RowAll.Count + 1;
                        Rows[RowCount - 1].HeaderCell.Value = RowCount.ToString();
                        Invalidate();
                        return true;
                    }
                }
                else
                {
                    // Needs at least one selected cell. The selection's bounding rectangle, from
                    // min to max row and column, is the paste target.
                    int nMinRow = SelectedCells[0].RowIndex;
                    int nMaxRow = SelectedCells[0].RowIndex;
                    int nMinCol = SelectedCells[0].ColumnIndex;
                    int nMaxCol = SelectedCells[0].ColumnIndex;
                    for (int i =  SelectedCells.Count-1; i >=0 ; i--)
                    {
                        if (SelectedCells[i].RowIndex > nMaxRow)
                            nMaxRow = SelectedCells[i].RowIndex;
                        if (SelectedCells[i].RowIndex < nMinRow)
                            nMinRow = SelectedCells[i].RowIndex;
                        if (SelectedCells[i].ColumnIndex > nMaxCol)
                            nMaxCol = SelectedCells[i].ColumnIndex;
                        if (SelectedCells[i].ColumnIndex < nMinCol)
                            nMinCol = SelectedCells[i].ColumnIndex;
                    }
                    int x = 0;
                    int y = 0;
                    String strValue;
                    for (int i = nMinRow; i <=nMaxRow; i++)
                    {
                        x = 0;
                        for (int j = nMinCol; j <= nMaxCol; j++)
                        {
                             // x moves on only after a write, so when GetSortValue gives null,
                             // that same source position is asked again for the next target
                             // column. y moves on once per target row.
                             strValue = csv.GetSortValue(y, x);
                            
                            // Targets at or past the record count, i.e. the entry row, are not
                            // written.
                            if ( strValue!= null&&i<Csv.RowAll.Count)
                            {
                                
                                
                                Csv.RowAll[i][j] = strValue;
                                x++;
                            }
                        }
                        y++;
                    }
                    Invalidate();
                    return true;
                }
               
            }
            return false;
        }
        /// <summary>
        /// The current cell's column is the key column handed to Csv.ReplaceRow, and the number it
        /// returns is the result. The prompt wording depends on whether whole rows were copied. A
        /// null copy shows a message and returns 0.
        /// </summary>
        public int PasteReplace(WELVINIACsv csv)
        {
            int count = 0;
            if (csv != null)
            {
                if (CurrentCell == null)
                {
                    MessageBox.Show("必须选择一列，作为比较项！");
                    return count;
                }
                DialogResult res;
                if (csv.IsAll)
                {
                    res = MessageBox.Show("替换数据的比较列名“" + Csv.FieldNames[CurrentCell.ColumnIndex] + "，是否替换行数据？", "是否替换",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                }
                else
                {
                    res = MessageBox.Show("替换数据的比较列名“" + Csv.FieldNames[CurrentCell.ColumnIndex] + "，是否替换复制列？", "是否替换",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                }
                if ( res== DialogResult.OK)
                {
                    count = Csv.ReplaceRow(CurrentCell.ColumnIndex, csv);
                    Invalidate();
                }
            }
            else
            {
               MessageBox.Show("数据源无效，必须选择一个或多个整行数据复制！");
            }
            return count;
        }
        /// <summary>
        /// Accepts only whole-row copies; anything else, including null, shows a message and
        /// returns 0. With the current column as key and the user's confirmation, the result is
        /// whatever Csv.Merge returns.
        /// </summary>
        public int PasteMerge(WELVINIACsv csv)
        {
            int count = 0;
            if (csv != null&&csv.IsAll)
            {
                if (CurrentCell == null)
                {
                    MessageBox.Show("必须选择一列，作为比较项！");
                    return count;
                }
                DialogResult res = MessageBox.Show("合并数据的比较列名“" + Csv.FieldNames[CurrentCell.ColumnIndex] + "”必须唯一？", "是否合并",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (res == DialogResult.OK)
                {
                    count = Csv.Merge(CurrentCell.ColumnIndex, csv);
                    Invalidate();
                }
            }
            else
            {
                MessageBox.Show("数据源无效，必须选择一个或多个整行数据复制！");
            }
            return count;
        }
        /// <summary>
        /// Supplies each displayed value from Csv.RowAll. The back colour is recomputed on every
        /// request: white when SM.Fields[column].Check accepts the value, yellow otherwise. The
        /// entry row and columns beyond a record's array get no value and show empty.
        /// </summary>
        protected void myValueNeeded(Object sender, DataGridViewCellValueEventArgs e)
        {
            
            if (e.RowIndex == RowCount)
                return;
            if (e.RowIndex < Csv.RowAll.Count)
            {
                String[] rows = Csv.RowAll[e.RowIndex];
                if (e.ColumnIndex < rows.Length)
                {
                    if (SM.Fields[e.ColumnIndex].Check(rows[e.ColumnIndex], SM))
                    {
                        Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.White;
                    }
                    else
                    {
                        Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = Color.Yellow;
                    }
                    e.Value = rows[e.ColumnIndex];
                }
            }
        }
        /// <summary>
        /// Edits to an existing record go through Csv.SetValue. An edit in the entry row builds a
        /// record of empty strings holding only the edited cell and appends it: with 3 records,
        /// typing "x" in row 3, column 1 adds ["", "x", ...] and RowCount becomes 5.
        /// </summary>
        protected void myCellValuePushed(Object sender,DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex < Csv.RowAll.Count)
            {
                string value=Convert.ToString(e.Value);
                Csv.SetValue(e.RowIndex, e.ColumnIndex, value);
            }
            else if (e.RowIndex == Csv.RowAll.Count)
            {
                String[] rows = new string[Csv.FieldNames.Length];
                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i] = "";
                }
                rows[e.ColumnIndex] = Convert.ToString(e.Value);
                Csv.RowAll.Add(rows);
                RowCount = Csv.RowAll.Count + 1;
            }
            // Runs for every pushed value, so each committed edit marks the table modified and
            // refreshes the title.
            SetModify(true);
        }
        protected void myRowStateChanged(Object sender, DataGridViewRowStateChangedEventArgs e)
        {
            // Header numbers are 1-based: grid row 0 shows "1".
            e.Row.HeaderCell.Value = (e.Row.Index + 1).ToString();
        }
        /// <summary>
        /// In virtual mode, assigning CurrentCell.Value raises CellValuePushed, so the edited text
        /// reaches Csv through myCellValuePushed. That includes the entry-row append and SetModify.
        /// </summary>
        public void EditText()
        {
            if (CurrentCell != null)
            {
                FormText form = new FormText();
                form.SetText(Convert.ToString(CurrentCell.Value));
                if (form.ShowDialog() == DialogResult.OK)
                {
                    CurrentCell.Value = form.GetText();
                }
            }
        }
        public void EditHtml()
        {
            if (CurrentCell != null)
            {
                FormHtml form = new FormHtml();
                form.SetHtml(Convert.ToString(CurrentCell.Value));
                if (form.ShowDialog() == DialogResult.OK)
                {
                    CurrentCell.Value = form.GetHtml();
                }
            }
        }
        /// <summary>
        /// Writes the current time in yyyy/MM/dd HH:mm:ss form through the same push path. This
        /// slash form differs from the dashed form FormatField uses for its date type.
        /// </summary>
        public void EditDateTime()
        {
            if (CurrentCell != null)
            {
                  CurrentCell.Value = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            }
        }
        /// <summary>
        /// Only the chosen file's name, without its folder, is stored in the cell.
        /// </summary>
        public void Attachment()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "所有文件|*.*";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                if (CurrentCell != null)
                {
                    CurrentCell.Value = Path.GetFileName(openFile.FileName);
                }
            }
        }
        /// <summary>
        /// The cell receives whatever SM.GetSiteFile returns for the chosen path, pushed into Csv
        /// like any other edit.
        /// </summary>
        public void EditFile()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "所有文件|*.*";
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                if (CurrentCell != null)
                { 
                    PropertyControl ctrl=new PropertyControl();
                    CurrentCell.Value = SM.GetSiteFile(openFile.FileName);
                }
            }
        }
        public void BrowseFile()
        {
            if (CurrentCell != null)
            {
                // An empty cell, such as one of the blank entry row, gives "" and opens nothing.
                SM.OpenFile(Convert.ToString(CurrentCell.Value),CurrentCell.ColumnIndex);
            }
        }
        /// <summary>
        /// Scans column col from row downward, including row itself, with no wrap. The first match
        /// becomes the current cell and its index is returned, or -1 when nothing matches. To
        /// continue a search, pass the returned row + 1.
        /// </summary>
        public int Find(String text, int row, int col, Boolean ignoreCase, Boolean matchAll)
        {
            
            String str;
            Boolean isok = false;
            for (int i = row; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                // matchAll compares the whole value and otherwise looks for a substring. With
                // ignoreCase the current culture's case-insensitive rules apply, so "ab" finds
                // "xABy". An empty search text matches every cell in substring mode, because
                // IndexOf("") is 0.
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    this.CurrentCell = this[col, i];
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Uses the same match test as Find and rewrites only the first match, returning its row or
        /// -1.
        /// </summary>
        public int Replace(String text, String replace, int row, int col, Boolean ignoreCase, Boolean matchAll)
        {
            
            String str;
            Boolean isok = false;
            for (int i = row; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    // When the cell or the search text is empty, the whole cell becomes the
                    // replacement. E.g. text "" with replace "N/A" turns the first cell from row
                    // onward into "N/A". Otherwise every occurrence is substituted.
                    if (str == "" || text == "")
                    {
                        str = replace;
                    }
                    else
                    {
                        str = str.Replace(text, replace);
                    }
                    // Setting the cell value pushes the new text through myCellValuePushed, which
                    // also marks the table modified. The direct write into Csv.RowAll stores the
                    // same string.
                    this.CurrentCell = this[col, i];
                    CurrentCell.Value = str;
                    Csv.RowAll[i][col]=str;
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Adds every matching grid row to the current selection, using the same match rules as
        /// Find, over the whole column.
        /// </summary>
        public int FindAll(String text, int col, Boolean ignoreCase, Boolean matchAll)
        {
            int count = 0;
            String str;
            Boolean isok = false;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    Rows[i].Selected = true;
                }
                
            }
            if (count > 0)
            {
                this.ReLoad();
            }
            return count;
        }
        /// <summary>
        /// Applies Replace's match and rewrite to every row of the column and returns the number of
        /// cells rewritten. E.g. "a" to "b" over "cat", "dog", "aa" changes two cells to "cbt" and
        /// "bb". Writes go straight into Csv.RowAll, and Modify is not set.
        /// </summary>
        public int ReplaceAll(String text, String replace, int col, Boolean ignoreCase, Boolean matchAll)
        {
            int count = 0;
            String str;
            Boolean isok = false;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    if (str == "" || text == "")
                    {
                        str = replace;
                    }
                    else
                    {
                        str = str.Replace(text, replace);
                    }
                    Csv.RowAll[i][col] = str;
                    count++;
                }
                
            }
            if (count > 0)
            {
               this.ReLoad();
            }
            return count;
        }
        /// <summary>
        /// Puts the replacement text in front of each matching cell, e.g. "X-" before "12" gives
        /// "X-12". Returns the number changed, with ReLoad refreshing the view only when at least
        /// one cell changed.
        /// </summary>
        public int InsertAll(String text, String replace, int col, Boolean ignoreCase, Boolean matchAll)
        {
            int count = 0;
            String str;
            Boolean isok = false;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    str = replace + str;
                    Csv.RowAll[i][col] = str;
                    count++;
                }
                
            }
            if (count > 0)
            {
                this.ReLoad();
            }
            return count;
        }
        /// <summary>
        /// Appends the replacement text to each matching cell, e.g. "12" with "kg" gives "12kg".
        /// Counting and refreshing work as in InsertAll.
        /// </summary>
        public int AddAll(String text, String replace, int col, Boolean ignoreCase, Boolean matchAll)
        {
            int count = 0;
            String str;
            Boolean isok = false;
            for (int i = 0; i < Csv.RowAll.Count; i++)
            {
                isok = false;
                str = Csv.RowAll[i][col];
                if (matchAll)
                {
                    if (ignoreCase && string.Equals(str, text, StringComparison.CurrentCultureIgnoreCase))
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str == text)
                        {
                            isok = true;
                        }
                    }
                }
                else
                {
                    if (ignoreCase && str.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    {
                        isok = true;
                    }
                    else
                    {
                        if (str.IndexOf(text) >= 0)
                        {
                            isok = true;
                        }
                    }
                }
                if (isok)
                {
                    str = str + replace;
                    Csv.RowAll[i][col] = str;
                    count++;
                }
                
            }
            if (count > 0)
            {
                this.ReLoad();
            }
            return count;
        }

        /// <summary>
        /// Sets the flag and, when the grid has a parent control, puts GetTitle's text into the
        /// parent's Text. Without a parent only the flag changes.
        /// </summary>
        public void SetModify(bool b)
        {
            Modify = b;
            if (Parent != null)
            {
                Parent.Text = GetTitle();
            }
        }
        /// <summary>
        /// Uses only the file name without its folder, prefixed with "*" when modified, e.g. a
        /// modified "C:\d\a.csv" gives "*a.csv". Without a file name the new-document title is
        /// used, with "*" appended when modified.
        /// </summary>
        public String GetTitle()
        {
            if (Modify)
            {
                if (FileName == "")
                {
                    return "新建文档*";
                }
                else
                {
                    return "*"+System.IO.Path.GetFileName(FileName);
                }
            }
            else
            {
                if (FileName == "")
                {
                    return "新建文档";
                }
                else
                {
                    return System.IO.Path.GetFileName(FileName);
                }
            }
        }
    }
}
