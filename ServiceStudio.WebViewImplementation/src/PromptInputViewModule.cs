/*
 * PromptInputView is the control for the prompt input script module: it creates a
 * PromptInputViewModule as its main module and forwards its five events and three settings to it.
 * The module tells the ViewModuleContainer base which script, native object and module names to
 * use, which events exist and which values to pass as properties. Button clicks and info requests
 * arrive through the Properties object from CreateNativeObject, which raises the matching module
 * event, passing the entered text on confirm. Adapters are created on first use and cached in both
 * classes.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	public class PromptInputView: ExtendedReactView, IPromptInputViewModule
	{
		public IPromptInputView View
		{
			get
			{
				// Cached after the first read, so the control hands out a single adapter.
				view ??= new PromptInputViewAdapter(this);
				return view;
			}
		}
		
		private IPromptInputView? view;
	
		public PromptInputView(): base(new PromptInputViewModule())
		{}
	
		protected PromptInputViewModule MainModule
		{
			get
			{
				return (PromptInputViewModule)base.MainModule;
			}
		}
		
		public event PromptInputViewCancelButtonClickedEventHandler? CancelButtonClicked
		{
			add
			{
				MainModule.CancelButtonClicked += value;
			}
			remove
			{
				MainModule.CancelButtonClicked -= value;
			}
		}
		
		public event PromptInputViewConfirmButtonClickedEventHandler? ConfirmButtonClicked
		{
			add
			{
				MainModule.ConfirmButtonClicked += value;
			}
			remove
			{
				MainModule.ConfirmButtonClicked -= value;
			}
		}
		
		public event PromptInputViewCustomButtonClickedEventHandler? CustomButtonClicked
		{
			add
			{
				MainModule.CustomButtonClicked += value;
			}
			remove
			{
				MainModule.CustomButtonClicked -= value;
			}
		}
		
		public event PromptInputViewGetPromptInputInfoEventHandler? GetPromptInputInfo
		{
			add
			{
				MainModule.GetPromptInputInfo += value;
			}
			remove
			{
				MainModule.GetPromptInputInfo -= value;
			}
		}
		
		public event PromptInputViewHelpButtonClickedEventHandler? HelpButtonClicked
		{
			add
			{
				MainModule.HelpButtonClicked += value;
			}
			remove
			{
				MainModule.HelpButtonClicked -= value;
			}
		}
		
		public PromptInputType InputType
		{
			get
			{
				return MainModule.InputType;
			}
			set
			{
				MainModule.InputType = value;
			}
		}
		
		public bool ShowCustomButton
		{
			get
			{
				return MainModule.ShowCustomButton;
			}
			set
			{
				MainModule.ShowCustomButton = value;
			}
		}
		
		public bool ShowHelpButton
		{
			get
			{
				return MainModule.ShowHelpButton;
			}
			set
			{
				MainModule.ShowHelpButton = value;
			}
		}
	}
	
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IPromptInputViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IPromptInputViewModule
	{
	}

	public class PromptInputViewModule: ViewModuleContainer, IPromptInputViewModuleReact, IPromptInputViewModule
	{
		public virtual IPromptInputView View
		{
			get
			{
				return GetViewAdapter("");
			}
		}
		
		[SuppressMessage("Microsoft.Design", "CA1024", Justification="Follow the same strategy used in the HTMLView module")]
		internal IPromptInputView GetViewAdapter(string? viewName)
		{
			// The viewName of the first call wins; for example View passes "", and any later call
			// gets that adapter back regardless of its argument.
			view ??= new PromptInputViewAdapter(this, viewName);
			return view;
		}
	
		private IPromptInputView? view;
		
		public event PromptInputViewCancelButtonClickedEventHandler? CancelButtonClicked;
		
		public event PromptInputViewConfirmButtonClickedEventHandler? ConfirmButtonClicked;
		
		public event PromptInputViewCustomButtonClickedEventHandler? CustomButtonClicked;
		
		public event PromptInputViewGetPromptInputInfoEventHandler? GetPromptInputInfo;
		
		public event PromptInputViewHelpButtonClickedEventHandler? HelpButtonClicked;
		
		/// <summary>
		/// InputType starts at the default of PromptInputType and both Show flags start false until
		/// set.
		/// </summary>
		public PromptInputType InputType {get; set;}
		
		public bool ShowCustomButton {get; set;}
		
		public bool ShowHelpButton {get; set;}
		
		protected override string MainJsSource
		{
			get
			{
				return "/ServiceStudio.WebViewImplementation/Generated/PromptInput.view.js";
			}
		}
		
		protected override string NativeObjectName
		{
			get
			{
				return "PromptInputView";
			}
		}
		
		protected override string ModuleName
		{
			get
			{
				return "PromptInput.view";
			}
		}
		
		protected override object CreateNativeObject()
		{
			return new Properties(this);
		}
		
		protected override string[] Events
		{
			get
			{
				// Each name is a Properties method with a lowercase first letter; a new event
				// needs an entry here, a method in Properties and IProperties, and events on the
				// module, control and adapter.
				return new string[]{ "cancelButtonClicked", "confirmButtonClicked", "customButtonClicked", "getPromptInputInfo", "helpButtonClicked" };
			}
		}
		
		protected override KeyValuePair<string, object?>[] PropertiesValues
		{
			get
			{
				// Read fresh each time; with nothing set the three pairs are inputType =
				// default(PromptInputType), showCustomButton = false and showHelpButton = false.
				return new KeyValuePair<string, object?>[]{ new KeyValuePair<string, object?>("inputType", InputType), new KeyValuePair<string, object?>("showCustomButton", ShowCustomButton), new KeyValuePair<string, object?>("showHelpButton", ShowHelpButton) };
			}
		}
		
		private class Properties: IProperties
		{
			protected PromptInputViewModule Owner
			{
				get;
			}
		
			public Properties(PromptInputViewModule owner)
			{
				Owner = owner;
			}
		
			public void CancelButtonClicked()
			{
				Owner.CancelButtonClicked?.Invoke();
			}
			
			public void ConfirmButtonClicked(string value)
			{
				// Passes the text given to the confirm call on to subscribers unchanged; with none
				// attached it is dropped.
				Owner.ConfirmButtonClicked?.Invoke(value);
			}
			
			public void CustomButtonClicked()
			{
				Owner.CustomButtonClicked?.Invoke();
			}
			
			public PromptInputInfo GetPromptInputInfo()
			{
				// With no subscriber this returns default(PromptInputInfo); with several, the last
				// one's result is used.
				return Owner.GetPromptInputInfo?.Invoke() ?? default;
			}
			
			public void HelpButtonClicked()
			{
				Owner.HelpButtonClicked?.Invoke();
			}
		}
	
		/// <summary>
		/// The methods Properties must provide; their names must stay in step with the Events list
		/// above.
		/// </summary>
		internal interface IProperties
		{
			void CancelButtonClicked();
			void ConfirmButtonClicked(string value);
			void CustomButtonClicked();
			PromptInputInfo GetPromptInputInfo();
			void HelpButtonClicked();
		}
	}
}
