using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia.Controls;
using ReactiveUI;
using ReactiveUI.SourceGenerators;
using System.Timers;


namespace UCIGUI.ViewModels
{
    public partial class LoadingEngineViewModel : ViewModelBase, IActivatableViewModel
    {
        [Reactive]
        public partial string CountdownDisplay { get; set; }


        public ViewModelActivator Activator { get; private set; }
        public LoadingEngineViewModel(State.IEngineState engineState)
        {
            CountdownDisplay = string.Empty;

            Activator = new ViewModelActivator();

            // Timer for countdown
            TimeSpan start = TimeSpan.FromSeconds(0);
            Action<TimeSpan> updateCountdown = x =>
            {
                // A null JobCreated yields an empty display. "mm" shows only the minutes
                // component, so 1:05:03 elapsed appears as "05:03".
                CountdownDisplay = (DateTime.UtcNow - engineState.JobCreated)?.ToString(@"mm\:ss") ?? "";
            };

            // Initialize display with real elapsed time if available
            CountdownDisplay = CountdownDisplay = (DateTime.UtcNow - engineState.JobCreated)?.ToString(@"mm\:ss") ?? "";

            this.WhenActivated((CompositeDisposable compositeDisposables) =>
            {
                // Refreshes on each activation so the first shown value is current instead of
                // waiting up to a second.
                CountdownDisplay = CountdownDisplay = (DateTime.UtcNow - engineState.JobCreated)?.ToString(@"mm\:ss") ?? "";
                // Each tick recomputes from the current time, so the display follows real elapsed
                // time.
                Observable
                    .Interval(TimeSpan.FromSeconds(1))
                    .Select(x => start = start.Add(TimeSpan.FromSeconds(1)))
                    .ObserveOn(RxApp.MainThreadScheduler)
                    .Subscribe(updateCountdown)
                    .DisposeWith(compositeDisposables);
            });
        }
    }
}
