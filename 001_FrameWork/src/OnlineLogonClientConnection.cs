/*
 * Logon connection that reports a fixed version code and builds its own logon and logoff messages.
 * DoLogon packs logon data, stamped with that version code and a checksum, into a LOGON message
 * for the server. LogOff sends a LOGOFF message carrying the connection's id.
 */
using System;

namespace FrameWork
{
    public class OnlineLogonClientConnection : OnlineClientSideConnection
    {
        public OnlineLogonClientConnection(NetAddress aAddress, LogonData aLogonData, int nConnectionId) : base( aAddress, aLogonData, nConnectionId )
        {
        }

        public override VersionCode GetPVersionCode()
        {
            return new VersionCode(1226, 1, 42, 0, 70);
        }

        public override void DoLogon(AuthenticationData rAD)
        {
            int nRSAIndex = 1;
            String strGamePath = "G1001";
            String strAddess = "";
            LogonData aLogonData = new LogonData(strGamePath, strAddess, nRSAIndex);
            aLogonData.m_aVersionCode = GetPVersionCode();
            // The checksum is filled after the version code is assigned, as the last change before
            // the data is copied into the message.
            aLogonData.FillCheckSum();

            CSocketsMessage aNewMsg = new SilverlightMessage((Int16)SocketsMessageType.LOGON);
            aLogonData.GetSocketsMessage(aNewMsg);
            aNewMsg.SetIdReceiver((int)ConnectId.SERVER); 		// to the server
            // Sent from NONE, as the connection has no server-assigned id yet at logon.
            aNewMsg.SetIdSender((int)ConnectId.NONE);
		
            Send(aNewMsg);
        }

        public override void LogOff()
        {
            SilverlightMessage aLogOffMsg = new SilverlightMessage((Int16) SocketsMessageType.LOGOFF, m_nId, 1);
            Send(aLogOffMsg);
        }

    }
}
