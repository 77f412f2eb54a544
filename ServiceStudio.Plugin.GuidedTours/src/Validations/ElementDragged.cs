/*
 * Validation that an element was dragged, with its label handed to the base unchanged.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class ElementDragged : GuidedTourValidationResult
    {
        public ElementDragged(string elementLabel) : base(GuidedTourValidation.ElementDragged, elementLabel) { }
    }
}
