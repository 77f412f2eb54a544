/*
 * Validation that an accelerator was instantiated, with the accelerator's name handed to the base
 * unchanged.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class AcceleratorInstantiated : GuidedTourValidationResult
    {
        public AcceleratorInstantiated(string acceleratorName) : base(GuidedTourValidation.AcceleratorInstantiated,
            acceleratorName) { }
    }
}
