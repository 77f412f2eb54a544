/*
 * Validation that a screen was created. The property value to check is optional and defaults to
 * null.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class ScreenCreated : GuidedTourValidationResult
    {
        public ScreenCreated(string validatePropertyValue = null) : base(GuidedTourValidation.ScreenCreated, validatePropertyValue) { }
    }
}
