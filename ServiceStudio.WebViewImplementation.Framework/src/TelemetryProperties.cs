/*
 * Defines four string attached properties that tag controls with telemetry context: window name,
 * interaction area, label and type. Each one is registered with inheritance, so a value set on a
 * container is read by every descendant that has no value of its own. The getters for window name
 * and interaction area fall back to details of the control's visual root window when no value is
 * found.
 */
using BridaNia.RuntimeCommon;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.VisualTree;

namespace ServiceStudio.WebViewImplementation.Framework
{
    public static class TelemetryProperties
    {
        public static readonly AttachedProperty<string> WindowNameProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
            "WindowName",
            typeof(TelemetryProperties),
            inherits: true);

        public static readonly AttachedProperty<string> InteractionAreaProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
            "InteractionArea",
            typeof(TelemetryProperties),
            inherits: true);

        public static readonly AttachedProperty<string> LabelProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
            "Label",
            typeof(TelemetryProperties),
            inherits: true);

        public static readonly AttachedProperty<string> TypeProperty =
            AvaloniaProperty.RegisterAttached<Control, string>(
            "Type",
            typeof(TelemetryProperties),
            inherits: true);

        public static void SetWindowName(Control target, string window)
        {
            target.SetValue(WindowNameProperty, window);
        }

        public static void SetInteractionArea(Control target, string interactionArea)
        {
            target.SetValue(InteractionAreaProperty, interactionArea);
        }

        public static string GetInteractionArea(Control target, bool windowFallback = true)
        {
            string field = target.GetValue(InteractionAreaProperty);
            // Only a null value triggers the fallback, so an empty string is returned as it
            // stands. When the visual root is not a Window, the result stays null.
            if (field == null && windowFallback)
            {
                if (target.GetVisualRoot() is Window w)
                {
                    field = w.GetType().Name;

                    // A Window subclass is identified by its type name, while a plain Window has
                    // only its Title to tell it apart. For example, a root of type Window titled
                    // Settings yields Settings.
                    if (field == typeof(Window).Name)
                    {
                        field = w.Title;
                    }
                }
            }
            return field;
        }

        public static string GetWindowName(Control target)
        {
            var field = target.GetValue(WindowNameProperty);
            // A non-empty value set on the control or inherited from an ancestor wins over any
            // window-based fallback.
            if (!field.IsNullOrEmpty())
            {
                return field;
            }

            if (target.GetVisualRoot() is not Window window)
            {
                return string.Empty;
            }

            // Reads the window's own InteractionArea, so a window without one yields its type
            // name, or its Title for a plain Window.
            return GetInteractionArea(window);
        }

        public static string GetLabel(Control target)
        {
            return target.GetValue(LabelProperty);
        }

        public static void SetLabel(Control target, string label)
        {
            target.SetValue(LabelProperty, label);
        }

        public static string GetType(Control target)
        {
            return target.GetValue(TypeProperty);
        }

        public static void SetType(Control target, string type)
        {
            target.SetValue(TypeProperty, type);
        }

        public static void SetProperties(Control target, string type, string label)
        {
            SetLabel(target, label);
            SetType(target, type);
        }

        /// <summary>
        /// interactionArea may be null. It is then stored like any other value, and
        /// GetInteractionArea on this control falls back to the window.
        /// </summary>
        public static void SetProperties(Control target, [AllowNull] string interactionArea, string type, string label)
        {
            SetProperties(target, type, label);
            SetInteractionArea(target, interactionArea);
        }
    }
}
