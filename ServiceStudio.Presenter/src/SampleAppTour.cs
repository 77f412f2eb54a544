/*
 * Runs a five-step walkthrough of a sample app as a chain of tooltip dialogs, all driven through
 * one shared instance. Start stores the app and its presenters and shows the first tooltip. Each
 * tooltip's next button logs telemetry, closes the tooltip, and runs the current step's predicate,
 * which may open a module or select a tree tab before the following step is shown. The first
 * step's predicate opens the front-office module in a background task, sets IsShown and returns
 * false, so step two appears only when Dismiss is called while IsShown is set. After the fifth
 * step the customize-first-app dialog is shown instead of a tooltip.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.UserSettings;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Telemetry;
using ServiceStudio.Common.TaskRunner;
using BridaNia.ObjectKeys;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.DialogWindows;

class SampleAppTour
{
    // chosen: the tree holds no value for this (the actions the walkthrough telemetry reports)
    private static class SampleAppWalkthroughStatus
    {
        /// <summary>
        /// Started is logged only by Start. Progressed is logged on a next click from any step but
        /// the last. Completed is logged on a next click from the last step and on every close
        /// click.
        /// </summary>
        public const string Started = "Started";
        public const string Progressed = "Progressed";
        public const string Completed = "Completed";
    }

    private const string SAMPLE_APP_NAV_BAR_DESCRIPTION = "An app can include several modules, allowing you to organize your app's UI, data, and logic.";
    /// <summary>
    /// Link shown on the first tooltip; clicking it opens SAMPLE_APP_NAV_BAR_STEP_HELP_TOPIC.
    /// </summary>
    private static readonly UrlInfo SAMPLE_APP_NAV_BAR_VIEW_URL_INFO = new UrlInfo()
    {
        urlText = "Learn about the module hierarchy",
        urlTextRenderIndex = 93
    };
    private const int SAMPLE_APP_NAV_BAR_STEP_HELP_TOPIC = 30253;

    private const string SAMPLE_APP_MODULE_DESCRIPTION =
        "When this  is displayed, you can open your app in the browser to see it working." +
        " If you customize your app in Service Studio, the icon changes to " +
        ", allowing you to publish an updated version of your app.";

    /// <summary>
    /// Icons handed to the second tooltip; CreateAndShowTooltip sets them only because this array
    /// is non-empty.
    /// </summary>
    private static readonly IconInfo[] SAMPLE_APP_MODULE_ICON_INFO = new IconInfo[]
    {
        new IconInfo()
        {
            iconToRenderIndex = 10,
            iconToRenderPath = "runNoChanges.png"
        },
        new IconInfo()
        {
            iconToRenderIndex = 146,
            iconToRenderPath = "runWithChanges.png"
        }
    };

    private const string SAMPLE_APP_INTERFACE_DESCRIPTION =
        "The Interface tab is where you define how users interact with your app." +
        " Create, edit, or delete screens, and customize your app's look and feel.";

    private const string SAMPLE_APP_DATA_DESCRIPTION =
        "In the Data tab, you can define the data sources of your app. You can import your own data or " +
        ". This app already includes data so you can see it working.";

    /// <summary>
    /// Link shown on the fourth tooltip; clicking it opens SAMPLE_APP_DATA_STEP_HELP_TOPIC.
    /// </summary>
    private static readonly UrlInfo SAMPLE_APP_DATA_VIEW_URL_INFO = new UrlInfo()
    {
        urlText = "import data",
        urlTextRenderIndex = 94
    };
    private const int SAMPLE_APP_DATA_STEP_HELP_TOPIC = 30257;

    private const string SAMPLE_APP_LOGIC_DESCRIPTION =
        "In the Logic tab, you can define logic to be reused across your app, " +
        "integrate with web services, and define app roles.";

    /// <summary>
    /// Set each time a tooltip is shown, and read by the next and close handlers to decide what to
    /// log and which step follows.
    /// </summary>
    protected GuidedTourLegacyStep CurrentStep;

    private static readonly object syncRoot = new object();
    /// <summary>
    /// Created lazily by Instance with a double-checked lock, so all callers share the step state
    /// held in the instance fields.
    /// </summary>
    private static SampleAppTour instance = null;

    /// <summary>
    /// Static and assigned only in Start, so the elapsed time logged at every later step is
    /// measured from the start of the tour.
    /// </summary>
    private static DateTime currentStepShowingStartDate;
    /// <summary>
    /// Reassigned by Start, Dismiss and each shown tooltip; used to show the following step and to
    /// reach the tree presenter for tab selection.
    /// </summary>
    private ITopLevelPresenter guidedTourDialogPresenterOwner;
    /// <summary>
    /// Non-null only while a tooltip is open, because each dialog's Closed handler clears it;
    /// IsDialogOpen reads this.
    /// </summary>
    private IDialogPresenter guidedTourDialogPresenter;
    /// <summary>
    /// Used only by ChangeScreen to open the sample app's module.
    /// </summary>
    private IServerPagePresenter guidedTourServerPagePresenter;

    private ApplicationInfo sampleAppInfo;

    /// <summary>
    /// Cache filled on first access by GuidedTourSteps.
    /// </summary>
    private IEnumerable<GuidedTourStepData> guidedTourSteps;
    /// <summary>
    /// Backing flag of IsShown: set to true when ChangeScreen opens the module, and cleared by
    /// Dismiss, a close click or a failed tooltip.
    /// </summary>
    private bool shouldNotShowCustomizeFirstAppDialog;

    public static SampleAppTour Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new SampleAppTour();
                    }
                }
            }

            return instance;
        }
    }

    public bool IsShown
    {
        get { return shouldNotShowCustomizeFirstAppDialog; }
        protected set { shouldNotShowCustomizeFirstAppDialog = value; }
    }

    public bool IsDialogOpen
    {
        get { return guidedTourDialogPresenter != null; }
    }

    /// <summary>
    /// Guided Tour Steps
    /// </summary>
    /// <remarks>Passed to a method as a data structure instead of hardcoded in order to make it easier to test</remarks>
    private IEnumerable<GuidedTourStepData> GuidedTourSteps
    {
        get
        {
            // Each entry gives the step, its 1-based position, its title, the step to show next, a
            // predicate run on a next click, the pointer side, an optional link with its help
            // topic and optional icons. Each entry names the following entry's step as its next
            // step, and the last points at AddSensor_Runtime, which has no entry.
            return guidedTourSteps ?? (guidedTourSteps = new[] {
                new GuidedTourStepData(
                    GuidedTourLegacyStep.Button, 1,
                    StringResources.LookupString(59667),
                    GuidedTourLegacyStep.ChangeScreen, () => ShouldShowGuidedTourForSampleApp(),
                    DialogPointerPosition.OffTop,
                    SAMPLE_APP_NAV_BAR_VIEW_URL_INFO, SAMPLE_APP_NAV_BAR_STEP_HELP_TOPIC, null),

                new GuidedTourStepData(GuidedTourLegacyStep.ChangeScreen, 2,
                    StringResources.LookupString(59774),
                    GuidedTourLegacyStep.ShowChangedScreen, () => ShouldShowGuidedTourForInterfaceTab(),
                    DialogPointerPosition.OffTopLeft,
                    null, null, SAMPLE_APP_MODULE_ICON_INFO),

                new GuidedTourStepData(GuidedTourLegacyStep.ShowChangedScreen, 3,
                    StringResources.LookupString(59465),
                    GuidedTourLegacyStep.Finished, () => ShouldShowGuidedTourForDataTab(),
                    DialogPointerPosition.OffTopRight,
                    null, null, null),

                new GuidedTourStepData(GuidedTourLegacyStep.Finished, 4,
                    StringResources.LookupString(59615),
                    GuidedTourLegacyStep.AddSensor, () => ShouldShowGuidedTourForLogicTab(),
                    DialogPointerPosition.OffTopRight,
                    SAMPLE_APP_DATA_VIEW_URL_INFO, SAMPLE_APP_DATA_STEP_HELP_TOPIC, null),

                new GuidedTourStepData(GuidedTourLegacyStep.AddSensor, 5,
                    StringResources.LookupString(60260),
                    GuidedTourLegacyStep.AddSensor_Runtime, () => ShouldShowGuidedTourForRuntime(),
                    DialogPointerPosition.OffTopRight,
                    null, null, null)
            });
        }
    }

    public virtual void StepClickEvent(ITopLevelPresenter owner, GuidedTourLegacyStep step)
    {
        // The five listed steps become tooltips; AddSensor_Runtime ends the tour with the
        // customize dialog; any other value throws.
        switch (step)
        {
            case GuidedTourLegacyStep.Button:
            case GuidedTourLegacyStep.ChangeScreen:
            case GuidedTourLegacyStep.ShowChangedScreen:
            case GuidedTourLegacyStep.Finished:
            case GuidedTourLegacyStep.AddSensor:
                CreateAndShowTooltip(owner, step);
                break;

            case GuidedTourLegacyStep.AddSensor_Runtime:
                ShowCustomizeFirstAppDialog(owner);
                break;

            default:
                throw new InvalidOperationException("Invalid step for Guided Tour: " + step);
        }
    }

    internal void Start(ApplicationInfo applicationInfo,
        ITopLevelPresenter topLevelPresenter, IServerPagePresenter serverPagePresenter)
    {
        this.sampleAppInfo = applicationInfo;
        this.guidedTourDialogPresenterOwner = topLevelPresenter;
        this.guidedTourServerPagePresenter = serverPagePresenter;
        // The first tooltip is shown before the start time is taken, so the Started event reports
        // an elapsed time close to zero.
        StepClickEvent(topLevelPresenter, GuidedTourLegacyStep.Button);
        currentStepShowingStartDate = DateTime.Now;
        LogTelemetry(GuidedTourLegacyStep.Button, SampleAppWalkthroughStatus.Started);
    }

    internal void Dismiss(ITopLevelPresenter topLevelPresenter)
    {
        // Acts only after ChangeScreen has set the flag, and clears it afterwards so a second call
        // does not show step two again.
        if (IsShown)
        {
            this.guidedTourDialogPresenterOwner = topLevelPresenter;
            StepClickEvent(topLevelPresenter, GuidedTourLegacyStep.ChangeScreen);
            IsShown = false;
        }
    }

    private void CreateAndShowTooltip(ITopLevelPresenter owner, GuidedTourLegacyStep step)
    {
        // Any exception while building or showing the tooltip is caught. The handler clears the
        // walkthrough-seen setting and IsShown, then logs whether the owner was null, whether the
        // step had an entry, and the step name.
        ExecutionExtensions.ExecuteWithSilentErrorHandling(
            Safe.Action(() =>
            {
                // A fresh GUID gives each tooltip its own dialog id; the tuple holds the
                // presenter, the dialog view and the walkthrough view.
                var dialogResult = owner.CreateDialog<IWalkthroughStepView>(Guid.NewGuid().ToString(), "");
                guidedTourDialogPresenter = dialogResult.Item1;
                var dialogView = dialogResult.Item2;
                var walkthroughView = dialogResult.Item3;

                dialogView.Type = DialogType.Tooltip;
                CurrentStep = step;

                guidedTourDialogPresenterOwner = owner;

                var currentStepInformation = GetStepInformation(step);
                
                walkthroughView.Description = currentStepInformation.Title;
                walkthroughView.CurrentStep = currentStepInformation.StepIndex;
                walkthroughView.PointTo = currentStepInformation.PointerPosition;
                // Always 5, the number of entries in GuidedTourSteps.
                walkthroughView.TotalSteps = GuidedTourSteps.Count();
                walkthroughView.NextStepButtonClicked += OnNextStepClicked;
                walkthroughView.CloseButtonClicked += CloseButtonClicked;
                // Clears the field when this dialog closes, whether the close came from the next
                // or close button or from elsewhere.
                guidedTourDialogPresenter.Closed += () => { guidedTourDialogPresenter = null; };

                if (currentStepInformation.Url != null)
                {
                    walkthroughView.UrlInfo = currentStepInformation.Url.Value;
                    // The help topic comes from the entry's Duration value; GetValueOrDefault
                    // passes 0 when it is null.
                    walkthroughView.UrlTextClicked += () => OpenHelpTopic(owner, currentStepInformation.Duration.GetValueOrDefault());
                }

                if (!currentStepInformation.Icons.IsNullOrEmpty())
                {
                    walkthroughView.IconsInfo = currentStepInformation.Icons;
                }

                walkthroughView.Load();
                guidedTourDialogPresenter.Display();
            })
            .OnError(exception =>
            {
                Settings.Instance.HasSeenSampleAppWalkthrough = false;
                IsShown = false;
            })
            .LogToTelemetry(StringResources.LookupString(59928), new Dictionary<string, string>
            {
                { StringResources.LookupString(59942), (owner == null).ToString() },
                { StringResources.LookupString(59982), (GetStepInformation(step) == null).ToString() },
                { StringResources.LookupString(59999), step.ToString() }
            }),
            "CreateAndShowTooltip"
        );
    }

    /// <summary>
    /// Virtual so a subclass can replace the dialog shown at the end of the tour.
    /// </summary>
    protected virtual void ShowCustomizeFirstAppDialog(ITopLevelPresenter owner)
    {
        CustomizeFirstAppProvider.ShowDialog(owner);
    }

    private void CloseButtonClicked()
    {
        LogTelemetry(CurrentStep, SampleAppWalkthroughStatus.Completed);

        // Null-conditional because the dialog may already have closed and cleared the field.
        guidedTourDialogPresenter?.Close();

        IsShown = false;

        // With the feature flag on, closing the tour early still shows the customize dialog,
        // except when the current step is AddSensor_Runtime.
        if (FeaturesProvider.Values.PGE_GuidedTourCustomizeFirstAppDialogAlwaysOn
            && CurrentStep != GuidedTourLegacyStep.AddSensor_Runtime)
        {
            CustomizeFirstAppProvider.ShowDialog(guidedTourDialogPresenterOwner);
        }
    }

    protected void OnNextStepClicked()
    {
        GuidedTourLegacyStep step = CurrentStep;
        // The last entry is AddSensor, so a next click from the fifth tooltip logs Completed.
        GuidedTourLegacyStep lastStep = GuidedTourSteps.Last().Step;

        if (step == lastStep)
        {
            LogTelemetry(CurrentStep, SampleAppWalkthroughStatus.Completed);
        }
        else
        {
            LogTelemetry(CurrentStep, SampleAppWalkthroughStatus.Progressed);
        }

        guidedTourDialogPresenter?.Close();

        // Despite its name, this holds the current step's entry; its predicate decides whether its
        // NextStep is shown. For the first step the predicate returns false, so no tooltip follows
        // here.
        GuidedTourStepData nextStep = GetStepInformation(CurrentStep);

        if (nextStep.IsPointerStillValid != null && nextStep.IsPointerStillValid())
        {
            StepClickEvent(guidedTourDialogPresenterOwner, nextStep.NextStep);
        }
    }

    private void LogTelemetry(GuidedTourLegacyStep step, string action)
    {
        // Example: a step logged 2.345678 seconds after Start is sent as 2.35, since the value is
        // rounded to two decimals of TotalSeconds.
        var timeSpentFromPreviousStep = DateTime.Now - currentStepShowingStartDate;

        var currentStepInformation = GetStepInformation(step);

        var eventName = "Developer Onboarding - Guided Tour";

        var parameters = new TelemetryParameters();
        // Null-conditional reads send nulls when no app was given or when the step has no entry in
        // GuidedTourSteps.
        parameters.Add("app-name", sampleAppInfo?.Name);
        parameters.Add("app-type", sampleAppInfo?.Key?.DatabaseValue());
        parameters.Add("app-key", sampleAppInfo?.Key?.ToString());
        parameters.Add("action", action);
        parameters.Add("step-number", currentStepInformation?.StepIndex);
        parameters.Add("step-name", currentStepInformation?.Step.ToString());
        parameters.Add("time-since-last-step-ms", Math.Round(timeSpentFromPreviousStep.TotalSeconds, 2));
        
        SSTelemetry.Statistics.Generic(eventName, parameters);
    }

    private void ChangeScreen(ModuleInfo sampleAppModuleInfo)
    {
        // Opening the module runs as a background task, so ShouldShowGuidedTourForSampleApp
        // returns before the screen has changed.
        TaskRunnerProvider.Instance.Run(() =>
        {
            // Sets the flag to know that the Guided Tour started a change in this screen.
            IsShown = true;

            guidedTourServerPagePresenter?.OpenESpace(sampleAppModuleInfo.Key, sampleAppModuleInfo.Name,
                sampleAppModuleInfo.ApplicationKey, sampleAppModuleInfo.ApplicationName,
                sampleAppModuleInfo.ApplicationIsIsolated);
        });
    }

    private bool ShouldShowGuidedTourForSampleApp()
    {
        if (sampleAppInfo == null)
            return false;

        // ModuleInfo is compared with its default value, so FirstOrDefault returns the default
        // when no module matches, and ChangeScreen is skipped.
        var sampleAppModuleInfo = sampleAppInfo.Modules.Where(IsFrontOfficeFromSampleApp).FirstOrDefault();

        if (!sampleAppModuleInfo.Equals(default(ModuleInfo)))
            ChangeScreen(sampleAppModuleInfo);

        // Always false, so OnNextStepClicked never advances from step one; Dismiss shows step two
        // instead.
        return false;
    }

    private bool ShouldShowGuidedTourForInterfaceTab()
    {
        return ShouldShowGuidedTourForScreenExtended(StringResources.LookupString(58681));
    }

    private bool ShouldShowGuidedTourForDataTab()
    {
        return ShouldShowGuidedTourForScreenExtended(StringResources.LookupString(58679));
    }

    private bool ShouldShowGuidedTourForLogicTab()
    {
        return ShouldShowGuidedTourForScreenExtended(StringResources.LookupString(58698));
    }

    private bool ShouldShowGuidedTourForRuntime()
    {
        // Always true, so a next click on the fifth tooltip leads to the customize dialog.
        return true;
    }

    private bool ShouldShowGuidedTourForScreenExtended(string screenExtended)
    {
        // Returns true only when the tab was selected. It returns false for an empty tab name, for
        // an owner that is not an AbstractPresenter, or for any exception, and the tour then stops
        // at the current tooltip.
        return ExecutionExtensions.ExecuteWithSilentErrorHandling(
            Safe.Function(() =>
            {
                if (screenExtended.IsNullOrEmpty())
                    return false;

                var presenter = guidedTourDialogPresenterOwner as AbstractPresenter;
                if (presenter == null)
                    return false;

                presenter.Aggregator.SelectESpaceTreePresenter(screenExtended);

                return true;
            }).OnError(exception => false),
            "GuidedTour open " + screenExtended);
    }

    /// <summary>
    /// Open Help Topic number
    /// </summary>
    /// <param name="owner"> Owner object</param>
    /// <param name="helpNumberTopic"> Help Topic</param>
    private void OpenHelpTopic(ITopLevelPresenter owner, int helpNumberTopic)
    {
        HelpCommands.ShowHelpTopic(owner, helpNumberTopic, "Guided tour");
    }
    
    private bool IsFrontOfficeFromSampleApp(ModuleInfo moduleInfo)
    {
        // A module matches when its key equals the app's front-office module key.
        return moduleInfo.Key == sampleAppInfo?.FrontOfficeESpaceKey;
    }

    private GuidedTourStepData GetStepInformation(GuidedTourLegacyStep step)
    {
        // Returns null for steps with no entry, such as AddSensor_Runtime.
        return GuidedTourSteps.FirstOrDefault(x => x.Step == step);
    }
}
