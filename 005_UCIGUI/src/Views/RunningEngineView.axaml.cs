/*
 * Code-behind for the running-engine page; it only loads its markup.
 */
using Avalonia.Controls;

namespace UCIGUI.Views;

public partial class RunningEngineView : UserControl
{
    public RunningEngineView()
    {
        InitializeComponent();
    }
}
