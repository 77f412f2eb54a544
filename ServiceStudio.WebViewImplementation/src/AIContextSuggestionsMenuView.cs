/*
 * Connects a script-side suggestions menu to .NET handlers. AIContextSuggestionsMenuViewModule
 * holds three events. CreateNativeObject hands out a Properties object whose methods raise those
 * events, and Events lists the matching script names. AIContextSuggestionsMenuView builds that
 * module in its constructor and re-exposes its events. AIContextSuggestionsMenuViewAdapter,
 * created lazily by either class, forwards the same events through its Component so callers can
 * work against IAIContextSuggestionsMenuView.
 */
using System;
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IAIContextSuggestionsMenuViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IAIContextSuggestionsMenuViewModule
	{
	}

	public class AIContextSuggestionsMenuViewModule : ViewModuleContainer, IAIContextSuggestionsMenuViewModuleReact
	{
		private IAIContextSuggestionsMenuView view;
		/// <summary>
		/// Asks for the adapter with an empty view name, so the cached adapter carries that name
		/// unless GetViewAdapter was called first with another one.
		/// </summary>
		public virtual IAIContextSuggestionsMenuView View => GetViewAdapter("");
		
		/// <summary>
		/// Builds the adapter on the first call and caches it in view, so the first call's viewName
		/// sticks. GetViewAdapter("a") followed by GetViewAdapter("b") returns the adapter built
		/// with "a".
		/// </summary>
		internal IAIContextSuggestionsMenuView GetViewAdapter(string viewName) => view ?? (view = new AIContextSuggestionsMenuViewAdapter(this, viewName));
		
		public event AIContextSuggestionsMenuViewGetMenuEntriesEventHandler GetMenuEntries;
		public event AIContextSuggestionsMenuViewGetQuickSearchMenuEntriesEventHandler GetQuickSearchMenuEntries;
		public event AIContextSuggestionsMenuViewMenuEntryClickedEventHandler MenuEntryClicked;
		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/AIContextSuggestionsMenu.view.js";
		protected override string NativeObjectName => "AIContextSuggestionsMenu";
		protected override string ModuleName => "AIContextSuggestionsMenu.view";
		
		/// <summary>
		/// Returns a new Properties bound to this module on every call; it keeps no state of its
		/// own, so all behaviour comes from whatever is subscribed to the module's events at call
		/// time.
		/// </summary>
		protected override object CreateNativeObject() => new Properties(this);
		
		internal interface IProperties
		{
			MenuEntriesList GetMenuEntries();
			MenuEntriesList GetQuickSearchMenuEntries(System.String searchTerm);
			void MenuEntryClicked(System.String itemKey);
		}

		/// <summary>
		/// Turns calls on the native object into raises of the owner's events, one method per event
		/// with the same name.
		/// </summary>
		private class Properties : IProperties
		{
			protected AIContextSuggestionsMenuViewModule Owner { get; }
			public Properties(AIContextSuggestionsMenuViewModule owner) => Owner = owner;
			/// <summary>
			/// With no subscriber the ?. short-circuits and the caller gets
			/// default(MenuEntriesList). With several subscribers the delegate call yields only the
			/// last handler's result.
			/// </summary>
			public MenuEntriesList GetMenuEntries() => Owner.GetMenuEntries?.Invoke() ?? default(MenuEntriesList);
			public MenuEntriesList GetQuickSearchMenuEntries(System.String searchTerm) => Owner.GetQuickSearchMenuEntries?.Invoke(searchTerm) ?? default(MenuEntriesList);
			/// <summary>
			/// Returns nothing, so with no subscriber the call simply has no effect.
			/// </summary>
			public void MenuEntryClicked(System.String itemKey) => Owner.MenuEntryClicked?.Invoke(itemKey);
		}
		
		/// <summary>
		/// Each entry is the camelCase form of an IProperties method, listed in the same order as
		/// that interface.
		/// </summary>
		protected override string[] Events => new string[]
		{
			"getMenuEntries", "getQuickSearchMenuEntries", "menuEntryClicked"
		};
	}

	/// <summary>
	/// Hosts the module as a control: the constructor gives ExtendedReactView a new
	/// AIContextSuggestionsMenuViewModule, and the control keeps no event state of its own.
	/// </summary>
	public class AIContextSuggestionsMenuView : ExtendedReactView, IAIContextSuggestionsMenuViewModule
	{
		private IAIContextSuggestionsMenuView view;
		/// <summary>
		/// Built lazily from this control and reused afterwards; the module's own adapter is built
		/// instead from the module and a view name.
		/// </summary>
		public IAIContextSuggestionsMenuView View => view ?? (view = new AIContextSuggestionsMenuViewAdapter(this));
		
		public AIContextSuggestionsMenuView() : base(new AIContextSuggestionsMenuViewModule())
		{
			
		}
		
		/// <summary>
		/// Hides the base property with a typed cast, which holds as long as base.MainModule
		/// returns the module supplied by the constructor.
		/// </summary>
		protected new AIContextSuggestionsMenuViewModule MainModule => (AIContextSuggestionsMenuViewModule)base.MainModule;
		
		/// <summary>
		/// Adding or removing here acts directly on the module's event of the same name, so a
		/// handler attached through the control is the one Properties raises.
		/// </summary>
		public event AIContextSuggestionsMenuViewGetMenuEntriesEventHandler GetMenuEntries
		{
			add => MainModule.GetMenuEntries += value;
			remove => MainModule.GetMenuEntries -= value;
		}
		public event AIContextSuggestionsMenuViewGetQuickSearchMenuEntriesEventHandler GetQuickSearchMenuEntries
		{
			add => MainModule.GetQuickSearchMenuEntries += value;
			remove => MainModule.GetQuickSearchMenuEntries -= value;
		}
		public event AIContextSuggestionsMenuViewMenuEntryClickedEventHandler MenuEntryClicked
		{
			add => MainModule.MenuEntryClicked += value;
			remove => MainModule.MenuEntryClicked -= value;
		}
	}
	internal class AIContextSuggestionsMenuViewDialogConfiguration : DialogConfiguration
	{
		public AIContextSuggestionsMenuViewDialogConfiguration()
		{
		}
	}
	
	/// <summary>
	/// Has two ways in: from a hosting control, or from a module plus an optional view name as
	/// GetViewAdapter uses. Either way every event accessor goes through Component, typed as
	/// IAIContextSuggestionsMenuViewModuleReact.
	/// </summary>
	internal class AIContextSuggestionsMenuViewAdapter : ViewAdapter<IAIContextSuggestionsMenuViewModuleReact>, IAIContextSuggestionsMenuView
	{
		public AIContextSuggestionsMenuViewAdapter(AIContextSuggestionsMenuView view) : base(view)
		{
			
		}
		
		public AIContextSuggestionsMenuViewAdapter(IAIContextSuggestionsMenuViewModuleReact module, string viewName = null) : base(module, viewName)
		{
			
		}
		
		public IAIContextSuggestionsMenuView View => this;
		public event AIContextSuggestionsMenuViewGetMenuEntriesEventHandler GetMenuEntries
		{
			add => Component.GetMenuEntries += value;
			remove => Component.GetMenuEntries -= value;
		}
		public event AIContextSuggestionsMenuViewGetQuickSearchMenuEntriesEventHandler GetQuickSearchMenuEntries
		{
			add => Component.GetQuickSearchMenuEntries += value;
			remove => Component.GetQuickSearchMenuEntries -= value;
		}
		public event AIContextSuggestionsMenuViewMenuEntryClickedEventHandler MenuEntryClicked
		{
			add => Component.MenuEntryClicked += value;
			remove => Component.MenuEntryClicked -= value;
		}

		/// <summary>
		/// Maps the interface's ViewName onto the inherited ViewName.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}
}
