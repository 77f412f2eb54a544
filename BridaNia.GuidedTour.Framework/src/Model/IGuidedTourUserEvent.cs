/*
 * Contract for an event raised by the client, implemented by GuidedTourUserEvent. Every property
 * is settable, so a receiver can fill the event field by field.
 */
namespace BridaNia.GuidedTour.Framework.Model
{
    //Contract for a user event raised by the client
    public interface IGuidedTourUserEvent : IGuidedTourEvent
    {
        GuidedTourUserInteractionType InteractionType { get; set; }
        GuidedTourUIEventType UIEventType { get; set; }
        string InteractionArea { get; set; }
        string TargetType { get; set; }
        string Label { get; set; }
        string Context { get; set; }
        double Keycode { get; set; }
        bool CtrlDown { get; set; }
        bool AltDown { get; set; }
        bool ShiftDown { get; set; }
        bool MetaDown { get; set; }
    }
}
