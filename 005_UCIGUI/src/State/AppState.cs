using System;
using System.Collections.Generic;
using System.Linq;
using AnalysisCluster.Shared.DedicatedEngineHub;
using ReactiveUI;
using ReactiveUI.SourceGenerators;

namespace UCIGUI.State;

/// <summary>
/// The engine's state shared by the pages, UCIManager and App. Entering Creating stamps JobCreated.
/// </summary>
public partial class AppState : ReactiveObject, IEngineState
{
    [Reactive] public partial EngineRunState EngineState { get; set; }
    [Reactive] public partial Guid JobId { get; set; }
    [Reactive] public partial Guid CurrentJobId { get; set; }
    [Reactive] public partial bool IsPrimaryEngineReady { get; set; }
    [Reactive] public partial DateTime? JobCreated { get; private set; }

    /// <summary>
    /// The latest BillChanged of each bill, oldest bill first; replaced as a whole on each update.
    /// </summary>
    [Reactive] public partial IEnumerable<BillChanged> BillEvents { get; private set; } = [];

    public AppState()
    {
        this.WhenAnyValue(x => x.EngineState)
            .Subscribe(state =>
            {
                if (state == EngineRunState.Creating)
                    JobCreated = DateTime.UtcNow;
            });
    }

    public void UpdateBill(BillChanged billChanged)
    {
        var id = billChanged.BillTransactions.Bill?.Id;
        var events = BillEvents.ToList();
        var index = events.FindIndex(b => b.BillTransactions.Bill?.Id == id);
        if (index >= 0)
            events[index] = billChanged;
        else
            events.Add(billChanged);
        BillEvents = events;
    }
}
