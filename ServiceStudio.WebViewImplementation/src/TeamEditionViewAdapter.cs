/*
 * Exposes the team edition view as ITeamEditionView. The LinkClicked subscription and the
 * TeamEditionType property are forwarded to the component held by the ViewAdapter base.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class TeamEditionViewAdapter : ViewAdapter<ServiceStudio.WebViewImplementation.ITeamEditionViewModuleReact>, ServiceStudio.View.ITeamEditionView
	{
		public TeamEditionViewAdapter(ServiceStudio.WebViewImplementation.TeamEditionView view)
			: base(view)
		{
		}
		
		public TeamEditionViewAdapter(ServiceStudio.WebViewImplementation.ITeamEditionViewModuleReact module, string viewName = null)
			: base(module, viewName)
		{
		}
		
		public ServiceStudio.View.ITeamEditionView View { get { return this; } }
		
		public event ServiceStudio.View.TeamEditionViewLinkClickedEventHandler LinkClicked
		{
			add { ((ServiceStudio.View.ITeamEditionViewModule)Component).LinkClicked += value; }
			remove { ((ServiceStudio.View.ITeamEditionViewModule)Component).LinkClicked -= value; }
		}
		
		/// <summary>
		/// On the module this is a plain auto-property, listed under the key teamEditionType in
		/// PropertiesValues. TeamEditionView stores it on its MainModule.
		/// </summary>
		public ServiceStudio.View.TeamEditionType TeamEditionType
		{
			get { return ((ServiceStudio.View.ITeamEditionViewModule)Component).TeamEditionType; }
			set { ((ServiceStudio.View.ITeamEditionViewModule)Component).TeamEditionType = value; }
		}
		string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
	}
}
