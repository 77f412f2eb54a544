/*
 * Runs the action a guided tour step returns and reports failures as telemetry. A null result
 * counts as success. OpenApplicationModule takes a path that closes the tour dialog and then
 * points the session at the newly selected top-level presenter. Every other action goes straight
 * to the session's actions manager. Exceptions from an action are caught, reported with their
 * details and turned into false. The behaviors object passed to the constructor is what ends the
 * tour when a module switch fails.
 */
using BridaNia.GuidedTour.Framework;
using ServiceStudio.CrashAPI;
using ServiceStudio.GuidedTourFramework.Model;
using static ServiceStudio.CrashAPI.ExecutionExtensions;
using System.Collections.Generic;
using BridaNia.GuidedTour.Framework.Actions;
using ServiceStudio.Presenter.DialogWindows;

namespace ServiceStudio.GuidedTourFramework.Controller
{

    internal class ActionsController : IActionsController
    {
        private readonly IControllerBehaviors controllerBehaviors;

        /// <summary>
        /// Wires the default ControllerBehaviors, which ends tours through the GuidedTourController
        /// singleton; the internal constructor lets another IControllerBehaviors be supplied
        /// instead.
        /// </summary>
        public ActionsController() : this(new ControllerBehaviors())
        {
        }

        internal ActionsController(IControllerBehaviors controllerBehaviors)
        {
            this.controllerBehaviors = controllerBehaviors;
        }

        #region Interface

        public bool TryExecuteGuidedTourAction(IGuidedTourSession guidedTourSession, IGuidedTourActionResult? actionResult)
        {
            // A step with no action counts as executed correctly, so no telemetry is sent.
            if (actionResult is null)
            {
                return true;
            }
            bool executedCorrect = actionResult.InnerAction == GuidedTourAction.OpenApplicationModule
                                   ? SwitchGuidedTourParentPresenter(guidedTourSession, actionResult)
                                   : ExecuteGuidedTourAction(guidedTourSession, actionResult);
            // This event follows any "GuidedTourActionExecutionCrash" event already sent by
            // ExecuteGuidedTourAction, so a crashing action reports twice.
            if (!executedCorrect)
            {
                GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "StepActionFailedToExecute",
                    new Dictionary<string, object>
                    {
                        { "actionName", actionResult.InnerAction.ToString() }
                    });
            }

            return executedCorrect;
        }
        #endregion

        #region Auxiliary Methods

        private bool SwitchGuidedTourParentPresenter(IGuidedTourSession guidedTourSession, IGuidedTourActionResult actionResult)
        {
            // The session is marked not running and its dialog closed before the module action
            // runs; if the action fails, the tour is ended through the behaviors object.
            guidedTourSession.IsRunning = false;
            guidedTourSession.GuidedTourDialogPresenter.Close(true);
            if (!ExecuteGuidedTourAction(guidedTourSession, actionResult))
            {
                controllerBehaviors.EndGuidedTour(guidedTourSession);
                return false;
            }

            // This must run after the action, because the action is what changes the window's
            // selected top-level presenter that the session now follows.
            guidedTourSession.ParentPresenter = guidedTourSession.ParentPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter;
            return true;
        }

        private static bool ExecuteGuidedTourAction(IGuidedTourSession guidedTourSession, IGuidedTourActionResult actionResult)
        {
            // Safe.Function wraps the invocation; on an exception the OnError handler reports the
            // message, source, stack trace and inner exception, then supplies false as the result.
            return Safe.Function(() => guidedTourSession.ActionsManager.InvokeInnerAction(actionResult.InnerAction, actionResult.InnerActionParameters))
                .OnError(exception =>
                {
                    GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourActionExecutionCrash",
                        new Dictionary<string, object>
                        {
                            { "actionName", actionResult.InnerAction.ToString() },
                            { "errorMessage", exception.Message },
                            { "errorSource", exception.Source },
                            { "errorStackTrace", exception.StackTrace },
                            { "errorInnerException", exception.InnerException }
                        }
                    );
                    return false;
                }).ExecuteWithSilentErrorHandling($"{actionResult.InnerAction} failed to execute.");
        }

        #endregion
    }
}
