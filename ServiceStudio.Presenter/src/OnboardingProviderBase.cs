/*
 * Shows the onboarding start and end dialogs for guided tours and reports their outcome. Each
 * concrete subclass registers itself on construction and supplies tour matching, tutorial
 * resolution and dialog-content resolution. A dialog shows one right-aligned footer button whose
 * id decides which event reaches the caller's callback. Closing always sends telemetry, and the
 * dialogShown flag makes sure the callback gets one event per dialog, whether from a button or a
 * plain close.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using System;
using static ServiceStudio.CrashAPI.Safe;

internal abstract class OnboardingProviderBase<T> : AutoRegistryType<T>, IOnboardingProvider
    where T : OnboardingProviderBase<T>, new()
{
    private const string dialogType = "OnboardingDialogPresenter";
    private const string taxonomyCategory = "Onboarding";
    private const string taxonomyEvent = "onboarding_event";
    private const string tutorialNameTelemetryParameterName = "tutorialAppName";
    private const string dialogVersionTelemetryParameterName = "dialogVersion";
    private const string StartDialogId = "Welcome";
    private const string EndDialogId = "NextSteps";
    private const string StartGetStartedButtonCustomId = "WelcomeGetStartedButton";
    private const string StartGetStartedButton = "Get started";
    private const string EndUseYourOwnDataButtonCustomId = "ContinueUseYourOwnDataButton";
    private const string EndUseYourOwnDataButton = "Use your own data";
    private const string EndExploreServiceStudioButtonCustomId = "ContinueExploreServiceStudioButton";
    private const string EndExploreServiceStudioButton = "Explore Service Studio";
    private const string VideoUrl = "http://videos.example/onboarding-outro.webm";
    private const string TrainingPlanUrl = "https://training.example/paths/reactive-web-developer/";
    private const string DemoUrl = "https://meetings.example/book-a-meeting";
    private const string OwnDataExcludedTutorialName = "ExcludedTutorial";

    /// <summary>
    /// Reset each time a dialog is built and set once the callback has received an event, so a
    /// later Closed notification does not deliver a second one.
    /// </summary>
    private bool dialogShown;

    public abstract bool AppliesTo(GuidedTourType guidedTourType);

    protected abstract string ResolveDialogVersion(string guidedTourLongDescription);

    protected abstract string ResolveTutorial(GuidedTourParameters guidedTourParameters, out string guidedTourLongDescription);

    protected OnboardingProviderBase()
    {
        ServiceStudio.Presenter.OnboardingProvider.Register(this);
    }

    public bool IsDialogShown
    {
        get => dialogShown;
        private set => dialogShown = value;
    }

    private bool ShowDialog(ITopLevelPresenter target, string guidedTourName, string guidedTourLongDescription, bool isStart, string dialogContentPath = "",
        Action<OnboardingEvent>? onDialogClosed = null, string startTutorialButtonText = "", string consumeYourOwnDataButtonText = "")
    {
        IsDialogShown = false;
        var (presenter, dialogView, view) = target.CreateDialog<IOnboardingDialogView>("", string.Empty);
        // Closed also fires after a footer button calls Close, which is why the close path checks
        // IsDialogShown before invoking the callback.
        presenter.Closed += () => RaiseClosedEvent(guidedTourName, isStart, onDialogClosed);

        dialogView.Type = DialogType.Update;
        var onboardingDialog = PresenterFactory.Current.CreateOnboardingDialogPresenter(view);
        dialogView.GetFooterActions += () => GetFooterActions(isStart, guidedTourName);
        dialogView.FooterActionTriggered += (buttonId) => OnFooterActionTrigger(buttonId, guidedTourName, isStart, onDialogClosed, presenter);

        // Only the start dialog reaches this branch; if the subclass resolves no content path,
        // false is returned and the created dialog is never displayed.
        if (dialogContentPath.IsNullOrEmpty())
        {
            dialogContentPath = ResolveDialogVersion(guidedTourLongDescription);
            if (dialogContentPath.IsNullOrEmpty())
            {
                return false;
            }
        }
        onboardingDialog.Show(guidedTourName, isStart, dialogContentPath, startTutorialButtonText, consumeYourOwnDataButtonText);
        presenter.DisplayModal(); 
        return true;
    }

    private void RaiseClosedEvent(string? guidedTourName, bool isStart, Action<OnboardingEvent>? onDialogClosed)
    {
        // Close telemetry is sent on every close, including one caused by a footer button, before
        // the duplicate-callback guard.
        SendTelemetry(guidedTourName, isStart, OnboardingTelemetryEvent.Close);
        if (IsDialogShown)
        {
            return;
        }
        IsDialogShown = true;
        onDialogClosed?.Invoke(OnboardingEvent.Close);
    }

    private void RaiseGetStartedEvent(string guidedTourName, bool isStart, Action<OnboardingEvent>? onDialogClosed,
        IDialogPresenter presenter, OnboardingTelemetryEvent onboardingTelemetryEvent, OnboardingEvent onboardingEvent)
    {
        SendTelemetry(guidedTourName, isStart, onboardingTelemetryEvent);
        // The flag must be set before Close, because Close raises the Closed handler, which would
        // otherwise invoke the callback a second time with a Close event.
        IsDialogShown = true;
        presenter.Close();
        onDialogClosed?.Invoke(onboardingEvent);
    }

    private void OnFooterActionTrigger(string buttonId, string guidedTourName, bool isStart, Action<OnboardingEvent>? onDialogClosed, IDialogPresenter presenter)
    {
        if (buttonId == StartGetStartedButtonCustomId)
        {
            RaiseGetStartedEvent(guidedTourName, isStart, onDialogClosed, presenter, OnboardingTelemetryEvent.GetStartedRedirect, OnboardingEvent.GetStartedRedirect);
            return;
        }
        // Both end-dialog buttons report the same ExploreServiceStudioRedirect event, and any
        // unknown button id throws.
        if (buttonId == EndUseYourOwnDataButtonCustomId || buttonId == EndExploreServiceStudioButtonCustomId)
        {
            RaiseGetStartedEvent(guidedTourName, isStart, onDialogClosed, presenter, OnboardingTelemetryEvent.ExploreServiceStudioRedirect, OnboardingEvent.ExploreServiceStudioRedirect);
            return;
        }
        throw new InvalidOperationException();
    }

    private DialogFooterAction[] GetFooterActions(bool isStart, string guidedTourName)
    {
        var buttonName = StartGetStartedButtonCustomId;
        var buttonLabel = StartGetStartedButton;
        // The end dialog shows the use-your-own-data button only when the guided data integration
        // flag is on and the tour is not named "ExcludedTutorial"; with the flag on and that name,
        // the explore button is shown instead, while the start dialog always shows get started.
        var isOwnDataExcluded = guidedTourName == OwnDataExcludedTutorialName;
        if (!isStart)
        {
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.PGE_GuidedDataIntegration && !isOwnDataExcluded)
            {
                buttonName = EndUseYourOwnDataButtonCustomId;
                buttonLabel = EndUseYourOwnDataButton;
            }
            else
            {
                buttonName = EndExploreServiceStudioButtonCustomId;
                buttonLabel = EndExploreServiceStudioButton;
            }
        }

        return [
            new DialogFooterAction
            {
                id = buttonName,
                label = buttonLabel,
                actionType = DialogFooterActionType.Click,
                alignment = DialogFooterActionAlignment.Right,
                isEnabled = true
            }
        ];
    }

    public bool ShowStartDialog(ITopLevelPresenter target, GuidedTourParameters guidedTourParameters, System.Action<OnboardingEvent>? onDialogClosed)
    {
        // The start dialog passes no content path, so ShowDialog asks ResolveDialogVersion for one
        // based on the tutorial's long description.
        string guidedTourName = ResolveTutorial(guidedTourParameters, out string longDescription);
        return ShowDialog(target, guidedTourName, longDescription, true, onDialogClosed: onDialogClosed);
    }

    public bool ShowEndDialog(ITopLevelPresenter target, GuidedTourParameters guidedTourParameters, System.Action<OnboardingEvent>? onDialogClosed)
    {
        string guidedTourName = ResolveTutorial(guidedTourParameters, out string longDescription);
        // The end dialog passes the fixed video link as its content path, so ResolveDialogVersion
        // is never consulted, and the training and demo links fill the two button text parameters.
        return ShowDialog(target, guidedTourName, longDescription, false, VideoUrl, onDialogClosed, TrainingPlanUrl, DemoUrl);
    }

    private static void SendTelemetry(string? guidedTourName, bool isStart, OnboardingTelemetryEvent eventValue)
    {
        Safe.Action(() =>
            {
                string eventName = taxonomyEvent;
                TelemetryParameters eventParameters = new();
                eventParameters.Add(tutorialNameTelemetryParameterName, guidedTourName);
                // The dialogVersion parameter records "Welcome" or "NextSteps" by dialog kind, not
                // the resolved content path.
                eventParameters.Add(dialogVersionTelemetryParameterName, isStart ? StartDialogId : EndDialogId);
                eventParameters.Add(SSTelemetry.Statistics.Event, eventValue.ToString());

                SSTelemetry.Statistics.Generic(eventName, eventParameters);
            }
        ).ExecuteWithSilentErrorHandling("OnboardingProvider.SendTelemetry " + eventValue.ToString(), ExceptionType.NoException);
    }
}
