using System;
using System.IO;
using System.Text.Json;

namespace UCIGUI.Settings;

/// <summary>
/// Loads the user settings from settings.json in the working directory (beside cred.dat) and writes them back on
/// every update. A missing or unreadable file gives the defaults.
/// </summary>
public class SettingsManager
{
    private const string SettingsFile = "settings.json";
    private static readonly JsonSerializerOptions jsonOptions = new(JsonSerializerDefaults.Web) { WriteIndented = true };
    private readonly object fileLock = new();

    public UserSettings Settings { get; }

    public SettingsManager()
    {
        try
        {
            Settings = JsonSerializer.Deserialize<UserSettings>(File.ReadAllText(SettingsFile), jsonOptions) ?? new UserSettings();
        }
        catch (Exception e) when (e is IOException or JsonException)
        {
            Settings = new UserSettings();
        }
    }

    public void UpdateSettings(Action<UserSettings> update)
    {
        lock (fileLock)
        {
            update(Settings);
            File.WriteAllText(SettingsFile, JsonSerializer.Serialize(Settings, jsonOptions));
        }
    }
}
