using Avalonia;
using Avalonia.Headless;
using Avalonia.ReactiveUI;
using Avalonia.Threading;
using Microsoft.AspNetCore.Builder;
using StandIn;
using UCIGUI;
using UCIGUI.Routing;
using UCIGUI.ViewModels;
using Xunit;

[assembly: AvaloniaTestApplication(typeof(Tests.UCIGUI.Session))]
[assembly: AvaloniaTestIsolation(AvaloniaTestIsolationLevel.PerAssembly)]

namespace Tests.UCIGUI;

/// <summary>
/// The 005 tests run the program's own App (one per test process, as its service provider is static) on Avalonia's
/// headless platform, against one stand-in server whose data folder they know. They run in one collection, alone.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class Session
{
    public const string Name = "UCIGUI app";

    static readonly Lazy<(WebApplication App, string Url, string Dir)> server = new(Start);

    public static string Url => server.Value.Url;
    public static string DataDir => server.Value.Dir;

    public static AppBuilder BuildAvaloniaApp()
    {
        PointAtServer();
        return AppBuilder.Configure<App>().UseHeadless(new AvaloniaHeadlessPlatformOptions()).UseReactiveUI();
    }



    /// <summary>Points the program's service addresses at the stand-in (other tests may have set them).</summary>
    public static void PointAtServer()
    {
        foreach (var name in new[] { "REMOTEENGINE_URL", "UPDATES_URL", "FEEDBACK_URL" })
            Environment.SetEnvironmentVariable(name, Url);
        Environment.SetEnvironmentVariable("VALVINIX_URL", Url + "/users");
    }

    static (WebApplication, string, string) Start()
    {
        string dir = Path.Combine(Path.GetTempPath(), "standin-005-" + Guid.NewGuid().ToString("N"));
        string from = Path.Combine(AppContext.BaseDirectory, "data");
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(dir, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
        var app = StandInServer.Build(new[] { "--urls", "http://127.0.0.1:0" }, dir);
        app.StartAsync().GetAwaiter().GetResult();
        return (app, app.Urls.First().TrimEnd('/'), dir);
    }

    public static T Get<T>() where T : notnull => App.GetRequiredService<T>();

    public static ViewModelBase? Page => Get<Router<ViewModelBase>>().Current;

    /// <summary>Runs the UI thread's jobs until the condition holds (10 s at most).</summary>
    public static async Task Until(Func<bool> condition)
    {
        var end = DateTime.UtcNow.AddSeconds(10);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out");
            await Task.Delay(20);
            Dispatcher.UIThread.RunJobs();
        }
    }
}

