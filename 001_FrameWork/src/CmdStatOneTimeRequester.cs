/*
 * Opens a one-time connection and sends a command-statistics request over it. ConnectAndRequest
 * builds the address, using port 23 when ONETIME_PORT is missing or not a number. It then creates
 * the connection and subscribes to its one-time response event, which is passed on to anyone
 * listening on m_hdlReceived. Request sends only while the connection is up. It writes the
 * version, the command statistics and a 16-byte sized block into the payload.
 */
namespace FrameWork
{
    public class CmdStatOneTimeRequester : OneTimeRequester
    {
        /// <summary>
        /// Bit values for the int carried with the request. Request sends only
        /// COMMAND_FLAGS_CHECKSUM.
        /// </summary>
        public static readonly int COMMAND_FLAGS_NULL = 0;
        public static readonly int COMMAND_FLAGS_DEBUG = 1;
        public static readonly int COMMAND_FLAGS_CHECKSUM = 2;

        public delegate void OneTimeReceiveHandler();

        public event OneTimeReceiveHandler m_hdlReceived;

        public CmdStatOneTimeRequester()
            : base()
        {
        }


        public override void ConnectAndRequest()
        {
            // ONETIME_HOST and ONETIME_PORT, where set, point it at another server (e.g. the stand-in lobby server).
            NetAddress oneTimeAddr = new NetAddress(System.Environment.GetEnvironmentVariable("ONETIME_HOST") ?? "www.onetime-host.example",
                int.TryParse(System.Environment.GetEnvironmentVariable("ONETIME_PORT"), out int nPort) ? nPort : 23);
            m_pConn = new CmdStatOneTimeConnection(oneTimeAddr, this);
            // The response event is hooked before Create is called on the new connection.
            m_pConn.m_hdlOneTimeResponse += HdlOneTimeResponse;
            m_pConn.Create();
        }

        void HdlOneTimeResponse()
        {
            if (m_hdlReceived != null)
                m_hdlReceived();
        }

        public override void Request()
        {
            // Does nothing when there is no connection or it is not connected, so an early call
            // sends nothing.
            if (m_pConn != null && m_pConn.IsConnected)
            {
                CSocketsMessage pMsg = m_pConn.CreateNewSocketMessage();
                pMsg.SetSType(SocketsMessageType.ONETIME_REQUEST);
                pMsg.SetUserType((int)CSocketsMessage.CMD_UserTypes.DOWNLOAD);
                pMsg.SetIdSender((int)ConnectId.NONE);
                pMsg.SetIdReceiver((int)ConnectId.SERVER);

                int nCmdStatumFlags = COMMAND_FLAGS_CHECKSUM;
                pMsg.SetIntVal(nCmdStatumFlags);

                DataBuffer aBuf = pMsg.GetPDataBuf();
                // Rewinds so the payload is written from its start.
                aBuf.Rewind();

                // Order matters: version first, then the statistics, then the sized block.
                Settings.aVersion.WriteToDataBuffer(aBuf);

                CommandStatManager.WriteToDataBuffer(aBuf);

                // The 16 bytes are written between BeginSizedWrite and EndSizedWrite, as one sized
                // section after the statistics.
                aBuf.BeginSizedWrite();
                byte[] blastclientBytes = new byte[16];
                for (int i = 0; i < 16; i++)
                {
                    blastclientBytes[i] = (byte)i;
                }

                aBuf.WriteData(blastclientBytes);
                aBuf.EndSizedWrite();

                m_pConn.Send(pMsg);
            }
        }
    }
}
