/*
 * Defines the script-backed module behind the file-details view. When the script asks for the
 * details, the Properties callback raises the GetFileDetails event and returns whatever the
 * subscribed handler supplies. One adapter over the module is created lazily and then reused.
 */
namespace ServiceStudio.WebViewImplementation
{
    public interface IFileDetailsViewModuleReact : ReactViewControl.IViewModule
    {
    }

    public class FileDetailsViewModule : ReactViewControl.ViewModuleContainer, global::ServiceStudio.WebViewImplementation.IFileDetailsViewModuleReact, ServiceStudio.View.IFileDetailsViewModule
    {
        private ServiceStudio.View.IFileDetailsView view;

        public virtual ServiceStudio.View.IFileDetailsView View => this.GetViewAdapter("");

        /// <summary>
        /// Only the first call creates the adapter; later viewName arguments have no effect.
        /// </summary>
        internal ServiceStudio.View.IFileDetailsView GetViewAdapter(string viewName)
        {
            return this.view ?? (this.view = new FileDetailsViewAdapter((global::ServiceStudio.WebViewImplementation.IFileDetailsViewModuleReact)this, viewName));
        }

        public event ServiceStudio.View.FileDetailsViewGetFileDetailsEventHandler GetFileDetails;

        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/FileDetails.view.js";

        protected override string NativeObjectName => "FileDetailsView";

        protected override string ModuleName => "FileDetails.view";

        /// <summary>
        /// Returns a Properties instance bound to this module, which carries the script callbacks.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new FileDetailsViewModule.Properties(this);
        }

        /// <summary>
        /// Names the one callback the Properties object exposes, in camel case.
        /// </summary>
        protected override string[] Events => new string[] {
            "getFileDetails"
        };

        public FileDetailsViewModule()
        {
        }

        private class Properties : FileDetailsViewModule.IProperties
        {
            protected FileDetailsViewModule Owner { get; }

            public Properties(FileDetailsViewModule owner)
            {
                this.Owner = owner;
            }

            /// <summary>
            /// Without a subscriber this returns default(FileDetails). With several subscribers,
            /// the last handler's return value wins.
            /// </summary>
            public ServiceStudio.View.FileDetails GetFileDetails()
            {
                var __result = default(ServiceStudio.View.FileDetails);
                if (this.Owner.GetFileDetails != null) __result = this.Owner.GetFileDetails();
                return __result;
            }
        }

        internal interface IProperties
        {
            ServiceStudio.View.FileDetails GetFileDetails();
        }
    }
}
