/*
 * Installation view control that forwards six events and four properties to its main module. It
 * also passes three progress calls through to the module: UpdatePercentage, InstallationFinished,
 * and GetTimeLeft, which returns the module's value. An adapter for it is created lazily.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class InstallationView : ExtendedReactView, IInstallationViewModule
    {
        private IInstallationView view;
        
        /// <summary>
        /// Adapter created on first access and reused after that.
        /// </summary>
        public IInstallationView View => view ?? (view = new InstallationViewAdapter(this));

        public InstallationView() : base(new InstallationViewModule()) { }

        /// <summary>
        /// Holds because the constructor passes an InstallationViewModule to the base.
        /// </summary>
        protected InstallationViewModule MainModule => (InstallationViewModule)base.MainModule;

        /// <summary>
        /// The new modifier hides the base member of the same name, so subscriptions reach the
        /// module that raises the event.
        /// </summary>
        public new event ServiceStudio.View.InstallationViewCustomizeAppClickedEventHandler CustomizeAppClicked
        {
            add { MainModule.CustomizeAppClicked += value; }
            remove { MainModule.CustomizeAppClicked -= value; }
        }

        public new event ServiceStudio.View.InstallationViewOpenInBrowserClickedEventHandler OpenInBrowserClicked
        {
            add { MainModule.OpenInBrowserClicked += value; }
            remove { MainModule.OpenInBrowserClicked -= value; }
        }

        public new event ServiceStudio.View.InstallationViewLivePreviewClickedEventHandler LivePreviewClicked
        {
            add { MainModule.LivePreviewClicked += value; }
            remove { MainModule.LivePreviewClicked -= value; }
        }

        public new event ServiceStudio.View.InstallationViewDocumentationLinkClickedEventHandler DocumentationLinkClicked
        {
            add { MainModule.DocumentationLinkClicked += value; }
            remove { MainModule.DocumentationLinkClicked -= value; }
        }

        public new event ServiceStudio.View.InstallationViewLogVideoEventEventHandler LogVideoEvent
        {
            add { MainModule.LogVideoEvent += value; }
            remove { MainModule.LogVideoEvent -= value; }
        }

        public new event ServiceStudio.View.InstallationViewLogVideoErrorEventHandler LogVideoError
        {
            add { MainModule.LogVideoError += value; }
            remove { MainModule.LogVideoError -= value; }
        }

        public string ApplicationName 
        {
            get { return MainModule.ApplicationName; }
            set { MainModule.ApplicationName = value; }
        }

        public string VideoUrl 
        {
            get { return MainModule.VideoUrl; }
            set { MainModule.VideoUrl = value; }
        }

        public bool ShowDocumentationLink 
        {
            get { return MainModule.ShowDocumentationLink; }
            set { MainModule.ShowDocumentationLink = value; }
        }

        public bool ShowLivePreviewLink 
        {
            get { return MainModule.ShowLivePreviewLink; }
            set { MainModule.ShowLivePreviewLink = value; }
        }

        /// <summary>
        /// The value is forwarded as given, with no range check here.
        /// </summary>
        public void UpdatePercentage(double value)
        {
            MainModule.UpdatePercentage(value);
        }

        public void InstallationFinished()
        {
            MainModule.InstallationFinished();
        }

        /// <summary>
        /// Returns the module's answer unchanged.
        /// </summary>
        public double GetTimeLeft()
        {
            return MainModule.GetTimeLeft();
        }
    }
}
