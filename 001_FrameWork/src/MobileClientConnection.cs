/*
 * Logs on as a guest once a connection comes up, and builds every message it creates as a
 * MobileMessage. Logon sends a LogonData with guest mode, a fixed user id and an empty password;
 * both OnConnected and ConnectHdl call it. IsReady becomes true once the id reply sets m_nId.
 */
namespace FrameWork
{
    public class MobileClientConnection : OnlineClientConnection
    {        
        public MobileClientConnection(NetAddress anAddress) : base(new AuthenticationData(), anAddress, 20 /* timeoutsecs not needed here*/)
        {            
            m_netAddr = anAddress;

            // true end-2-end encryption not yet implemented
            m_nCryptKey = 0x068C034A;
        }
        
        public override void OnYourIdReceived()
        {
           
        }

        protected override void OnConnected(object sender, ConnectArgs e)
        {
            Logon();

            base.OnConnected(sender, e);
        }

        public override VersionCode GetPVersionCode()
        {
            return Settings.aVersion;
        }

        protected void Logon()
        {
            int nLoginMode = LogonData.LOGINMODE_GUEST;
            string strUid = "G1001";
            string strPwd = "";
            LogonData aLogonData = new LogonData(strUid, strPwd, nLoginMode);
            aLogonData.m_aVersionCode = GetPVersionCode();
            aLogonData.FillCheckSum();

            CSocketsMessage mes = new MobileMessage((short)SocketsMessageType.LOGON);
            aLogonData.GetSocketsMessage(mes);
            mes.SetIdReceiver((int)ConnectId.SERVER);
            mes.SetIdSender((int)ConnectId.NONE);
            // The inherited Send drops the message unless IsConnected, and sets the sender only
            // when m_nId is nonzero.
            Send(mes);
        }

        public override void ConnectHdl(object sender, ConnectArgs e)
        {
            Logon();

            VersionCode aVersion = GetPVersionCode();
            // Runs after Logon, so the table key replaces the constructor key only once the logon
            // is sent.
            m_nCryptKey = glNCryptKeyArr[aVersion.GetNCryptIndex()];
        }

        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            return base.HandleMessage(rMsg);
        }

        public override CSocketsMessage CreateNewSocketMessage()
        {
            return new MobileMessage();
        }

        public bool IsReady { get => m_nId  != 0; }
    }
}
