/*
 * Exposes the running version and one command per link; each command hands its fixed URL to
 * LoginViewModel.OpenUrl.
 */
using System.Reactive;
using ReactiveUI;

namespace UCIGUI.ViewModels;

/// <summary>
/// About page: the program's version and the links it shows, opened in the browser.
/// </summary>
public class AboutViewModel : ViewModelBase
{
    /// <summary>
    /// Text form of App.AppVersion, read once when the page is created.
    /// </summary>
    public string Version { get; } = App.AppVersion.ToString();

    public ReactiveCommand<Unit, Unit> OpenSourceCommand { get; } = Open("https://remoteengine.example/source");
    public ReactiveCommand<Unit, Unit> OpenLicenseCommand { get; } = Open("https://remoteengine.example/license");
    public ReactiveCommand<Unit, Unit> OpenHomepageCommand { get; } = Open("https://remoteengine.example");
    public ReactiveCommand<Unit, Unit> OpenStockfishSourceCommand { get; } = Open("https://foss.example/stockfish");
    public ReactiveCommand<Unit, Unit> OpenLc0SourceCommand { get; } = Open("https://foss.example/lc0");

    /// <summary>
    /// Each call builds a separate command with no can-execute condition, so every link property
    /// gets its own, always runnable.
    /// </summary>
    private static ReactiveCommand<Unit, Unit> Open(string url) => ReactiveCommand.Create(() => LoginViewModel.OpenUrl(url));
}
