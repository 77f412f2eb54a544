/*
 * Attached Avalonia properties that tag controls with an interaction area, label and target type
 * for user-event reporting. All three are inheritable, so a value set on a container is read by
 * every descendant that has no value of its own. When no interaction area is set, the reader can
 * fall back to the owning window.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public static class UserEventProperties
    {
        public static readonly AttachedProperty<string> InteractionAreaProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
                "InteractionArea",
                typeof(UserEventProperties),
                inherits: true);

        public static readonly AttachedProperty<string> LabelProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
                "Label",
                typeof(UserEventProperties),
                inherits: true);

        public static readonly AttachedProperty<string> TargetTypeProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
                "TargetType",
                typeof(UserEventProperties),
                inherits: true);

        public static void SetInteractionArea(Control target, string interactionArea)
        {
            target.SetValue(InteractionAreaProperty, interactionArea);
        }

        /// <summary>
        /// With windowFallback, a missing area becomes the class name of the root window, or its
        /// Title when that class is Window itself. For example, a SettingsWindow subclass gives
        /// "SettingsWindow" and a bare Window titled "Find" gives "Find". When there is no window
        /// root, the result stays null.
        /// </summary>
        public static string GetInteractionArea(Control target, bool windowFallback = true)
        {
            var interactionArea = target.GetValue(InteractionAreaProperty);

            if (interactionArea == null && windowFallback)
            {
                interactionArea = (target.GetVisualRoot() as Window)?.GetType().Name;
                if (interactionArea == nameof(Window))
                    interactionArea = (target.GetVisualRoot() as Window)?.Title;
            }

            return interactionArea;
        }

        public static string GetWindowName(Control target)
        {
            // Returns an empty string outside a Window. Otherwise it returns the window's own
            // area, using the same class-name or title fallback.
            return target.GetVisualRoot() is not Window win ? string.Empty : GetInteractionArea(win, true);
        }

        public static string GetLabel(Control target)
        {
            return target.GetValue(LabelProperty);
        }

        public static void SetLabel(Control target, string label)
        {
            target.SetValue(LabelProperty, label);
        }

        public static string GetTargetType(Control target)
        {
            return target.GetValue(TargetTypeProperty);
        }

        public static void SetTargetType(Control target, string targetType)
        {
            target.SetValue(TargetTypeProperty, targetType);
        }

        public static void SetProperties(Control target, string targetType, string label)
        {
            SetLabel(target, label);
            SetTargetType(target, targetType);
        }

        /// <summary>
        /// The label and target type are set before the interaction area.
        /// </summary>
        public static void SetProperties(Control target, string interactionArea, string targetType, string label)
        {
            SetProperties(target, targetType, label);
            SetInteractionArea(target, interactionArea);
        }
    }
}
