using System;
using static System.Math;
using static FrameWork.Settings;

namespace FrameWork
{
    // Generic Client side connection
    // Has to be implemented in the application using FRGDeliverer, because it will contain a lot of application specific code
    public class ClientSideConnection : Connection
    {
        public delegate void OneTimeResponseHandler();
        public event OneTimeResponseHandler m_hdlOneTimeResponse;

        public ClientSideConnection()
        {
        }
        public ClientSideConnection(string rStrName, NetAddress rAddr)
            : base(rStrName, rAddr)
        {
        }

        /// <summary>
        /// The base class gets the first chance; only messages it leaves unhandled are dispatched
        /// here.
        /// </summary>
        protected override bool HandleMessage(CSocketsMessage rMsg)
        {
            if (base.HandleMessage(rMsg)) return true;

            switch (rMsg.GetSType())
            {
                case (int)SocketsMessageType.ONETIME_RESPONSE:
                    HandleOneTimeResponse(rMsg);
                    return true;
                case (int)SocketsMessageType.SGROUP_DATA:
                    OnGroupDataReceived(rMsg);
                    return true;
            }

            return false;
        }

        public virtual void OnGroupDataReceived(CSocketsMessage rMsg)
        {
        }

        // This is the most "specialized" function. The deliverer code cannot know what to do with it, 
        // because it does not know what "rMsg" contains.
        public virtual void HandleOneTimeResponse(CSocketsMessage rMsg)
        {
            if(m_hdlOneTimeResponse != null)
                m_hdlOneTimeResponse();
            if (IsConnected)
            {
                // close the connection
                CSocketsMessage pMsg = CreateNewSocketMessage();
                pMsg.SetSType(SocketsMessageType.ONETIME_CLOSE);
                pMsg.SetIdReceiver((int)ConnectId.SERVER);
                pMsg.SetIdSender((int)ConnectId.NONE);
                Send(pMsg);
            }
            Close();
        }
    }
}
