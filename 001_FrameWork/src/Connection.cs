using System;
using System.Net.Sockets;
using System.Threading;

namespace FrameWork
{
    /// <summary>
    /// Generic TCP connection of the socket protocol. Create connects in the background and then
    /// calls ConnectHdl once (whose default calls OnConnected), or OnConnectError if the connect
    /// fails or the link ends without Disconnect; a receive thread reads frames
    /// ([int32 LE logical size][logical bytes]), builds each message through CreateNewSocketMessage
    /// and hands it to HandleMessage. Send writes one frame. The crypt key is handed to the message
    /// codec with every frame.
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Crypt keys by VersionCode crypt index: 0 is the initial key the lobby sets, 1 the default
        /// key of VersionCode, 11 the A3 key.
        /// </summary>
        public static readonly long[] glNCryptKeyArr = { 0x068C034A, 0xB2AD9701, 0, 0, 0, 0, 0, 0, 0, 0, 0, 1366997033 };

        private const string TAG = "Connection";

        public int m_nId;
        protected long m_nCryptKey;
        protected NetAddress m_netAddr;
        protected string m_strName = "";
        /// <summary>
        /// Seconds since the last received message.
        /// </summary>
        protected int m_nTicks;

        private Socket m_socket;
        private volatile bool m_bConnected;
        private Timer m_tickTimer;
        private readonly object m_sendLock = new object();

        public Connection()
        {
        }

        public Connection(string strName, NetAddress addr)
        {
            m_strName = strName;
            m_netAddr = addr;
        }

        public bool IsConnected
        {
            get { return m_bConnected; }
        }

        /// <summary>
        /// Starts connecting to m_netAddr; false if there is no address.
        /// </summary>
        public bool Create()
        {
            if (m_netAddr == null)
                return false;
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            m_socket = socket;
            Thread thread = new Thread(() => Run(socket));
            thread.IsBackground = true;
            thread.Name = TAG + " " + m_strName;
            thread.Start();
            return true;
        }

        private void Run(Socket socket)
        {
            try
            {
                socket.Connect(m_netAddr.GetHostName(), m_netAddr.GetPort());
            }
            catch (SocketException e)
            {
                Interlocked.CompareExchange(ref m_socket, null, socket);
                socket.Close();
                OnConnectError(this, e.SocketErrorCode);
                return;
            }
            m_nTicks = 0;
            m_bConnected = true;
            m_tickTimer = new Timer(_ => m_nTicks++, null, 1000, 1000);
            try
            {
                ConnectHdl(this, new ConnectArgs());
                byte[] head = new byte[4];
                while (m_bConnected && ReadFully(socket, head, 4))
                {
                    int nSize = BitConverter.ToInt32(head, 0);
                    if (nSize < 0 || nSize > CSocketsMessage.MAX_SOCKETSMESSAGE_LOGICALSIZE)
                        break;
                    byte[] data = new byte[nSize];
                    if (!ReadFully(socket, data, nSize))
                        break;
                    CSocketsMessage rMsg = CreateNewSocketMessage();
                    if (rMsg.ConstructFromReceiveBuf(new DataBuffer(data, nSize), (int)m_nCryptKey) == 0)
                    {
                        m_nTicks = 0;
                        HandleMessage(rMsg);
                    }
                }
            }
            catch (Exception e)
            {
                if (m_bConnected)
                    Logger.Error(TAG, "{0}", e);
            }
            if (m_socket == socket)
            {
                // the link ended without Disconnect: the peer closed it or it broke
                Disconnect();
                OnConnectError(this, SocketError.ConnectionReset);
            }
        }

        private static bool ReadFully(Socket socket, byte[] data, int nSize)
        {
            int nRead = 0;
            while (nRead < nSize)
            {
                int n = socket.Receive(data, nRead, nSize - nRead, SocketFlags.None);
                if (n <= 0)
                    return false;
                nRead += n;
            }
            return true;
        }

        public void Close()
        {
            Disconnect();
        }

        public void Disconnect()
        {
            m_bConnected = false;
            m_tickTimer?.Dispose();
            m_tickTimer = null;
            Socket socket = m_socket;
            m_socket = null;
            if (socket != null)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                }
                catch (SocketException)
                {
                }
                socket.Close();
            }
        }

        public bool IsIdleForNSecs(int nSecs)
        {
            return m_nTicks >= nSecs;
        }

        public void SetCodeKey(int nKey)
        {
            m_nCryptKey = nKey;
        }

        /// <summary>
        /// Writes the message as one frame; dropped when not connected.
        /// </summary>
        public virtual void Send(CSocketsMessage rMsg)
        {
            Socket socket = m_socket;
            if (!m_bConnected || socket == null)
                return;
            lock (m_sendLock)
            {
                DataBuffer aBuf = new DataBuffer();
                if (!rMsg.FillSendBuf(aBuf, (int)m_nCryptKey))
                    return;
                try
                {
                    socket.Send(aBuf.GetPBuffer(), 0, aBuf.GetLogicalSize() + 4, SocketFlags.None);
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    Disconnect();
                }
            }
        }

        public virtual CSocketsMessage CreateNewSocketMessage()
        {
            return new CSocketsMessage();
        }

        /// <summary>
        /// Answers AREYOUALIVE with IAMALIVE; true if the message was handled.
        /// </summary>
        protected virtual bool HandleMessage(CSocketsMessage rMsg)
        {
            if (rMsg.GetSType() == (int)SocketsMessageType.AREYOUALIVE)
            {
                CSocketsMessage aMsg = CreateNewSocketMessage();
                aMsg.SetSType(SocketsMessageType.IAMALIVE);
                aMsg.Address(m_nId, rMsg.GetIdSender());
                Send(aMsg);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called once when the link is up, before any message is received.
        /// </summary>
        public virtual void ConnectHdl(object sender, ConnectArgs e)
        {
            OnConnected(sender, e);
        }

        protected virtual void OnConnected(object sender, ConnectArgs e)
        {
        }

        public virtual void OnYourIdReceived()
        {
        }

        protected virtual void OnConnectError(object sender, SocketError err)
        {
        }
    }
}
