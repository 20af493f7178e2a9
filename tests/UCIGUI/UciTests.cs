/*
 * Feeds the app's UCI manager a scripted console session of uci, isready and quit, with stdin and
 * stdout swapped for in-memory ones. It checks the replies once the ReceivedQuit event fires.
 */
using Avalonia.Headless.XUnit;
using UCIGUI.Account;
using UCIGUI.Engine;
using Xunit;

namespace Tests.UCIGUI;

[Collection(Session.Name)]
public class UciTests
{
    [AvaloniaFact]
    public async Task AnswersUciAndIsReadyAndRaisesQuit()
    {
        Session.PointAtServer();
        Session.Get<AccountManager>().Logout();
        var uciManager = Session.Get<UCIManager>();
        var quit = new TaskCompletionSource();
        EngineEventHandler onQuit = () => quit.TrySetResult();
        uciManager.ReceivedQuit += onQuit;
        var (stdin, stdout) = (Console.In, Console.Out);
        var output = new StringWriter();
        try
        {
            Console.SetIn(new StringReader("uci\nisready\nquit\n"));
            Console.SetOut(output);
            uciManager.StartReading();
            await quit.Task.WaitAsync(TimeSpan.FromSeconds(10));
        }
        finally
        {
            // The handler and the console are put back even on timeout, because the app and
            // Console are shared by the whole test process.
            uciManager.ReceivedQuit -= onQuit;
            Console.SetIn(stdin);
            Console.SetOut(stdout);
        }

        // Blank lines and surrounding whitespace are dropped, so the replies must be exactly two
        // id lines, then uciok and readyok.
        var lines = output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        Assert.StartsWith("id name ", lines[0]);
        Assert.StartsWith("id author ", lines[1]);
        Assert.Equal(new[] { "uciok", "readyok" }, lines[2..]);
    }
}
