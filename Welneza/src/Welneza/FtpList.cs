/*
 * Shows a two-pane file manager: the left list shows a local directory read straight from the file
 * system, and the right list shows a remote directory obtained through the FtpCtrl instance FM.
 * SetSite hands the connection settings to FM. The Load handler then opens whatever starting paths
 * FM holds. Remote listings are requested by OpenRemote through FM.Start, and the entries are
 * drawn by ListFile, which the constructor registers as FM's list callback. Transfers are queued
 * on FM as DownloadUpload items, and the FileComplete, AllComplete and SetStatusText callbacks
 * report progress and refresh the affected pane. FM.LocalPath and FM.RemotePath hold the current
 * directories, and handlers tell folder rows from file rows by comparing ImageIndex with
 * FolderImageIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WELVINIA;

namespace Welneza
{
    public partial class FtpList : Form
    {
        /// <summary>
        /// 本地排序规则
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;
        /// <summary>
        /// 远程排序规则
        /// </summary>
        private ListViewColumnSorter ftpColumnSorter;
        /// <summary>
        /// 最近选定操作的时间
        /// </summary>
        public DateTime SelectTime = DateTime.Now;
        /// <summary>
        /// Connection settings passed to SetSite; the remote handlers read Args["key"] again later,
        /// and the sync-view button writes Args["mirror"] into this same table.
        /// </summary>
        public System.Collections.Hashtable Args;
        /// <summary>
        /// 连接管理
        /// </summary>
        public FtpCtrl FM = new FtpCtrl();

        /// <summary>
        /// 文件夹默认图标编号
        /// </summary>
        private int FolderImageIndex = 6;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FtpList()
        {
            // The designer image list is loaded first, so the folder icon added next is appended
            // after its keyed images.
            InitializeComponent();


            // Both list views use imageFtp as their SmallImageList, so icons added here and by
            // GetImageIndex are shared by the local and remote panes.
            imageFtp.Images.Add(IconUtils.GetIconForFolder(false, false));

            // Each pane gets its own sorter, so the sort column and order chosen in one list do
            // not affect the other.
            lvwColumnSorter = new ListViewColumnSorter();
            ftpColumnSorter = new ListViewColumnSorter();
            this.listLocal.ListViewItemSorter = lvwColumnSorter;
            this.listFtp.ListViewItemSorter = ftpColumnSorter;

            // These callbacks are how FM reports back: listings go to ListFile, each finished
            // transfer to FileComplete, the end of a batch to AllComplete, and status text to
            // SetStatusText.
            FM.OnListComplete = ListFile;
            FM.OnFileComplete = FileComplete;
            FM.OnAllFileComplete = AllComplete;
            FM.StatusChange = SetStatusText;
            // The stop item is added at run time at the end of the remote toolbar, so its width is
            // counted when the address box width is recalculated.
            toolFtp.Items.Add("停止", null, toolStripButtonStop_Click);
            // A form with TopLevel false can be added to another control's Controls collection and
            // hosted inside another window.
            this.TopLevel = false;
        }

        /// <summary>
        /// 连接参数设置初始化
        /// </summary>
        /// <param name="args"></param>
        public void SetSite(Hashtable args)
        {
            // Convert.ToString turns a missing key (null) into an empty string, so every absent
            // setting below reads as "".
            this.Args = args;
            string ip = Convert.ToString(args["ip"]);
            string user = Convert.ToString(args["user"]);
            string password = Convert.ToString(args["password"]);
            //用户选定的首次打开本地目录
            string openLocal = Convert.ToString(args["openLocal"]);
            //用户选定的首次打开网络目录
            string openRemote = Convert.ToString(args["openRemote"]);
            //基础本地目录
            string local = Convert.ToString(args["local"]);
            //基础网络目录，此目录下不会有上级目录
            string remote = Convert.ToString(args["remote"]);
            string url = Convert.ToString(args["url"]);
            //文件显示模式
            string show = Convert.ToString(args["show"]);
            // Passive mode is on only when "pass" is exactly "1"; a missing or different value
            // turns it off.
            bool isPass = true;
            if (Convert.ToString(args["pass"]) != "1")
            {
                isPass = false;
            }
            //是否启用远程文件修改加密
            bool safe = false;
            // Same rule as "pass": only the exact string "1" enables it.
            if (Convert.ToString(args["safe"]) == "1")
            {
                safe = true;
            }
            // A non-empty key means ip, user, password and remote are stored encrypted; url, local
            // and the open paths are used as given.
            string key = Convert.ToString(args["key"]);
            //解密
            if (key != "")
            {
                // Each value is decrypted with DES using the same key before it reaches FM.Create.
                ip = WELVINIASecurity.DecryptDES(ip, key);
                user = WELVINIASecurity.DecryptDES(user, key);
                password = WELVINIASecurity.DecryptDES(password, key);
                remote = WELVINIASecurity.DecryptDES(remote, key);
            }
            // An empty starting local directory falls back to the base local directory.
            if (openLocal == "")
            {
                openLocal = local;
            }
            // This fallback uses remote after decryption, so the remote starting directory is
            // plain text either way.
            if (openRemote == "")
            {
                openRemote = remote;
            }
            // Argument order matters here: the base paths come before the starting paths, and the
            // site id comes last.
            FM.Create(url, ip, user, password, isPass, local, remote, openLocal, openRemote, safe, Convert.ToString(args["id"]));

        }
        /// <summary>
        /// 显示本地文件列表
        /// </summary>
        /// <param name="path"></param>
        public void OpenLocal(string path)
        {
            // A trailing separator is kept on FM.LocalPath because the create, delete and rename
            // handlers build paths with plain concatenation, e.g. "C:\data" becomes "C:\data\" so
            // that adding "a.txt" gives "C:\data\a.txt".
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                path += Path.DirectorySeparatorChar;
            }
            this.listLocal.Items.Clear();
            // FM.LocalPath is set before the combo text changes. If setting the text selects a
            // history entry and raises SelectedIndexChanged, that handler sees the text equal to
            // FM.LocalPath and does not reopen.
            FM.LocalPath = path;
            // The address history keeps each path once; revisiting a directory only updates the
            // displayed text.
            if (toolStripComboBoxLocal.Items.IndexOf(path) < 0)
            {
                toolStripComboBoxLocal.Items.Add(path);
            }
            this.toolStripComboBoxLocal.Text = path;
            // The current path and the address text are already updated, so a directory that
            // cannot be read still becomes current, with an empty or partial list.
            try
            {
                // Folders are added before files, so the unsorted list shows directories first.
                DirectoryInfo dir = new DirectoryInfo(path);
                DirectoryInfo[] di = dir.GetDirectories();
                foreach (DirectoryInfo d in di)
                {
                    ListViewItem lvi = listLocal.Items.Add(d.Name);
                    lvi.ImageIndex = FolderImageIndex;
                    // Folder rows get an empty size cell so that the date always sits in the third
                    // column for the sorter.
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(d.LastWriteTime.ToString());
                }
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    ListViewItem lvi = listLocal.Items.Add(file.Name);
                    lvi.ImageIndex = GetImageIndex(file.Name);
                    lvi.SubItems.Add(GetSizeText(file.Length));
                    lvi.SubItems.Add(file.LastWriteTime.ToString());
                }
            }
            catch (System.Exception ex)
            {
                // Errors such as a missing directory or denied access are reported on the main
                // window's status bar instead of being thrown.
                Program.MainWindow.SetStatusText(ex.Message);
            }
        }

        /// <summary>
        /// 显示列表中的文件
        /// </summary>
        /// <param name="ctrlList"></param>
        public void ListFile(FtpCtrlList ctrlList)
        {
            // Runs once per listing result from FM and rebuilds the remote list from scratch.
            listFtp.Items.Clear();
            // A null Fs array means no listing was produced; the request's Text is then shown as
            // the status.
            FileStruct[] fs = ctrlList.Fs;
            if (fs == null)
            {
                this.SetStatusText(ctrlList.Text);
                return;
            }
            // The first pass adds only directories and the second adds only files, so folders come
            // first. Folder rows have no owner cell.
            foreach (FileStruct file in fs)
            {
                //ftp
                if (file.IsDirectory)
                {
                    ListViewItem lvi = listFtp.Items.Add(file.Name);
                    lvi.ImageIndex = FolderImageIndex;
                    lvi.SubItems.Add("");
                    lvi.SubItems.Add(file.CreateTime.ToString());
                }
            }
            // The fast flag is read once per listing, so toggling the button only affects the next
            // refresh.
            bool fast = toolStripFtpFast.Checked;
            foreach (FileStruct file in fs)
            {
                //ftp
                if (!file.IsDirectory)
                {
                    ListViewItem lvi = listFtp.Items.Add(file.Name);
                    lvi.ImageIndex = GetImageIndex(file.Name);
                    // Fast mode uses only the directory listing: the size stays blank and
                    // CreateTime is shown.
                    if (fast)
                    {
                        lvi.SubItems.Add("");
                        lvi.SubItems.Add(file.CreateTime.ToString());
                    }
                    else
                    {
                        // Slow mode makes one GetFileInfo request per file. When it returns false,
                        // the row falls back to the fast-mode values.
                        long fileLength = 0;
                        DateTime time;
                        if (FM.FileSite.GetFileInfo(FM.RemotePath + file.Name, out fileLength, out time))
                        {
                            lvi.SubItems.Add(GetSizeText(fileLength));
                            lvi.SubItems.Add(time.ToString());
                        }
                        else
                        {
                            lvi.SubItems.Add("");
                            lvi.SubItems.Add(file.CreateTime.ToString());
                        }
                    }
                    // The fourth column shows the file's Lock value, which the lock and unlock
                    // menus maintain through the "_index.lock" file.
                    lvi.SubItems.Add(file.Lock);
                }
            }

        }

        /// <summary>
        /// 打开FTP列表
        /// </summary>
        /// <param name="path"></param>
        public void OpenRemote(string path)
        {
            // A trailing "/" is needed because file and folder names are appended straight onto
            // FM.RemotePath elsewhere.
            if (!path.EndsWith("/"))
            {
                path += "/";
            }
            //如果是游离目录支持外网访问修改的不限制目录
            if ((!path.StartsWith(FM.FileSite.baseRemotePath) || path.Contains("/../")) && Convert.ToString(Args["key"]) != "")
            {
                // With a key set, paths outside baseRemotePath or containing "/../" are reset to
                // the base. With base "/site/", both "/other" and "/site/.." (which becomes
                // "/site/../") open "/site/". Without a key, any path is accepted.
                path = FM.FileSite.baseRemotePath;
            }
            listFtp.Items.Clear();
            // As in OpenLocal, RemotePath is assigned before the combo text so that the
            // SelectedIndexChanged handler does not start a second listing.
            FM.RemotePath = path;
            if (toolStripComboBoxFtp.Items.IndexOf(path) < 0)
            {
                toolStripComboBoxFtp.Items.Add(path);
            }
            this.toolStripComboBoxFtp.Text = path;
            // The request carries the path in Text. FM.Start is asynchronous from this method's
            // point of view: the list is cleared now and refilled when ListFile is called.
            FtpCtrlList ctrlList = new FtpCtrlList();
            ctrlList.Text = path;
            FM.Start(ctrlList);

        }

        /// <summary>
        /// 根据文件名取得文件图标编号
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private int GetImageIndex(string path)
        {
            // Icons are cached by extension key. The first ".txt" file appends a shell icon and
            // names it ".txt", and later ".txt" files reuse that index.
            string ext = Path.GetExtension(path);
            int index = imageFtp.Images.IndexOfKey(ext);
            if (index >= 0)
            {
                return index;
            }
            // The new icon always goes at the end, so its index is Count - 1 after the add. For
            // example, with 10 images it lands at index 10.
            imageFtp.Images.Add(IconUtils.GetIconForFileExtension(ext, false, false));
            imageFtp.Images.SetKeyName(imageFtp.Images.Count - 1, ext);
            return imageFtp.Images.Count - 1;
        }

        /// <summary>
        /// 将字节长度转换为带单位的字符串
        /// </summary>
        /// <param name="length"></param>
        /// <returns></returns>
        public string GetSizeText(long length)
        {
            // Whole kilobytes, rounded down, with a floor of 1: 0 and 1536 bytes both show "1 KB",
            // and 5,000,000 bytes shows "4882 KB".
            uint size = Convert.ToUInt32(length / 1024);
            if (size == 0) size = 1;
            return size.ToString() + " KB";
        }

        /// <summary>
        /// 双击打开文件夹或使用默认程序打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listLocal_DoubleClick(object sender, EventArgs e)
        {
            // Folder rows are recognised by their icon index. A folder is opened in this pane, and
            // a file is handed to the main window's OpenFile.
            if (listLocal.SelectedItems[0].ImageIndex == FolderImageIndex)
            {
                OpenLocal(Path.Combine(FM.LocalPath, listLocal.SelectedItems[0].Text));
            }
            else
            {
                string file = Path.Combine(FM.LocalPath, listLocal.SelectedItems[0].Text);
                Program.MainWindow.OpenFile(file);
            }

        }
        /// <summary>
        /// 本地上级目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripLocalUp_Click(object sender, EventArgs e)
        {
            // Nothing is open yet, so there is no parent directory to go to.
            if (string.IsNullOrEmpty(FM.LocalPath))
            {
                return;
            }
            string tmp = FM.LocalPath;
            // The trailing separator is dropped first so that LastIndexOf finds the parent's
            // separator. For "C:\data\" this gives "C:\data", the index is 2, and "C:" is opened;
            // OpenLocal turns it into "C:\".
            if (tmp.EndsWith(Path.DirectorySeparatorChar.ToString())) tmp = tmp.Substring(0, tmp.Length - 1);
            int index = tmp.LastIndexOf(Path.DirectorySeparatorChar);
            // At a drive root, "C:\" becomes "C:" with no separator, so LastIndexOf returns -1 and
            // the button does nothing.
            if (index > 1)
            {
                OpenLocal(tmp.Substring(0, index));
            }
        }

        /// <summary>
        /// 窗口大小变化时调整URL输入框长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainer2_SizeChanged(object sender, EventArgs e)
        {
            // The address box takes the width left over after the other toolbar items and a
            // 30-pixel margin, with a minimum of 100. For example, a 455-pixel panel with three
            // 28-pixel buttons gives 455 - 84 - 30 = 341.
            int width = splitContainer2.Panel1.Width;
            int width1 = 0;
            foreach (ToolStripItem tsi in this.toolLocal.Items)
            {
                if (tsi.Name != toolStripComboBoxLocal.Name)
                {
                    width1 += tsi.Width;
                }
            }
            //重设按钮栏
            int length = width - width1 - 30;
            if (length < 100)
            {
                length = 100;
            }
            toolStripComboBoxLocal.Width = length;
            this.toolLocal.Invalidate();

            // The remote toolbar is computed the same way; its stop item added at run time is
            // included in the sum.
            width = splitContainer2.Panel2.Width;
            width1 = 0;
            foreach (ToolStripItem tsi in this.toolFtp.Items)
            {
                if (tsi.Name != toolStripComboBoxFtp.Name)
                {
                    width1 += tsi.Width;
                }
            }
            //重设按钮栏
            length = width - width1 - 30;
            if (length < 100)
            {
                length = 100;
            }
            toolStripComboBoxFtp.Width = length;
            this.toolFtp.Invalidate();
        }

        /// <summary>
        /// 手动打开本地地址中输入的文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripLocalOpen_Click(object sender, EventArgs e)
        {
            OpenLocal(toolStripComboBoxLocal.Text);
        }

        /// <summary>
        /// 分割位置改变时重设地址栏长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void splitContainer2_SplitterMoved(object sender, SplitterEventArgs e)
        {
            // Same calculation as the SizeChanged handler, but with a 20-pixel margin and no
            // Invalidate call on the toolbars.
            int width = splitContainer2.Panel1.Width;
            int width1 = 0;
            foreach (ToolStripItem tsi in this.toolLocal.Items)
            {
                if (tsi.Name != toolStripComboBoxLocal.Name)
                {
                    width1 += tsi.Width;
                }
            }
            //重设按钮栏
            int length = width - width1 - 20;
            if (length < 100)
            {
                length = 100;
            }
            toolStripComboBoxLocal.Width = length;

            width = splitContainer2.Panel2.Width;
            width1 = 0;
            foreach (ToolStripItem tsi in this.toolFtp.Items)
            {
                if (tsi.Name != toolStripComboBoxFtp.Name)
                {
                    width1 += tsi.Width;
                }
            }
            //重设按钮栏
            length = width - width1 - 20;
            if (length < 100)
            {
                length = 100;
            }
            toolStripComboBoxFtp.Width = length;

        }

        /// <summary>
        /// 软件参数设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonOption_Click(object sender, EventArgs e)
        {
            // The options dialog is modal; nothing in this form reads its result.
            FtpOption fo = new FtpOption();
            fo.ShowDialog();
        }

        /// <summary>
        /// 打开远程目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripFtpOpen_Click(object sender, EventArgs e)
        {
            // Reopens whatever is typed in the remote address box. OpenRemote adds the trailing
            // slash and applies the base-path limit.
            OpenRemote(toolStripComboBoxFtp.Text);
        }

        /// <summary>
        /// 双击打开文件夹或显示文本文档
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listFtp_DoubleClick(object sender, EventArgs e)
        {
            //打开文件夹
            if (listFtp.SelectedItems.Count > 0 && listFtp.SelectedItems[0].ImageIndex == FolderImageIndex)
            {
                // Only folder rows respond; double-clicking a remote file does nothing.
                OpenRemote(FM.RemotePath + listFtp.SelectedItems[0].Text + "/");
            }

        }

        /// <summary>
        /// 远程目录上级菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripFtpUp_Click(object sender, EventArgs e)
        {
            // Nothing is open yet, so there is no parent to go to.
            if (string.IsNullOrEmpty(FM.RemotePath))
            {
                return;
            }
            string tmp = FM.RemotePath;
            // Strips the trailing slash so that LastIndexOf finds the parent. With base "/site/",
            // "/site/a/" becomes "/site/a", the index is 5, and "/site" is shorter than the base,
            // so the base is opened.
            if (tmp.EndsWith("/")) tmp = tmp.Substring(0, tmp.Length - 1);
            int index = tmp.LastIndexOf("/");
            if (index > 1)
            {
                tmp = tmp.Substring(0, index);
                // This floor applies whether or not a key is set. For example, "/site/a/b/" goes
                // up to "/site/a" because its length of 7 is not below the base length of 6.
                if (tmp.Length < FM.FileSite.baseRemotePath.Length)
                {
                    OpenRemote(FM.FileSite.baseRemotePath);
                    return;
                }
                OpenRemote(tmp);
            }
            else
            {
                // Reached for top-level paths such as "/a/", where the last slash is at index 0.
                // With a key the base directory is opened; otherwise the server root "/" is
                // opened.
                if (Convert.ToString(Args["key"]) != "")
                {
                    OpenRemote(FM.FileSite.baseRemotePath);
                    return;
                }
                OpenRemote("/");
            }
        }

        /// <summary>
        /// 手动打开远程输入地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripComboBoxFtp_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter opens the typed remote path. There is no existence check, because the listing
            // itself reports failure.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                OpenRemote(toolStripComboBoxFtp.Text);
            }
        }

        /// <summary>
        /// 手动打开本地输入地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripComboBoxLocal_KeyDown(object sender, KeyEventArgs e)
        {
            // Unlike the remote box, Enter only navigates when the typed local directory exists,
            // so a typo leaves the current listing untouched.
            if (e.KeyCode == System.Windows.Forms.Keys.Return && Directory.Exists(toolStripComboBoxLocal.Text))
            {
                OpenLocal(toolStripComboBoxLocal.Text);
            }
        }

        #region 菜单功能

        /// <summary>
        /// 从列表右键下载菜单下载选定的项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpDownload_Click(object sender, EventArgs e)
        {
            //文件下载
            for (int i = 0; i < listFtp.SelectedItems.Count; i++)
            {
                // Each selected row becomes one queue entry; folder rows are queued as directory
                // transfers.
                if (listFtp.SelectedItems[i].ImageIndex != FolderImageIndex)
                {
                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = true;
                    du.IsDir = false;
                    du.LocalPath = Path.Combine(FM.LocalPath, listFtp.SelectedItems[i].Text);
                    du.RemotePath = FM.RemotePath + listFtp.SelectedItems[i].Text;
                    // A name that resolves outside the current local directory, such as one
                    // starting with "..\" or a rooted name that Path.Combine would return
                    // unchanged, is skipped instead of being queued.
                    if (!IsInsideFolder(FM.LocalPath, du.LocalPath))
                    {
                        continue;
                    }
                    FM.AddFile(du);
                }
                else
                {
                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = true;
                    du.IsDir = true;
                    // The folder target gets a trailing separator locally and a trailing "/"
                    // remotely, matching the form's path convention.
                    du.LocalPath = Path.Combine(FM.LocalPath, listFtp.SelectedItems[i].Text + Path.DirectorySeparatorChar);
                    du.RemotePath = FM.RemotePath + listFtp.SelectedItems[i].Text + "/";
                    if (!IsInsideFolder(FM.LocalPath, du.LocalPath))
                    {
                        continue;
                    }
                    FM.AddFile(du);
                }
            }
            // An empty status refreshes the queued/error counter before FM.Start begins working
            // through the queue.
            SetStatusText("");
            FM.Start();

        }

        /// <summary>
        /// 判断路径是否位于指定文件夹之内
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string folder, string path)
        {
            try
            {
                // Both paths are normalised with GetFullPath; an empty folder means the current
                // working directory.
                string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    // The trailing separator stops prefix false positives: without it,
                    // "C:\data2\x" would count as inside "C:\data".
                    baseFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                // The comparison is ordinal and case-insensitive, so "c:\Data\x" counts as inside
                // "C:\data\".
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Any path that GetFullPath rejects, for example because of invalid characters, is
                // treated as outside.
                return false;
            }
        }

        /// <summary>
        /// 判断列表中是否已有同名条目
        /// </summary>
        /// <param name="list"></param>
        /// <param name="text"></param>
        /// <param name="exceptIndex"></param>
        /// <returns></returns>
        private static bool HasItemText(ListView list, string text, int exceptIndex)
        {
            // A linear, case-sensitive scan that skips exceptIndex, the row being renamed, so
            // keeping the same name is not counted as a clash.
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (i != exceptIndex && list.Items[i].Text == text)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 取得文件夹名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetDirName(string path)
        {
            // "/a/b/" becomes "/a/b", the last slash is at index 2, and "b" is returned. For "/a"
            // the slash is at index 0, and a name with no slash gives -1; both return null.
            if (path.EndsWith("/"))
                path = path.Substring(0, path.Length - 1);
            int index = path.LastIndexOf("/");
            if (index > 0)
            {
                return path.Substring(index + 1);
            }
            return null;
        }

        /// <summary>
        /// 所有下载或上传完成事件
        /// </summary>
        /// <param name="du"></param>
        public void AllComplete(DownloadUpload du)
        {
            // Deletions and uploads change the remote side, so the remote pane is relisted;
            // downloads change the local side, so the local pane is reread.
            SetStatusText("完成:" + DateTime.Now.ToString());
            if (du.Type != DUType.Delete)
            {
                if (du.IsDownload)
                {
                    OpenLocal(FM.LocalPath);
                }
                else
                {
                    OpenRemote(FM.RemotePath);
                }
            }
            else
            {
                OpenRemote(FM.RemotePath);
            }
        }

        /// <summary>
        /// 单个文件下载完成，显示在状态栏
        /// </summary>
        /// <param name="du"></param>
        public void FileComplete(DownloadUpload du)
        {
            // The status shows the source of the finished transfer: the remote path for a download
            // and the local path for an upload.
            if (du.IsDownload)
            {
                SetStatusText(du.RemotePath);
            }
            else
            {
                SetStatusText(du.LocalPath);
            }
        }

        /// <summary>
        /// 设置状态栏显示内容
        /// </summary>
        /// <param name="text"></param>
        public void SetStatusText(string text)
        {
            this.toolStripStatusLabel1.Text = text;
            // The detail label shows FM.FileList.Count and FM.ErrorList.Count as "queued/failed",
            // so every status update also refreshes the counters.
            this.toolStripStatusLabelDetail.Text = FM.FileList.Count + "/" + FM.ErrorList.Count;
        }

        /// <summary>
        /// 在FTP列表里建立文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpCreateDir_Click(object sender, EventArgs e)
        {
            FtpCreateDir fcd = new FtpCreateDir();
            fcd.ShowDialog();
            // The dialog's OK flag and a non-empty name are both required. The name is appended to
            // RemotePath, which already ends with "/".
            if (fcd.OK && fcd.FileName != "")
            {
                try
                {
                    FM.FileSite.MakeDir(FM.RemotePath + fcd.FileName);
                    // Relists the directory so that the new folder appears; failures go to the
                    // main status bar instead.
                    OpenRemote(FM.RemotePath);
                }
                catch (Exception ex)
                {
                    Program.MainWindow.SetStatusText(ex.Message);
                }

            }

        }

        /// <summary>
        /// 启动FTP树列表内重命名操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpRename_Click(object sender, EventArgs e)
        {
            if (listFtp.SelectedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择一个需要重命名的条目。", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem lvi = listFtp.SelectedItems[0];
                // Starts in-place editing; the actual rename happens in listFtp_AfterLabelEdit
                // when editing ends.
                lvi.BeginEdit();
            }
        }
        /// <summary>
        /// 处理输入重命名
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listFtp_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string newLabel = e.Label;
            // Label is null when the user leaves the text unchanged or cancels, so there is
            // nothing to rename.
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
            }
            else if (HasItemText((ListView)(sender), newLabel, e.Item))
            {
                e.CancelEdit = true;
                System.Windows.Forms.MessageBox.Show("已经存在此名称，请重新命名。", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem lvi = ((ListView)(sender)).Items[e.Item];

                // The automatic label update is always cancelled. The row text is changed by hand
                // only after the server rename succeeds, so a failed rename leaves the old name
                // shown.
                e.CancelEdit = true;
                try
                {
                    // Both names are relative to the current remote directory, so this renames in
                    // place and does not move the file.
                    FM.FileSite.ReName(FM.RemotePath + lvi.Text, FM.RemotePath + newLabel);
                    lvi.Text = newLabel;
                }
                catch (Exception ex)
                {
                    Program.MainWindow.SetStatusText(ex.Message);
                }

            }
        }

        /// <summary>
        /// 删除FTP中选定的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpDelete_Click(object sender, EventArgs e)
        {
            //提示用户确认是否要删除
            DialogResult dr = System.Windows.Forms.MessageBox.Show("确实要删除这些文件吗？", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            if (dr == DialogResult.Cancel) return;
            // The selection is copied first because lvi.Remove() changes SelectedItems during the
            // loop. The copy is in reverse order: with 3 selected items the array holds items 2,
            // 1, 0.
            ListViewItem[] seleceds = new ListViewItem[listFtp.SelectedItems.Count];
            for (int count = seleceds.Length - 1; count >= 0; count--)
            {
                seleceds[count] = listFtp.SelectedItems[listFtp.SelectedItems.Count - 1 - count];
            }
            foreach (ListViewItem lvi in seleceds)
            {
                try
                {
                    // Files are deleted directly on FileSite; folders go through
                    // FM.DeleteDirectory with a trailing "/".
                    if (lvi.ImageIndex != FolderImageIndex)
                    {
                        FM.FileSite.Delete(FM.RemotePath + lvi.Text);
                    }
                    else
                    {
                        FM.DeleteDirectory(FM.RemotePath + lvi.Text + "/");
                    }
                    // A row is removed only after its delete succeeds; failures go to Output and
                    // the loop moves on.
                    lvi.Remove();
                }
                catch (Exception ex)
                {
                    Program.MainWindow.Output(ex.Message);
                }
            }
            // A final relist puts the view back in line with the server, whatever mix of successes
            // and failures occurred.
            OpenRemote(FM.RemotePath);

        }

        /// <summary>
        /// 在本地列表里建立文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalCreateDir_Click(object sender, EventArgs e)
        {
            FtpCreateDir fcd = new FtpCreateDir();
            fcd.ShowDialog();
            if (fcd.OK && fcd.FileName != "")
            {
                try
                {
                    // Relies on FM.LocalPath ending with a separator, which OpenLocal ensures, so
                    // the name lands inside the current directory.
                    Directory.CreateDirectory(FM.LocalPath + fcd.FileName);
                    OpenLocal(FM.LocalPath);
                }
                catch (Exception ex)
                {
                    Program.MainWindow.SetStatusText(ex.Message);
                }

            }

        }

        /// <summary>
        /// 删除本地列表中选定的文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalDelete_Click(object sender, EventArgs e)
        {
            //提示用户确认是否要删除
            DialogResult dr = System.Windows.Forms.MessageBox.Show("确实要删除这些文件吗？", "提示信息", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question);
            // Cancel aborts; any other result continues with the delete.
            if (dr == DialogResult.Cancel) return;
            // Rows are not removed inside this loop, so indexing SelectedItems stays stable; a
            // failed item is reported and the loop continues.
            for (int i = 0; i < listLocal.SelectedItems.Count; i++)
            {
                try
                {
                    ListViewItem del1 = listLocal.SelectedItems[i];
                    if (del1.ImageIndex != FolderImageIndex)
                    {
                        System.IO.File.Delete(FM.LocalPath + del1.Text);
                    }
                    else
                    {
                        // Folders are deleted recursively, including all their contents.
                        Directory.Delete(FM.LocalPath + del1.Text, true);
                    }
                }
                catch (Exception ex)
                {
                    Program.MainWindow.SetStatusText(ex.Message);
                }
            }
            // Rereads the directory so that the list matches what was actually deleted.
            OpenLocal(FM.LocalPath);
        }

        /// <summary>
        /// 重命名输入完成处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listLocal_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string newLabel = e.Label;
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
            }
            else if (HasItemText((ListView)(sender), newLabel, e.Item))
            {
                e.CancelEdit = true;
                System.Windows.Forms.MessageBox.Show("已经存在此名称，请重新命名。", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem lvi = ((ListView)(sender)).Items[e.Item];

                // As in the remote rename, the automatic edit is cancelled and the text is set
                // only after File.Move or Directory.Move succeeds.
                e.CancelEdit = true;
                try
                {
                    // The icon decides whether the file or the directory API is used.
                    if (lvi.ImageIndex != FolderImageIndex)
                    {
                        System.IO.File.Move(FM.LocalPath + lvi.Text, FM.LocalPath + newLabel);
                    }
                    else
                    {
                        Directory.Move(FM.LocalPath + lvi.Text, FM.LocalPath + newLabel);
                    }
                    lvi.Text = newLabel;
                }
                catch (Exception ex)
                {
                    Program.MainWindow.SetStatusText(ex.Message);
                }

            }

        }

        /// <summary>
        /// 启动本地列表内重命名操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalRename_Click(object sender, EventArgs e)
        {
            if (listLocal.SelectedItems.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show("请选择一个需要重命名的条目。", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }
            else
            {
                ListViewItem lvi = listLocal.SelectedItems[0];
                lvi.BeginEdit();
            }
        }

        /// <summary>
        /// 列表内文件上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalUpload_Click(object sender, EventArgs e)
        {
            //文件上传
            for (int i = 0; i < listLocal.SelectedItems.Count; i++)
            {
                // Mirrors the download handler: one queue entry per selected row, with folders
                // queued as directory uploads using trailing separators.
                if (listLocal.SelectedItems[i].ImageIndex != FolderImageIndex)
                {
                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = false;
                    du.IsDir = false;
                    du.LocalPath = Path.Combine(FM.LocalPath, listLocal.SelectedItems[i].Text);
                    du.RemotePath = FM.RemotePath + listLocal.SelectedItems[i].Text;
                    FM.AddFile(du);
                }
                else
                {
                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = false;
                    du.IsDir = true;
                    du.LocalPath = Path.Combine(FM.LocalPath, listLocal.SelectedItems[i].Text + Path.DirectorySeparatorChar);
                    du.RemotePath = FM.RemotePath + listLocal.SelectedItems[i].Text + "/";
                    FM.AddFile(du);
                }
            }
            // Refreshes the counters and starts processing whatever is now queued.
            SetStatusText("");
            FM.Start();

        }

        /// <summary>
        /// 取消FTP操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void buttonFtpStop_Click(object sender, EventArgs e)
        {
            // Stops FM's current work, as the run-time stop item does.
            FM.Stop();
        }

        /// <summary>
        /// 本地打开文件位置菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalOpenDir_Click(object sender, EventArgs e)
        {
            // FM.LocalPath ends with a separator, so GetDirectoryName returns the current
            // directory itself ("C:\data\" gives "C:\data"). The selected row plays no part.
            Process.Start("explorer.exe", Path.GetDirectoryName(FM.LocalPath));
        }

        /// <summary>
        /// 本地编辑菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalEdit_Click(object sender, EventArgs e)
        {
            // Only the first selected row is used, and folder rows are ignored.
            if (listLocal.SelectedItems.Count > 0 && listLocal.SelectedItems[0].ImageIndex != FolderImageIndex)
            {
                string file = Path.Combine(FM.LocalPath, listLocal.SelectedItems[0].Text);
                Program.MainWindow.OpenFile(file);
            }
        }

        /// <summary>
        /// 文件夹移动菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpMove_Click(object sender, EventArgs e)
        {
            // Only the first selected row is moved. The dialog is prefilled with its full remote
            // path, and the edited text is taken as the full destination path.
            if (listFtp.SelectedItems.Count > 0)
            {
                FtpCreateDir fcd = new FtpCreateDir();
                fcd.setText("移动目录", FM.RemotePath + listFtp.SelectedItems[0].Text);
                fcd.ShowDialog();
                if (fcd.OK)
                {
                    try
                    {
                        // The source is built from RemotePath and the row name, while the
                        // destination is used exactly as typed.
                        FM.FileSite.MoveFile(FM.RemotePath + listFtp.SelectedItems[0].Text, fcd.FileName);
                    }
                    catch (Exception ex)
                    {
                        Program.MainWindow.SetStatusText(ex.Message);
                    }
                    // The list is refreshed after any confirmed move, including one that failed,
                    // so the view reflects the server.
                    OpenRemote(FM.RemotePath);
                }
            }
        }

        #endregion

        /// <summary>
        /// 列表中本地部分排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listLocal_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            //获得被点击的列  
            if (e.Column == lvwColumnSorter.SortColumn)
            {
                //如果被点击的是之前点击过的列  
                //这种情况下，逆转排序顺序  
                if (lvwColumnSorter.Order == SortOrder.Ascending)
                    lvwColumnSorter.Order = SortOrder.Descending;
                else
                    lvwColumnSorter.Order = SortOrder.Ascending;
            }
            else
            {
                //点击的是一个新列  
                lvwColumnSorter.SortColumn = e.Column;
                // A new column always starts ascending; clicking the same column again flips the
                // order.
                lvwColumnSorter.Order = SortOrder.Ascending;
            }

            //进行排序  
            listLocal.Sort();
        }

        /// <summary>
        /// 列表中远程部分排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listFtp_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Same toggle rule as the local list, applied to the remote sorter.
            if (e.Column == ftpColumnSorter.SortColumn)
            {
                if (ftpColumnSorter.Order == SortOrder.Ascending)
                    ftpColumnSorter.Order = SortOrder.Descending;
                else
                    ftpColumnSorter.Order = SortOrder.Ascending;
            }
            else
            {
                ftpColumnSorter.SortColumn = e.Column;
                ftpColumnSorter.Order = SortOrder.Ascending;
            }
            // Sort reapplies the sorter to the existing rows; no new listing is fetched.
            listFtp.Sort();

        }

        /// <summary>
        /// 本地下拉地址框地址改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripComboBoxLocal_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Comparing with FM.LocalPath stops the text assignment inside OpenLocal from
            // triggering a second reload.
            if (toolStripComboBoxLocal.Text != FM.LocalPath)
            {
                OpenLocal(toolStripComboBoxLocal.Text);
            }
        }

        /// <summary>
        /// 网络下拉地址框地址改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripComboBoxFtp_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Same guard as the local box, so choosing the current path does not relist.
            if (toolStripComboBoxFtp.Text != FM.RemotePath)
            {
                OpenRemote(toolStripComboBoxFtp.Text);
            }
        }

        /// <summary>
        /// 远程列表快速显示时间和文件大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripFtpFast_Click(object sender, EventArgs e)
        {
            // The checked state is read by ListFile on the next listing; the current rows stay as
            // they are.
            toolStripFtpFast.Checked = !toolStripFtpFast.Checked;
        }

        /// <summary>
        /// 停止FTP中的所有操作菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButtonStop_Click(object sender, EventArgs e)
        {
            // Registered in the constructor as the handler of the run-time stop item on the remote
            // toolbar.
            FM.Stop();
        }

        /// <summary>
        /// 取得当前节点的目录
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string GetCurrentPath(TreeNode node)
        {
            // Walks up to the root and prepends each node's text, leaving out the root itself. For
            // root > "a" > "b", passing "b" gives "a/b/".
            TreeNode tmpNode = node;
            string str = "";
            while (true)
            {
                if (tmpNode.Parent == null)
                    break;
                else
                    str = tmpNode.Text + "/" + str;
                tmpNode = tmpNode.Parent;
            }
            return str;
        }

        /// <summary>
        /// 设置列表的目录
        /// </summary>
        /// <param name="local"></param>
        /// <param name="remote"></param>
        public void setAddress(string local, string remote)
        {
            // Only the address texts are set here; no listing is opened directly.
            toolStripComboBoxLocal.Text = local;
            toolStripComboBoxFtp.Text = remote;
        }

        /// <summary>
        /// 首次加载完成后默认打开目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FtpList_Load(object sender, EventArgs e)
        {
            // Each pane opens only if FM holds a starting path, so an empty path leaves that list
            // blank.
            if (FM.LocalPath != "")
            {
                OpenLocal(FM.LocalPath);
            }
            if (FM.RemotePath != "")
            {
                OpenRemote(FM.RemotePath);
            }
        }

        /// <summary>
        /// 打开当前传输队列
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripStatusLabelDetail_Click(object sender, EventArgs e)
        {
            // The queue dialog gets the same FM, so it sees the live queue. It is made topmost
            // when the main window is in top mode, so it does not open behind it.
            FtpStatusList fsl = new FtpStatusList(FM);
            if (Program.MainWindow.TopMode)
            {
                fsl.TopMost = true;
            }
            fsl.ShowDialog();
        }

        /// <summary>
        /// 切换到同步视图模式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolStripButton1_Click(object sender, EventArgs e)
        {
            // Changes the shared Args table itself, so the mirror flag stays set for any later
            // user of it.
            Args["mirror"] = 1;
            // An already open tree view for these settings is brought forward; a new one is opened
            // only when none is found.
            if (Program.MainWindow.ActiveFtpTree(Args) == null)
            {
                Program.MainWindow.OpenFtp(Args);
            }
        }

        /// <summary>
        /// 只读模式文件预览,下载到系统临时文件夹
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpPreview_Click(object sender, EventArgs e)
        {
            //文件下载
            string tempPath = Path.GetTempPath();
            // Previews only the first selected row, downloading it into the system temp directory.
            if (listFtp.SelectedItems.Count > 0)
            {
                DownloadUpload du = new DownloadUpload();
                du.IsDownload = true;
                du.IsDir = false;
                du.LocalPath = Path.Combine(tempPath, listFtp.SelectedItems[0].Text);
                du.RemotePath = FM.RemotePath + listFtp.SelectedItems[0].Text;
                // A name that would resolve outside the temp directory is not downloaded.
                if (!IsInsideFolder(tempPath, du.LocalPath))
                {
                    return;
                }
                // The download runs directly on FileSite and finishes before the file is opened,
                // bypassing FM's queue and its callbacks.
                FM.FileSite.Download(du.LocalPath, du.RemotePath);
                Program.MainWindow.OpenFile(du.LocalPath);
            }
        }

        /// <summary>
        /// 列表菜单中本地全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuLocalSelectAll_Click(object sender, EventArgs e)
        {
            // Selects each row one at a time; the designer binds Ctrl+A to this item.
            for (int i = 0; i < listLocal.Items.Count; i++)
            {
                listLocal.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// 列表菜单中远程全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void menuFtpSelectAll_Click(object sender, EventArgs e)
        {
            // Same as the local select-all, for the remote list.
            for (int i = 0; i < listFtp.Items.Count; i++)
            {
                listFtp.Items[i].Selected = true;
            }
        }

        /// <summary>
        /// 列表载荷选定项目后显示在状态栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listFtp_Click(object sender, EventArgs e)
        {
            // Shows how many rows are selected after each click.
            Program.MainWindow.SetStatusText(listFtp.SelectedItems.Count.ToString()
                + "个项目");
        }

        /// <summary>
        /// 列表载荷选定项目后显示在状态栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void listLocal_Click(object sender, EventArgs e)
        {
            Program.MainWindow.SetStatusText(listLocal.SelectedItems.Count.ToString()
                + "个项目");
        }

        /// <summary>
        /// 右键锁定文件功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Locks live in a "_index.lock" file in the current remote directory, with one
            // "name,owner" line per locked file separated by CRLF.
            string file = FM.RemotePath + "_index.lock";
            Dictionary<string, string> locks = new Dictionary<string, string>();
            string tmp = FM.FileSite.OpenLockFile(file);
            if (tmp != "")
            {
                // Blank lines are dropped, and a name that appears twice keeps its last owner
                // because the indexer overwrites.
                foreach (string record in tmp.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = record.Split(new char[] { ',' });
                    locks[kv[0]] = kv[1];
                }
            }
            int i;
            for (i = 0; i < listFtp.SelectedItems.Count; i++)
            {
                // Only files not already locked by anyone are added, each with this site's ftpId
                // as owner; existing locks keep their owner.
                if (listFtp.SelectedItems[i].ImageIndex != FolderImageIndex
                    && !locks.ContainsKey(listFtp.SelectedItems[i].Text))
                {
                    locks.Add(listFtp.SelectedItems[i].Text, FM.FileSite.ftpId);
                }
            }
            // The whole file is rewritten from the dictionary, so the lines parsed earlier are
            // written back together with the new ones.
            StringBuilder content = new StringBuilder();
            foreach (KeyValuePair<string, string> f in locks)
            {
                content.Append(f.Key);
                content.Append(",");
                content.Append(f.Value);
                content.Append("\r\n");
            }
            FM.FileSite.SaveLockFile(content.ToString(), file);
            // Relists using the address box text so that the owner column shows the new locks.
            OpenRemote(toolStripComboBoxFtp.Text);

        }

        /// <summary>
        /// 解锁菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void unlockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string file = FM.RemotePath + "_index.lock";
            Dictionary<string, string> locks = new Dictionary<string, string>();
            string tmp = FM.FileSite.OpenLockFile(file);
            if (tmp != "")
            {
                foreach (string record in tmp.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = record.Split(new char[] { ',' });
                    locks[kv[0]] = kv[1];
                }
            }
            for (int i = 0; i < listFtp.SelectedItems.Count; i++)
            {
                // An entry is removed only when it names a selected file and its owner equals this
                // site's ftpId; locks held by other owners stay.
                if (listFtp.SelectedItems[i].ImageIndex != FolderImageIndex
                    && locks.ContainsKey(listFtp.SelectedItems[i].Text)
                    && locks[listFtp.SelectedItems[i].Text] == FM.FileSite.ftpId)
                {
                    locks.Remove(listFtp.SelectedItems[i].Text);
                }
            }
            // Rebuilds the full lock file from what remains, in the same "name,owner" CRLF format
            // that the lock menu reads.
            StringBuilder content = new StringBuilder();
            foreach (KeyValuePair<string, string> f in locks)
            {
                content.Append(f.Key);
                content.Append(",");
                content.Append(f.Value);
                content.Append("\r\n");
            }
            FM.FileSite.SaveLockFile(content.ToString(), file);
            // Relists so that the owner column no longer shows the removed locks.
            OpenRemote(toolStripComboBoxFtp.Text);

        }
    }
}
