/*
 * Parameterless delegates behind IThemeProvider's events, returning the theme and a style sheet
 * path.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate Theme ThemeProviderGetThemeEventHandler();
    public delegate string ThemeProviderGetStyleSheetPathEventHandler();
}
