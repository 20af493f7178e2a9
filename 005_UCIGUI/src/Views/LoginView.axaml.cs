/*
 * Avalonia user control typed to a LoginViewModel through ReactiveUI, with its layout loaded from
 * XAML.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.ReactiveUI;
using Avalonia.Interactivity;
using Avalonia.Media;
using ReactiveUI;
using UCIGUI.ViewModels;

namespace UCIGUI.Views;

public partial class LoginView : ReactiveUserControl<LoginViewModel>
{
    public LoginView()
    {
        // Builds the controls declared in XAML; named controls can be used only after this call.
        InitializeComponent();
    }
}
