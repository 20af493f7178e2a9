using Avalonia.ReactiveUI;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class StartEngineView : ReactiveUserControl<StartEngineViewModel>
{
    public StartEngineView()
    {
        InitializeComponent();
        // Activation loads the catalog in the view model.
        this.WhenActivated(disposables => { });
    }
}
