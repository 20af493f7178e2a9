// Stand-in for the update server (not the real one), as RemoteClientVersionService calls it: the minimum version
// (data/minversion.json), the version list (data/versions.json) and each version's download, a zip made from the
// folder data/update/{version}/. An empty download URL in the files becomes this server's download route.
using System.IO.Compression;
using System.Text.Json;
using AnalysisCluster.Shared.Version;

namespace StandIn;

public static class Versions
{
    public static void Map(WebApplication app, string dataDir)
    {
        app.MapGet("/update/minversion", (HttpRequest request) =>
        {
            var min = Read<MinVersionResponse>(dataDir, "minversion.json");
            if (min.DownloadUrl == "") min.DownloadUrl = DownloadUrl(request, min.MinimumVersion);
            return Results.Json(min);
        });
        app.MapGet("/update/versions.json", (HttpRequest request) =>
        {
            var list = Read<VersionList>(dataDir, "versions.json");
            foreach (var version in list.Versions.Where(v => v.Url == ""))
                version.Url = DownloadUrl(request, version.VersionString);
            return Results.Json(list);
        });
        app.MapGet("/update/download/{version}", (string version) =>
        {
            string folder = Path.Combine(dataDir, "update", version);
            if (!Directory.Exists(folder)) return Results.NotFound();
            var zip = new MemoryStream();
            ZipFile.CreateFromDirectory(folder, zip);
            zip.Position = 0;
            return Results.File(zip, "application/zip", $"{version}.zip");
        });
    }

    static T Read<T>(string dataDir, string file)
        => JsonSerializer.Deserialize<T>(File.ReadAllText(Path.Combine(dataDir, file)), JsonSerializerOptions.Web)!;

    static string DownloadUrl(HttpRequest request, string version)
        => $"{request.Scheme}://{request.Host}/update/download/{version}";
}
