/*
 * Runs one request and reply with the server as a state machine. CONNECT opens the connection,
 * OnConnected and OnIdReceived move it through LOGON to SEND1, and SEND1 sends the transfer's
 * buffer. The reply received in SEND2 is passed up to the app, and then LOGOFF, STOP and DISPOSE
 * end the run. PeriodicWorkHdl does the work of each state and is driven both by a timer and by
 * the blocking loop in ExecuteCommand; the connection's callbacks only change the state. A run
 * stops at DISPOSE or after 30 seconds, whichever comes first.
 */
using System;
using System.Threading;

namespace FrameWork
{
    public class OnlineSingleClient
    {
        public const int A3STATE_IDLE       = 0;
        public const int A3STATE_CONNECT    = 1;
        public const int A3STATE_WAITCONNECT = 2;
        public const int A3STATE_LOGON      = 3;
        public const int A3STATE_SEND1      = 4;
        public const int A3STATE_SEND2      = 5;
        public const int A3STATE_LOGOFF     = 6;
        public const int A3STATE_STOP       = 7;
        public const int A3STATE_DISPOSE    = 8;

        /// <summary>
        /// Static, so this re-entry guard is shared by every instance: while any instance's
        /// PeriodicWorkHdl runs, calls from all instances return at once.
        /// </summary>
        static bool bRecursive;
        static readonly object s_guardLock = new object();

        private int m_nState;
        /// <summary>
        /// Set only at DISPOSE or on timeout and never cleared, so each instance can run one
        /// command.
        /// </summary>
        private bool m_bStop;

        private Transfer aTransfer;

        private OnlineClientApp m_pClientApp;
        private OnlineClientClient m_pClient;
        private Timer m_timerPeriodic;



        public OnlineSingleClient(OnlineClientApp pClientApp, int nConnectionId)
        {
            m_pClient = new OnlineClientClient(nConnectionId,this);
            m_pClientApp = pClientApp;
            // First tick after 100 ms, then every 500 ms, alongside the 250 ms loop in
            // ExecuteCommand; the shared guard keeps the two from overlapping.
            m_timerPeriodic = new Timer(PeriodicWorkHdl, null,
                                                    TimeSpan.FromMilliseconds(100),
                                                    TimeSpan.FromMilliseconds(500));
        }

        /// <summary>
        /// Creates a connection only when none is connected, and returns whether it did.
        /// </summary>
        bool DoLogOn()
        {
            if (!m_pClient.IsConnected())
            {
                m_pClient.CreateConnection();
                return true;
            }
            return false;
        }

        bool DoLogOff()
        {
            OnlineDumper.Out("Do Logoff");
            m_pClient.CloseConnection();
            return true;
        }

        /// <summary>
        /// Blocks the caller, polling every 250 ms, until the state machine sets m_bStop. If 30000
        /// ms pass first, it logs off and stops whatever the state, then disposes the timer.
        /// </summary>
        public bool ExecuteCommand(Transfer aTransfer)
        {
            this.aTransfer = aTransfer;

            m_nState = A3STATE_CONNECT;
            int t = System.Environment.TickCount;
            while (!m_bStop)
            {

                System.Threading.Thread.Sleep(250);
                PeriodicWorkHdl(null);
                if (System.Environment.TickCount - t > 30000)
                {
                    DoLogOff();
                    m_bStop = true;
                }
            }
            m_timerPeriodic.Dispose();

            return true;
        }

        public void PeriodicWorkHdl(object o)
        {
            // The flag is tested and set under the lock so only one caller gets past; it is
            // cleared at the end without the lock.
            lock (s_guardLock)
            {
                if (bRecursive)
                    return;

                bRecursive = true;
            }


            // States not listed here, such as WAITCONNECT, LOGON and SEND2, do nothing on a tick
            // and wait for a callback to move them on. After DISPOSE the state becomes 9, which no
            // case handles.
            switch (m_nState)
            {
                case A3STATE_CONNECT:
                    OnlineDumper.Out("Connecting...");
                    // CONNECT becomes WAITCONNECT before the connect, so OnConnected finds it.
                    m_nState = A3STATE_WAITCONNECT;
                    DoLogOn();
                    break;
                case A3STATE_SEND1:
                                // The transfer's id is passed where other constructions pass the
                                // message type, followed by NONE and SERVER, and the transfer's
                                // buffer becomes the payload.
                                SilverlightMessage aStringMsg = new SilverlightMessage(aTransfer.nId, (int)ConnectId.NONE, (int)ConnectId.SERVER);
				                aTransfer.aDataBuffer.SetLogicalSize( aTransfer.aDataBuffer.GetLogicalSize());
                aStringMsg.SetDataBuffer(aTransfer.aDataBuffer);

               


                    // SEND1 becomes SEND2 before the send, so a quick reply is not dropped.
                    m_nState = A3STATE_SEND2;
                m_pClient.Send(aStringMsg);
                    break;
                case A3STATE_LOGOFF:
                    DoLogOff();
                    // LOGOFF, STOP and DISPOSE each run once and step on with ++, which relies on
                    // the state constants being consecutive.
                    m_nState++;
                    break;
                case A3STATE_STOP:
                    OnlineDumper.Out("Stop");
                    m_nState++;
                    break;
                case A3STATE_DISPOSE:
                    OnlineDumper.Out("Dispose");
                    m_bStop = true;
                    m_nState++;
                    break;
            }
            bRecursive = false;
        }
        /// <summary>
        /// Replies are accepted only in SEND2; a message arriving in any other state is ignored.
        /// </summary>
        public void HandleStringMsg(SilverlightMessage rMsg)
        {
            if (m_nState == A3STATE_SEND2)
            {
                m_pClientApp.HandleStringMsg(rMsg.GetPDataBuf());
                OnlineDumper.Out("Initiate logoff");
                m_nState = A3STATE_LOGOFF;
            }
        }

        /// <summary>
        /// Only WAITCONNECT moves on, so a connect notice that comes twice or late changes nothing.
        /// </summary>
        public void OnConnected()
        {
            if (m_nState == A3STATE_WAITCONNECT)
            {
                OnlineDumper.Out("Connected");
                m_nState = A3STATE_LOGON;
            }
        }

        /// <summary>
        /// Only LOGON moves on to SEND1, so the send happens once per run.
        /// </summary>
        public void OnIdReceived()
        {
            if (m_nState == A3STATE_LOGON)
            {
                OnlineDumper.Out("ID Received");
                m_nState = A3STATE_SEND1;
            }
        }


        private bool ValidateMsg(string strMsg)
        {
            return true;
        }
    }
}
