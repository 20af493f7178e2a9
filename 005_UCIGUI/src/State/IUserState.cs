/*
 * Observable login state: login flag, user result, username and token, plus Logout.
 */
using ValviNix.Messages;
using System.ComponentModel;

namespace UCIGUI.State;

public interface IUserState : INotifyPropertyChanged
{
    bool IsLoggedIn { get; set; }
    GetUserResult? User { get; set; }
    string? Username { get; set; }
    string? Token { get; set; }
    void Logout();
}
