/*
 * Implements the module behind ConferenceAnnouncement.view.js. RefreshViewInfo asks the script,
 * through ExecutionEngine, to run refreshViewInfo. The script calls back through the nested
 * Properties object, which raises RegisterNowClicked, CloseButtonClicked or GetInfo on this
 * module. Unlike the commit message module, this class does not override PropertiesValues.
 */
using ReactViewControl;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface IConferenceAnnouncementViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IConferenceAnnouncementViewModule
    {
    }

    public class ConferenceAnnouncementViewModule : ViewModuleContainer, IConferenceAnnouncementViewModuleReact, IConferenceAnnouncementViewModule, ReactViewControl.IViewModule
    {



        /// <summary>
        /// Adapter cache shared by View and GetViewAdapter.
        /// </summary>
        private IConferenceAnnouncementView view;
        public virtual IConferenceAnnouncementView View
        {
            get
            {
                return GetViewAdapter("");
            }
        }

        /// <Summary>Provide adapter to the private view.</Summary>
        internal IConferenceAnnouncementView GetViewAdapter(string viewName)
        {
            // The adapter is built on the first call only, and the viewName of that call is the
            // one kept.
            return view ?? (view = new ConferenceAnnouncementViewAdapter(this, viewName));
        }

        public event ConferenceAnnouncementViewRegisterNowClickedEventHandler RegisterNowClicked;

        public event ConferenceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked;

        public event ConferenceAnnouncementViewGetInfoEventHandler GetInfo;


        public void RefreshViewInfo()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshViewInfo");
        }





        /** Constructors ***********/

        public ConferenceAnnouncementViewModule() : base() { }


        protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/ConferenceAnnouncement.view.js";

        protected override string NativeObjectName => "ConferenceAnnouncementView";

        protected override string ModuleName => "ConferenceAnnouncement.view";

        /// <summary>
        /// Each call makes a new Properties bound to this module.
        /// </summary>
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        /// <summary>
        /// Script names of the three callbacks, in the order of the IProperties members.
        /// </summary>
        protected override string[] Events => new string[]{
            "registerNowClicked",
            "closeButtonClicked",
            "getInfo"
        };




        internal interface IProperties
        {
            void RegisterNowClicked();
            void CloseButtonClicked(bool dontShowMeThisAgain);
            ConferenceAnnouncementInfo GetInfo();
        }


            private class Properties: IProperties
            {
                protected ConferenceAnnouncementViewModule Owner { get; }

                public Properties(ConferenceAnnouncementViewModule owner)
                {
                    Owner = owner;
                }


                public void RegisterNowClicked()
                {
                    // RegisterNowClicked carries no data, and the call is dropped when nobody has
                    // subscribed.
                    Owner.RegisterNowClicked?.Invoke();
                }

                /// <summary>
                /// dontShowMeThisAgain carries the script's flag to subscribers unchanged; nothing
                /// happens when CloseButtonClicked has no subscriber.
                /// </summary>
                public void CloseButtonClicked(bool dontShowMeThisAgain)
                {
                    Owner.CloseButtonClicked?.Invoke(dontShowMeThisAgain);
                }

                public ConferenceAnnouncementInfo GetInfo()
                {
                    // With no subscriber, the script gets default(ConferenceAnnouncementInfo);
                    // with several subscribers, C# multicast invocation returns the last handler's
                    // result.
                    return Owner.GetInfo?.Invoke() ?? default;
                }

            }


    }
}
