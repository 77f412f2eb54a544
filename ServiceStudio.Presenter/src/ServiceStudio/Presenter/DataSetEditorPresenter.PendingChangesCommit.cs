/*
 * Keeps the data set editor's table rows in step with a cache of pending record changes
 * (PendingChanges), commits that cache to the server and reports the outcome, and queues preview
 * queries. Pending changes reach the rows in several ways: new rows are built for records not yet
 * shown, existing rows are updated and validated, and cells can be reset to initial or pending
 * values. CreateEditDataOperation wraps CommitPendingChanges with telemetry and yields an
 * AggregationContext. ShowCommitFeedback and BuildCommitMessage read that context together with
 * the cache, so the cache must still hold the committed records when they run. Columns are matched
 * through CreateAttributeViewKey, which maps an attribute's database name to a column view key via
 * currentAttributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.EditData;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;
using BridaNia.Communication.RESTServices.DTO;
using ServiceStudio.Framework.EditData;
using ServiceStudio.Common.FeatureManagement;

namespace ServiceStudio.Presenter
{
    public partial class DataSetEditorPresenter : AbstractCanvasEditorPresenter, IDataSetEditorPresenter
    {
        /// <summary>
        /// Builds Inserted rows for pending records. When the first group already has rows, only
        /// records whose key is not among them are kept, so shown records are not built twice. For
        /// example, group keys {A,B} and pending {B,C} give one row, for C. Only groupRows[0] is
        /// checked.
        /// </summary>
        private List<DSRow> BuildRowsFromChanges(DSGroupRow[] groupRows, IEnumerable<PendingChangeCache.RecordPendingChanges> pendingChanges, DSDataTableAttribute[] attributes) {
            if (!groupRows.IsEmpty() && groupRows[0].rows != null) {
                var newKeys = pendingChanges.Select(changes => changes.Key).Except(groupRows[0].rows.Select(row => row.key));
                pendingChanges = pendingChanges.Where(changes => newKeys.Contains(changes.Key));
            }
            var rows = new List<DSRow>();
            foreach (PendingChangeCache.RecordPendingChanges changes in pendingChanges) {
                // One cell per column, in the same order as attributes. Columns with no pending
                // change keep the element's default.
                DSCellData[] cells = new DSCellData[attributes.Length];
                foreach (var attributeChange in changes.Attributes) {
                    int idx = attributes.IndexOf
                        (column =>
                            column.key == CreateAttributeViewKey(attributeChange.Key)
                        );
                    // A change whose attribute has no column in this view is skipped.
                    if (idx < 0)
                        continue;
                    DSDataTableAttribute tableAttribute = attributes[idx];
                    // Identifier columns that are not editable keep their default cell, even when
                    // a value is pending.
                    if (tableAttribute.isIdentifierAttribute && !tableAttribute.isEditable)
                        continue;
                    // update cell with attribute data
                    cells[idx].value = attributeChange.Value?.Value ?? String.Empty;
                }

                // This runs after the attribute loop, so a shown Deleted column is always "0" for
                // a new row, overriding any pending value.
                int isDeletedIdx = attributes.IndexOf((x) => x.key == CreateAttributeViewKey(NodeMetadata.AttributeNames.Deleted));
                if (isDeletedIdx >= 0)
                    cells[isDeletedIdx].value = "0";

                DSRow row = new DSRow
                {
                    allowedInteractionGroups = CreateAllowedInteractionGroups(),
                    key = changes.Key,
                    state = DSRowPendingChangeState.Inserted,
                    data = cells
                };

                // Each built row's key is also added to the attributeKeys field.
                attributeKeys.Add(changes.Key);

                rows.Add(row);
            }
            return rows;
        }
        /// <summary>
        /// Rewrites an existing row's cells from the record's attribute changes and reports through
        /// hasErrors whether any written cell failed validation. updatedRow.data is the same array
        /// as row.data, so the caller's cells change too.
        /// </summary>
        private DSRow UpdateRowCells(DSDataTableAttribute[] attributes, DSRow row, PendingChangeCache.RecordPendingChanges changes, out Boolean hasErrors) {
            string errorTooltip = default;
            DSRow updatedRow = row;
            hasErrors = false;

            List<PendingChangeCache.RecordAttributePendingChange> unmappedChanges = new List<PendingChangeCache.RecordAttributePendingChange>();
            foreach (KeyValuePair<String, PendingChangeCache.RecordAttributePendingChange> attributeChange in changes.Attributes) {
                int index = attributes.IndexOf(attribute => attribute.key == CreateAttributeViewKey(attributeChange.Key));

                // Attribute was discarded
                if (attributeChange.Value.IsDiscardPending) {
                    string initialValue = attributeChange.Value.InitialValue;

                    // The discard check comes before the column check, so a discarded change is
                    // never put in unmappedChanges. It only touches a cell when the column exists.
                    if (index >= 0)
                        updatedRow.data[index] = new DSCellData {
                        value = initialValue.ToString(),
                        errorTooltip = String.Empty,
                        hasError = false,
                        isCellModified = false
                    };

                    continue;
                }

                // Assumption is that when a new attribute is added to the entity the native UI views won't have it
                if (index < 0) {
                    unmappedChanges.Add(attributeChange.Value);
                    continue;
                }

                // The entity attribute behind the column supplies the type rules for validation.
                AbstractEntityAttribute entityAttribute = GetEntityAttributeByAttributeViewKey(attributes[index].key);
                String value = attributeChange.Value.Value;
                // Uses the column's suggested values, or an empty list when the column has none.
                IEnumerable<string> suggestions = attributes[index].attributeValueSuggestions?.Select(v => v.value) ?? Enumerable.Empty<string>();
                // errorTooltip is overwritten on each pass and goes into this cell only.
                bool hasError = !EditDataContentValidation.IsContentValid(value, entityAttribute, suggestions, out errorTooltip);
                // Every cell rewritten here is marked modified unless the row state is Untouched.
                DSCellData cell = new DSCellData {
                    value = value?.ToString() ?? String.Empty,
                    errorTooltip = errorTooltip,
                    hasError = hasError,
                    isCellModified = updatedRow.state != DSRowPendingChangeState.Untouched
                };
                updatedRow.data[index] = cell;

                // hasErrors only ever moves from false to true, so one failing cell marks the
                // whole row.
                if (hasError)
                    hasErrors = true;
            }

            // A change with no column in this view has no cell here: a pending change holds only
            // the attribute's database name, not a position in the row, so unmappedChanges are
            // collected but not shown.

            // A data set here has no sort attribute whose changes are pushed to the table (that
            // design's SetAttributeChanges is in DataSetEditorPresenter.OtherDesign.cs).

            return updatedRow;
        }

        /// <summary>
        /// Writes each pending value as a plain cell with no error and not marked modified. Unlike
        /// UpdateRowCells, it does no validation and no discard handling: every change is written
        /// with its current Value.
        /// </summary>
        private DSRow ApplyAttributeValues(DSDataTableAttribute[] attributes, DSRow row, PendingChangeCache.RecordPendingChanges changes) {
            DSRow updatedRow = row;
            foreach (KeyValuePair<String, PendingChangeCache.RecordAttributePendingChange> attributeChange in changes.Attributes) {
                int index = attributes.IndexOf(attribute => attribute.key == CreateAttributeViewKey(attributeChange.Key));
                String value = attributeChange.Value.Value;
                updatedRow.data[index] = new DSCellData {
                    value = value.ToString(),
                    errorTooltip = String.Empty,
                    hasError = false,
                    isCellModified = false
                };
            }
            return updatedRow;
        }
        /// <summary>
        /// The view key of the column that shows the entity attribute with this database name (the
        /// inverse of GetEntityAttributeKeyByAttributeViewKey); null when no column shows it.
        /// </summary>
        private string CreateAttributeViewKey(string attributeKey) {
            // A linear scan of currentAttributes on each call, with the first match winning; the
            // row loops above therefore cost columns times changes.
            return currentAttributes.FirstOrDefault(pair => pair.Value.Key.DatabaseValue() == attributeKey).Key;
        }

        /// <summary>
        /// Both discard helpers only remove records from the cache; they leave rows alone.
        /// </summary>
        private void DiscardKeys(IEnumerable<String> keys) {
            PendingChanges.RemoveRecords(keys);
        }
        private void DiscardRecord(String key) {
            PendingChanges.RemoveRecord(key);
        }

        /// <summary>
        /// Drops only records that are marked discard-pending and still hold attribute changes.
        /// Discard-pending records with no attribute changes stay in the cache.
        /// </summary>
        private void DiscardPendingChanges() {
            if (PendingChanges.HasPendingChanges())
                foreach (var record in PendingChanges.Records)
                    if (record.Value.IsDiscardPending && record.Value.Attributes.Count > 0)
                        DiscardRecord(record.Value.Key);
        }

        /// <summary>
        /// Restores the initial values; changes with no column are skipped. Each cell is
        /// replaced whole, so error and modified flags reset to their defaults.
        /// </summary>
        private DSRow ApplyInitialValues(DSDataTableAttribute[] attributes, DSRow row, PendingChangeCache.RecordPendingChanges changes) {
            foreach (PendingChangeCache.RecordAttributePendingChange attributeChange in changes.Attributes.Values) {
                int index = attributes.IndexOf(attribute => attribute.key == CreateAttributeViewKey(attributeChange.Key));
                // Columns are looked up by view key, as in the other row helpers.
                if (index >= 0)
                    row.data[index] = new DSCellData {
                    value = attributeChange.InitialValue
                };
            }
            return row;
        }

        /// <summary>
        /// Records in Submitted state count as deleted: they are removed from the first group's
        /// rows and then from the cache. For example, rows {A,B,C} with B submitted become {A,C},
        /// and B is discarded.
        /// </summary>
        private void RefreshGroupRows(DSGroupRow[] groupRows, IEnumerable<PendingChangeCache.RecordPendingChanges> pendingChanges) {
            if (groupRows is not null)
            {
                // deletedKeys is a deferred query over pendingChanges. Filtering the rows first
                // means it is evaluated before DiscardKeys changes the cache.
                IEnumerable<string> deletedKeys = pendingChanges.Where(changes => changes.State == PendingChangeCache.PendingState.Submitted).Select(changes => changes.Key);
                if (!groupRows.IsEmpty() && !deletedKeys.IsNullOrEmpty())
                {
                    groupRows[0].rows = groupRows[0].rows.Where(row => !deletedKeys.Contains(row.key)).ToArray();
                    DiscardKeys(deletedKeys);
                }
            }
        }

        /// <summary>
        /// Drops from the cache each submitted record whose key appears in no row of any group.
        /// </summary>
        private void DiscardEmptyRecords(DSGroupRow[] groupRows) {
            // The record is discarded once, only when no group contains its key.
            foreach (PendingChangeCache.RecordPendingChanges record in PendingChanges.GetSubmittedRecords()) {
                if (groupRows.All(groupRow => groupRow.rows.Where(row => row.key == record.Key).IsEmpty())) {
                    DiscardRecord(record.Key);
                }
            }
        }

        /// <summary>
        /// Builds one section per operation, in the order delete, update, insert. If errors were
        /// recorded for an operation, the section is a "could not" header plus the error text.
        /// Otherwise, if the cache still holds records of that kind, it is a count line plus the
        /// report text. A null result gives an empty string and failedCount 0.
        /// </summary>
        private String BuildCommitMessage(AggregationContext commitResult, out Int32 failedCount) {
            if (commitResult is not null) {
                StringBuilder message = new StringBuilder();

                // Counts come from the cache, not from the reports. For example, 2 submitted, 0
                // edited and 3 created records with no errors give two count sections and
                // failedCount 5.
                Int32 deletedCount = PendingChanges.GetSubmittedRecords().Count();
                if (commitResult.HasErrors(CommitOperation.DELETE_BULK)) {
                    message.AppendLine(TermsHelper.DataSetEditor_CouldNotDeleteRecordsLabel);
                    message.AppendLine();
                    message.Append(commitResult.BuildErrorText(CommitOperation.DELETE_BULK));
                } else if (deletedCount > 0) {
                    message.AppendLine($"{deletedCount} {TermsHelper.DataSetEditor_RecordsFailedToSaveLabel} {TermsHelper.DataSetEditor_ChangesPreservedLabel}");
                    message.AppendLine();
                    message.Append(commitResult.BuildReportText(CommitOperation.DELETE_BULK));
                }

                Int32 updatedCount = PendingChanges.GetEditedRecords().Count();
                if (commitResult.HasErrors(CommitOperation.UPDATE_BULK)) {
                    // A blank line separates sections, added only when an earlier section exists.
                    if (message.ToString().Length > 0) {
                        message.AppendLine();
                    }
                    message.AppendLine(TermsHelper.DataSetEditor_CouldNotSaveUpdatedRecordsLabel);
                    message.AppendLine();
                    message.Append(commitResult.BuildErrorText(CommitOperation.UPDATE_BULK));
                    // Binary data reports are appended in both update branches.
                    message.Append(commitResult.BuildReportText(CommitOperation.UPDATE_BINARY_DATA));
                } else if (updatedCount > 0) {
                    if (message.ToString().Length > 0) {
                        message.AppendLine();
                    }
                    message.AppendLine($"{updatedCount} {TermsHelper.DataSetEditor_RecordsFailedToSaveLabel} {TermsHelper.DataSetEditor_ChangesPreservedLabel}");
                    message.AppendLine();
                    message.Append(commitResult.BuildReportText(CommitOperation.UPDATE_BULK));
                    message.Append(commitResult.BuildReportText(CommitOperation.UPDATE_BINARY_DATA));
                }

                Int32 createdCount = PendingChanges.GetCreatedRecords().Count();
                // A report here has no identifier-collision status, so no insert is counted as one.
                Int32 collisionCount = 0;
                Int32 insertedCount = createdCount - collisionCount;
                if (commitResult.HasErrors(CommitOperation.INSERT_BULK)) {
                    if (message.ToString().Length > 0) {
                        message.AppendLine();
                    }
                    message.AppendLine(TermsHelper.DataSetEditor_CouldNotSaveCreatedRecordsLabel);
                    message.AppendLine();
                    message.Append(commitResult.BuildErrorText(CommitOperation.INSERT_BULK));
                }
                else if (insertedCount > 0) {
                    if (message.ToString().Length > 0) {
                        message.AppendLine();
                    }
                    message.AppendLine($"{insertedCount} {TermsHelper.DataSetEditor_RecordsFailedToSaveLabel} {TermsHelper.DataSetEditor_ChangesPreservedLabel}");
                    message.AppendLine();
                    message.Append(commitResult.BuildReportText(CommitOperation.INSERT_BULK));
                }

                // The sum covers all three counts, whichever branch each took. With collisionCount
                // at 0, insertedCount equals createdCount.
                failedCount = deletedCount + updatedCount + insertedCount;
                return message.ToString();
            } else {
                failedCount = 0;
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns null for a null or non-multitenant entity. Otherwise it returns the test tenant
        /// for the owner module, ignoring the out value.
        /// </summary>
        private Int32? GetTestTenant(AbstractEntity entity) {
            ESpace eSpace = ParentPresenter.OwnerESpace;
            Int32? testTenant = entity is null || !entity.EffectiveIsMultitenant ? default : ParentPresenter.Aggregator.TenantsManager.GetTestTenantFor(eSpace, out _);

            return testTenant;
        }

        private AggregationContext CreateEditDataOperation() {
            Int32? testTenant = GetTestTenant(EntityInEdition);

            String eSpaceKey = ParentPresenter.OwnerESpace.Key.DatabaseValue();
            String entityKey = EntityInEdition.Key.DatabaseValue();

            // The presenter's hash code is passed to both tracking calls, so the pending-changes
            // event and the result event share one value.
            var action = GetHashCode();
            // Tracked before the commit, so it describes the cache as it was sent.
            EditDataTelemetry.TrackPendingChanges(action, ObjectInEdition, eSpaceKey, entityKey, PendingChanges.GetCreatedRecords(), PendingChanges.GetEditedRecords(), PendingChanges.GetSubmittedRecords(), PendingChanges.GetRecordsWithAttributeChanges());
            AggregationContext result = CommitPendingChanges(TopLevelPresenter.ServerCommunicationsProvider, eSpaceKey, entityKey, testTenant);
            EditDataTelemetry.TrackCommitOperationResult(action, ObjectInEdition, result);
            return result;
        }

        /// <summary>
        /// Sends the pending changes to the server, one operation at a time: the records marked
        /// for deletion (Submitted), the created records, the edited records and then the binary
        /// values. Each operation's reports, or the exception it threw, are kept in the returned
        /// context under that operation; a failing operation does not stop the next ones. Binary
        /// values of created records are sent to the server id that the insert reported for
        /// their client id.
        /// </summary>
        private AggregationContext CommitPendingChanges(global::ServiceStudio.ServerCommunications.ServerCommunicationsProvider provider, string eSpaceKey, string entityKey, int? tenantId) {
            var context = new AggregationContext();
            var suggestions = PendingChanges.AttributeValueSuggestions;

            // Run records each operation on its own. A null report list is stored as empty, and an
            // exception is stored as that operation's error instead of being rethrown.
            void Run(CommitOperation operation, Func<IEnumerable<EditDataOperationReport>> call) {
                try {
                    context.AddReports(operation, call()?.ToList() ?? new List<EditDataOperationReport>());
                } catch (Exception e) {
                    context.AddError(operation, e);
                }
            }

            // Discard-pending records are left out of every operation below.
            string[] deletedKeys = PendingChanges.GetSubmittedRecords().Where(record => !record.IsDiscardPending).Select(record => record.Key).ToArray();
            if (deletedKeys.Length > 0)
                Run(CommitOperation.DELETE_BULK, () => provider.DeleteRecords(eSpaceKey, entityKey, deletedKeys, tenantId));

            var created = PendingChanges.GetCreatedRecords().Where(record => !record.IsDiscardPending).ToList();
            if (created.Count > 0) {
                // ToArray maps the records once, before the call, so the lambda sends an already
                // built array.
                var createdInfo = PendingChangeCache.RecordMapper.MapAllRecords(created, suggestions).ToArray();
                Run(CommitOperation.INSERT_BULK, () => provider.InsertRecords(eSpaceKey, entityKey, createdInfo, tenantId));
            }

            // Edited records go to the bulk update only if they have non-binary attributes; binary
            // values are sent separately below.
            var edited = PendingChanges.GetEditedRecords().Where(record => !record.IsDiscardPending && record.HasNonBinaryAttributes()).ToList();
            if (edited.Count > 0) {
                var editedInfo = PendingChangeCache.RecordMapper.MapAllRecords(edited, suggestions).ToArray();
                Run(CommitOperation.UPDATE_BULK, () => provider.UpdateRecords(eSpaceKey, entityKey, editedInfo, tenantId));
            }

            // Maps client record ids to server ids from successful insert reports that carry both
            // ids. When a client id appears twice, the first report wins. For example, reports
            // (c1→17, Success) and (c2, Error) give {c1:"17"}.
            var insertedIds = context.GetReports(CommitOperation.INSERT_BULK)
                .Where(report => report.Status == EditDataOperationStatus.Success && !String.IsNullOrEmpty(report.ClientRecordId) && !String.IsNullOrEmpty(report.RecordId))
                .GroupBy(report => report.ClientRecordId)
                .ToDictionary(group => group.Key, group => group.First().RecordId);
            // Covers created records plus all edited records with binary changes, including edited
            // records that have only binary changes and so were not in the bulk update.
            foreach (var record in created.Concat(PendingChanges.GetEditedRecords()).Where(record => !record.IsDiscardPending && record.HasBinaryAttributeChanges())) {
                // Without an insert mapping, the record's own key is used as the server id.
                string recordId = insertedIds.TryGetValue(record.Key, out var serverId) ? serverId : record.Key;
                foreach (var attribute in record.GetBinaryAttributeChanges()) {
                    // One operation per binary attribute, each in its own Run, so one failure does
                    // not stop the others.
                    Run(CommitOperation.UPDATE_BINARY_DATA, () => {
                        // The boolean result becomes a single report, with Error status when it is
                        // false.
                        bool done = provider.InsertBinaryToRecord(eSpaceKey, entityKey, recordId, attribute.Key, attribute.BinaryDataValue, tenantId);
                        return new[] {
                            new EditDataOperationReport {
                                RecordId = recordId,
                                ClientRecordId = record.Key,
                                Status = done ? EditDataOperationStatus.Success : EditDataOperationStatus.Error
                            }
                        };
                    });
                }
            }
            return context;
        }

        /// <summary>
        /// If the commit had any failure, the cache processes the reports and keeps its changes,
        /// and a warning shows the pending count. Otherwise the cache is cleared and a success
        /// message is shown. Either way the preview and view are then refreshed.
        /// </summary>
        private void ShowCommitFeedback() {
            if (CommitResult.HasAnyFailures()) {
                PendingChanges.ProcessEditReports(CommitResult);
                // The count is the reports with COMMITED status plus CountPendingOperations, taken
                // after ProcessEditReports has updated the cache. For example, 1 committed report
                // plus an insert error with 2 created records gives 3, shown with the plural
                // label.
                int iTotalPendingRows = CommitResult.GetReportsByStatus(EditDataOperationStatus.COMMITED).Count() + CountPendingOperations();
                string recordsLabel = iTotalPendingRows > 1 ? TermsHelper.DataSetEditor_RecordsPluralLabel : TermsHelper.DataSetEditor_RecordLabel;
                string pendingMessage = $"{iTotalPendingRows} {recordsLabel} {TermsHelper.DataSetEditor_PendingSaveLabel}";
                feedbackMessage = new FeedbackMessage
                {
                    message = pendingMessage,
                    type = FeedbackMessageType.Warning,
                    show = true
                };
            }
            else {
                PendingChanges.ClearPendingChanges();
                feedbackMessage = new FeedbackMessage
                {
                    message = TermsHelper.Datasets_DataHasBeenSavedLabel,
                    type = FeedbackMessageType.CommitReportSuccess,
                    show = true
                };
            }

            RefreshPreview(datasetVO.table);
            ForceRefreshView();
        }

        /// <summary>
        /// Adds the non-discarded cached records for each bulk operation that recorded errors.
        /// Binary data errors add nothing.
        /// </summary>
        private Int32 CountPendingOperations() {
            Int32 pendingCount = 0;
            if (CommitResult.GetErrors(CommitOperation.DELETE_BULK).Any())
                pendingCount += PendingChanges.GetSubmittedRecords().Count(record => !record.IsDiscardPending);
            if (CommitResult.GetErrors(CommitOperation.INSERT_BULK).Any())
                pendingCount += PendingChanges.GetCreatedRecords().Count(record => !record.IsDiscardPending);
            if (CommitResult.GetErrors(CommitOperation.UPDATE_BULK).Any())
                pendingCount += PendingChanges.GetEditedRecords().Count(record => !record.IsDiscardPending);
            return pendingCount;
        }

        /// <summary>
        /// These three helpers only format "prefix: text". WrapAsDeleteLabel uses the attribute
        /// tooltip term and WrapAsInsertLabel uses the key term.
        /// </summary>
        private String WrapAsDeleteLabel(String text) {
            return $"{TermsHelper.DataSetEditor_AttributeTooltip}: {text}";
        }

        private String WrapAsInsertLabel(String text) {
            return $"{TermsHelper.DataSet_KeyLabel}: {text}";
        }

        private String JoinWithSeparator(String first, String second) {
            return $"{first}: {second}";
        }

        /// <summary>
        /// The plain entry point: restoreStructure is true and no group keys are passed.
        /// </summary>
        private Boolean TryQueueOperation(ITableOperation operation, Int32 recordCount, Boolean fetchExtraRecord, PreviewCallback callback, Func<Boolean> isCancelled) {
            return TryQueueOperationWork(operation, recordCount, fetchExtraRecord, true, callback, isCancelled, Enumerable.Empty<GroupByKey>());
        }

        /// <summary>
        /// Returns false without queuing in the cases below. Otherwise it builds a QueueContext,
        /// queues it and returns true; true means queued, not finished.
        /// </summary>
        private Boolean TryQueueOperationWork(
            ITableOperation operation,
            Int32 recordCount,
            Boolean fetchExtraRecord,
            Boolean restoreStructure,
            PreviewCallback callback,
            Func<Boolean> isCancelled,
            IEnumerable<GroupByKey> groupKeys) {
            // Under unit tests with a mock view and no test tenant, nothing is queued.
            if (Runtime.Instance.RunningUnitTests && ViewImplementationProvider.Instance.IsMock &&
                Aggregator.TenantsManager.GetTestTenantFor(((ICommandTarget)operation).OwnerESpace, out _).HasValue == false)
            {
                return false;
            }

            // No preview is queued during a merge.
            if (MergeContext.IsMerge())
                return false;

            if (Runtime.Instance.RunningUnitTests)
            {
                restoreStructure = false;
            }
            // The operation's grandparent must be an AbstractQuery, or the cast throws.
            AbstractQuery query = (AbstractQuery)operation.Parent.Parent;
            if (!TestQuery.IsValidForTestQuery(query))
                return false;

            // For example, recordCount 50 with fetchExtraRecord gives 51 records to fetch.
            Int32 extraRecord = (fetchExtraRecord ? 1 : 0), recordsToFetch = recordCount + extraRecord;
            // Generations are read now, before queuing, for the later check described below.
            Int64 viewGeneration = dataSet.ViewGeneration, tableViewGeneration = dataSet.Table.ViewGeneration;
            Int32? maxRecords = null;
            // Nothing runs when the data set is ready: a data set here keeps no details
            // filter to rebuild, its details filters are read from the table's details operation
            // when asked for.
            Action<AbstractDataSet> onDataSetReady = null;
            // Only the root operation with no grouping uses the query's MaxRecords, capped at
            // recordsToFetch. With 51 to fetch, MaxRecords 10 stays 10 and MaxRecords 100 becomes
            // 51.
            if (operation == dataSet.Table.RootOperation && groupKeys.IsEmpty())
            {
                maxRecords = query.MaxRecords.AsIntegerLiteral();
                // If MaxRecords is greater then the number of records fetched by default, don't use it
                if (maxRecords.HasValue && maxRecords > recordsToFetch)
                {
                    maxRecords = recordsToFetch;
                }
            }

            // A grouped or nested operation, or a MaxRecords with no integer literal, falls back
            // to recordsToFetch.
            if (!maxRecords.HasValue)
            {
                maxRecords = recordsToFetch;
            }

            // The query runs on the preview queue; it reports back through the callback unless the
            // request was cancelled or the data set changed meanwhile.
            var queueContext = new QueueContext
            {
                dataSet = dataSet,
                rootOperation = operation,
                groupByKeys = groupKeys,
                presenter = this,
                callback = callback,
                viewGeneration = viewGeneration,
                tableViewGeneration = tableViewGeneration,
                canExecute = () => !isCancelled(),
                maxRecords = maxRecords,
                countRecords = fetchExtraRecord,
                onDataSetReady = onDataSetReady,
                requestedRecords = recordCount
            };
            // RunTestQuery runs later on the preview queue, not in this call.
            QueueWork(queueContext.RunTestQuery);
            return true;
        }

        /// <summary>
        /// Returns one publish icon for the four outdated-model or publish-required preview
        /// messages, and null for any other message.
        /// </summary>
        private static IconPlaceholder[] GetPreviewDataIcons(MessageDefinition message)
        {
            if (!message.Id.IsOneOf(PresenterMessageId.PreviewData_OutdatedDataModel,
                PresenterMessageId.PreviewData_PublishRequired,
                PresenterMessageId.PreviewData_UProviderPublishRequired,
                PresenterMessageId.PreviewData_ConsumerPublishRequired))
                return null;

            return new IconPlaceholder[]
            {
                new IconPlaceholder()
                {
                    id = "publish",
                    url = "Icons/ModuleVersionControl/linear-cloud-upload.svg",
                }
            };
        }
    }
}
