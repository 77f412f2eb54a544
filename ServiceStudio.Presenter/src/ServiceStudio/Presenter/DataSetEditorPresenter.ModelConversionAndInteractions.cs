/*
 * Converts the data table's model parts (filters, joins, sorts and sources) into their DS view
 * objects for the data set editor. It also builds the context-menu interaction groups offered for
 * an attribute column, derives error state and merge decorations, and queues the preview query
 * that fills the table. Each conversion passes the model object and a creation callback to
 * GetOrLoadObject. Interaction groups are appended to one shared list, so the menu's section order
 * follows the order of calls in GetAllowedInteractionGroups. RefreshDataTable picks a record count
 * and queues a plain or grouped load whose closures receive the rows, and HandlePreviewResult ends
 * the loading state once an Ok outcome arrives and no work is queued.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.View;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, ICommandTarget, IPendingStateProvider
    {
        /// <summary>
        /// Creates the list of filters that exist in the Data Table.
        /// </summary>
        private IEnumerable<DSFilter> GetFilters(DataTable dataTable)
        {
            // Filters from every CombineSources operation are flattened in operation order.
            // OrderBy on a bool puts non-group filters (false) before group filters (true), and
            // because OrderBy is stable each set keeps its original order.
            return dataTable.TableOperations.OfType<CombineSources>().SelectMany(c => c.Filters).Select(ToFilter).OrderBy(f => f.isGroupFilter);
        }

        /// <summary>
        /// The JoinBuilder carries the presenter, table and converted data sources, so BuildJoin
        /// can be passed as a method group. The LINQ query is lazy and only runs when the caller
        /// enumerates it.
        /// </summary>
        private IEnumerable<DSJoin> GetJoins(DataTable dataTable, IEnumerable<DSDataSource> dsDataSources)
        {
            JoinBuilder joinBuilder = new JoinBuilder { Presenter = this, Table = dataTable, DataSources = dsDataSources };
            return joinBuilder.Table.TableOperations.OfType<CombineSources>().SelectMany(c => c.Joins).Select(joinBuilder.BuildJoin);
        }

        /// <summary>
        /// Creates the list of sorts that exist in the Data Table.
        /// </summary>
        private IEnumerable<DSSort> GetSorts(DataTable dataTable)
        {
            // Same flattening as GetFilters. Non-group sorts come first, then group sorts, and the
            // relative order within each set is preserved.
            return dataTable.TableOperations.OfType<CombineSources>().SelectMany(c => c.Sorts).Select(ToSort).OrderBy(s => s.isGroupSort);
        }

        /// <summary>
        /// Converts a data source into a DS Data Source
        /// </summary>
        /// <param name="dataSource">Data Source to be converted</param>
        /// <returns>DSDataSource</returns>
        private DSDataSource ToDataSource(DataSource dataSource)
        {
            // CreateDataSource is the factory handed to GetOrLoadObject for plain data sources.
            return GetOrLoadObject<DataSource, DSDataSource>(dataSource, CreateDataSource);
        }
        /// <summary>
        /// Converts a data source into a DS Data Source
        /// </summary>
        /// <param name="addSource">Data Source to be converted</param>
        /// <returns>DSDataSource</returns>
        private DSDataSource ToDataSourceFromAddSource(AddSource addSource)
        {
            // AddSource items use CreateCombineSource as the factory, yet yield the same
            // DSDataSource type as ToDataSource.
            return GetOrLoadObject<AddSource, DSDataSource>(addSource, CreateCombineSource);
        }

        /// <summary>
        ///     Converts a Filter into a DSFilter
        /// </summary>
        /// <param name="filter">Filter to be converted</param>
        /// <returns>DSFilter</returns>
        private DSFilter ToFilter(Filter filter)
        {
            return GetOrLoadObject<Filter, DSFilter>(filter, CreateFilter);
        }

        /// <summary>
        /// Converts a AttributeSort into a DSSort
        /// </summary>
        /// <param name="attribSort">AttributeSort to be converted</param>
        /// <returns>DSSort</returns>
        private DSSort ToSort(AttributeSort attribSort)
        {
            return GetOrLoadObject<AttributeSort, DSSort>(attribSort, CreateSort);
        }

        /// <summary>
        /// Converts a JoinConditions into a Joins
        /// </summary>
        /// <param name="dataTable">DataTable in model to be converted</param>
        /// <param name="joinCondition">JoinCondition to be converted</param>
        /// <param name="dsDataSources">Data sources to be converted</param>
        /// <returns>DSJoin</returns>
        private DSJoin ToJoin(DataTable dataTable, JoinCondition joinCondition, IEnumerable<DSDataSource> dsDataSources)
        {
            // The context bundles the data sources and the presenter so that its BuildJoin can
            // serve as the creation callback.
            DataSourceContext context = new DataSourceContext { DataSources = dsDataSources, Presenter = this };
            return GetOrLoadObject<JoinCondition, DSJoin>(joinCondition, context.BuildJoin);
        }

        private DSDataSourceKind GetDataSourceKind(AddSource addSource)
        {
            // An AbstractEntity or any subclass gives Entity. Any other source, including a null
            // Source, falls through to Query.
            if (addSource.Source is AbstractEntity)
            {
                return DSDataSourceKind.Entity;
            }

            return DSDataSourceKind.Query;
        }

        private void LoadStaticFilterInformation(AttributeState convertedValues, AttributeReference attrReference, AbstractEntity dataSource)
        {
            // Copies the records and filter of an existing static filter for this attribute into
            // the state. When none exists, the state is left unchanged.
            Filter.StaticFilterInformation existingStaticFilter = attrReference.GetExistingStaticFilterInformation(dataSource);

            if (existingStaticFilter != null)
            {
                convertedValues.SelectedRecords = existingStaticFilter.FilteredValues;
                convertedValues.Filter = existingStaticFilter.Filter;
            }
        }
        /// <summary>
        /// Groups are added in this order: attribute and aggregation groups (only outside a local
        /// group-by and not for view entity data), then property, filter-by-values, default (when
        /// editing data is unavailable), rename/description (when not view entity data), delete
        /// (for group-by, aggregate or calculated attributes), refresh preview, and finally help
        /// (when guided assistance is available).
        /// </summary>
        private IList<DSAllowedInteractionGroup> GetAllowedInteractionGroups(AttributeReference attrReference, AttributeState convertedValues)
        {
            ESpace espace = dataSet.OwnerESpace;
            AbstractType type = attrReference.Type;
            bool isViewEntityData = IsViewEntityData;
            List<DSAllowedInteractionGroup> interactionGroups = new List<DSAllowedInteractionGroup>();
            IParent<AttributeReference> parent = attrReference.Parent;

            // The parent must implement IImportTarget or the cast throws. Attribute and
            // aggregation options are hidden when the enclosing operation has a local group-by, or
            // when viewing entity data.
            if (((IImportTarget)parent).Object.FindParentOrSelf<ITableOperation>().TryGetLocalScopeGroupByOperation() == null && !isViewEntityData)
            {
                AddAttributeInteractions(attrReference, espace, interactionGroups);
                AddAggregationInteractions(type, interactionGroups);
            }

            // Computed once and shared by the property group and the filter-by-values group.
            bool canEditData = CanEditData();
            AddPropertyInteractions(attrReference, type, convertedValues, espace, interactionGroups, canEditData);
            // The two labels pair by position with the two kinds: multiple select first, then
            // single select.
            AddInteractionGroup(interactionGroups, new[] { Resources.FilterByValuesInteractionMultipleSelect, Resources.FilterByValuesInteractionSingleSelect }, new[] { InteractionKind.FilterByValuesMultipleSelect, InteractionKind.FilterByValuesSingleSelect }, canEditData);
            if (!IsEditDataAvailableForCurrentEntity())
            {
                AddDefaultInteractions(interactionGroups);
            }

            if (!isViewEntityData)
            {
                AddFilterInteractions(interactionGroups, parent is CalculatedAttribute);
            }

            // Delete appears only for these three attribute kinds, never for a plain attribute
            // reference.
            if (parent is GroupByAttribute || parent is AggregateAttribute || parent is CalculatedAttribute)
            {
                AddInteractionGroup(interactionGroups, new[] { Resources.DeleteInteraction }, new[] { InteractionKind.Delete }, false);
            }

            // Refresh is added in every case. Help, when available, is appended after it as the
            // last group.
            AddRefreshPreviewInteraction(interactionGroups);
            if (TopLevelPresenter.GuidedAssistanceProvider.IsAvailable())
            {
                AddPreviewDataInteraction(interactionGroups);
            }

            return interactionGroups;
        }

        private void AddRefreshPreviewInteraction(List<DSAllowedInteractionGroup> interactionGroups)
        {
            AddInteractionGroup(interactionGroups, new[] { GetRefreshPreviewLabel() }, new[] { InteractionKind.RefreshPreviewData }, false);
        }

        /// <summary>
        ///     Gets the refresh preview data interaction label.
        /// </summary>
        /// <returns>
        ///     "Refresh Preview Data" localized string with the current shortcut key coded at the end.
        /// </returns>
        private static string GetRefreshPreviewLabel()
        {
            // The shortcut description is read from the current mappings each time the menu is
            // built, so a changed shortcut shows on the next build. The closing parenthesis is
            // appended here.
            return Resources.RefreshPreviewDataInteraction + ShortcutKeysMappings.Current.RefreshPreviewDataShortcutKey.GetDescription() + ")";
        }

        private void AddPreviewDataInteraction(List<DSAllowedInteractionGroup> interactionGroups)
        {
            // Help title and key prompt are joined with a single space.
            string helpDescription = GuidedAssistanceProvider2.GetHelpTitle + " " + Resources.PressKeyToOpen;
            AddInteractionGroup(interactionGroups, new[] { helpDescription }, new[] { InteractionKind.Help }, false);
        }

        /// <summary>
        /// For a static entity's label attribute, the group is titled with UseInContext and holds
        /// one interaction per static record, added through builder.AddInteraction. Otherwise the
        /// group holds a single group-by or key interaction. The builder shares disableAll and the
        /// selection with AddInteraction.
        /// </summary>
        private void AddPropertyInteractions(AttributeReference attrReference, AbstractType type, AttributeState convertedValues, ESpace espace, List<DSAllowedInteractionGroup> interactionGroups, bool isDisabled)
        {
            InteractionBuilder builder = new InteractionBuilder { disableAll = isDisabled, selection = convertedValues };
            DSAllowedInteractionGroup interactionGroup = new DSAllowedInteractionGroup();
            builder.interactions = new List<DSAllowedInteraction>();
            bool hasStaticFilterMenu = false;
            if (attrReference.NameProvider is AbstractEntityAttribute entityAttributeName)
            {
                AbstractEntity entity = entityAttributeName.GetParent();
                // The static-record menu applies only when the attribute is the entity's label
                // attribute. Other attributes of a static entity get the group-by/key entry
                // instead.
                if (entity.IsStaticEntity && entity.GetLabel() == entityAttributeName)
                {
                    interactionGroup.displayName = Resources.UseInContext;
                    hasStaticFilterMenu = true;
                    entity.GetStaticRecords().Apply(builder.AddInteraction);
                }
            }

            if (!hasStaticFilterMenu)
            {
                DSAllowedInteraction interaction = default;
                // The choice depends on whether a local group-by exists: if it does, the entry is
                // UseInGroupBy; otherwise it is UseInKey.
                if (attrReference.FindParent<ITableOperation>().TryGetLocalScopeGroupByOperation() != null)
                {
                    interaction.displayName = Resources.UseInGroupByWithDots;
                    interaction.interactionType = DSInteractionKind.UseInGroupBy;
                }
                else
                {
                    interaction.displayName = Resources.UseInKeyWithDots;
                    interaction.interactionType = DSInteractionKind.UseInKey;
                }

                interaction.multipleSelection = false;
                // The disabled flag follows builder.disableAll, which is the isDisabled argument.
                interaction.isDisabled = builder.disableAll;
                builder.interactions.Add(interaction);
            }

            // The group is added even when its list is empty, for example a static entity with no
            // records.
            interactionGroup.allowedInteractions = builder.interactions.ToArray();
            interactionGroups.Add(interactionGroup);
        }

        /// <summary>
        /// The group holds the convert-to-date option (when the type supports it), followed by the
        /// comparison option, which allows multiple selection.
        /// </summary>
        private void AddAttributeInteractions(AttributeReference attrReference, ESpace espace, IList<DSAllowedInteractionGroup> interactionGroups)
        {
            DSAllowedInteractionGroup interactionGroup = new DSAllowedInteractionGroup();
            List<DSAllowedInteraction> interactions = new List<DSAllowedInteraction>();
            AddTypeInteraction(attrReference.Type, espace, interactions);
            // Single selection shows the attribute name passed through WrapAsDeleteLabel. Multiple
            // selection uses its own fixed label.
            interactions.Add(new DSAllowedInteraction
            {
                displayName = WrapAsDeleteLabel(attrReference.Name),
                multipleSelectionDisplayName = Resources.UseMultipleInComparison,
                interactionType = DSInteractionKind.UseInComparison,
                multipleSelection = true
            });
            interactionGroup.allowedInteractions = interactions.ToArray();

            interactionGroups.Add(interactionGroup);
        }

        /// <summary>
        /// Adds at most one interaction, and nothing when IsSupportedInteractionType rejects the
        /// type.
        /// </summary>
        private void AddTypeInteraction(AbstractType attributeType, ESpace espace, IList<DSAllowedInteraction> interactions)
        {
            if (!IsSupportedInteractionType(attributeType, espace))
            {
                return;
            }

            // The label comes from StringResources by numeric id rather than from Resources.
            interactions.Add(new DSAllowedInteraction
            {
                displayName = StringResources.LookupString(6502),
                interactionType = DSInteractionKind.ConvertToDate,
                multipleSelection = false
            });
        }

        /// <summary>
        /// Walks aggregationInteractionPairs in stored order and keeps only aggregations whose
        /// SupportsArgumentType accepts the attribute type. Each InteractionKind is mapped to a
        /// DSInteractionKind. The group is added even if no aggregation qualifies.
        /// </summary>
        private void AddAggregationInteractions(AbstractType attributeType, IList<DSAllowedInteractionGroup> interactionGroups)
        {
            List<DSAllowedInteraction> interactions = new List<DSAllowedInteraction>();
            foreach (Pair<AggregationType, InteractionKind> aggregateOption in aggregationInteractionPairs)
            {
                if (!aggregateOption.First.SupportsArgumentType(attributeType))
                    continue;
                interactions.Add(new DSAllowedInteraction
                {
                    displayName = aggregateOption.First.DisplayName(),
                    interactionType = ToInteractionKind(aggregateOption.Second),
                    multipleSelection = false
                });
            }

            DSAllowedInteractionGroup interactionGroup = new DSAllowedInteractionGroup
            {
                allowedInteractions = interactions.ToArray()
            };
            interactionGroups.Add(interactionGroup);
        }

        private void AddDefaultInteractions(IList<DSAllowedInteractionGroup> interactionGroups)
        {
            // Two fixed entries, both allowing multiple selection. OpenEditor uses the same label
            // for single and multiple selection.
            DSAllowedInteractionGroup interactionGroup = new DSAllowedInteractionGroup
            {
                allowedInteractions = new DSAllowedInteraction[]
                {
                    new DSAllowedInteraction
                    {
                        displayName = Resources.ChangeType,
                        multipleSelectionDisplayName = Resources.ChangeTypeMultipleSelection,
                        interactionType = DSInteractionKind.ChangeType,
                        multipleSelection = true
                    },
                    new DSAllowedInteraction{
                        displayName = Resources.OpenEditor,
                        multipleSelectionDisplayName = Resources.OpenEditor,
                        interactionType = DSInteractionKind.OpenEditor,
                        multipleSelection = true}
                }
            };

            interactionGroups.Add(interactionGroup);
        }

        /// <summary>
        /// Rename comes first and only for calculated attributes. The description edit is always
        /// present, so the group holds one or two entries.
        /// </summary>
        private void AddFilterInteractions(List<DSAllowedInteractionGroup> interactionGroups, bool attributeIsCalculated)
        {
            DSAllowedInteractionGroup interactionGroup = new DSAllowedInteractionGroup();
            List<DSAllowedInteraction> normalInteractions = new List<DSAllowedInteraction>();

            if (attributeIsCalculated)
            {
                string renameLabel = Resources.RenameInteraction;

                DSAllowedInteraction interaction = new DSAllowedInteraction
                {
                    displayName = renameLabel,
                    interactionType = DSInteractionKind.Rename,
                    multipleSelection = false
                };

                normalInteractions.Add(interaction);
            }

            {
                // The label joins two resource strings with a space.
                DSAllowedInteraction interaction = new DSAllowedInteraction
                {
                    displayName = Resources.Edit + " " + Resources.Description,
                    interactionType = DSInteractionKind.DescriptionCommand,
                    multipleSelection = false
                };

                normalInteractions.Add(interaction);
            }

            interactionGroup.allowedInteractions = normalInteractions.ToArray();
            interactionGroups.Add(interactionGroup);
        }

        /// <summary>
        /// The Time type is rejected outright. Otherwise the type is supported when ImplicitCasting
        /// between Date and the type reports Supported, or failing that, between DateTime and the
        /// type. For example, a Time attribute returns false at the first check before any casting
        /// is tried.
        /// </summary>
        private bool IsSupportedInteractionType(AbstractType attributeType, ESpace espace)
        {
            AbstractType type = attributeType;

            if (type == BasicTypes.GetTimeType(espace))
            {
                return false;
            }

            if (AbstractType.ImplicitCasting(BasicTypes.GetDateType(espace), attributeType) != TypeCastResult.Supported)
            {
                return AbstractType.ImplicitCasting(BasicTypes.GetDateTimeType(espace), attributeType) == TypeCastResult.Supported;
            }

            return true;
        }

        /// <summary>
        /// The icon placeholder array is stored as given, or null when omitted. The message type
        /// goes through ToPreviewMessageType.
        /// </summary>
        private static DSPreviewMessage ToPreviewMessage(MessageDefinition source, IconPlaceholder[] iconPlaceholders = null)
        {
            return new DSPreviewMessage
            {
                detail = source.Detail,
                message = source.Message,
                type = ToPreviewMessageType(source.Type),
                iconPlaceholder = iconPlaceholders
            };
        }

        /// <summary>
        ///     Convert the type to the type of cell that allows the filtering of data using the provided cell.
        /// </summary>
        /// <param name="type"> Type that will be converted </param>
        private static DSCellType GetCellType(AbstractType type)
        {
            // The default label's position does not matter: it applies only when none of the three
            // type patterns match. A null type also falls to ValueFilter, since type patterns
            // never match null.
            switch (type)
            {
                default:
                    return DSCellType.ValueFilter;
                case BasicTypes.BinaryData _:
                    return DSCellType.DropDown;
                case EntityIdentifierType _:
                    return DSCellType.EntityIdentifier;
                case BasicTypes.Boolean _:
                    return DSCellType.Boolean;
            }
        }

        /// <summary>
        /// The filter instance carries the allowed types, the presenter and the accumulating state
        /// across every ApplyErrorState call. The result is whatever state it holds when the walk
        /// ends, starting from None.
        /// </summary>
        private ViewErrorState GetViewErrorState(AbstractDataSet dataSet, Type[] errorsFilter)
        {
            ErrorStateFilter errorStateFilter = new ErrorStateFilter
            {
                allowedTypes = errorsFilter,
                presenter = this,
                viewErrorState = ViewErrorState.None
            };

            dataSet.DoForSelfAndAllChildrenWhile(errorStateFilter.ApplyErrorState);

            return errorStateFilter.viewErrorState;
        }

        private ViewDecoration[] GetViewDecorations(AbstractDataSet dataSet, Type[] errorsFilter)
        {
            // Without a merge context, no decorations are produced and an empty array is returned.
            if (MergeContext.IsNone())
            {
                return new ViewDecoration[] { };
            }

            List<ViewDecoration> decorations = new List<ViewDecoration>();

            // Only matches that carry a difference are considered.
            IEnumerable<Match> forcedMatches = dataSet.ForcedMatchOrMatch.GetAllChildren().Where(m => m.Difference != DifferenceType.None);

            foreach (Match match in forcedMatches)
            {
                // The closure holds the runtime type of the matched object. A decoration is added
                // only when some filter type accepts that type through IsAssignableFromType.
                DecorationClosure closure = new DecorationClosure { type = match.AnyObject.GetType() };

                if (errorsFilter.Any(closure.IsAssignableFromType))
                {
                    // Unresolved conflicts (HasConflicts true and IsMerged false) get Conflict.
                    // Every other differing match gets TooltipHyperlink.
                    ViewDecoration decoration = match is { HasConflicts: true, IsMerged: false } ? ViewDecoration.Conflict : ViewDecoration.TooltipHyperlink;
                    decorations.Add(decoration);
                }
            }

            return decorations.ToArray();
        }

        private bool HandlePreviewResult(QueryMessageResolver.QueryOutcome request)
        {
            // Only Ok returns true. All other outcomes return false and change no state.
            switch (request)
            {
                case QueryMessageResolver.QueryOutcome.Ok:
                    // If another query is still queued, the loading flag stays set and the view is
                    // not told the load has finished.
                    if (!HasQueuedWork())
                    {
                        isGettingData = false;
                        ((IDataSetEditorViewModule)view).FinishedGettingPreviewData();
                    }
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Queues the query that fills the contents of the data table.
        /// </summary>
        /// <param name="dataTable"> Data Table, model information </param>
        /// <param name="viewDataTable"> View Representation of the information contained in the dataTable</param>
        private bool RefreshDataTable(DataTable dataTable, DSDataTable viewDataTable)
        {
            // The version is recorded before any early return, so even when nothing is queued,
            // lastPreviewVersion matches the table's current view generation.
            DataTableClosure closure = new DataTableClosure { presenter = this, table = viewDataTable };
            lastPreviewVersion = dataTable.ViewGeneration;

            // A default view table means there is no view data to fill, so nothing is queued.
            if (closure.table.Equals(default(DSDataTable)))
            {
                return false;
            }

            // Nothing is queued when there are neither plain nor grouped attributes.
            if (closure.table.attributes.IsNullOrEmpty() && closure.table.groupedAttributes.IsNullOrEmpty())
            {
                return false;
            }

            AbstractDataSet dataSet = dataTable.Parent;


            // Client-side data sets are not previewed.
            if (dataSet.IsClientSide)
            {
                return false;
            }

            // attributeKeys is cleared only after the early-return checks, so a refresh that
            // returns early keeps the previous keys.
            attributeKeys.Clear();
            closure.tableOperation = dataTable.RootOperation;
            int pageSize = CalculatePageSize(closure.table);


            // Test MaxRecords will only overrule the calculated value when not higher than the calculated page size.
            int recordCountToQuery = pageSize;
            // Stays true unless a record limit at or below the page size caps the query.
            bool isMoreRecordsAvailable = true;
            // The data set must be an AbstractQuery, or this cast throws InvalidCastException.
            AbstractQuery query = (AbstractQuery)dataSet;

            // When TestMaxRecords is set, MaxRecords is never consulted. For example, with a page
            // size of 50, a TestMaxRecords of 20 queries 20 rows with no more available, while a
            // TestMaxRecords of 80 queries 50 rows with more available.
            if (query.TestMaxRecords != null)
            {
                if (query.TestMaxRecords <= pageSize)
                {
                    recordCountToQuery = query.TestMaxRecords.Value;
                    isMoreRecordsAvailable = false;
                }
            }
            else if (query.MaxRecords?.GetText() is { } maximumValueAsText && int.TryParse(maximumValueAsText, out int maximumValue) && maximumValue <= pageSize)
            {
                // MaxRecords applies only when its text parses as an int no larger than the page
                // size. For example, "10" with a page of 50 queries 10 rows, while non-numeric
                // expression text keeps the page size.
                recordCountToQuery = maximumValue;
                isMoreRecordsAvailable = false;
            }

            // Without a local group-by, the root operation is queued directly with the plain
            // closure callbacks.
            GroupBy localGroupBy = dataTable.RootOperation.TryGetLocalScopeGroupByOperation();
            if (localGroupBy == null)
            {
                // With no root operation there is nothing to query, so the method returns false.
                if (closure.tableOperation == null)
                {
                    return false;
                }

                return TryQueueOperation(closure.tableOperation, recordCountToQuery, isMoreRecordsAvailable, closure.OnPreviewDataLoaded, closure.SyncPreviewPaused);
            }

            // For grouped tables, the group-by's source operation is queried instead of the root.
            // The grouped closure wraps the plain loader and starts at group 0 with zero rows
            // counted.
            GroupedQueryClosure groupedClosure = new GroupedQueryClosure
            {
                loader = closure,
                tableOperation = localGroupBy.SourceOperation,
                groupIndex = 0,
                rowTotal = 0,
                isFinished = false
            };
            // Paused syncing still goes through the plain loader. The result reports whether
            // queuing succeeded.
            return TryQueueOperation(groupedClosure.loader.tableOperation, recordCountToQuery, isMoreRecordsAvailable, groupedClosure.OnPreviewPageLoaded, groupedClosure.loader.SyncPreviewPaused);
        }
    }
}
