/*
 * Turns a set of suggestion items into menu entries for a context suggestions menu view and routes
 * the view's requests back to the caller. The constructor builds the initial entries once, and the
 * view gets that cached list when it asks for entries. For quick-search entries, the
 * SearchRequested handler filters the items and fresh entries are built from the result. Each
 * built entry also registers an action under its key, so a later click with that key raises
 * SuggestionConfirmed with the matching item.
 */
using ServiceStudio.View;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    public class SuggestionsPresenter<T> : ISuggestionsPresenter<T>
    {
        private readonly IAIContextSuggestionsMenuView view;
        private readonly IEnumerable<SuggestionItem<T>> suggestions = null;
        private List<MenuEntry> menuEntries;
        /// <summary>
        /// Maps an entry's action key to the callback raised on click; it grows with every quick
        /// search, and a repeated key keeps the newest item.
        /// </summary>
        private Dictionary<string, Action> menuEntriesActions;

        public event SuggestionConfirmedEventHandler<T> SuggestionConfirmed;
        public event SearchRequestedEventHandler<T> SearchRequested;

        public SuggestionsPresenter(IAIContextSuggestionsMenuView view, IEnumerable<SuggestionItem<T>> suggestions)
        {
            this.view = view;
            this.suggestions = suggestions;

            // Runs before the view events are subscribed, so the actions dictionary exists before
            // any click can arrive.
            Initialize();

            view.GetMenuEntries += AIContextSuggestionView_GetMenuEntries;
            view.MenuEntryClicked += Menu_MenuEntryClicked;
            view.GetQuickSearchMenuEntries += AIContextSuggestionView_GetQuickSearchMenuEntries;
        }

        private void Initialize()
        {
            menuEntriesActions = new Dictionary<string, Action>();
            if (suggestions != null)
                this.menuEntries = GenerateViewMenuEntries(suggestions);

        }

        private MenuEntriesList AIContextSuggestionView_GetMenuEntries()
        {
            MenuEntriesList list = new MenuEntriesList();
            // When the presenter was given null suggestions, menuEntries was never built and the
            // list carries null entries rather than an empty array.
            list.entries = menuEntries?.ToArray();
            return list;
        }

        private MenuEntriesList AIContextSuggestionView_GetQuickSearchMenuEntries(string searchText)
        {
            var entries = SearchRequested?.Invoke(suggestions, searchText);
            MenuEntriesList list = new MenuEntriesList();
            // No subscriber, or a handler returning null, yields a list with no entries assigned.
            if (entries == null)
            {
                return list;
            }
            var menuEntries = GenerateViewMenuEntries(entries);
            list.entries = menuEntries.ToArray();

            return list;
        }

        private void Menu_MenuEntryClicked(string actionKey)
        {
            // Keys never produced by GenerateViewMenuEntries are ignored.
            if (menuEntriesActions.TryGetValue(actionKey, out Action action))
            {
                action();
            }
        }

        private List<MenuEntry> GenerateViewMenuEntries(IEnumerable<SuggestionItem<T>> suggestions)
        {
            var viewMenuEntries = new List<MenuEntry>();
            foreach (var suggestionEntry in suggestions)
            {
                MenuEntry viewMenuEntry = GenerateNewViewMenuEntry(suggestionEntry);
                viewMenuEntries.Add(viewMenuEntry);

                //generate action for this menu
                menuEntriesActions[suggestionEntry.Key] = () => SuggestionConfirmed?.Invoke(suggestionEntry);
            }

            return viewMenuEntries;
        }

        private MenuEntry GenerateNewViewMenuEntry(SuggestionItem<T> suggestion)
        {
            var actionKey = suggestion.Key;
            var label = suggestion.DisplayText;
            var tooltip = suggestion.Tooltip;
            var icon = suggestion.Icon.ConvertToViewIcon(suggestion, view).source;
            var kind = suggestion.Kind;
            var highlight = suggestion.IsHighlighted;

            MenuEntry menuEntry = new MenuEntry();
            menuEntry.actionKey = actionKey;
            menuEntry.label = label;
            menuEntry.tooltip = tooltip;
            menuEntry.icon = icon;
            menuEntry.kind = kind;
            menuEntry.isHighlighted = highlight;
            return menuEntry;
        }
    }
}
