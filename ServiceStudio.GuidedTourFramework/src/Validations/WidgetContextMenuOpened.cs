/*
 * Ending-step validation for a context menu opened in the interface editor on a custom widget. The
 * widget comes from the first aggregator window's object in edition, and the check passes when its
 * descriptor's display name contains the validation parameter.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Presenter;
using System.Linq;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class WidgetContextMenuOpened : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    private const string InterfaceEditorArea = "Interface editor";

    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // The event type and area are checked first; then the object being edited must be a custom
        // widget under an aggregator presenter, or the result is false.
        if (userEvent.UIEventType == GuidedTourUIEventType.ContextMenuOpened &&
            userEvent.InteractionArea == InterfaceEditorArea &&
            RuntimeImplementation.Instance.AggregatorWindows.First().SelectedTopLevelPresenter is IAggregatorPresenter aggregator &&
            aggregator.OwnerESpace.ObjectInEdition is ICustomWidget widget)
        {
            var widget_name = widget.CustomWidgetDescriptor.GetDisplayName();
        
            // Substring match, case-sensitive: parameter "Button" matches the name "Button Group".
            // A null name fails.
            return widget_name != null && widget_name.Contains(ValidationParameters.ToString());
        }

        return false;
    }
}
