/*
 * None takes value zero, so each other member is one higher than its TelemetryUserInteractionType
 * namesake; for example, LeftClick is 1 here and 0 there.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum UserInteractionType
    {
        None,
        LeftClick,
        RightClick,
        DoubleClick,
        KeyPress,
        Scroll,
        DragDrop,
        TextInput
    };
}
