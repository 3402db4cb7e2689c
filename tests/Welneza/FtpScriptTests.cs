/*
 * Runs a script that uses the ftp class against the FtpServer fixture and checks the results both
 * in the script's variables and on disk. Run sets up an app folder and a WELVINIAEnviron the way
 * ScriptHost.Run does, but returns the shell's variables so each call's return value can be read.
 * Being in the Welneza collection with a WelnezaUi argument means the running program has already
 * registered the script classes before any script runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using WELVINIA;
using WELVINIAClass;
using Xunit;

namespace WELVINIA.Tests
{
    /// <summary>
    /// The script class ftp against the test server.
    /// </summary>
    [Collection("Welneza")]
    public class FtpScriptTests : IClassFixture<FtpServer>
    {
        private readonly FtpServer server;

        // The running program (WelnezaUi) has registered the classes through Program.Init.
        public FtpScriptTests(WelnezaUi ui, FtpServer server)
        {
            // ui is not kept: asking for it is enough to have the program started.
            this.server = server;
        }

        /// <summary>
        /// Loads and runs the script's main as HostServer does; returns main's variables.
        /// </summary>
        private static Dictionary<string, WELVINIAVar> Run(string text)
        {
            // A new GUID folder per run keeps scripts of different runs apart.
            string app = "ftp" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "application", app);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "ftp.welvinia"), text);
            WELVINIALocation location = new WELVINIALocation(WELVINIAMode.Standard);
            location.PATH = "about:" + app;
            location.ROOT = "application/" + app + "/";
            WELVINIAEnviron environ = new WELVINIAEnviron(location, new Dictionary<string, WELVINIAFunction>(), null);
            environ.Location.Data.Add("$get", new NameValueCollection());
            environ.Location.Data.Add("$post", new NameValueCollection());
            environ.Location.Data.Add("$url", "about:" + app + "?welvinia=ftp.welvinia");
            // The load is asserted, so a failed load is reported here rather than as a missing
            // variable later.
            Assert.True(environ.Load("ftp.welvinia"));
            WELVINIAShell shell = new WELVINIAShell(environ);
            shell.Run();
            return shell.Var;
        }

        [Fact]
        public void ScriptUploadsDownloadsAndDeletes()
        {
            string local;
            // remote is a server path such as "/name/", and local is a matching temp folder; both
            // end in '/' so file names are appended directly.
            string remote = server.NewFolder(out local);
            File.WriteAllText(local + "a.txt", "from script");
            Directory.CreateDirectory(server.Remote(remote + "sub"));
            File.WriteAllText(server.Remote(remote + "sub/s.txt"), "s");

            // Paths, address and credentials go in [' '] quotes so they reach the class as literal
            // strings.
            Dictionary<string, WELVINIAVar> vars = Run(
                "$sub main()\r\n" +
                "{\r\n" +
                "\t@f = $ftp(['" + server.Address + "'],['" + FtpServer.User + "'],['" + FtpServer.Password + "']);\r\n" +
                "\t@up = @f.upload(['" + local + "a.txt'],['" + remote + "a.txt']);\r\n" +
                "\t@down = @f.download(['" + local + "b.txt'],['" + remote + "a.txt']);\r\n" +
                "\t@missing = @f.download(['" + local + "c.txt'],['" + remote + "none.txt']);\r\n" +
                "\t@del = @f.delete(['" + remote + "a.txt']);\r\n" +
                "\t@deldir = @f.delete(['" + remote + "sub/']);\r\n" +
                "\t@again = @f.delete(['" + remote + "a.txt']);\r\n" +
                "}\r\n");

            // Upload and download return no value when they succeed.
            Assert.Null(vars["up"].Value);
            Assert.Null(vars["down"].Value);
            Assert.Equal("from script", File.ReadAllText(local + "b.txt"));
            // A download of a missing file returns the server reply containing code 550.
            Assert.Contains("550", Convert.ToString(vars["missing"].Value));
            // delete gives 1 for a file and for a folder that still holds a file, and 0 once the
            // file is already gone.
            Assert.Equal(1, Convert.ToInt32(vars["del"].Value));
            Assert.Equal(1, Convert.ToInt32(vars["deldir"].Value));
            Assert.Equal(0, Convert.ToInt32(vars["again"].Value));
            Assert.False(File.Exists(server.Remote(remote + "a.txt")));
            Assert.False(Directory.Exists(server.Remote(remote + "sub")));
        }
    }
}
