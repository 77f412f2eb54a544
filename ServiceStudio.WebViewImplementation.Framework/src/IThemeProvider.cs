/*
 * Handlers supply the Theme and a style sheet path; RefreshTheme is the only method.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IThemeProvider
    {
        event ThemeProviderGetThemeEventHandler GetTheme;
        event ThemeProviderGetStyleSheetPathEventHandler GetStyleSheetPath;

        void RefreshTheme();
    }
}
