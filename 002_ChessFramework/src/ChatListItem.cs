/*
 * Holds one chat line: sender, message text, the me flag given by the caller, and a time string
 * that starts as "0".
 */
namespace ChessFrameWork
{
    public class ChatListItem
    {
        public ChatListItem(string strSender,string strMsg,bool me)
        {
            m_strTime="0";
            m_strMsg=strMsg;
            m_strSender=strSender;
            this.me=me;
        }

        public string m_strTime { get; set; }
        public string m_strMsg { get; set; }
        public string m_strSender { get; set; }

        public bool me { get; set; }
    }
}
