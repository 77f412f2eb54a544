/*
 * Themes returned by ThemeProviderGetThemeEventHandler; Light is zero and the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum Theme
    {
        Light,
        Dark,
    }
}
