/*
 * Avalonia user control typed to MenuViewModel; it loads its markup layout and registers an empty
 * ReactiveUI activation block.
 */
using System.Runtime.CompilerServices;
using Avalonia;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class MenuView : ReactiveUserControl<MenuViewModel>
{
    public MenuView()
    {
        InitializeComponent();
        // Subscriptions added to disp here would be disposed when the view deactivates.
        this.WhenActivated(disp => { });
    }
}
