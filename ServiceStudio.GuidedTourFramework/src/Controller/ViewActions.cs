/*
 * Handles the buttons and links of a session's guided tour view. Next runs the current step's
 * completion action through the actions controller. If that fails, the dialog closes; otherwise
 * the step manager either advances, runs the new step's start action and reloads the view, or ends
 * the tour at the last step. Previous only steps back and reloads. Link clicks open a URL, a help
 * topic or the theme editor, and each is followed by a telemetry event. Step events go through the
 * injected telemetry delegate, while link events call GuidedTourTelemetry directly.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;



namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class ViewActions : IViewActions
    {
        /// <summary>
        /// A shared instance built by the private constructor with a new ActionsController, a
        /// delegate that sends events with no extra parameters, and StepManager.Instance; the
        /// public constructor lets callers pass their own.
        /// </summary>
        public static ViewActions Instance { get; } = new ViewActions();
        private readonly IActionsController actionsController;

        private readonly Action<IGuidedTourSession, string> sendGuidedTourEventTelemetry;

        private readonly IStepManager stepManager;
        /// <summary>
        /// The help source label is filled with the tour's type name and the current step, for
        /// example "MyTour - Step: " followed by that step's string form.
        /// </summary>
        private const string LinkWithHelpIdClickedSource = "{0} - Step: {1}";

        private ViewActions() : this(
            new ActionsController(),
            (guidedTourSession, eventName) => GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, eventName, null),
            StepManager.Instance)
        { }

        public ViewActions(
            IActionsController actionsController,
            Action<IGuidedTourSession, string> sendGuidedTourEventTelemetry,
            IStepManager stepManager)
        {
            this.actionsController = actionsController;
            this.sendGuidedTourEventTelemetry = sendGuidedTourEventTelemetry;
            this.stepManager = stepManager;
        }

        public void OnNextButtonClicked(IGuidedTourSession guidedTourSession, IViewManager viewManager)
        {
            var actionResult = guidedTourSession.CurrentStep.ExecuteStepCompletionAction();
            
            bool executionSucceeded = actionsController.TryExecuteGuidedTourAction(guidedTourSession, actionResult);

            if (!executionSucceeded)
            {
                // Closing with true makes ViewManager's Closing handler skip the confirmation
                // prompt.
                guidedTourSession.GuidedTourDialogPresenter.Close(true);
                return;
            }

            if (!stepManager.IsAtLastStep())
            {
                // Sent before CurrentStep changes, while the session still holds the finished
                // step.
                sendGuidedTourEventTelemetry(guidedTourSession, "StepCompleted");

                IGuidedTourStep nextStep = stepManager.GetNextStep(guidedTourSession);
                guidedTourSession.CurrentStep = nextStep;
                
                var actionResultStart = guidedTourSession.CurrentStep.ExecuteStepStartAction();
                // The start action's result is not checked, and the view loads either way.
                actionsController.TryExecuteGuidedTourAction(guidedTourSession, actionResultStart);
                
                viewManager.LoadStepView(guidedTourSession);
            }
            else
            {
                sendGuidedTourEventTelemetry(guidedTourSession, "StepCompleted");
                // At the last step both events are sent, then the dialog closes with true so no
                // confirmation is asked.
                sendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourEnded");

                guidedTourSession.GuidedTourDialogPresenter.Close(true);
            }
        }

        public void OnPreviousButtonClicked(IGuidedTourSession guidedTourSession, IViewManager viewManager)
        {
            // On the first step the click does nothing and sends no telemetry. Going back runs
            // neither start nor completion actions.
            if (!stepManager.IsAtFirstStep())
            {
                IGuidedTourStep previousStep = stepManager.GetPreviousStep(guidedTourSession);
                guidedTourSession.CurrentStep = previousStep;

                viewManager.LoadStepView(guidedTourSession);

                sendGuidedTourEventTelemetry(guidedTourSession, "PreviousStepClicked");
            }
        }

        public void OnLinkWithUrlClicked(IGuidedTourSession guidedTourSession, string url)
        {
            // new Uri throws UriFormatException for a malformed or relative string, and then no
            // telemetry is sent.
            Runtime.Instance.Open(guidedTourSession.ParentPresenter, new Uri(url));

            var telemetryParameters = new Dictionary<string, object> { { "url", url } };
            GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourLinkWithUrlClicked", telemetryParameters);
        }

        public void OnLinkWithHelpIdClicked(IGuidedTourSession guidedTourSession, int helpId, bool openInBrowser)
        {
            if (openInBrowser)
            {
                // The browser path goes through OnLinkWithUrlClicked, so it sends the URL event as
                // well as the help event below.
                OnLinkWithUrlClicked(guidedTourSession, Documentation.GetHelpUrl(helpId));
            }
            else
            {
                string source = StringUtils.F(LinkWithHelpIdClickedSource, guidedTourSession.GuidedTour.GetType().Name, guidedTourSession.CurrentStep);

                HelpCommands.ShowHelpTopic(guidedTourSession.ParentPresenter, helpId, source);
            }

            var telemetryParameters = new Dictionary<string, object>
            {
                { "helpId", helpId },
                { "openInBrowser", openInBrowser }
            };
            GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourLinkWithHelpIdClicked", telemetryParameters);
        }

        public void OnLinkWithActionClicked(IGuidedTourSession guidedTourSession, LinkActionOption action)
        {
            // Only OpenThemeEditor does anything here; every other option just sends telemetry.
            if (action == LinkActionOption.OpenThemeEditor)
            {
                /* Calling "Open Theme Editor" from the context menu of the default theme will open the editor. */
                var aggregator = Runtime.Instance.GetAggregator(guidedTourSession.ParentPresenter.OwnerESpace)?.AsPresenter();
                // Either value may be null and is passed to the command as is.
                var eSpaceDefaultTheme = aggregator?.OwnerESpace?.EffectiveDefaultTheme;
                ThemeEditorCommands.OpenThemeEditorFromCtxMnu.Instance.Execute(eSpaceDefaultTheme, aggregator);
            }

            var telemetryParameters = new Dictionary<string, object> { { "action", action.ToString() } };
            GuidedTourTelemetry.SendGuidedTourEventTelemetry(guidedTourSession, "GuidedTourLinkWithActionClicked", telemetryParameters);
        }
    }
}
