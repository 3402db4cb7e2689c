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
    /// FtpList and FtpTree against the pyftpdlib test server, driven through their own handlers.
    /// </summary>
    [Collection("ftp")]
    public class FtpTests
    {
        private readonly FtpServer server;

        public FtpTests(FtpServer server)
        {
            this.server = server;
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

            FormsThread.Run(delegate
            {
                using (Form host = new Form())
                {
                    FtpList list = new FtpList();
                    list.SetSite(Site(local, remote, "u1"));
                    host.Controls.Add(list);
                    list.Show();
                    host.Show();
                    ListView ftp = FormsThread.Field<ListView>(list, "listFtp");
                    ListView loc = FormsThread.Field<ListView>(list, "listLocal");

                    // folders before files, the local pane lists the local folder
                    Assert.True(FormsThread.Until(() => ftp.Items.Count == 2));
                    Assert.Equal(new[] { "rdir", "down.txt" }, Names(ftp));
                    Assert.Equal(new[] { "ldir", "up.txt" }, Names(loc));

                    Select(loc, "ldir", "up.txt");
                    FormsThread.Click(list, "menuLocalUpload_Click");
                    Assert.True(FormsThread.Until(() => ftp.Items.Count == 4));
                    Assert.Equal("l", File.ReadAllText(server.Remote(remote + "ldir/l.txt")));
                    Assert.Equal("up", File.ReadAllText(server.Remote(remote + "up.txt")));

                    Select(ftp, "rdir", "down.txt");
                    FormsThread.Click(list, "menuFtpDownload_Click");
                    Assert.True(FormsThread.Until(() => loc.Items.Count == 4));
                    Assert.Equal("r", File.ReadAllText(local + "rdir/r.txt"));
                    Assert.Equal("down", File.ReadAllText(local + "down.txt"));
                    Assert.Empty(list.FM.ErrorList);
                }
            });
        }

        [Fact]
        public void FtpListShowsTheServerErrorForAMissingFolder()
        {
            string local;
            string remote = server.NewFolder(out local);
            FormsThread.Run(delegate
            {
                using (Form host = new Form())
                {
                    FtpList list = new FtpList();
                    list.SetSite(Site(local, remote, "u1"));
                    host.Controls.Add(list);
                    list.Show();
                    host.Show();
                    ToolStripStatusLabel status = FormsThread.Field<ToolStripStatusLabel>(list, "toolStripStatusLabel1");
                    status.Text = "";
                    list.OpenRemote(remote + "missing/");
                    Assert.True(FormsThread.Until(() => status.Text != ""));
                    Assert.Contains("550", status.Text);
                    Assert.Empty(FormsThread.Field<ListView>(list, "listFtp").Items);
                }
            });
        }

        [Fact]
        public void ALockIsSetReadBackAndOnlyItsOwnerUnlocksIt()
        {
            string local;
            string remote = server.NewFolder(out local);
            File.WriteAllText(server.Remote(remote + "a.txt"), "a");
            File.WriteAllText(server.Remote(remote + "b.txt"), "b");

            FormsThread.Run(delegate
            {
                using (Form host = new Form())
                {
                    FtpList list = new FtpList();
                    list.SetSite(Site(local, remote, "u1"));
                    host.Controls.Add(list);
                    list.Show();
                    host.Show();
                    ListView ftp = FormsThread.Field<ListView>(list, "listFtp");
                    Assert.True(FormsThread.Until(() => ftp.Items.Count == 2));

                    Select(ftp, "a.txt");
                    FormsThread.Click(list, "lockToolStripMenuItem_Click");
                    Assert.Equal("a.txt,u1\r\n", File.ReadAllText(server.Remote(remote + "_index.lock")));
                    Assert.True(FormsThread.Until(() => ftp.Items.Count == 3));
                    // the listing reads the owner back into the lock column
                    Func<string, string> owner = name => ftp.Items.Cast<ListViewItem>().Where(i => i.Text == name).Select(i => i.SubItems[3].Text).FirstOrDefault();
                    Assert.True(FormsThread.Until(() => owner("a.txt") == "u1"));
                    Assert.Equal("", owner("b.txt"));

                    list.FM.FileSite.ftpId = "u2";
                    Select(ftp, "a.txt");
                    FormsThread.Click(list, "unlockToolStripMenuItem_Click");
                    Assert.Equal("a.txt,u1\r\n", File.ReadAllText(server.Remote(remote + "_index.lock")));
                    Assert.True(FormsThread.Until(() => ftp.Items.Count == 3));

                    list.FM.FileSite.ftpId = "u1";
                    Select(ftp, "a.txt");
                    FormsThread.Click(list, "unlockToolStripMenuItem_Click");
                    Assert.Equal("", File.ReadAllText(server.Remote(remote + "_index.lock")));
                }
            });
        }

        [Fact]
        public void FtpTreeComparesALocalAndARemoteFolder()
        {
            string local;
            string remote = server.NewFolder(out local);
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

            FormsThread.Run(delegate
            {
                using (Form host = new Form())
                {
                    FtpTree tree = new FtpTree();
                    tree.SetSite(Site(local, remote, "u1"));
                    host.Controls.Add(tree);
                    tree.Show();
                    host.Show();
                    TreeView view = FormsThread.Field<TreeView>(tree, "treeViewFtp");
                    Assert.True(FormsThread.Until(() => view.Nodes.Count == 1 && view.Nodes[0].Nodes.Count > 1));
                    TreeNode root = view.Nodes[0];
                    Func<string, int> icon = name => root.Nodes.Cast<TreeNode>().First(n => n.Text == name).ImageIndex;
                    int txt = FormsThread.Field<ImageList>(tree, "imageFtp").Images.IndexOfKey(".txt");

                    Assert.Equal(6, icon("both"));
                    Assert.Equal(3, icon("lonly"));
                    Assert.Equal(2, icon("ronly"));
                    Assert.Equal(5, icon("lfile.txt"));
                    Assert.Equal(4, icon("rfile.txt"));
                    Assert.Equal(9, icon("locked.txt"));
                    Assert.Equal(txt, icon("same.txt"));
                    Assert.Equal(txt, icon("diff.txt"));

                    // compare files downloads each remote file of the folder and marks the ones that differ
                    view.SelectedNode = root;
                    FormsThread.Click(tree, "toolStripMenuTreeCompare_Click");
                    Assert.True(FormsThread.Until(() => icon("diff.txt") == 7 && icon("same.txt") == txt));
                }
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

            FormsThread.Run(delegate
            {
                using (MainForm main = new MainForm())
                {
                    ToolStripDropDownButton sites = FormsThread.Field<ToolStripDropDownButton>(main, "toolStripButtonSite");
                    typeof(MainForm).GetMethod("LoadSite", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(main, new object[] { sites.DropDownItems });
                    ToolStripMenuItem site = sites.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "menu");
                    site.DropDownItems[0].PerformClick();

                    TabControl tabs = FormsThread.Field<TabControl>(main, "tabControlMain");
                    FtpList list = (FtpList)tabs.SelectedTab.Tag;
                    Assert.True(list.FM.FileSite.Passive);
                    Assert.Equal("owner1", list.FM.FileSite.ftpId);
                    Assert.Equal("ftp://" + server.Address + "/", list.FM.FileSite.ftpURI);
                    Assert.Equal(remote, list.FM.RemotePath);
                }
            });
        }

        [Fact]
        public void TheSiteManagerWritesASiteToFtpXmlThatTheSitesMenuThenLists()
        {
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ftp.xml", "<x></x>");
            FormsThread.Run(delegate
            {
                Hashtable site = Site("/tmp/", "/", "u9");
                site["name"] = "managed";
                using (FtpOption option = new FtpOption())
                {
                    option.SetSite(site);
                    FormsThread.Click(option, "buttonOK_Click");
                    Assert.Equal(DialogResult.OK, option.DialogResult);
                    Assert.Equal("1", option.SiteArgs["pass"]);
                }
                using (MainForm main = new MainForm())
                {
                    ToolStripDropDownButton sites = FormsThread.Field<ToolStripDropDownButton>(main, "toolStripButtonSite");
                    typeof(MainForm).GetMethod("LoadSite", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                        .Invoke(main, new object[] { sites.DropDownItems });
                    Hashtable loaded = (Hashtable)sites.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text == "managed").DropDownItems[0].Tag;
                    Assert.Equal("1", loaded["pass"]);
                    Assert.Equal("u9", loaded["id"]);
                    Assert.Equal(server.Address, loaded["ip"]);
                }
            });
        }

        [Fact]
        public void OpenCurrentSiteOpensTheAddressFolderWithTheDecryptedRemotePath()
        {
            string local;
            string remote = server.NewFolder(out local);
            Directory.CreateDirectory(local + "sub");
            string key = "k3y4site";
            Func<string, string> enc = v => WELVINIA.WELVINIASecurity.EncryptDES(v, key);
            File.WriteAllText(AppDomain.CurrentDomain.BaseDirectory + "ftp.xml",
                "<x><site name=\"crypt\" url=\"http://127.0.0.1/crypt/\" ip=\"" + enc(server.Address) + "\" user=\"" + enc(FtpServer.User)
                + "\" password=\"" + enc(FtpServer.Password) + "\" passive=\"1\" safe=\"0\" mirror=\"0\" local=\"" + local + "\" remote=\"" + enc(remote)
                + "\" key=\"" + key + "\" id=\"u1\" /></x>");

            FormsThread.Run(delegate
            {
                using (MainForm main = new MainForm())
                {
                    FormsThread.Field<ToolStripComboBox>(main, "toolStripComboBoxAddress").Text = "http://127.0.0.1/crypt/sub/a.htm";
                    FormsThread.Click(main, "MenuItemOpenFtp_Click");

                    FtpList list = (FtpList)FormsThread.Field<TabControl>(main, "tabControlMain").SelectedTab.Tag;
                    Assert.Equal("ftp://" + server.Address + "/", list.FM.FileSite.ftpURI);
                    Assert.Equal(remote + "sub/", list.FM.RemotePath);
                    Assert.Equal(local + "sub/", list.FM.LocalPath);
                }
            });
        }

        [Fact]
        public void ListRecordsParseInUnixAndWindowsStyle()
        {
            FileStruct f;
            Assert.True(FtpSite.ParseRecord("drwxr-xr-x   2 web  staff     4096 Mar  5  2024 my docs", out f));
            Assert.True(f.IsDirectory);
            Assert.Equal("my docs", f.Name);
            Assert.Equal(new DateTime(2024, 3, 5), f.CreateTime);
            Assert.True(FtpSite.ParseRecord("-rw-r--r--   1 web  staff      120 Mar  5 09:30 a.txt", out f));
            Assert.False(f.IsDirectory);
            Assert.Equal("a.txt", f.Name);
            Assert.True(FtpSite.ParseRecord("03-05-24  09:30PM       <DIR>          css", out f));
            Assert.True(f.IsDirectory);
            Assert.Equal("css", f.Name);
            Assert.Equal(new DateTime(2024, 3, 5, 21, 30, 0), f.CreateTime);
            Assert.True(FtpSite.ParseRecord("03-05-24  09:30AM                  120 index.html", out f));
            Assert.False(f.IsDirectory);
            Assert.Equal("index.html", f.Name);
            Assert.False(FtpSite.ParseRecord("total 8", out f));
        }
    }
}
