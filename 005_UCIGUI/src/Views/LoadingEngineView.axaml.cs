using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.ReactiveUI;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class LoadingEngineView : ReactiveUserControl<LoadingEngineViewModel>
{
    /// <summary>
    /// Host for the engine-loading wait screen; its markup binds CountdownDisplay from the view model.
    /// </summary>
    public LoadingEngineView()
    {
        this.InitializeComponent();
        // Registers activation with no subscriptions.
        this.WhenActivated(disposables => { });
    }
}
