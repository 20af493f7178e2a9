/*
 * Checks that window placement survives a round trip. A headless window is sized, moved and closed
 * under the app's WindowStateManager. A new SettingsManager must then report those bounds, and a
 * new window must be restored to them.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using UCIGUI.Settings;
using Xunit;

namespace Tests.UCIGUI;

[Collection(Session.Name)]
public class SettingsTests
{
    [AvaloniaFact]
    public void WindowPlacementComesBackFromSettingsJson()
    {
        var windowStateManager = Session.Get<WindowStateManager>();
        var window = new Window();
        windowStateManager.AttachToWindow(window);
        window.Show();
        window.WindowState = WindowState.Normal;
        window.Width = 900;
        window.Height = 700;
        window.Position = new PixelPoint(50, 60);
        window.Close();
        windowStateManager.DetachFromWindow();

        // This is a fresh SettingsManager rather than the shared one, so the values must come back
        // from what was saved, and IsFirstRun must be false once a save has happened.
        var bounds = new SettingsManager().Settings.WindowBounds;
        Assert.Equal((900d, 700d, 50d, 60d, false), (bounds.Width, bounds.Height, bounds.X, bounds.Y, bounds.IsFirstRun));
        var restored = new Window();
        new WindowStateManager(new SettingsManager()).AttachToWindow(restored);
        Assert.Equal((900d, 700d, WindowState.Normal), (restored.Width, restored.Height, restored.WindowState));
    }
}
