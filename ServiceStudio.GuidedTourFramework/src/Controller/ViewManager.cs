/*
 * Builds and drives the guided tour dialog. DisplayGuidedTour creates the dialog presenter and
 * view, wires the view's events to the view actions with this instance as the IViewManager they
 * call back, loads the current step, and then displays the dialog with its closing handlers.
 * LoadStepView renders the current step when the tour is running; otherwise it marks the tour
 * running and calls DisplayGuidedTour, which calls LoadStepView again. The PGE_SAUCE_Tutorial
 * feature flag chooses between a single step view and a main step shown with all its nested
 * substeps.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.Model;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.GuidedTour;
using ServiceStudio.View;



namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal class ViewManager : IViewManager
    {
        /// <summary>
        /// A table from image to path, handed to the view whenever it asks through
        /// GetAvailableBuiltInImagesPaths.
        /// </summary>
        private static readonly BuiltInImage[] BuiltInImages =
        {
            new() { image = GuidedTourBuiltInImages.OpenInBrowser, path = "ServiceStudio.Presenter/Images/OpenInBrowser.png" },
            new() { image = GuidedTourBuiltInImages.Publish, path = "ServiceStudio.Presenter/Images/Publish.png" },
            new() { image = GuidedTourBuiltInImages.Data, path = "ServiceStudio.Presenter/Images/Data_On.png" },
            new() { image = GuidedTourBuiltInImages.Help, path = "ServiceStudio.Presenter/Images/Help32.png" },
            new() { image = GuidedTourBuiltInImages.PopOut, path = "ServiceStudio.Presenter/Images/pop-out.png" },
            new() { image = GuidedTourBuiltInImages.ThemeEditor, path = "ServiceStudio.Framework/Images/ThemeEditor.png" }
        };

        private readonly IViewActions viewActions;
        private readonly IControllerBehaviors controllerBehaviors;
        private readonly IStepManager stepManager;

        public ViewManager() : this(
            ViewActions.Instance,
            new ControllerBehaviors(),
            StepManager.Instance)
        { }

        public ViewManager(IViewActions viewActions, IControllerBehaviors controllerBehaviors, IStepManager stepManager)
        {
            this.viewActions = viewActions;
            this.controllerBehaviors = controllerBehaviors;
            this.stepManager = stepManager;
        }

        public void LoadStepView(IGuidedTourSession guidedTourSession)
        {
            if (guidedTourSession.IsRunning)
            {
                var currentStep = guidedTourSession.CurrentStep;
                // This number is used below as an index into GuidedTour.Steps, so it is the main
                // step's position in that array even when the current step is a substep.
                var stepNumber = stepManager.GetCurrentStepNumber(guidedTourSession);
                
                Func<bool> pointerElementVisibleCondition = null;
                
                if (!FeaturesProvider.Values.PGE_SAUCE_Tutorial)
                {
                    // With the flag off there is one view per step, with no substep views and
                    // substep number 0, and the pointer gets no visibility condition.
                    var currentStepView = currentStep.CreateStepView() as IViewHost;
                    // The last argument (the Next button) is true when the step can be finished manually.
                    guidedTourSession.GuidedTourView.AddStepView(currentStepView, stepNumber, null, 0, currentStep.FinishStepMode.HasFlag(GuidedTourFinishStepMode.Manual));
                }
                else
                {
                    // With the flag on, the parent step is always rendered, and substepNumber
                    // tells the view which of its substeps is current.
                    IGuidedTourStep mainStep = guidedTourSession.GuidedTour.Steps[stepNumber];
                    var substepNumber = stepManager.GetSubstepNumber(guidedTourSession, currentStep);

                    var mainStepView = mainStep.CreateStepView() as IViewHost;
                    // GetSubstepViews is an iterator, so the substep views are created only when
                    // the view enumerates this sequence.
                    var substepsViews = GetSubstepViews(mainStep).Cast<IViewHost>();
                    
                    guidedTourSession.GuidedTourView.AddStepView(mainStepView, stepNumber, substepsViews, substepNumber, currentStep.FinishStepMode.HasFlag(GuidedTourFinishStepMode.Manual));
                    
                    // The condition turns false once the current step changes or the tour stops
                    // running.
                    pointerElementVisibleCondition = () => guidedTourSession.IsRunning && guidedTourSession.CurrentStep == currentStep;
                }

                guidedTourSession.GuidedTourDialogPresenter.PointToTarget(guidedTourSession.ParentPresenter,
                    currentStep.GuidedTourPointer, pointerElementVisibleCondition);
                
                guidedTourSession.GuidedTourDialogPresenter.SetDialogPosition(guidedTourSession.CurrentStep.DialogPosition);
                // When View or InnerView is null, no activation happens.
                guidedTourSession.GuidedTourDialogPresenter.View?.InnerView?.Activate();

            }
            else
            {
                // IsRunning must be set first: DisplayGuidedTour calls LoadStepView, which would
                // otherwise come back here and recurse without end.
                guidedTourSession.IsRunning = true;
                DisplayGuidedTour(guidedTourSession);
            }
        }

        public void DisplayGuidedTour(IGuidedTourSession guidedTourSession)
        {
            var guidedTour = guidedTourSession.GuidedTour;

            (guidedTourSession.GuidedTourDialogPresenter, guidedTourSession.GuidedTourView) =
                GuidedTourProvider.CreateGuidedTourDialog(guidedTourSession.ParentPresenter, guidedTour.GetType().Name, "", guidedTour.IsDialogAlwaysOnTop, guidedTour.IsDialogSticky, guidedTour.ShowOnCloseConfirmationDialog);
            
            // Order matters: the events are wired and the first step is loaded before the dialog
            // is displayed.
            SetupAndLoadGuidedTourView(guidedTourSession);
            SetupAndLoadGuidedTourDialog(guidedTourSession);
        }

        private void SetupAndLoadGuidedTourView(IGuidedTourSession guidedTourSession)
        {
            guidedTourSession.GuidedTourView.GetAvailableBuiltInImagesPaths +=
                () => BuiltInImages;

            // Passing this as the view manager lets the view actions reload the step view after
            // Next or Previous.
            guidedTourSession.GuidedTourView.NextButtonClicked +=
                () => viewActions.OnNextButtonClicked(guidedTourSession, this);
            
            guidedTourSession.GuidedTourView.PreviousButtonClicked +=
                () => viewActions.OnPreviousButtonClicked(guidedTourSession, this);
            
            guidedTourSession.GuidedTourView.LinkWithUrlClicked +=
                (url) => viewActions.OnLinkWithUrlClicked(guidedTourSession, url);
            
            guidedTourSession.GuidedTourView.LinkWithHelpIdClicked +=
                (helpId, openInBrowser) => viewActions.OnLinkWithHelpIdClicked(guidedTourSession, (int)helpId, openInBrowser);

            guidedTourSession.GuidedTourView.LinkWithActionClicked +=
                (action) => viewActions.OnLinkWithActionClicked(guidedTourSession, action);
            
            // Closing with false lets the confirmation handler below ask the user, when that
            // handler is attached.
            guidedTourSession.GuidedTourView.CloseButtonClicked +=
                () => guidedTourSession.GuidedTourDialogPresenter.Close(dialogResult: false);
            
            guidedTourSession.GuidedTourView.OnViewReady += // Necessary to avoid situations where, when view's layout changes we need to reposition the dialog/pointer
                () => guidedTourSession.GuidedTourDialogPresenter.RefreshDialogAndPointerPosition();

            // Only top-level steps are counted; substeps do not add to the total.
            guidedTourSession.GuidedTourView.TotalSteps = guidedTourSession.GuidedTour.Steps.Length;
            guidedTourSession.GuidedTourView.IsPreviousButtonVisible = guidedTourSession.GuidedTour.CanGoBackInSteps;
            
            LoadStepView(guidedTourSession);
            guidedTourSession.GuidedTourView.Load();
        }

        private void SetupAndLoadGuidedTourDialog(IGuidedTourSession guidedTourSession)
        {
            var guidedTourDialogPresenter = guidedTourSession.GuidedTourDialogPresenter;

            // The tour is ended only if it is still marked running when the dialog closes.
            guidedTourDialogPresenter.Closed += () =>
            {
                if (guidedTourSession.IsRunning)
                {
                    controllerBehaviors.EndGuidedTour(guidedTourSession);
                }
            };

            if (guidedTourSession.GuidedTour.ShowOnCloseConfirmationDialog)
            {
                guidedTourDialogPresenter.Closing += (e) =>
                {
                    // No prompt is shown for a true result, which ViewActions uses after the last
                    // step or a failed action, or when the tour has stopped.
                    if (e.DialogResult || !guidedTourSession.IsRunning)
                    {
                        return;
                    }

                    var topLevelPresenter = guidedTourSession.ParentPresenter;
                    // AggregatorPresenter of the project is already in the process of closing, so we don't need the confirmation message
                    if (topLevelPresenter is IAggregatorPresenter aggregator && aggregator.IsClosing)
                    {
                        return;
                    }

                    // A sticky dialog shows the message over the owning window's selected
                    // presenter; otherwise the message appears over the session's parent
                    // presenter.
                    var windowTargetPresenter = guidedTourSession.GuidedTour.IsDialogSticky ? topLevelPresenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter : topLevelPresenter;
                    ShowMessageResult result = Runtime.Instance.ShowMessage(
                        guidedTourSession.GuidedTour.IsDialogSticky ? windowTargetPresenter : topLevelPresenter,
                        PresenterMessageId.GuidedTour_Close);

                    // Any answer other than Yes cancels the close.
                    e.Cancel = result != ShowMessageResult.Yes;
                };
            }

            guidedTourDialogPresenter.Display();
        }

        /// <summary>
        /// Walks all nested substeps breadth first: a step with substeps A (holding A1 and A2) and
        /// B yields views for A, B, A1 and A2, skipping any substep whose CreateStepView returns
        /// null.
        /// </summary>
        private IEnumerable<object> GetSubstepViews(IGuidedTourStep step)
        {
            var substepQueue = new Queue<IGuidedTourStep>(step.Substeps);
            while (substepQueue.Count > 0)
            {
                var substep = substepQueue.Dequeue();

                var substepView = substep.CreateStepView();
                if (substepView != null)
                {
                    yield return substepView;
                }

                substep.Substeps.Apply(substepQueue.Enqueue);
            }
        }
    }
}
