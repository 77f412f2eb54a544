using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.EventMessaging;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.GuidedTourFramework.Controller;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.GuidedTourFramework.Tests;

/// <summary>
/// A running tour session as the IDE joins it: the view's event tracker raises user events through the tour event manager,
/// the session checks them against the current step's ending validation (GuidedTourValidationsManager), and a passed
/// validation moves the tour on through ViewActions, as GuidedTourController does for steps that finish automatically.
/// </summary>
public class GuidedTourSessionTests
{
    private sealed class Clicked(string label) : GuidedTourValidationResult(GuidedTourValidation.ElementClicked, label);

    private sealed class ClickStep(string label) : GuidedTourStep
    {
        public override GuidedTourFinishStepMode FinishStepMode => GuidedTourFinishStepMode.Automatic;
        public override object CreateStepView() => null;
        public override IGuidedTourValidationResult GetValidationForEndingStep() => new Clicked(label);
    }

    private sealed class Tour : IGuidedTour
    {
        public bool CanGoBackInSteps => false;
        public bool ShowOnCloseConfirmationDialog => false;
        public bool IsDialogAlwaysOnTop => false;
        public bool IsDialogSticky => false;
        public IGuidedTourStep[] Steps { get; } = { new ClickStep("Create App"), new ClickStep("Publish") };
    }

    private sealed class Views : IViewManager
    {
        public int StepViewsLoaded;
        public void DisplayGuidedTour(IGuidedTourSession guidedTourSession) { }
        public void LoadStepView(IGuidedTourSession guidedTourSession) => StepViewsLoaded++;
    }

    [Fact]
    public async Task TourAdvancesWhenTheStepsValidationEventHappensAndNotBefore()
    {
        TaskRunnerProvider.SetInstance(() => new TaskRunnerImplementation());
        var sendUserEvent = GuidedTourEventManager.RegisterEventType(new GuidedTourUserEvent());
        GuidedTourEventManager.RegisterEventType(new GuidedTourModelEvent());
        var stepManager = new StepManager(new StepManagerState());
        var session = new GuidedTourSession(null, new Tour(), GuidedTourType.Tutorial, null, GuidedTourEventManager.Instance, stepManager);
        var viewActions = new ViewActions(new ActionsController(), (_, _) => { }, stepManager);
        var views = new Views();
        var advanced = new SemaphoreSlim(0);
        session.OnCurrentStepEndingValidationSuccessful += s =>
        {
            viewActions.OnNextButtonClicked(s, views);
            advanced.Release();
        };
        var firstStep = session.CurrentStep;

        // The next step's click, and a right click on this step's element, do not end the first step.
        sendUserEvent(new GuidedTourUserEvent { InteractionType = GuidedTourUserInteractionType.LeftClick, Label = "Publish" });
        sendUserEvent(new GuidedTourUserEvent { InteractionType = GuidedTourUserInteractionType.RightClick, Label = "Create App" });
        Assert.False(await advanced.WaitAsync(500));
        Assert.Same(firstStep, session.CurrentStep);

        sendUserEvent(new GuidedTourUserEvent { InteractionType = GuidedTourUserInteractionType.LeftClick, Label = "Create App" });
        Assert.True(await advanced.WaitAsync(5000));
        Assert.Same(session.GuidedTour.Steps[1], session.CurrentStep);
        Assert.Equal(1, views.StepViewsLoaded);
        session.Dispose();
    }
}
