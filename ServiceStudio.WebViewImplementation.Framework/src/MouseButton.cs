/*
 * Buttons passed to HandleSpecialMouseButtonClick; Left is zero and the default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum MouseButton
    {
        Left,
        Middle,
        Right,
        Back,
        Forward
    };
}
