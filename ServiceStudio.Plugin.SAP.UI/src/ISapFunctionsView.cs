/*
 * Declares a view that pulls its data through events rather than holding it: subscribers supply
 * folders, functions per group, selected functions, details and fields per name, and search
 * results. User actions such as checking a function, searching, continue, cancel, help and
 * telemetry also go out as events, and the single method lets the owner tell the view that a
 * search has finished.
 */
namespace ServiceStudio.Plugin.SAP.UI
{
    public interface ISapFunctionsView
    {
        bool IsUpdate { get; set; }

        event SapFunctionsViewGetFoldersEventHandler GetFolders;
        event SapFunctionsViewGetSearchResultEventHandler GetSearchResult;
        event SapFunctionsViewGetFunctionsEventHandler GetFunctions;
        event SapFunctionsViewGetSelectedFunctionsEventHandler GetSelectedFunctions;
        event SapFunctionsViewGetDetailsEventHandler GetDetails;
        event SapFunctionsViewGetFieldsEventHandler GetFields;
        event SapFunctionsViewSetFunctionCheckEventHandler SetFunctionCheck;
        event SapFunctionsViewDoSearchEventHandler DoSearch;
        event SapFunctionsViewContinueClickedEventHandler ContinueClicked;
        event SapFunctionsViewCancelClickedEventHandler CancelClicked;
        event SapFunctionsViewHelpClickedEventHandler HelpClicked;
        event SapFunctionsViewSendTelemetryEventEventHandler SendTelemetryEvent;

        /// <summary>
        /// The only call into the view besides IsUpdate; DoSearch returns nothing, so results are
        /// fetched separately through GetSearchResult.
        /// </summary>
        void NotifySearchResultCompleted();
    }

    /// <summary>
    /// Events with return values need a subscriber; with several subscribers, only the last
    /// handler's value is returned.
    /// </summary>
    public delegate FolderNode[] SapFunctionsViewGetFoldersEventHandler();
    public delegate SearchResult SapFunctionsViewGetSearchResultEventHandler();
    public delegate FunctionNode[] SapFunctionsViewGetFunctionsEventHandler(string groupName);
    public delegate FunctionNode[] SapFunctionsViewGetSelectedFunctionsEventHandler();
    public delegate DetailNode SapFunctionsViewGetDetailsEventHandler(string bapiName);
    public delegate FieldInfo[] SapFunctionsViewGetFieldsEventHandler(string bapiName);
    public delegate double SapFunctionsViewSetFunctionCheckEventHandler(string bapiName, bool isChecked);
    public delegate void SapFunctionsViewDoSearchEventHandler(string query, bool loadAll);
    public delegate void SapFunctionsViewContinueClickedEventHandler();
    public delegate void SapFunctionsViewCancelClickedEventHandler();
    public delegate void SapFunctionsViewHelpClickedEventHandler();
    public delegate void SapFunctionsViewSendTelemetryEventEventHandler(string eventName, TelemetryEventParameters[] telemetryParameters);
}
