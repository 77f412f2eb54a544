/*
 * A dark theme as Avalonia styles, loaded from matching XAML markup.
 */
using Avalonia.Markup.Xaml;
using Avalonia.Styling;

#nullable disable
namespace ServiceStudio.WebViewImplementation.Themes
{
    internal class DarkTheme : Styles, ITheme
    {
        public DarkTheme()
        {
            // Fills this style collection from the XAML that accompanies this class.
            AvaloniaXamlLoader.Load(this);
        }
    }
}
