namespace FrameWork
{
    /// <summary>
    /// The Guid comes from the implementer.
    /// </summary>
    public interface IGuidSource
    {
        /// <summary>
        /// returns a machine id currently stored in the system registry
        /// </summary>
        /// <returns>
        /// a Guid
        /// </returns>
        System.Guid GetHWGuid();
    }

    /// <summary>
    /// Handler signatures for message, socket error, socket message and login-as-user events.
    /// </summary>
    public delegate void MessageHandler(object _sender, MessageArgs _e);
    public delegate void NetworkErrorHandler(object _sender, System.Net.Sockets.SocketError _err);
    public delegate void SocketMsgsEventHandler(object _sender, SocketMsgEventArgs _e);
    public delegate void OnLoginAsUser(string strName, string strUser, LoginMode aLoginMode);
}
