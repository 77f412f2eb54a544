/*
 * Composite step that walks the user through making a detail screen linked to an accelerator. Its
 * substeps run in order: an optional widget drag-and-drop, the right-click that leads to the New
 * Screen dialog, choosing the screen template, and creating the screen from it.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps
{
    public class CreateDetailScreen : GuidedTourStep
    {
        private readonly IEnumerable<IGuidedTourStep> steps;
        private readonly AcceleratorParameter acceleratorParameter;
        private readonly WidgetParameter? widgetParameter;
        public CreateDetailScreen(AcceleratorParameter acceleratorParameter, WidgetParameter? widgetParameter, ScreenTemplateParameter screenTemplateParam, string? detailLinkCopy)
        {
            this.acceleratorParameter = acceleratorParameter;
            this.widgetParameter = widgetParameter;

            // With a widget there are four substeps, and without one there are three. The LINQ
            // chain is enumerated again on each read of Substeps, but it yields the same step
            // instances built here.
            steps = new List<IGuidedTourStep>();

            if (widgetParameter is not null)
            {
                steps = steps.Append(new DragDropWidget(widgetParameter));
            }
            steps = steps.Concat(new List<IGuidedTourStep>(){
                                                new RightClickToCreateDetailScreen(acceleratorParameter, widgetParameter, detailLinkCopy, screenTemplateParam),
                                                new SelectScreenTemplate(screenTemplateParam),
                                                new CreateDetailScreenFromTemplate(screenTemplateParam.ValidatePropertyValue),
                                            });
        }
        public override object CreateStepView() => new CreateDetailScreenView
        (){
            AcceleratorName = acceleratorParameter.Name,
            CreateDetailFromAccelerator = widgetParameter is null
        };

        public override IEnumerable<IGuidedTourStep> Substeps => steps;
    }
}
