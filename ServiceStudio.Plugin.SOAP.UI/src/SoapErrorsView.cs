/*
 * Hosts the list of SOAP errors and warnings as a script-backed view and defines the SoapMessage
 * record it displays. SoapErrorsView gives its ViewHost base the script path, module, native
 * object name and four event names. CreateNativeObject returns a Properties forwarder that relays
 * each call to the owner's matching event.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.SOAP.UI;

public enum MessageType
{
    Error,
    Warning
}

/// <summary>
/// Each message carries its text, whether it is an error or a warning, and a documentation link
/// with its label.
/// </summary>
public struct SoapMessage
{
    public string message { get; set; }
    public MessageType type { get; set; }
    public string docLinkText { get; set; }
    public string docLink { get; set; }
}

public class SoapErrorsView : ViewHost, ISoapErrorsView
{
    public event SoapErrorsViewCloseButtonClickedEventHandler CloseButtonClicked;
    public event SoapErrorsViewHelpButtonClickedEventHandler HelpButtonClicked;
    public event SoapErrorsViewGetErrorsAndWarningsEventHandler GetErrorsAndWarnings;
    public event SoapErrorsViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;

    protected override string MainJsSource => "/ServiceStudio.Plugin.SOAP.UI/Generated/SoapErrors.view.js";
    protected override string NativeObjectName => "SoapErrorsView";
    protected override string ModuleName => "SoapErrors.view";
    protected override object CreateNativeObject() => new Properties(this);

    protected override string[] Events => new string[]{
        "closeButtonClicked",
        "helpButtonClicked",
        "getErrorsAndWarnings",
        "getIsRefreshingService"
    };

    internal interface IProperties
    {
        void CloseButtonClicked();
        void HelpButtonClicked();
        SoapMessage[] GetErrorsAndWarnings();
        bool GetIsRefreshingService();
    }

    private class Properties : IProperties
    {
        protected SoapErrorsView Owner { get; }

        public Properties(SoapErrorsView owner) => Owner = owner;

        public void CloseButtonClicked() => Owner.CloseButtonClicked?.Invoke();

        public void HelpButtonClicked() => Owner.HelpButtonClicked?.Invoke();

        public SoapMessage[] GetErrorsAndWarnings()
        {
            // This is null when no handler is subscribed or the handler returns null; otherwise it
            // returns the last handler's array.
            var result = Owner.GetErrorsAndWarnings?.Invoke();
            if (result == null)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// With no subscriber, this reports that the service is not refreshing.
        /// </summary>
        public bool GetIsRefreshingService() => Owner.GetIsRefreshingService?.Invoke() ?? false;
    }
}
