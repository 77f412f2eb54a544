/*
 * Validation that an expression context menu was opened. The substring argument is optional.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class ExpressionContextMenuOpened : GuidedTourValidationResult
    {
        public ExpressionContextMenuOpened(string expressionSubstring = "") : base(GuidedTourValidation.ExpressionContextMenuOpened, expressionSubstring) { }
    }
}
