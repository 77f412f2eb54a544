using ServiceStudio.PluginAPI.View;
using System;

namespace ServiceStudio.Plugin.ApplicationCreationWizard
{
    /// <summary>
    /// Event raised when the new application dialog's initial state is requested.
    /// </summary>
    public delegate AppInfo ApplicationDialogGetInitialStateEventHandler();

    /// <summary>
    /// Event raised when the new application dialog's templates are requested to be loaded.
    /// </summary>
    public delegate void ApplicationDialogLoadTemplatesEventHandler();

    /// <summary>
    /// Event raised when the new application dialog's templates are requested.
    /// </summary>
    public delegate AppTemplateListInfo ApplicationDialogGetTemplatesEventHandler();

    /// <summary>
    /// Event raised when the new application dialog's highlighted templates are requested
    /// </summary>
    public delegate AppTemplateListInfo ApplicationDialogGetHighlightedTemplatesEventHandler();

    /// <summary>
    /// Event raised when the Select Sample App dialog's samples are requested to be loaded.
    /// </summary>
    public delegate void ApplicationDialogLoadSampleAppsEventHandler();

    /// <summary>
    /// Event raised when the Select Sample App dialog's samples are requested.
    /// </summary>
    public delegate SampleAppInfo[] ApplicationDialogGetSampleAppsEventHandler();

    /// <summary>
    /// Event raised when the new application dialog is canceled.
    /// </summary>
    public delegate void ApplicationDialogCancelClickEventHandler();

    /// <summary>
    /// Event raised when Service Studio wants to send a telemetry event.
    /// </summary>
    public delegate void ApplicationDialogSendTelemetryEventEventHandler(string eventName, TelemetryEventParameters[] telemetryParameters);

    /// <summary>
    /// Event raised when Service Studio wants to open a doc page.
    /// </summary>
    public delegate void ApplicationDialogOpenDocEventHandler(double helpId);

    /// <summary>
    /// Event raised when Service Studio wants to open an external URL.
    /// </summary>
    public delegate void ApplicationDialogOpenLinkEventHandler();

    /// <summary>
    /// Event raised when Service Studio wants to open the link in the error message.
    /// </summary>
    public delegate void ApplicationDialogOpenErrorLinkEventHandler();

    /// <summary>
    /// Event raised when Service Studio wants to open the Forge search based on the segmentation kind.
    /// </summary>
    public delegate void ApplicationDialogOpenForgeResultsEventHandler(bool[] appKindFilter);

    /// <summary>
    /// Event raised when Service Studio wants to start the app based on the selected sample app.
    /// </summary>
    public delegate void ApplicationDialogStartFromAppSelectedEventHandler();

    /// <summary>
    /// Event raised when the new application dialog requests the creation of the application.
    /// </summary>
    public delegate String ApplicationDialogCreateAppClickEventHandler(string key, SegmentationKind kind, string name, string description, string primaryColor, string image);


    /// <summary>
    /// Event raised when a sample app is requested to be installed.
    /// </summary>
    public delegate void ApplicationDialogInstallSampleAppEventHandler(string appKey);

    /// <summary>
    /// Event raised when the feedback button is clicked.
    /// </summary>
    public delegate void ApplicationDialogSampleAppsFeedbackClickedEventHandler();

    /// <summary>
    /// Event raised when the documentation link for a sample app is requested to be redirected.
    /// </summary>
    public delegate void ApplicationDialogOpenAppInfoDocumentationEventHandler(string url);

     /// <summary>
    /// Event raised when a live preview URL is requested to be redirected.
    /// </summary>
    public delegate void ApplicationDialogOpenLivePreviewUrlEventHandler(SampleAppInfo app);


    /// <summary>
    ///  Event raised when is checked if Feedback dialog from back button was already presented
    /// </summary>
    public delegate bool ApplicationDialogHasFeedbackDialogFromBackButtonPresentedEventHandler();

    /// <summary>
    /// Event raised when a click on "Submit feedback" from the back button is requested to open a feedback dialog
    /// </summary>
    public delegate void ApplicationDialogFeedbackDialogFromBackButtonClickedEventHandler();

    /// <summary>
    /// Member names are parsed from the catalog's "segmentationKind" JSON, and the numeric values
    /// may be stored elsewhere. Keep both the names and the values stable.
    /// </summary>
    public enum SegmentationKind
    {
        /// <summary>
        /// Default for unparsed or missing kinds, and the kind given to the "More..." placeholder
        /// tile.
        /// </summary>
        Unknown = 0,
        WebResponsive = 1,
        Mobile = 2,        
        Service = 3,
        CrossDevice = 4,
        ReactiveLibrary = 5,
        /// <summary>
        /// No kind chosen yet: the empty state of a new application (the same value as Unknown).
        /// </summary>
        None = Unknown,
    }

    /// <summary>
    /// How the user chose to start. None is the default value of the struct field before any choice
    /// is made.
    /// </summary>
    public enum CreationOption
    {
        None = 0,
        FromScratch = 1,
        /// <summary>
        /// Starting from an existing sample app, as opposed to a blank application.
        /// </summary>
        FromApp = 2
    };

    /// <summary>
    /// Represents a dialog where the user can create a new application.
    /// </summary>
    public interface IApplicationDialog : IViewHost
    {
        /// <summary>
        /// Notifies whether the dialog will be used for editing the app info or for creating a new tenant.
        /// </summary>
        bool EditMode { get; set; }

