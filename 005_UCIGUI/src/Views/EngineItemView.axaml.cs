using Avalonia.Controls;

namespace UCIGUI.Views;

public partial class EngineItemView: UserControl
{
    /// <summary>
    /// Card view with no code-behind logic; its XAML binds Name, SpeedDisplay and CostPerMinuteDisplay from the
    /// DataContext.
    /// </summary>
    public EngineItemView()
    {
        this.InitializeComponent();
    }
}
