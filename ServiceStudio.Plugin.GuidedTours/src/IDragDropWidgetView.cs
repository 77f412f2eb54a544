/*
 * Declares the three string values a drag-and-drop widget step view is given: the widget type, the
 * widget text and the target name.
 */
using ServiceStudio.Plugin.GuidedTours.Actions;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours;

public interface IDragDropWidgetView
{
    string WidgetType { get; set; }
    string WidgetText { get; set; }
    string TargetName { get; set; }
}
