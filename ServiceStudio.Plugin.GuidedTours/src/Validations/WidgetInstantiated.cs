/*
 * Validation that a widget was instantiated, with the widget's name handed to the base unchanged.
 */
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class WidgetInstantiated : GuidedTourValidationResult
    {
        public WidgetInstantiated(string widgetName) : base(GuidedTourValidation.WidgetInstantiated, widgetName) { }
    }
}
