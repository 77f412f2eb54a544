/*
 * Icon opacities on a 0 to 1 scale: 0.4 when disabled, 0.7 for an icon button at rest, and 1.0
 * when hovered.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public static class ThemeConstants
    {
        public const double DisabledIconOpacity = 0.4;

        public const double IconButtonOpacity = 0.7;
        
        public const double IconButtonHoverOpacity = 1.0;
    }
}
