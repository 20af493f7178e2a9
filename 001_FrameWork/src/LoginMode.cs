using System.Net.Sockets;


namespace FrameWork
{
    /// <summary>
    /// LOGIN_NONE is 0, the default of an unset field, and means no login mode is chosen.
    /// </summary>
    public enum LoginMode
    {
        LOGIN_NONE,
        LOGIN_PLAY,       // login as a playing member that can only play and chat.
        LOGIN_WATCH,      // login as a watching member that can watch and chat.
        LOGIN_CMS,        // login as a CMS member that automatically creates access to CMS.
        LOGIN_USER,       // login as a normal user
    }
}
