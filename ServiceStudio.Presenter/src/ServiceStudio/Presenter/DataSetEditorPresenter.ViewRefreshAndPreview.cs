/*
 * Handles keyboard shortcuts in the data set editor, rebuilds the editor's view object of the data
 * set on each refresh, and merges separately fetched preview rows into that view. InnerRefreshView
 * drives it: it skips work when the data set's generation is unchanged, cancels pending work when
 * the table's generation changed, builds the view, may start a data fetch, and then calls
 * ApplyPreviewData to fold the cached preview rows in under syncLock. The fields datasetVO,
 * previewData, lastRowVersion, lastPreviewVersion and isGettingData are shared across these
 * methods. ClearCaches resets them so that the next refresh rebuilds everything, and changes to
 * settings or to the eSpace lead to a forced refresh.
 */
using ServiceStudio.View;
using ServiceStudio.Model;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.DataSetOperations;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.EditData;
using static ServiceStudio.CommandExtensions;
using BridaNia.ServiceStudio.ShortcutKeys;
using ShortcutKey = BridaNia.ServiceStudio.ShortcutKeys.ShortcutKey;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.UserSettings;
using System.ComponentModel;
using ServiceStudio.Telemetry;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using System;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter,
                                                  IDataSetEditorPresenter,
                                                  IPendingStateProvider
    {
        #region Private

        #region Methods

        /// <summary>
        /// Checks run in a fixed order and the first match handles the key. Copy, Paste and Refresh
        /// can fall through to the base handler when they do nothing here.
        /// </summary>
        internal override bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            var mappings = ShortcutKeysMappings.Current;
            var isDeleteKeyPressed = key.IsOneOf(mappings.DeleteShortcutKey, mappings.DeleteAlternativeShortcutKey);
            var isObjectSelectedInEditorView = !view.ObjectInEdition.IsNullOrEmpty();
            // While an object is being edited in the view, Delete is always left unhandled, and so
            // is any key that HandleBuiltinTextEditionShortcut returns false for. Other keys
            // continue to the checks below.
            if (isObjectSelectedInEditorView && (!HandleBuiltinTextEditionShortcut(key) || isDeleteKeyPressed))
            {
                return false;
            }
            // This is null unless the view has a selection in which every key is an attribute key.
            IEnumerable<string> selectedItems = GetValidSelectedKeys();
            // Deleting attribute references is tested before the replace branch below, so an
            // all-attribute selection is deleted through the command and never replaced.
            if (isDeleteKeyPressed && !InnerSelection.IsEmpty() && InnerSelection.All(e => e is AttributeReference))
            {
                var attributes = InnerSelection.Cast<AttributeReference>();
                DataSetEditorCommands.DeleteAttributes(this.GetPresenterContext(), attributes);
                return true;
            }

            // Both the add-element key and Delete replace attributes, but only when edit data is
            // available and the view selection is made entirely of attribute keys.
            if ((key == ShortcutKey.AddElementShortcutKey || isDeleteKeyPressed) && IsEditDataAvailableForCurrentEntity() && !selectedItems.IsNullOrEmpty())
            {
                ReplaceAttributes(selectedItems);
                return true;
            }

            // Select-all is consumed only when edit data is available, and it selects every key in
            // attributeKeys.
            if (key == ShortcutKeysMappings.Current.SelectAllElementsShortcutKey && IsEditDataAvailableForCurrentEntity())
            {
                SyncSelectedObjects(attributeKeys);
                return true;
            }

            // Changes are applied only when there is something pending and no cell is in error.
            if (key == ShortcutKeysMappings.Current.PrimaryActionShortcutKey && isEditDataAvailable && previewData.hasPendingChanges && !previewData.hasCellErrors)
            {
                ApplyChangesInBackground();
                return true;
            }

            if (key == ShortcutKeysMappings.Current.CopyShortcutKey)
            {
                // The first telemetry event records every copy attempt, and the second records
                // only a successful copy. A failed copy falls through to the remaining checks.
                if (!InnerSelection.IsEmpty() && InnerSelection.All(e => e is AttributeReference))
                {
                    SSTelemetry.SystemEvent.Generic(TelemetryLogger.DATA_SET_EDITOR_ELEMENT_COPIED, key.ToString());
                    var attributesToCopy = InnerSelection.Cast<AttributeReference>().Select(FindDataTableAttribute);
                    if (TryCopyAttributesToClipboard(attributesToCopy))
                    {
                        SSTelemetry.SystemEvent.Generic(TelemetryLogger.SYSTEM_ELEMENT_COPIED, key.ToString());
                        return true;
                    }
                }
            }

            if (key == ShortcutKeysMappings.Current.PasteShortcutKey)
            {
                // Paste is only logged here and is never consumed.
                SSTelemetry.SystemEvent.Generic(TelemetryLogger.SYSTEM_ELEMENT_PASTED, key.ToString());
            }

            if (key == ShortcutKeysMappings.Current.RefreshPreviewDataShortcutKey)
            {
                // While a fetch is running the refresh key is not consumed, so it reaches the base
                // handler.
                if (!isGettingData)
                {
                    RefreshPreviewData();
                    return true;
                }
            }
            return base.InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// Objects come from datasetVO, the last built view, and not from the live data set. The
        /// list is empty unless the filter accepts both the data set and its table. The order is
        /// data sources, joins, filters, sorts, grouped attributes and then attributes, and null
        /// entries are dropped.
        /// </summary>
        protected override IEnumerable<AbstractObject> GetDisplayedObjects(System.Func<AbstractObject, bool> filter)
        {
            var ret = new List<AbstractObject>();
            if (filter(dataSet))
            {
                if (dataSet.Table != null && filter(dataSet.Table))
                {
                    ret = datasetVO.table.dataSources.Select(GetDataSourceObject).Concat(
                          datasetVO.table.joins.Select(GetJoinObject)).Concat(
                          datasetVO.table.filters.Select(GetFilterObject)).Concat(
                          datasetVO.table.sorts.Select(GetSortObject)).Concat(
                          datasetVO.table.groupedAttributes.Select(GetAttributeObject)).Concat(
                          datasetVO.table.attributes.Select(GetAttributeObjectByKey)).Where(filter).Where(a => a!=null).ToList();
                }
            }

            return ret;
        }
        
        /// <summary>
        /// Runs under syncLock so that previewData is read consistently while the table is written.
        /// The updated table is written back into dataset, and the caller has to store the returned
        /// value.
        /// </summary>
        private DSDataset ApplyPreviewData(DSDataset dataset)
        {
            lock (syncLock)
            {
                DSDataTable previewDataToCopy = dataset.table;
                // A default table means the view was not built, so the rows are neither
                // synchronized nor copied.
                if (!previewDataToCopy.Equals(default(DSDataTable)))
                {
                    SyncPreviewAttributes(dataset);
                    // The built table keeps its own rows unless previewData holds at least one of
                    // rows, added rows or attributes. Grouped attributes are not copied here.
                    if (!(previewData.rows.IsNullOrEmpty() && previewData.addedRows.IsNullOrEmpty() && previewData.attributes.IsNullOrEmpty()))
                    {
                        previewDataToCopy.rows = this.previewData.rows;
                        previewDataToCopy.addedRows = this.previewData.addedRows;
                        previewDataToCopy.attributes = this.previewData.attributes;
                        dataset.table = previewDataToCopy;
                        dataset.tenantWithNoRecordsToShow = previewData.tenantWithNoRecordsToShow;
                    }
                }
            }
            
            return dataset;
        }

        private void ExecuteEditDataCommand(AbstractDataSet targetDataSet)
        {
            // Nothing is done without a parent presenter or when edit data is unavailable at the
            // top-level presenter.
            if (ParentPresenter == null || !ServiceStudio.EditData.DataSetEditDataUtils.IsEditDataAvailable(this.ParentPresenter.TopLevelPresenter)) return;

            if (ServiceStudio.EditData.DataSetEditDataUtils.IsEditDataAvailableForEntity(this.EntityInEdition))
            {
                ServiceStudio.Commands.Command.Execute(ParentPresenter.GetPresenterContext(), TelemetryInteraction.SYSTEM, () =>
                {
                    // Editing data needs every attribute of the entity on screen, so the hidden
                    // ones are shown.
                    foreach (var attrRef in targetDataSet.Table?.RootOperation?.PreviewAttributes ?? Enumerable.Empty<AttributeReference>())
                    {
                        attrRef.IsVisible = true;
                    }
                });
            }
        }

        /// <summary>
        /// The view is told only when availability actually changes, and the cached flag is updated
        /// first.
        /// </summary>
        private void UpdateEditDataAvailability()
        {
            bool IsEditDataAvailable = IsEditDataAvailableForCurrentEntity();
            if (IsEditDataAvailable != isEditDataAvailable)
            {
                isEditDataAvailable = IsEditDataAvailable;
                ((IDataSetEditorViewModule)view).SetIsEditDataAvailableForEntity(IsEditDataAvailable);
            }
        }

        #endregion

        #region Callbacks

        protected override void InnerRefreshView()
        {
            base.InnerRefreshView();
            // An unchanged data set generation means the view is current, unless ForceRefresh is
            // set.
            if (dataSet.ViewGeneration == lastRowVersion && !ForceRefresh)
            {
                return;
            }

            var toolbarItems = this.ApplicableInteractions(this, InteractionType.DataSetEditorToolbar).InOrder().ToToolbarPresenterItems(null, TelemetryCategory.EXPRESSION_EDITOR);
            datasetToolbarPresenter.SetItems(toolbarItems);
            // When there is no table, the reset makes the check below compare null with -1, which
            // is true. As a result pending work is cancelled on every refresh until a table
            // exists.
            if (dataSet.Table == null)
            {
                lastPreviewVersion = NOT_INITIALIZED_VIEW_GENERATION;
            }
            bool isDatatableChanged = dataSet.Table?.ViewGeneration != lastPreviewVersion;

            // A changed table generation makes any running fetch stale, so that work is cancelled
            // and the editor content is reset.
            if (isDatatableChanged)//only restart preview if the Dataset has changed
            {
                CancelAllWork();
                isGettingData = false;
                ((IDataSetEditorViewModule)view).ResetEditorContentState();
            }
            UpdateEditDataAvailability();
            ExecuteEditDataCommand(dataSet);

            var currentDataset = BuildDatasetView(dataSet);

            // While a server process is started the preview is marked as paused, and no fetch is
            // attempted.
            if (IsServerProcessStarted())
            {
                currentDataset.isPreviewPausedByPublish = true;
            }
            else if (ShouldAutoRefreshPreview())
            {
                // isGettingData reflects whether RefreshDataTable started a fetch.
                isGettingData = RefreshDataTable(dataSet.Table, currentDataset.table);
                currentDataset.isGettingData = isGettingData;
            }

            // Cached preview rows are merged after any fetch has started, so the view shows the
            // previous data until new data arrives.
            currentDataset = ApplyPreviewData(currentDataset);
            datasetVO = currentDataset;

            // Recording the generation lets the next call take the early return above.
            lastRowVersion = dataSet.ViewGeneration;
            ((IDataSetEditorViewModule)view).Refresh();
        }

        private bool IsServerProcessStarted()
        {
            return ServerProcess.GetStartedESpaceServerProcess(this.Aggregator) != null;
        }

        /// <summary>
        /// Auto refresh needs all of the following: the user setting is on, a table exists, the
        /// data set is not client side, and the table's generation differs from lastPreviewVersion
        /// or ForceRefresh is set.
        /// </summary>
        private bool ShouldAutoRefreshPreview()
        {
            bool Setting = UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled;

            return (Setting
                && dataSet.Table != null
                && !this.dataSet.IsClientSide
                && (dataSet.Table.ViewGeneration != lastPreviewVersion || ForceRefresh));
        }

        /// <summary>
        /// Falls back to the view's selection when no keys are passed. Returns null when the
        /// selection is empty or when any key is not an attribute key, so callers test for null or
        /// empty.
        /// </summary>
        private IEnumerable<string> GetValidSelectedKeys(string[] selectedItems = null)
        {
            selectedItems ??= view.SelectedObjects;
            if (!selectedItems.IsNullOrEmpty())
            {
                // All selected items are Entity Attributes
                if (selectedItems.All(ContainsAttributeKey))
                {
                    return selectedItems;
                }
            }

            return null;
        }

        /// <summary>
        /// With DisplayOrder 1 shown, 2 hidden and 3 hidden, the result is 3 followed by 2. If the
        /// attribute with the highest order is shown, the result is empty.
        /// </summary>
        private IEnumerable<AttributeReference> SelectLeadingAttributes(IEnumerable<AttributeReference> allTargets)
        {
            // Taken from the last display position backward, stopping at the first attribute that
            // is shown: these are the hidden attributes that trail the shown ones.
            return allTargets.OrderByDescending(attr => attr.DisplayOrder).TakeWhile(attr => !attr.IsVisible);
        }

        private void SetTestQuery(string query)
        {
            // A null query is stored as an empty string, and any other query is normalized first.
            if (query == null)
            {
                query = string.Empty;
            }
            else
            {
                query = TestQuery.NormalizeQueryText(query);
            }

            // The value is written inside a Command, and only when the data set is loaded.
            // Otherwise the query is discarded.
            if (this.dataSet.IsLoaded)
            {
                Command.Execute(this.GetPresenterContext(), TelemetryInteraction.SYSTEM, () =>
                {
                    executedSqlProperty.SetValue(dataSet, query);
                });
            }
        }

        private void HandleESpaceChanged(ESpace espace)
        {
            RefreshForESpaceEntities(espace);
        }

        private void RefreshForESpaceEntities(ESpace espace)
        {
            // Changes to any other eSpace are ignored.
            if (espace != this.dataSet.OwnerESpace) { return; }
            // Only queries over multi-tenant entities are refreshed when the eSpace's tenant or user
            // provider changes, since only their data depends on it.
            if (dataSet.EntitiesUsedInQuery.Any(e => e.EffectiveIsMultitenant))
            {
                ForceRefreshView(); 
            }
        }

        private void OnSettingsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only turning automatic refresh of the preview on forces a refresh.
            bool propertyAffectsGetPreviewDataPermissions = e.PropertyName == nameof(UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled);
            if (propertyAffectsGetPreviewDataPermissions && UserSettings.Settings.Instance.IsAutomaticRefreshPreviewDataEnabled)
            {
                ForceRefreshView();
            }
        }

        /// <summary>
        /// Callers must pass at least one attribute, because First throws on an empty sequence. If
        /// one attribute is grouped and another is not, nothing is copied and false is returned.
        /// False is also returned when no rows have been loaded.
        /// </summary>
        private bool TryCopyAttributesToClipboard(IEnumerable<DSDataTableAttribute> copiedEntityAttributes)
        {
            bool isTableGrouped = copiedEntityAttributes.First().isGrouped;
            bool hasMixedGrouping = copiedEntityAttributes.Any(dsAttr => dsAttr.isGrouped != isTableGrouped);
            if (hasMixedGrouping)
            {
                return false;
            }

            if (datasetVO.table.rows == null) { return false; }

            var (expressionString, entityNames) = ClipboardContentBuilder.BuildGroupHeaders(datasetVO.table, copiedEntityAttributes);

            Runtime.Instance.CopyToClipboard(null, expressionString, entityNames);
            return true;
        }

        /// <summary>
        /// Both versions are reset to -1 under syncLock, so the next InnerRefreshView does not take
        /// its early return and fully rebuilds datasetVO.
        /// </summary>
        private void ClearCaches()
        {
            lock (syncLock)
            {
                datasetVO = default(DSDataset); // Cleanup previous combined data. This field will receive the new data when InnerRefreshView is called
                objectsByKey.Clear();
                cachedPreviewRows.Clear();
                attributeStates.Clear();
                lastRowVersion = NOT_INITIALIZED_VIEW_GENERATION;
                lastPreviewVersion = NOT_INITIALIZED_VIEW_GENERATION;

                currentAttributes.Clear();
            }
        }

        /// <summary>
        /// Keeps the cached preview rows aligned with the table's current columns.
        /// activeSubEditorIndex holds the data source count from the previous call, so a count
        /// above the current one means a data source was removed, and then the cached rows are
        /// dropped. They are also dropped when the table has no attributes of either kind.
        /// </summary>
        private void SyncPreviewAttributes(DSDataset dataset)
        {
            DSDataTable table = dataset.table;
            int dataSourceCount = table.dataSources.Count();
            if (activeSubEditorIndex > dataSourceCount
                || (table.attributes.IsNullOrEmpty() && table.groupedAttributes.IsNullOrEmpty()))
            {
                previewData.rows = null;
            }

            // Remapping happens only once earlier attributes have been recorded.
            if (previewData.attributes != null || previewData.groupedAttributes != null)
            {
                string[] currentKeys = table.attributes.Select(attr => attr.key).ToArray();
                string[] currentGroupedKeys = table.groupedAttributes.Select(attr => attr.key).ToArray();
                string[] previousKeys = previewData.attributes?.Select(attr => attr.key).ToArray();
                string[] previousGroupedKeys = previewData.groupedAttributes?.Select(attr => attr.key).ToArray();

                // Only a change in key order or key set counts as a change. For example, previous
                // keys A,B,C and current keys C,A build an index map, and the cached rows are
                // remapped through it.
                bool attributesChanged = previousKeys != null && !previousKeys.SequenceEqual(currentKeys);
                bool groupedAttributesChanged = previousGroupedKeys != null && !previousGroupedKeys.SequenceEqual(currentGroupedKeys);
                Dictionary<int, int> attributeIndexMap = attributesChanged ? BuildColumnIndexMap(currentKeys, previousKeys) : null;
                Dictionary<int, int> groupedAttributeIndexMap = groupedAttributesChanged ? BuildColumnIndexMap(currentGroupedKeys, previousGroupedKeys) : null;

                if (previewData.rows != null && (attributesChanged || groupedAttributesChanged))
                {
                    previewData.rows = RemapGroupRows(previewData.rows, groupedAttributeIndexMap, attributeIndexMap);
                }

                // In edit mode the earlier attribute state is carried over through
                // RemapAttributes. Otherwise the table's attributes replace it.
                previewData.attributes = IsEditDataAvailableForCurrentEntity()
                    ? RemapAttributes(table.attributes, previewData.attributes, attributeIndexMap)
                    : table.attributes;
                previewData.groupedAttributes = table.groupedAttributes;
            }

            // Recorded for the data source comparison on the next call.
            activeSubEditorIndex = dataSourceCount;
        }

        /// <summary>
        /// Returns null when no entry's value has the given key, because that is the Key of a
        /// default pair.
        /// </summary>
        private string FindAttributeNameByKey(ObjectKey objectKey)
        {
            var match = currentAttributes.Where(pair => Equals(pair.Value.Key, objectKey)).FirstOrDefault();
            return match.Key;
        }

        #endregion

        #region Attributes

        public bool IsViewEntityData => dataSet is ViewEntityDataDataSet;

        /// <summary>
        /// Marks a version that has not been recorded yet.
        /// </summary>
        private const int NOT_INITIALIZED_VIEW_GENERATION = -1;
        #endregion

        #endregion Private

        #region Public

        public AttributeSort AddLocalAttributeSortOperation(AttributeReference target, ITableOperation parentOp, BridaNia.Model.Implementation.Enumerations.Sort sortDirection)
        {
            // ret is assigned inside the callback given to AddLocal. It is non-null on return only
            // if AddLocal has run that callback by then.
            AttributeSort ret = null;
            parentOp.AddLocal((CombineSources) =>
            {
                // The sort refers to the attribute by its name in scope, as the data set's own
                // sorts do.
                ret = new AttributeSort(CombineSources) { Sort = sortDirection };
                ret.SetOriginalAttribute(target.FullNameInScope);
                return ret;
            });
            return ret;
        }
        #endregion Public
        #region Methods
        #region Refresh Preview
        /// <summary>
        /// Manual refresh does not check the automatic refresh setting. The view is told that a
        /// fetch began only when RefreshDataTable returned true.
        /// </summary>
        public void RefreshPreviewData()
        {
            bool isPreviewDataUpdated = RefreshDataTable(this.dataSet.Table, this.datasetVO.table);
            if (isPreviewDataUpdated)
            {
                isGettingData = true;
                ((IDataSetEditorViewModule)view).StartedGettingPreviewData();
            }
        }
        #endregion Refresh Preview
        #endregion Methods
    }
}
