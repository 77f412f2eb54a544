/*
 * Starts and ends guided tours and answers whether one is running. A start looks up the plugin
 * operator for the tour type and asks it to build the tour for the presenter's plugin workspace.
 * It then resets the shared step manager, creates a session, runs the first step's start action,
 * and registers and displays the session. Ending sends telemetry, unhooks the step-ending handler,
 * disposes the session and removes it from the session manager. While a session lives, a
 * successful step-ending validation on a step whose finish mode includes Automatic advances the
 * tour as if Next were clicked.
 */
using System;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using ServiceStudio.GuidedTourFramework.Events;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.GuidedTour;
using static ServiceStudio.CrashAPI.ExecutionExtensions;
using static ServiceStudio.CrashAPI.DebugExtensions;
using static BridaNia.RuntimeCommon.StringUtils;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class GuidedTourController
    {
        private readonly ISessionManager sessionManager;
        private readonly IViewManager viewManager;
        private readonly IViewActions viewActions;
        private readonly IActionsController actionsController;

        /// <summary>
        /// Format string filled with the tour type and the presenter when a second tour is started
        /// for the same window.
        /// </summary>
        private const string GuidedTourIsAlreadyRunningError = "A GuidedTour of type {0} is already running in {1}";

        /// <summary>
        /// Used only by the lazy singleton; it passes ModelEventTracker.Initialize, which the
        /// internal constructor runs first, so command events start being published on the first
        /// access to Instance.
        /// </summary>
        private GuidedTourController()
            : this(ModelEventTracker.Initialize, SessionManager.Instance, new ViewManager(), ViewActions.Instance, new ActionsController())
        {
        }

        internal GuidedTourController(Action modelEventTrackerInitialize, ISessionManager sessionManager, IViewManager viewManager, IViewActions viewActions, IActionsController actionsController)
        {
            modelEventTrackerInitialize();
            this.sessionManager = sessionManager;
            this.viewManager = viewManager;
            this.viewActions = viewActions;
            this.actionsController = actionsController;
        }

        internal static GuidedTourController Instance => instance.Value;

        internal bool CanStartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters)
        {
            GuidedTourOperator? guidedTourOperator = PluginProvider.GetGuidedTourOperator(guidedTourType);
            IWorkspace? pluginWorkspace = Runtime.Instance.GetPluginWorkspace(topLevelPresenter);

            // No operator registered for the type means the tour cannot start; otherwise the
            // operator decides, even when the workspace is null.
            if (guidedTourOperator is null)
            {
                return false;
            }

            return guidedTourOperator.CanStartGuidedTour(pluginWorkspace, tourParameters);
        }

        internal IGuidedTourSession? StartGuidedTour(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType, GuidedTourParameters tourParameters)
        {
            // Sessions are keyed on the selected top-level presenter of the owner aggregator
            // window rather than the presenter passed in, which matches how SessionManager looks
            // them up.
            ITopLevelPresenter parentPresenter = topLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter;
            // Asserts that no tour is running for that window; the message names the tour type and
            // presenter.
            IsGuidedTourRunning(parentPresenter).ShouldBeFalse(GuidedTourIsAlreadyRunningError.F(guidedTourType, topLevelPresenter), ExceptionType.GuidedTour);
            GuidedTourOperator? guidedTourOperator = PluginProvider.GetGuidedTourOperator(guidedTourType);
            IWorkspace? pluginWorkspace = Runtime.Instance.GetPluginWorkspace(topLevelPresenter);
            // A missing operator or a null tour from the operator leads to returning null with no
            // session created.
            IGuidedTour? guidedTour = guidedTourOperator?.CreateGuidedTour(pluginWorkspace, tourParameters);

            if (guidedTour is not null)
            {
                // The step manager is a singleton holding the current step position, so it is
                // cleared before the new session reads its first step.
                StepManager.Instance.ResetState();
                GuidedTourSession guidedTourSession = new(parentPresenter, guidedTour, guidedTourType, tourParameters);

                // The first step's start action runs before the session is registered, and its
                // result is ignored, so a failed action does not stop the start.
                IGuidedTourActionResult? actionResult = guidedTourSession.CurrentStep.ExecuteStepStartAction();
                actionsController.TryExecuteGuidedTourAction(guidedTourSession, actionResult);
                guidedTourSession.OnCurrentStepEndingValidationSuccessful += OnCurrentStepEndingValidationSucceeded;

                sessionManager.AddSession(guidedTourSession);
                viewManager.DisplayGuidedTour(guidedTourSession);
                GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourStarted");
                return guidedTourSession;
            }
            return null;
        }

        internal void EndGuidedTour(IGuidedTourSession guidedTourSession, string telemetryEndMessage = "GuidedTourDialogClosed")
        {
            GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, telemetryEndMessage);
            guidedTourSession.OnCurrentStepEndingValidationSuccessful -= OnCurrentStepEndingValidationSucceeded;
            guidedTourSession.Dispose();
            sessionManager.RemoveSession(guidedTourSession);
            // IsRunning is cleared last, after the session has been disposed and removed from the
            // list.
            guidedTourSession.IsRunning = false;
        }

        internal bool IsGuidedTourRunning()
        {
            return sessionManager.IsGuidedTourRunning();
        }

        internal bool IsGuidedTourRunning(ITopLevelPresenter topLevelPresenter)
        {
            return sessionManager.IsGuidedTourRunning(topLevelPresenter);
        }

        internal bool IsGuidedTourRunning(GuidedTourType guidedTourType)
        {
            return sessionManager.IsGuidedTourRunning(guidedTourType);
        }

        internal IGuidedTourSession? GetRunningGuidedTourSession(ITopLevelPresenter topLevelPresenter, GuidedTourType guidedTourType)
        {
            return sessionManager.GetRunningGuidedTourSession(topLevelPresenter, guidedTourType);
        }
        
        /// <summary>
        /// Only steps whose finish mode includes the Automatic flag advance on their own; other
        /// steps wait for the user to press Next.
        /// </summary>
        private void OnCurrentStepEndingValidationSucceeded(IGuidedTourSession guidedTourSession)
        {
            if (guidedTourSession.CurrentStep.FinishStepMode.HasFlag(GuidedTourFinishStepMode.Automatic))
            {
                viewActions.OnNextButtonClicked(guidedTourSession, viewManager);
            }
        }

        /// <summary>
        /// Lazy with its default mode builds the controller once, on first use, even if several
        /// threads ask at the same time.
        /// </summary>
        private static readonly Lazy<GuidedTourController> instance = new(() => new GuidedTourController());
    }
}
