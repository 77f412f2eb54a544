/*
 * Bridges the advanced query editor's script side and .NET in both directions. Inbound, the
 * Properties object from CreateNativeObject turns five calls into raises of the module's events,
 * and returns the handler's answer for GetSelectedTab and GetDimensions. Outbound,
 * RefreshDimensions and RefreshSelectedTab ask ExecutionEngine to run named script methods. Six
 * child modules are reached by name through GetOrAddChildView. AdvancedQueryEditorViewAdapter,
 * cached by the module, exposes all of this as IAdvancedQueryEditorView by forwarding to its
 * Component.
 */
using ReactViewControl;
using ServiceStudio.WebViewImplementation.Framework;
using ServiceStudio.View;

namespace ServiceStudio.WebViewImplementation
{
	/// <summary>
	/// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
	/// </summary>
	public interface IAdvancedQueryEditorViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.IAdvancedQueryEditorViewModule
	{
	}

	public class AdvancedQueryEditorViewModule : ViewModuleContainer, IAdvancedQueryEditorViewModuleReact
	{
		private IAdvancedQueryEditorView view;
		public virtual IAdvancedQueryEditorView View => GetViewAdapter("");
		
		/// <summary>
		/// Creates the adapter once and caches it, so only the first caller's viewName is used;
		/// View always passes an empty name.
		/// </summary>
		internal IAdvancedQueryEditorView GetViewAdapter(string viewName) => view ?? (view = new AdvancedQueryEditorViewAdapter(this, viewName));
		
		public event AdvancedQueryEditorViewTabChangedEventHandler TabChanged;
		public event AdvancedQueryEditorViewGetSelectedTabEventHandler GetSelectedTab;
		public event AdvancedQueryEditorViewGetDimensionsEventHandler GetDimensions;
		public event AdvancedQueryEditorViewAdvancedQueryEditorHeightsChangedEventHandler AdvancedQueryEditorHeightsChanged;
		public event AdvancedQueryEditorViewQueryTreeAndPropertiesWidthsChangedEventHandler QueryTreeAndPropertiesWidthsChanged;
		
		/// <summary>
		/// Works in the opposite direction to the events. It hands ExecutionEngine only the script
		/// method name and this module, with no arguments.
		/// </summary>
		public void RefreshDimensions() => ExecutionEngine.ExecuteMethod(this, "refreshDimensions");
		public void RefreshSelectedTab() => ExecutionEngine.ExecuteMethod(this, "refreshSelectedTab");
		
		/// <summary>
		/// Each child is requested by its string name. SqlInput and SqlExecuted share
		/// LanguageInputViewModule, and the two data grids share DataGridViewModule, so only the
		/// name tells each pair apart.
		/// </summary>
		public IPropertiesPanelViewModule PropertiesPanel => GetOrAddChildView<PropertiesPanelViewModule>("propertiesPanel");
		public ITreeViewModule QueryTree => GetOrAddChildView<TreeViewModule>("queryTree");
		public ILanguageInputViewModule SqlInput => GetOrAddChildView<LanguageInputViewModule>("sqlInput");
		public ILanguageInputViewModule SqlExecuted => GetOrAddChildView<LanguageInputViewModule>("sqlExecuted");
		public IDataGridViewModule TestInputsDataGrid => GetOrAddChildView<DataGridViewModule>("testInputsDataGrid");
		public IDataGridViewModule TestOutputDataGrid => GetOrAddChildView<DataGridViewModule>("testOutputDataGrid");
		protected override string MainJsSource => "/ServiceStudio.WebViewImplementation/Generated/AdvancedQueryEditor.view.js";
		protected override string NativeObjectName => "AdvancedQueryEditorView";
		protected override string ModuleName => "AdvancedQueryEditor.view";
		
		protected override object CreateNativeObject() => new Properties(this);
		
		/// <summary>
		/// Inbound contract for the native object: two methods return a value to the caller, and
		/// three only report a change.
		/// </summary>
		internal interface IProperties
		{
			void TabChanged(AdvancedQueryTab newTabId);
			AdvancedQueryTab GetSelectedTab();
			AdvancedQueryEditorDimensions GetDimensions();
			void AdvancedQueryEditorHeightsChanged(AdvancedQueryEditorHeights heights);
			void QueryTreeAndPropertiesWidthsChanged(QueryTreeAndPropertiesWidths widths);
		}

