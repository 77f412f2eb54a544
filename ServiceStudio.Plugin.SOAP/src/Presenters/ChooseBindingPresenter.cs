/*
 * Runs the dialog where the user picks one port (and its binding) from the parsed services, then
 * reports that choice through events. The constructor preselects the first port of the first
 * service and wires the view's callbacks. The view pulls its service list and current selection
 * through those callbacks. On confirm, the view's names are resolved back to model objects, stored
 * as the selection and raised through BindingChooseCompleted. Cancel and help are forwarded to the
 * caller and the workspace.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.UI;
using BridaNia.RuntimeCommon;
using Service = ServiceStudio.Plugin.SOAP.Model.Service;
using Port = ServiceStudio.Plugin.SOAP.Model.Port;

namespace ServiceStudio.Plugin.SOAP.Presenters
{
    public class ChooseBindingPresenter : IChooseBindingPresenter
    {
        private readonly IWorkspace workspace;
        private readonly IChooseBindingView view;
        /// <summary>
        /// Read on every view request and on confirm, so it must stay enumerable for the dialog's
        /// lifetime.
        /// </summary>
        private readonly IEnumerable<Service> services;

        /// <summary>
        /// Model pair (service, port) that OnGetSelectedBinding turns back into names for the view.
        /// </summary>
        private Pair<Service, Port> selectedBinding;
        
        public event System.Action<Service, Port> BindingChooseCompleted;
        public event System.Action BindingChooseCanceled;
        
        public ChooseBindingPresenter(IWorkspace workspace, IChooseBindingView view, IEnumerable<Service> services)
        {
            this.workspace = workspace;
            this.view = view;
            this.services = services;

            // Runs before SetupView so OnGetSelectedBinding always has a selection to return; it
            // throws if services is empty or the first service has no ports.
            this.selectedBinding = GetDefaultBinding();

            SetupView();
        }

        public void ShowDialog()
        {
            // The as cast gives null when the view is not a ChooseBindingView.
            this.workspace.ShowDialog(
                this.view as ChooseBindingView,
                "ChooseBindingView",
                "Consume SOAP web service");
        }

        private void SetupView()
        {
            view.CancelButtonClicked += () => 
            {
                BindingChooseCanceled?.Invoke();
            };

            view.PrimaryButtonClicked += (UI.Binding selectedBinding) => 
            {
                // Names from the view are matched against the model; First throws
                // InvalidOperationException when no service has that name.
                var service = services.First(service => service.Name == selectedBinding.serviceName);
                // A port matches only if both its name and its binding name agree, so two ports
                // with the same name but different bindings stay apart.
                var port = service.Ports.First(p => p.Name == selectedBinding.portName && p.Binding.Name == selectedBinding.portBindingName);
                this.selectedBinding = Pair.Create(service, port);
                BindingChooseCompleted?.Invoke(service, port);
            };

            view.HelpButtonClicked += () =>
            {
                this.workspace.OpenDocumentation(SOAPDocumentation.SoapConsumeHelpId);
            };

            view.GetServices += OnGetServices;
            view.GetSelectedBinding += OnGetSelectedBinding;
        }

        private UI.Service[] OnGetServices()
        {
            return services.Select(ConvertToView).ToArray();
        }

        private UI.Binding OnGetSelectedBinding()
        {
            return new UI.Binding
            {
                serviceName = selectedBinding.First.Name,
                portName = selectedBinding.Second.Name,
                portBindingName = selectedBinding.Second.Binding.Name
            };
        }

        private Pair<Service, Port> GetDefaultBinding()
        {
            var service = services.First();
            var port = service.Ports.First();
            return Pair.Create(service, port);
        }

        /// <summary>
        /// Copies only names, so the view never holds model objects; each port carries its binding
        /// name for display and for the later lookup on confirm.
        /// </summary>
        private static UI.Service ConvertToView(Model.Service service)
        {
            return new UI.Service
            {
                name = service.Name,
                ports = service.Ports.Select(port => new UI.Port
                {
                    name = port.Name,
                    bindingName = port.Binding.Name
                }).ToArray()
            };
        }
    }
}
