/*
 * Text weights for tooltip content; Regular is zero and the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum TooltipAttribute
    {
        Regular,
        Bold
    }
}
