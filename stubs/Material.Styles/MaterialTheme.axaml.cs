// Stand-in for the Material theme (not the real one): a Styles holding Avalonia's FluentTheme and the control themes
// MaterialFlatButton and MaterialModernScrollViewer. It takes the properties App.axaml sets; the colours are kept, the
// look is Fluent's.
using Avalonia.Markup.Xaml;

namespace Material.Styles.Themes;

public class MaterialTheme : Avalonia.Styling.Styles
{
    public MaterialTheme() => AvaloniaXamlLoader.Load(this);

    /// <summary>Inherit follows the application's RequestedThemeVariant, which Fluent does by itself.</summary>
    public string BaseTheme { get; set; } = "";

    public string PrimaryColor { get; set; } = "";

    public string SecondaryColor { get; set; } = "";
}
