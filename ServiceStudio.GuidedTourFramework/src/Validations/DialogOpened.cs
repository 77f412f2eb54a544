/*
 * Ending-step validation that passes when a window opens whose label equals the validation
 * parameter.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class DialogOpened : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // The label comparison is exact and case-sensitive: parameter "X" matches the label "X"
        // but not "x".
        return userEvent.UIEventType == GuidedTourUIEventType.WindowOpened &&
               userEvent.Label == ValidationParameters.ToString();
    }

}
