/*
 * Shows the running engine's name and bill list; both come from engine state changes and are moved
 * to the UI thread. The name is read from the UCI manager each time the run state changes, not
 * when the name itself changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using ReactiveUI;
using UCIGUI.Engine;
using UCIGUI.State;

namespace UCIGUI.ViewModels;

/// <summary>
/// Engine page while an engine runs: its name and its bills as they change.
/// </summary>
public class RunningEngineViewModel : ViewModelBase
{
    private readonly ObservableAsPropertyHelper<string> engineName;
    private readonly ObservableAsPropertyHelper<IEnumerable<string>> bills;

    public string EngineName => engineName.Value;
    public IEnumerable<string> Bills => bills.Value;

    public RunningEngineViewModel(IEngineState engineState, UCIManager uciManager)
    {
        engineName = engineState.WhenAnyValue(x => x.EngineState).Select(_ => uciManager.EngineName)
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.EngineName, string.Empty);
        // Each new BillEvents value is rendered again in full, as one Describe line per event.
        bills = engineState.WhenAnyValue(x => x.BillEvents)
            .Select(events => events.Select(e => BillsViewModel.Describe(e.BillTransactions)).ToList().AsEnumerable())
            .ObserveOn(RxApp.MainThreadScheduler)
            .ToProperty(this, x => x.Bills, Enumerable.Empty<string>());
    }
}
