/*
 * Holds one shared TCP connection to a local service and runs commands over it. The port starts at
 * 8080 and is replaced by a per-user registry value whenever the constructor, Reset or a failed
 * ProcessCommand rereads it. Connect resolves the host and tries each address through
 * CreateTcpClient, which stores the new TcpClient in m_client. Connect must succeed before
 * ProcessCommand, because ProcessCommand reaches the socket through m_client. Timeouts set through
 * the properties take effect only when CreateTcpClient builds the next client.
 */
namespace Cyvovo.Novapoint.Service.Client
{
    using System;
    using System.Net;
    using System.Net.Sockets;

    using Microsoft.Win32;

    using Cyvovo.Novapoint.Service.Commands;

    public class NovapointClient
    {
        private const string ServerIpAddress = "127.0.0.1";

        protected TcpClient m_client;

        private ushort _port = 8080;

        /// <summary>
        /// This will by default connect to
        /// localhost at port 8080.
        /// </summary>
        protected NovapointClient()
        {
            GetPortFromRegistry();
        }

        /// <summary>
        /// Backed by m_instance, which is created when the type is first used, so the registry is
        /// read then and all callers share one connection and port.
        /// </summary>
        public static NovapointClient Instance
        {
            get
            {
                return m_instance;
            }
        }

        public bool IsConnected
        {
            get
            {
                // Poll with a one-microsecond wait checks that the live socket is writable,
                // instead of relying only on Connected, which reflects the last operation.
                return m_client != null && m_client.Client.Poll(1, SelectMode.SelectWrite)
                       && m_client.Connected;
            }
        }

        /// <summary>
        /// Get the server versionnumber.
        /// </summary>
        public Version ServerVersion { get; set; } = new Version(1, 4);

        public TcpClient Client
        {
            get
            {
                return m_client;
            }
        }

        public Socket Socket
        {
            get
            {
                return m_client.Client;
            }
        }

        /// <summary>
        /// Get the server communication stream.
        /// </summary>
        public NetworkStream Stream
        {
            get
            {
                return m_client.GetStream();
            }
        }

        /// <summary>
        /// Read timout for TCP/IP stream. Default is forever.
        /// </summary>
        public int ReadTimeOut
        {
            get
            {
                return m_readTimeout;
            }

            set
            {
                m_readTimeout = value;
            }
        }

        /// <summary>
        /// Write timeout for TCP/IP stream. Default is forever.
        /// </summary>
        public int WriteTimeOut
        {
            get
            {
                return m_writeTimeout;
            }

            set
            {
                m_writeTimeout = value;
            }
        }

        /// <summary>
        /// Tries the command at most twice: after a failed first attempt it drops the connection,
        /// rereads the port and reconnects, and if that reconnect fails it stops without a second
        /// try. Failure is not reported, and the command's Result is decoded only on success.
        /// </summary>
        public void ProcessCommand(ICommand command)
        {
            bool attempt2 = false;
            while (true)
            {
                // A new invoker is built on each pass so that the retry uses the socket of the
                // client created by the reconnect.
                ClientCommandInvokerStrategy invoker = new ClientCommandInvokerStrategy(Socket);
                if (invoker.Invoke(command))
                {
                    break;
                }

                if (attempt2)
                {
                    break;
                }

                Disconnect();
                GetPortFromRegistry();
                if (!Connect())
                {
                    break; // no point in trying again then!
                }

                attempt2 = true;
            }
        }

        public bool Connect()
        {
            return Connect(ServerIpAddress, _port);
        }

        public bool Connect(string addr, ushort port)
        {
            // An already live connection is kept, even when addr or port differ from the current
            // ones.
            if (IsConnected)
            {
                return true;
            }

            try
            {
                IPAddress[] addresses = Dns.GetHostAddresses(addr);
                // Addresses are tried in the order returned, and the loop stops at the first one
                // that connects.
                foreach (IPAddress address in addresses)
                {
                    if (CreateTcpClient(address, port))
                    {
                        break;
                    }
                }
            }
            catch
            {
                return false;
            }


            return m_client.Connected;
        }

        protected bool CreateTcpClient(IPAddress addr, ushort port)
        {
            bool connected = true;

            try
            {
                // The client is created for the target's address family so that IPv4 and IPv6
                // addresses both work, and timeouts and buffer sizes are set before Connect.
                m_client = new TcpClient(addr.AddressFamily);
                m_client.SendTimeout = m_writeTimeout;
                m_client.ReceiveTimeout = m_readTimeout;
                m_client.SendBufferSize = 1 << 20; //  1048576 bytes.   
                m_client.ReceiveBufferSize = 1 << 20; //  1048576
                m_client.Connect(addr, port);
            }
            catch (SocketException)
            {
                connected = false;
            }

            return connected;
        }

        private void GetPortFromRegistry()
        {
            try
            {
                const string regKeyPath = @"SOFTWARE\Brimeto\Novapoint\DCMConnect";
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regKeyPath))
                {
                    object portRegVal = regKey?.GetValue("DCMPort");
                    if (portRegVal != null)
                    {
                        // Convert throws for a value that is not numeric or lies outside 0 to
                        // 65535, for example 70000. The catch then keeps the previous port, which
                        // is 8080 only if nothing was read before.
                        _port = Convert.ToUInt16(portRegVal);
                    }
                }
            }
            catch (Exception)
            {
                // Let the default port be used.
            }
        }

        public void Disconnect()
        {
            if (m_client != null)
            {
                m_client.Close();
                m_client = null;
            }
        }

        /// <summary>
        /// With onlyResetPort true, the open connection stays and only the port is reread, so the
        /// new port is used by the first Connect after a disconnect.
        /// </summary>
        public void Reset(bool onlyResetPort)
        {
            if (!onlyResetPort)
            {
                Disconnect();
            }

            GetPortFromRegistry();    
        }

        /// <summary>
        /// 0 means no timeout, so reads and writes block indefinitely.
        /// </summary>
        protected int m_readTimeout = 0;

        protected int m_writeTimeout = 0;

        protected static NovapointClient m_instance = new NovapointClient();
    }
}
