/*
 * Shows a blocking notice that the running version is below the required minimum. The constructor
 * fills in the message, wires the exit button and an optional clickable download link. On Windows,
 * opening the window removes its minimize box, and every close request is cancelled.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;

namespace UCIGUI.Views;

public partial class UpdateRequiredWindow : Window
{
    /// <summary>
    /// Index passed to GetWindowLong and SetWindowLong to read and write the window's style bits.
    /// </summary>
    private const int GWL_STYLE = -16;
    private const int WS_MINIMIZEBOX = 0x00020000;

    [DllImport("user32.dll")]
    private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

    [DllImport("user32.dll")]
    private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

    public UpdateRequiredWindow(string currentVersion, string minimumVersion, string downloadUrl)
    {
        InitializeComponent();
        MessageText.Text = $"Your version ({currentVersion}) is outdated. Minimum required version: {minimumVersion}.";
        ExitButton.Click += (_, _) => Environment.Exit(0);

        if (!string.IsNullOrEmpty(downloadUrl))
        {
            DownloadLink.Text = downloadUrl;
            // The link is wired only for a non-empty URL. UseShellExecute hands it to the system's
            // default handler.
            DownloadLink.PointerPressed += (_, _) =>
            {
                Process.Start(new ProcessStartInfo(downloadUrl) { UseShellExecute = true });
            };
        }
    }

    protected override void OnOpened(EventArgs e)
    {
        base.OnOpened(e);
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            var handle = TryGetPlatformHandle()?.Handle;
            if (handle != null && handle != IntPtr.Zero)
            {
                var style = GetWindowLong(handle.Value, GWL_STYLE);
                // Masking clears only the minimize bit and keeps the other style bits.
                SetWindowLong(handle.Value, GWL_STYLE, style & ~WS_MINIMIZEBOX);
            }
        }
    }

    protected override void OnClosing(WindowClosingEventArgs e)
    {
        // Cancelling every close leaves the exit button as the way out.
        e.Cancel = true;
    }
}
