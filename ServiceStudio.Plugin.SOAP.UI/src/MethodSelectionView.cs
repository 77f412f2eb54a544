/*
 * Hosts the method-selection step as a script-backed view and defines the SoapMethod record it
 * shows. MethodSelectionView gives its ViewHost base the script path, module, native object name
 * and the seven event names. Its CreateNativeObject returns a Properties forwarder. Each
 * Properties method relays a call to the owner's matching event, and it returns the handler's
 * result for the three getters, with fixed fallbacks when no handler is subscribed.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.SOAP.UI;

/// <summary>
/// Tags each SoapMethod as unchanged, added or removed; the view receives this per method through
/// GetMethods.
/// </summary>
public enum ViewMethodState
{
    None,
    Added,
    Removed
}

/// <summary>
/// The selected and state values travel both ways: out through GetMethods and back through
/// FinishButtonClicked.
/// </summary>
public struct SoapMethod
{
    public string id { get; set; }
    public string name { get; set; }
    public bool selected { get; set; }
    public ViewMethodState state { get; set; }
}

public class MethodSelectionView : ViewHost, IMethodSelectionView
{
    public event MethodSelectionViewFinishButtonClickedEventHandler FinishButtonClicked;
    public event MethodSelectionViewCancelButtonClickedEventHandler CancelButtonClicked;
    public event MethodSelectionViewBackButtonClickedEventHandler BackButtonClicked;
    public event MethodSelectionViewHelpButtonClickedEventHandler HelpButtonClicked;
    public event MethodSelectionViewGetMethodsEventHandler GetMethods;
    public event MethodSelectionViewGetBackButtonEnabledEventHandler GetBackButtonEnabled;
    public event MethodSelectionViewGetIsRefreshingServiceEventHandler GetIsRefreshingService;

    protected override string MainJsSource => "/ServiceStudio.Plugin.SOAP.UI/Generated/MethodSelection.view.js";
    protected override string NativeObjectName => "MethodSelectionView";
    protected override string ModuleName => "MethodSelection.view";
    protected override object CreateNativeObject() => new Properties(this);

    protected override string[] Events => new string[]{
        "finishButtonClicked",
        "cancelButtonClicked",
        "backButtonClicked",
        "helpButtonClicked",
        "getMethods",
        "getBackButtonEnabled",
        "getIsRefreshingService"
    };

    internal interface IProperties
    {
        void FinishButtonClicked(SoapMethod[] methods);
        void CancelButtonClicked();
        void BackButtonClicked();
        void HelpButtonClicked();
        SoapMethod[] GetMethods();
        bool GetBackButtonEnabled();
        bool GetIsRefreshingService();
    }

    private class Properties : IProperties
    {
        protected MethodSelectionView Owner { get; }

        public Properties(MethodSelectionView owner) => Owner = owner;

        public void FinishButtonClicked(SoapMethod[] methods) => Owner.FinishButtonClicked?.Invoke(methods);

        public void CancelButtonClicked() => Owner.CancelButtonClicked?.Invoke();

        public void BackButtonClicked() => Owner.BackButtonClicked?.Invoke();

        public void HelpButtonClicked() => Owner.HelpButtonClicked?.Invoke();

        public SoapMethod[] GetMethods()
        {
            // This is null when nobody is subscribed or the handler returns null. With several
            // handlers, only the last result is used.
            var result = Owner.GetMethods?.Invoke();
            if (result == null)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// With no subscriber both flags read false, so the back button and the refreshing state
        /// default to off.
        /// </summary>
        public bool GetBackButtonEnabled() => Owner.GetBackButtonEnabled?.Invoke() ?? false;

        public bool GetIsRefreshingService() => Owner.GetIsRefreshingService?.Invoke() ?? false;
    }
}
