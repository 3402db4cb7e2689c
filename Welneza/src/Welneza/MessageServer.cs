/*
 * Receives text messages over TCP and passes each one to the main window on its UI thread. Start
 * polls the listener and accepts one client at a time. It reads what that client sent as UTF-8
 * text, then either opens a window or prints the text, depending on a prefix.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Net.Sockets;
using System.Windows.Forms;

using WELVINIA;

namespace Welneza
{
    public class MessageServer
    {
        private TcpListener _listener;

        public MessageServer(TcpListener listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Never returns, because the loop has no exit and the catch swallows every error, so
        /// callers run it on its own thread. The listener must already be started for Pending to
        /// work.
        /// </summary>
        public void Start()
        {
            while (true)
            {
                try
                {
                    // Pending checks for a waiting client without blocking in AcceptTcpClient.
                    if (_listener.Pending())
                    {
                        TcpClient client = _listener.AcceptTcpClient();
                        NetworkStream ns = client.GetStream();

                        // The first Read waits for the text: a client accepted as it connects
                        // may not have sent it yet.
                        if (ns.CanRead)
                        {
                            StringBuilder sb = new StringBuilder();

                            byte[] bytes = new byte[1024];
                            int count = 0;
                            // A decoder keeps a character split between two reads until its last byte comes.
                            Decoder utf8 = Encoding.UTF8.GetDecoder();
                            char[] chars = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];

                            do
                            {
                                count = ns.Read(bytes, 0, bytes.Length);
                                sb.Append(chars, 0, utf8.GetChars(bytes, 0, count, chars, 0));
                            }
                            while (ns.DataAvailable);

                            string text = sb.ToString();

                            // For "#open:report", Substring(6) drops the six-character prefix and
                            // passes "report" to OpenWindow.
                            if (text.StartsWith("#open:"))
                            {
                                // Invoke runs the delegate on the window's UI thread and waits for
                                // it to finish before the next client is taken.
                                Program.MainWindow.Invoke(new MainForm.CallOutput(Program.MainWindow.OpenWindow), new object[] { text.Substring(6) });
                            }
                            else
                            {
                                Program.MainWindow.Invoke(new MainForm.CallOutput(Program.MainWindow.Output), new object[] { text });
                            }
                        }
                    }
                    else
                    {
                        // The short pause keeps an idle loop from spinning the processor.
                        Thread.Sleep(50);
                    }
                }
                catch
                {
                    
                }
            }
        }
    }
}
