/*
 * Contract that runs a named validation with its parameters against an incoming event and returns
 * the outcome.
 */
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;

namespace BridaNia.GuidedTour.Framework.Validation
{
    public interface IGuidedTourValidationsManager
    {
        bool RunValidationForEndingStep(GuidedTourValidation innerValidation, object parameters, IGuidedTourEvent guidedTourEvent);
    }

}
