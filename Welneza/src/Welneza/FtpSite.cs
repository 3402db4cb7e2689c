/*
 * A one-site FTP client. Every public operation is built by Request, which joins the site address
 * with a path from the site root and sets the login, binary mode, the Passive and EnableSsl flags,
 * and no keep-alive. The operation is then sent through GetResponse, so an FTP error reply
 * surfaces as a WebException unless the method catches it. List turns LIST output into FileStruct
 * values through ParseRecord, which tries the Unix layout before the Windows one. DeleteDirectory
 * builds on List to remove a tree from the bottom up. The lock-file helpers are plain downloads
 * and uploads of UTF-8 text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Welneza
{
    /// <summary>
    /// FTP client of one site over FtpWebRequest: every call is one request with its own login
    /// (USER/PASS), binary type and passive or active data connection.
    /// </summary>
    public class FtpSite
    {
        /// <summary>
        /// 站点地址 ftp://ip[:port]/
        /// </summary>
        public string ftpURI;
        /// <summary>
        /// 锁定文件时记录的使用者
        /// </summary>
        public string ftpId = "";
        /// <summary>
        /// 基础网络目录
        /// </summary>
        public string baseRemotePath = "";
        /// <summary>
        /// 基础本地目录
        /// </summary>
        public string baseLocalPath = "";
        /// <summary>
        /// 被动模式
        /// </summary>
        public bool Passive;
        /// <summary>
        /// 加密连接(FTPS)
        /// </summary>
        public bool EnableSsl;
        /// <summary>
        /// Sent as a NetworkCredential with every request; none of the code here reads these after
        /// construction.
        /// </summary>
        private string user;
        private string password;

        public FtpSite(string address, string user, string password, bool passive)
        {
            if (!address.StartsWith("ftp://", StringComparison.OrdinalIgnoreCase))
            {
                address = "ftp://" + address;
            }
            if (!address.EndsWith("/"))
            {
                address += "/";
            }
            this.ftpURI = address;
            this.user = user;
            this.password = password;
            this.Passive = passive;
        }

        /// <summary>
        /// 建立一个FTP请求，远程路径从站点根开始
        /// </summary>
        private FtpWebRequest Request(string remote, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(new Uri(ftpURI + remote.TrimStart('/')));
            request.Credentials = new NetworkCredential(user, password);
            request.Method = method;
            request.UseBinary = true;
            request.UsePassive = Passive;
            // Without keep-alive, each request logs in on its own control connection, so calls
            // share no session state such as a current directory.
            request.KeepAlive = false;
            request.EnableSsl = EnableSsl;
            return request;
        }

        /// <summary>
        /// GetResponse is what actually sends the command and waits for the server's reply. The
        /// response is disposed of at once because only success or the thrown WebException matters.
        /// </summary>
        private static void Execute(FtpWebRequest request)
        {
            using (WebResponse response = request.GetResponse())
            {
            }
        }

        public void Upload(string local, string remote)
        {
            using (FileStream fs = File.OpenRead(local))
            {
                Upload(fs, remote);
            }
        }

        /// <summary>
        /// ContentLength is taken from data.Length, so the stream must be seekable and positioned
        /// at its start. The FileStream and MemoryStream passed by the two callers both are.
        /// </summary>
        private void Upload(Stream data, string remote)
        {
            FtpWebRequest request = Request(remote, WebRequestMethods.Ftp.UploadFile);
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                data.CopyTo(stream);
            }
            // The upload is only confirmed by the reply read after the request stream has been
            // closed. Without this call the transfer result would never be checked.
            Execute(request);
        }

        public void Download(string local, string remote)
        {
            // The server's reply is read before File.Create, so a failed RETR throws before any
            // existing local file is truncated.
            using (WebResponse response = Request(remote, WebRequestMethods.Ftp.DownloadFile).GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (FileStream fs = File.Create(local))
            {
                stream.CopyTo(fs);
            }
        }

        public void Delete(string remote)
        {
            Execute(Request(remote, WebRequestMethods.Ftp.DeleteFile));
        }

        /// <summary>
        /// 删除远程目录及其中所有文件和子目录
        /// </summary>
        public void DeleteDirectory(string remote)
        {
            // The trailing slash lets child paths be built as remote + name. The same form is
            // passed on in the recursion.
            if (!remote.EndsWith("/"))
            {
                remote += "/";
            }
            // The walk is depth first, emptying each subdirectory before the RMD below it runs,
            // because servers refuse to remove a directory that still has entries. Any failure
            // part way leaves the tree partly deleted and throws.
            foreach (FileStruct f in List(remote))
            {
                if (f.IsDirectory)
                {
                    DeleteDirectory(remote + f.Name + "/");
                }
                else
                {
                    Delete(remote + f.Name);
                }
            }
            Execute(Request(remote, WebRequestMethods.Ftp.RemoveDirectory));
        }

        public void MakeDir(string remote)
        {
            Execute(Request(remote, WebRequestMethods.Ftp.MakeDirectory));
        }

        /// <summary>
        /// 重命名，两个参数都是从站点根开始的完整路径
        /// </summary>
        public void ReName(string oldName, string newName)
        {
            // RenameTo is made absolute. For example, "web/new.css" becomes "/web/new.css", so the
            // target does not depend on the login directory.
            FtpWebRequest request = Request(oldName, WebRequestMethods.Ftp.Rename);
            request.RenameTo = "/" + newName.TrimStart('/');
            Execute(request);
        }

        /// <summary>
        /// 移动文件或目录到另一个完整路径
        /// </summary>
        public void MoveFile(string source, string target)
        {
            // A rename with a full target path, so moving between directories works only as far as
            // the server's RNFR/RNTO allows.
            ReName(source, target);
        }

        /// <summary>
        /// 取得文件大小(SIZE)和修改时间(MDTM)，失败时返回false
        /// </summary>
        public bool GetFileInfo(string remote, out long size, out DateTime time)
        {
            // The out values are set first so that they hold 0 and MinValue if the first request
            // fails. If only MDTM fails, size already holds the SIZE result while the method
            // returns false.
            size = 0;
            time = DateTime.MinValue;
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)Request(remote, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                {
                    size = response.ContentLength;
                }
                using (FtpWebResponse response = (FtpWebResponse)Request(remote, WebRequestMethods.Ftp.GetDateTimestamp).GetResponse())
                {
                    time = response.LastModified;
                }
                return true;
            }
            catch (WebException)
            {
                // Only WebException is turned into false; other exceptions still propagate to the
                // caller.
                return false;
            }
        }

        /// <summary>
        /// 读取锁定文件内容，文件不存在时返回空字符串
        /// </summary>
        public string OpenLockFile(string remote)
        {
            try
            {
                // Any WebException gives "", not just a missing file, so a login or network
                // failure also reads as an empty lock.
                using (WebResponse response = Request(remote, WebRequestMethods.Ftp.DownloadFile).GetResponse())
                using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return "";
            }
        }

        public void SaveLockFile(string content, string remote)
        {
            // UTF-8 without a BOM, so the file holds only the text's bytes and OpenLockFile's
            // UTF-8 reader gets back exactly content.
            using (MemoryStream ms = new MemoryStream(new UTF8Encoding(false).GetBytes(content)))
            {
                Upload(ms, remote);
            }
        }

        /// <summary>
        /// 列出远程目录(LIST)，按Unix或Windows格式解析
        /// </summary>
        public FileStruct[] List(string remote)
        {
            // LIST on a directory path that ends in "/" makes the request name the directory
            // itself.
            if (!remote.EndsWith("/"))
            {
                remote += "/";
            }
            List<FileStruct> list = new List<FileStruct>();
            using (WebResponse response = Request(remote, WebRequestMethods.Ftp.ListDirectoryDetails).GetResponse())
            using (StreamReader sr = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    FileStruct f;
                    // Lines that match neither layout are dropped silently, as are the "." and
                    // ".." entries that some servers list.
                    if (ParseRecord(line, out f) && f.Name != "." && f.Name != "..")
                    {
                        list.Add(f);
                    }
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Matches a 10-character mode string such as "drwxr-xr-x", then the link count, owner,
        /// group, size, and a date that ends in either hh:mm or a year. The name is everything
        /// after one space following the date, so names containing spaces stay whole.
        /// </summary>
        private static readonly Regex UnixRecord = new Regex(@"^(?<flags>[\-dlbcps][\-rwxsStT]{9}\S*)\s+\d+\s+(?<owner>\S+)\s+(?<group>\S+)\s+\d+\s+(?<date>\w{3}\s+\d{1,2}\s+(\d{1,2}:\d{2}|\d{4}))\s(?<name>.+)$");
        /// <summary>
        /// Matches an IIS-style line: an MM-dd-yy or MM-dd-yyyy date, a time with an optional
        /// AM/PM, then either &lt;DIR&gt; or a byte count, then the name.
        /// </summary>
        private static readonly Regex WindowsRecord = new Regex(@"^(?<date>\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}(AM|PM)?)\s+(?<dir><DIR>|\d+)\s+(?<name>.+)$", RegexOptions.IgnoreCase);

        public static FileListStyle GuessFileListStyle(string record)
        {
            if (UnixRecord.IsMatch(record))
            {
                return FileListStyle.UnixStyle;
            }
            if (WindowsRecord.IsMatch(record))
            {
                return FileListStyle.WindowsStyle;
            }
            return FileListStyle.Unknown;
        }

        /// <summary>
        /// 解析一行LIST输出，例如 "drwxr-xr-x 2 u g 4096 Dec 13 13:05 css" 或 "12-13-26  01:05PM  &lt;DIR&gt;  css"
        /// </summary>
        public static bool ParseRecord(string record, out FileStruct f)
        {
            f = new FileStruct();
            Match m;
            // A line matching both patterns is treated as Unix, because GuessFileListStyle tests
            // Unix first. Each case then matches the same pattern again to read its groups.
            switch (GuessFileListStyle(record))
            {
                case FileListStyle.UnixStyle:
                    m = UnixRecord.Match(record);
                    f.Flags = m.Groups["flags"].Value;
                    f.Owner = m.Groups["owner"].Value;
                    f.Group = m.Groups["group"].Value;
                    // Only a 'd' mode counts as a directory, so a symbolic link to a directory is
                    // listed as a file and DeleteDirectory would call Delete on it.
                    f.IsDirectory = f.Flags[0] == 'd';
                    f.Name = m.Groups["name"].Value;
                    if (f.Flags[0] == 'l' && f.Name.Contains(" -> "))
                    {
                        // A link line names both ends, as in "site -> /var/www"; only the part
                        // before " -> " ("site") is kept.
                        f.Name = f.Name.Substring(0, f.Name.IndexOf(" -> "));
                    }
                    // Runs of spaces are collapsed so that the padded "Dec  3 13:05" becomes "Dec
                    // 3 13:05" and fits the single-space formats below.
                    string date = Regex.Replace(m.Groups["date"].Value, @"\s+", " ");
                    DateTime time;
                    if (date.Contains(":"))
                    {
                        // With no year in the text, TryParseExact uses the current year. A line it
                        // cannot parse leaves time at DateTime.MinValue.
                        DateTime.TryParseExact(date, "MMM d HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                        // 没有年份的时间是最近半年内的，晚于现在则属于去年
                        if (time > DateTime.Now.AddDays(1))
                        {
                            time = time.AddYears(-1);
                        }
                    }
                    else
                    {
                        // Older entries give only a year, so the time of day is midnight.
                        DateTime.TryParseExact(date, "MMM d yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
                    }
                    // This is the modification time shown by the listing, stored in CreateTime.
                    f.CreateTime = time;
                    return true;
                case FileListStyle.WindowsStyle:
                    m = WindowsRecord.Match(record);
                    // The Windows layout carries no mode, owner or group, so these are set to ""
                    // rather than left null.
                    f.Flags = "";
                    f.Owner = "";
                    f.Group = "";
                    // Compared after ToUpper, so "<dir>" also marks a directory, matching the
                    // pattern's IgnoreCase.
                    f.IsDirectory = m.Groups["dir"].Value.ToUpper() == "<DIR>";
                    f.Name = m.Groups["name"].Value;
                    // Tries 12-hour times with AM/PM and 24-hour times, each with a 2- or 4-digit
                    // year; for example, "01:05PM" gives 13:05. If none fits, CreateTime is
                    // DateTime.MinValue.
                    DateTime.TryParseExact(Regex.Replace(m.Groups["date"].Value, @"\s+", " "),
                        new string[] { "MM-dd-yy hh:mmtt", "MM-dd-yyyy hh:mmtt", "MM-dd-yy HH:mm", "MM-dd-yyyy HH:mm" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out f.CreateTime);
                    return true;
            }
            // Unknown lines return false, and f is left as an empty FileStruct.
            return false;
        }
    }
}
