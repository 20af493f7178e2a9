/*
 * Chooses which of three injected child view models the engine panel shows, based on the shared
 * engine state. Waiting maps to the start view, Creating to the loading view and Running to the
 * running view. Any other state falls back to the start view. State changes are handled on the
 * main thread.
 */
using System;
using System.Reactive.Linq;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using UCIGUI.State;

namespace UCIGUI.ViewModels;

public partial class EngineViewModel : ViewModelBase
{
    private readonly IEngineState engineState;

    private StartEngineViewModel startEngineViewModel;
    private LoadingEngineViewModel loadingEngineViewModel;
    private RunningEngineViewModel runningEngineViewModel;
    [Reactive]
    public partial ViewModelBase ContentViewModel { get; private set; }

    public EngineViewModel(IEngineState enginestate, StartEngineViewModel startEngineVM, LoadingEngineViewModel loadingEngineVM, RunningEngineViewModel runningEngineVM)
    {
        startEngineViewModel = startEngineVM;
        loadingEngineViewModel = loadingEngineVM;
        runningEngineViewModel = runningEngineVM;
        engineState = enginestate;
        ContentViewModel = startEngineViewModel;


        this.engineState.WhenAnyValue(x => x.EngineState)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(SetContentViewModel);

        // Applying the current state directly sets the correct content right away, before the
        // notification scheduled through ObserveOn arrives.
        SetContentViewModel(engineState.EngineState);
    }

    private void SetContentViewModel(EngineRunState state)
    {
        ContentViewModel = state switch
        {
            EngineRunState.Waiting => startEngineViewModel,
            EngineRunState.Creating => loadingEngineViewModel,
            EngineRunState.Running => runningEngineViewModel,
            _ => startEngineViewModel
        };
    }
}
