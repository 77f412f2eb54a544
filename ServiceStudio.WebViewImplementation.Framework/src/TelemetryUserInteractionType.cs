/*
 * Interaction kinds for SendTelemetry; unlike UserInteractionType, it has no None member.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public enum TelemetryUserInteractionType
    {
        LeftClick,
        RightClick,
        DoubleClick,
        KeyPress,
        Scroll,
        DragDrop,
        TextInput
    };
}
