/*
 * Renders attribute 0 as text and sends it over TCP to the host and port set in Execute. A
 * Hashtable, SortedList or DataRow becomes indented "key:value" lines, an ArrayList becomes one
 * indented line per item, a DataTable becomes a JSON array of row objects, and anything else is
 * appended as is. Connection and send failures are caught and ignored, so once formatting finishes
 * the script continues even if nothing was sent.
 */
using System;
using System.Collections;
using System.Data;
using System.Net.Sockets;
using System.Text;
using System.Web.Script.Serialization;
using WELVINIA;
namespace WELVINIAClass
{
    public class WELVINIAMethodWriteOut : XMLSIMethod
    {
        #region 属性
        XMLSIClass _Parent;
        public XMLSIClass Parent
        {
            get { return _Parent; }
            set { _Parent = value; }
        }

        public XMLSIClass Return
        {
            get { return WELVINIAScript.Null; }
        }

        public String Name
        {
            get { return "out"; }
        }

        public String[] Parameters
        {
            get { return new String[] { "message", "title" }; }
        }
        #endregion

        public WELVINIAReturn Execute(WELVINIAShell shell, WELVINIANode node)
        {
            Object obj;
            if (!node.TryGetAttribute(shell, 0, out obj))
                return WELVINIAReturn.Error;
            String title = null;
            // The title is optional and is read only when present, and it is not used when the
            // message is built or sent.
            if (node.ContainsAttribute(1) && !node.TryGetAttribute(shell, 1, out title))
                return WELVINIAReturn.Error;

            StringBuilder result = new StringBuilder();

            // Each branch prefixes an entry with CRLF and two spaces, so a Hashtable holding a=1
            // yields "\r\n  a:1". Hashtable order is not defined, while SortedList entries come
            // sorted by key.
            if (obj is Hashtable)
                foreach (DictionaryEntry item in (Hashtable)obj)
                    result.AppendFormat("\r\n  {0}:{1}", item.Key, Convert.ToString(item.Value));
            else if (obj is SortedList)
                foreach (DictionaryEntry item in (SortedList)obj)
                    result.AppendFormat("\r\n  {0}:{1}", item.Key, Convert.ToString(item.Value));
            else if (obj is DataRow)
                for (int i = 0; i < ((DataRow)obj).Table.Columns.Count; i++)
                    result.AppendFormat("\r\n  {0}:{1}", ((DataRow)obj).Table.Columns[i].ColumnName, Convert.ToString(((DataRow)obj)[i]));
            else if (obj is ArrayList)
                for (int i = 0; i < ((ArrayList)obj).Count; i++)
                    result.AppendFormat("\r\n  {0}", ((ArrayList)obj)[i]);
            else if (obj is DataTable)
            {
                DataTable dataTable = (DataTable)obj;
                ArrayList arrayList = new ArrayList();
                Hashtable hashtable = null;
                // Each row becomes a Hashtable that maps column name to cell value, and
                // JavaScriptSerializer then writes the list; for example, one row whose id column
                // holds 5 gives [{"id":5}].
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    hashtable = new Hashtable();

                    foreach (DataColumn dataColumn in dataRow.Table.Columns)
                        hashtable.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName]);
                    arrayList.Add(hashtable);
                }
                JavaScriptSerializer jss = new JavaScriptSerializer();
                result.Append(jss.Serialize(arrayList));
            }
            else
                result.Append(obj);

            #region
            String hostip = "127.0.0.1";        //ip地址
            int port = 9999;                    //端口号
            try
            {
                // A new connection is opened for each call and closed after one write, and the
                // text is sent as UTF-8 with no length prefix or terminator.
                TcpClient tc = new TcpClient(hostip, port);     //创建连接对象
                NetworkStream ns=tc.GetStream();                //创建网络流 NetworkStream对象
                byte[] data=Encoding.UTF8.GetBytes(result.ToString());      //定义想要发送的数据的 字节数组
                ns.Write(data, 0, data.Length); //把指定字节写入此流
                ns.Flush();                     //清空该流的缓冲区，使得所有缓冲数据都被写入到基础设备
                tc.Close();
            }
            catch (Exception)
            {
            }
            #endregion

            return WELVINIAReturn.Continue;
        }
    }
}
