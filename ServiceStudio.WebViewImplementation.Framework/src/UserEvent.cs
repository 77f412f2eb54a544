/*
 * A settable data object for one user interaction or window event raised by the view framework.
 * ToGuidedTourUserEvent copies part of it into a guided-tour event.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public class UserEvent : IUserEvent
    {
        public UserInteractionType InteractionType { get; set; }
        public WindowUIEventType WindowEventType { get; set; }
        public string InteractionArea { get; set; }
        public string TargetType { get; set; }
        public string Label { get; set; }
        public string Context { get; set; }
        /// <summary>
        /// The key code arrives as a double, the same type the view framework's key-press callback
        /// passes.
        /// </summary>
        public double Keycode { get; set; }
        public bool CtrlDown { get; set; }
        public bool AltDown { get; set; }
        public bool ShiftDown { get; set; }
        public bool MetaDown { get; set; }
    }
}
