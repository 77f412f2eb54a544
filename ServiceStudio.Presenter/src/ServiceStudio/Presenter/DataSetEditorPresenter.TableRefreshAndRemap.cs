/*
 * Prepares the data-set editor's preview table for display. It applies recorded pending changes,
 * edit errors and interaction states to rows returned by the server, and appends locally created
 * records to the first group. RefreshTable is the entry point for a fresh table: it runs
 * ApplyPendingChanges over the fetched rows and, unless the table carries a preview message,
 * ApplyRowChanges over the added rows. For value suggestions, EntityAttributeLoader hands each
 * editable column to an AttributeFilterContext. FetchEntityRecords reads candidate records, and
 * UpdateAttributeSuggestions writes them into the column, relabels cells and stores them in the
 * shared PendingChanges cache. A separate set of helpers reorders group values, cells and
 * attributes by a position map built by BuildColumnIndexMap.
 */
using EditDataTelemetry = ServiceStudio.Presenter.EditData.EditDataTelemetry;
namespace ServiceStudio.Presenter {
    using System;
    using System.Linq;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using BridaNia.Communication.RESTServices.DTO;
    using ServiceStudio.CrashAPI;
    using ServiceStudio.Commands;
    using ServiceStudio.View;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Nodes;
    partial class DataSetEditorPresenter{
        /// <summary>
        /// Reports the editor's state for diagnostics as a fixed name plus the data set kind and
        /// the counts of data sources, sorts and filters, each stored as text. Because of
        /// null-conditional access, a null data set or a null collection yields a null property
        /// value instead of an exception. The name and property keys come from string resources.
        /// </summary>
        DiagnosticsInfo IPendingStateProvider.CreatePendingState()
        {
            var info = new DiagnosticsInfo();
            info.Name = StringResources.LookupString(9910);
            var properties = new System.Collections.Generic.Dictionary<System.String, System.String>();
            properties.Add(StringResources.LookupString(9951), dataSet?.AbstractDataSetKind.TagName);
            properties.Add(StringResources.LookupString(9943), datasetVO.table.dataSources?.Count().ToString());
            properties.Add(StringResources.LookupString(9979), datasetVO.table.sorts?.Count().ToString());
            properties.Add(StringResources.LookupString(9973), datasetVO.table.filters?.Count().ToString());
            info.Properties = properties;
            return info;
        }
        /// <summary>
        /// Rebuilds each group row with its group values and the cells of its rows reordered by the given column maps.
        /// </summary>
        /// <param name="groupsPerm">Maps each group column position to its source position, when given</param>
        /// <param name="flatsPerm">Maps each cell position to its source position, when given</param>
        private ServiceStudio.View.DSGroupRow[] RemapGroupRows(ServiceStudio.View.DSGroupRow[] grows, System.Collections.Generic.Dictionary<System.Int32, System.Int32> groupsPerm =null, System.Collections.Generic.Dictionary<System.Int32, System.Int32> flatsPerm =null)
        {
            // When a map is null, the matching part of each group is shared with the input rather
            // than copied; when a map is given, a fresh array is built, so the input arrays are
            // not altered.
            var tmpGROW = new System.Collections.Generic.List<ServiceStudio.View.DSGroupRow>();
            foreach (var grow in grows)
            {
                var tmpGroupData = grow.groupData;
                if (groupsPerm is not null)
                {
                    tmpGroupData = RemapGroupData(tmpGroupData, groupsPerm);
                }
                var tmpRows = grow.rows;
                if (flatsPerm is not null)
                {
                    // Each rebuilt row carries only its key and its remapped cells; any other row
                    // field keeps its default value.
                    var dsRows = new System.Collections.Generic.List<ServiceStudio.View.DSRow>();
                    foreach (var row in tmpRows)
                    {
                        var tmpRow = new ServiceStudio.View.DSRow
                        {
                            key = row.key,
                            data = RemapCellData(row.data, flatsPerm),
                        };
                        dsRows.Add(tmpRow);
                    }
                    tmpRows = dsRows.ToArray();
                }
                // The group key and the preview overflow flag are copied unchanged.
                var tmpGRow = new ServiceStudio.View.DSGroupRow
                {
                    groupData = tmpGroupData,
                    rows = tmpRows,
                    hasMoreRowsThanPreview = grow.hasMoreRowsThanPreview,
                    key = grow.key,
                };
                tmpGROW.Add(tmpGRow);
            }
            return tmpGROW.ToArray();
        }
        /// <summary>
        /// Reorders group values using the map built by BuildColumnIndexMap; unmapped positions get an empty string
        /// </summary>
        private System.String[] RemapGroupData(System.String[] temp, System.Collections.Generic.Dictionary<System.Int32, System.Int32> groupsPerm)
        {
            // The output length equals the map's count, so every key must lie in 0..Count-1; maps
            // from BuildColumnIndexMap use keys 0..n-1 and so fill every slot. Example: map {0:1,
            // 1:0, 2:-1} with temp ["x","y"] gives ["y","x",""].
            var tmp = new System.String[groupsPerm.Count];
            foreach (System.Collections.Generic.KeyValuePair<System.Int32, System.Int32> kvp in groupsPerm)
            {
                tmp[kvp.Key] = kvp.Value >= 0 ? temp[kvp.Value] : System.String.Empty;
            }
            return tmp;
        }
        /// <summary>
        /// Reorders cells using the map built by BuildColumnIndexMap; unmapped positions get an empty cell
        /// </summary>
        private ServiceStudio.View.DSCellData[] RemapCellData(ServiceStudio.View.DSCellData[] temp, System.Collections.Generic.Dictionary<System.Int32, System.Int32> flatsPerm)
        {
            // Uses the same scheme as RemapGroupData, but a -1 source gives EmptyCell. For
            // example, map {0:-1, 1:0} on cells [c0] gives [EmptyCell, c0].
            var tmp = new ServiceStudio.View.DSCellData[flatsPerm.Count];
            foreach (System.Collections.Generic.KeyValuePair<System.Int32, System.Int32> kvp in flatsPerm)
            {
                tmp[kvp.Key] = kvp.Value >= 0 ? temp[kvp.Value] : EmptyCell;
            }
            return tmp;
        }
        /// <summary>
        /// returns a dictionary mapping each position of the first list to the position of the same value on the other list, if the other list doesn't have that value a -1 is mapped for it
        /// </summary>
        private System.Collections.Generic.Dictionary<System.Int32, System.Int32> BuildColumnIndexMap(System.String[] groups, System.String[] flats)
        {
            // Keys run from 0 to groups.Length-1 in order, so the map has exactly one entry per
            // group column. Example: groups ["B","A","Z"] and flats ["A","B"] give {0:1, 1:0,
            // 2:-1}.
            var colsPermutation = new System.Collections.Generic.Dictionary<System.Int32, System.Int32>();
            for (var i = 0; i < groups.Length; i++)
            {
                var group = groups[i];
                var pos = flats.IndexOf(x => x.Equals(group));
                colsPermutation.Add(i, pos);
            }
            return colsPermutation;
        }
        /// <summary>
        /// sort data table attributes as they are sorted on the page, so this order can be applied on the flat data
        /// </summary>
        /// <returns>The table attributes.</returns>
        /// <param name="tableAtts">Table atts.</param>
        /// <param name="entityAtts">Entity atts.</param>
        private ServiceStudio.View.DSDataTableAttribute[] RemapAttributes(ServiceStudio.View.DSDataTableAttribute[] tableAtts, ServiceStudio.View.DSDataTableAttribute[] entityAtts, System.Collections.Generic.Dictionary<System.Int32, System.Int32> groupsPerm = null) =>
           tableAtts.
            Select((att, i) => entityAtts[(groupsPerm != null) ? groupsPerm[i] : i]).
            ToArray();
        /// <summary>
        /// Null when nothing is in edition, or when the edited object's parent is not an
        /// AbstractEntity.
        /// </summary>
        public ServiceStudio.Model.AbstractEntity EntityInEdition => ObjectInEdition?.GetParent() as ServiceStudio.Model.AbstractEntity;
        /// <summary>
        /// Called to handle data sent from the server, this method applies the recorded pending changes to the retrieved rows.
        /// </summary>
        private ServiceStudio.View.DSDataTable RefreshTable(ServiceStudio.View.DSDataTable dataSetVO, out System.Boolean hasPendingNotSavedChangesToAddTab, out System.Boolean hasPendingChanges)
        {
            // addedRows is captured here before dataSetVO.addedRows is replaced further down.
            var rows = dataSetVO.rows;
            var addedRows = dataSetVO.addedRows;
            var attributes = dataSetVO.attributes;
            // The return values of both calls are not used; ApplyPendingChanges works on the rows
            // array itself and writes each updated row back into it.
            DiscardEmptyRecords(rows);
            ApplyPendingChanges(rows, attributes, out var tempHasPendingChanges);
            var tempHasRowsWithErrors = false;
            // A non-default preview message drops all added rows and leaves the row flag from
            // ApplyRowChanges false; otherwise created records are merged into the added rows.
            if (!(dataSetVO.previewMessage.Equals(default(ServiceStudio.View.DSPreviewMessage))))
            {
                dataSetVO.addedRows = System.Array.Empty<ServiceStudio.View.DSGroupRow>();
            }
            else
            {
                //Only append added rows on rows' first group
                dataSetVO.addedRows = ApplyRowChanges(addedRows, attributes, out tempHasRowsWithErrors);
            }
            // hasPendingChanges joins the edited-cell flag from the fetched rows with the flag
            // from ApplyRowChanges. The second output is read from the cache after both passes,
            // including the discard done at the end of ApplyPendingChanges.
            hasPendingChanges = tempHasPendingChanges | tempHasRowsWithErrors;
            hasPendingNotSavedChangesToAddTab = PendingChanges.HasPendingChanges();
            return dataSetVO;
        }
        /// <summary>
        /// Loops through the preview table's rows and applies each row's recorded pending changes, its state and its edit errors.
        /// </summary>
        /// <param name="tableAtts">All attributes from the table</param>
        private ServiceStudio.View.DSGroupRow[] ApplyPendingChanges(ServiceStudio.View.DSGroupRow[] tableRows, ServiceStudio.View.DSDataTableAttribute[] tableAtts, out System.Boolean hasPendingChanges)
        {
            hasPendingChanges = false;
            foreach (var grow in tableRows)
            {
                for (var r = 0; r < grow.rows.Length; r++)
                {
                    var row = grow.rows[r];
                    // Rows without a cache record fall through to the else branch, which clears
                    // the modified mark on every cell.
                    if (PendingChanges.TryGetRecord(row.key, out PendingChangeCache.RecordPendingChanges recordPendingChanges))
                    {
                        // Errors are set before the discard branch, which clears them again when
                        // the record is being discarded.
                        row = ApplyEditErrors(row, recordPendingChanges.Key);
                        // Add maps to New, Edit to Modified and Delete to Deleted; any other state
                        // shows as no pending change.
                        row.state = recordPendingChanges.State switch
                        {
                            PendingChangeCache.PendingState.Add => DSRowPendingChangeState.New,
                            PendingChangeCache.PendingState.Edit => DSRowPendingChangeState.Modified,
                            PendingChangeCache.PendingState.Delete => DSRowPendingChangeState.Deleted,
                            _ => DSRowPendingChangeState.NoPendingChanges
                        };
                        // In this pass, only the Edit and Delete states touch cells; Add records
                        // get no cell update here.
                        if (!recordPendingChanges.IsDiscardPending)
                        {
                            if (recordPendingChanges.State == PendingChangeCache.PendingState.Edit)
                            {
                                // The out flag from UpdateRowCells is OR-ed across all rows and
                                // becomes this method's hasPendingChanges.
                                UpdateRowCells(tableAtts, row, recordPendingChanges, out var dbg);
                                hasPendingChanges |= dbg;
                            }
                            else if (recordPendingChanges.State == PendingChangeCache.PendingState.Delete)
                            {
                                ApplyAttributeValues(tableAtts, row, recordPendingChanges);
                            }
                        }
                        // A record marked for discard gets its initial values back and is removed
                        // from the cache by key. The row is then shown with no pending state and
                        // no error.
                        if (recordPendingChanges.IsDiscardPending)
                        {
                            ApplyInitialValues(tableAtts, row, recordPendingChanges);
                            DiscardRecord(row.key);
                            row.state = DSRowPendingChangeState.NoPendingChanges;
                            row.hasError = false;
                            row.errorMessage = "";
                        }
                    }
                    else
                    {
                        for (int j = 0; j < row.data.Length; j++)
                        {
                            row.data[j].isCellModified = false;
                        }
                    }
                    // The returned row is ignored because the interaction flags are set inside the
                    // row's interaction arrays, which the row still references.
                    UpdateInteractionStates(row);
                    // Writes the updated row back into the group's array so the changes made on
                    // the local row are kept.
                    grow.rows[r] = row;
                }
            }
            // Runs once, after every group has been processed.
            DiscardPendingChanges();
            return tableRows;
        }
        /// <summary>
        /// Loads the value suggestions of each editable column of the table and tells whether its
        /// data can be edited (false when edit data is not available for the entity).
        /// </summary>
        private sealed class EntityAttributeLoader
        {
            /// <summary>
            /// Both Presenter and Table must be set before ApplyEntityAttributes runs;
            /// EvaluateTableSafely sets them in its object initializer.
            /// </summary>
            public DataSetEditorPresenter Presenter;
            public ServiceStudio.View.DSDataTable Table;

