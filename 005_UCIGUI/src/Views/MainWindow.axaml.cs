/*
 * Defines the main application window, whose constructor loads its markup-defined layout and
 * controls.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace UCIGUI.Views;

public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
