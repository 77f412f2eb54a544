using System;

namespace BridaNia.GuidedTour.Framework.Validation
{
    //Object that describes the validation a Step wants to run
    public interface IGuidedTourValidationResult
    {
        /// <summary>
        /// An enum value that a validations manager maps to concrete logic.
        /// </summary>
        GuidedTourValidation InnerValidation { get; }
        object InnerValidationParameters { get; }
    }
}
