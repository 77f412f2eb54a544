/*
 * Drives the toolbox panel by turning the current object into an ordered sequence of tool entries,
 * mapping them to view tools, and answering the view's filtering, drag-source and tooltip
 * callbacks by index into the last list it built. Setting Object calls RefreshTools. That either
 * hides the panel or caches icons, shows the view and asks it to reload, and the view then calls
 * GetToolsDisplay. A tool's key is its position in filteredToolEntries, so that list, shared by
 * the filtering, drag and tooltip lookups, must be rebuilt before keys from the view are resolved.
 * On web screens, a one-second timer counts visible time in static state and may start a help-box
 * guided tour, after which the help box setting is turned off.
 */
using TelemetryEvents = BridaNia.Telemetry.TelemetryEvents;
namespace ServiceStudio.Presenter
{
    using BridaNia.MetaModel.Enumerations;
    using BridaNia.Model.PackageManager;
    using BridaNia.RuntimeCommon;
    using BridaNia.ServiceStudio.JSAutoCompleteService;
    using BridaNia.ServiceStudio.ShortcutKeys;
    using BridaNia.Telemetry;
    using ServiceStudio.AI;
    using ServiceStudio.BuiltInBehaviors.Providers;
    using ServiceStudio.Commands;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.NewRuntime;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.PluginAPI;
    using ServiceStudio.PluginAPI.GuidedTour;
    using ServiceStudio.PluginAPI.ToolEntries;
    using ServiceStudio.View;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using NRNodes = ServiceStudio.Model.NRNodes;
    using Nodes = ServiceStudio.Model.Nodes;
    using Timer = System.Threading.Timer;
    using ReferenceWebBlock = ServiceStudio.Model.NewRuntime.ReferenceWebBlock;

    [Common.FeatureManagement.ExperimentAttribute("f8e6de85-76a5-5d11-9291-dad0a67489ee")]
    public class ToolsPresenter : AbstractPresenter, IToolsPresenter, IPendingStateProvider
    {
        private readonly IToolsView view;
        private bool visible;
        private bool isSearchMode;
        private const string SearchInOtherModulesToggle = "Toolbox_SearchInOtherModules";
        /// <summary>
        /// Pairs each entry with the Tool built for it, in display order. The position in this list
        /// is the tool's key, so indexes sent back by the view resolve against the list from the
        /// latest unfiltered build.
        /// </summary>
        private IEnumerable<(ToolEntry entry, Tool tool)> filteredToolEntries = new List<(ToolEntry, Tool)>();
        private AbstractObject @object;
        private const int NAVIGATION_CATEGORY = 1;
        private const int WIDGETS_CATEGORY = 5;
        /// <summary>
        /// Counts qualifying seconds. Being static, it is shared by every instance. It returns to
        /// zero when the tour check fires or when ResetHelpBoxExperimentTimer is called.
        /// </summary>
        private static int guidedTourTimer = 0;
        /// <summary>
        /// Serializes the check-and-start of the guided tour between timer callbacks, which run on
        /// thread-pool threads.
        /// </summary>
        private static Mutex mut = new Mutex();

        /// <summary>
        /// Wires the view callbacks before the view loads, and starts hidden until an object is
        /// set. It also subscribes to static events, which keep this presenter reachable until
        /// Dispose unsubscribes.
        /// </summary>
        public ToolsPresenter(string id, IPresenter parentPresenter, IToolsView view) : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            this.view = view;
            view.GetTools += this.GetToolsDisplay;
            view.DragSourceRequested += this.GetDragSourceWithToolIndex;
            // The collapsed state starts as the inverse of the persisted ToolbarExpanded setting;
            // later changes arrive through ToolbarExpanded_PropertyChanged.
            view.IsCollapsed = !UserSettings.Settings.Instance.ToolbarExpanded;
            view.SearchInputShortcut = ShortcutKeysMappings.Current.SearchInTheToolboxShortcutKey.GetDescription();
            view.SearchOtherModules += this.OnSearchInOtherModules;
            view.TooltipRequested += this.CreateViewTooltipData;
            view.ViewFocused += this.OnViewFocused;

            view.SetVisibility(false);

            AutoRegistryType.Loader.OnNewTypesDiscovered += this.RefreshTools;
            PluginProvider.TemplatesUpdated += this.RefreshTools;

            UserSettings.Settings.Instance.PropertyChanged += this.ToolbarExpanded_PropertyChanged;
            view.Load();
        }

