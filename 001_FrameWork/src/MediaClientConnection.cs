/*
 * Client connection that logs on once the socket connects and takes its session id and crypt key
 * from the server's id message. Anything it does not handle itself goes to a MediaClientManager.
 * SetMediaClientManager must be called before messages arrive, because IdReceived,
 * OnInvalidPassword and HandleMessage use the manager without a null check. Incoming messages are
 * created as SilverlightMessage so the manager can process them.
 */
namespace FrameWork
{
    public class MediaClientConnection : LogonClientConnection
    {
        private MediaClientManager m_aMediaClientManager;
        public LogonData m_pLogonData = new LogonData();

        public MediaClientConnection(LogonData pLogonData)
        {
            // Replaces the LogonData made by the field initializer; the caller's instance is used
            // and later filled in by Logon.
            m_pLogonData = pLogonData;
            // The server endpoint is fixed here and is not taken from pLogonData.
            m_netAddr = new NetAddress("192.168.0.24", 4502);
        }
        //==================================================
        //||
        //|| OnYourIdReceived
        //||
        //==================================================
        public override void OnYourIdReceived()
        {
        }

        //==================================================
        //||
        //|| OnConnected
        //||
        //==================================================
        protected override void OnConnected(object sender, ConnectArgs e)
        {
            Logon();
            base.OnConnected(sender, e);
        }

        //==================================================
        //||
        //|| IdReceived
        //||
        //==================================================
        public override void IdReceived(YourIdData aYourId)
        {
            m_aMediaClientManager.StartSession();
        }

        //==================================================
        //||
        //|| HandleYourIdMsg
        //||
        //==================================================
        public override void HandleYourIdMsg(CSocketsMessage rMsg)
        {
            YourIdData aYourId = new YourIdData(rMsg);
            // The id and key are stored before IdReceived runs. That way the manager's session
            // start can already stamp its requests with m_nId.
            m_nId = aYourId.m_nId;
            this.SetCodeKey(aYourId.m_nCryptKey);
            IdReceived(aYourId);
        }

        //==================================================
        //||
        //|| SetMediaClientManager
        //||
        //==================================================
        public void SetMediaClientManager(MediaClientManager aMediaClientManager)
        {
            m_aMediaClientManager = aMediaClientManager;
        }

        //==================================================
        //||
        //|| Logon
        //||
        //==================================================
        protected void Logon()
        {
            // The version code and checksum are filled into the LogonData before it is written
            // into the message.
            m_pLogonData.m_aVersionCode = GetPVersionCode();
            m_pLogonData.FillCheckSum();
            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.LOGON, (int)ConnectId.NONE, (int)ConnectId.SERVER);
            m_pLogonData.GetSocketsMessage(rMsg);
            rMsg.SetIdReceiver((int)ConnectId.SERVER);
            // The sender is NONE because no session id has been assigned at logon time.
            rMsg.SetIdSender((int)ConnectId.NONE);
            Send(rMsg);
        }

        //==================================================
        //||
        //|| ConnectHdl
        //||
        //==================================================
        public override void ConnectHdl(object sender, ConnectArgs e)
        {
            Logon();
            VersionCode rVersionCode = GetPVersionCode();
            // The default crypt key from the version code is set after the logon message is sent.
            // The key from the server's id message replaces it later in HandleYourIdMsg.
            this.SetCodeKey(rVersionCode.GetNDefaultCryptKey());
        }

        //==================================================
        //||
        //|| OnInvalidPassword
        //||
        //==================================================
        public override void OnInvalidPassword()
        {
            m_aMediaClientManager.OnInvalidPassword();
        }

        //==================================================
        //||
        //|| HandleMessage
        //||
        //==================================================
        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            bool bHandled = base.HandleMessage(rMsg);
            if (!bHandled)
            {
                // Message type 25 starts the session (a category request) before the manager also
                // gets the message.
                if (rMsg.GetSType() == 25)
                {
                    m_aMediaClientManager.StartSession();
                }
                // The as-cast yields null for a message that is not a SilverlightMessage, and that
                // null is what the manager receives.
                SilverlightMessage rSilverlightMsg = rMsg as SilverlightMessage;
                bHandled = m_aMediaClientManager.ProcessMessage(ref rSilverlightMsg);
            }
            return bHandled;
        }

        //==================================================
        //||
        //|| CreateNewSocketMessage
        //||
        //==================================================
        public override CSocketsMessage CreateNewSocketMessage()
        {
            return new FrameWork.SilverlightMessage();
        }

    }
}
