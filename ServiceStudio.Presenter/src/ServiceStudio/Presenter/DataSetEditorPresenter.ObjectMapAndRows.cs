/*
 * Backs the data set editor view. It converts view enums to model enums and keeps two caches keyed
 * by object key: `objectsByKey` holds model objects, and `cachedPreviewRows` holds view data
 * stamped with the owning object's `ViewGeneration`. `GetOrLoadObject` is the main path: it
 * returns cached view data only while the entry is still current, and otherwise runs a generator
 * and stores the object and the new data together. Row and group-row builders turn string columns
 * into `DSRow`/`DSGroupRow` values, and interaction builders assemble context-menu groups.
 * Display-name helpers walk the model to label attributes by their source, grouping or expression.
 */
namespace ServiceStudio.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;
    using ServiceStudio.Commands;
    using ServiceStudio.Model;
    using ServiceStudio.Scope;
    using ServiceStudio.View;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Import;
    using ServiceStudio.Model.Interfaces;

    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter, IEditorWithSelectionPresenter, IEditorPresenter, IPresenter, IBasePresenter, IPresenterWithSelection, IPresenterWithSelectionOrdering, IPresenterWithKeyboardInteractions, IPresenterWithContextMenuInteraction, IPresenterWithEditorWithSelectionPresenter, ICommandTarget, IPendingStateProvider {

        /// <summary>
        /// Maps each listed view interaction kind to the model kind of the same name; any other
        /// value, such as `AddNestedDatatable`, throws `InvalidOperationException`.
        /// </summary>
        private InteractionKind ConvertInteractionKind(DSInteractionKind propertyName) {
            switch (propertyName) {
                case DSInteractionKind.NavigateToSourceOperation: return InteractionKind.NavigateToSourceOperation;
                case DSInteractionKind.RemoveColumn: return InteractionKind.RemoveColumn;
                case DSInteractionKind.MoveDown: return InteractionKind.MoveDown;
                case DSInteractionKind.JoinColumns: return InteractionKind.JoinColumns;
                case DSInteractionKind.HideColumn: return InteractionKind.HideColumn;
                case DSInteractionKind.MoveRight: return InteractionKind.MoveRight;
                case DSInteractionKind.MoveUp: return InteractionKind.MoveUp;
                case DSInteractionKind.MoveLeft: return InteractionKind.MoveLeft;
                case DSInteractionKind.BreakOn: return InteractionKind.BreakOn;
                case DSInteractionKind.BreakBy: return InteractionKind.BreakBy;
                case DSInteractionKind.InsertColumn: return InteractionKind.InsertColumn;
                case DSInteractionKind.RemoveOperation: return InteractionKind.RemoveOperation;
                case DSInteractionKind.Rename: return InteractionKind.Rename;                    
                case DSInteractionKind.GroupBy: return InteractionKind.GroupBy;                   
                case DSInteractionKind.GroupAggregateBy: return InteractionKind.GroupAggregateBy;              
                case DSInteractionKind.GroupAggregate: return InteractionKind.GroupAggregate;                
                case DSInteractionKind.BreakBySource: return InteractionKind.BreakBySource;               
                case DSInteractionKind.MergeColumns: return InteractionKind.MergeColumns;                          
                case DSInteractionKind.IntersectColumns: return InteractionKind.IntersectColumns;
                case DSInteractionKind.FindMissingInSource: return InteractionKind.FindMissingInSource;
                case DSInteractionKind.EditEntityData: return InteractionKind.EditEntityData;
                default: throw new InvalidOperationException($"Invalid dataset header switch value:{propertyName}");
            }
        }

        /// <summary>
        /// Unlike `ConvertInteractionKind`, this never throws: any `DSJoinKind` not listed here
        /// falls back to `NaturalJoin`.
        /// </summary>
        private static BridaNia.Model.Implementation.Enumerations.JoinType ConvertJoinKind(DSJoinKind propertyName) {
            switch (propertyName) {
                case DSJoinKind.Inner: return BridaNia.Model.Implementation.Enumerations.JoinType.Inner;
                case DSJoinKind.LeftOuterJoin: return BridaNia.Model.Implementation.Enumerations.JoinType.Left;
                case DSJoinKind.FullOuterJoin: return BridaNia.Model.Implementation.Enumerations.JoinType.Full;
                case DSJoinKind.CrossJoin: return BridaNia.Model.Implementation.Enumerations.JoinType.CrossJoin;
                default: return BridaNia.Model.Implementation.Enumerations.JoinType.NaturalJoin;
            }
        }

        /// <summary>
        /// Only `Descending` maps to descending; every other value, including the enum default,
        /// becomes `Ascending`.
        /// </summary>
        private static BridaNia.Model.Implementation.Enumerations.Sort ConvertSortDirection(DSSortDirection propertyName) {
            return propertyName == DSSortDirection.Descending ? BridaNia.Model.Implementation.Enumerations.Sort.Descending : BridaNia.Model.Implementation.Enumerations.Sort.Ascending;
        }

        /// <summary>
        /// Returns null when the key is absent, but throws `InvalidCastException` when an entry
        /// exists with a type other than `T`, so a key must not be reused for different object
        /// types.
        /// </summary>
        private T GetObject<T>(string key) where T : AbstractObject {
            objectsByKey.TryGetValue(key, out var cachedObject);
            if (cachedObject is T uiCachedObject) {
                return uiCachedObject;
            } else if (cachedObject != null) {
                throw new InvalidCastException("The cached object is not the expected type.");
            }
            return null;
        }

        /// <summary>
        /// Lenient counterpart of `GetObject`: a null or empty key, a missing entry or an entry of
        /// another type all give false instead of throwing.
        /// </summary>
        private bool HasObject<T>(string key) where T : AbstractObject {
            if (string.IsNullOrEmpty(key)) {
                return false;
            }
            return objectsByKey.GetValueOrDefault(key) is T uiCachedObject;
        }

        /// <summary>
        /// Drops the key from both caches and from the view's selection. When the key is not
        /// cached, nothing is touched and the method returns false.
        /// </summary>
        private bool RemoveObject(string key) {
            bool isRemoved = objectsByKey.TryGetValue(key, out var desc);
            if (isRemoved) {
                objectsByKey.Remove(key);
                cachedPreviewRows.Remove(key);
                // Assigns a new array rather than editing in place so the view receives the
                // updated selection.
                view.SelectedObjects = view.SelectedObjects.Except(key.ToEnumerable()).ToArray();
                return true;
            }
            return false;
        }

        /// <summary>
        /// A miss reports generation -1, which a real generation can be compared against. A hit
        /// unboxes the stored value to `T`, which throws `InvalidCastException` if the key was
        /// cached with a different struct type.
        /// </summary>
        private bool TryGetViewData<T>(string key, out T outValue, out long viewGeneration) where T : struct {
            if (cachedPreviewRows.TryGetValue(key, out var cachedContent)) {
                viewGeneration = cachedContent.Item1;
                outValue = (T)cachedContent.Item2;
                return true;
            } else {
                viewGeneration = -1;
                outValue = default(T);
                return false;
            }
        }

        private void SetObject<T>(string key, T toStore) where T : AbstractObject {
            objectsByKey[key] = toStore;
        }

        /// <summary>
        /// Stamps the view data with the object's current `ViewGeneration`, which is the value
        /// `GetOrLoadObject` later compares to decide whether the data is out of date.
        /// </summary>
        private void SetObjectWithViewData<F, T>(string key, F objectContainer, T toStore)
            where F : AbstractObject where T : struct {
            objectsByKey[key] = objectContainer;
            cachedPreviewRows[key] = Tuple.Create(objectContainer.ViewGeneration, (object) toStore); ;
        }

        /// <summary>
        /// Reads the generation through the indexer, so the object must already be in
        /// `objectsByKey` or a `KeyNotFoundException` is thrown.
        /// </summary>
        private void SetViewData<T>(string key, T newValue) where T : struct {
            cachedPreviewRows[key] = Tuple.Create(objectsByKey[key].ViewGeneration, (object) newValue);
        }

        /// <summary>
        /// Returns cached view data for `is_` or regenerates it with `generator`. Every request for
        /// an object's view value should go through here so that the generation check stays in
        /// force.
        /// </summary>
        private T GetOrLoadObject<F, T>(F is_, Func<F, T> generator) where F : AbstractObject where T : struct {
            var key = is_.Key.ToString();
            // All four conditions must hold for a cache hit. For example, data cached at
            // generation 3 for an object now at generation 4 is rebuilt, as is any entry when
            // `ForceRefresh` or `isDatasetStale` is set, or when the cached object is not loaded.
            if(TryGetViewData(key, out T cachedValue, out long cachedViewGeneration) // The cache has the value
                && !ForceRefresh && !isDatasetStale
                && objectsByKey[key].IsLoaded // We have the model cached
                && cachedViewGeneration == is_.ViewGeneration // Model hasn't change since we generated the UI Value 
               ) {
                return cachedValue;
            }
            // On a miss the generator result replaces both cache entries, and `is_` replaces the
            // cached object for its key.
            var nValue = generator(is_);
            SetObjectWithViewData(key, is_, nValue);
            return nValue;
        }

        /// <summary>
        /// The key combines the prefix with the hash code of the sequence object itself. For arrays
        /// and lists that hash depends on the instance, not on the cell values.
        /// </summary>
        private DSRow CreateRow(IEnumerable<string> valueColumns, string rowKeyPrefix) {
            return new DSRow {
                key = rowKeyPrefix + valueColumns.GetHashCode(),
                data = valueColumns.Select(x => new DSCellData(x)).ToArray(),
            };
        }
 
        private DSGroupRow CreateGroupRow(IEnumerable<string> groupColumns,
            IEnumerable<IEnumerable<string>> rowsColumns) {
            // The group key also serves as the prefix of every child row key, so rows are
            // namespaced under their group.
            string groupKey = groupColumns.GetHashCode().ToString();
            return new DSGroupRow {
                key = groupKey,
                groupData = groupColumns.ToArray(),
                rows = rowsColumns.Select((row, i) => CreateRow(row, groupKey)).ToArray()
            };
        }

        /// <summary>
        /// A non-default attribute supplies `dataIndex`, which picks the column whose value becomes
        /// the row key. For example, `dataIndex` 0 on columns ["42","x"] gives key "42". A default
        /// attribute falls back to the hash of the sequence. An index past the last column throws.
        /// </summary>
        private DSRow CreateRowFromAttribute(IEnumerable<string> attributesColumns, DSDataTableAttribute rowAttributes) {
            int attributeLocation = -1;
            if (!rowAttributes.Equals(default(DSDataTableAttribute))) {
                attributeLocation = Convert.ToInt32(rowAttributes.dataIndex);
            }
            string rowKey = attributeLocation > -1 ? attributesColumns.ToArray()[attributeLocation] : attributesColumns.GetHashCode().ToString();
            // Every generated row key is recorded in `attributeKeys`, including hash-based
            // fallback keys.
            attributeKeys.Add(rowKey);
            // Each row gets its own freshly built set of context-menu interactions.
            var contextMenuOptions = CreateAllowedInteractionGroups();
            return new DSRow {
                key = rowKey,
                data = attributesColumns.Select(x => new DSCellData(x)).ToArray(),
                allowedInteractionGroups = contextMenuOptions
            };
        }

        /// <summary>
        /// Checks if table has pending changes
        /// </summary>
        /// <param name="tableKey">The model node key</param>
        /// <returns>Returns <c>true</c> if the table has pending changes</returns>
        private bool HasPendingChange(string tableKey) {
            // Only records in the Create or Edit state count; a record in any other state yields
            // false.
            if (!this.PendingChanges.TryGetRecord(tableKey, out PendingChangeCache.RecordPendingChanges recordPendingChanges)) {
                return false;
            }

            return recordPendingChanges.State == PendingChangeCache.PendingState.Create ||
                   recordPendingChanges.State == PendingChangeCache.PendingState.Edit;
        }


        /// <summary>
        /// Checks if table doesnt have any pending changes
        /// </summary>
        /// <param name="tableKey">The model node key</param>
        /// <returns>Returns <c>true</c> if the table doesnt have any pending changes</returns>
        private bool HasNoPendingChange(string tableKey) {
            // True only when no record exists at all, whatever state an existing record would
            // have.
            return !this.PendingChanges.TryGetRecord(tableKey, out PendingChangeCache.RecordPendingChanges _);
        }

        /// <summary>
        /// A table whose record is in Create or Edit allows adding but not removing. A table with
        /// no record allows removing but not adding. A record in another state allows neither, and
        /// any other interaction kind is never allowed.
        /// </summary>
        private bool IsInteractionAllowed(DSInteractionKind interactionKind, string tableKey) {
            switch (interactionKind) {
                case DSInteractionKind.AddNestedDatatable:
                    return HasPendingChange(tableKey);
                case DSInteractionKind.RemoveNestedDatatable:
                    return HasNoPendingChange(tableKey);
                default: return false;
            }
        }

        /// <summary>
        /// Builds one group holding three interactions in a fixed order. The add and remove
        /// interactions support multiple selection and have separate labels for it. Row navigation
        /// is single-selection and is disabled when no entity attribute is editable.
        /// </summary>
        private DSAllowedInteractionGroup[] CreateAllowedInteractionGroups() {
            List<DSAllowedInteractionGroup> allowedInteractionGroups = new();

            var addInDatatable = new DSAllowedInteraction() {
                multipleSelection = true,
                displayName = DSEPrsr.ContextualActionLabelAddInDatatable,
                multipleSelectionDisplayName = DSEPrsr.AddNewLinesInDatatable,
                interactionType = ToInteractionKind(InteractionKind.AddNestedDatatable)
            };
            var removeFromDatatable = new DSAllowedInteraction() {
                multipleSelection = true,
                displayName = DSEPrsr.ContextualActionLabelRemoveFromDatatable,
                multipleSelectionDisplayName = DSEPrsr.RemoveLinesFromDatatable,
                interactionType = ToInteractionKind(InteractionKind.RemoveNestedDatatable)
            };
            var navigateToDatatableRow = new DSAllowedInteraction() {
                isDisabled = !HasEditableEntityAttributes(),
                multipleSelection = false,
                displayName = DSEPrsr.NavigateToDatatableRow,
                interactionType = ToInteractionKind(InteractionKind.EditEntityData)
            };
            var group = new DSAllowedInteractionGroup() {
                key = DSEPrsr.TableActionsGroup,
                allowedInteractions = new[] { addInDatatable, removeFromDatatable, navigateToDatatableRow }
            };
            allowedInteractionGroups.Add(group);

            return allowedInteractionGroups.ToArray();
        }

        /// <summary>
        /// Unlike `CreateGroupRow`, child rows here are keyed through `CreateRowFromAttribute`
        /// rather than prefixed with the group key.
        /// </summary>
        private DSGroupRow CreateGroupRowWithAttribute(IEnumerable<string> attributesColumns, IEnumerable<IEnumerable<string>> valueColumns, DSDataTableAttribute rowAttributes) {
            return new DSGroupRow {
                key = attributesColumns.GetHashCode().ToString(),
                groupData = attributesColumns.ToArray(),
                rows = valueColumns.Select(x => CreateRowFromAttribute(x, rowAttributes)).ToArray()
            };
        }

        /// <summary>
        /// Groups are added in a fixed order, and each call to `AddInteractionGroup` makes one
        /// group. The move-down group appears only outside entity-data views. The refresh-preview
        /// interaction is always added.
        /// </summary>
        private IList<DSAllowedInteractionGroup> GetAllowedInteractionGroups() {
            var toReturn = new List<DSAllowedInteractionGroup>();
            var isViewEntityData = IsViewEntityData;
            if (!isViewEntityData) {
                AddInteractionGroup(toReturn, new[] { DSEPrsr.ContextualActionLabelMoveColumnDown },
                    new[] { InteractionKind.MoveDown }, false);
            }

            // The fourth argument of `AddInteractionGroup` is the disabled flag, so passing
            // `canEditData` disables `MoveLeft` (and `MergeColumns` in entity-data views) whenever
            // `CanEditData` returns true.
            var canEditData = CanEditData();
            AddInteractionGroup(toReturn, new[] { DSEPrsr.ContextualActionLabelMoveColumnLeft },
                new[] { InteractionKind.MoveLeft }, canEditData);
            if (isViewEntityData) {
                AddInteractionGroup(toReturn, new[] { StringResources.LookupString(7843) },
                    new[] { InteractionKind.MergeColumns }, canEditData);
            } else {
                // Outside entity-data views, merge and navigate-to-source share one group and are
                // always enabled.
                AddInteractionGroup(toReturn, new[] { StringResources.LookupString(7843), DSEPrsr.ContextualActionLabelNavigateToSource },
                    new[] { InteractionKind.MergeColumns, InteractionKind.NavigateToSourceOperation }, false);
            }

            // Editing entity data is offered only when available for the current entity, and it is
            // disabled when no attribute is editable.
            if (IsEditDataAvailableForCurrentEntity()) {
                AddInteractionGroup(toReturn, new[] { DSEPrsr.ContextualActionLabelEditEntityData },
                    new[] { InteractionKind.EditEntityData },
                    !HasEditableEntityAttributes());
            }

            AddRefreshPreviewInteraction(toReturn);

            // The preview-data interaction is added only when guided assistance reports it is
            // available.
            if (TopLevelPresenter.GuidedAssistanceProvider.IsAvailable()) {
                AddPreviewDataInteraction(toReturn);
            }
            return toReturn;
        }

        /// <summary>
        /// `actionNames` and `interactionKinds` are parallel arrays. `interactionKinds` must be at
        /// least as long as `actionNames` or the loop throws, and every interaction in the group
        /// shares the one disabled flag.
        /// </summary>
        private void AddInteractionGroup(List<DSAllowedInteractionGroup> groups, 
            string[] actionNames,
            InteractionKind[] interactionKinds, 
            bool isDisabled = false) {
            var group = new DSAllowedInteractionGroup();
            var interactions = new List<DSAllowedInteraction>();
            for (var i = 0; i < actionNames.Length; ++i) { 
                 interactions.Add(new DSAllowedInteraction() {
                    displayName = actionNames[i],
                    interactionType = ToInteractionKind(interactionKinds[i]),
                    isDisabled = isDisabled
                });
            }
            group.allowedInteractions = interactions.ToArray();
            groups.Add(group);
        }

        private DSDataTableAttribute GetDataTableAttribute(AttributeReference is_) {
            // Cached per attribute key; `CreateAttribute` runs again only when `GetOrLoadObject`
            // finds the cached value stale.
            return this.GetOrLoadObject(is_, CreateAttribute);
        }

        private string GetAttributeDisplayName(AttributeReference is_) {
            return GetObjectDisplayName(is_.Parent.AsAbstractObject, is_.Name);
        }

        /// <summary>
        /// Resolves a label in priority order: a group-by descriptor first, then a named
        /// (non-anonymous) data source, then the object imported by an enclosing `AddSource`, then
        /// calculated or aggregate expression text, and finally the data set name.
        /// </summary>
        private string GetObjectDisplayName(AbstractObject parentOwner, string originalName) {
            ITableOperation nearestTableOp = parentOwner.FindParentOrSelf<ITableOperation>();
            DataSource dataSource;

            if(parentOwner is DataSource) {
                dataSource = (DataSource) parentOwner;
            } else {
                // `SingleOrDefault` yields null when no `DataSource` refers to the import target
                // and throws when more than one does.
                dataSource = ((IImportTarget) nearestTableOp).Object.ReferersOfType<DataSource>().SingleOrDefault();
            }

            if (parentOwner is GroupByAttribute groupBy) {
                var descriptor = "";
                var variableScopeEntry = ScopeUtils.TryGetSingleVariableScopeEntry(groupBy.OriginalAttribute);
                if (variableScopeEntry != null) {
                    if (variableScopeEntry.OwnerObject is object) {
                        // When the scope entry belongs to an entity attribute, its parent's owner
                        // is used instead, so the label refers to the containing object.
                        var ownerObject = variableScopeEntry.OwnerObject is AbstractEntityAttribute ? variableScopeEntry.Parent.OwnerObject : variableScopeEntry.OwnerObject;
                        var ownerDescriptor = originalName;
                        if(variableScopeEntry.OwnerObject is AbstractEntityAttribute) {
                            descriptor = WrapAsInsertLabel(ownerDescriptor);
                        } else {
                            var nonTrimmedTokensDescriptor = WrapAsInsertLabel(GetObjectDisplayName(ownerObject, originalName));
                            // The recursive label is trimmed with a limit of the original name's
                            // length plus 5; a name "Total" gives a limit of 10.
                            descriptor = StringUtils.TrimWithEllipsis(nonTrimmedTokensDescriptor, originalName.Length + 5);
                        }
                    } else {
                        descriptor = WrapAsInsertLabel(variableScopeEntry.DisplayName);
                    }
                } else if(groupBy.OriginalAttribute is object) {
                    var originalAttributeName = groupBy.OriginalAttribute.GetText();
                    // Without a scope entry, the original attribute's own text is wrapped and
                    // trimmed to that text's length.
                    descriptor = StringUtils.TrimWithEllipsis(WrapAsInsertLabel(originalAttributeName), originalAttributeName.Length);
                }
                // A group-by attribute with neither a scope entry nor an original attribute gets
                // an empty label.
                return descriptor;
            }

            if(dataSource != null && !dataSource.IsAnonymous) {
                return dataSource.Name;
            }

            if (nearestTableOp is DataSetOperations.AddSource) {
                return ((IImportTarget) nearestTableOp).Object.Name;
            }

            switch (parentOwner) {
                case CalculatedAttribute calc: {
                    var value = calc.Value?.GetText();
                    if (value == null) {
                        return string.Empty;
                    }
                    // Collapses each whitespace run to one space before trimming, so "a +\n  b"
                    // becomes "a + b".
                    return StringUtils.TrimWithEllipsis(Regex.Replace(value, "\\s+", " "), originalName.Length + 5);
                }
                case AggregateAttribute aggregate: {
                    var originalAttribute = aggregate.OriginalAttribute?.GetText();
                    if (originalAttribute == null) {
                        return string.Empty;
                    }
                    // The label is the aggregation type name joined to the collapsed attribute
                    // text, trimmed with the same name-length-plus-5 limit.
                    return StringUtils.TrimWithEllipsis(JoinWithSeparator(aggregate.AggregationType.ToString(), Regex.Replace(originalAttribute, "\\s+", " ")), originalName.Length + 5);
                }
                default:
                    return dataSet.Name;
            }
        }

        /// <summary>
        /// Only identifier types of static entities produce values: the null identifier comes
        /// first, followed by static record names in the records' default sort order. Every other
        /// parameter type gives an empty array.
        /// </summary>
        private string[] GetIdentifierValues(DataSetImplicitParameter parameter) {
            switch (parameter.Type) {
                case EntityIdentifierType eit when parameter.Type.GetParent() is AbstractEntity entity:
                {
                    if (entity.IsStaticEntity) {
                        var list = new List<string> {entity.GetNullIdentifier()};
                        
                        list.AddRange(entity.GetStaticRecords().OrderBy(x => x).Select(x => x.Name));
                        
                        return list.ToArray();
                    }

                    break;
                }
            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// When the table's details root is an `AddSource`, that one source is returned. Otherwise
        /// the sources of every non-main `CombineSources` operation are flattened, sorted by their
        /// default comparer, materialized with `ToList` and then mapped.
        /// </summary>
        private IEnumerable<DSDataSource> GetDataSources(DataTable dataTable) {
            switch(dataTable.DetailsRootOperation) {
                case DataSetOperations.AddSource addSource:
                    return ToDataSourceFromAddSource(addSource).ToEnumerable();
                default:
                    return dataTable.TableOperations
                        .OfType<DataSetOperations.CombineSources>()
                        .Where(cs => cs.IsMainDataSetSource == false)
                        .SelectMany(cs => cs.Sources)
                        .OrderBy(ds => ds)
                        .ToList()
                        .Select(ToDataSource);
            }
        }
    }
}
