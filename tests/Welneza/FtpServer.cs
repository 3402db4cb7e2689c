/*
 * Starts a python3 FTP server script that serves a new temp root, reads the port it listens on
 * from its first output line, and maps server paths to disk paths for the tests. Dispose stops the
 * process and deletes the root.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace WELVINIA.Tests
{
    /// <summary>
    /// The FTP test peer: ftpserver.py (pyftpdlib) on 127.0.0.1 with a free port, serving a temp folder.
    /// </summary>
    public class FtpServer : IDisposable
    {
        public readonly string Root;
        public readonly string Address;
        public const string User = "welneza";
        public const string Password = "secret";
        private readonly Process process;

        public FtpServer()
        {
            Root = Path.Combine(Path.GetTempPath(), "ftproot" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Welneza", "ftpserver.py");
            // Arguments are the script path, the quoted root, the user and the password.
            ProcessStartInfo psi = new ProcessStartInfo("/usr/bin/python3", "\"" + script + "\" \"" + Root + "\" " + User + " " + Password);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            process = Process.Start(psi);
            // Standard error is read asynchronously and discarded so that a full pipe cannot block
            // the server.
            process.ErrorDataReceived += delegate { };
            process.BeginErrorReadLine();
            Address = "127.0.0.1:" + process.StandardOutput.ReadLine().Trim();
        }

        /// <summary>
        /// A fresh folder under the server root and a fresh local folder, both ending in '/'.
        /// </summary>
        public string NewFolder(out string local)
        {
            // The first 8 hex characters of a GUID name both the server folder and the local one.
            string name = Guid.NewGuid().ToString("N").Substring(0, 8);
            Directory.CreateDirectory(Path.Combine(Root, name));
            local = Path.Combine(Path.GetTempPath(), "ftplocal" + name) + "/";
            Directory.CreateDirectory(local);
            return "/" + name + "/";
        }

        public string Remote(string path)
        {
            // Trimming the leading '/' keeps Path.Combine from treating the path as rooted and
            // dropping Root: "/ab12cd34/a.txt" becomes Root/ab12cd34/a.txt.
            return Path.Combine(Root, path.TrimStart('/'));
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.Kill();
            }
            // The process is waited for before the root is deleted.
            process.WaitForExit();
            Directory.Delete(Root, true);
        }
    }
}
