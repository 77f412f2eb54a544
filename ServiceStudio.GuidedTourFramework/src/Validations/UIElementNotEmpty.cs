/*
 * Ending-step validation that passes when the application-name input currently has a non-empty
 * value.
 */
using BridaNia.GuidedTour.Framework.Validation;
using BridaNia.RuntimeCommon;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.GuidedTourFramework.Helper;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class UIElementNotEmpty : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // Always reads ApplicationNameInput and ignores both ValidationParameters and the event. A
        // null or empty value fails.
        return !UIElementInfoBehaviorsHelper.TryGetUIElementValue(GuidedTourPointerTargets.ApplicationNameInput).IsNullOrEmpty();
    }
}
