namespace FrameWork
{
    /// <summary>
    /// Class OneTimeRequester.
    /// </summary>
    public class OneTimeRequester
    {
        /// <summary>
        /// The m_p connection
        /// </summary>
        public OneTimeConnection m_pConn;

        /// <summary>
        /// Connects the and request.
        /// </summary>
        public virtual void ConnectAndRequest() { }
        /// <summary>
        /// Requests this instance.
        /// </summary>
        public virtual void Request() { }

        /// <summary>
        /// Responses the reveived.
        /// </summary>
        public void ResponseReveived()
        {
        }
    }
}
