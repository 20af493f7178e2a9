/*
 * Callback interface to which a LogonClientConnection passes itself as sender, reporting either a
 * received YourIdData or one of several logon failures, including timeout and unreachability.
 */
namespace FrameWork.SSubFrmwrk
{
    public interface ILogonListener
    {
        void OnInvalidPassword (LogonClientConnection _sender);
        void OnAlreadyLoggedOn(LogonClientConnection _sender);
        void OnAccountLockout (LogonClientConnection _sender);
        void OnGuidDisabled (LogonClientConnection _sender);
        void OnIdTimeout (LogonClientConnection _sender);
        void IdReceived (LogonClientConnection _sender, YourIdData _yid);
        void OnUnreachable (LogonClientConnection _sender);
    }
}
