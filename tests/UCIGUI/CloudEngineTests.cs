using System.Collections.Concurrent;
using System.Reactive.Linq;
using System.Text;
using AnalysisCluster.Shared.Billing;
using AnalysisCluster.Shared.DedicatedEngineHub;
using Avalonia.Headless.XUnit;
using UCIGUI.Account;
using UCIGUI.Engine;
using UCIGUI.State;
using UCIGUI.ViewModels;
using ValviNix;
using Xunit;

namespace Tests.UCIGUI;

/// <summary>
/// The cloud engine end to end: the program starts a paid engine through the stand-in hub, whose worker runs 004's
/// DedicatedJobHandler on stockfish, and relays the GUI's UCI lines to it. Signed in as "admin", so the unpaid
/// "player" of the other tests keeps no ducats and no bills.
/// </summary>
[Collection(Session.Name)]
public class CloudEngineTests
{
    /// <summary>Collects stdout's lines.</summary>
    class Lines : TextWriter
    {
        readonly StringBuilder current = new();
        public readonly BlockingCollection<string> All = new();
        public override Encoding Encoding => Encoding.UTF8;
        /// <summary>
        /// A newline completes a line, with a trailing carriage return trimmed, and the finished
        /// line is queued for Take.
        /// </summary>
        public override void Write(char value)
        {
            if (value == '\n') { All.Add(current.ToString().TrimEnd('\r')); current.Clear(); }
            else current.Append(value);
        }
    }

    [AvaloniaFact]
    public async Task APaidEngineStartsThroughTheHubAndAnswersGoWithABestMove()
    {
        Session.PointAtServer();
        var accounts = new ValviNixClientInst();
        // 200 ducats are credited, so the start below can be paid.
        Assert.True(await accounts.AddDucats(await accounts.CreateAdminTokenAsync(), "admin", 200, "test"));
        Session.Get<AccountManager>().Logout();
        var login = Session.Get<LoginViewModel>();
        (login.Username, login.Password, login.StayLoggedIn) = ("admin", "pwd", false);
        await login.LoginCommand.Execute();
        var start = (StartEngineViewModel)((EngineViewModel)Session.Page!).ContentViewModel;
        start.Activator.Activate();
        await Session.Until(() => start.ConfigureEngineViewModel is { EngineNames: var names } && names.Any());
        var config = start.ConfigureEngineViewModel!;
        config.SelectedEngineName = config.EngineNames.Single(e => e.DisplayName == "Stockfish");
        config.SelectedEngineCatalogItem = config.EngineCatalogItems.Single(i => i.Name == "Engine 4");

        var uciManager = Session.Get<UCIManager>();
        var ready = new TaskCompletionSource();
        var bills = new ConcurrentQueue<BillChanged>();
        // The delegates are kept in locals so the exact same instances can be unsubscribed in
        // finally.
        EngineEventHandler onReady = () => ready.TrySetResult();
        BillChangedEventHandler onBill = bills.Enqueue;
        uciManager.EngineReady += onReady;
        uciManager.BillChanged += onBill;
        var (stdin, stdout) = (Console.In, Console.Out);
        var output = new Lines();
        try
        {
            // stdout is swapped before the start, so engine output is captured from the first
            // line.
            Console.SetOut(output);
            await start.StartCommand.Execute();
            // stdin is replaced only after EngineReady, so the commands aren't read before the
            // engine can take them.
            await Session.Until(() => ready.Task.IsCompleted);
            Console.SetIn(new StringReader("position startpos\ngo depth 5\n"));
            uciManager.StartReading();

            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(30));
            var lines = new List<string>();
            // Lines are collected until one starts with "bestmove". Take throws once the 30 s
            // token fires.
            do lines.Add(output.All.Take(timeout.Token)); while (!lines[^1].StartsWith("bestmove"));
            Assert.Contains(lines, l => l.StartsWith("info depth 5"));
            // The pattern requires from and to squares after "bestmove".
            Assert.Matches("^bestmove [a-h][1-8][a-h][1-8]", lines[^1]);
        }
        finally
        {
            Console.SetIn(stdin);
            Console.SetOut(stdout);
            uciManager.EngineReady -= onReady;
            uciManager.BillChanged -= onBill;
            await uciManager.Stop();
            // The state is reset to Waiting because the other tests expect to find the engine
            // idle.
            Session.Get<IEngineState>().EngineState = EngineRunState.Waiting; // as the other tests find the program
        }
        var bill = bills.First().BillTransactions;
        Assert.Equal(("admin", BillingStatus.RUNNING, BillingInterval.Daily), (bill.Bill!.Username, bill.Bill.BillingStatus, bill.Bill.BillingInterval));
        // The bill's single transaction must equal its per-unit price, so exactly one unit was
        // charged at the start.
        Assert.Equal(bill.Bill.DucatsPerUnit, Assert.Single(bill.Transactions!).DucatAmount);
    }
}
