// Stand-in server: not the real services. It answers on 127.0.0.1, plainly and from the files in data/, what the
// program calls: the account service, the engine catalog, versions, feedback, bills, the engine hub and the worker side.
namespace StandIn;

public static class StandInServer
{
    /// <summary>Builds the server. <paramref name="dataDir"/> holds its data files (default: data/ beside it).</summary>
    public static WebApplication Build(string[] args, string? dataDir = null)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        dataDir ??= Path.Combine(AppContext.BaseDirectory, "data");
        EngineHub.AddServices(builder.Services, dataDir);
        Worker.AddServices(builder.Services);
        var app = builder.Build();
        Accounts.Map(app, dataDir);
        Catalog.Map(app, dataDir);
        Versions.Map(app, dataDir);
        Feedback.Map(app, dataDir);
        Bills.Map(app, dataDir);
        EngineHub.Map(app, dataDir);
        Worker.Map(app, dataDir);
        Lobby.Map(app, dataDir);
        return app;
    }

    /// <summary>Starts a server on a free loopback port over a fresh copy of the data files; for tests.</summary>
    public static async Task<(WebApplication App, string Url)> StartAsync(string? dataDir = null)
    {
        string copy = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));
        CopyDir(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"), copy);
        var app = Build(new[] { "--urls", "http://127.0.0.1:0" }, copy);
        await app.StartAsync();
        return (app, app.Urls.First().TrimEnd('/'));
    }

    static void CopyDir(string from, string to)
    {
        Directory.CreateDirectory(to);
        foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target)!);
            File.Copy(file, target);
        }
    }

    public static void Main(string[] args) => Build(args).Run();
}
