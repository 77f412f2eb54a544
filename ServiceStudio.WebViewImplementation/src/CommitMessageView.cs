/*
 * Hosts the commit message editor as a React-backed view over a new CommitMessageViewModule.
 * OnMessageChanged and MaxChars pass through to the module. GetMessage and SetMessage call the
 * module, which runs the matching script methods. View wraps this object in a
 * CommitMessageViewAdapter, created once.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class CommitMessageView : ExtendedReactView, ICommitMessageViewModule
    {
        private ICommitMessageView view;
        public ICommitMessageView View
        {
            get
            {
                return view ?? (view = new CommitMessageViewAdapter(this));
            }
        }

        public CommitMessageView() : base(new CommitMessageViewModule()) { }

        protected CommitMessageViewModule MainModule => (CommitMessageViewModule)base.MainModule;

        public event CommitMessageViewOnMessageChangedEventHandler OnMessageChanged
        {
            add => MainModule.OnMessageChanged += value;
            remove => MainModule.OnMessageChanged -= value;
        }

        public double MaxChars
        {
            get
            {
                return MainModule.MaxChars;
            }

            set
            {
                MainModule.MaxChars = value;
            }
        }

        /// <summary>
        /// Returns whatever text the script currently holds; nothing is cached on the .NET side.
        /// </summary>
        public string GetMessage()
        {
            return MainModule.GetMessage();
        }

        public void SetMessage(string message)
        {
            MainModule.SetMessage(message);
        }
    }
}
