/*
 * Sets out the single-REST-action view's contract. It has events for the cancel, finish, help and
 * test buttons, and events through which the view pulls client info, action info and an access
 * token taken from a response string. It also has events for help-page and examples requests.
 * Settable state holds the operation kind and whether the OAuth2 feature is on.
 */
using ServiceStudio.PluginAPI.View;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.REST.UI
{
    public partial interface ISingleRestAction
    {
        event SingleRestActionCancelButtonClickedEventHandler CancelButtonClicked;
        event SingleRestActionFinishButtonClickedEventHandler FinishButtonClicked;
        event SingleRestActionHelpButtonClickedEventHandler HelpButtonClicked;
        event SingleRestActionTestButtonClickedEventHandler TestButtonClicked;
        event SingleRestActionGetAccessTokenFromResponseEventHandler GetAccessTokenFromResponse;
        event SingleRestActionGetRestClientInfoEventHandler GetRestClientInfo;
        event SingleRestActionGetRestActionInfoEventHandler GetRestActionInfo;
        event SingleRestActionHelpPageRequestedEventHandler HelpPageRequested;
        event SingleRestActionExamplesRequestedEventHandler ExamplesRequested;
        OperationKind OperationKind { get; set; }
        bool IsOAuth2FeatureEnabled { get; set; }
    }

    /// <summary>
    /// CREATE is the zero value, so it is the default of an unassigned OperationKind.
    /// </summary>
    public enum OperationKind
    {
        CREATE, ADD, EDIT
    }
    /// <summary>
    /// A subscriber turns the Request into SingleRestActionViewData, and the view gets that data
    /// back as the event's return value.
    /// </summary>
    public delegate SingleRestActionViewData SingleRestActionTestButtonClickedEventHandler(Request request);

    public delegate string SingleRestActionGetAccessTokenFromResponseEventHandler(string response);
    
    public delegate RestClientInfo SingleRestActionGetRestClientInfoEventHandler();

    /// <summary>
    /// The help id arrives as a double.
    /// </summary>
    public delegate void SingleRestActionHelpPageRequestedEventHandler(double helpId);
    
    public delegate void SingleRestActionExamplesRequestedEventHandler();

    public delegate RestActionInfo SingleRestActionGetRestActionInfoEventHandler();

    public delegate void SingleRestActionCancelButtonClickedEventHandler();

    /// <summary>
    /// Finish hands the collected SingleRestActionViewData to the subscriber and expects nothing
    /// back.
    /// </summary>
    public delegate void SingleRestActionFinishButtonClickedEventHandler(SingleRestActionViewData info);

    public delegate void SingleRestActionHelpButtonClickedEventHandler ();

    /// <summary>
    /// Internal value struct with two string-keyed dictionaries and a body string. Copying it
    /// copies the dictionary references, not the dictionaries.
    /// </summary>
    struct TestValues
    {
        public IDictionary<string, object> urlParameters;
        public string body;
        public IDictionary<string, object> inputHeaders;
    }
}
