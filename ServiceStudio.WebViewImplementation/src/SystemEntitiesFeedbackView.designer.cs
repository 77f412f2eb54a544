#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
	public class SystemEntitiesFeedbackView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.ISystemEntitiesFeedbackViewModule
	{
		private ServiceStudio.View.ISystemEntitiesFeedbackView view;

		public ServiceStudio.View.ISystemEntitiesFeedbackView View
		{
			get { return view ?? (view = new SystemEntitiesFeedbackViewAdapter(this)); }
		}

		public SystemEntitiesFeedbackView()
			: base(new SystemEntitiesFeedbackViewModule())
		{
		}

		protected new SystemEntitiesFeedbackViewModule MainModule
		{
			get { return (SystemEntitiesFeedbackViewModule)base.MainModule; }
		}

		public event ServiceStudio.View.SystemEntitiesFeedbackViewSendFeedbackEventHandler SendFeedback
		{
			add { MainModule.SendFeedback += value; }
			remove { MainModule.SendFeedback -= value; }
		}

		public event ServiceStudio.View.SystemEntitiesFeedbackViewCancelEventHandler Cancel
		{
			add { MainModule.Cancel += value; }
			remove { MainModule.Cancel -= value; }
		}
	}
}
#pragma warning restore 1591


#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ISystemEntitiesFeedbackViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ISystemEntitiesFeedbackViewModule
    {
    }

    public class SystemEntitiesFeedbackViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.WebViewImplementation.ISystemEntitiesFeedbackViewModuleReact
    {
        private ServiceStudio.View.ISystemEntitiesFeedbackView view;

        public virtual ServiceStudio.View.ISystemEntitiesFeedbackView View
        {
            get { return GetViewAdapter(""); }
        }

        internal ServiceStudio.View.ISystemEntitiesFeedbackView GetViewAdapter(string viewName)
        {
            return view ?? (view = new SystemEntitiesFeedbackViewAdapter(this, viewName));
        }

        public event ServiceStudio.View.SystemEntitiesFeedbackViewSendFeedbackEventHandler SendFeedback;

        public event ServiceStudio.View.SystemEntitiesFeedbackViewCancelEventHandler Cancel;

        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/SystemEntitiesFeedback.view.js"; }
        }
        
        protected override string NativeObjectName
        {
            get { return "SystemEntitiesFeedbackView"; }
        }
        
        protected override string ModuleName
        {
            get { return "SystemEntitiesFeedback.view"; }
        }
        
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[] {"sendFeedback", "cancel"};
            }
        }

        private class Properties : ServiceStudio.WebViewImplementation.SystemEntitiesFeedbackViewModule.IProperties
        {
            protected ServiceStudio.WebViewImplementation.SystemEntitiesFeedbackViewModule Owner { get; }
            
            public Properties(ServiceStudio.WebViewImplementation.SystemEntitiesFeedbackViewModule owner)
            {
                Owner = owner;
            }

            public void SendFeedback(string email, string entities, string functionality)
            {
                Owner.SendFeedback?.Invoke(email, entities, functionality);
            }

            public void Cancel()
            {
                Owner.Cancel?.Invoke();
            }
        }

        internal interface IProperties
        {
            void SendFeedback(string email, string entities, string functionality);
            void Cancel();
        }
    }
    /// <summary>
    /// Simple dialog configuration.
    /// </summary>
    internal class SystemEntitiesFeedbackViewDialogConfiguration : Framework.DialogConfiguration { }
}
#pragma warning restore 1591
