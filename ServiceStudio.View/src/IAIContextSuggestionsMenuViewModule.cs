using ServiceStudio.UserSettings;

namespace ServiceStudio.View {

	/// <summary>
	/// Represents the abstraction of an AI Context Suggestions menu module.
	/// </summary>
	public interface IAIContextSuggestionsMenuViewModule {

		/// <summary>
		/// Gets the associated AI Context Suggestions menu.
		/// </summary>
		/// <value>The AI Context Suggestions menu.</value>
		IAIContextSuggestionsMenuView View { get; }

		/// <summary>
		/// Occurs when the menu is being initialized and needs to get the underlying menu entries.
		/// </summary>
		event AIContextSuggestionsMenuViewGetMenuEntriesEventHandler GetMenuEntries;

		/// <summary>
		/// Occurs when the menu is being initialized and needs to get the items of QuickSearchMenu.
		/// </summary>
		event AIContextSuggestionsMenuViewGetQuickSearchMenuEntriesEventHandler GetQuickSearchMenuEntries;

		/// <summary>
		/// Occurs when a menu entry is clicked.
		/// </summary>
		event AIContextSuggestionsMenuViewMenuEntryClickedEventHandler MenuEntryClicked;
	}
}
