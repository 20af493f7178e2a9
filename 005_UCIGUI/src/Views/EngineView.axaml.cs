using Avalonia.Controls;

namespace UCIGUI.Views;

public partial class EngineView: UserControl
{
    /// <summary>
    /// Host view; its XAML displays whatever object the DataContext exposes as ContentViewModel.
    /// </summary>
    public EngineView()
    {
        this.InitializeComponent();
    }
}
