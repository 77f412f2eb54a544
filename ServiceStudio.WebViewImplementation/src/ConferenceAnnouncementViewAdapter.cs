/*
 * Exposes a ConferenceAnnouncementView or its module as IConferenceAnnouncementView. Each event
 * and RefreshViewInfo cast the Component held by the ViewAdapter base to
 * IConferenceAnnouncementViewModule and forward to it. Subscriptions made here therefore land on
 * that component, not on the adapter.
 */
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    internal class ConferenceAnnouncementViewAdapter : ViewAdapter<IConferenceAnnouncementViewModuleReact>, IConferenceAnnouncementView
    {
        public ConferenceAnnouncementViewAdapter(ConferenceAnnouncementView view) : base(view)
        {
        }

        /// <summary>
        /// Module-based constructor used by ConferenceAnnouncementViewModule.GetViewAdapter;
        /// viewName is null when it is omitted.
        /// </summary>
        public ConferenceAnnouncementViewAdapter(IConferenceAnnouncementViewModuleReact module, string viewName = null) : base(module, viewName)
        {
        }

        /// <summary>
        /// Returns this adapter rather than a new wrapper.
        /// </summary>
        public IConferenceAnnouncementView View
        {
            get
            {
                return this;
            }
        }

        public event ConferenceAnnouncementViewRegisterNowClickedEventHandler RegisterNowClicked
        {
            add => ((IConferenceAnnouncementViewModule)Component).RegisterNowClicked += value;
            remove => ((IConferenceAnnouncementViewModule)Component).RegisterNowClicked -= value;
        }

        public event ConferenceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add => ((IConferenceAnnouncementViewModule)Component).CloseButtonClicked += value;
            remove => ((IConferenceAnnouncementViewModule)Component).CloseButtonClicked -= value;
        }

        /// <summary>
        /// GetInfo is the one event here whose handler returns data, a ConferenceAnnouncementInfo.
        /// </summary>
        public event ConferenceAnnouncementViewGetInfoEventHandler GetInfo
        {
            add => ((IConferenceAnnouncementViewModule)Component).GetInfo += value;
            remove => ((IConferenceAnnouncementViewModule)Component).GetInfo -= value;
        }

        public void RefreshViewInfo()
        {
            ((IConferenceAnnouncementViewModule)Component).RefreshViewInfo();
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
