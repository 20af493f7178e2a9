/*
 * Drives the sign-in form. The login command stays disabled until the username has a non-blank
 * character and the password is non-empty. Running it clears the old error and asks the account
 * manager to sign in with the stay-logged-in choice. It then either routes to the engine page or
 * sets an error text. HasError follows ErrorMessage, so the error area shows while that text is
 * non-empty, and the other two commands open pages in the system's default handler.
 */
using System;
using System.Diagnostics;
using System.Reactive;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.Account;
using UCIGUI.Routing;

namespace UCIGUI.ViewModels;

/// <summary>
/// Sign-in page: a good login goes to the engine page, a refused one shows the error.
/// </summary>
public partial class LoginViewModel : ViewModelBase
{
    private readonly AccountManager accountManager;
    private readonly Router<ViewModelBase> router;
    private readonly ObservableAsPropertyHelper<bool> hasError;

    [Reactive] public partial string Username { get; set; } = string.Empty;
    [Reactive] public partial string Password { get; set; } = string.Empty;
    [Reactive] public partial string? ErrorMessage { get; private set; }
    [Reactive] public partial bool StayLoggedIn { get; set; }
    public bool HasError => hasError.Value;

    public ReactiveCommand<Unit, Unit> LoginCommand { get; }
    public ReactiveCommand<Unit, Unit> CreateAccountCommand { get; }
    public ReactiveCommand<Unit, Unit> ResetPasswordCommand { get; }

    public LoginViewModel(AccountManager accountManager, Router<ViewModelBase> router)
    {
        this.accountManager = accountManager;
        this.router = router;
        hasError = this.WhenAnyValue(x => x.ErrorMessage, message => !string.IsNullOrEmpty(message))
            .ToProperty(this, x => x.HasError);
        var canLogin = this.WhenAnyValue(x => x.Username, x => x.Password,
            (user, password) => !string.IsNullOrWhiteSpace(user) && !string.IsNullOrEmpty(password));
        LoginCommand = ReactiveCommand.CreateFromTask(Login, canLogin);
        CreateAccountCommand = ReactiveCommand.Create(() => OpenUrl("https://account.example/register"));
        ResetPasswordCommand = ReactiveCommand.Create(() => OpenUrl("https://account.example/resetpassword"));
    }

    private async Task Login()
    {
        // Cleared first so that a previous failure's message disappears while the new attempt is
        // pending.
        ErrorMessage = null;
        if (await accountManager.Login(Username, Password, StayLoggedIn))
            router.GoTo<EngineViewModel>();
        else
            ErrorMessage = "Wrong username or password";
    }

    /// <summary>
    /// UseShellExecute lets the operating system open the address with its default program instead
    /// of starting it as an executable.
    /// </summary>
    internal static void OpenUrl(string url) => Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
}
