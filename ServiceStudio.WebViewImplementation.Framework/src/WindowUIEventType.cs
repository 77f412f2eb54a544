/*
 * Window-level event kinds held by IUserEvent.WindowEventType; ContextMenuOpened is zero and the
 * default.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum WindowUIEventType
    {
        ContextMenuOpened,
        WindowOpened,
        WindowClosed,
        ShowWindow,
        HideWindow
    };
}
