#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
	public class TeamEditionView : ServiceStudio.WebViewImplementation.Framework.ExtendedReactView, ServiceStudio.View.ITeamEditionViewModule
	{
		private ServiceStudio.View.ITeamEditionView view;

		public ServiceStudio.View.ITeamEditionView View
		{
			get { return view ?? (view = new TeamEditionViewAdapter(this)); }
		}

		public TeamEditionView()
			: base(new TeamEditionViewModule())
		{
		}

		protected new TeamEditionViewModule MainModule
		{
			get { return (TeamEditionViewModule)base.MainModule; }
		}

		public event ServiceStudio.View.TeamEditionViewLinkClickedEventHandler LinkClicked
		{
			add { MainModule.LinkClicked += value; }
			remove { MainModule.LinkClicked -= value; }
		}

		public ServiceStudio.View.TeamEditionType TeamEditionType
		{
			get { return MainModule.TeamEditionType; }
			set { MainModule.TeamEditionType = value; }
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
    public interface ITeamEditionViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ITeamEditionViewModule
    {
    }

    public class TeamEditionViewModule : ReactViewControl.ViewModuleContainer, ServiceStudio.WebViewImplementation.ITeamEditionViewModuleReact
    {
        private ServiceStudio.View.ITeamEditionView view;

        public virtual ServiceStudio.View.ITeamEditionView View
        {
            get { return GetViewAdapter(""); }
        }

        internal ServiceStudio.View.ITeamEditionView GetViewAdapter(string viewName)
        {
            return view ?? (view = new TeamEditionViewAdapter(this, viewName));
        }

        public event ServiceStudio.View.TeamEditionViewLinkClickedEventHandler LinkClicked;

        public ServiceStudio.View.TeamEditionType TeamEditionType { get; set; }
        
        protected override string MainJsSource
        {
            get { return "/ServiceStudio.WebViewImplementation/Generated/TeamEdition.view.js"; }
        }
        
        protected override string NativeObjectName
        {
            get { return "TeamEdition"; }
        }
        
        protected override string ModuleName
        {
            get { return "TeamEdition.view"; }
        }
        
        protected override object CreateNativeObject()
        {
            return new Properties(this);
        }

        protected override string[] Events
        {
            get
            {
                return new string[] {"linkClicked"};
            }
        }

        protected override System.Collections.Generic.KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                return new System.Collections.Generic.KeyValuePair<string, object>[] {
					new System.Collections.Generic.KeyValuePair<string, object>("teamEditionType",  TeamEditionType)

                };
            }
        }

        private class Properties : ServiceStudio.WebViewImplementation.TeamEditionViewModule.IProperties
        {
            protected ServiceStudio.WebViewImplementation.TeamEditionViewModule Owner { get; }
            
            public Properties(ServiceStudio.WebViewImplementation.TeamEditionViewModule owner)
            {
                Owner = owner;
            }

            public void LinkClicked()
            {
                Owner.LinkClicked?.Invoke();
            }
        }

        internal interface IProperties
        {
            void LinkClicked();
        }
    }
}
#pragma warning restore 1591
