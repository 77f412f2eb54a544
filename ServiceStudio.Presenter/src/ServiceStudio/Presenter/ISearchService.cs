/*
 * Searches by term across module tree tabs and the toolbox and returns results grouped by
 * ModuleTreeTabs. It also exposes the last search term and a default search value.
 */
using ServiceStudio.Model;
using ServiceStudio.View;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public interface ISearchService
    {
        string LastSearchTerm { get; }
        IEnumerable<SearchEntry> GetSearchResults(string searchTerm);
        /// <summary>
        /// maxSearchItemsPerGroup defaults to null, so callers may leave the per-group limit unset.
        /// </summary>
        IDictionary<ModuleTreeTabs, IEnumerable<AbstractObject>> GetSearchableObjectsFromAllTabs(string searchTerm, int? maxSearchItemsPerGroup = null);
        IDictionary<ModuleTreeTabs, IEnumerable<AbstractObject>> GetSearchableObjectsFromTabs(string searchTerm, ModuleTreeTabs tabsToConsider, int? maxSearchItemsPerGroup = null);
        /// <summary>
        /// The unsorted variant pairs each object with an int and leaves ordering to the caller.
        /// </summary>
        IDictionary<ModuleTreeTabs, IEnumerable<(AbstractObject, int)>> GetUnsortedSearchableObjectsFromTabs(string searchTerm, ModuleTreeTabs tabsToConsider, int? maxSearchItemsPerGroup = null);
        /// <summary>
        /// checkDescription and checkKeywords default to false. getCustomMatchTermFromKind, when
        /// given, maps an AbstractObjectKind to a string match term.
        /// </summary>
        IEnumerable<(IDraggableKind, int)> GetUnsortedSearchableToolboxObjects(AbstractObject target, string searchTerm, bool checkDescription = false, bool checkKeywords = false, Func<AbstractObjectKind, string> getCustomMatchTermFromKind = null);
        string GetDefaultSearchValue();
    }
}
