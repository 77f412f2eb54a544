/*
 * Hosts the binding chooser as a script-backed view and defines the data it exchanges. Service
 * groups named ports, and each port names its binding; Binding flattens one choice into service,
 * port and binding names. ChooseBindingView gives its ViewHost base the script path, module,
 * native object name and event names. It also supplies a Properties object whose methods forward
 * each call to the matching C# event, so calls coming from the view land in whatever handlers the
 * owner has subscribed.
 */
using ServiceStudio.PluginAPI.View;

namespace ServiceStudio.Plugin.SOAP.UI;

public struct Service
{
    public string name { get; set; }
    public Port[] ports { get; set; }
}

public struct Port
{
    public string name { get; set; }
    public string bindingName { get; set; }
}

public struct Binding
{
    public string serviceName { get; set; }
    public string portName { get; set; }
    public string portBindingName { get; set; }
}

public class ChooseBindingView : ViewHost, IChooseBindingView
{
    public event ChooseBindingViewPrimaryButtonClickedEventHandler PrimaryButtonClicked;
    public event ChooseBindingViewCancelButtonClickedEventHandler CancelButtonClicked;
    public event ChooseBindingViewHelpButtonClickedEventHandler HelpButtonClicked;
    public event ChooseBindingViewGetServicesEventHandler GetServices;
    public event ChooseBindingViewGetSelectedBindingEventHandler GetSelectedBinding;

    protected override string MainJsSource => "/ServiceStudio.Plugin.SOAP.UI/Generated/ChooseBinding.view.js";
    protected override string NativeObjectName => "ChooseBinding";
    protected override string ModuleName => "ChooseBinding.view";
    /// <summary>
    /// Each call builds a new Properties that holds only the owner reference, so it keeps no state
    /// of its own.
    /// </summary>
    protected override object CreateNativeObject() => new Properties(this);

    protected override string[] Events => new string[]{
        "primaryButtonClicked",
        "cancelButtonClicked",
        "helpButtonClicked",
        "getServices",
        "getSelectedBinding"
    };

    internal interface IProperties
    {
        void PrimaryButtonClicked(Binding binding);
        void CancelButtonClicked();
        void HelpButtonClicked();
        Service[] GetServices();
        Binding GetSelectedBinding();
    }

    private class Properties : IProperties
    {
        protected ChooseBindingView Owner { get; }

        public Properties(ChooseBindingView owner) => Owner = owner;

        public void PrimaryButtonClicked(Binding binding) => Owner.PrimaryButtonClicked?.Invoke(binding);

        public void CancelButtonClicked() => Owner.CancelButtonClicked?.Invoke();

        public void HelpButtonClicked() => Owner.HelpButtonClicked?.Invoke();

        public Service[] GetServices()
        {
            // This is null when no handler is subscribed or when the handler returns null. With
            // several handlers, only the last one's array comes back.
            var result = Owner.GetServices?.Invoke();
            if (result == null)
            {
                return null;
            }
            return result;
        }

        /// <summary>
        /// With no subscriber this returns default(Binding), whose three names are all null, rather
        /// than throwing.
        /// </summary>
        public Binding GetSelectedBinding() => Owner.GetSelectedBinding?.Invoke() ?? default;
    }
}
