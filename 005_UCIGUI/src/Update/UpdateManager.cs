using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AnalysisCluster.Shared.Version;

namespace UCIGUI.Update;

/// <summary>
/// The minimum-version gate at start and the update at exit, over the version service.
/// </summary>
public class UpdateManager
{
    private readonly IClientVersionService versionService;

    public UpdateManager(IClientVersionService versionService)
    {
        this.versionService = versionService;
    }

    /// <summary>
    /// The service's answer when the running version is below its minimum, else null (also when it can't be asked).
    /// </summary>
    public async Task<MinVersionResponse?> CheckMinimumVersion(SemanticVersion current)
    {
        var response = await versionService.GetMinimumVersionAsync();
        if (response == null || string.IsNullOrEmpty(response.MinimumVersion))
            return null;
        return new SemanticVersion(response.MinimumVersion) > current ? response : null;
    }

    /// <summary>
    /// The newest published version, or null when there is none or the service can't be asked; the caller compares
    /// it with the running one.
    /// </summary>
    public async Task<VersionInfo?> CheckForUpdates(SemanticVersion current)
    {
        try
        {
            var list = await versionService.GetVersionList();
            return list.Versions.OrderByDescending(v => v.Version).FirstOrDefault();
        }
        catch (Exception e)
        {
            System.Diagnostics.Trace.WriteLine($"Update check failed: {e.Message}");
            return null;
        }
    }

    /// <summary>
    /// Copies the version's zip into target and rewinds it for extraction.
    /// </summary>
    public async Task DownloadUpdate(VersionInfo version, Stream target)
    {
        await using var download = await versionService.DownloadVersion(version.VersionString);
        await download.CopyToAsync(target);
        target.Position = 0;
    }

    /// <summary>
    /// Windows batch file that waits for this program to exit, copies the unpacked update over baseDir and starts
    /// the program again.
    /// </summary>
    public string GetUpdateBat(string updateDir, string baseDir, string exeName)
    {
        baseDir = baseDir.TrimEnd('\\', '/');
        var exe = Path.Combine(baseDir, Path.ChangeExtension(exeName, ".exe"));
        return string.Join("\r\n",
            "@echo off",
            ":wait",
            $"tasklist /fi \"imagename eq {Path.GetFileName(exe)}\" | find /i \"{Path.GetFileName(exe)}\" > nul && (timeout /t 1 /nobreak > nul & goto wait)",
            $"xcopy /e /y /q \"{updateDir}\\*\" \"{baseDir}\"",
            $"start \"\" \"{exe}\"",
            "");
    }
}
