/*
 * Lazily creates one adapter over this control, stores it and returns it on each later access.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public partial class DriftChatView : ExtendedReactView, IDriftChatViewModule
    {
        IDriftChatView view;
        public IDriftChatView View
        {
            get
            {
                return view ??= new DriftChatViewAdapter(this);
            }
        }
    }
}
