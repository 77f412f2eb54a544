/*
 * Defines a step that shows a SetLayoutView and has CreateScreen as its only substep. The substep
 * is built once, when the step is constructed.
 */
using System.Collections.Generic;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.Plugin.GuidedTours.StartFromAppUseCaseTutorial.Steps;

public class SetLayout : GuidedTourStep
{
    public override object CreateStepView()
    {
        return new SetLayoutView();
    }
    
    public override IEnumerable<IGuidedTourStep> Substeps { get; } = new List<GuidedTourStep>
    {
        new CreateScreen()
    };
}
