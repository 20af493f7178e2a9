using System.Collections.ObjectModel;
using System.Diagnostics;
using Avalonia.Threading;

namespace UCIGUI.Debugging;

/// <summary>
/// Trace listener that keeps every trace line for the debug output page; lines are added on the UI thread.
/// </summary>
public class DebugListener : TraceListener
{
    public ObservableCollection<string> Messages { get; } = new();

    public override void Write(string? message) => WriteLine(message);

    public override void WriteLine(string? message)
    {
        if (message == null)
            return;
        if (Dispatcher.UIThread.CheckAccess())
            Messages.Add(message);
        else
            Dispatcher.UIThread.Post(() => Messages.Add(message));
    }
}
