/*
 * Three placement values; Over is the first member and so the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum RelativePosition
    {
        Over,
        Before,
        After
    }
}
