// The presenter contracts of the "Consume SOAP Web Service" wizard (SOAPClientEditor talks to the presenters only through
// these and PresentersFactory), and the recent-URL settings the location step reads; written from the presenters and callers.
using System;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugin.SOAP.Model;
using ServiceStudio.Plugin.SOAP.UI;

namespace ServiceStudio.Plugin.SOAP.Presenters
{
    /// <summary>
    /// Completion passes back a single string, while cancellation passes no data, so subscribers
    /// must handle both outcomes.
    /// </summary>
    public interface IWsdlLocationPresenter
    {
        string CurrentUri { get; set; }
        bool IsRefreshingService { get; set; }
        event Action<string> WsdlLocationSetupCompleted;
        event Action WsdlLocationSetupCanceled;
        void ShowDialog();
    }

    public interface IChooseBindingPresenter
    {
        /// <summary>
        /// Completion hands over a Service and a Port together as one pair; cancellation carries
        /// neither.
        /// </summary>
        event Action<ServiceStudio.Plugin.SOAP.Model.Service, ServiceStudio.Plugin.SOAP.Model.Port> BindingChooseCompleted;
        event Action BindingChooseCanceled;
        void ShowDialog();
    }

    /// <summary>
    /// Unlike the other two presenters, this one also raises a back event, so callers must handle
    /// three outcomes rather than two.
    /// </summary>
    public interface IMethodSelectionPresenter
    {
        event Action MethodSelectionBackClicked;
        event Action MethodSelectionCancelClicked;
        event Action<Method[]> MethodSelectionCompleted;
        void ShowDialog();
    }

    internal interface IPresentersFactory
    {
        /// <summary>
        /// The location presenter is the only one that receives ISettings, which gives it the
        /// recent-URL list.
        /// </summary>
        IWsdlLocationPresenter CreateWsdlLocationPresenter(IWorkspace workspace, IWSDLLocationView view, ISettings settings);
        /// <summary>
        /// canGoBack and isRefreshingService default to false, so callers that leave them out get a
        /// presenter with both turned off.
        /// </summary>
        IMethodSelectionPresenter CreateMethodSelectionPresenter(IWorkspace workspace, IMethodSelectionView view, IEnumerable<Method> methods, bool canGoBack = false, bool isRefreshingService = false);
        IChooseBindingPresenter CreateChooseBindingPresenter(IWorkspace workspace, IChooseBindingView view, IEnumerable<ServiceStudio.Plugin.SOAP.Model.Service> services);
    }
}

namespace ServiceStudio.Plugin.SOAP
{
    public interface ISettings
    {
        /// <summary>
        /// Recent URLs are read as strings but added as a Uri, so callers convert between the two
        /// forms.
        /// </summary>
        IList<string> GetRecentUrls();
        void AddRecentUrl(Uri uri);
    }
}
