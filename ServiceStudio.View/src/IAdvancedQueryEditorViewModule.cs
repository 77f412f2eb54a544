using ServiceStudio.Commands;
using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of an Advanced Query module.
	/// </summary>
	public interface IAdvancedQueryEditorViewModule {

		/// <summary>
		/// Gets the associated Advanced Query view.
		/// </summary>
		/// <value>The Advanced Query view.</value>
		IAdvancedQueryEditorView View { get; }

		/// <summary>
		/// Child modules hosted by the editor, one for each pane and data grid.
		/// </summary>
		IPropertiesPanelViewModule PropertiesPanel { get; }
		ITreeViewModule QueryTree { get; }
		/// <summary>
		/// SqlInput holds the editable query, while SqlExecuted shows the SQL that was actually
		/// run.
		/// </summary>
		ILanguageInputViewModule SqlInput { get; }
		ILanguageInputViewModule SqlExecuted { get; }
		/// <summary>
		/// The input grid holds test parameter values and the output grid shows the results of
		/// running the query.
		/// </summary>
		IDataGridViewModule TestInputsDataGrid { get; }
		IDataGridViewModule TestOutputDataGrid { get; }

		/// <summary>
		/// Occurs when the selected tab is changed.
		/// </summary>
		event AdvancedQueryEditorViewTabChangedEventHandler TabChanged;

		/// <summary>
		/// Occurs when the view is initialized and the selected tab needs to be fetched.
		/// </summary>
		event AdvancedQueryEditorViewGetSelectedTabEventHandler GetSelectedTab;

		/// <summary>
		/// Occurs when the view is initialized and the dimensions need to be fetched.
		/// </summary>
		event AdvancedQueryEditorViewGetDimensionsEventHandler GetDimensions;

		/// <summary>
		/// Occurs when the editor heights change.
		/// </summary>
		event AdvancedQueryEditorViewAdvancedQueryEditorHeightsChangedEventHandler AdvancedQueryEditorHeightsChanged;

		/// <summary>
		/// Occurs when the splitter divider is dragged by the user.
		/// </summary>
		event AdvancedQueryEditorViewQueryTreeAndPropertiesWidthsChangedEventHandler QueryTreeAndPropertiesWidthsChanged;

		/// <summary>
		/// Refreshes the view splitters dimensions.
		/// </summary>
		void RefreshDimensions();

		/// <summary>
		/// Refreshes the view selected tab.
		/// </summary>
		void RefreshSelectedTab();
	}
}
