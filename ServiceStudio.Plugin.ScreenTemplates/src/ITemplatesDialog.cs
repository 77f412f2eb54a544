/*
 * Defines the contract between the templates dialog and its command. The dialog raises events both
 * for data requests (templates, refresh, empty-list reason) and for user actions, and the command
 * answers data requests through the handlers' return values. Properties configure the dialog
 * before it is shown, and SetUpdateStatus lets a background bundle update report its progress.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    public interface ITemplatesDialog
    {
        /// <summary>
        /// The handler returns the descriptions to display; the command converts the templates
        /// again on each request.
        /// </summary>
        event TemplatesDialogGetTemplatesEventHandler GetTemplates;

        event TemplatesDialogGetEmptyListReasonEventHandler GetEmptyListReason;

        event TemplatesDialogRefreshTemplatesEventHandler RefreshTemplates;

        event TemplatesDialogViewRenderedWithDataEventHandler ViewRenderedWithData;

        /// <summary>
        /// Raised with the chosen key, the name, whether the template matched the theme, the menu
        /// option and the screen composition.
        /// </summary>
        event TemplatesDialogCreateScreenClickEventHandler CreateScreenClick;

        event TemplatesDialogCancelClickEventHandler CancelClick;

        event TemplatesDialogSubmitFeedbackClickEventHandler SubmitFeedbackClick;

        event TemplatesDialogSendTelemetryEventEventHandler SendTelemetryEvent;

        event TemplatesDialogOpenDocEventHandler OpenDoc;
        event TemplatesDialogOpenTemplatesAppOnForgeEventHandler OpenTemplatesAppOnForge;
        event TemplatesDialogOpenForgeResultsEventHandler OpenForgeResults;
        event TemplatesDialogLetUsKnowClickEventHandler LetUsKnowClick;

        TemplateDialogFeatures Features { get; set; }

        bool CanIncludeScreenInMenu { get; set; }

        bool IsEmailScreen { get; set; }

        bool IsFeedbackDisabled { get; set; }

        InfoMessageReason InfoMessageReason { get; set; }

        string TargetFlowName { get; set; }

        /// <summary>
        /// Called from a background task while the dialog is open.
        /// </summary>
        void SetUpdateStatus(UpdateListStatus updateListStatus);
    }

    /// <summary>
    /// Tells the dialog whether the node goes into the current flow, into another compatible flow,
    /// or into a flow that must be created.
    /// </summary>
    public enum InfoMessageReason
    {
        None,
        CreateCompatibleUIFlow,
        MoveToCompatibleUIFlow
    }

    public delegate void TemplatesDialogCancelClickEventHandler();

    public delegate void TemplatesDialogCreateScreenClickEventHandler(string key,
        string name,
        bool compatible,
        bool includeInMenu,
        ScreenComposition screenComposition);

    public delegate EmptyListReason TemplatesDialogGetEmptyListReasonEventHandler();

    public delegate ScreenDescription[] TemplatesDialogGetTemplatesEventHandler();
    
    public delegate void TemplatesDialogLetUsKnowClickEventHandler();

    /// <summary>
    /// helpId arrives as a double; the command casts it to int before opening documentation.
    /// </summary>
    public delegate void TemplatesDialogOpenDocEventHandler(double helpId);

    public delegate void TemplatesDialogOpenForgeResultsEventHandler();

    public delegate void TemplatesDialogOpenTemplatesAppOnForgeEventHandler();

    public delegate ScreenDescription[] TemplatesDialogRefreshTemplatesEventHandler();

    public delegate void TemplatesDialogSendTelemetryEventEventHandler(string eventName,
        TelemetryEventParameters[]? telemetryParameters);

    public delegate void TemplatesDialogSubmitFeedbackClickEventHandler();

    public delegate void TemplatesDialogViewRenderedWithDataEventHandler();
}
