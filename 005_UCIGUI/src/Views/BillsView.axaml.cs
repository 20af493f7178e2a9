using Avalonia.ReactiveUI;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class BillsView : ReactiveUserControl<BillsViewModel>
{
    public BillsView()
    {
        InitializeComponent();
        // Activation loads the bills in the view model.
        this.WhenActivated(disposables => { });
    }
}
