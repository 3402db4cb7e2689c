/*
 * Owns a single TCP listener on all interfaces at WELVINIAGlobal.Port, wrapped in a MessageServer
 * whose Start loop runs on a separate thread. StartServer does nothing once a server exists, and
 * CloseServer aborts the listening thread.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Net;

using WELVINIA;

namespace Welneza
{
    public class MessageFactory
    {
        private Thread _serverListenThread;

        private MessageServer server = null;

        #region INTERFACE

        public void StartServer(int port)
        {
            // Once server is set, later calls return here, so only one listener is ever created
            // per instance.
            if (server != null)
            {
                return;
            }

            try
            {
                // Start throws if the port is already bound; the catch below shows the message and
                // leaves server null, so a later call can try again.
                TcpListener listener = new TcpListener(IPAddress.Any, WELVINIAGlobal.Port);
                listener.Start();

                //监听器对象
                server = new MessageServer(listener);

                _serverListenThread = new Thread(server.Start);
                _serverListenThread.Start();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public void CloseServer()
        {
            if (_serverListenThread != null)
            {
                // Abort stops only the listening thread; the listener and the server field are not
                // touched here.
                _serverListenThread.Abort();
            }
        }

        #endregion
    }
}
