/*
 * Builds the omnisearch result list for the active module (eSpace) and answers tab-filtered and
 * toolbox searches against the same scoring. GenerateSearchEntries emits fixed action entries (the
 * edited element, this module, other modules, help, Forge), then up to ten matching objects per
 * tree tab, with the tab of the current editor first. Tab results come from a recursive walk of
 * the eSpace tree that filters by kind, tab and visibility. The walk descends into container types
 * and scores object names with MatchFoundScore, where a lower non-zero score is a better match.
 * The last trimmed term is kept both in lastSearchTerm and in Settings.Instance.FindString, which
 * GetDefaultSearchValue reads back when no text is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;

internal class OmniSearchService : ISearchService
{
    /// <summary>
    /// Written each time GenerateSearchEntries is enumerated, before the length check, so it also
    /// holds terms too short to produce results.
    /// </summary>
    private string lastSearchTerm;
    public string LastSearchTerm => lastSearchTerm;

    private readonly IAggregatorPresenter aggregatorPresenter;

    private const string SEARCH_BOX_RESULT_ELEMENT = "searchBoxResult";
    private const int MAX_SEARCH_ITEMS_PER_GROUP = 10;
    private const int MIN_SEARCH_INPUT_LENGTH = 2;
    private const string SearchOtherModules = "Search in other Modules";
    private const string SearchThisModule = "Search in this Module";
    private const string SearchOnForge = "Search in Forge";

    /// <summary>
    /// Container types: the tree walk recurses into their children and admits them without a name
    /// match, so their contents stay searchable.
    /// </summary>
    private readonly Type[] toolboxTypeList = new Type[] {
        typeof(ServiceStudio.Model.NewRuntime.ReferenceWebFlow),
        typeof(ServiceStudio.Model.ReferenceWebFlow),
        typeof(Reference),
        typeof(ServiceStudio.Model.Flows.WebFlow),
        typeof(ServiceStudio.Model.NRFlows.WebFlow),
        typeof(WebService),
        typeof(WebReference),
        typeof(CustomClient),
        typeof(CustomService),
        typeof(Entity),
        typeof(ReferenceEntity)
    };

    /// <summary>
    /// Referenceable containers: they pass the tab filter on any tab, but they are listed as
    /// results only on their own tab.
    /// </summary>
    private readonly Type[] allowedReferenceableTypesList = new Type[] {
        typeof(WebReference),
        typeof(CustomClient),
        typeof(CustomService)
    };

    /// <summary>
    /// Tab names in default order; each must parse to a ModuleTreeTabs member name for the
    /// dictionary-returning methods, and they also serve as the tab strings compared with
    /// GetESpaceTreeTabForObject.
    /// </summary>
    private readonly string[] tabNames = new string[] { nameof(ModuleTreeTabs.Processes), nameof(ModuleTreeTabs.Interface), nameof(ModuleTreeTabs.Logic), nameof(ModuleTreeTabs.Data) };

    /// <summary>
    /// Kinds never returned by the tree search, even when shown in the tree with a matching name.
    /// </summary>
    private readonly AbstractObjectKind[] searchKindExceptions = new AbstractObjectKind[] {
             EntityAttribute.Kind.Instance,
             ReferenceEntityAttribute.Kind.Instance,
             StaticRecord.Kind.Instance,
             ReferenceStaticRecord.Kind.Instance,
             SystemStructure.Kind.Instance
        };

    internal OmniSearchService(IAggregatorPresenter aggregatorPresenter) => this.aggregatorPresenter = aggregatorPresenter;

    public IEnumerable<SearchEntry> GetSearchResults(string searchTerm)
    {
        // A standalone editor's view is restored before the results are built; editors of other
        // types are left as they are.
        var seP = aggregatorPresenter.ActiveEditor as AbstractStandaloneEditorPresenter;

        if (seP != null)
        {
            seP.View?.Restore();
        }

        // ToArray forces the lazy iterator to run once, so its side effects (lastSearchTerm,
        // FindString) happen on this call.
        return GenerateSearchEntries(searchTerm).ToArray();
    }

    /// <summary>
    /// Passes ModuleTreeTabs.All as the flag set; each tab's sequence is sorted and truncated by
    /// GetSearchableObjectsFromAggregatorTreeTab.
    /// </summary>
    public IDictionary<ModuleTreeTabs, IEnumerable<AbstractObject>> GetSearchableObjectsFromAllTabs(string searchTerm, int? maxSearchItemsPerGroup) => GetSearchableObjectsFromTabs(searchTerm, ModuleTreeTabs.All, maxSearchItemsPerGroup);

    public IDictionary<ModuleTreeTabs, IEnumerable<AbstractObject>> GetSearchableObjectsFromTabs(string searchTerm, ModuleTreeTabs tabsToConsider, int? maxSearchItemsPerGroup)
    {
        var result = new Dictionary<ModuleTreeTabs, IEnumerable<AbstractObject>>();
        foreach (var tabName in tabNames)
        {
            // A name that does not parse, or whose flag is not set in tabsToConsider, is skipped,
            // so the dictionary holds keys only for the requested tabs.
            if (!Enum.TryParse(tabName, out ModuleTreeTabs moduleTreeTab) || !tabsToConsider.HasFlag(moduleTreeTab))
            {
                continue;
            }
            // The stored sequence is lazy and is evaluated against the active eSpace only when the
            // caller enumerates it.
            var objects = GetSearchableObjectsFromAggregatorTreeTab(searchTerm, tabName, maxSearchItemsPerGroup);
            result.Add(moduleTreeTab, objects);
        }

        return result;
    }

    public string GetDefaultSearchValue()
    {
        var selectedText = FindCommands.GetSelectedText(aggregatorPresenter);
        // Selected editor text takes precedence; otherwise the last term stored by
        // GenerateSearchEntries is offered.
        return StringUtils.IsEmpty(selectedText) ? Settings.Instance.FindString : selectedText;
    }

    /// <summary>
    /// Builds the entries shown for the given search term: actions to search in the edited element, in this module,
    /// in other modules, for help and in Forge, followed by the matching objects of each tab.
    /// </summary>
    [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
    protected IEnumerable<SearchEntry> GenerateSearchEntries(string searchTerm)
    {
        // searchTerm must not be null, because Trim is called on it; leading and trailing spaces
        // do not count toward the minimum length.
        searchTerm = searchTerm.Trim();
        lastSearchTerm = searchTerm;
        Settings.Instance.FindString = searchTerm;
        // Terms shorter than two characters, for example "a", yield no entries at all, not even
        // the action entries.
        if (StringUtils.IsEmpty(searchTerm) || searchTerm.Length < MIN_SEARCH_INPUT_LENGTH)
        {
            yield break;
        }
        // Only used in telemetry events: a 60-character term is cut to its first 50 characters
        // followed by "....".
        string safeSearchTerm = searchTerm.Length > 50 ? StringUtils.Left(searchTerm, 50) + "...." : searchTerm;
        // Without an active eSpace there is nothing to search, so the sequence ends.
        if (aggregatorPresenter.ActiveESpace == null)
        {
            yield break;
        }
        AbstractObject objectInEdition = null;
        PropertyDescriptor propInEditon = null;

        // Expression editors and advanced query editors are excluded here, so in those cases the
        // element comes from the selected editor of the multiple-editors presenter.
        if (aggregatorPresenter.ActiveEditor is AbstractStandaloneEditorPresenter activeEditor &&
            !(activeEditor is IExpressionEditorPresenter) && !(activeEditor is ServiceStudio.Presenter.QueryEditors.IAdvancedQueryEditorPresenter))
        {
            objectInEdition = activeEditor.ObjectInEdition;
            propInEditon = activeEditor.PropertyInEdition;
        }
        else
        {
            var selected = aggregatorPresenter.MultipleEditorsPresenter?.SelectedEditor;
            if (selected != null) {
                objectInEdition = aggregatorPresenter.MultipleEditorsPresenter?.SelectedEditor.ObjectInEdition;
                propInEditon = aggregatorPresenter.MultipleEditorsPresenter?.SelectedEditor.PropertyInEdition;
            }
            else
            {
                objectInEdition = null;
                propInEditon = null;
            }
        }
        if (objectInEdition != null)
        {
            // Resolves the owner of the edited property. When the pair's Second is set, the label
            // comes from its Second member applied to its First, and the icon comes from its
            // First; otherwise both come from the owner itself.
            var pair = PresenterExtensions.ResolvePropertyOwnerFlagged(objectInEdition, propInEditon, default(MergeContext), true);
            var etp = pair.Second == null ? pair.First.DisplayName : pair.Second.Second.GetDisplayName(pair.Second.First);
            ServiceStudio.Model.Icon icon = pair.Second == null ? pair.First.Icon : pair.Second.First.Icon;
            // The "In ..." entry is offered only when the owner is not the eSpace itself, because
            // the next entry already searches the whole eSpace.
            if (pair.First != aggregatorPresenter.ActiveESpace)
            {
                // The action opens a new find-results pane and searches only inside the edited
                // element and property.
                yield return new SearchEntry("In " + etp, null, "In " + etp, icon, ObjectKey.NewKey(Guid.Empty), false, false, default(int?), new InteractionItem("Go!") { Action = () => {
                    FindCommands.FindInProperty(aggregatorPresenter, etp, objectInEdition ?? aggregatorPresenter.ActiveESpace, propInEditon, FindCommands.CreateFindResultsPane(aggregatorPresenter, searchTerm, string.Empty, etp), searchTerm, false, false);
                    SSTelemetry.SystemEvent.Search("Omnisearch In Current Module", "Success", safeSearchTerm, null); } }, "Find", SearchEntryPoint.OmniSearch, false, null, false);
            }
        }
        var theSearchTerm = searchTerm;
        // Always emitted once the term is valid; it searches the whole active eSpace with no
        // property restriction.
        yield return new SearchEntry("In this E-Space", null, "In this E-Space", aggregatorPresenter.ActiveESpace.Icon, ObjectKey.NewKey(Guid.Empty), false, false, default(int?),
            new InteractionItem("Go!") { Action = () => { FindCommands.FindInProperty(aggregatorPresenter, null, aggregatorPresenter.ActiveESpace, null, FindCommands.CreateFindResultsPane(aggregatorPresenter, theSearchTerm, string.Empty, null), theSearchTerm, false, false); SSTelemetry.SystemEvent.Search("Omnisearch In Current Module", "Success", safeSearchTerm, null); } }, "Find",
        SearchEntryPoint.OmniSearch, false, null, false);
        // Always emitted. When the server cannot search other modules, it gets the "Server is not
        // available" description and its last argument is true.
        yield return new SearchEntry(SearchOtherModules, aggregatorPresenter.ServerCommunicationsProvider.SearchInOtherModules ? null : "Server is not available", SearchOtherModules, "ServiceStudio.Framework/Images/Search.ico".ToIcon() /* chosen: the tree holds no value for this */, ObjectKey.NewKey(Guid.Empty), false, false, default(int?), new InteractionItem("Go!") { Action = () => { SSTelemetry.SystemEvent.Search("Omnisearch External Search Box", "Success", safeSearchTerm, null); AddRemoveReferencesCommands.OpenSearchDialog(aggregatorPresenter, searchTerm); } }, "Find",
            SearchEntryPoint.OmniSearch, false, null, !aggregatorPresenter.ServerCommunicationsProvider.SearchInOtherModules);
        // The help entry is added only when guided assistance reports itself available; its dialog
        // starts with the current term.
        if (aggregatorPresenter.GuidedAssistanceProvider.IsAvailable())
        {
            yield return new SearchEntry(StringResources.LookupString(34965), null, StringResources.LookupString(34981), "ServiceStudio.Framework/Images/ComponentFlows.ico".ToIcon() /* chosen: the tree holds no value for this */, ObjectKey.NewKey(Guid.Empty), false, false, default(int?), new InteractionItem("Go!") { Action = () => {
                aggregatorPresenter.GuidedAssistanceProvider.ShowGetHelpDialog(new GuidedAssistanceEntryPointContext { EntryPoint = GuidedAssistanceEntryPointType.OmniSearch, InitialSearchTerm = searchTerm });
                SSTelemetry.SystemEvent.Search("Omnisearch External Search Box", "Success", safeSearchTerm, null);
            } },
            "Find",
            SearchEntryPoint.OmniSearch, false, null, false);
        }

        yield return new SearchEntry(SearchOnForge, null, SearchOnForge, ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Forge.ico" /* chosen: the tree holds no value for this */), ObjectKey.NewKey(Guid.Empty), false, false, default(int?), new InteractionItem("Go!") { Action = () => { aggregatorPresenter.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter.SearchForPackage(searchTerm, OpenForgeFrom.OmniSearch); SSTelemetry.SystemEvent.Search("Omnisearch External Search Box", "Success", safeSearchTerm, null); } }, "Find", SearchEntryPoint.OmniSearch, false, null, false);

        // The tab order puts the current editor's tab first.
        var tabsToConsider = GetSearchableAggregatorTreeTabs();
        foreach (var tab in tabsToConsider)
        {
            // Each tab contributes at most ten objects, sorted best match first.
            var nodes = GetSearchableObjectsFromAggregatorTreeTab(searchTerm, tab, MAX_SEARCH_ITEMS_PER_GROUP);
            // Tabs with no matches get no category title.
            if (!nodes.Any())
            {
                continue;
            }
            yield return SearchEntry.CategoryTitle(tab, StringResources.LookupString(35630));
            foreach (var o in nodes)
            {
                // Each object entry navigates to the object when activated, then logs a telemetry
                // event.
                yield return CreateSearchEntryForAbstractObject(o, SearchEntryPoint.OmniSearch, "Find",
                    new InteractionItem("Go!") { Action = () => { NavigationCommands.NavigateTo(aggregatorPresenter, o); SSTelemetry.SystemEvent.Search("Omnisearch Open Element",
                        "Success", safeSearchTerm, null); } }, o);
            }
        }
    }

    /// <summary>
    /// Gets the search results for the given search term.
    /// This method doesn't perform any sorting on the list given, so that is up to the caller.
    /// It's only relevant to call this method if you are going to filter by a specific tab. If not, it's best to call GetSearchableObjectsFromAggregatorTreeTab
    /// in order to ensure the item order is the best possible.
    /// </summary>
    public IDictionary<ModuleTreeTabs, IEnumerable<(AbstractObject, int)>> GetUnsortedSearchableObjectsFromTabs(string searchTerm, ModuleTreeTabs tabsToConsider, int? maxSearchItems)
    {
        var result = new Dictionary<ModuleTreeTabs, IEnumerable<(AbstractObject Item, int Score)>>();
        foreach (var tabName in tabNames)
        {
            if (!Enum.TryParse(tabName, out ModuleTreeTabs moduleTreeTab) || !tabsToConsider.HasFlag(moduleTreeTab))
            {
                continue;
            }
            var objects = GetUnsortedSearchableAggregatorTreeTabObjects(searchTerm, tabName, maxSearchItems);
            result.Add(moduleTreeTab, objects);
        }

        return result;
    }

    /// <summary>
    /// Every non-null draggable kind for the target is scored by display name, then optionally by
    /// description, keywords and a custom term. Kinds scoring 0 are dropped and the rest keep their
    /// tool-provider order.
    /// </summary>
    public IEnumerable<(IDraggableKind, int)> GetUnsortedSearchableToolboxObjects(AbstractObject target, string searchTerm, bool checkDescription = false, bool checkKeywords = false, Func<AbstractObjectKind, string> getCustomMatchTermFromKind = null) =>
          ToolsProvider.GetAllObjectDraggableKinds(target, null)
               .Where(kind => kind != null)
               .Select(kind => (kind, matchScore: MatchFoundScore(kind.AsAbstractObjectKind, searchTerm, checkDescription, checkKeywords, getCustomMatchTermFromKind)))
               .Where(objectAndMatch => objectAndMatch.matchScore != 0);

    /// <summary>
    /// Gets a sorted list of search results for the given search term.
    /// </summary>
    private IEnumerable<AbstractObject> GetSearchableObjectsFromAggregatorTreeTab(string searchTerm, string tabName, int? maxSearchItemsPerGroup = null)
    {
        // Sorted by score (lower first), then by the kind's tree folder order, then by display
        // name; a null limit takes everything.
        return GetUnsortedSearchableObjectsFromESpaceTree(aggregatorPresenter.ActiveESpace.DirectChildren, searchTerm, tabName)
            .OrderBy(o => o.Second)
            .ThenBy(o => o.First.AbstractObjectKind.ESpaceTreeFolderOrder)
            .ThenBy(o => o.First.DisplayName)
            .Take(maxSearchItemsPerGroup ?? int.MaxValue)
            .Select(o => o.First);
    }

    private IEnumerable<(AbstractObject, int)> GetUnsortedSearchableAggregatorTreeTabObjects(string searchTerm, string tabName, int? maxSearchItems = null)
    {
        // Keeps the depth-first walk order and truncates it without scoring order, so the first
        // items found are kept, not the best ones.
        return GetUnsortedSearchableObjectsFromESpaceTree(aggregatorPresenter.ActiveESpace.DirectChildren, searchTerm, tabName)
            .Select(o => (o.First, o.Second))
            .Take(maxSearchItems ?? int.MaxValue);
    }

    private IEnumerable<string> GetSearchableAggregatorTreeTabs()
    {
        // Defaults to the tab currently shown in the eSpace tree.
        var defaultTab = aggregatorPresenter.ExecutionContextState.SpaceTreePresenter.Tab;
        var firstTab = defaultTab;
        var selectedEditor = aggregatorPresenter.MultipleEditorsPresenter.SelectedEditor;
        // For a flow editor, the edited object's tree tab leads, with two resource-defined tab
        // names remapped: one to another tab, one back to the default tab.
        if (selectedEditor is IFlowEditorPresenter flowEditor)
        {
            firstTab = PresenterExtensions.GetESpaceTreeTab(flowEditor.ObjectInEdition);
            if (firstTab == StringResources.LookupString(36588))
            {
                firstTab = StringResources.LookupString(36602);
            }
            else if (firstTab == StringResources.LookupString(36604))
            {
                firstTab = defaultTab;
            }
        }
        else if (selectedEditor is IUIEditorPresenter)
        {
            // UI editors put the resource-defined tab looked up here first.
            firstTab = StringResources.LookupString(36588);
        }
        // The first tab is followed by the remaining names in tabNames order; if firstTab is not
        // among them, all four names follow it.
        return firstTab.ToEnumerable().Concat(tabNames.Where(tab => !tab.Equals(firstTab)));
    }

    /// <summary>
    /// This method only searches on the given list and doesn't do any sorting, so the caller should use this method only when he has an appropriate order in mind (eg. when he doesn't care about sorting)
    /// NOTE: This is a DFS, with 'root' being the given parameter (worst case we are scanning the entire ESpace, searching everywhere
    /// </summary>
    private IEnumerable<Pair<AbstractObject, int>> GetUnsortedSearchableObjectsFromESpaceTree(IEnumerable<AbstractObject> tree, string searchTerm, string tabName)
    {
        // An item passes when it is shown in the tree and user-visible, not an excepted kind, and
        // belongs to a resource-defined tab or this tab (or is a reference or referenceable
        // container). It must also either be a container type or have a non-null name that matches
        // the term.
        foreach (AbstractObject item in from x in tree
                                        where
                                            (x.AbstractObjectKind.IsShownInESpaceTree && x.IsUserVisible) &&
                                             !x.AbstractObjectKind.IsOneOf(searchKindExceptions) &&
                                             (x.AbstractObjectKind.GetESpaceTreeTabForObject(x).Equals(StringResources.LookupString(35234)) ||
                                              x.AbstractObjectKind.GetESpaceTreeTabForObject(x).Equals(tabName) ||
                                              x.AbstractObjectKind is Reference.Kind ||
                                              allowedReferenceableTypesList.Any(t => t.IsInstanceOfType(x))) &&
                                             (toolboxTypeList.Any(t => t.IsInstanceOfType(x)) || (x.Name != null && MatchFoundScore(x.Name, searchTerm) != 0))
                                        select x)
        {
            // Items on tree tabs that are not visible for the active eSpace are skipped, together
            // with everything beneath them.
            if (!PresenterExtensions.IsESpaceTreeTabVisible(item, aggregatorPresenter.ActiveESpace))
            {
                continue;
            }
            // Containers are searched depth-first, and their matching descendants are yielded
            // before the container itself.
            if (toolboxTypeList.Any(t => t.IsInstanceOfType(item)))
            {
                foreach (var result in GetUnsortedSearchableObjectsFromESpaceTree(item.DirectChildren, searchTerm, tabName))
                {
                    yield return result;
                }

                // References, and referenceable containers belonging to another tab, contribute
                // only their descendants and never themselves.
                if (item.AbstractObjectKind is Reference.Kind || (allowedReferenceableTypesList.Any(t => t.IsInstanceOfType(item)) && !item.AbstractObjectKind.GetESpaceTreeTabForObject(item).Equals(tabName)))
                {
                    continue;
                }
            }

            if (item.Name == null)
            {
                continue;
            }
            // A container without a name match also stops here, because only non-zero scores are
            // yielded.
            int desireScore = MatchFoundScore(item.Name, searchTerm);
            if (!desireScore.Equals(0))
            {
                yield return Pair.Create(item, MatchFoundScore(item.Name, searchTerm));
            }
        }
    }

    private static int MatchFoundScore(AbstractObjectKind item, string searchTerm, bool checkDescription = false, bool checkKeywords = false, Func<AbstractObjectKind, string> getCustomMatchTermFromKind = null)
    {
        // The display name is tried first; description, keywords and the custom term are consulted
        // only when the earlier checks score 0.
        var nameMatch = MatchFoundScore(item.DisplayName, searchTerm);
        if (!nameMatch.Equals(0))
        {
            return nameMatch;
        }
        if (checkDescription)
        {
            var descriptionMatch = MatchFoundScore(item.GetDescription(), searchTerm);
            if (descriptionMatch != 0)
            {
                return descriptionMatch;
            }
        }
        if (checkKeywords)
        {
            var keywordsMatch = MatchFoundScore(item.Keywords, searchTerm);
            if (keywordsMatch != 0)
            {
                return keywordsMatch;
            }
        }
        // The custom term is used only when the function returns a non-empty string; its score,
        // possibly 0, is returned directly.
        if (getCustomMatchTermFromKind != null && !string.IsNullOrEmpty(getCustomMatchTermFromKind(item)))
        {
            return MatchFoundScore(getCustomMatchTermFromKind(item), searchTerm);
        }
        return 0;
    }
    /// <summary>
    /// Calculates a score on how well a target term matches (lower is better)
    /// If not found, returns 0
    /// Spaces and case are ignored to decide whether there is a match:
    /// 20 = equals
    /// 21 = starts with same
    /// 22 = contains
    /// When the original strings match too, the score is 1, 2 or 3 instead
    /// </summary>
    private static int MatchFoundScore(string toBeSearched, string target)
    {
        // Both strings lose spaces and are lowercased, so "Get User" and "getuser" both become
        // "getuser".
        var condensedToBeSearched = StringUtils.WithoutInvalidChars(toBeSearched).Replace(" ", null).ToLowerInvariant();
        var condensedTarget = StringUtils.WithoutInvalidChars(target).Replace(" ", null).ToLowerInvariant();
        // The condensed comparison decides whether there is any match at all: 20, 21 or 22, or 0.
        var integralScore = PartialMatchFoundScore(condensedToBeSearched, condensedTarget, 20);
        if (integralScore == 0)
        {
            return 0;
        }
        // The raw strings are then compared with scores starting at 1. For "GetUser" searched with
        // "getuser", the condensed score is 20, and the raw StartsWith ignoring case gives 2,
        // which is returned.
        var startingScore = PartialMatchFoundScore(toBeSearched, target, 1);
        if (startingScore != 0)
        {
            return startingScore;
        }
        var containingScore = PartialMatchFoundScore(toBeSearched, target, 1);
        if (containingScore != 0)
        {
            return containingScore;
        }
        // Reached when the raw strings do not match. For "Get User" with "user", the condensed
        // contains-check gives 22, and case-sensitive Contains on the raw strings fails, so 22 is
        // returned.
        return integralScore;
    }

    private static int PartialMatchFoundScore(string toBeSearched, string target, int partialScore)
    {
        // Equality is exact and case-sensitive and yields the base score.
        if (toBeSearched.Equals(target))
        {
            return partialScore;
        }
        partialScore++;
        // Only the starts-with check ignores case; it yields base + 1.
        if (toBeSearched.StartsWith(target, StringComparison.InvariantCultureIgnoreCase))
        {
            return partialScore;
        }
        partialScore++;
        // The contains check is case-sensitive and yields base + 2; no match of any kind yields 0.
        return toBeSearched.Contains(target) ? partialScore : 0;
    }

    private static SearchEntry CreateSearchEntryForAbstractObject(AbstractObject abObject, SearchEntryPoint searchEntryPoint, string additionalInfo, InteractionItem addAction, AbstractObject abstractObject)
    {
        // The object's name, description, tag name and icon fill the entry. The object itself is
        // attached as the entry's payload, and the fixed empty-Guid key is shared by all entries.
        return new SearchEntry(
                            abObject.Name,
                            abObject.GetDescription(true),
                            abObject.AbstractObjectKind.TagName,
                            abObject.Icon,
                            ObjectKey.NewKey(Guid.Empty),
                            false,
                            false,
                            default(int?),
                            addAction,
                            additionalInfo,
                            searchEntryPoint,
                            true,
                            abstractObject,
                            false
                            );
    }
}
