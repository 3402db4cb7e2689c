/*
 * Runs FTP jobs for one site. Create stores the connection settings and starting folders, AddFile
 * queues download, upload, compare or delete jobs, and Start runs the queue on one background
 * worker thread. The worker takes the head of FileList, runs it and only then removes it. A folder
 * job inserts its children right after itself, so a tree is walked depth-first in queue order.
 * Failed jobs go to ErrorList and their message goes to StatusChange. Every callback passes
 * through Raise, which runs it on the control picked by TakeContext on the thread that called
 * Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace Welneza
{
    /// <summary>
    /// 一个下载、上传、比较或删除任务
    /// </summary>
    public class DownloadUpload
    {
        public bool IsDownload;
        public bool IsDir;
        public string LocalPath;
        public string RemotePath;
        /// <summary>
        /// Copied unchanged to every child of a folder job; FtpCtrl never reads it otherwise.
        /// </summary>
        public object Tag;
        /// <summary>
        /// FtpCtrl checks only for Delete and Compare; any other value is handled as a plain
        /// transfer.
        /// </summary>
        public DUType Type;
    }

    /// <summary>
    /// 一次远程目录列表：Text 是目录，完成后 Fs 是内容；失败时 Fs 为 null，Text 是错误信息
    /// </summary>
    public class FtpCtrlList
    {
        public FileStruct[] Fs;
        public string Text;
        public object Tag;
    }

    /// <summary>
    /// 站点连接和传输队列。队列在后台线程执行，回调在调用 Start 的界面线程上触发。
    /// </summary>
    public class FtpCtrl
    {
        public FtpSite FileSite;
        /// <summary>
        /// 当前本地目录
        /// </summary>
        public string LocalPath = "";
        /// <summary>
        /// 当前网络目录
        /// </summary>
        public string RemotePath = "";
        /// <summary>
        /// 站点网址
        /// </summary>
        public string Url = "";
        /// <summary>
        /// 等待中的任务
        /// </summary>
        public List<DownloadUpload> FileList = new List<DownloadUpload>();
        /// <summary>
        /// 失败的任务
        /// </summary>
        public List<DownloadUpload> ErrorList = new List<DownloadUpload>();
        public FtpListComplete OnListComplete;
        public FtpFileComplete OnFileComplete;
        public FtpAllFileComplete OnAllFileComplete;
        public FtpStatusChange StatusChange;

        /// <summary>
        /// Non-null while a run is active. It is set and cleared under the FileList lock, so a
        /// second Start during a run starts no new thread, though it still resets overMode and
        /// stop.
        /// </summary>
        private Thread worker;
        /// <summary>
        /// Set by Stop. The worker reads it only between jobs, and it also suppresses
        /// OnAllFileComplete.
        /// </summary>
        private bool stop;
        /// <summary>
        /// 已存在文件的处理：0 逐个询问，3 全部覆盖，4 全部跳过
        /// </summary>
        private int overMode;
        /// <summary>
        /// A control of the UI thread that started the job; the callbacks run there through it.
        /// (Under Mono a thread's SynchronizationContext posts to the first UI thread of the process.)
        /// </summary>
        private Control context;

        /// <summary>
        /// Only stores settings; no connection is made here. local and remote go to the site as
        /// base paths, while openLocal and openRemote become the current folders.
        /// </summary>
        public void Create(string url, string ip, string user, string pass, bool passive, string local, string remote, string openLocal, string openRemote, bool safe, string id)
        {
            FileSite = new FtpSite(ip, user, pass, passive);
            FileSite.EnableSsl = safe;
            FileSite.baseLocalPath = local;
            FileSite.baseRemotePath = remote;
            FileSite.ftpId = id;
            Url = url;
            LocalPath = openLocal;
            RemotePath = openRemote;
        }

        /// <summary>
        /// 加入队列，目录在执行时展开
        /// </summary>
        public void AddFile(DownloadUpload du)
        {
            lock (FileList)
            {
                FileList.Add(du);
            }
        }

        public void Clear()
        {
            lock (FileList)
            {
                FileList.Clear();
                ErrorList.Clear();
            }
        }

        public void Start()
        {
            Start(0);
        }

        /// <summary>
        /// 执行队列，over 为 3 时覆盖已存在的文件不提示
        /// </summary>
        public void Start(int over)
        {
            overMode = over;
            stop = false;
            // Must run on the calling thread before the worker exists, because Raise uses the
            // control it picks.
            TakeContext();
            lock (FileList)
            {
                // A run already in progress takes the newly queued jobs itself, since it rereads
                // FileList before each job.
                if (worker != null)
                {
                    return;
                }
                worker = new Thread(Run);
                worker.IsBackground = true;
            }
            // Started outside the lock; the worker's first step takes the same lock.
            worker.Start();
        }

        /// <summary>
        /// 在后台列出目录 ctrlList.Text，并从 _index.lock 读入每个文件的锁定者
        /// </summary>
        public void Start(FtpCtrlList ctrlList)
        {
            TakeContext();
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    FileStruct[] fs = FileSite.List(ctrlList.Text);
                    // Ends the path with a slash so the lock file name joins cleanly, e.g. "/pub"
                    // gives "/pub/_index.lock".
                    string path = ctrlList.Text.EndsWith("/") ? ctrlList.Text : ctrlList.Text + "/";
                    if (Array.Exists(fs, f => f.Name == "_index.lock"))
                    {
                        Dictionary<string, string> locks = new Dictionary<string, string>();
                        // Each nonempty line is split on commas: the first field is a file name
                        // and the second its locker, e.g. "a.txt,user1". Lines without a comma are
                        // skipped, extra fields are ignored, and a later line for the same name
                        // wins.
                        foreach (string record in FileSite.OpenLockFile(path + "_index.lock").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            string[] kv = record.Split(',');
                            if (kv.Length > 1)
                            {
                                locks[kv[0]] = kv[1];
                            }
                        }
                        for (int i = 0; i < fs.Length; i++)
                        {
                            if (locks.ContainsKey(fs[i].Name))
                            {
                                // Only files named in the lock file get Lock set; the rest keep
                                // whatever List returned.
                                fs[i].Lock = locks[fs[i].Name];
                            }
                        }
                    }
                    ctrlList.Fs = fs;
                }
                catch (Exception ex)
                {
                    ctrlList.Fs = null;
                    ctrlList.Text = ex.Message;
                }
                // Raised on success and on failure alike.
                Raise(OnListComplete, ctrlList);
            });
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// 停止队列，当前文件完成后结束
        /// </summary>
        public void Stop()
        {
            // Also drops every queued job for good, but ErrorList is kept. The running job still
            // finishes, and its later Remove on the cleared list does nothing.
            stop = true;
            lock (FileList)
            {
                FileList.Clear();
            }
        }

        /// <summary>
        /// 在队列中删除远程目录及其内容
        /// </summary>
        public void DeleteDirectory(string remote)
        {
            DownloadUpload du = new DownloadUpload();
            du.IsDir = true;
            du.RemotePath = remote;
            du.Type = DUType.Delete;
            AddFile(du);
            // If a run is already active, this job waits behind the jobs queued before it.
            Start();
        }

        private void Run()
        {
            // Passed to OnAllFileComplete, giving it the last job's Tag and paths.
            DownloadUpload last = null;
            while (true)
            {
                DownloadUpload du;
                lock (FileList)
                {
                    // Clearing worker under the same lock that Start uses means any Start after
                    // this point creates a new thread.
                    if (stop || FileList.Count == 0)
                    {
                        worker = null;
                        break;
                    }
                    // The job stays in the list while it runs, so a folder job can find its own
                    // index when it inserts its children.
                    du = FileList[0];
                }
                try
                {
                    // OnFileComplete fires only when a file was actually transferred; folders,
                    // deletes and skipped files report nothing.
                    if (Execute(du))
                    {
                        Raise(OnFileComplete, du);
                    }
                }
                catch (Exception ex)
                {
                    lock (FileList)
                    {
                        ErrorList.Add(du);
                    }
                    // The failed job is still removed below, so one failure never blocks the rest
                    // of the queue.
                    Raise(StatusChange, ex.Message);
                }
                lock (FileList)
                {
                    FileList.Remove(du);
                }
                last = du;
            }
            // Not raised after Stop, and not raised when the queue was already empty when the run
            // began.
            if (last != null && !stop)
            {
                Raise(OnAllFileComplete, last);
            }
        }

        /// <summary>
        /// 执行一个任务，目录展开为其中的任务；传输了文件时返回 true
        /// </summary>
        private bool Execute(DownloadUpload du)
        {
            // Delete jobs are never expanded on the client: a folder delete is one
            // FileSite.DeleteDirectory call.
            if (du.Type == DUType.Delete)
            {
                if (du.IsDir)
                    FileSite.DeleteDirectory(du.RemotePath);
                else
                    FileSite.Delete(du.RemotePath);
                return false;
            }
            if (du.IsDir)
            {
                // E.g. RemotePath "/site/img" lists "/site/img/", and its children get
                // "/site/img/a.png" or "/site/img/sub/".
                string remote = du.RemotePath.EndsWith("/") ? du.RemotePath : du.RemotePath + "/";
                List<DownloadUpload> children = new List<DownloadUpload>();
                if (du.IsDownload)
                {
                    // Created before listing; CreateDirectory does nothing if the folder already
                    // exists.
                    Directory.CreateDirectory(du.LocalPath);
                    foreach (FileStruct f in FileSite.List(remote))
                    {
                        children.Add(Child(du, f.Name, f.IsDirectory, remote));
                    }
                }
                else
                {
                    try
                    {
                        FileSite.MakeDir(remote);
                    }
                    catch (WebException)
                    {
                        // 目录已存在
                    }
                    DirectoryInfo dir = new DirectoryInfo(du.LocalPath);
                    // Subfolders are queued before files, so an upload walks each subtree before
                    // it sends the files beside it.
                    foreach (DirectoryInfo d in dir.GetDirectories())
                    {
                        children.Add(Child(du, d.Name, true, remote));
                    }
                    foreach (FileInfo f in dir.GetFiles())
                    {
                        children.Add(Child(du, f.Name, false, remote));
                    }
                }
                lock (FileList)
                {
                    FileList.InsertRange(FileList.IndexOf(du) + 1, children);
                }
                return false;
            }
            if (du.IsDownload)
            {
                // Compare downloads always overwrite the local file without asking; other
                // downloads ask only when the local file exists.
                if (du.Type != DUType.Compare && File.Exists(du.LocalPath) && !OverWrite(du))
                {
                    return false;
                }
                FileSite.Download(du.LocalPath, du.RemotePath);
            }
            else
            {
                long size;
                DateTime time;
                // Only the true or false result of GetFileInfo matters here; the size and time it
                // returns are not compared.
                if (FileSite.GetFileInfo(du.RemotePath, out size, out time) && !OverWrite(du))
                {
                    return false;
                }
                FileSite.Upload(du.LocalPath, du.RemotePath);
            }
            return true;
        }

        private static DownloadUpload Child(DownloadUpload parent, string name, bool isDir, string remote)
        {
            DownloadUpload du = new DownloadUpload();
            du.IsDownload = parent.IsDownload;
            du.IsDir = isDir;
            du.LocalPath = Path.Combine(parent.LocalPath, name);
            // Folder children end in "/" so that their own expansion adds no second slash.
            du.RemotePath = remote + name + (isDir ? "/" : "");
            du.Type = parent.Type;
            du.Tag = parent.Tag;
            return du;
        }

        /// <summary>
        /// 询问是否覆盖已存在的文件：1 覆盖，2 跳过，3 全部覆盖，4 全部跳过
        /// </summary>
        private bool OverWrite(DownloadUpload du)
        {
            // Asks on the UI thread through MainWindow.Invoke, which blocks the worker until the
            // user answers. Answers 3 and 4 stay in force for the rest of the run.
            if (overMode == 0)
            {
                int index = (int)Program.MainWindow.Invoke(new MainForm.CallShowTips(Program.MainWindow.ShowTips), du);
                if (index == 3 || index == 4)
                {
                    overMode = index;
                }
                return index == 1 || index == 3;
            }
            // Any stored mode other than 3, including 4, skips the file.
            return overMode == 3;
        }

        /// <summary>
        /// Called on the starting thread: a UI thread that the context does not belong to gets a
        /// control of its own for the callbacks.
        /// </summary>
        private void TakeContext()
        {
            // A new control is made only on a thread with a SynchronizationContext. A worker
            // thread that calls Start keeps the previous context.
            if (SynchronizationContext.Current != null && (context == null || context.InvokeRequired))
            {
                context = new Control();
                context.CreateControl();
            }
        }

        /// <summary>
        /// 在界面线程上执行回调
        /// </summary>
        private void Raise(Delegate callback, object arg)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                // Invoke blocks the worker until the callback has finished on the UI thread. With
                // no context, the callback runs on the worker itself. Exceptions thrown by the
                // callback are swallowed as well.
                if (context != null)
                    context.Invoke(new MethodInvoker(delegate { callback.DynamicInvoke(arg); }));
                else
                    callback.DynamicInvoke(arg);
            }
            catch (Exception)
            {
                // 窗口已关闭
            }
        }
    }
}
