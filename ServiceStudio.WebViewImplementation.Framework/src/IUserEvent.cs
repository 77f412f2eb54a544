/*
 * Mutable record of one user interaction: its kind, window event kind, area, target, label and
 * context, a key code and the modifier-key states. Keycode is a Double, matching the double key
 * codes in ViewFrameworkEvents.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IUserEvent
    {
        UserInteractionType InteractionType { get; set; }
        WindowUIEventType WindowEventType { get; set; }
        String InteractionArea { get; set; }
        String TargetType { get; set; }
        String Label { get; set; }
        String Context { get; set; }
        Double Keycode { get; set; }
        Boolean CtrlDown { get; set; }
        Boolean AltDown { get; set; }
        Boolean ShiftDown { get; set; }
        Boolean MetaDown { get; set; }
    }
}
