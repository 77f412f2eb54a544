/*
 * Delegate that turns the original suggestions and a search term into the suggestions to show.
 */
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public delegate IEnumerable<SuggestionItem<T>> SearchRequestedEventHandler<T>(IEnumerable<SuggestionItem<T>> originalSuggestions, string searchTerm);
}
