using System;

namespace FrameWork.SSubFrmwrk
{
    /// <summary>
    /// Default sink for user alerts. It only writes them to the log.
    /// </summary>
    public class LobbyManagerAlertListener
    {
        private const String TAG = "LobbyManagerAlertListener";

        /**
     * Alert, to be delegated to ChatView
     */
        public void Alert(String strMsg)
        {
            Logger.Warn(TAG,"Alert " + strMsg);
        }

        /**
         * Alert, to be delegated to ChatView
         */
        public virtual void LogIntoChat(String strSender, String str)
        {

        }
    }
}
