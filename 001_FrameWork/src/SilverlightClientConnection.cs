/*
 * Server connection that logs on by itself once connected and passes on what its base class does
 * not handle. On connect it sends a LOGON message with a fixed version code and checksum, and
 * ConnectHdl also picks the crypt key from that version code's index. Id and connect notices are
 * re-raised as parameterless events. Each message the base HandleMessage leaves unhandled is
 * raised through OnA3StringMsg and then counted as handled.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace FrameWork
{
    public class SilverlightClientConnection : LogonClientConnection
    {
        /// <summary>
        /// True once the server has assigned a non-zero id.
        /// </summary>
        public bool IsReady
        {
            get { return m_nId != 0; }
        }

        public delegate void OnConnectMsg();
        public delegate void OnYourIdMsg();
        public delegate void OnStringMsg(SilverlightMessage aA3SMSG);
        public delegate void OnMyYourId();

        public event OnConnectMsg OnConnectedMsg = null;
        public event OnYourIdMsg OnIdMsg = null;
        public event OnStringMsg OnA3StringMsg = null;
        public event OnMyYourId YourIDHandler;

        public SilverlightClientConnection(NetAddress aAddress)
        {
            m_netAddr = aAddress;
        }

        public override void OnYourIdReceived()
        {

            if( YourIDHandler != null )
                YourIDHandler();
        }

        /// <summary>
        /// The logon message is sent before the base class processes the connect.
        /// </summary>
        protected override void OnConnected(object sender, ConnectArgs e)
        {
            Logon();
            base.OnConnected(sender, e);
        }

        public override void IdReceived(YourIdData aYourId)
        {
            base.IdReceived(aYourId);
            if (OnIdMsg != null)
                OnIdMsg();
        }

	    public override VersionCode GetPVersionCode()
	    {
		    return new VersionCode(1226, 1, 42, 0, 70);
	    }

        /// <summary>
        /// Addressed from NONE to SERVER, since no id has been assigned yet at logon; the checksum
        /// is filled after the version code is set.
        /// </summary>
        protected void Logon()
        {
            int nRSAIndex = 1;
            String strGamePath = "G1001";
            String strAddess = "";
            LogonData aLogonData = new LogonData(strGamePath, strAddess, nRSAIndex);
            aLogonData.m_aVersionCode = GetPVersionCode();
            aLogonData.FillCheckSum();

            CSocketsMessage aNewMsg = new SilverlightMessage((short)SocketsMessageType.LOGON);
            aLogonData.GetSocketsMessage(aNewMsg);
            aNewMsg.SetIdReceiver((int)ConnectId.SERVER);       // to the server
            aNewMsg.SetIdSender((int)ConnectId.NONE);

            Send(aNewMsg);
        }

        public override void ConnectHdl(object sender, ConnectArgs e)
		{
            // Override the versioning code in LogonClientConnection
            if (OnConnectedMsg != null)
                OnConnectedMsg();				
            // The crypt key is chosen after the logon message has gone out, from the table entry
            // at the version code's crypt index.
            Logon();
            VersionCode aVersionCode = GetPVersionCode();
            m_nCryptKey = glNCryptKeyArr[aVersionCode.GetNCryptIndex()];
		}

        /// <summary>
        /// The base class gets the first chance, and only messages it rejects reach OnA3StringMsg.
        /// These count as handled even with no subscriber, in which case they are dropped silently.
        /// </summary>
        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            bool bHandled = base.HandleMessage(rMsg);
           
            if (!bHandled)
            {
                if (OnA3StringMsg != null) 
                    OnA3StringMsg(rMsg as SilverlightMessage);
                bHandled = true;
            }
            return bHandled;
        }

        /// <summary>
        /// New messages made through this connection are SilverlightMessage instances, the type the
        /// cast in HandleMessage expects.
        /// </summary>
        public override CSocketsMessage CreateNewSocketMessage()
        {
            return new SilverlightMessage();
        }
    }
}
