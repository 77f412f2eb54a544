/*
 * Validation that a UI element has its expected value. The UIElement object itself is handed to
 * the base.
 */
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class UIElementExpectedValue : GuidedTourValidationResult
    {
        public UIElementExpectedValue(UIElement uiElement) : base(GuidedTourValidation.UIElementHasExpectedValue, uiElement) { }
    }
}
