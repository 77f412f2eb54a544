/*
 * Exposes the system entities feedback dialog to ServiceStudio.View callers as
 * ISystemEntitiesFeedbackView. Each event subscription is forwarded to the component held by the
 * ViewAdapter base. Handlers added here end up on the module's SendFeedback and Cancel events,
 * which its Properties object raises when the script side calls them.
 */
namespace ServiceStudio.WebViewImplementation
{
	internal class SystemEntitiesFeedbackViewAdapter : ViewAdapter<ServiceStudio.WebViewImplementation.ISystemEntitiesFeedbackViewModuleReact>, ServiceStudio.View.ISystemEntitiesFeedbackView
	{
		/// <summary>
		/// SystemEntitiesFeedbackView.View calls this constructor. That view implements
		/// ISystemEntitiesFeedbackViewModule, the interface each member below casts Component to.
		/// </summary>
		public SystemEntitiesFeedbackViewAdapter(ServiceStudio.WebViewImplementation.SystemEntitiesFeedbackView view)
			: base(view)
		{
		}
		
		public SystemEntitiesFeedbackViewAdapter(ServiceStudio.WebViewImplementation.ISystemEntitiesFeedbackViewModuleReact module, string viewName = null)
			: base(module, viewName)
		{
		}
		
		public ServiceStudio.View.ISystemEntitiesFeedbackView View { get { return this; } }
		
		public event ServiceStudio.View.SystemEntitiesFeedbackViewSendFeedbackEventHandler SendFeedback
		{
			add { ((ServiceStudio.View.ISystemEntitiesFeedbackViewModule)Component).SendFeedback += value; }
			remove { ((ServiceStudio.View.ISystemEntitiesFeedbackViewModule)Component).SendFeedback -= value; }
		}
		
		public event ServiceStudio.View.SystemEntitiesFeedbackViewCancelEventHandler Cancel
		{
			add { ((ServiceStudio.View.ISystemEntitiesFeedbackViewModule)Component).Cancel += value; }
			remove { ((ServiceStudio.View.ISystemEntitiesFeedbackViewModule)Component).Cancel -= value; }
		}

		string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
	}
}
