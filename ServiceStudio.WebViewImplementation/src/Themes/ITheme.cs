using Avalonia.Styling;

namespace ServiceStudio.WebViewImplementation.Themes
{
    /// <summary>
    /// Marks the one palette among the application's styles (LightTheme or DarkTheme), so that
    /// NativeThemeProvider can find it and swap it for the other.
    /// </summary>
    internal interface ITheme : IStyle
    {
    }
}
