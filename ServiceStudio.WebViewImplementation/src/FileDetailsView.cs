/*
 * Hosts a file-details script view: the constructor installs a FileDetailsViewModule as the main
 * module, a cached adapter wraps this view, and GetFileDetails subscriptions are passed on to that
 * module.
 */
namespace ServiceStudio.WebViewImplementation
{
    public class FileDetailsView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.IFileDetailsViewModule
    {
        private ServiceStudio.View.IFileDetailsView view;

        public ServiceStudio.View.IFileDetailsView View => this.view ?? (this.view = new FileDetailsViewAdapter(this));

        public FileDetailsView() : base(new FileDetailsViewModule())
        {
        }

        /// <summary>
        /// The cast holds because the constructor always passes a FileDetailsViewModule to the
        /// base.
        /// </summary>
        protected FileDetailsViewModule MainModule => (FileDetailsViewModule)base.MainModule;

        /// <summary>
        /// Only one meaningful handler: the module returns the result of the last one invoked.
        /// </summary>
        public event ServiceStudio.View.FileDetailsViewGetFileDetailsEventHandler GetFileDetails
        {
            add {
                // Handlers are kept on the module rather than on this view.
                this.MainModule.GetFileDetails += value;
            }
            remove {
                this.MainModule.GetFileDetails -= value;
            }
        }
    }
}
