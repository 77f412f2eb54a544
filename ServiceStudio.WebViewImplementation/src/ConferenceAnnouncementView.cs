/*
 * Hosts the conference announcement as a React-backed view over a new
 * ConferenceAnnouncementViewModule. RegisterNowClicked, CloseButtonClicked and GetInfo forward
 * their subscriptions to the module. RefreshViewInfo calls the module, which runs the script
 * method refreshViewInfo. View wraps this object in a ConferenceAnnouncementViewAdapter, built on
 * first read and kept in the view field.
 */
using ReactViewControl;
using ServiceStudio.View;
using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    public class ConferenceAnnouncementView : ExtendedReactView, IConferenceAnnouncementViewModule
    {
        private IConferenceAnnouncementView view;
        public IConferenceAnnouncementView View
        {
            get
            {
                return view ?? (view = new ConferenceAnnouncementViewAdapter(this));
            }
        }

        public ConferenceAnnouncementView() : base(new ConferenceAnnouncementViewModule()) { }

        /// <summary>
        /// The cast relies on the constructor having given the base a
        /// ConferenceAnnouncementViewModule.
        /// </summary>
        protected ConferenceAnnouncementViewModule MainModule => (ConferenceAnnouncementViewModule)base.MainModule;

        public event ConferenceAnnouncementViewRegisterNowClickedEventHandler RegisterNowClicked
        {
            add => MainModule.RegisterNowClicked += value;
            remove => MainModule.RegisterNowClicked -= value;
        }

        public event ConferenceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked
        {
            add => MainModule.CloseButtonClicked += value;
            remove => MainModule.CloseButtonClicked -= value;
        }

        public event ConferenceAnnouncementViewGetInfoEventHandler GetInfo
        {
            add => MainModule.GetInfo += value;
            remove => MainModule.GetInfo -= value;
        }

        public void RefreshViewInfo()
        {
            MainModule.RefreshViewInfo();
        }
    }
}
