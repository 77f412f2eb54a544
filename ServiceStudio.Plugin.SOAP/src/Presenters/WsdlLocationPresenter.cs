/*
 * Drives the dialog where the user types or picks the WSDL location to consume or refresh. The
 * constructor wires view events to handlers, so CurrentUri follows what the user types or picks,
 * and the view reads it back through GetUrl. The primary button stores the location among the
 * recent URLs and raises WsdlLocationSetupCompleted with it. Cancel raises
 * WsdlLocationSetupCanceled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI;
using ServiceStudio.Plugin.SOAP.UI;

namespace ServiceStudio.Plugin.SOAP.Presenters
{
    public class WsdlLocationPresenter : IWsdlLocationPresenter
    {
        private readonly IWorkspace workspace;
        private readonly IWSDLLocationView view;
        private readonly ISettings settings;

        /// <summary>
        /// URL currently edited by user
        /// </summary>
        public string CurrentUri { get; set; }

        public bool IsRefreshingService { get; set; }

        public WsdlLocationPresenter(IWorkspace workspace, IWSDLLocationView view, ISettings settings)
        {
            CurrentUri = String.Empty;
            this.workspace = workspace;
            this.view = view;
            this.settings = settings;
            // Handlers read IsRefreshingService only when they run, so setting it after
            // construction but before ShowDialog still changes the window title and the help
            // topic.
            IsRefreshingService = false;
            SetupView();
        }

        public void ShowDialog()
        {
            workspace.ShowDialog(view as WSDLLocationView, "WSDLLocationView", GetWindowTitle());
        }

        private void SetupView()
        {
            view.CancelButtonClicked += () =>
            {
                WsdlLocationSetupCanceled?.Invoke();
            };

            view.HelpButtonClicked += () =>
            {
                workspace.OpenDocumentation(IsRefreshingService ? SOAPDocumentation.SoapRefreshHelpId : SOAPDocumentation.SoapConsumeHelpId);
            };

            view.PrimaryButtonClicked += OnPrimaryButtonClicked;

            view.GetUrl += () => CurrentUri;
            view.GetIsRefreshingService += OnGetIsRefreshingService;
            view.UploadFileButtonClicked += OnUploadFileButtonClicked;
            view.UrlChanged += OnUrlChanged;
            // The recent URL list is handed to the view once, here, when the presenter is built.
            view.RecentUrls = GetRecentUrls();
        }

        private bool OnGetIsRefreshingService()
        {
            return IsRefreshingService;
        }

        private void OnUrlChanged(string url)
        {
            CurrentUri = url;
        }

        private void OnPrimaryButtonClicked()
        {
            // The location is stored as recent before completion is raised; one that cannot be
            // parsed is not stored.
            AddRecentUrlToSettings();
            WsdlLocationSetupCompleted?.Invoke(CurrentUri);
        }

        private void AddRecentUrlToSettings()
        {
            if (Uri.TryCreate((CurrentUri.StartsWith("http") || CurrentUri.StartsWith("file:/")) ? CurrentUri : "file://" + CurrentUri, UriKind.Absolute, out Uri uri))
                settings.AddRecentUrl(uri);
        }

        private string[] GetRecentUrls()
        {
            return settings.GetRecentUrls().ToArray();
        }

        private void OnUploadFileButtonClicked()
        {
            var path = workspace.ShowOpenFileDialog(TextResources.ChooseFile, "", WsdlFileFilter);

            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            CurrentUri = new Uri(path).AbsoluteUri;
            view.RefreshUrl();
        }

        private string GetWindowTitle()
        {
            if (!IsRefreshingService)
            {
                return TextResources.ConsumeSoapWebService;
            }
            return TextResources.RefreshSoapWebService;
        }

        #region IWsdlLocationPresenter Members

        public event Action<string> WsdlLocationSetupCompleted;
        public event Action WsdlLocationSetupCanceled;

        #endregion IWsdlLocationPresenter Members

        /// <summary>
        /// The single filter entry pairs a description with the extensions it accepts, which are
        /// written without dots.
        /// </summary>
        private static readonly Dictionary<string, string[]> WsdlFileFilter = new Dictionary<string, string[]>
        {
            { "WSDL and XML Files", new[] { "wsdl", "xml" } }
        };
    }
}
