using System;
using Avalonia;
using Avalonia.ReactiveUI;

namespace UCIGUI;

public static class Program
{
    /// <summary>
    /// Started by a chess GUI as a UCI engine: stdout carries only UCI, so nothing here writes to it.
    /// </summary>
    [STAThread]
    public static void Main(string[] args) => BuildAvaloniaApp().StartWithClassicDesktopLifetime(args);

    public static AppBuilder BuildAvaloniaApp()
        => AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .WithInterFont()
            .LogToTrace()
            .UseReactiveUI();
}
