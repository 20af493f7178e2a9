/*
 * Wraps one SilverlightClientConnection and forwards its lobby-connect, id and string-message
 * events to the OnlineSingleClient given at construction. CreateConnection must run first: until
 * then the connection field is null, so IsConnected is false and Send addresses a message but does
 * not send it. Outgoing messages are stamped with the connection's id, or 0 if none, before
 * sending.
 */
using System.IO;


namespace FrameWork
{
    public class OnlineClientClient
    {
        private int nClientId;

        private SilverlightClientConnection m_pConnection;
        private OnlineSingleClient m_pClientApp;

        public OnlineClientClient(int nConnectionId, OnlineSingleClient  pClientApp)
        {
            m_pClientApp = pClientApp;
            nClientId = nConnectionId;
        }


        /// <summary>
        /// The lobby connect, the id and the reply are passed on to the client.
        /// </summary>
        public void CreateConnection()
        {
            LogonData aLogonData = new LogonData();

            NetAddress aAddress = new NetAddress();

            m_pConnection = new SilverlightClientConnection(aAddress);
            m_pConnection.OnLobbyConnect += OnConnectHdl;
            m_pConnection.OnIdMsg += m_pClientApp.OnIdReceived;
            m_pConnection.OnA3StringMsg += m_pConnection_OnA3StringMsg;
            // Handlers are attached before Create, so any event it raises already reaches them.
            m_pConnection.Create();
        }



        void m_pConnection_OnA3StringMsg(SilverlightMessage aA3SMSG)
        {
            HandleStringMsg(aA3SMSG);
        }

        public void YourIdReceived(object sender, YourIdEventArgs e)
        {
            m_pClientApp.OnIdReceived();
        }

        public bool IsConnected()
        {
            // False before CreateConnection, because the field starts out null.
            return m_pConnection != null && m_pConnection.IsConnected;
        }

        public void CloseConnection()
        {
            if (m_pConnection != null)
                m_pConnection.LogOff();
        }






        private void ChatReceived(CSocketsMessage rMsg)
        {
            OnlineDumper.Out("Chat received");
            CBChatStreamData aChatStreamData = new CBChatStreamData(rMsg);
        }

        private void IdReceived(YourIdData rYourIdData)
        {
            m_pClientApp.OnIdReceived();
        }

        private void OnConnectMsg()
        {
            m_pClientApp.OnConnected();
        }

        private void OnConnectHdl(object sender, ConnectArgs e)
        {
            m_pClientApp.OnConnected();
        }

        int GetNId()
        {
            // Yields 0 both when there is no connection and when its id is still 0, so Send
            // addresses with 0 in either case.
            return (m_pConnection != null && m_pConnection.m_nId != 0) ? m_pConnection.m_nId : 0;
        }


        void SendValidatedMessage(int n, bool bValidatedMsg)
        {
        }

        public void Send(SilverlightMessage rMsg)
        {
            // The message is addressed even when there is no connection to send it on, and the
            // second argument is always 1.
            rMsg.Address(GetNId(), 1);

            if (m_pConnection != null)
                m_pConnection.Send(rMsg);
        }

        void PeriodicWorkHdl()
        {
            SilverlightClientConnection aConnection = m_pConnection;
        }

        void Reconnect()
        {
        }

        private void HandleStringMsg(SilverlightMessage rMsg)
        {
            DataBuffer aBuf = rMsg.GetPDataBuf();
            // Only the logical size of the payload is logged; the whole message then goes to the
            // client app unchanged.
            OnlineDumper.Out("length receving msg = " + aBuf.GetLogicalSize().ToString());
            m_pClientApp.HandleStringMsg(rMsg);
        }
    }
}
