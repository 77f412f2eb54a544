#pragma warning disable 1591

namespace ServiceStudio.WebViewImplementation
{
	internal class SubmitFeedbackViewAdapter : ViewAdapter<ServiceStudio.WebViewImplementation.ISubmitFeedbackViewModuleReact>, ServiceStudio.View.ISubmitFeedbackView
	{
		public SubmitFeedbackViewAdapter(ServiceStudio.WebViewImplementation.SubmitFeedbackView view)
			: base(view)
		{
		}
		
		public SubmitFeedbackViewAdapter(ServiceStudio.WebViewImplementation.ISubmitFeedbackViewModuleReact module, string viewName = null)
			: base(module, viewName)
		{
		}
		
		public ServiceStudio.View.ISubmitFeedbackView View { get { return this; } }
		
		public event ServiceStudio.View.SubmitFeedbackViewSendFeedbackEventHandler SendFeedback
		{
			add { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).SendFeedback += value; }
			remove { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).SendFeedback -= value; }
		}
		
		public event ServiceStudio.View.SubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase
		{
			add { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).OpenSupportCase += value; }
			remove { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).OpenSupportCase -= value; }
		}
		
		public event ServiceStudio.View.SubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard
		{
			add { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).CopyReportToClipboard += value; }
			remove { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).CopyReportToClipboard -= value; }
		}
		
		public event ServiceStudio.View.SubmitFeedbackViewCancelEventHandler Cancel
		{
			add { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).Cancel += value; }
			remove { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).Cancel -= value; }
		}
		
		public event ServiceStudio.View.SubmitFeedbackViewGetInitialSubmitFeedbackInfoEventHandler GetInitialSubmitFeedbackInfo
		{
			add { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).GetInitialSubmitFeedbackInfo += value; }
			remove { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).GetInitialSubmitFeedbackInfo -= value; }
		}
		
		public ServiceStudio.View.FeedbackType FeedbackType
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).FeedbackType; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).FeedbackType = value; }
		}
		
		public bool IsError
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsError; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsError = value; }
		}

		public bool IsIssueReport
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsIssueReport; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsIssueReport = value; }
		}
		
		public bool AcceptedAutomaticExperience
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).AcceptedAutomaticExperience; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).AcceptedAutomaticExperience = value; }
		}

		public bool IsOMLAttachable
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsOMLAttachable; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsOMLAttachable = value; }
		}

		public bool IsFeedbackDisabled
		{
			get { return ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsFeedbackDisabled; }
			set { ((ServiceStudio.View.ISubmitFeedbackViewModule)Component).IsFeedbackDisabled = value; }
		}
		
		string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
	}
}
#pragma warning restore 1591
