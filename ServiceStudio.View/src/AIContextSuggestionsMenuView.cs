/*
 * Declares the callback signatures of a suggestions menu. Two of them return a MenuEntriesList,
 * one of those taking a search string, and one reports a clicked item by its string key.
 */
using System.Runtime.CompilerServices;
using Avalonia.Controls;

using BridaNia.Internal.Db;


using ServiceStudio.Properties;

namespace ServiceStudio.View
{
    public delegate MenuEntriesList AIContextSuggestionsMenuViewGetMenuEntriesEventHandler();

    public delegate MenuEntriesList AIContextSuggestionsMenuViewGetQuickSearchMenuEntriesEventHandler(string searchTerm);

    public delegate void AIContextSuggestionsMenuViewMenuEntryClickedEventHandler(string itemKey);
}
