using Avalonia.Controls;

namespace UCIGUI.Views;

public partial class ConfigureEngineView : UserControl
{
    /// <summary>
    /// Engine and server choice; each server is shown through EngineItemView.
    /// </summary>
    public ConfigureEngineView()
    {
        InitializeComponent();
    }
}