        /// <summary>
        /// Records a telemetry event with the value the view passes, then opens the other-modules
        /// search dialog with that same value and the reference web block kind.
        /// </summary>
        private void OnSearchInOtherModules(string visible)
        {
            global::ServiceStudio.Telemetry.Data.TelemetryParameters parameters = new();
            parameters.Add(TelemetryTags.EventData.Fields.SearchInOtherModules, visible);
            global::ServiceStudio.Telemetry.SSTelemetry.Statistics.Generic(TelemetryEvents.Search.SearchInOtherModulesEvent, parameters);

            SearchInOtherModulesDialog.Show(this.Aggregator, visible, AbstractReferenceWebBlockKind<ReferenceWebBlock.Kind>.Instance);
        }

        /// <summary>
        /// The object whose tools are shown.
        /// </summary>
        public AbstractObject Object
        {
            get
            {
                return this.@object;
            }

            set
            {
                // Only a real change refreshes, so assigning the same object again neither
                // rebuilds the entries nor repeats the help box check.
                if (this.@object != value)
                {
                    this.@object = value;
                    this.RefreshTools();
                }
            }
        }

        /// <summary>
        /// Determines whether the toolbar should be visible.
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.view.SetVisibility(this.visible);
                }
            }
        }

        public override bool ReadOnlyMode
        {
            get
            {
                return base.ReadOnlyMode;
            }

            set
            {
                // Compares against the base value so that the view is notified only on an actual
                // change.
                if (ReadOnlyMode != value)
                {
                    base.ReadOnlyMode = value;
                    this.view.SetReadOnly(value);
                }
            }
        }

        public override void Dispose()
        {
            AutoRegistryType.Loader.OnNewTypesDiscovered -= this.RefreshTools;
            PluginProvider.TemplatesUpdated -= this.RefreshTools;
            UserSettings.Settings.Instance.PropertyChanged -= this.ToolbarExpanded_PropertyChanged;

            base.Dispose();
        }

        /// <summary>
        /// Returns the list of all the tools, remembering them for later filtering.
        /// </summary>
        private Tool[] GetFilteredTools()
        {
            List<(ToolEntry entry, Tool tool)> customToolOrderEntries = new List<(ToolEntry, Tool)>();
            List<ToolEntry> moduleEntries = GetToolEntries().ToList();
            Tool[] tools = new Tool[moduleEntries.Count()];

            for (var i = 0; i < moduleEntries.Count; i++)
            {
                var item = moduleEntries.ElementAt(i);
                string itemKey = i.ToString();
                var tool = this.CreateTool(item, itemKey);
                tools[i] = tool;
                customToolOrderEntries.Add((item, tool));
            }

            this.filteredToolEntries = customToolOrderEntries;
            return tools;
        }

        /// <summary>
        /// Filters the list remembered by the last unfiltered build instead of rebuilding it.
        /// Filtered tools therefore keep their original keys, and a drag or tooltip on a filtered
        /// tool still finds its entry.
        /// </summary>
        private Tool[] GetFilteredTools(string filter)
        {
            // Separators never match. Any other entry qualifies on a case-insensitive match
            // against its name, then its tooltip, then its kind's keywords. An entry with a null
            // name, a null tooltip and no keywords is dropped.
            static bool FilterItems(ToolEntry item, string filter)
            {
                if (item.ToolEntryKind != ToolEntry.ToolEntryKindEnum.Separator)
                {
                    var name = item.Name;
                    if (name != null && name.ContainsIgnoreCase(filter))
                    {
                        return true;
                    }

                    var toolTipText = item.ToolTip;
                    if (toolTipText != null && toolTipText.ContainsIgnoreCase(filter))
                    {
                        return true;
                    }

                    if (item.Kind?.AsAbstractObjectKind.Keywords != null)
                    {
                        return item.Kind.AsAbstractObjectKind.Keywords.ContainsIgnoreCase(filter);
                    }
                }

                return false;
            }

            // A collapsed toolbar or an empty filter returns every remembered tool, separators
            // included. Filtering removes all separators, because none of them pass FilterItems.
            if (!UserSettings.Settings.Instance.ToolbarExpanded || filter.IsEmpty())
            {
                return this.filteredToolEntries.Select(item => item.tool).ToArray();
            }
            else
            {
                return this.filteredToolEntries.Where((tuple) => FilterItems(tuple.entry, filter)).Select(item => item.tool).ToArray();
            }
        }

        private ToolsDisplay GetToolsDisplay(string filter)
        {
            // This is to avoid a null pointer exception
            if (this.Object == null)
            {
                return new ToolsDisplay
                {
                    tools = Array.Empty<Tool>(),
                    isSearchInOtherModulesVisible = false
                };
            }

            Tool[] toolArray;
            // A null or empty filter leaves search mode and rebuilds the entry list. A non-empty
            // filter logs the token and then filters the existing list.
            if (string.IsNullOrEmpty(filter))
            {
                this.isSearchMode = false;
                toolArray = this.GetFilteredTools();
            }
            else
            {
                this.isSearchMode = true;

                OnSearchExpVariant(filter);

                toolArray = this.GetFilteredTools(filter);
            }

            // The other-modules search option appears only for web content objects, and only when
            // the feature flag is on.
            return new ToolsDisplay { tools = toolArray,
                isSearchInOtherModulesVisible = this.@object is IWebContentNode && Common.FeatureManagement.FeaturesProvider.Values.PGE_SearchOtherModulesFromToolPanel
            };
        }

        private ToolEntry CreateToolEntryForPlugin(IToolEntry item)
        {
            string toolTip = "[plugin] " + item.Name + Environment.NewLine + item.Description;

            // Plugin entries carry the current object and a null order.
            return new ToolEntry(new PluginToolEntry(item), toolTip, this.@object, null);
        }

        private IEnumerable<IToolEntry> GetPluginToolEntries()
        {
            // Plugin failures are swallowed and yield an empty sequence, so the toolbox still
            // builds without plugin entries.
            return Safe.Function(() => PluginProvider.GetPluginToolEntries(Runtime.Instance.GetPluginWorkspace(Aggregator)))
                .OnError(ex => Enumerable.Empty<IToolEntry>())
                .ExecuteWithSilentErrorHandling(nameof(GetPluginToolEntries), ExceptionType.Plugins);
        }

        private IDraggableObject GetDragSourceWithToolIndex(string idx)
        {
            // The key is parsed as an index into the current list. An index past the end gives a
            // default tuple with a null entry, so null is returned. A non-numeric key makes
            // int.Parse throw.
            var (toolEntry, _) = this.filteredToolEntries.ElementAtOrDefault(int.Parse(idx));
            if (toolEntry != null)
            {
                return toolEntry.DraggableObject;
            }

            return null;
        }

        protected override IDraggableObject GetDraggableSourceOverride(IDraggableObject draggableObject)
        {
            bool IsInsideScreenOrClientSideContext() => this.Object.IsInsideScreenOrClientSideContext();
            // Short-circuiting ensures the local function runs only after Object is checked for
            // null. Inside a screen or client-side context, a draggable kind is replaced by a
            // generic one carrying its display name and its icon for the current object; otherwise
            // the result is null.
            if (this.Object != null && draggableObject is IDraggableKind draggableKind && IsInsideScreenOrClientSideContext())
            {
                return new GenericDraggableKind(draggableKind.DisplayName, draggableKind.GetIconForObject(this.Object));
            }

            return null;
        }

        private Tool CreateTool(ToolEntry toolEntry, string key)
        {
            // Separators get no tooltip provider, an empty icon and a null tooltip. Other tools
            // use their key as the tooltip, which the view sends back to
            // CreateViewTooltipData(string) to fetch the real content.
            bool toolIsSeparator = ToolEntryUtils.IsSeparator(toolEntry.ToolEntryKind);
            if (!toolIsSeparator)
            {
                ToolEntryTooltipExtensions.SetTooltipProvider(toolEntry, this.CreateTooltipProvider(toolEntry));
            }

            var tool = new Tool
            {
                key = key,
                name = toolEntry.Name,
                icon = toolIsSeparator ? PresenterExtensions.EmptyViewIcon : toolEntry.Icon.ConvertToViewIcon(toolEntry.DraggableObject, this.view),
                tooltip = toolIsSeparator ? null : key,
                isSeparator = toolIsSeparator,
            };

            return tool;
        }

        private void ToolbarExpanded_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the ToolbarExpanded property reacts. The view flips its own collapse state
            // rather than reading the setting.
            if (e.PropertyName == nameof(UserSettings.Settings.ToolbarExpanded))
            {
                this.view.ToggleCollapse();
            }
        }

        /// <summary>
        /// Resolves the key the same way the drag lookup does, then runs the provider that
        /// CreateTool stored on the entry. It returns null for an out-of-range index or a missing
        /// provider, as with separators.
        /// </summary>
        private ViewTooltipData? CreateViewTooltipData(string key)
        {
            var (toolEntry, _) = this.filteredToolEntries.ElementAtOrDefault(int.Parse(key));
            if (toolEntry == null)
            {
                return null;
            }

            var tooltipProvider = ToolEntryTooltipExtensions.GetTooltipProvider(toolEntry);
            if (tooltipProvider == null)
            {
                return null;
            }

            return tooltipProvider.Invoke();
        }

        private void OnViewFocused()
        {
            // Since the view can be refocused after the tools lose focus,
            // we need to send a null element to the aggregator to ensure the properties view disappears.
            this.Aggregator.HandleChildEditorActivation(null, false);
        }

        // Refreshing tools consists of 2 steps:
        // Check if tools are visible
        // Refresh tools and toolbox
        private void RefreshTools()
        {
            // With no object, or on an entity diagram, the toolbox becomes read-only and hidden,
            // and the help box check is skipped.
            if (this.@object == null || this.@object is EntityDiagram)
            {
                this.ReadOnlyMode = true;
                this.Visible = false;
                return;
            }

            // This enumeration is separate from the one the view triggers through GetToolsDisplay.
            // It only stores, keyed by draggable object, each non-separator icon that has binary
            // data.
            this.GetToolEntries().Where(toolEntry => !ToolEntryUtils.IsSeparator(toolEntry.ToolEntryKind) && toolEntry?.Icon.Binary != null)
                                 .Apply(toolEntry => this.view.SaveInBinaryStore(toolEntry.DraggableObject, toolEntry.Icon));
            this.Visible = true;

            this.view.RefreshTools();

            this.ShowCustomizationBoxIfNeeded();
        }

        /// <summary>
        /// Expands the Toolbar (if it's not expanded yet) and gives focus to the search input.
        /// </summary>
        public void ExpandAndSearch()
        {
            // Expanding only when collapsed fires the settings PropertyChanged handler, which
            // makes the view toggle its collapse.
            if (!UserSettings.Settings.Instance.ToolbarExpanded)
            {
                UserSettings.Settings.Instance.ToolbarExpanded = !UserSettings.Settings.Instance.ToolbarExpanded;
            }

            this.view.Activate();
            this.view.FocusSearchInput();
        }

        /// <summary>
        /// Mirrors the widgets cache's generation value and is rewritten for each widget that
        /// GetToolEntriesSlow yields.
        /// </summary>
        private int toolsListOrderInterWidgetCategories = 0;

        /// <summary>
        /// Gets the list of draggable tools for the current object being viewed.
        /// </summary>
        private IEnumerable<ToolEntry> GetToolEntriesSlow()
        {
            IEnumerable<IToolEntry> pluginToolEntries = Enumerable.Empty<IToolEntry>();

            if (this.@object is IWebContentNode && Common.FeatureManagement.FeaturesProvider.Values.PGE_StartFromAppUseCase &&
                this.@object.OwnerESpace.ESpaceType.IsOneOf(SegmentationKind.CrossDevice, SegmentationKind.Mobile))
            {
                pluginToolEntries = this.GetPluginToolEntries();

                // The Suggestions and Others headers appear only when at least one suggestion
                // plugin exists.
                var pluginsNotForObject = pluginToolEntries.Where(pluginEntry => pluginEntry.IsSuggestion).ToList();

                if (!pluginsNotForObject.IsNullOrEmpty())
                {
                    yield return new ToolEntry(ToolEntry.ToolEntryKindEnum.CATEGORY, ServiceStudio.Properties.Resources.TypeToolsCategory_Suggestions);
                    foreach (var item in pluginsNotForObject)
                    {
                        yield return this.CreateToolEntryForPlugin(item);
                    }

                    yield return ToolEntry.Separator;

                    yield return new ToolEntry(ToolEntry.ToolEntryKindEnum.CATEGORY, ServiceStudio.Properties.Resources.TypeToolsCategory_Others);
                }
            }

            List<IDraggableKind> draggableKinds = ToolsProvider.GetAllObjectDraggableKinds(this.@object).ToList();

            // Objects with a custom order rearrange the list in place before any kind entry is
            // yielded.
            if (@object is IObjectWithCustomToolOrder customizeTools)
            {
                customizeTools.CustomizeToolsOrder(draggableKinds, draggableKind => draggableKind.AsAbstractObjectKind);
            }

            foreach (var item in draggableKinds)
            {
                yield return new ToolEntry(item, item.GetToolTipForTools(this.Object), this.Object, item.Order);
            }

            if (ModelFeatures.ModelFeatures.ReactiveEmail.CanBeUsedInServiceStudio(this.Aggregator) && this.@object is NRNodes.EmailScreen)
            {
                yield break;
            }

            if (this.@object is IWebContentNode)
            {
                // Because parent starts as null, the first widget also gets a leading separator,
                // unless its own parent is null.
                AbstractObject parent = null; // This is to know when the category changes in the foreach

                foreach (AbstractObject item in this.@object.OwnerESpace.WidgetsToolbarCache.OrderedObjectsForToolbar)
                {
                    if (parent != item.GetParent()) // Put separator
                    {
                        yield return ToolEntry.Separator;
                    }

                    // To mirror the behaviour of the cache
                    this.toolsListOrderInterWidgetCategories = this.@object.OwnerESpace.WidgetsToolbarCache.OrderedObjectsForToolbarGeneration;

                    parent = item.GetParent();
                    string iconName = item.Name.ToLabel();
                    // Every cached widget must implement IObjectWithDescription, or this cast
                    // throws during enumeration.
                    string iconTooltip = ((IObjectWithDescription)item).CompleteDescription;
                    string iconToolTip = PresenterExtensions.GetToolTipForTools(iconName, iconTooltip);
                    yield return new ToolEntry(item, iconToolTip, iconName, item.Icon);
                }

                if (Common.FeatureManagement.FeaturesProvider.Values.PGE_StartFromAppUseCase)
                {
                    // pluginToolEntries stays empty when the first block did not run, for instance
                    // in a module that is neither cross-device nor mobile, so no plugin entries
                    // follow then.
                    var pluginsForObject = pluginToolEntries!.Where(pluginEntry => pluginEntry.IsSuggestion == false);

                    if (!pluginsForObject.IsNullOrEmpty())
                    {
                        yield return ToolEntry.Separator;
                        foreach (var item in pluginsForObject)
                        {
                            yield return this.CreateToolEntryForPlugin(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of draggable tools for the current object being viewed. Also adds lists separators.
        /// </summary>
        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        public IEnumerable<ToolEntry> GetToolEntries()
        {
            ToolEntry entryPrevious = null;
            foreach (var entry in this.GetToolEntriesSlow())
            {
                if (entryPrevious is not null && !ToolEntryUtils.IsSeparator(entryPrevious.ToolEntryKind) && !ToolEntryUtils.IsSeparator(entry.ToolEntryKind) &&
                    entryPrevious.Order.GroupOrder != entry.Order.GroupOrder)
                {
                    yield return ToolEntry.Separator;
                }

                yield return entry;
                entryPrevious = entry;
            }
        }

        /// <summary>
        /// Clears the cached plugin entries in the plugin workspace, ignoring any error.
        /// </summary>
        public void CleanupToolEntriesCache() => this.CleanupPluginToolEntries();

        private void CleanupPluginToolEntries()
        {
            Safe.Action(() => PluginProvider.CleanupPluginToolEntries(Runtime.Instance.GetPluginWorkspace(this.Aggregator)))
                .OnError(ex => { })
                .ExecuteWithSilentErrorHandling(nameof(CleanupToolEntriesCache), ExceptionType.Plugins);
        }

        /// <summary>
        /// Reports visibility, the view's collapsed state and search mode as strings. With a null
        /// view, the negated nullable has no value and its ToString gives an empty string.
        /// </summary>
        DiagnosticsInfo IPendingStateProvider.CreatePendingState()
        {
            return new DiagnosticsInfo
            {
                Name = TelemetryEvents.FirstTime.NumberFirstTime,
                Properties = new Dictionary<string, string>
                {
                    { TelemetryTags.EventData.Fields.IsCollapsed, this.visible.ToString()},
                    { TelemetryTags.EventData.Fields.IsExpanded, (!this.view?.IsCollapsed).ToString()},
                    { TelemetryTags.EventData.Fields.IsSearchMode, this.isSearchMode.ToString()}
                }
            };
        }

        /// <summary>
        /// The toolbox search shortcut clears the search text and is marked handled here. Any other
        /// key falls through to the base handling.
        /// </summary>
        internal override bool InnerOnKeyPressed(BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey key, bool checkParent)
        {
            switch (key)
            {
                case BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey.SearchInTheToolbox:
                    this.view.ClearSearchValue();
                    return true;
                default:
                    return base.InnerOnKeyPressed(key, checkParent);
            }
        }

        /// <summary>
        /// Logs the filter token on every filtered GetToolsDisplay call, so each keystroke with
        /// non-empty text produces an event.
        /// </summary>
        private static void OnSearchExpVariant(string tokenFilter)
        {
            global::ServiceStudio.Telemetry.Data.TelemetryParameters parameters = new();

            parameters.Add(BridaNia.Telemetry.TelemetryTags.EventData.Fields.SearchToken, tokenFilter);

            global::ServiceStudio.Telemetry.SSTelemetry.Statistics.Generic(BridaNia.Telemetry.TelemetryEvents.SearchExp.SearchTokenChange, parameters);
        }

        /// <summary>
        /// The closure captures the entry, so the tooltip content is built from its description
        /// each time it is requested.
        /// </summary>
        private Func<ViewTooltipData> CreateTooltipProvider(ToolEntry toolEntry)
        {
            return () => this.CreateViewTooltipData(toolEntry);
        }

        /// <summary>
        /// Builds two HTML blocks: the name, marked not for translation, and the cleaned
        /// description preceded by a bold heading paragraph.
        /// </summary>
        private ViewTooltipData CreateViewTooltipData(ToolEntry toolEntry)
        {
            const string descriptionP = "<p><b>Description</b>";

            var description = this.GetToolEntryDescription(toolEntry);

            return new ViewTooltipData
            {
                blocks = new[]
                {
                    new ViewTooltipBlock
                    {
                        type = ViewTooltipBlockType.HTML,
                        value = toolEntry.Name,
                        attributes = new[] { ViewTooltipAttribute.NotForTranslation },
                    },
                    new ViewTooltipBlock
                    {
                        type = ViewTooltipBlockType.HTML,
                        value = descriptionP + description.FixDescription(),
                    },
                },
            };
        }

        /// <summary>
        /// Custom draggable kinds supply their own text. Other kinds use the kind's description,
        /// and the data set kind formats it with a storage label chosen by whether the object is
        /// client side. Non-kind entries on web content use the widget's full description; anything
        /// else gets an empty string.
        /// </summary>
        private string GetToolEntryDescription(ToolEntry toolEntry)
        {
            if (toolEntry.Kind is IDraggableKind draggableKind)
            {
                if (draggableKind is CustomObjectDraggableKind customDraggableKind)
                {
                    return customDraggableKind.Description;
                }

                var description = draggableKind.AsAbstractObjectKind.GetDescription();
                if (draggableKind == Nodes.AbstractDataSetKind<Nodes.DataSet.Kind>.Instance)
                {
                    // chosen: the tree holds no value for this (the client-side and server-side labels)
                    description = description.F(this.Object.IsInsideClientSide ? "Local Storage" : "Database");
                }

                return description;
            }

            if (this.@object is IWebContentNode)
            {
                return ((IObjectWithDescription)toolEntry.DraggableObject).CompleteDescription;
            }

            return string.Empty;
        }

        private DateTime LastLogin => TopLevelPresenter.ServerCommunicationsProvider.LoginInfo.LastLogin;

        /// <summary>
        /// The help box proceeds only when the feature flag and the user setting are both on, the
        /// object is a web screen of either runtime, the first-login check passes and no tour is
        /// running. The blocking timer wait is then handed to the task runner.
        /// </summary>
        private void ShowCustomizationBoxIfNeeded()
        {
            if (!Common.FeatureManagement.FeaturesProvider.Values.PGE_HelpBox)
            {
                return;
            }

            if (!UserSettings.Settings.Instance.IsHelpBoxEnabled)
            {
                return;
            }

            if (this.Object is NRNodes.WebScreen || this.Object is Nodes.WebScreen)
            {
                if (this.FirstLoginRecentlyOrNull(this.LastLogin) && !this.SomeTourAlreadyRunning())
                {
                    Common.TaskRunner.TaskRunnerProvider.Instance.Run(this.ShowGuidedTourHelpBoxExperimentOrNull);
                }
            }
        }

        /// <summary>
        /// Runs once per second on a timer thread. Every exit path sets the event, which releases
        /// ShowGuidedTourHelpBoxExperimentOrNull so that it disposes the timer.
        /// </summary>
        private void OnHelpBoxGuidedTourTimerTick(object activationTimer)
        {
            AutoResetEvent autoEvent = (AutoResetEvent)activationTimer;
            void RemoveTimerAndReturn()
            {
                autoEvent.Set();
            }

            if (!UserSettings.Settings.Instance.IsHelpBoxEnabled || TopLevelPresenter is null)
            {
                RemoveTimerAndReturn();
                return;
            }

            var ownerAggregator = TopLevelPresenter.GetOwnerAggregatorWindow();
            if (ownerAggregator is null)
            {
                RemoveTimerAndReturn();
                return;
            }

            // A non-positive activation time disables the tour and stops the timer.
            var searchTime = Common.FeatureManagement.FeaturesProvider.Values.PGE_HelpBox_ActivationTime_Seconds;
            if (searchTime <= 0)
            {
                RemoveTimerAndReturn();
                return;
            }

            var currentTopPresenter = ownerAggregator.SelectedTopLevelPresenter;
            // A second counts only while the toolbox is visible on a web screen and this
            // presenter's top-level presenter is the selected one with a module. The count is
            // static, so it carries over between presenters until reset.
            if (Visible && (this.@object is NRNodes.WebScreen || this.@object is Nodes.WebScreen) &&
                ((ICommandTarget)currentTopPresenter).OwnerESpace != null && TopLevelPresenter.Id == currentTopPresenter.Id)
            {
                ToolsPresenter.guidedTourTimer++;
            }

            // The check uses equality. With an activation time of 30, it fires on the tick where
            // the count reaches 30; the counter then returns to 0 and the timer is released
            // whether or not a tour started.
            if (ToolsPresenter.guidedTourTimer == searchTime)
            {
                // The running-tour check is repeated under the mutex because another tour may have
                // started since ShowCustomizationBoxIfNeeded checked.
                mut.WaitOne();
                if (!SomeTourAlreadyRunning())
                {
                    GuidedTourControllerWrapper.Instance.StartGuidedTour(TopLevelPresenter, GuidedTourType.HelpBoxActivation, null);
                    UpdateSettingsToDisableHelpBox();
                }

                ToolsPresenter.guidedTourTimer = 0;
                mut.ReleaseMutex();
                RemoveTimerAndReturn();
            }
        }

        /// <summary>
        /// Returns true when a first-login date is stored and the last login is less than five days
        /// after it. A first login on day 0 with a last login on day 4 gives true, while day 5
        /// gives false. No stored date gives false.
        /// </summary>
        private bool FirstLoginRecentlyOrNull(DateTime lastLogin)
        {
            if (UserSettings.Settings.Instance.FirstLoginDate is DateTime firstLogin && (lastLogin - firstLogin) < TimeSpan.FromDays(5))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks each GuidedTourType value and stops at the first one found running.
        /// </summary>
        private bool SomeTourAlreadyRunning()
        {
            foreach (GuidedTourType type in Enum.GetValues(typeof(GuidedTourType)))
            {
                if (GuidedTourControllerWrapper.Instance.IsGuidedTourRunning(type))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turning the setting off and saving it makes later checks in ShowCustomizationBoxIfNeeded
        /// and the timer tick bail out.
        /// </summary>
        private static void UpdateSettingsToDisableHelpBox()
        {
            UserSettings.Settings.Instance.IsHelpBoxEnabled = false;
            UserSettings.Settings.Instance.Save(true);
        }

        /// <summary>
        /// Clears the shared static counter, so a later timer starts counting from zero.
        /// </summary>
        public static void ResetHelpBoxExperimentTimer()
        {
            guidedTourTimer = 0;
        }

        /// <summary>
        /// Blocks the task-runner thread until a tick sets the event. The first tick fires
        /// immediately and then once per second, and the timer is disposed after release.
        /// </summary>
        private void ShowGuidedTourHelpBoxExperimentOrNull()
        {
            var autoEvent = new AutoResetEvent(false);
            var helpBoxActivationTimer = new Timer(OnHelpBoxGuidedTourTimerTick, autoEvent, TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1));
            autoEvent.WaitOne();
            helpBoxActivationTimer.Dispose();
        }
    }
}
