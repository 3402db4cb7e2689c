// Stand-in for the OleDb Jet/ACE Excel driver (System.Data.OleDb), which Mono does not have.
// It holds only the members that WELVINIACsv.LoadExecl and GetExeclSheet call and hands the
// reading of .xls/.xlsx workbooks to the NuGet package ExcelDataReader. As the driver does by
// default, the first row of a sheet gives the column names, and a sheet's table is "<name>$".
// Compiled into SolmeLor only, where it takes the place of System.Data's OleDb types.
using System;
using System.Data;
using System.IO;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");
    }

    public class OleDbConnection : IDisposable
    {
        string fileName;
        DataSet workbook;

        public OleDbConnection(string connectionString)
        {
            foreach (string part in connectionString.Split(';'))
            {
                string[] pair = part.Split(new char[] { '=' }, 2);
                if (pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                {
                    fileName = pair[1].Trim();
                }
            }
        }

        /// <summary>
        /// Reads every sheet into a table named after it; the first row gives the column names.
        /// </summary>
        public void Open()
        {
            workbook = new DataSet();
            using (FileStream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    DataTable sheet = workbook.Tables.Add(reader.Name);
                    while (reader.Read())
                    {
                        object[] values = new object[reader.FieldCount];
                        for (int i = 0; i < values.Length; i++)
                        {
                            values[i] = reader.GetValue(i);
                        }
                        if (sheet.Columns.Count == 0)
                        {
                            foreach (object value in values)
                            {
                                string name = Convert.ToString(value);
                                sheet.Columns.Add(name == "" || sheet.Columns.Contains(name) ? null : name);
                            }
                            continue;
                        }
                        sheet.Rows.Add(values);
                    }
                } while (reader.NextResult());
            }
        }

        /// <summary>
        /// Only OleDbSchemaGuid.Tables is known: one row per sheet with its TABLE_NAME.
        /// </summary>
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            foreach (DataTable sheet in workbook.Tables)
            {
                tables.Rows.Add(sheet.TableName + "$");
            }
            return tables;
        }

        public DataTable GetSheet(string tableName)
        {
            return workbook.Tables[tableName.TrimEnd('$')];
        }

        public void Dispose()
        {
            workbook = null;
        }
    }

    public class OleDbDataAdapter
    {
        string selectCommand;
        string connectionString;

        /// <summary>
        /// Takes the "select * from [sheet$]" that LoadExecl makes.
        /// </summary>
        public OleDbDataAdapter(string selectCommand, string connectionString)
        {
            this.selectCommand = selectCommand;
            this.connectionString = connectionString;
        }

        public int Fill(DataSet dataSet)
        {
            int start = selectCommand.IndexOf('[') + 1;
            string table = selectCommand.Substring(start, selectCommand.LastIndexOf(']') - start);
            using (OleDbConnection connection = new OleDbConnection(connectionString))
            {
                connection.Open();
                DataTable sheet = connection.GetSheet(table);
                dataSet.Tables.Add(sheet.Copy());
                return sheet.Rows.Count;
            }
        }
    }
}