		private class Properties : IProperties
		{
			protected AdvancedQueryEditorViewModule Owner { get; }
			public Properties(AdvancedQueryEditorViewModule owner) => Owner = owner;
			public void TabChanged(AdvancedQueryTab newTabId) => Owner.TabChanged?.Invoke(newTabId);
			/// <summary>
			/// When nobody handles the query, the caller gets default(AdvancedQueryTab) or
			/// default(AdvancedQueryEditorDimensions). With several handlers, only the last one's
			/// return value is used.
			/// </summary>
			public AdvancedQueryTab GetSelectedTab() => Owner.GetSelectedTab?.Invoke() ?? default(AdvancedQueryTab);
			public AdvancedQueryEditorDimensions GetDimensions() => Owner.GetDimensions?.Invoke() ?? default(AdvancedQueryEditorDimensions);
			/// <summary>
			/// Heights and widths arrive as whole objects and go to the handlers as received; with
			/// no subscriber they are ignored.
			/// </summary>
			public void AdvancedQueryEditorHeightsChanged(AdvancedQueryEditorHeights heights) => Owner.AdvancedQueryEditorHeightsChanged?.Invoke(heights);
			public void QueryTreeAndPropertiesWidthsChanged(QueryTreeAndPropertiesWidths widths) => Owner.QueryTreeAndPropertiesWidthsChanged?.Invoke(widths);
		}
		
		/// <summary>
		/// Each name is the camelCase form of an IProperties method, in the same order as that
		/// interface.
		/// </summary>
		protected override string[] Events => new string[]
		{
			"tabChanged", "getSelectedTab", "getDimensions", "advancedQueryEditorHeightsChanged", "queryTreeAndPropertiesWidthsChanged"
		};
	}

	/// <summary>
	/// Presents the module as IAdvancedQueryEditorView. It can be built from a hosting view or from
	/// a module and optional view name, and every member resolves through Component.
	/// </summary>
	internal class AdvancedQueryEditorViewAdapter : ViewAdapter<IAdvancedQueryEditorViewModuleReact>, IAdvancedQueryEditorView
	{
		public AdvancedQueryEditorViewAdapter(AdvancedQueryEditorView view) : base(view)
		{
			
		}
		
		public AdvancedQueryEditorViewAdapter(IAdvancedQueryEditorViewModuleReact module, string viewName = null) : base(module, viewName)
		{
			
		}
		
		public IAdvancedQueryEditorView View => this;
		/// <summary>
		/// Adds or removes the handler on Component's event of the same name, so the adapter holds
		/// no invocation list of its own.
		/// </summary>
		public event AdvancedQueryEditorViewTabChangedEventHandler TabChanged
		{
			add => Component.TabChanged += value;
			remove => Component.TabChanged -= value;
		}
		public event AdvancedQueryEditorViewGetSelectedTabEventHandler GetSelectedTab
		{
			add => Component.GetSelectedTab += value;
			remove => Component.GetSelectedTab -= value;
		}
		public event AdvancedQueryEditorViewGetDimensionsEventHandler GetDimensions
		{
			add => Component.GetDimensions += value;
			remove => Component.GetDimensions -= value;
		}
		public event AdvancedQueryEditorViewAdvancedQueryEditorHeightsChangedEventHandler AdvancedQueryEditorHeightsChanged
		{
			add => Component.AdvancedQueryEditorHeightsChanged += value;
			remove => Component.AdvancedQueryEditorHeightsChanged -= value;
		}
		public event AdvancedQueryEditorViewQueryTreeAndPropertiesWidthsChangedEventHandler QueryTreeAndPropertiesWidthsChanged
		{
			add => Component.QueryTreeAndPropertiesWidthsChanged += value;
			remove => Component.QueryTreeAndPropertiesWidthsChanged -= value;
		}
		/// <summary>
		/// Methods and child modules are plain forwards to Component. A refresh or child lookup
		/// made through the adapter is the same call made on the module's interface.
		/// </summary>
		public void RefreshDimensions() => Component.RefreshDimensions();
		public void RefreshSelectedTab() => Component.RefreshSelectedTab();
		public IPropertiesPanelViewModule PropertiesPanel => Component.PropertiesPanel;
		public ITreeViewModule QueryTree => Component.QueryTree;
		public ILanguageInputViewModule SqlInput => Component.SqlInput;
		public ILanguageInputViewModule SqlExecuted => Component.SqlExecuted;
		public IDataGridViewModule TestInputsDataGrid => Component.TestInputsDataGrid;
		public IDataGridViewModule TestOutputDataGrid => Component.TestOutputDataGrid;
		/// <summary>
		/// Maps the interface's ViewName onto the inherited ViewName.
		/// </summary>
		string IWebView.ViewName => ViewName;
	}

	/// <summary>
	/// Simple dialog configuration.
	/// </summary>
	internal class AdvancedQueryEditorViewDialogConfiguration : Framework.DialogConfiguration { }
}
