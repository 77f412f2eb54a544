/*
 * An ITheme that is an Avalonia style collection, filled from its companion XAML when constructed.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Styling;

namespace ServiceStudio.WebViewImplementation.Themes
{
    class LightTheme : Styles, ITheme
    {
        public LightTheme()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
