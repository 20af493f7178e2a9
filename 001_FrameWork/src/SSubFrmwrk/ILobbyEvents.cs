/*
 * Declares callbacks that get the LobbyManager as sender: the LobbyEventHandler delegate, and
 * ILobbyEvents, whose methods report received statistics, a forced logoff with an int count, a
 * received YourIdData, and logon failures such as a bad password, lockout, timeout or an
 * unreachable server.
 */
namespace FrameWork.SSubFrmwrk
{
    public delegate void LobbyEventHandler (LobbyManager _sender);

    public interface ILobbyEvents
    {
        void OnReceivedStatistics(LobbyManager _sender, StatisticsData _stats);
        void OnForceLogoff (LobbyManager _sender, int _nPopCount);
        void OnIdReceived (LobbyManager _sender, YourIdData _data);
        void OnInvalidPassword (LobbyManager _sender);
        void OnAlreadyLoggedOn (LobbyManager lobbyManager);
        void OnAccountLockout (LobbyManager lobbyManager);
        void OnGuidDisabled (LobbyManager lobbyManager);
        void OnReceiveIdTimeout (LobbyManager lobbyManager);
        void OnAccessDenied (LobbyManager lobbyManager);
        void OnUnreachable (LobbyManager _lobbyManager);
    }
}
