/*
 * Code-behind for a user control whose constructor only loads its markup-declared layout.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;

namespace UCIGUI.Views;

public partial class DebugOutputView : UserControl
{
    public DebugOutputView()
    {
        InitializeComponent();
    }
}
