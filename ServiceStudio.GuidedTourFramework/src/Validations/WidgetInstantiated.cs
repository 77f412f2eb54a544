/*
 * Ending-step validation that passes when a model command's result includes an object inside a
 * button-described custom widget. On success it records that widget's key in a shared pointer
 * target and selects the widget in the editor.
 */
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using System.Linq;
using BridaNia.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class WidgetInstantiated : AbstractEndingStepValidation<IGuidedTourModelEvent>
{
    protected override bool InnerValidate(IGuidedTourModelEvent modelEvent)
    {
        if (modelEvent.CommandResult == null || modelEvent.PresenterContext == null)
        {
            return false;
        }

        // Filled by the out argument on each predicate call; Any stops at the first match, so
        // after a success it holds that match's containing widget.
        ICustomObject parentWidget = null;
        var widgetInstantiated = modelEvent.CommandResult.Objects.Any(o => o.IsInsideObjectWithDescriptor<IButtonWidgetDescriptor>(out parentWidget) && parentWidget is ICustomWidget);

        if (widgetInstantiated)
        {
            // Changes the shared static target in place, so any step that points at
            // WidgetToLinkDetailsScreen afterwards locates this newly created widget by its key.
            GuidedTourPointerTargets.WidgetToLinkDetailsScreen.ElementName = parentWidget.ObjectKey.ToString();
            // Selection errors are swallowed by SafeSelect, so the validation still returns true.
            ValidationUtils.SafeSelect(parentWidget, "WidgetInstantiated-SelectWidget");
        }
        return widgetInstantiated;
    }
}