        /// <summary>
        /// Notifies whether the dialog will show the feedback form.
        /// </summary>
        bool IsFeedbackDisabled { get; set; }

        /// <summary>
        /// Notifies that the dialog will jump to info step in case the welcome dialog is not going to be shown.
        /// </summary>
        bool JumpToInfoStep { get; set; }

        /// <summary>
        /// Setting that decides whether the PGE related experience should be enabled or not.
        /// </summary>
        bool IsPGEApplicationCreationExperienceEnabled { get; set; }

        /// <summary>
        /// Notifies whether a mobile tutorial is beeing run.
        /// </summary>
        bool IsRunningMobileTutorial { get; set; }

        /// <summary>
        /// Notifies whether Forge Samples are supported.
        /// </summary>
        bool IsForgeSupported { get; set; }

        /// <summary>
        /// Notifies if the select sample app dialog is enabled.
        /// </summary>
        bool IsSelectSampleAppDialogEnabled { get; set; }

        /// <summary>
        /// Notifies the plugin that the templates are loaded.
        /// </summary>
        void TemplatesLoaded();
        
        /// <summary>
        /// Notifies the plugin that the sample apps are loaded.
        /// </summary>
        void SampleAppsLoaded();

        /// <summary>
        /// Event raised when the new application dialog's initial state is requested.
        /// </summary>
        event ApplicationDialogGetInitialStateEventHandler GetInitialState;

        /// <summary>
        /// Event raised when the new application dialog's templates are requested to be loaded.
        /// </summary>
        event ApplicationDialogLoadTemplatesEventHandler LoadTemplates;

        /// <summary>
        /// Event raised when the new application dialog's templates are requested.
        /// </summary>
        event ApplicationDialogGetTemplatesEventHandler GetTemplates;

        /// <summary>
        /// Event raised when the HighlightedTemplates are requested.
        /// </summary>
        event ApplicationDialogGetHighlightedTemplatesEventHandler GetHighlightedTemplates;

        /// <summary>
        /// Event raised when the Select Sample App dialog's samples are requested to be loaded.
        /// </summary>
        event ApplicationDialogLoadSampleAppsEventHandler LoadSampleApps;

        /// <summary>
        /// Event raised when the Select Sample App dialog's samples are requested.
        /// </summary>
        event ApplicationDialogGetSampleAppsEventHandler GetSampleApps;

        /// <summary>
        /// Event raised when the new application dialog is canceled.
        /// </summary>
        event ApplicationDialogCancelClickEventHandler CancelClick;

        /// <summary>
        /// Event raised when Service Studio wants to send a telemetry event.
        /// </summary>
        event ApplicationDialogSendTelemetryEventEventHandler SendTelemetryEvent;

        /// <summary>
        /// Event raised when Service Studio wants to open a doc page.
        /// </summary>
        event ApplicationDialogOpenDocEventHandler OpenDoc;

        /// <summary>
        /// Event raised when Service Studio wants to open an external URL.
        /// </summary>
        event ApplicationDialogOpenLinkEventHandler OpenLink;

        /// <summary>
        /// Event raised when Service Studio wants to open the link in the error message.
        /// </summary>
        event ApplicationDialogOpenErrorLinkEventHandler OpenErrorLink;

        /// <summary>
        /// Event raised when Service Studio wants to start the app based on the selected sample app.
        /// </summary>
        event ApplicationDialogStartFromAppSelectedEventHandler StartFromAppSelected;

        /// <summary>
        /// Event raised when the new application dialog requests the creation of the application.
        /// </summary>
        event ApplicationDialogCreateAppClickEventHandler CreateAppClick;

        /// <summary>
        /// Event raised when a sample app is requested to be installed.
        /// </summary>
        event ApplicationDialogInstallSampleAppEventHandler InstallSampleApp;

        /// <summary>
        /// Event raised when the feedback button is clicked.
        /// </summary>
        event ApplicationDialogSampleAppsFeedbackClickedEventHandler SampleAppsFeedbackClicked;

        /// <summary>
        /// Event raised when the documentation link for a sample app is requested to be redirected.
        /// </summary>
        event ApplicationDialogOpenAppInfoDocumentationEventHandler OpenAppInfoDocumentation;

        /// <summary>
        /// Event raised when a live preview URL is requested to be redirected.
        /// </summary>
        event ApplicationDialogOpenLivePreviewUrlEventHandler OpenLivePreviewUrl;

        /// <summary>
        /// Event raised when Service Studio wants to open the Forge search based on the segmentation kind.
        /// </summary>
        event ApplicationDialogOpenForgeResultsEventHandler OpenForgeResults;

        /// <summary>
        ///  Event raised when is checked if Feedback dialog from back button was already presented
        /// </summary>
        event ApplicationDialogHasFeedbackDialogFromBackButtonPresentedEventHandler HasFeedbackDialogFromBackButtonPresented;

        /// <summary>
        /// Event raised when a click on "Submit feedback" from the back button is requested to open a feedback dialog
        /// </summary>
        event ApplicationDialogFeedbackDialogFromBackButtonClickedEventHandler FeedbackDialogFromBackButtonClicked;
    }
}
