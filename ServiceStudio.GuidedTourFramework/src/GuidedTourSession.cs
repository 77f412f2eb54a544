/*
 * Runs one guided tour: the constructor picks the first step through the step manager, builds the
 * actions and validations managers and marks the session running. The event manager is handed to
 * the base observer, and OnNext receives its events. Each user or model event starts a task that
 * runs the current step's ending validation against that event. When the validation passes, the
 * session raises OnCurrentStepEndingValidationSuccessful. Setting ParentPresenter later rebuilds
 * the actions manager around the new presenter.
 */
using BridaNia.GuidedTour.Framework.EventMessaging;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.GuidedTour.Framework.Validation;
using ServiceStudio.GuidedTourFramework.Actions;
using ServiceStudio.GuidedTourFramework.Controller;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using System;
using System.Threading.Tasks;
using ServiceStudio.View;
using ServiceStudio.Common.TaskRunner;

namespace ServiceStudio.GuidedTourFramework;

internal class GuidedTourSession : GuidedTourEventObserver, IGuidedTourSession, IPluginGuidedTourSession
{
    private ITopLevelPresenter parentPresenter;

    public ITopLevelPresenter ParentPresenter
    {
        get => parentPresenter;
        set
        {
            // The setter always builds a fresh GuidedTourActionsManager, so actions target the new
            // presenter and the previous manager is dropped.
            parentPresenter = value;
            ActionsManager = new GuidedTourActionsManager(parentPresenter, this);
        }
    }
    public IGuidedTour GuidedTour { get; }
    public IGuidedTourActionsManager ActionsManager { get; set; }
    public IGuidedTourValidationsManager ValidationsManager { get; set; }
    public bool IsRunning { get; set; }
    public IGuidedTourStep CurrentStep { get; set; }
    public IGuidedTourDialogPresenter GuidedTourDialogPresenter { get; set; }
    public event Action<IGuidedTourSession> OnCurrentStepEndingValidationSuccessful;
    public IGuidedTourView GuidedTourView { get; set; }
    public GuidedTourType GuidedTourType { get; }
    public GuidedTourParameters Parameters { get; }

    /// <summary>
    /// Gives Guid.Empty for any tour that is not an ITutorial.
    /// </summary>
    public Guid TutorialJourneyId => GuidedTour is ITutorial tutorial ? tutorial.TutorialJourneyId : Guid.Empty;

    /// <summary>
    /// Wires in the singleton event manager and step manager; the other overload lets callers pass
    /// their own instances.
    /// </summary>
    internal GuidedTourSession(ITopLevelPresenter parentPresenter, IGuidedTour guidedTour, GuidedTourType guidedTourType, GuidedTourParameters tourParameters) : this(parentPresenter, guidedTour, guidedTourType, tourParameters,GuidedTourEventManager.Instance, StepManager.Instance)
    {
    }

    /// <summary>
    /// Captured when the session object is created; telemetry subtracts it from the current time to
    /// report elapsed time.
    /// </summary>
    public DateTime StartTime { get; } = DateTime.Now;

    internal GuidedTourSession(ITopLevelPresenter parentPresenter, IGuidedTour guidedTour, GuidedTourType guidedTourType, GuidedTourParameters tourParameters, IGuidedTourEventManager guidedTourEventManager, IStepManager stepManager) : base(guidedTourEventManager)
    {
        // Writes the backing field rather than the property, so the setter does not run here; the
        // actions manager is created explicitly a few lines below.
        this.parentPresenter = parentPresenter;
        GuidedTour = guidedTour;
        // GuidedTour is already assigned when the step manager receives this session, but
        // IsRunning, GuidedTourType and Parameters are not yet set.
        CurrentStep = stepManager.GetNextStep(this);
        ActionsManager = new GuidedTourActionsManager(parentPresenter, this);
        ValidationsManager = new GuidedTourValidationsManager();
        IsRunning = true;
        GuidedTourType = guidedTourType;
        Parameters = tourParameters;
    }

    /// <summary>
    /// Only user and model events are accepted; every other type, and a null event too, reaches the
    /// default branch and ends in an exception.
    /// </summary>
    public override void OnNext(object eventObject)
    {
        switch (eventObject)
        {
            case IGuidedTourUserEvent UserEvent:
                // The returned Task is not awaited, so validation may finish after OnNext has
                // returned.
                HandleEvent(UserEvent);
                break;
            case IGuidedTourModelEvent ModelEvent:
                HandleEvent(ModelEvent);
                break;
            default:
                throw new Exception("Unexpected Guided Tour Event received. Type is " + eventObject.GetType().FullName);
        }
    }

    protected Task HandleEvent(IGuidedTourEvent evt)
    {
        return TaskRunnerProvider.Instance.Run(() =>
        {
            // CurrentStep is read when the task runs, not when the event arrived, so a step change
            // in between is what the validation sees.
            var validation = CurrentStep.GetValidationForEndingStep();

            // A step without an ending validation never raises the success event; the validation
            // itself runs synchronously inside the task.
            if (validation != null && //If the step has a validation
                ValidationsManager.RunValidationForEndingStep( //And the validation outcome (running synchronously) is successful
                    validation.InnerValidation
                    , validation.InnerValidationParameters
                    , evt))
            {
                // With no subscribers, a passing validation has no visible effect.
                OnCurrentStepEndingValidationSuccessful?.Invoke(this);
            }
        });
    }
}
