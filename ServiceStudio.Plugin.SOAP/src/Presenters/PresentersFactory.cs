/*
 * Creates the SOAP wizard presenters. The WSDL location, method selection and binding choice steps
 * each get a presenter built from the workspace, view and data passed in. Callers reach the
 * factory through the static Instance rather than a constructor.
 */
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.UI;

namespace ServiceStudio.Plugin.SOAP.Presenters
{
    internal class PresentersFactory : IPresentersFactory
    {
        protected PresentersFactory()
        {
        }

        /// <summary>
        /// Instance has an internal setter, so code in this assembly can swap in another factory,
        /// such as a subclass, which the protected constructor allows.
        /// </summary>
        public static IPresentersFactory Instance { get; internal set; } = new PresentersFactory();

        public IWsdlLocationPresenter CreateWsdlLocationPresenter(IWorkspace workspace, IWSDLLocationView view, ISettings settings)
        {
            return new WsdlLocationPresenter(workspace, view, settings);
        }

        public IMethodSelectionPresenter CreateMethodSelectionPresenter(IWorkspace workspace, IMethodSelectionView view, IEnumerable<Method> methods, bool canGoBack = false, bool isRefreshingService = false)
        {
            return new MethodsSelectionPresenter(workspace, view, methods, canGoBack, isRefreshingService);
        }

        public IChooseBindingPresenter CreateChooseBindingPresenter(IWorkspace workspace, IChooseBindingView view, IEnumerable<ServiceStudio.Plugin.SOAP.Model.Service> services)
        {
            return new ChooseBindingPresenter(workspace, view, services);
        }
    }
}
