/*
 * Ending-step validation that passes when a drag-and-drop event carries the label given as the
 * validation parameter, ignoring case.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Events;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Validations;

internal class ElementDragged : AbstractEndingStepValidation<IGuidedTourUserEvent>
{
    protected override bool InnerValidate(IGuidedTourUserEvent userEvent)
    {

        if (userEvent.InteractionType == GuidedTourUserInteractionType.DragDrop)
        {
            var draggedLabel = userEvent.Label;
            var expectedLabel = ValidationParameters.ToString();

            // Both sides are lowercased, so "button" matches "Button". A null label yields null,
            // which never equals the expected string.
            return draggedLabel?.ToLower() == expectedLabel.ToLower();
        }
        return false;
    }
}
