/*
 * Code-behind for a reactive user control typed to DefaultEngineViewModel; its constructor loads
 * the markup layout, then registers an activation handler.
 */
using System;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.ReactiveUI;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class DefaultEngineView : ReactiveUserControl<DefaultEngineViewModel>
{
    public DefaultEngineView()
    {
        InitializeComponent();
        // ReactiveUI runs this handler on each activation and disposes whatever is added to
        // disposables on deactivation.
        this.WhenActivated((Action<IDisposable> disposables) =>
        {
        });
    }
}
