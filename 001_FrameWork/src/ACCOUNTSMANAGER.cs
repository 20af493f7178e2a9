/*
 * Runs one-shot requests against an accounts server over a socket connection: authorizing a user,
 * posting an activity, or fetching one. Each public request method records a mode plus the data or
 * callback it needs, then opens a new connection. When the lobby connects, a guest logon is sent.
 * When the server assigns an id, IdReceived uses the stored mode to send the matching client
 * message. ProcessMessage routes the server's reply to a handler that logs off and, where one is
 * stored, calls the callback. CheckLoginWithToken instead makes a single HTTP GET signed with a
 * key from GetCmdKey.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;

namespace FrameWork
{
    public class AccountsManager : OnlineManager
    {
        /// <summary>
        /// Paired with ACCOUNTS_SERVER to build the address that every CreateConnection call dials.
        /// </summary>
        private const int ACCOUNTS_PORT = 22;
        private const string ACCOUNTS_SERVER = "users.example";

        private NetAddress m_aNetAddr;
        private string m_strUsername;
        private string m_strPassword;
        private AuthorizationHdl m_hdlAuthorization;
        private ActivityHdl m_hdlActivity;
        /// <summary>
        /// Set by PostActivity and GetActivity; the outgoing messages built below do not write it.
        /// </summary>
        private ACTIVITYTYPE m_aActivityType;

        private enum AccountManagerMode
        {
            AccountManagerMode_None,
            AccountManagerMode_Authorize,
            AccountManagerMode_PostActivity,
            AccountManagerMode_GetActivity
        }

        /// <summary>
        /// Only PostActivity sets this; the default empty string holds until then.
        /// </summary>
        private string m_strContext = "";
        /// <summary>
        /// Holds the pending request kind between the public call and IdReceived, so a second
        /// request before the id arrives replaces the first.
        /// </summary>
        private AccountManagerMode aMode;

        public AccountsManager(string strUsername, string strPassword)
        {
            m_strUsername = strUsername;
            m_strPassword = strPassword;
        }

        /// <summary>
        /// Returns the input unchanged, so EncodeAndBase64 amounts to a plain Base64 encoding.
        /// </summary>
        public string EscapeHtmlEntities(string txt)
        {
            return txt;
        }

        private List<char> Split(string str)
        {
            List<char> av = new List<char>();
            for (int i = 0; i < str.Length; i++)
            {
                av.Add(str[i]);
            }
            return av;
        }

        /// <summary>
        /// Interleaves the reversed name with the command, then Base64-encodes the result. With
        /// name "ab" and cmd "get", nameCmd is "getab". Even slots take the name backwards ('b',
        /// 'a') and odd slots take the command ('g', 'e'). Slot 4 keeps its original 'b' because
        /// the name has run out, giving "bgaeb". Slots are overwritten only while the source list
        /// lasts, so the tail of cmd+name shows through unchanged.
        /// </summary>
        public string GetCmdKey(string name, string cmd)
        {
            // An empty name is replaced by a fixed string, so the key is never built from nothing.
            if (name.Length == 0) name = "nameCoded";
            string nameCmd = cmd + name;
            List<char> vName = Split(name);
            List<char> vCmd = Split(cmd);
            List<char> vNameCmd = Split(nameCmd);
            int iCmd = 0, iName = 0;
            for (int i = 0; i < vNameCmd.Count; i++)
            {
                // Odd indices take the next command character in forward order.
                if ((i & 1) != 0)
                {
                    if (iCmd < vCmd.Count)
                    {
                        vNameCmd[i] = vCmd[iCmd];
                        iCmd++;
                    }
                }
                else
                {
                    if (iName < vName.Count)
                    {
                        // Even indices read the name from its last character toward its first.
                        vNameCmd[i] = vName[vName.Count - iName - 1];
                        iName++;
                    }
                }
            }
            string sRet = "";
            for (int i=0;i < vNameCmd.Count; i++)
            {
                sRet += vNameCmd[i];
            }
            sRet = this.EncodeAndBase64(sRet);
            return sRet;
        }

        public string EncodeAndBase64(string txt)
        {
            txt = EscapeHtmlEntities(txt);
            return Authorization.Base64Encode(txt);
        }


        /// <summary>
        /// The user name is Base64-encoded, and the key is derived from that encoded form with the
        /// command "get". The values are appended to the query string as they are. Any exception is
        /// swallowed, so failure returns the empty string rather than throwing.
        /// </summary>
        public string CheckLoginWithToken(string strUserName, string strToken)
        {
            string readStream="";
            try
            {
                string app = "elrarel";
                string sUser = EncodeAndBase64(strUserName);
                string key = GetCmdKey(sUser, "get");
                WebClient wc = new WebClient();
                string urlText = "https://users.example?cmd=get&user=" + sUser +
                "&app=" + app + "&token=" + strToken + "&key=" + key;
                readStream= wc.DownloadString(urlText);
            }
            catch (Exception)
            {
            }
            return readStream;
        }


        /// <summary>
        /// The connection opens right away, but the credentials go out only later, from IdReceived,
        /// once the server has assigned an id.
        /// </summary>
        public void Authorize(AuthorizationHdl hdlAuthorization)
        {
            aMode = AccountManagerMode.AccountManagerMode_Authorize;
            m_hdlAuthorization = hdlAuthorization;

            CreateConnection();
        }

        public void PostActivity(ACTIVITYTYPE aType, string strContext)
        {
            aMode = AccountManagerMode.AccountManagerMode_PostActivity;
            m_aActivityType = aType;
            m_strContext = strContext;

            CreateConnection();
        }

        public void GetActivity(ACTIVITYTYPE aType, ActivityHdl hdlActivity)
        {
            m_aActivityType = aType;
            aMode = AccountManagerMode.AccountManagerMode_GetActivity;
            m_hdlActivity = hdlActivity;

            CreateConnection();
        }

        /// <summary>
        /// Reply types handled here return true; all others fall through to the base manager, whose
        /// result is returned.
        /// </summary>
        public override bool ProcessMessage(CSocketsMessage rMsg)
        {
            bool bProcessed = true;

            switch (rMsg.GetSType())
            {
                case (int)SocketsMessageType.SERVER_AUTHORIZE:
                    HandleAuthorizeMsg(rMsg);
                    break;
                case (int)SocketsMessageType.SERVER_POSTACTIVITY:
                    HandlePostActivityMsg(rMsg);
                    break;
                case (int)SocketsMessageType.SERVER_GETACTIVITY:
                    HandleGetActivityMsg(rMsg);
                    break;
                case (int)SocketsMessageType.CHAT_TO_CLIENT:
                    HandleChatMessage(rMsg);
                    break;
                case (int)SocketsMessageType.SERVER_REQUESTFORCELOGOFF:
                    HandleForcedLogOff();
                    break;
                default:
                    bProcessed = false;
                    break;
            }

            if (!bProcessed)
                bProcessed = base.ProcessMessage(rMsg);

            return bProcessed;
        }

        /// <summary>
        /// Fields are read in a fixed order: name code, authorized flag, error flag, identity. This
        /// order must match the server's write order. The connection is dropped before the callback
        /// runs, so the callback sees a logged-off manager.
        /// </summary>
        private void HandleAuthorizeMsg(CSocketsMessage rMsg)
        {
            DataBuffer pData = rMsg.GetPDataBuf();

            pData.Rewind();
            string strUserNameCode = pData.ReadString();
            bool bAuthorized = pData.ReadBool();
            bool bBadError = pData.ReadBool();
            string strIdentity = pData.ReadString();

            Debug.WriteLine("HandleAuthorizeMsg: " + bAuthorized.ToString());
            
            LogOff();

            m_hdlAuthorization(strUserNameCode, bAuthorized, bBadError, strIdentity);
        }

        private void HandlePostActivityMsg(CSocketsMessage rMsg)
        {
            Debug.WriteLine("HandlePostActivityMsg");

            LogOff();
        }

        private void HandleGetActivityMsg(CSocketsMessage rMsg)
        {
            Debug.WriteLine("HandleGetActivityMsg");
            LogOff();

            DataBuffer pData = rMsg.GetPDataBuf();
            pData.Rewind();

            // The count and type are always read. An ActivityAtom is built and passed to the
            // callback only when the count is positive, and just one atom is read.
            int nCount = pData.ReadInt();
            ACTIVITYTYPE aType = (ACTIVITYTYPE)pData.ReadInt();

            if (nCount > 0)
            {
                ActivityAtom pActivity = new ActivityAtom(aType);
                pActivity.ReadFromDataBuffer(pData);

                m_hdlActivity(pActivity);
            }
        }

        /// <summary>
        /// Sends the site token, username and password in that order, under CLIENT_AUTHORIZE.
        /// </summary>
        private void LogInElraRelName()
        {
            Debug.WriteLine("do authorization");

            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.CLIENT_AUTHORIZE);
            DataBuffer pData = rMsg.GetPDataBuf();
            
            // Write site token.
            pData.WriteString("elrarel");
            // Write logon data.
            pData.WriteString(m_strUsername);
            pData.WriteString(m_strPassword);
            // And send it
            Send(rMsg);
        }
        /// <summary>
        /// Same payload and field order as LogInElraRelName; only the message type differs.
        /// </summary>
        private void SendPostActivity()
        {
            Debug.WriteLine("SendPostActivity");

            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.CLIENT_POSTACTIVITY);
            DataBuffer pData = rMsg.GetPDataBuf();

            // Write site token.
            pData.WriteString("elrarel");
            // Write logon data.
            pData.WriteString(m_strUsername);
            pData.WriteString(m_strPassword);
            // And send it
            Send(rMsg);
        }

        /// <summary>
        /// Same payload as the other two senders, under CLIENT_GETACTIVITY.
        /// </summary>
        private void SendGetActivity()
        {
            Debug.WriteLine("SendGetActivity");

            CSocketsMessage rMsg = new CSocketsMessage(SocketsMessageType.CLIENT_GETACTIVITY);
            DataBuffer pData = rMsg.GetPDataBuf();

            // Write site token.
            pData.WriteString("elrarel");
            // Write logon data.
            pData.WriteString(m_strUsername);
            pData.WriteString(m_strPassword);
            // And send it
            Send(rMsg);
        }

        private void ResetLoginData()
        {
        }

        /// <summary>
        /// Builds guest authentication data whose name uses a freshly incremented m_nGuestId, then
        /// creates the connection and subscribes to its lobby-connect event. If setup throws, the
        /// connection is deleted, but WaitConnection is still called and its result returned.
        /// </summary>
        public override bool CreateConnection()
        {
            Debug.WriteLine("AccountsManager::CreateConnection");
            m_aNetAddr = new NetAddress(ACCOUNTS_SERVER, ACCOUNTS_PORT);

            try
            {
                AuthenticationData pAuthData = new AuthenticationData("G" + (++m_nGuestId), ToString(), "");
                // Mode 1 tells the connection to skip sending login data in this guest logon.
                pAuthData.m_nMode = 1; // don't send login data!!

                m_pConnection = new AccountsClientConnection(pAuthData, m_aNetAddr, 20);
                ((AccountsClientConnection)m_pConnection).OnLobbyConnect += new ConnectEventHandler(m_pConnection_OnLobbyConnect);
                m_pConnection.Create();
            }
            catch (Exception exc)
            {
                Debug.WriteLineIf(Config.debugEnabled == true, exc.TargetSite + "Exception: In : AccountsManager::CreateConnection : " + exc.Message);
                DeleteConnection();
            }

            return WaitConnection();
        }

        private void m_pConnection_OnLobbyConnect(Object sender, ConnectArgs e)
        {
            // Each lobby connect increments the guest id again, so this logon's name differs from
            // the one built in CreateConnection.
            AuthenticationData pAuthData = new AuthenticationData("G" + (++m_nGuestId), ToString(), "");
            pAuthData.m_nMode = 1; // don't send login data!!

            m_pConnection.DoLogon(pAuthData);
            Debug.WriteLineIf(Config.debugEnabled == true, "AccountsManager::m_pConnection_OnLobbyConnect");
        }

        public override int GetNMaxMsgSize(int eType)
        {
            // The same 1000 limit applies to every message type.
            return 1000;
        }

        public override void ShowNotAvailable()
        {
        }

        /// <summary>
        /// Calls the connection's LogOff only if it exists and is connected. The connection is
        /// still deleted and the logged-off flag set in every case.
        /// </summary>
        private void LogOff()
        {
            Debug.WriteLine("AccountsManager::LogOff");
            if (m_pConnection != null)
                if (m_pConnection.IsConnected)
                    m_pConnection.LogOff();

            DeleteConnection();
            m_bUserLoggedOff = true;
        }

        /// <summary>
        /// Addresses the message with this manager's id and 1 before the base send; the flag
        /// argument is not read.
        /// </summary>
        private void Send(CSocketsMessage rMsg, bool bPostMessage)
        {
            rMsg.Address(GetNId(), 1);
            base.Send(rMsg);
        }

        private void OnConnect()
        {
            m_bUserLoggedOff = false;
        }

        private void OnReconnect()
        {
        }

        private void OnDisconnect()
        {
        }

        /// <summary>
        /// Returns early when already connected. Otherwise it clears the logged-off flag through
        /// OnConnect, tries Create, and logs off if that fails. It returns the connection state
        /// after those steps.
        /// </summary>
        private bool ForceConnect()
        {
            Debug.WriteLine("NetManager::ForceConnect\n");

            if (IsConnected())
                return true;

            OnConnect();

            if (!(IsConnected()) && (!(Create())))
                {
                    Debug.WriteLine("NetManager::ForceConnect Call LogOff\n");
                    LogOff();
                }

            return IsConnected();
        }

        /// <summary>
        /// Closes the connection but keeps the reference, unlike LogOff, which deletes it.
        /// </summary>
        private void TearConnection()
        {
            if (m_pConnection != null)
            {
                m_pConnection.Close();
            }
        }

        private void HandleUserMsg(CSocketsMessage rMsg)
        {
            int nType = rMsg.GetUserType();

            // No user type has a case here, so every user message is ignored.
            switch (nType)
            {
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs the base handling first, then sends the request for the stored mode. In mode None,
        /// nothing is sent.
        /// </summary>
        public override void IdReceived(YourIdData rYourId)
        {
            base.IdReceived(rYourId);

            switch (aMode)
            {
                case AccountManagerMode.AccountManagerMode_Authorize:
                    LogInElraRelName();
                    break;
                case AccountManagerMode.AccountManagerMode_PostActivity:
                    SendPostActivity();
                    break;
                case AccountManagerMode.AccountManagerMode_GetActivity:
                    SendGetActivity();
                    break;
                default:
                    break;
            }
        }

    }
}
