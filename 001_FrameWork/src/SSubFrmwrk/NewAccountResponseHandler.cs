/*
 * Declares a delegate for handlers that get a LobbyManager and a NewAccount.
 */
using System.Security.Cryptography;
using FrameWork;


namespace FrameWork.SSubFrmwrk
{
    public delegate void NewAccountResponseHandler (LobbyManager _sender, NewAccount _acc);
}
