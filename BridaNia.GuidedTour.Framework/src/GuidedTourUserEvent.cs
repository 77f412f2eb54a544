/*
 * Plain data object for one user interaction, recording what the user did, the resulting UI
 * change, where it happened and which modifier keys were held. It adds no logic of its own to
 * IGuidedTourUserEvent.
 */
using BridaNia.GuidedTour.Framework.Model;

namespace BridaNia.GuidedTour.Framework
{
    //Base class for the User Event that drives a lot of the Guided tour...
    public class GuidedTourUserEvent : IGuidedTourUserEvent, IGuidedTourEvent
    {
        public GuidedTourUserInteractionType InteractionType { get; set; }
        public GuidedTourUIEventType UIEventType { get; set; }
        public string InteractionArea { get; set; }
        public string TargetType { get; set; }
        public string Label { get; set; }
        public string Context { get; set; }
        public double Keycode { get; set; }
        /// <summary>
        /// Each modifier flag is independent, so several can be true at once.
        /// </summary>
        public bool CtrlDown { get; set; }
        public bool AltDown { get; set; }
        public bool ShiftDown { get; set; }
        public bool MetaDown { get; set; }
    }
}
