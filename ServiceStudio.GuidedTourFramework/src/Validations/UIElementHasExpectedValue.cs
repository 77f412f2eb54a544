/*
 * Ending-step validation that passes when a UI element, read live through the helper, holds the
 * expected value given in the validation parameters.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.GuidedTourFramework.Helper;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class UIElementHasExpectedValue : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {
        // ValidationParameters must be a UIElement that carries both the element to read and the
        // expected value; the incoming event itself is not inspected.
        UIElement target = (UIElement)ValidationParameters;
        var targetElementValue = UIElementInfoBehaviorsHelper.TryGetUIElementValue(target.Target);

        // The value read back is compared with the expected value using ==.
        return targetElementValue == target.Value;
    }
}
