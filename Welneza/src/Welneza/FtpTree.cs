/*
 * Shows one FTP site as a tree that merges the local folder with the remote listing, plus a list
 * of recently changed local files. SetSite passes the site settings to FM.Create, and the Load
 * handler then builds the root node and points a FileSystemWatcher at FM.FileSite.baseLocalPath.
 * Expanding a node calls LoadFile, which starts an FM listing tagged with that node; FM reports
 * back through InFile, which fills in the children. Menu handlers queue DownloadUpload items with
 * FM.AddFile and then call FM.Start. FM reports progress through SetStatusText, TreeCompare and
 * AllComplete, and those callbacks update icons, the watch list and the status bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using WELVINIA;

using System.Diagnostics;

namespace Welneza
{
    public partial class FtpTree : Form
    {
        /// <summary>
        /// Watches the local base folder for created, changed and renamed entries. Each event
        /// passes the full path to AddFile on the list's thread through Invoke.
        /// </summary>
        private FileSystemWatcher FSW = new FileSystemWatcher();
        public DateTime SelectTime = DateTime.Now;

        /// <summary>
        /// Toggled by the "覆盖文件不提示" menu item. While true, upload and download handlers start FM
        /// with Start(3) instead of Start().
        /// </summary>
        private bool OverWrite = false;
        /// <summary>
        /// Site settings given to SetSite. OpenTree later sets "mirror" to 0 in this same table and
        /// passes it to the main window.
        /// </summary>
        public Hashtable Args;
        /// <summary>
        /// Keeps the sort column and direction for listView1. listView1_ColumnClick changes it.
        /// </summary>
        private ListViewColumnSorter lvwColumnSorter;

        /// <summary>
        /// Runs every listing and transfer for this form. The constructor wires its four callbacks
        /// to this form's methods.
        /// </summary>
        public FtpCtrl FM = new FtpCtrl();
        /// <summary>
        /// Image used for folders that exist both locally and remotely. Remote-only folders get 2
        /// and local-only folders get 3 (see InFile).
        /// </summary>
        private int FolderImageIndex = 6;


        /// <summary>
        /// TopLevel is false so the form can be placed inside another control instead of opening as
        /// its own window. The "停止" item is added at runtime, after the designer items, and calls
        /// FM.Stop.
        /// </summary>
        public FtpTree()
        {
            InitializeComponent();
            this.imageFtp.Images.Add(IconUtils.GetIconForFolder(false, false));
            this.TopLevel = false;

            // Listing results go to InFile, per-file completion to TreeCompare, the end of a batch
            // to AllComplete, and status text to SetStatusText.
            FM.OnListComplete = new FtpListComplete(InFile);
            FM.OnFileComplete = new FtpFileComplete(TreeCompare);
            FM.OnAllFileComplete = new FtpAllFileComplete(AllComplete);
            FM.StatusChange = new FtpStatusChange(SetStatusText);
            contextMenuStripTree.Items.Add("停止", null, buttonFtpStop_Click);

            // Assigning the sorter makes the ListView sort through it whenever Sort() is called.
            lvwColumnSorter = new ListViewColumnSorter();
            this.listView1.ListViewItemSorter = lvwColumnSorter;
        }
        //建立链接
        public void SetSite(Hashtable args)
        {
            // Keeps the whole table so that OpenTree can pass it on later.
            Args = args;

            // Convert.ToString turns a missing key (null) into an empty string. Every check below
            // therefore compares against "" rather than null.
            string ip = Convert.ToString(args["ip"]);
            string user = Convert.ToString(args["user"]);
            string pass = Convert.ToString(args["password"]);
            string local = Convert.ToString(args["local"]);
            string remote = Convert.ToString(args["remote"]);
            string localOpen = Convert.ToString(args["openLocal"]);
            string remoteOpen = Convert.ToString(args["openRemote"]);
            // An empty open path falls back to the base path. For example, openLocal "" with local
            // "D:\web" opens at "D:\web".
            if (localOpen == "")
            {
                localOpen = local;
            }
            if (remoteOpen == "")
            {
                remoteOpen = remote;
            }
            string url = Convert.ToString(args["url"]);
            // Passive mode stays on only when "pass" is exactly "1". Any other value, including a
            // missing key, turns it off.
            bool passive = true;
            if (Convert.ToString(args["pass"]) != ("1"))
            {
                passive = false;
            }
            bool safe = false;
            // Secure mode is turned on only by "safe" equal to "1".
            if (Convert.ToString(args["safe"]) == ("1"))
            {
                safe = true;
            }
            string key = Convert.ToString(args["key"]);
            // When a key is present, only ip, user, password and remote are decrypted. The local
            // path, url and the open paths are used as stored.
            if (key != "")
            {
                ip = WELVINIASecurity.DecryptDES(ip, key);
                user = WELVINIASecurity.DecryptDES(user, key);
                pass = WELVINIASecurity.DecryptDES(pass, key);
                remote = WELVINIASecurity.DecryptDES(remote, key);
            }
            FM.Create(url, ip, user, pass, passive, local, remote, localOpen, remoteOpen, safe, Convert.ToString(args["id"]));
        }

        /// <summary>
        /// Looks up an icon by file extension, loading it only once per extension. For "index.php"
        /// the key is ".php": the first call adds the system icon for ".php", names the new last
        /// slot ".php" and returns Count - 1. Later calls find that key and return the same index.
        /// </summary>
        int GetImageIndex(string path)
        {
            string ext = Path.GetExtension(path);

            int index = this.imageFtp.Images.IndexOfKey(ext);
            if (index >= 0)
                return index;

            this.imageFtp.Images.Add(IconUtils.GetIconForFileExtension(ext,false,false));
            this.imageFtp.Images.SetKeyName(this.imageFtp.Images.Count - 1, ext);

            return this.imageFtp.Images.Count - 1;
        }
        #region 文件下载上传

        /// <summary>
        /// Integer division truncates, and a zero result is shown as 1. For example, 500 bytes
        /// gives 0 and prints "1 KB", while 3000 bytes gives 2 and prints "2 KB". Convert.ToUInt32
        /// throws OverflowException when the quotient is negative or larger than uint.MaxValue.
        /// </summary>
        public string GetSizeText(long length)
        {
            ulong len = Convert.ToUInt32(length / 1024);
            if (len == 0) len = 1;
            return len.ToString() + " KB";
        }
        #endregion
        #region 公共方法
        /// <summary>
        /// 获取路径目录名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string GetDirName(string path)
        {
            // One trailing slash is dropped, and the part after the last '/' is returned. For
            // example, "/a/b/" becomes "/a/b", and the result is "b". When the only slash is at
            // index 0 (as in "/a"), or there is no slash at all, the method returns null.
            if (path.EndsWith("/"))
                path = path.Substring(0, path.Length - 1);
            int start = path.LastIndexOf('/');
            if (start > 0)
            {
                return path.Substring(start + 1);
            }
            else
            {
                return null;
            }
        }
        #endregion
        #region 事件处理
        /// <summary>
        /// A null label (edit cancelled) or an empty label is rejected. Items.Find looks up item
        /// keys (Name), so a new label that matches an existing item key is refused with a message.
        /// CancelEdit is always set so the ListView never applies the label by itself. The item
        /// text changes only after FileSite.ReName succeeds on the server. If the rename fails, the
        /// error goes to the main window's status bar and the old text stays.
        /// </summary>
        private void listFtp_AfterLabelEdit(object sender, LabelEditEventArgs e)
        {
            string label = e.Label;
            if (String.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }

            if (((ListView)sender).Items.Find(label, false).Length > 0)
            {
                e.CancelEdit = true;
                MessageBox.Show("已经存在此名称，请重新命名。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            ListViewItem item = ((ListView)sender).Items[e.Item];
            e.CancelEdit = true;

            try
            {
                FM.FileSite.ReName(FM.RemotePath + item.Text, FM.RemotePath + label);
                item.Text = label;
            }
            catch (Exception ex)
            {
                Program.MainWindow.SetStatusText(ex.Message);
            }
        }

        private void buttonFtpStop_Click(object sender, EventArgs e)
        {
            FM.Stop();
        }

        /// <summary>
        /// Opens Explorer at the folder that contains FM.LocalPath.
        /// </summary>
        private void menuLocalOpenDir_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(FM.LocalPath));
        }

        /// <summary>
        /// The root node gets a "." placeholder child so it shows an expand button. Tag true marks
        /// the root as a directory. Calling Expand raises AfterExpand, which calls LoadFile, so the
        /// root's listing starts as soon as the form loads.
        /// </summary>
        private void FtpForm_Load(object sender, EventArgs e)
        {
            TreeNode rootNode = new TreeNode("站点");
            rootNode.ImageIndex = 1;
            rootNode.SelectedImageIndex = 1;

            rootNode.Nodes.Add(new TreeNode("."));
            rootNode.Tag = true;
            treeViewFtp.Nodes.Add(rootNode);
            rootNode.Expand();

            // The filter covers file names, directory names and sizes, across all subfolders. Each
            // matching event ends in AddFile.
            FSW.Path = FM.FileSite.baseLocalPath;
            FSW.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size;
            FSW.IncludeSubdirectories = true;
            FSW.Created += new FileSystemEventHandler(fileSystemWatcher_EventHandle);
            FSW.Changed += new FileSystemEventHandler(fileSystemWatcher_EventHandle);
            FSW.Renamed += new RenamedEventHandler(fileSystemWatcher_Renamed);
            FSW.EnableRaisingEvents = true;
        }
        /// <summary>
        /// FileSystemWatcher raises its events on a pool thread when SynchronizingObject is not
        /// set. The path is passed to AddFile through Invoke, and only when InvokeRequired is true.
        /// </summary>
        private void fileSystemWatcher_EventHandle(object sender, FileSystemEventArgs e)
        {
            if (this.listView1.InvokeRequired)
                this.listView1.Invoke(new addWatch(AddFile), e.FullPath);
        }
        /// <summary>
        /// A rename passes the new full path, so the list shows the entry under its new name.
        /// </summary>
        private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
        {
            if (this.listView1.InvokeRequired)
                this.listView1.Invoke(new addWatch(AddFile), e.FullPath);
        }
        delegate void addWatch(string name);
        /// <summary>
        /// Paths containing "_history" after the first character are ignored. Items are keyed by
        /// full path. An item already at the top only has its image reset to 0. An item found lower
        /// down is removed and re-added at the top with the current time. The item text is the path
        /// after baseLocalPath: with base "C:\site" and name "C:\site\css\a.css", the text is
        /// "\css\a.css". The Tag keeps the full path for later upload and compare.
        /// </summary>
        private void AddFile(string name)
        {
            if (name.IndexOf("_history") > 0)
            {
                return;
            }
            int i = listView1.Items.IndexOfKey(name);
            if (i == 0)
            {
                listView1.Items[0].ImageIndex = 0;
                return;
            }
            else if (i > 0)
            {
                listView1.Items.RemoveAt(i);
            }
            ListViewItem liv = listView1.Items.Insert(0, name, name.Substring(FM.FileSite.baseLocalPath.Length), 0);
            liv.SubItems.Add(DateTime.Now.ToShortTimeString());
            liv.Tag = name;
        }


        /// <summary>
        /// Walks up to the root, putting "Text/" in front for each node and skipping the root
        /// itself. For root &gt; "css" &gt; "a.css", the "a.css" node gives "css/a.css/", "css"
        /// gives "css/", and the root gives "". Because of this, file handlers build paths from
        /// Parent plus Text.
        /// </summary>
        public string GetCurrentPath(TreeNode node)
        {
            TreeNode current = node;
            string path = "";
            while (true)
            {
                if (current.Parent == null)
                {
                    break;
                }
                else
                {
                    path = current.Text + "/" + path;
                    current = current.Parent;
                }
            }
            return path;
        }
        /// <summary>
        /// Runs only when the node has no children or still has the "." placeholder as its first
        /// child. This keeps a node from loading again when it is collapsed and expanded. The
        /// reload handlers clear the children first so this check passes.
        /// </summary>
        public void LoadFile(TreeNode parentNode)
        {
            if (parentNode.Nodes.Count > 0 && parentNode.Nodes[0].Text != ".")
            {
                return;
            }
            SetStatusText("");

            string path = GetCurrentPath(parentNode);

            // Tagging the request with the node lets InFile know which node the result belongs to.
            // The remote path is also copied to FM.RemotePath.
            FtpCtrlList ctrlList = new FtpCtrlList();
            ctrlList.Tag = parentNode;
            ctrlList.Text = FM.FileSite.baseRemotePath + path;

            FM.RemotePath = FM.FileSite.baseRemotePath + path;
            FM.Start(ctrlList);
        }


        /// <summary>
        /// The detail label shows FM's file list count and error list count as "files/errors", for
        /// example "3/1".
        /// </summary>
        public void SetStatusText(string text)
        {
            toolStripStatusLabel1.Text = text;
            toolStripStatusLabelDetail.Text = FM.FileList.Count + "/" + FM.ErrorList.Count;
        }


        /// <summary>
        /// Merges the local and remote contents of the requested node's folder. Names are matched
        /// with List.Contains, which compares ordinally, so "A.txt" locally and "a.txt" remotely
        /// become two separate nodes.
        /// </summary>
        public void InFile(FtpCtrlList ctrlList)
        {
            TreeNode c = ctrlList.Tag as TreeNode;
            string path = GetCurrentPath(ctrlList.Tag as TreeNode);

            List<string> localDir = new List<string>();
            List<string> localFile = new List<string>();
            List<string> dir = new List<string>();
            List<string> file = new List<string>();
            Dictionary<string, string> fileLock = new Dictionary<string, string>();

            // An empty base local path skips the local side. A failure while reading the folder
            // (for example, if it does not exist) only shows its message in the status bar, and
            // the merge continues with no local names.
            if (FM.FileSite.baseLocalPath != "")
            {
                try
                {
                    DirectoryInfo root = new DirectoryInfo(new Uri(FM.FileSite.baseLocalPath + path).LocalPath);
                    DirectoryInfo[] dirList = root.GetDirectories();
                    foreach (DirectoryInfo f in dirList)
                    {
                        localDir.Add(f.Name);
                    }
                    FileInfo[] localFileInfos = root.GetFiles();
                    foreach (FileInfo f in localFileInfos)
                    {
                        localFile.Add(f.Name);
                    }
                }
                catch (Exception e)
                {
                    SetStatusText(e.Message);
                }
            }


            if (FM.FileSite.baseRemotePath != "")
            {
                // A null Fs means the listing produced no entries, and the remote path
                // (ctrlList.Text) is shown in the status bar instead.
                if (ctrlList.Fs != null)
                {
                    foreach (FileStruct f in ctrlList.Fs)
                    {
                        if (!IsEntryName(f.Name))
                        {
                            continue;
                        }
                        if (f.IsDirectory)
                        {
                            dir.Add(f.Name);
                        }
                        else
                        {
                            // Files with a non-empty Lock value are recorded so the merge below
                            // can mark ones locked by another ftpId.
                            if(!string.IsNullOrEmpty( f.Lock)){
                                fileLock.Add(f.Name, f.Lock);
                            }
                            file.Add(f.Name);
                        }
                    }
                }
                else
                {
                    SetStatusText(ctrlList.Text);
                }
            }

            // Local folder names come first, then remote names not already present. The union is
            // sorted, so all folders come before all files in the node.
            List<string> nodelist = new List<string>();
            for (int i = 0; i < localDir.Count; i++)
            {
                nodelist.Add(localDir[i]);
            }

            for (int i = 0; i < dir.Count; i++)
            {
                if (!nodelist.Contains(dir[i]))
                {
                    nodelist.Add(dir[i]);
                }
            }
            nodelist.Sort();
            for (int i = 0; i < nodelist.Count; i++)
            {
                string name = nodelist[i];
                TreeNode node = new TreeNode(name);
                bool localDirHas = localDir.Contains(name);
                bool remoteHas = dir.Contains(name);
                // Folder on both sides gets FolderImageIndex, remote only gets 2, local only gets
                // 3. Each folder node gets its own "." placeholder so it loads when expanded.
                if (localDirHas && remoteHas)
                {
                    node.ImageIndex = FolderImageIndex;
                    node.SelectedImageIndex = node.ImageIndex;
                }
                else if (remoteHas)
                {
                    node.ImageIndex = 2;
                    node.SelectedImageIndex = node.ImageIndex;
                }
                else
                {
                    node.ImageIndex = 3;
                    node.SelectedImageIndex = node.ImageIndex;
                }
                node.Tag = true;
                node.Nodes.Add(new TreeNode("."));
                c.Nodes.Add(node);
            }

            List<string> fileList = new List<string>();
            for (int i = 0; i < localFile.Count; i++)
            {
                fileList.Add(localFile[i]);
            }
            for (int i = 0; i < file.Count; i++)
            {
                if (!fileList.Contains(file[i]))
                {
                    fileList.Add(file[i]);
                }
            }
            fileList.Sort();
            for (int i = 0; i < fileList.Count; i++)
            {
                string name = fileList[i];
                TreeNode node = new TreeNode(name);
                bool localFileHas = localFile.Contains(name);
                bool remoteHas = file.Contains(name);

                // A file on both sides shows the lock image 9 when its Lock value is a different
                // ftpId. Otherwise it shows its extension icon. Remote-only files get 4 and
                // local-only files get 5. Tag false marks every file node.
                if (localFileHas && remoteHas)
                {
                    if (fileLock.ContainsKey(name) && fileLock[name] != FM.FileSite.ftpId)
                    {
                        node.ImageIndex = 9;
                        node.SelectedImageIndex = 9;
                    }
                    else
                    {
                        node.ImageIndex = GetImageIndex(name);
                        node.SelectedImageIndex = node.ImageIndex;
                    }
                }
                else if (remoteHas)
                {
                    node.ImageIndex = 4;
                    node.SelectedImageIndex = 4;
                }
                else
                {
                    node.ImageIndex = 5;
                    node.SelectedImageIndex = 5;
                }
                node.Tag = false;
                c.Nodes.Add(node);
            }

            // New children were added after the existing placeholder, so the placeholder is still
            // at index 0 and is removed here. After a reload the node was cleared, so no
            // placeholder is found.
            if (c.Nodes.Count > 0)
            {
                if (c.Nodes[0].Text == ".")
                {
                    c.Nodes.RemoveAt(0);
                }
            }
        }
        /// <summary>
        /// Rejects empty names, ".", ".." and any name containing '/', '\\' or ':'. This makes
        /// every tree node's text a single path segment when GetCurrentPath joins them.
        /// </summary>
        private static bool IsEntryName(string name)
        {
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(new char[] { '/', '\\', ':' }) < 0;
        }
        private void treeViewFtp_AfterExpand(object sender, TreeViewEventArgs e)
        {
            LoadFile(e.Node);
        }
        /// <summary>
        /// Does the same as the "刷新" menu item: clears the selected folder's children and lists it
        /// again. File nodes are ignored.
        /// </summary>
        private void toolStripButtonReload_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode == null)
            {
                return;
            }
            if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
            {
                treeViewFtp.SelectedNode.Nodes.Clear();
                LoadFile(treeViewFtp.SelectedNode);
            }
        }
        /// <summary>
        /// Opens FM.Url plus the node's relative path in the main window. A folder ends with "/",
        /// and a file is the parent path plus its name.
        /// </summary>
        private void toolStripMenuTreeBrowse_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode != null)
            {
                if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    Program.MainWindow.OpenWindow(FM.Url + GetCurrentPath(treeViewFtp.SelectedNode));
                }
                else
                {
                    Program.MainWindow.OpenWindow(FM.Url + GetCurrentPath(treeViewFtp.SelectedNode.Parent) + treeViewFtp.SelectedNode.Text);
                }
            }
        }
        /// <summary>
        /// FM.Clear runs before anything is queued, even when no node is selected. A folder
        /// download first creates the local folder and queues one item with IsDir true. A file
        /// download only makes sure the parent folder exists. Local paths go through Uri.LocalPath,
        /// so the '/' separators from GetCurrentPath become the platform's local form.
        /// </summary>
        private void toolStripMenuTreeDownload_Click(object sender, EventArgs e)
        {
            FM.Clear();
            if (treeViewFtp.SelectedNode != null)
            {
                if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    string local = new Uri(FM.FileSite.baseLocalPath + this.GetCurrentPath(treeViewFtp.SelectedNode)).LocalPath;
                    if (!Directory.Exists(local))
                    {
                        Directory.CreateDirectory(local);
                    }
                    string remote = FM.FileSite.baseRemotePath + this.GetCurrentPath(treeViewFtp.SelectedNode);

                    DownloadUpload du=new DownloadUpload ();
                    du.IsDownload = true;
                    du.IsDir = true;
                    du.LocalPath = local;
                    du.RemotePath = remote;
                    du.Type=DUType.List;
                    FM.AddFile(du);
                }
                else
                {
                    string local = new Uri(FM.FileSite.baseLocalPath + this.GetCurrentPath(treeViewFtp.SelectedNode.Parent)).LocalPath;
                    local = local + treeViewFtp.SelectedNode.Text;
                    string l = Path.GetDirectoryName(local);
                    if (!Directory.Exists(l))
                    {
                        Directory.CreateDirectory(l);
                    }
                    string remote = FM.FileSite.baseRemotePath + this.GetCurrentPath(treeViewFtp.SelectedNode.Parent) + treeViewFtp.SelectedNode.Text;

                    DownloadUpload du = new DownloadUpload();

                    du.IsDownload = true;
                    du.IsDir = false;
                    du.LocalPath = local;
                    du.RemotePath = remote;
                    du.Type = DUType.List;
                    FM.AddFile(du);
                }

                // While OverWrite is on, Start(3) is used; otherwise Start().
                SetStatusText("");
                if (OverWrite)
                {
                    FM.Start(3);
                }
                else
                {
                    FM.Start();
                }
            }
        }
        /// <summary>
        /// Mirrors the download handler with IsDownload false. A selected folder is created locally
        /// if it is missing, so it can be queued even when empty. A selected file that is missing
        /// locally shows a message and returns after FM was already cleared, so nothing starts.
        /// </summary>
        private void toolStripMenuTreeUpload_Click(object sender, EventArgs e)
        {
            FM.Clear();
            if (treeViewFtp.SelectedNode != null)
            {
                if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    string local = new Uri(FM.FileSite.baseLocalPath + this.GetCurrentPath(treeViewFtp.SelectedNode)).LocalPath;
                    if (!Directory.Exists(local))
                    {
                        Directory.CreateDirectory(local);
                    }
                    string remote = FM.FileSite.baseRemotePath + GetCurrentPath(treeViewFtp.SelectedNode);
                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = false;
                    du.IsDir = true;
                    du.LocalPath = local;
                    du.RemotePath = remote;
                    du.Type = DUType.List;
                    FM.AddFile(du);
                }
                else
                {
                    string local = new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(treeViewFtp.SelectedNode.Parent)).LocalPath;
                    local = local + treeViewFtp.SelectedNode.Text;
                    if (!File.Exists(local))
                    {
                        MessageBox.Show("当前选择的文件不存在！");
                        return;
                    }
                    string remote = FM.FileSite.baseRemotePath + GetCurrentPath(treeViewFtp.SelectedNode.Parent) + treeViewFtp.SelectedNode.Text;

                    DownloadUpload du = new DownloadUpload();
                    du.IsDownload = false;
                    du.IsDir = false;
                    du.LocalPath = local;
                    du.RemotePath = remote;
                    du.Type = DUType.List;
                    FM.AddFile(du);
                }
                SetStatusText("");
                if (OverWrite)
                {
                    FM.Start(3);
                }
                else
                {
                    FM.Start();
                }
            }
        }
        /// <summary>
        /// For a folder, the path from GetCurrentPath ends with a separator, so
        /// Path.GetDirectoryName returns that folder itself: "C:\site\css\" gives "C:\site\css".
        /// For a file, it returns the folder that contains the file.
        /// </summary>
        private void menuLocalOpenTreeDir_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode != null)
            {
                if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    string localPath = new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(treeViewFtp.SelectedNode)).LocalPath;
                    System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(localPath));
                }
                else
                {
                    string localPath = new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(treeViewFtp.SelectedNode.Parent)).LocalPath;
                    localPath = localPath + treeViewFtp.SelectedNode.Text;
                    System.Diagnostics.Process.Start("explorer.exe", Path.GetDirectoryName(localPath));
                }
            }
        }

        /// <summary>
        /// A right click selects the node under the cursor so the context menu acts on it. Clicking
        /// empty space gives null, which clears the selection, and the menu handlers then do
        /// nothing.
        /// </summary>
        private void treeViewFtp_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.treeViewFtp.SelectedNode = this.treeViewFtp.GetNodeAt(e.X, e.Y);
            }
        }
        /// <summary>
        /// Folders are ignored. A file is downloaded directly through FileSite.Download into the
        /// temp folder under its own name, bypassing the FM queue, and the copy is opened. FM.Clear
        /// still runs first.
        /// </summary>
        private void toolStripMenuTreePreview_Click(object sender, EventArgs e)
        {
            FM.Clear();

            if (treeViewFtp.SelectedNode != null && !Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
            {
                string remote = FM.FileSite.baseRemotePath + this.GetCurrentPath(treeViewFtp.SelectedNode.Parent) + treeViewFtp.SelectedNode.Text;
                DownloadUpload du = new DownloadUpload();
                du.RemotePath = remote;
                string tempPath = Path.GetTempPath();
                du.LocalPath = Path.Combine(tempPath, treeViewFtp.SelectedNode.Text);
                FM.FileSite.Download(du.LocalPath,du.RemotePath);
                Program.MainWindow.OpenFile(du.LocalPath);
            }
        }
        /// <summary>
        /// Hashes both files with the default HashAlgorithm and compares the hex text from
        /// BitConverter. Opening with FileShare.ReadWrite lets a file held open by another program
        /// still be read. A missing file throws, so callers check File.Exists first.
        /// </summary>
        public static bool CompareFile(string p_1, string p_2)
        {
            System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create();
            FileStream file1 = new FileStream(p_1, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] hashBytes1 = hash.ComputeHash(file1);
            file1.Close();
            FileStream file2 = new FileStream(p_2, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            byte[] hashBytes2 = hash.ComputeHash(file2);
            file2.Close();
            if (System.BitConverter.ToString(hashBytes1) == System.BitConverter.ToString(hashBytes2))
            {
                return true;
            }
            return false;
        }

        public void AllComplete(DownloadUpload du)
        {
            SetStatusText("完成:" + System.DateTime.Now.ToString());
        }
        /// <summary>
        /// Called for each finished transfer. The status shows the remote path for downloads and
        /// the local path for uploads. Only Compare items go further: their temp download is
        /// checked against the local copy.
        /// </summary>
        public void TreeCompare(DownloadUpload du)
        {
            if (du.IsDownload)
            {
                SetStatusText(du.RemotePath);
            }
            else
            {
                SetStatusText(du.LocalPath);
            }
            if (du.Type != DUType.Compare)
            {
                return;
            }
            // For a tree node, the local path is rebuilt from the node's position. If the files
            // differ, the node shows 7. If they match, it gets the extension icon of the temp
            // file, which has the same name as the node. If either file is missing, the waiting
            // image 8 set by the compare handler stays.
            if (du.Tag is TreeNode)
            {
                TreeNode node = (TreeNode)du.Tag;
                string local = new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(node.Parent)).LocalPath;
                local = local + node.Text;
                if (File.Exists(local) && File.Exists(du.LocalPath))
                {
                    if (!CompareFile(du.LocalPath, local))
                    {
                        node.ImageIndex = 7;
                        node.SelectedImageIndex = node.ImageIndex;
                    }
                    else
                    {
                        node.ImageIndex = GetImageIndex(du.LocalPath);
                        node.SelectedImageIndex = node.ImageIndex;
                    }
                }
            }
            else if (du.Tag is ListViewItem)
            {
                ListViewItem node = (ListViewItem)du.Tag;
                string local = node.Tag.ToString();
                if (File.Exists(local) && File.Exists(du.LocalPath) && CompareFile(du.LocalPath, local))
                {
                    node.Remove();
                }
            }
        }
        /// <summary>
        /// A file node shows the waiting image 8, and its remote copy is queued for download to the
        /// temp folder under the same name. For a folder, Expand may start LoadFile. Both loops
        /// cover only the children present when they run: the first sets the waiting image and the
        /// second queues each file. This handler always calls Start(), whatever OverWrite is.
        /// </summary>
        private void toolStripMenuTreeCompare_Click(object sender, EventArgs e)
        {
            FM.Clear();

            if (treeViewFtp.SelectedNode != null)
            {
                if (!Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    treeViewFtp.SelectedNode.ImageIndex = 8;
                    treeViewFtp.SelectedNode.SelectedImageIndex = 8;
                    string remote = FM.FileSite.baseRemotePath + this.GetCurrentPath(treeViewFtp.SelectedNode.Parent) + treeViewFtp.SelectedNode.Text;
                    DownloadUpload du = new DownloadUpload();
                    du.RemotePath = remote;
                    string tempPath = Path.GetTempPath();
                    du.LocalPath = Path.Combine(tempPath, treeViewFtp.SelectedNode.Text);
                    du.Tag = treeViewFtp.SelectedNode;
                    du.Type = DUType.Compare;
                    du.IsDownload = true;
                    FM.AddFile(du);
                }
                else
                {
                    treeViewFtp.SelectedNode.Expand();
                    string tempPath = Path.GetTempPath();
                    TreeNodeCollection tncol = treeViewFtp.SelectedNode.Nodes;
                    for (int i = 0; i < tncol.Count; i++)
                    {
                        TreeNode tn = tncol[i];
                        if (!Convert.ToBoolean(tn.Tag))
                        {
                            tn.ImageIndex = 8;
                        }
                    }
                    for (int i = 0; i < tncol.Count; i++)
                    {
                        TreeNode tn = tncol[i];
                        if (!Convert.ToBoolean(tn.Tag))
                        {
                            string remote = FM.FileSite.baseRemotePath + this.GetCurrentPath(tn.Parent) + tn.Text;

                            DownloadUpload du = new DownloadUpload();
                            du.RemotePath = remote;
                            du.LocalPath = Path.Combine(tempPath, tn.Text);
                            du.Tag = tn;
                            du.Type = DUType.Compare;
                            du.IsDownload = true;
                            FM.AddFile(du);
                        }
                    }
                }
                FM.Start();
            }
        }
        /// <summary>
        /// Flips OverWrite and mirrors it in the menu item's check mark.
        /// </summary>
        private void toolStripMenuTreeOut_Click(object sender, EventArgs e)
        {
            this.OverWrite = !OverWrite;
            toolStripMenuTreeOut.Checked = OverWrite;
        }
        /// <summary>
        /// Clearing the children leaves Count 0, which lets LoadFile list the folder again. File
        /// nodes are ignored.
        /// </summary>
        private void toolStripMenuTreeReload_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode != null)
            {
                if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
                {
                    treeViewFtp.SelectedNode.Nodes.Clear();
                    LoadFile(treeViewFtp.SelectedNode);
                }
            }
        }
        /// <summary>
        /// Opens FM's status list as a modal dialog. It is kept on top when the main window is in
        /// TopMode.
        /// </summary>
        private void toolStripStatusLabelDetail_Click(object sender, EventArgs e)
        {
            FtpStatusList fsl = new FtpStatusList(FM);
            if (Program.MainWindow.TopMode)
            {
                fsl.TopMost = true;
            }
            fsl.ShowDialog();
        }
        private void treeViewFtp_DoubleClick(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode != null)
            {
                OpenTree(treeViewFtp.SelectedNode);
            }
        }

        private void toolStripMenuTreeOpen_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode != null)
            {
                OpenTree(treeViewFtp.SelectedNode);
            }
        }
        /// <summary>
        /// For a folder, Args["mirror"] is set to 0 and an FtpList for the site is looked up. If
        /// none is active, one is opened and the lookup runs again. The local and remote panes then
        /// go to this folder; if still no list is found, nothing happens. For a file, the local
        /// path is passed to the main window's OpenFile, whether or not that file exists locally.
        /// </summary>
        private void OpenTree(TreeNode currentNode)
        {
            if (Convert.ToBoolean(currentNode.Tag))
            {
                Args["mirror"] = 0;
                FtpList fml = Program.MainWindow.ActiveFtpList(Args);
                if (fml == null)
                {
                    Program.MainWindow.OpenFtp(Args);
                }
                fml = Program.MainWindow.ActiveFtpList(Args);
                if (fml != null)
                {
                    fml.OpenLocal(new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(currentNode)).LocalPath);
                    fml.OpenRemote(FM.FileSite.baseRemotePath + GetCurrentPath(currentNode));
                    return;
                }
            }
            else
            {
                string localPath = new Uri(FM.FileSite.baseLocalPath + GetCurrentPath(currentNode.Parent)).LocalPath;
                localPath = localPath + currentNode.Text;
                Program.MainWindow.OpenFile(localPath);
            }
        }
        /// <summary>
        /// Locks only file nodes. The lock file "_index.lock" sits in the file's remote folder and
        /// holds one "name,ftpId" line per locked file. When the same name appears twice, the later
        /// line wins, and a line without a comma throws IndexOutOfRangeException. This site's ftpId
        /// is added only when the name has no entry yet, so a lock held by another id is kept. The
        /// whole file is then written back.
        /// </summary>
        private void lockToolStripMenuItem_Click(object sender, EventArgs e)
        {

            if (treeViewFtp.SelectedNode==null)
            {
                return;
            }
            if(Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
            {

                return;
            }
            string remotePath = FM.FileSite.baseRemotePath + GetCurrentPath(treeViewFtp.SelectedNode.Parent);
            FM.RemotePath = remotePath;
            string remoteLock = remotePath + "_index.lock";
            Dictionary<string,string> dic=new Dictionary<string,string>();
            string st = FM.FileSite.OpenLockFile(remoteLock);

            if (st != "")
            {
                string[] sa=st.Split(new char[]{'\r','\n'},StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in sa)
                {
                    string[] da=s.Split(',');
                    dic[da[0]] = da[1];
                }
            }
            if (!dic.ContainsKey(treeViewFtp.SelectedNode.Text))
            {
                dic.Add(treeViewFtp.SelectedNode.Text, FM.FileSite.ftpId);
            }

            StringBuilder sb=new StringBuilder();
            foreach(KeyValuePair<string,string> kv in dic){
                sb.Append(kv.Key);
                sb.Append(",");
                sb.Append(kv.Value);
                sb.Append("\r\n");
            }
            FM.FileSite.SaveLockFile(sb.ToString(), remoteLock);
        }

        /// <summary>
        /// Reads the same lock file as lockToolStripMenuItem_Click. An entry is removed only when
        /// it holds this site's ftpId, so locks held by others stay. The file is written back even
        /// when nothing changed, and it is written empty when no locks remain.
        /// </summary>
        private void unLockToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeViewFtp.SelectedNode == null)
            {
                return;
            }
            if (Convert.ToBoolean(treeViewFtp.SelectedNode.Tag))
            {

                return;
            }
            string remotePath = FM.FileSite.baseRemotePath + this.GetCurrentPath(treeViewFtp.SelectedNode.Parent);
            FM.RemotePath = remotePath;
            string remoteLock = remotePath + "_index.lock";
            Dictionary<string,string> dic=new Dictionary<string,string>();
            string st = FM.FileSite.OpenLockFile(remoteLock);
            if (st != "")
            {
                string[] sa = st.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string s in sa)
                {
                    string[] da = s.Split(',');
                    dic[da[0]] = da[1];
                }
            }
            if(dic.ContainsKey(treeViewFtp.SelectedNode.Text) && dic[treeViewFtp.SelectedNode.Text]==FM.FileSite.ftpId){
                dic.Remove(treeViewFtp.SelectedNode.Text);
            }

            StringBuilder sb=new StringBuilder();
            foreach(KeyValuePair<string,string> kv in dic){
                sb.Append(kv.Key);
                sb.Append(",");
                sb.Append(kv.Value);
                sb.Append("\r\n");
            }
            FM.FileSite.SaveLockFile(sb.ToString(), remoteLock);
        }
        #endregion

        #region 监控文件处理
        /// <summary>
        /// Each selected item is first set to image 1, then queued for upload. The remote path is
        /// the base remote path plus the part after the base local path, with '\' turned into '/'.
        /// For example, base "C:\site", file "C:\site\css\a.css" and remote "/www" give
        /// "/www/css/a.css". FM.Clear is not called first, unlike in the tree handlers.
        /// </summary>
        private void WatchUploadMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listView1.SelectedItems.Count; i++)
            {
                listView1.SelectedItems[i].ImageIndex = 1;

                string localPath = listView1.SelectedItems[i].Tag.ToString();
                DownloadUpload du = new DownloadUpload();
                du.IsDownload = false;
                du.IsDir = false;
                du.LocalPath = localPath;
                du.RemotePath = FM.FileSite.baseRemotePath + localPath.Substring(FM.FileSite.baseLocalPath.Length).Replace("\\", "/");
                FM.AddFile(du);
            }

            SetStatusText("");
            if (OverWrite)
            {
                FM.Start(3);
            }
            else
            {
                FM.Start();
            }
        }

        /// <summary>
        /// Goes from the last selected item down because each Remove shrinks SelectedItems.
        /// </summary>
        private void WatchRemoveMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = listView1.SelectedItems.Count-1; i >=0; i--)
            {
                listView1.SelectedItems[i].Remove();
            }
        }

        /// <summary>
        /// Opens the first selected item's full path, taken from its Tag.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            Program.MainWindow.OpenFile(listView1.SelectedItems[0].Tag.ToString());
        }

        /// <summary>
        /// Rebuilds the list from files written within the last 24 hours, not since midnight.
        /// Top-level files are taken without the "_history" filter. Files in subfolders are
        /// searched recursively and skipped when "_history" appears after the first character. Each
        /// match is inserted at index 0, so the list ends up in reverse order.
        /// </summary>
        private void findFileMenuItem_Click(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            DirectoryInfo root = new DirectoryInfo(FM.FileSite.baseLocalPath);
            FileInfo[] fileList = root.GetFiles("*.*", SearchOption.TopDirectoryOnly);
            DateTime nd = DateTime.Now;
            DateTime cd = nd.AddDays(-1);
            foreach (FileInfo fi in fileList)
            {
                if (fi.LastWriteTime > cd)
                {
                    ListViewItem liv = listView1.Items.Insert(0, fi.FullName, fi.FullName.Substring(FM.FileSite.baseLocalPath.Length), 0);
                    liv.SubItems.Add(fi.LastWriteTime.ToShortTimeString());
                    liv.Tag = fi.FullName;
                }
            }
            DirectoryInfo[] dirList = root.GetDirectories();
            foreach (DirectoryInfo di in dirList)
            {
                FileInfo[] fileList2 = di.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo fi in fileList2)
                {
                    if (fi.LastWriteTime > cd && fi.FullName.IndexOf("_history") <= 0)
                    {
                        ListViewItem liv = listView1.Items.Insert(0, fi.FullName, fi.FullName.Substring(FM.FileSite.baseLocalPath.Length), 0);
                        liv.SubItems.Add(fi.LastWriteTime.ToShortTimeString());
                        liv.Tag = fi.FullName;
                    }
                }
            }
        }

        /// <summary>
        /// Clicking the current sort column reverses its direction. Clicking another column starts
        /// it ascending. The list is then sorted right away.
        /// </summary>
        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // 确定点击了相同的列
            if (e.Column == this.lvwColumnSorter.SortColumn)
            {
                // 反转排序方向
                if (this.lvwColumnSorter.Order == SortOrder.Ascending)
                    this.lvwColumnSorter.Order = SortOrder.Descending;
                else
                    this.lvwColumnSorter.Order = SortOrder.Ascending;
            }
            else
            {
                // 设定排序列，默认为正向排序
                this.lvwColumnSorter.SortColumn = e.Column;
                this.lvwColumnSorter.Order = SortOrder.Ascending;
            }

            // 用新的排序方法对ListView排序
            this.listView1.Sort();
        }
        #endregion

        /// <summary>
        /// Selects every item, so a following upload or remove acts on the whole list.
        /// </summary>
        private void selectAllMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem li in listView1.Items)
            {
                li.Selected = true;
            }
        }

        /// <summary>
        /// Compares every item, not just the selected ones. Each remote copy downloads to
        /// "&lt;index&gt;.temp" in the temp folder, so items never share a temp file. TreeCompare
        /// then removes the items that match their remote copy.
        /// </summary>
        private void compareMenuItem_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < listView1.Items.Count; i++)
            {
                string localPath = listView1.Items[i].Tag.ToString();
                DownloadUpload du = new DownloadUpload();
                du.IsDownload = false;
                du.IsDir = false;
                string tempPath = Path.GetTempPath();
                du.LocalPath = Path.Combine(tempPath, i + ".temp");

                du.Tag = listView1.Items[i];
                du.Type = DUType.Compare;
                // Overrides the false set above, so each item is queued as a download.
                du.IsDownload = true;
                du.RemotePath = FM.FileSite.baseRemotePath + localPath.Substring(FM.FileSite.baseLocalPath.Length).Replace("\\", "/");
                FM.AddFile(du);
            }
            FM.Start();
        }
    }
}
