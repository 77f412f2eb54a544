/*
 * Ending-step validation that passes when the user left-clicks an element whose label equals the
 * validation parameter.
 */
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class ElementClicked : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // A right-click, or any other interaction type, fails even when the label matches; the
        // comparison is case-sensitive.
        return userEvent.InteractionType == GuidedTourUserInteractionType.LeftClick &&
               userEvent.Label == ValidationParameters.ToString();
    }
}
