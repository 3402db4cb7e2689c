/*
 * Drives the running program's FTP windows against the FtpServer fixture. Each test puts remote
 * files straight into the server root and local files into a temp folder, then calls form handlers
 * by name inside ui.UI on the program's thread. Listings and transfers finish through callbacks on
 * that same thread, so Until pumps messages with Application.DoEvents while it waits. Site builds
 * the Hashtable that OpenFtp takes, and Open returns the FtpList or FtpTree the main form made for
 * it. The last tests cover ftp.xml loading, the site manager, encrypted site fields and
 * list-record parsing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Welneza;
using Xunit;

namespace WELVINIA.Tests
{
    /// <summary>
    /// FtpList, FtpTree and the Sites menu of the running program against the pyftpdlib
    /// test server, driven through their own handlers on the program's UI thread.
    /// </summary>
    [Collection("Welneza")]
    public class FtpTests : IClassFixture<FtpServer>
    {
        private readonly WelnezaUi ui;
        private readonly FtpServer server;

        public FtpTests(WelnezaUi ui, FtpServer server)
        {
            this.ui = ui;
            this.server = server;
        }

        /// <summary>
        /// On the UI thread: pumps its messages (FtpCtrl's callbacks) until the condition holds.
        /// </summary>
        private static bool Until(Func<bool> condition)
        {
            // Waits up to 30 seconds. It returns false instead of throwing, so each caller's
            // Assert.True shows which wait failed.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    return false;
                }
                // DoEvents runs the queued callbacks, and the 20 ms sleep keeps the loop from
                // spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return true;
        }

        private static void Click(object target, string handler)
        {
            // The handler is called with a null sender and EventArgs.Empty, as a click would.
            WelnezaUi.Call(target, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the site as the Sites menu does (a list, or the mirror tree when mirror is 1).
        /// </summary>
        private T Open<T>(Hashtable site) where T : Form
        {
            ui.Main.OpenFtp(site);
            // Both windows are cast through Form because the two branches return different types.
            return (T)(typeof(T) == typeof(FtpList) ? (Form)ui.Main.ActiveFtpList(site) : ui.Main.ActiveFtpTree(site));
        }

        private Hashtable Site(string local, string remote, string id)
        {
            Hashtable site = new Hashtable();
            site["name"] = "test";
            site["url"] = "http://127.0.0.1/";
            site["ip"] = server.Address;
            site["user"] = FtpServer.User;
            site["password"] = FtpServer.Password;
            site["pass"] = "1";
            site["local"] = local;
            site["remote"] = remote;
            // id is the owner name the lock handler writes into _index.lock.
            site["id"] = id;
            return site;
        }

        private static string[] Names(ListView list)
        {
            return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
        }

        private static void Select(ListView list, params string[] names)
        {
            foreach (ListViewItem item in list.Items)
            {
                // Every item's selection is set, so items left unnamed are deselected.
                item.Selected = names.Contains(item.Text);
            }
        }

        [Fact]
        public void FtpListListsRemoteFolderAndUploadsAndDownloadsThroughTheQueue()
        {
            string local;
            string remote = server.NewFolder(out local);
            Directory.CreateDirectory(server.Remote(remote + "rdir"));
            File.WriteAllText(server.Remote(remote + "rdir/r.txt"), "r");
            File.WriteAllText(server.Remote(remote + "down.txt"), "down");
            Directory.CreateDirectory(local + "ldir");
            File.WriteAllText(local + "ldir/l.txt", "l");
            File.WriteAllText(local + "up.txt", "up");

            ui.UI(delegate
            {
                FtpList list = Open<FtpList>(Site(local, remote, "u1"));
                ListView ftp = WelnezaUi.Field<ListView>(list, "listFtp");
                ListView loc = WelnezaUi.Field<ListView>(list, "listLocal");

                // folders before files, the local pane lists the local folder
                Assert.True(Until(() => ftp.Items.Count == 2));
                Assert.Equal(new[] { "rdir", "down.txt" }, Names(ftp));
                Assert.Equal(new[] { "ldir", "up.txt" }, Names(loc));

                Select(loc, "ldir", "up.txt");
                Click(list, "menuLocalUpload_Click");
                // Uploading a folder and a file grows the remote list from 2 to 4 once the queue
                // has finished and the list is reloaded.
                Assert.True(Until(() => ftp.Items.Count == 4));
                Assert.Equal("l", File.ReadAllText(server.Remote(remote + "ldir/l.txt")));
                Assert.Equal("up", File.ReadAllText(server.Remote(remote + "up.txt")));

                Select(ftp, "rdir", "down.txt");
                Click(list, "menuFtpDownload_Click");
                // The download mirrors the upload: a folder and a file bring the local pane to 4.
                Assert.True(Until(() => loc.Items.Count == 4));
                Assert.Equal("r", File.ReadAllText(local + "rdir/r.txt"));
                Assert.Equal("down", File.ReadAllText(local + "down.txt"));
                // An empty FM.ErrorList means no queued transfer failed.
                Assert.Empty(list.FM.ErrorList);
            });
        }

        [Fact]
        public void FtpListShowsTheServerErrorForAMissingFolder()
        {
            string local;
            string remote = server.NewFolder(out local);
            ui.UI(delegate
            {
                FtpList list = Open<FtpList>(Site(local, remote, "u1"));
                ToolStripStatusLabel status = WelnezaUi.Field<ToolStripStatusLabel>(list, "toolStripStatusLabel1");
                // The status is cleared first, so the wait only ends on a new message.
                status.Text = "";
                list.OpenRemote(remote + "missing/");
                Assert.True(Until(() => status.Text != ""));
                // The status shows the server's 550 reply and the remote list stays empty.
                Assert.Contains("550", status.Text);
                Assert.Empty(WelnezaUi.Field<ListView>(list, "listFtp").Items);
            });
        }

        [Fact]
        public void ALockIsSetReadBackAndOnlyItsOwnerUnlocksIt()
        {
            string local;
            string remote = server.NewFolder(out local);
            File.WriteAllText(server.Remote(remote + "a.txt"), "a");
            File.WriteAllText(server.Remote(remote + "b.txt"), "b");

            ui.UI(delegate
            {
                FtpList list = Open<FtpList>(Site(local, remote, "u1"));
                ListView ftp = WelnezaUi.Field<ListView>(list, "listFtp");
                Assert.True(Until(() => ftp.Items.Count == 2));

                Select(ftp, "a.txt");
                Click(list, "lockToolStripMenuItem_Click");
                // The lock file is checked right after the click, without waiting. Its line is
                // "name,owner" followed by CRLF.
                Assert.Equal("a.txt,u1\r\n", File.ReadAllText(server.Remote(remote + "_index.lock")));
                // The new _index.lock file shows up in the listing as a third item.
                Assert.True(Until(() => ftp.Items.Count == 3));
                // the listing reads the owner back into the lock column
                Func<string, string> owner = name => ftp.Items.Cast<ListViewItem>().Where(i => i.Text == name).Select(i => i.SubItems[3].Text).FirstOrDefault();
                // SubItems[3] is the lock column; a file without a lock shows "" there.
                Assert.True(Until(() => owner("a.txt") == "u1"));
                Assert.Equal("", owner("b.txt"));

                // With ftpId set to u2, unlock acts for another owner and leaves the lock line in
                // place.
                list.FM.FileSite.ftpId = "u2";
                Select(ftp, "a.txt");
                Click(list, "unlockToolStripMenuItem_Click");
                Assert.Equal("a.txt,u1\r\n", File.ReadAllText(server.Remote(remote + "_index.lock")));
                Assert.True(Until(() => ftp.Items.Count == 3));

                list.FM.FileSite.ftpId = "u1";
                Select(ftp, "a.txt");
                Click(list, "unlockToolStripMenuItem_Click");
                // Only the owner's unlock removes the line, leaving the file empty.
                Assert.Equal("", File.ReadAllText(server.Remote(remote + "_index.lock")));
            });
        }

        [Fact]
        public void FtpTreeComparesALocalAndARemoteFolder()
        {
            string local;
            string remote = server.NewFolder(out local);
            // The fixture covers each state once: folders on both sides or one side only, equal
            // and differing files, a file locked by u2, and files on one side only.
            Directory.CreateDirectory(local + "both");
            Directory.CreateDirectory(server.Remote(remote + "both"));
            Directory.CreateDirectory(local + "lonly");
            Directory.CreateDirectory(server.Remote(remote + "ronly"));
            File.WriteAllText(local + "same.txt", "same");
            File.WriteAllText(server.Remote(remote + "same.txt"), "same");
            File.WriteAllText(local + "diff.txt", "local");
            File.WriteAllText(server.Remote(remote + "diff.txt"), "remote");
            File.WriteAllText(local + "locked.txt", "x");
            File.WriteAllText(server.Remote(remote + "locked.txt"), "x");
            File.WriteAllText(local + "lfile.txt", "l");
            File.WriteAllText(server.Remote(remote + "rfile.txt"), "r");
            File.WriteAllText(server.Remote(remote + "_index.lock"), "locked.txt,u2\r\n");

            ui.UI(delegate
            {
                Hashtable site = Site(local, remote, "u1");
                site["mirror"] = "1";
                FtpTree tree = Open<FtpTree>(site);
                TreeView view = WelnezaUi.Field<TreeView>(tree, "treeViewFtp");
                // Waits until the root node exists and holds more than one child.
                Assert.True(Until(() => view.Nodes.Count == 1 && view.Nodes[0].Nodes.Count > 1));
                TreeNode root = view.Nodes[0];
                Func<string, int> icon = name => root.Nodes.Cast<TreeNode>().First(n => n.Text == name).ImageIndex;
                ImageList images = WelnezaUi.Field<ImageList>(tree, "imageFtp");
                // Files present on both sides keep their extension icon, while states use the
                // first ten images.
                int txt = images.Images.IndexOfKey(".txt");
                // the ten state images can be told apart
                Assert.Equal(10, Enumerable.Range(0, 10).Select(i => ((System.Drawing.Bitmap)images.Images[i]).GetPixel(8, 8)).Distinct().Count());

                // Expected indexes: 6 for a folder on both sides, 3 local only, 2 remote only, 5
                // local file only, 4 remote file only, 9 locked by another owner.
                Assert.Equal(6, icon("both"));
                Assert.Equal(3, icon("lonly"));
                Assert.Equal(2, icon("ronly"));
                Assert.Equal(5, icon("lfile.txt"));
                Assert.Equal(4, icon("rfile.txt"));
                Assert.Equal(9, icon("locked.txt"));
                Assert.Equal(txt, icon("same.txt"));
                // Before the compare, same.txt and diff.txt look alike because their contents have
                // not been read yet.
                Assert.Equal(txt, icon("diff.txt"));

                // compare files downloads each remote file of the folder and marks the ones that differ
                view.SelectedNode = root;
                Click(tree, "toolStripMenuTreeCompare_Click");
                // After the compare, diff.txt gets image 7 while same.txt keeps the extension
                // icon.
                Assert.True(Until(() => icon("diff.txt") == 7 && icon("same.txt") == txt));
            });
        }

        [Fact]
        public void TheSitesMenuListsFtpXmlSitesAndOpensOnePassiveWithItsLockOwner()
        {
            string local;
            string remote = server.NewFolder(out local);
            // safe and mirror left out: the site still loads
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ftp.xml",
                "<x><site name=\"menu\" url=\"http://127.0.0.1/menu/\" ip=\"" + server.Address + "\" user=\"" + FtpServer.User
                + "\" password=\"" + FtpServer.Password + "\" passive=\"1\" local=\"" + local + "\" remote=\"" + remote + "\" key=\"\" id=\"owner1\" /></x>");

            ui.UI(delegate
            {
                ToolStripDropDownButton sites = WelnezaUi.Field<ToolStripDropDownButton>(ui.Main, "toolStripButtonSite");
                // LoadSite rebuilds the drop-down from the file just written.
                WelnezaUi.Call(ui.Main, "LoadSite", sites.DropDownItems);
                ToolStripMenuItem site = sites.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "menu");
                // The site entry's first sub-item opens the site.
                site.DropDownItems[0].PerformClick();

                // The newly opened FtpList is the Tag of the selected tab.
                FtpList list = (FtpList)ui.Tabs.SelectedTab.Tag;
                Assert.True(list.FM.FileSite.Passive);
                Assert.Equal("owner1", list.FM.FileSite.ftpId);
                // ftpURI holds only the server address; the remote folder is kept separately in
                // RemotePath.
                Assert.Equal("ftp://" + server.Address + "/", list.FM.FileSite.ftpURI);
                Assert.Equal(remote, list.FM.RemotePath);
            });
        }

        [Fact]
        public void TheSiteManagerWritesASiteToFtpXmlThatTheSitesMenuThenLists()
        {
            // An empty site list, so "managed" can only come from the site manager.
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ftp.xml", "<x></x>");
            ui.UI(delegate
            {
                Hashtable site = Site("/tmp/", "/", "u9");
                site["name"] = "managed";
                // The dialog is never shown; using disposes it after its OK handler has run.
                using (FtpOption option = new FtpOption())
                {
                    option.SetSite(site);
                    Click(option, "buttonOK_Click");
                    Assert.Equal(DialogResult.OK, option.DialogResult);
                    Assert.Equal("1", option.SiteArgs["pass"]);
                }
                ToolStripDropDownButton sites = WelnezaUi.Field<ToolStripDropDownButton>(ui.Main, "toolStripButtonSite");
                WelnezaUi.Call(ui.Main, "LoadSite", sites.DropDownItems);
                // The Tag of the entry's first sub-item holds the site's Hashtable as read back
                // from ftp.xml.
                Hashtable loaded = (Hashtable)sites.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "managed").DropDownItems[0].Tag;
                Assert.Equal("1", loaded["pass"]);
                Assert.Equal("u9", loaded["id"]);
                Assert.Equal(server.Address, loaded["ip"]);
            });
        }

        [Fact]
        public void OpenCurrentSiteOpensTheAddressFolderWithTheDecryptedRemotePath()
        {
            string local;
            string remote = server.NewFolder(out local);
            Directory.CreateDirectory(local + "sub");
            string key = "k3y4site";
            // ip, user, password and remote are encrypted with EncryptDES, and the key sits in the
            // site's key attribute for the program to decrypt them.
            Func<string, string> enc = v => WELVINIA.WELVINIASecurity.EncryptDES(v, key);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ftp.xml",
                "<x><site name=\"crypt\" url=\"http://127.0.0.1/crypt/\" ip=\"" + enc(server.Address) + "\" user=\"" + enc(FtpServer.User)
                + "\" password=\"" + enc(FtpServer.Password) + "\" passive=\"1\" safe=\"0\" mirror=\"0\" local=\"" + local + "\" remote=\"" + enc(remote)
                + "\" key=\"" + key + "\" id=\"u1\" /></x>");

            ui.UI(delegate
            {
                WelnezaUi.Call(ui.Main, "LoadSite", WelnezaUi.Field<ToolStripDropDownButton>(ui.Main, "toolStripButtonSite").DropDownItems);
                // The address is the site url plus "sub/a.htm". The program keeps the folder
                // "sub/", appends it to both the remote and the local path, and drops the file
                // name.
                WelnezaUi.Field<ToolStripComboBox>(ui.Main, "toolStripComboBoxAddress").Text = "http://127.0.0.1/crypt/sub/a.htm";
                Click(ui.Main, "MenuItemOpenFtp_Click");

                FtpList list = (FtpList)ui.Tabs.SelectedTab.Tag;
                Assert.Equal("ftp://" + server.Address + "/", list.FM.FileSite.ftpURI);
                Assert.Equal(remote + "sub/", list.FM.RemotePath);
                Assert.Equal(local + "sub/", list.FM.LocalPath);
            });
        }

        [Fact]
        public void ListRecordsParseInUnixAndWindowsStyle()
        {
            FileStruct f;
            // In a Unix-style record the name may contain a space, and a year column gives a date
            // at midnight.
            Assert.True(FtpSite.ParseRecord("drwxr-xr-x   2 web  staff     4096 Mar  5  2024 my docs", out f));
            Assert.True(f.IsDirectory);
            Assert.Equal("my docs", f.Name);
            Assert.Equal(new DateTime(2024, 3, 5), f.CreateTime);
            // The time form has no year, so only the name and the file type are checked.
            Assert.True(FtpSite.ParseRecord("-rw-r--r--   1 web  staff      120 Mar  5 09:30 a.txt", out f));
            Assert.False(f.IsDirectory);
            Assert.Equal("a.txt", f.Name);
            // In a Windows-style record, <DIR> marks a folder and a PM time is read on the 24-hour
            // clock, so 09:30PM becomes 21:30.
            Assert.True(FtpSite.ParseRecord("03-05-24  09:30PM       <DIR>          css", out f));
            Assert.True(f.IsDirectory);
            Assert.Equal("css", f.Name);
            Assert.Equal(new DateTime(2024, 3, 5, 21, 30, 0), f.CreateTime);
            Assert.True(FtpSite.ParseRecord("03-05-24  09:30AM                  120 index.html", out f));
            Assert.False(f.IsDirectory);
            Assert.Equal("index.html", f.Name);
            // A "total" summary line is not a record, so ParseRecord returns false.
            Assert.False(FtpSite.ParseRecord("total 8", out f));
        }
    }
}
