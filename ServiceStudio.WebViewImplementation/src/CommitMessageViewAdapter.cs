/*
 * Exposes a CommitMessageView or its module as ICommitMessageView by casting the Component held by
 * the ViewAdapter base to ICommitMessageViewModule for every member. Handlers, MaxChars and
 * message calls all land on that component, and the adapter declares no fields of its own.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class CommitMessageViewAdapter : ViewAdapter<ICommitMessageViewModuleReact>, ICommitMessageView
    {
        public CommitMessageViewAdapter(CommitMessageView view) : base(view)
        {
        }

        /// <summary>
        /// Used by CommitMessageViewModule.GetViewAdapter, which passes the module and a view name.
        /// </summary>
        public CommitMessageViewAdapter(ICommitMessageViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        public ICommitMessageView View
        {
            get
            {
                return this;
            }
        }

        public event CommitMessageViewOnMessageChangedEventHandler OnMessageChanged
        {
            add => ((ICommitMessageViewModule)Component).OnMessageChanged += value;
            remove => ((ICommitMessageViewModule)Component).OnMessageChanged -= value;
        }

        public double MaxChars
        {
            get
            {
                return ((ICommitMessageViewModule)Component).MaxChars;
            }

            set
            {
                ((ICommitMessageViewModule)Component).MaxChars = value;
            }
        }

        public string GetMessage()
        {
            return ((ICommitMessageViewModule)Component).GetMessage();
        }

        public void SetMessage(string message)
        {
            ((ICommitMessageViewModule)Component).SetMessage(message);
        }

        /// <summary>
        /// Explicit IWebView member that returns the inherited ViewName.
        /// </summary>
        string IWebView.ViewName
        {
            get
            {
                return ViewName;
            }
        }
    }
}
