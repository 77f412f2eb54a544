/*
 * Presents a prompt input component as IPromptInputView. Its five button and info events and the
 * InputType, ShowCustomButton and ShowHelpButton settings are all forwarded to Component cast as
 * IPromptInputViewModule, so the adapter holds nothing and every read returns the component's
 * current value.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	internal class PromptInputViewAdapter: ViewAdapter<IPromptInputViewModuleReact>, IPromptInputView
	{
		public PromptInputViewAdapter(PromptInputView view): base(view)
		{}
		
		public PromptInputViewAdapter(IPromptInputViewModuleReact module, string? viewName = null): base(module, viewName)
		{}
		
		public IPromptInputView View
		{
			get
			{
				return this;
			}
		}
		
		/// <summary>
		/// As with every event here, removing a handler only works with the same delegate that was
		/// added, because both accessors act on the component's event.
		/// </summary>
		public event PromptInputViewCancelButtonClickedEventHandler? CancelButtonClicked
		{
			add
			{
				((IPromptInputViewModule)Component).CancelButtonClicked += value;
			}
			remove
			{
				((IPromptInputViewModule)Component).CancelButtonClicked -= value;
			}
		}
		
		public event PromptInputViewConfirmButtonClickedEventHandler? ConfirmButtonClicked
		{
			add
			{
				((IPromptInputViewModule)Component).ConfirmButtonClicked += value;
			}
			remove
			{
				((IPromptInputViewModule)Component).ConfirmButtonClicked -= value;
			}
		}
		
		public event PromptInputViewCustomButtonClickedEventHandler? CustomButtonClicked
		{
			add
			{
				((IPromptInputViewModule)Component).CustomButtonClicked += value;
			}
			remove
			{
				((IPromptInputViewModule)Component).CustomButtonClicked -= value;
			}
		}
		
		public event PromptInputViewGetPromptInputInfoEventHandler? GetPromptInputInfo
		{
			add
			{
				((IPromptInputViewModule)Component).GetPromptInputInfo += value;
			}
			remove
			{
				((IPromptInputViewModule)Component).GetPromptInputInfo -= value;
			}
		}
		
		public event PromptInputViewHelpButtonClickedEventHandler? HelpButtonClicked
		{
			add
			{
				((IPromptInputViewModule)Component).HelpButtonClicked += value;
			}
			remove
			{
				((IPromptInputViewModule)Component).HelpButtonClicked -= value;
			}
		}
		
		/// <summary>
		/// No validation or conversion happens here; the value is stored on the component as given.
		/// </summary>
		public PromptInputType InputType
		{
			get
			{
				return ((IPromptInputViewModule)Component).InputType;
			}
			set
			{
				((IPromptInputViewModule)Component).InputType = value;
			}
		}
		
		public bool ShowCustomButton
		{
			get
			{
				return ((IPromptInputViewModule)Component).ShowCustomButton;
			}
			set
			{
				((IPromptInputViewModule)Component).ShowCustomButton = value;
			}
		}
		
		public bool ShowHelpButton
		{
			get
			{
				return ((IPromptInputViewModule)Component).ShowHelpButton;
			}
			set
			{
				((IPromptInputViewModule)Component).ShowHelpButton = value;
			}
		}

		/// <summary>
		/// Explicit IWebView member returning the base ViewName; the null-forgiving operator
		/// changes no value, so an adapter built without a name passes the base's value through.
		/// </summary>
		string IWebView.ViewName
		{
			get
			{
				return ViewName!;
			}
		}
	}
}
