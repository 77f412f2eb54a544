/*
 * Abstract pair of a validation kind and its optional parameters. Both values are fixed at
 * construction and read only afterwards.
 */
namespace BridaNia.GuidedTour.Framework.Validation
{
    //Holds the validation that a Step wants to run
    public abstract class GuidedTourValidationResult : IGuidedTourValidationResult
    {
        public GuidedTourValidation InnerValidation { get; }
        public object InnerValidationParameters { get; }

        /// <summary>
        /// The parameters default to null when omitted.
        /// </summary>
        public GuidedTourValidationResult(GuidedTourValidation innerValidation, object innerValidationParameters = null)
        {
            InnerValidation = innerValidation;
            InnerValidationParameters = innerValidationParameters;
        }
    }
}
