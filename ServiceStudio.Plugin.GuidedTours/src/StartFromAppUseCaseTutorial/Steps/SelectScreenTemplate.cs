/*
 * Defines a step that points a floating arrow at one screen template, chosen by a
 * ScreenTemplateParameter. The step ends when the selected-template element of the template dialog
 * holds that template's key. The key drives both the pointer target and the validation, while the
 * name only fills the TemplateName text of the step view.
 */
using ServiceStudio.Plugin.GuidedTours.Validations;
using ServiceStudio.PluginAPI.GuidedTour;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Validation;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class SelectScreenTemplate(ScreenTemplateParameter screenTemplateParam) : GuidedTourStep
    {
        /// <summary>
        /// Key and name are copied into fields at construction, so later changes to the parameter's
        /// properties do not reach this step.
        /// </summary>
        private readonly string templateKey = screenTemplateParam.Key;
        private readonly string templateName = screenTemplateParam.Name;

        public override GuidedTourStepTarget GuidedTourPointer =>
            GuidedTourPluginPointerTargets.GetScreenTemplateTarget(templateKey).AssignNewPointer(new GuidedTourPointer()
            {
                PointerType = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer,
                PointerPosition = BridaNia.GuidedTour.Framework.GuidedTourPointer.GuidedTourPointerPosition.RightBottom
            });

        public override GuidedTourDialogPosition DialogPosition => GuidedTourDialogPosition.TopRight;

        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Manual | GuidedTourFinishStepMode.Automatic;

        public override object CreateStepView()
        {
            return new SelectScreenTemplateView()
            {
                TemplateName = this.templateName
            };
        }

        /// <summary>
        /// The check compares the element value with the key, not the display name. For key "X",
        /// the step passes only when the dialog reports "X" as selected.
        /// </summary>
        public override IGuidedTourValidationResult GetValidationForEndingStep()
        {
            return new UIElementExpectedValue(
                new UIElement()
                {
                    Target = GuidedTourPluginPointerTargets.Elements.GetElementTarget("ScreenTemplateDialogSelectedTemplate"),
                    Value = this.templateKey
                });
        }
    }
}
