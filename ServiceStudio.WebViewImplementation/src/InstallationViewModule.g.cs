using System.Collections.Generic;
using ReactViewControl;

namespace ServiceStudio.WebViewImplementation
{
    public partial class InstallationViewModule
    {
        #region Resources

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/Installation.view.js";

        protected override string NativeObjectName => "Installation";

        protected override string ModuleName => "Installation.view";

        protected override object CreateNativeObject() => new Properties(this);

        #endregion

        #region Events fire

        private class Properties : IProperties
        {
            protected InstallationViewModule Owner { get; }

            public Properties(InstallationViewModule owner) { Owner = owner; }

            public void CustomizeAppClicked() => Owner.CustomizeAppClicked?.Invoke();

            public void OpenInBrowserClicked() => Owner.OpenInBrowserClicked?.Invoke();

            public void LivePreviewClicked() => Owner.LivePreviewClicked?.Invoke();

            public void DocumentationLinkClicked() => Owner.DocumentationLinkClicked?.Invoke();

            public void LogVideoEvent(string eventName) => Owner.LogVideoEvent?.Invoke(eventName);

            public void LogVideoError(string errorMessage) => Owner.LogVideoError?.Invoke(errorMessage);
        }

        internal interface IProperties
        {
            void CustomizeAppClicked();

            void OpenInBrowserClicked();

            void LivePreviewClicked();

            void DocumentationLinkClicked();

            void LogVideoEvent(string eventName);

            void LogVideoError(string errorMessage);

        }

        #endregion

        protected override string[] Events => new[] { "customizeAppClicked", "openInBrowserClicked", "livePreviewClicked", "documentationLinkClicked", "logVideoEvent", "logVideoError" };

        protected override KeyValuePair<string, object>[] PropertiesValues => new[] {
                                                                                        new KeyValuePair<string, object>("applicationName", ApplicationName),
                                                                                        new KeyValuePair<string, object>("videoUrl", VideoUrl),
                                                                                        new KeyValuePair<string, object>("showDocumentationLink", ShowDocumentationLink),
                                                                                        new KeyValuePair<string, object>("showLivePreviewLink", ShowLivePreviewLink)
        																			 };
    }
}
