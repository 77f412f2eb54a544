/*
 * Kinds of UI change that a user event can report.
 */
namespace BridaNia.GuidedTour.Framework
{
    public enum GuidedTourUIEventType
    {
        ContextMenuOpened,
        WindowOpened,
        WindowClosed,
        Show,
        Hide
    }
}