            /// <summary>
            /// Returns false without touching the table when edit data is unavailable. Otherwise it
            /// returns true, even when no column is editable or no entity attribute is found.
            /// </summary>
            internal System.Boolean ApplyEntityAttributes()
            {
                if (!Presenter.IsEditDataAvailableForCurrentEntity())
                {
                    return false;
                }
                foreach (var column in Table.attributes.Where(a => a.isEditable))
                {
                    var entityAttribute = Presenter.GetEntityAttributeByAttributeViewKey(column.key);
                    if (entityAttribute != null)
                    {
                        // Columns whose key resolves to no entity attribute are skipped.
                        Presenter.RunTableActionSafely(Table, column.key, entityAttribute);
                    }
                }
                return true;
            }
        }

        private System.Boolean EvaluateTableSafely(ServiceStudio.View.DSDataTable table)
        {
            // The loader's method runs under ExecuteWithSilentErrorHandling with an error text and
            // the EditData exception type; the caller receives whatever boolean that call returns.
            var loader = new EntityAttributeLoader { Presenter = this, Table = table };
            return ExecutionExtensions.ExecuteWithSilentErrorHandling<System.Boolean>(Safe.Function<System.Boolean>(loader.ApplyEntityAttributes), StringResources.LookupString(8453), ExceptionType.EditData, null, null);
        }
        private void RunTableActionSafely(ServiceStudio.View.DSDataTable table, System.String attributeName, ServiceStudio.Model.AbstractEntityAttribute attribute, System.Boolean replaceSuggestions = false)
        {
            // Each column gets its own context and its own wrapped call. replaceSuggestions
            // defaults to false and is passed on through the context.
            var context = new AttributeFilterContext { Table = table, AttributeName = attributeName, Attribute = attribute, Presenter = this, ReplaceSuggestions = replaceSuggestions };
            ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(context.RefreshSuggestions), StringResources.LookupString(8537), ExceptionType.EditData, null, null);
        }
        /// <summary>
        /// Fills the value suggestions of a foreign key attribute with the fetched records, and stores them for later use.
        /// </summary>
        private void UpdateAttributeSuggestions(ServiceStudio.View.DSDataTable table, System.String attributeName, System.String ownerEntityName, ServiceStudio.Model.AbstractEntityAttribute entityAttribute, System.Boolean replaceSuggestions, ObjectKey identifierAttributeKey, System.Int32 attributeIndex, ServiceStudio.View.AttributeValueSuggestion[] existingSuggestions, System.Collections.Generic.IEnumerable<EntityRecordInfo> records, ServiceStudio.View.NoAttributeValueSuggestionsCause cause, System.String producerModuleName)
        {
            var filter = new EntityAttributeKeyFilter();
            // attribute refers to the array element itself, so setting the flag below changes the
            // table directly.
            ref ServiceStudio.View.DSDataTableAttribute attribute = ref table.attributes[attributeIndex];
            // The load-more flag is set only when exactly 101 records arrived; a count of 100 or
            // 102 leaves it false.
            attribute.showLoadMoreAttributeValueSuggestions = records.Count() == 101;
            var suggestions = new System.Collections.Generic.List<ServiceStudio.View.AttributeValueSuggestion>(records.Count());
            // The filter separates each record's identifier attribute, matched by its database key
            // value, from the record's other attributes.
            filter.attributeKey = ObjectKeyUtils.DatabaseValue(identifierAttributeKey);
            // An optional attribute gets one empty suggestion, but only when the column has no
            // suggestions yet and the fetch returned records. The empty suggestion is written to
            // the table and kept in existingSuggestions, so the final concat keeps it first.
            if (!entityAttribute.IsMandatory)
            {
                if (existingSuggestions.IsEmpty() && !records.IsEmpty())
                {
                    var emptySuggestion = new ServiceStudio.View.AttributeValueSuggestion { value = System.String.Empty, label = System.String.Empty };
                    existingSuggestions = table.attributes[attributeIndex].attributeValueSuggestions = existingSuggestions.Concat(new[] { emptySuggestion }).ToArray();
                }
            }
            for (var i = 0; i < records.Count(); i++)
            {
                var record = records.ElementAt(i);
                // A record without the identifier attribute is skipped, and the label uses the
                // first non-identifier attribute if one exists. Example: value "7" with another
                // attribute "Red" gives "7" + separator + "Red"; with no other attribute, the
                // label is just "7".
                var keyInfo = record.EntityAttributesInfo.Where(filter.IsAttributeKeyEqual).FirstOrDefault();
                if (keyInfo is not null)
                {
                    var labelInfo = record.EntityAttributesInfo.Where(filter.IsAttributeKeyDifferent).FirstOrDefault();
                    var value = keyInfo.Value;
                    suggestions.Add(new ServiceStudio.View.AttributeValueSuggestion
                    {
                        value = value,
                        label = value + (labelInfo is not null ? StringResources.LookupString(8605) + labelInfo.Value : System.String.Empty),
                    });
                }
            }
            // Only the newly fetched suggestions relabel cells and go to the cache; the existing
            // list stays at the front of the column's list.
            RefreshAttributeLabels(table, suggestions, attributeName);
            table.attributes[attributeIndex].attributeValueSuggestions = Enumerable.Concat(existingSuggestions, suggestions).ToArray();
            table.attributes[attributeIndex].noAttributeValueSuggestionsCause = cause;
            table.attributes[attributeIndex].fkOwnerEntityName = ownerEntityName;
            table.attributes[attributeIndex].producerModuleName = producerModuleName;
            // The cache key is the entity attribute's database key value, not attributeName.
            StoreSuggestions(ObjectKeyUtils.DatabaseValue(entityAttribute.Key), suggestions, replaceSuggestions);
        }
        private void StoreSuggestions(System.String attributeKey, System.Collections.Generic.IEnumerable<ServiceStudio.View.AttributeValueSuggestion> suggestions, System.Boolean replaceSuggestions)
        {
            // AddOrUpdate stores the new list when the key is absent. For an existing key, the
            // concatenator's ConcatSuggestions builds the stored value and has the replace flag
            // available.
            var concatenator = new SuggestionConcatenator { replaceSuggestions = replaceSuggestions, suggestions = suggestions };
            PendingChanges.AttributeValueSuggestions.AddOrUpdate(attributeKey, concatenator.suggestions, concatenator.ConcatSuggestions);
        }
        /// <summary>
        /// Shows the suggestion label instead of the stored value on the attribute's cells that have no pending change for it.
        /// </summary>
        private void RefreshAttributeLabels(ServiceStudio.View.DSDataTable table, System.Collections.Generic.IEnumerable<ServiceStudio.View.AttributeValueSuggestion> suggestions, System.String attributeName)
        {
            // The column is located by attributeName through the matcher, and that same name is
            // the key looked up in each record's pending attributes.
            var matcher = new AttributeKeyMatcher { key = attributeName };
            var attributeIndex = table.attributes.IndexOf(matcher.MatchesKey);
            var groupRows = table.rows;
            for (var g = 0; g < groupRows.Length; g++)
            {
                var grow = groupRows[g];
                for (var r = 0; r < grow.rows.Length; r++)
                {
                    var cellMatcher = new CellValueMatcher();
                    var row = grow.rows[r];
                    // Cells that have a pending change for this attribute keep their current
                    // value, so a label never overwrites an edit.
                    if (!PendingChanges.TryGetRecord(row.key, out PendingChangeCache.RecordPendingChanges recordPendingChanges) || !recordPendingChanges.Attributes.ContainsKey(matcher.key))
                    {
                        cellMatcher.cellData = row.data[attributeIndex];
                        // The first suggestion that matches the cell wins. A default suggestion
                        // means there was no match, and the cell is left as it is.
                        var suggestion = suggestions.FirstOrDefault(cellMatcher.MatchesCellValue);
                        if (!suggestion.Equals(default(ServiceStudio.View.AttributeValueSuggestion)))
                        {
                            row.data[attributeIndex].value = suggestion.label;
                            // Writes the relabeled row back into the group's array.
                            grow.rows[r] = row;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Fetches the records of an entity from the server to be used as value suggestions.
        /// </summary>
        private System.Collections.Generic.IEnumerable<EntityRecordInfo> FetchEntityRecords(ServiceStudio.Model.AbstractEntity entity, ObjectKey moduleKey, ObjectKey entityKey, System.Int32 maxRecords, out ServiceStudio.View.NoAttributeValueSuggestionsCause cause)
        {
            // cause stays None only when records were fetched and the result was not empty.
            var provider = TopLevelPresenter.ServerCommunicationsProvider;
            cause = ServiceStudio.View.NoAttributeValueSuggestionsCause.None;
            // Protected modules are not queried at all; a telemetry event is logged and an empty
            // result is returned.
            if (Constants.IsProtectedModule(moduleKey))
            {
                EditDataTelemetry.TrackProblemScenario(EditDataTelemetry.FetchForeignKeyEventLabel + StringResources.LookupString(8595), null, null);
                cause = ServiceStudio.View.NoAttributeValueSuggestionsCause.TargetEntityBelongsToProtectedModule;
                return Enumerable.Empty<EntityRecordInfo>();
            }
            var moduleKeyValue = ObjectKeyUtils.DatabaseValue(moduleKey);
            var entityKeyValue = ObjectKeyUtils.DatabaseValue(entityKey);
            try
            {
                // maxRecords caps the fetch, and the entity's test tenant is passed along with the
                // request.
                var records = provider.GetRecords(moduleKeyValue, entityKeyValue, GetTestTenant(entity), null, true, false, maxRecords);
                if (records.IsEmpty())
                {
                    cause = ServiceStudio.View.NoAttributeValueSuggestionsCause.NoRecordsInTargetEntity;
                }
                return records;
            }
            catch (System.Exception e)
            {
                EditDataTelemetry.TrackProblemScenario(EditDataTelemetry.FetchForeignKeyEventLabel + StringResources.LookupString(8647), e, null);
                // Only an AuthenticationException as the inner exception maps to Unauthorized; any
                // other failure leaves the catch and ends as FetchFailed below.
                if (e.InnerException is System.Security.Authentication.AuthenticationException)
                {
                    cause = ServiceStudio.View.NoAttributeValueSuggestionsCause.Unauthorized;
                    return Enumerable.Empty<EntityRecordInfo>();
                }
            }
            cause = ServiceStudio.View.NoAttributeValueSuggestionsCause.FetchFailed;
            return Enumerable.Empty<EntityRecordInfo>();
        }
        /// <summary>
        /// Sets the disabled state of each of the row's allowed interactions.
        /// </summary>
        private ServiceStudio.View.DSRow UpdateInteractionStates(ServiceStudio.View.DSRow tableRow)
        {
            // Only the custom-query record-key interaction group is updated; the row's other
            // groups are left unchanged.
            int i = tableRow.allowedInteractionGroups.IndexOf(group => group.dsAllowedInteractionGroupType == DSAllowedInteractionGroupType.CustomQueryRecordKeyAllowedInteractions);
            var allowedInteractions = tableRow.allowedInteractionGroups[i].allowedInteractions;
            // Elements are set in place in the group's array, so callers that ignore the returned
            // row still see the change.
            for (var j = 0; j < allowedInteractions.Length; j++)
            {
                allowedInteractions[j].isDisabled = IsInteractionAllowed(allowedInteractions[j].interactionType, tableRow.key);
            }
            return tableRow;
        }
        /// <summary>
        /// Sets the row's error state from the failed edit report of the given record, if any
        /// </summary>
        private ServiceStudio.View.DSRow ApplyEditErrors(ServiceStudio.View.DSRow row, System.String key)
        {
            // Both error fields are reset on every call, so a row whose earlier error has no
            // failed report any more is cleared. Without a commit result, the row shows no error.
            System.Boolean hasError = false;
            {
                var errorMessage = "";
                var commitResult = this.CommitResult;
                if (commitResult is not null)
                {
                    var report = commitResult.FindReportByRecordId(key);
                    // Only a report with Failed status sets the error; a report found with any
                    // other status counts as no error.
                    if (report is not null && report.Status == EditDataOperationStatus.Failed)
                    {
                        hasError = true;
                        errorMessage = report.ErrorMessage;
                    }
                }
                row.hasError = hasError;
                row.errorMessage = errorMessage;
            }
            return row;
        }
        /// <summary>
        /// Appends the created records to the first group and applies their pending changes and edit errors
        /// </summary>
        private ServiceStudio.View.DSGroupRow[] ApplyRowChanges(ServiceStudio.View.DSGroupRow[] tableRows, ServiceStudio.View.DSDataTableAttribute[] tableAtts, out System.Boolean hasPendingChanges)
        {
            hasPendingChanges = false;
            // Group rows are refreshed with the created records before the timestamp-ordered list
            // is read.
            RefreshGroupRows(tableRows, PendingChanges.GetCreatedRecords());
            var addedPendingChanges = PendingChanges.GetCreatedRecordsByTimestamp();
            // When there are no created records, the rows are returned as they are and the per-row
            // pass below is skipped.
            if (addedPendingChanges.IsNullOrEmpty())
            {
                return tableRows;
            }
            // Built rows are appended to the end of the first group. If the table has no groups, a
            // single group is created for them, keyed by the list's hash code and marked as having
            // no more rows than the preview.
            var tempRows = BuildRowsFromChanges(tableRows, addedPendingChanges, tableAtts);
            if (!tempRows.IsNullOrEmpty())
            {
                if (tableRows.IsEmpty())
                {
                    tableRows = new ServiceStudio.View.DSGroupRow[1] {
                        new ServiceStudio.View.DSGroupRow() {
                            rows = tempRows.ToArray(),
                            hasMoreRowsThanPreview = false,
                            key = tempRows.GetHashCode().ToString()
                        }
                    };
                }
                else
                {
                    tableRows[0].rows = tableRows[0].rows.Concat(tempRows).ToArray();
                }
            }
            // Only the first group is walked, covering both the earlier rows and the appended
            // ones. Errors and interaction states are refreshed first, then cells are updated from
            // any cached record.
            for (var i = 0; i < tableRows[0].rows.Length; i++)
            {
                ServiceStudio.View.DSRow row = tableRows[0].rows[i];
                row = ApplyEditErrors(row, row.key);
                UpdateInteractionStates(row);
                if (PendingChanges.TryGetRecord(row.key, out PendingChangeCache.RecordPendingChanges recordPendingChanges))
                {
                    UpdateRowCells(tableAtts, row, recordPendingChanges, out var rowHasPendingChanges);
                    hasPendingChanges |= rowHasPendingChanges;
                }
                // Writes the updated row back into the first group's array.
                tableRows[0].rows[i] = row;
            }
            return tableRows;
        }
    }

}
