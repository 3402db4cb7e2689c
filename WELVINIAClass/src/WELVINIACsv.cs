using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Data.OleDb;
using WELVINIA;

namespace WELVINIAClass
{
    public class WELVINIACsv
    {
        public int StartIndex;
        public int Length;
        public int Index;

        private bool FieldFirst;
        private char Split = ',';
        public string[] FieldNames;
        public List<string[]> RowAll = new List<string[]>();
        public bool IsEnd = true;


        public WELVINIACsv()
        {
        }

        public WELVINIACsv(bool fieldFirst, char s, int startIndex, int length)
        {
            FieldFirst = fieldFirst;
            Split = s;
            StartIndex = startIndex;
            Length = length;
        }


        public int Load(string fileName, Encoding encoding, bool total)
        {
            if (encoding == null)
            {
                encoding = Encoding.Default;
            }

            System.IO.StreamReader sr = new System.IO.StreamReader(fileName, encoding);
            string data = sr.ReadToEnd();
            sr.Close();


            Create(data);

            if (total)
            {
                return Total(data);
            }

            return -1;
        }

        public void SaveFile(string fileName, Encoding encoding)
        {
            if(encoding == null)
            {
                encoding = Encoding.Default;
            }

            System.IO.StreamWriter sw = new System.IO.StreamWriter(fileName, false, encoding);
            sw.Write(this.ToString());
            sw.Close();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if(FieldFirst && FieldNames != null)
            {
                for (int i = 0; i < FieldNames.Length; i++)
                {
                    sb.Append("\"");
                    string field = FieldNames[i];
                    if (field != null)
                    {
                        sb.Append(field.Replace("\"", "\"\""));
                    }
                    sb.Append("\"");
                    if (i < FieldNames.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("\r\n");
            }

            foreach (string[] row in RowAll)
            {
                for (int i = 0; i < row.Length; i++)
                {
                    sb.Append("\"");
                    string col = row[i];
                    if (col != null)
                    {
                        sb.Append(col.Replace("\"", "\"\""));
                    }
                    sb.Append("\"");
                    if (i < row.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
                sb.Append("\r\n");
            }

            return sb.ToString();
        }


        public string ToExecl()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<table width='100%' algin='center'>");


            if (FieldFirst && FieldNames != null)
            {
                sb.Append("<tr>");
                foreach (string field in FieldNames)
                {
                    sb.Append("<td style='vnd.ms-excel.numberformat:@'>");
                    sb.Append(System.Web.HttpUtility.HtmlEncode(field));
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }

            foreach (string[] row in RowAll)
            {
                sb.Append("<tr>");
                foreach (string col in row)
                {
                    sb.Append("<td style='vnd.ms-excel.numberformat:@'>");
                    sb.Append(System.Web.HttpUtility.HtmlEncode(col));
                    sb.Append("</td>");
                }
                sb.Append("</tr>");
            }

            sb.Append("</table>");
            return sb.ToString();
        }


        public void SetFields(string fields)
        {
            this.FieldNames = fields.Split(',');
        }

        public void Add(Hashtable row)
        {
            string[] values = new string[this.FieldNames.Length];
            for (int i = 0; i < this.FieldNames.Length; i++)
            {
                values[i] = Convert.ToString(row[this.FieldNames[i]]);
            }

            this.RowAll.Add(values);
        }

        public void Add(ArrayList row)
        {
            string[] values = new string[this.FieldNames.Length];
            for (int i = 0; i < this.FieldNames.Length; i++)
            {
                values[i] = Convert.ToString(row[i]);
            }

            this.RowAll.Add(values);
        }

        public Hashtable GetMap(int index)
        {
            if(index < this.RowAll.Count)
            {
                string[] vals = this.RowAll[index];
                Hashtable map = new Hashtable();
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    if (i < vals.Length)
                    {
                        map[this.FieldNames[i]] = vals[i];
                    }
                }
                return map;
            }

            return null;
        }

        public bool SetMap(int index, Hashtable row)
        {
            if (index < this.RowAll.Count)
            {
                string[] values = new string[this.FieldNames.Length];
                for (int i = 0; i < this.FieldNames.Length; i++)
                {
                    values[i] = Convert.ToString(row[this.FieldNames[i]]);
                }
                this.RowAll[index] = values;

                return true;
            }
            return false;
        }

        public ArrayList GetArray(int index)
        {
            if (index < this.RowAll.Count)
            {
                string[] vals = this.RowAll[index];
                ArrayList list = new ArrayList(vals);
                return list;
            }

            return null;
        }

        public bool SetArray(int index, ArrayList row)
        {
            if (index < this.RowAll.Count)
            {
                string[] values = new string[row.Count];
                for (int i = 0; i < row.Count; i++)
                {
                    values[i] = Convert.ToString(row[i]);
                }
                this.RowAll[index] = values;

                return true;
            }
            return false;
        }

        public string GetValue(int index, int col)
        {
            if (index < this.RowAll.Count)
            {
                string[] values = this.RowAll[index];
                if (col < values.Length)
                {
                    return values[col];
                }
            }
            return null;
        }

        public bool SetValue(int index, int col, string value)
        {
            if (index < this.RowAll.Count)
            {
                string[] values = this.RowAll[index];
                if (col < values.Length)
                {
                    values[col] = value;
                    return true;
                }
            }
            return false;
        }

        public unsafe void Create(string text)
        {
            int index = 0;
            int endIndex = this.StartIndex + this.Length;

            fixed (char* pStart = text)
            {
                char* pEnd = pStart + text.Length;
                char* pIndex = pStart + this.Index;


                if (this.FieldFirst)
                {
                    this.RowAll.Clear();
                    pIndex = this.ParseLine(pStart, pEnd);
                    if(this.RowAll.Count > 0)
                    {
                        this.FieldNames = this.RowAll[0];
                    }
                    this.RowAll.Clear();
                }

                while (pIndex < pEnd)
                {
                    if (index < StartIndex)
                    {
                        pIndex = this.NextLine(pIndex, pEnd);
                    }
                    else
                    {
                        pIndex = this.ParseLine(pIndex, pEnd);
                    }

                    index++;

                    if (this.Length > 0 && index >= endIndex)
                    {
                        if (pIndex < pEnd)
                        {
                            this.IsEnd = false;
                        }
                        break;
                    }
                }
            }
        }

        public unsafe int Total(string text)
        {
            int index = 0;
            fixed (char* pStart = text)
            {
                char* pEnd = pStart + text.Length;
                char* pIndex = pStart + this.Index;

                while (pIndex < pEnd)
                {
                    pIndex = this.NextLine(pIndex, pEnd);
                    index++;
                }
            }

            return index;
        }

        public object GetEntry(string key)
        {
            if(key == "*index")
            {
                return this.Index;
            }

            if (this.Index >= this.RowAll.Count)
            {
                return null;
            }

            string[] vals = this.RowAll[this.Index];
            if (this.FieldNames == null)
            {
                int i;
                if (int.TryParse(key, out i))
                {
                    if (i < vals.Length)
                    {
                        return vals[i];
                    }
                }
                return null;
            }

            for(int i=0; i<this.FieldNames.Length; i++)
            {
                if (this.FieldNames[i] == key)
                {
                    if (i < vals.Length)
                    {
                        return vals[i];
                    }
                    else
                    {
                        break;
                    }
                }
            }            
            return null;
        }


        private unsafe char* ParseLine(char* pIndex, char* pEnd)
        {
            List<string> row = new List<string>();
            if (*pIndex == '\r' && *(ushort*)(pIndex + 1) != 10)
            {
                row.Add("");
                this.RowAll.Add(row.ToArray());
                return pIndex + 2;
            }

            if (*pIndex == '\n')
            {
                row.Add("");
                this.RowAll.Add(row.ToArray());
                return pIndex + 1;
            }

            char* pLast = pIndex;
            while (pLast < pEnd)
            {
                if (*pLast == '\"' && *(ushort*)(pLast - 1) != 34) //双引号内容处理
                {
                    if (pLast == pIndex || *(ushort*)(pLast - 1) == Split || *(ushort*)(pLast - 1) == 13 || *(ushort*)(pLast - 1) == 10)
                    {
                        while (pLast < pEnd)
                        {
                            pLast += 1;
                            if (*pLast == '\"' && *(ushort*)(pLast + 1) == 34) // "" inside quotes is one quote
                            {
                                pLast += 1;
                            }
                            else if (*pLast == '\"')
                            {
                                if (*(ushort*)(pLast + 1) == Split || *(ushort*)(pLast + 1) == 13 || *(ushort*)(pLast + 1) == 10 || pLast + 1 == pEnd)
                                {
                                    if (*(ushort*)(pLast + 1) == Split)
                                    {
                                        row.Add(new string(pIndex, 1, Convert.ToInt32(pLast - pIndex - 1)).Replace("\"\"", "\""));
                                        pLast += 2;
                                        pIndex = pLast;
                                    }
                                    else
                                    {
                                        row.Add(new string(pIndex, 1, Convert.ToInt32(pLast - pIndex - 1)).Replace("\"\"", "\""));
                                        this.RowAll.Add(row.ToArray());
                                        return *(ushort*)(pLast + 1) == 13 && *(ushort*)(pLast + 2) == 10 ? pLast + 3 : pLast + 2;
                                    }
                                    break;
                                }
                            }
                        }

                        if (*pLast == '\r' && *(ushort*)(pLast+1) == 10)
                        {
                            this.RowAll.Add(row.ToArray());
                            return pLast + 2;
                        }

                        if (*pLast == '\n')
                        {
                            this.RowAll.Add(row.ToArray());
                            return pLast + 1;
                        }
                        continue;
                    }
                }
                else if (*pLast == Split)//分格处理
                {
                    if (*pIndex == Split)//上次分格间没有内容
                    {
                        row.Add("");
                    }
                    else
                    {
                        if (pLast - pIndex > 0)
                        {
                            row.Add(new string(pIndex, 0, Convert.ToInt32(pLast - pIndex)));
                        }
                        else
                        {
                            row.Add("");
                        }
                    }
                    pIndex = pLast + 1;
                }
                else if (*pLast == '\r' && *(ushort*)(pLast + 1) == 10) //换行
                {
                    row.Add(new string(pIndex, 0, Convert.ToInt32(pLast - pIndex)));
                    this.RowAll.Add(row.ToArray());
                    return pLast + 2;
                }
                else if (*pLast == '\n')
                {
                    row.Add(new string(pIndex, 0, Convert.ToInt32(pLast - pIndex)));
                    this.RowAll.Add(row.ToArray());
                    return pLast + 1;
                }

                pLast += 1;
            }

            if (pIndex < pEnd)
            {
                row.Add(new string(pIndex, 0, Convert.ToInt32(pEnd - pIndex)));
            }
            this.RowAll.Add(row.ToArray());
            return pEnd;
        }

        private unsafe char* NextLine(char* pIndex, char* pEnd)
        {
            if (*pIndex == '\r' && *(ushort*)(pIndex + 1) != 10)
            {
                return pIndex + 2;
            }

            if (*pIndex == '\n')
            {
                return pIndex + 1;
            }

            char* pLast = pIndex;
            while (pLast < pEnd)
            {
                if (*pLast == '\"' && *(ushort*)(pLast - 1) != 34) //双引号内容处理
                {
                    if (pLast == pIndex || *(ushort*)(pLast - 1) == Split || *(ushort*)(pLast - 1) == 13 || *(ushort*)(pLast - 1) == 10)
                    {
                        while (pLast < pEnd)
                        {
                            pLast += 1;
                            if (*pLast == '\"' && *(ushort*)(pLast + 1) == 34) // "" inside quotes is one quote
                            {
                                pLast += 1;
                            }
                            else if (*pLast == '\"')
                            {
                                if (*(ushort*)(pLast + 1) == Split || *(ushort*)(pLast + 1) == 13 || *(ushort*)(pLast + 1) == 10)
                                {
                                    if (*(ushort*)(pLast + 1) == Split)
                                    {
                                        pLast += 2;
                                        pIndex = pLast;
                                    }
                                    else
                                    {
                                        return *(ushort*)(pLast + 1) == 13 && *(ushort*)(pLast + 2) == 10 ? pLast + 3 : pLast + 2;
                                    }
                                    break;
                                }
                            }
                        }

                        if (*pLast == '\r' && *(ushort*)(pLast + 1) == 10)
                        {
                            return pLast + 2;
                        }

                        if (*pLast == '\n')
                        {
                            return pLast + 1;
                        }
                        continue;
                    }
                }
                else if (*pLast == Split)//分割
                {
                    pIndex = pLast + 1;
                }
                else if (*pLast == '\r' && *(ushort*)(pLast + 1) != 10) //换行
                {
                    return pLast + 2;
                }
                else if (*pLast == '\n')
                {
                    return pLast + 1;
                }

                pLast += 1;
            }
            
            return pEnd;
        }
        
    }
}
