/*
 * Collects Edit Data usage and failure details into TelemetryParameters and sends them as a
 * generic statistic named "EditData", whose EventType entry names one member of the private enum.
 * Each internal Track method reads keys and flags from the entity that owns the given
 * AbstractObject (found through GetAbstractEntity), or from a pending-change cache, commit
 * reports, the presenter's server properties or an exception. It then passes the set to the
 * private SendEditDataEventTelemetry(eventType, param) overload, either directly or through
 * SendRecordPendingTelemetry or the count-based SendEditDataEventTelemetry overload. Each path
 * that builds parameters runs inside Safe.Action with ExecuteWithSilentErrorHandling tagged
 * ExceptionType.EditData, so a failure while gathering or sending goes to that handler. The class
 * keeps no instance state.
 */
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.EditData;
using ServiceStudio.Model;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.EditData
{
    /// <summary>
    /// Holds only static members and constants, so it is never instantiated; each call builds a
    /// fresh TelemetryParameters set, and nothing carries over between calls except the static
    /// label field.
    /// </summary>
    internal class EditDataTelemetry
    {
        internal const string EditDataName = "EditData";
        internal const string EditDataTitlePrefix = "Edit Data : ";
        internal const string TelemetrySendingPrefix = "Sending telemetry ";
        internal const string ApplyChangesFailedPrefix = "Failed to apply changes for operation: ";
        internal const string AvailabilityCheckFailedMessage = "Failed to check for Edit data availability";
        internal const string FixExpressionFailedMessage = "Failed to fix expression value when evaluating its value.";
        internal const string MergeForeignKeyFailedMessage = "Failed to merge foreign key information into datatable.";
        internal const string OperationReportDialogDatagridName = "OperationReportDialogDatagrid";

        /// <summary>
        /// Computed once when the class is initialized: the enum member's name followed by a
        /// looked-up resource string. If that lookup throws, the type initializer fails and later
        /// uses of the class throw TypeInitializationException.
        /// </summary>
        internal static string FetchForeignKeyEventLabel =
            EditDataTelemetryEventType.FetchForeignKeyRecords.ToString() + StringResources.LookupString(11801);

        /// <summary>
        /// Each member's ToString() text is written as the EventType parameter, so renaming a
        /// member changes the value that telemetry consumers receive; the numeric values are never
        /// sent.
        /// </summary>
        private enum EditDataTelemetryEventType
        {
            EnvironmentEligibilityOnLogin,
            PreviewAndEditDataStartup,
            RecordPendingDeletion,
            RecordPendingInsertion,
            PreDiscardPendingChanges,
            PreCommitPendingChanges,
            CommitOperationResult,
            FetchForeignKeyRecords,
            ProblemScenario,
            FailedToOpenFKEntity,
            ViewErrorReport
        }

        /// <summary>
        /// Reports at login whether the environment can use Edit Data. It sends two feature flags,
        /// the personal-edition licence flag, the server's Edit Data V4 property and the combined
        /// availability check from DataSetEditDataUtils.
        /// </summary>
        internal static void TrackEnvironmentEligibility(ITopLevelPresenter presenter)
        {
            Safe.Action(() =>
            {
                bool isPGEFlagEnabled = FeaturesProvider.Values.PGE_EditData_GA;
                bool isDataSetDesignerNewSelectionFF = FeaturesProvider.Values.DataSetEditorNewSelectionBehavior;
                // Any missing link in the chain yields null: the presenter, the provider, the
                // properties or the key itself. Otherwise the value is compared with "1" ignoring
                // case.
                bool? isEditData4Value = presenter?.ServerCommunicationsProvider?.ServerProperties
                    ?.GetValueOrDefault(DataSetEditDataUtils.EditDataV4ServerPropertyKey)
                    ?.EqualsIgnoreCase("1");
                // Collapses the nullable result so that only an explicit match counts: "1" gives
                // true, while "0", any other text or a null chain all give false.
                bool isEditData4DBEnabled = isEditData4Value == true;
                // A missing provider or licensing info is reported as not personal edition.
                bool isPersonalEdition = presenter.ServerCommunicationsProvider?.ServerLicensingInfo?.IsPersonalEdition ?? false;

                TelemetryParameters p = new()
                {
                    {
                        "IsEditDataAvailable",
                        DataSetEditDataUtils.IsEditDataAvailable(presenter)
                    },
                    { "IsPGEFlagEnabled", isPGEFlagEnabled },
                    { "IsDataSetDesignerNewSelectionFF", isDataSetDesignerNewSelectionFF },
                    { "IsPersonalEdition", isPersonalEdition },
                    { "IsEditData4FlagEnabled", isEditData4DBEnabled }
                };

                SendEditDataEventTelemetry(EditDataTelemetryEventType.EnvironmentEligibilityOnLogin, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(13004), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Sends the startup event for the preview and edit grid. Entity-derived values are read
        /// with null propagation rather than a null-forgiving dereference, so when the parent is
        /// not an AbstractEntity these reads leave their values null (IsReferenceEntity becomes
        /// false) instead of throwing.
        /// </summary>
        internal static void TrackPreviewStartup(int featureOriginValue, IBaseTopLevelPresenter presenter, AbstractObject abstractObject)
        {
            Safe.Action(() =>
            {
                AbstractEntity? abstractEntity = GetAbstractEntity(abstractObject);

                string? espaceKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity?.OwnerESpace.Key);
                string? entityKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity?.Key);

                // Materialized with ToList so the attribute snapshot is taken now rather than when
                // the parameters are later enumerated. The snapshot holds the display type name,
                // database key and auto-number flag. It is null when there is no entity.
                var attributeList = abstractEntity?.EntityAttributes
                    .Select(
                        a => new { AttrType = a.Type?.DisplayName, Key = a.Key.DatabaseValue(), a.IsAutoNumber }
                    )
                    .ToList();

                TelemetryParameters p = new()
                {
                    { "FeatureOrigin", featureOriginValue },
                    { "Espace ID", espaceKey },
                    { "Entity ID", entityKey },
                    { "IsEditDataAvailable", DataSetEditDataUtils.IsEditDataAvailable(presenter) },
                    { "IsEditDataAvailableForEntity", DataSetEditDataUtils.IsEditDataAvailableForEntity(abstractEntity) },
                    { "EntityAttributes", attributeList },
                    { "IsReferenceEntity", abstractEntity is ReferenceEntity },
                    { "IsBuiltinEntity", abstractEntity?.IsStaticEntity },
                    { "IsClientEntity", abstractEntity?.IsClientEntity },
                    { "IsMultiTenant", abstractEntity?.IsMultitenant.ToString() }
                };

                SendEditDataEventTelemetry(EditDataTelemetryEventType.PreviewAndEditDataStartup, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(11548), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Discard-path report that takes the four record groups straight from the cache and sends
        /// them with isCommitOp false, which selects PreDiscardPendingChanges. The groups map by
        /// position: created records as inserts, edited as updates, submitted as deletes, and
        /// records with attribute changes as the binary-update list.
        /// </summary>
        internal static void TrackPendingChangesRecord(int featureOriginValue, AbstractObject abstractObject,
            PendingChangeCache pendingChangeCache)
        {
            Safe.Action(() =>
                        {
                            // The null-forgiving operator only silences the compiler. If the
                            // parent is not an AbstractEntity, the Key read below throws, the
                            // error goes to the handler, and no event is sent.
                            var abstractEntity = (AbstractObject)GetAbstractEntity(abstractObject)!;

                            var entityKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity.Key);
                            var espaceKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity.OwnerESpace.Key);

                            SendRecordPendingTelemetry(featureOriginValue, abstractObject, espaceKey, entityKey,
                                pendingChangeCache.GetCreatedRecords(), pendingChangeCache.GetEditedRecords(),
                                pendingChangeCache.GetSubmittedRecords(), pendingChangeCache.GetRecordsWithAttributeChanges(),
                                false);
                        })
                        .ExecuteWithSilentErrorHandling(StringResources.LookupString(11625), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Commit-path counterpart of TrackPendingChangesRecord: the caller supplies the keys and
        /// record lists already split by operation, and isCommitOp true selects
        /// PreCommitPendingChanges. It needs no Safe.Action of its own because
        /// SendRecordPendingTelemetry wraps its whole body.
        /// </summary>
        internal static void TrackPendingChanges(int featureOriginValue,
            AbstractObject abstractObject,
            string espaceKey,
            string entityKey,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingInsertList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingUpdateList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingDeleteList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingUpdateBinaryList)
        {
            SendRecordPendingTelemetry(featureOriginValue, abstractObject, espaceKey, entityKey,
                pendingInsertList, pendingUpdateList, pendingDeleteList, pendingUpdateBinaryList,
                true);
        }

        /// <summary>
        /// Logged when the error report is viewed. The reason is passed through as is and may be
        /// null, but a parent that is not an AbstractEntity makes the key reads throw.
        /// </summary>
        internal static void TrackViewErrorReport(int featureOriginValue, AbstractObject abstractObject,
            string? reason)
        {
            Safe.Action(() =>
                        {
                            var abstractEntity = GetAbstractEntity(abstractObject)!;

                            var espaceKey = abstractEntity.OwnerESpace.Key.DatabaseValue();
                            var entityKey = abstractEntity.Key.DatabaseValue();

                            TelemetryParameters p = new()
                                                    {
                                                        { "FeatureOrigin", featureOriginValue },
                                                        { "Espace ID", espaceKey },
                                                        { "Entity ID", entityKey },
                                                        { "IsMultiTenant", abstractEntity.IsMultitenant.ToString() },
                                                        { "FailedApplyReason", reason }
                                                    };

                            SendEditDataEventTelemetry(EditDataTelemetryEventType.ViewErrorReport, p);
                        })
                        .ExecuteWithSilentErrorHandling(StringResources.LookupString(11687), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Summarizes a commit. For each of the four operations (bulk insert, update, delete and
        /// binary update) it reports the total number of reports, how many Failed, how many
        /// succeeded, and the successful records projected to record id, operation name and error
        /// message.
        /// </summary>
        internal static void TrackCommitOperationResult(int featureOriginValue, AbstractObject abstractObject,
            AggregationContext operationResult)
        {
            Safe.Action(() =>
                        {
                            var abstractEntity = GetAbstractEntity(abstractObject)!;

                            var entityKey = abstractEntity.Key.DatabaseValue();
                            var espaceKey = abstractEntity.OwnerESpace.Key.DatabaseValue();

                            // operationResult may be null; in that case every count and projection
                            // below is null rather than zero.
                            var insertReports = operationResult?.GetReports(CommitOperation.INSERT_BULK);
                            // Where is deferred, so each Count() call re-runs the Success filter
                            // over the reports. The projected sequences are enumerated only when
                            // something reads the parameters, not here.
                            var bulkInsertReports = insertReports?
                                .Where(r => r.Status == EditDataOperationStatus.Success);

                            var updateReports = operationResult?.GetReports(CommitOperation.UPDATE_BULK);
                            var bulkUpdateReports = updateReports?
                                .Where(r => r.Status == EditDataOperationStatus.Success);

                            var deleteReports = operationResult?.GetReports(CommitOperation.DELETE_BULK);
                            var bulkDeleteReports = deleteReports?
                                .Where(r => r.Status == EditDataOperationStatus.Success);

                            var updateBinaryReports = operationResult?.GetReports(CommitOperation.UPDATE_BINARY_DATA);
                            var bulkUpdateBinaryReports = updateBinaryReports?
                                .Where(r => r.Status == EditDataOperationStatus.Success);

                            // Worked example for inserts: five reports, two Failed and three
                            // Success, give a ServerRequestCount of 5, a ServerResponseCount of 2
                            // and a BulkInsertPassed of 3. A status that is neither Success nor
                            // Failed counts in the total but in neither of the other two numbers.
                            TelemetryParameters p = new()
                                                    {
                                                        { "FeatureOrigin", featureOriginValue },
                                                        { "Espace ID", espaceKey },
                                                        { "Entity ID", entityKey },
                                                        { "IsMultiTenant", abstractEntity.IsMultitenant.ToString() },

                                                        {
                                                            "ServerRequestCount",
                                                            insertReports?.Count()
                                                        },
                                                        {
                                                            "ServerResponseCount",
                                                            insertReports?.Count(r => r.Status == EditDataOperationStatus.Failed)
                                                        },
                                                        {
                                                            "BulkInsertPassed",
                                                            bulkInsertReports?.Count()
                                                        },
                                                        {
                                                            "BulkInsertReportsPassed",
                                                            bulkInsertReports?.Select(r => new { r.RecordId, Operation = CommitOperation.INSERT_BULK.ToString(), r.ErrorMessage })
                                                        },
                                                        {
                                                            StringResources.LookupString(10427),
                                                            updateReports?.Count()
                                                        },
                                                        {
                                                            StringResources.LookupString(10437),
                                                            updateReports?.Count(r => r.Status == EditDataOperationStatus.Failed)
                                                        },
                                                        {
                                                            "BulkUpdatePassed",
                                                            bulkUpdateReports?.Count()
                                                        },
                                                        {
                                                            "BulkUpdateReportsPassed",
                                                            bulkUpdateReports?.Select(r => new { r.RecordId, Operation = CommitOperation.UPDATE_BULK.ToString(), r.ErrorMessage })
                                                        },
                                                        {
                                                            StringResources.LookupString(11051),
                                                            deleteReports?.Count()
                                                        },
                                                        {
                                                            StringResources.LookupString(11061),
                                                            deleteReports?.Count(r => r.Status == EditDataOperationStatus.Failed)
                                                        },
                                                        {
                                                            "BulkDeletePassed",
                                                            bulkDeleteReports?.Count()
                                                        },
                                                        {
                                                            "BulkDeleteReportsPassed",
                                                            bulkDeleteReports?.Select(r => new { r.RecordId, Operation = CommitOperation.DELETE_BULK.ToString(), r.ErrorMessage })
                                                        },
                                                        {
                                                            StringResources.LookupString(11163),
                                                            updateBinaryReports?.Count()
                                                        },
                                                        {
                                                            StringResources.LookupString(11186),
                                                            updateBinaryReports?.Count(r => r.Status == EditDataOperationStatus.Failed)
                                                        },
                                                        {
                                                            "BulkUpdateBinaryPassed",
                                                            bulkUpdateBinaryReports?.Count()
                                                        },
                                                        {
                                                            "BulkUpdateBinaryReportsPassed",
                                                            bulkUpdateBinaryReports?.Select(r => new { r.RecordId, Operation = CommitOperation.UPDATE_BINARY_DATA.ToString(), r.ErrorMessage })
                                                        }
                                                    };

                            SendEditDataEventTelemetry(EditDataTelemetryEventType.CommitOperationResult, p);
                        })
                        .ExecuteWithSilentErrorHandling(StringResources.LookupString(11750), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Reports failed keys. Each key is paired with whether the cache holds a record for it in
        /// the Pending state, and the number of keys is sent as the row count. It passes isDelete
        /// true, so the event is RecordPendingDeletion with DELETE_BULK as the operation.
        /// </summary>
        internal static void TrackRecordAttributes(int featureOriginValue, AbstractObject abstractObject,
            PendingChangeCache pendingChangeCache, IEnumerable<string> failedKeys)
        {
            Safe.Action(() =>
            {
                // The Select is lazy, so HasDataSetChanges runs against the cache when the list is
                // enumerated, not here. Example: keys "a" and "b" with only "a" Pending give a row
                // count of 2 and the pairs (a, true) and (b, false).
                Tuple<string, object> changeListTuple = new(
                    "ObjectChangesList",
                    failedKeys.Select(key => new
                    {
                        key,
                        hasChanges = HasDataSetChanges(pendingChangeCache, key)
                    }));
                // failedKeys.Count() enumerates the keys once more, separately from the lazy list
                // in the tuple.
                SendEditDataEventTelemetry(featureOriginValue, abstractObject, failedKeys.Count(), true, changeListTuple);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(11327), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Passes isDelete false, which selects the RecordPendingInsertion event and INSERT_BULK as
        /// the operation value. additionalRows becomes the row count and may be null.
        /// </summary>
        internal static void TrackRecordDeletion(int featureOriginValue,
            AbstractObject abstractObject, int? additionalRows)
        {
            SendEditDataEventTelemetry(featureOriginValue, abstractObject, additionalRows, false, null);
        }

        /// <summary>
        /// Reports a foreign-key record fetch. It sends the four foreign-key object keys, the
        /// system-id flag, the fetched and modified row counts, the multi-tenant flag for the
        /// foreign side and the elapsed time.
        /// </summary>
        internal static void TrackFetchForeignKeyRecords(int featureOriginValue, AbstractObject abstractObject, ObjectKey fkID,
            ObjectKey fkAbstractObjectID, ObjectKey? fkAbstractEntityID, ObjectKey? fkAbstractEntityAttributeID, bool isSysID,
            int? records, int numRowsModified, bool isNTenant, double elapsedTime)
        {
            Safe.Action(() =>
                        {
                            AbstractEntity? abstractEntity = GetAbstractEntity(abstractObject);

                            // The ! dereference throws when the parent is not an AbstractEntity,
                            // which stops the event before anything is sent.
                            string? entityKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity!.Key);
                            string? espaceKey = BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity.OwnerESpace.Key);

                            // Convert.ToInt32 rounds elapsedTime to the nearest whole number, with
                            // ties going to the even one: 2.4 gives 2, 2.5 gives 2 and 3.5 gives
                            // 4. A NaN or out-of-range value throws OverflowException, which ends
                            // the lambda before sending.
                            TelemetryParameters p = new()
                                                    {
                                                        { "FeatureOrigin", featureOriginValue },
                                                        { "Espace ID", espaceKey },
                                                        { "Entity ID", entityKey },
                                                        { "IsMultiTenant", abstractEntity.IsMultitenant.ToString() },
                                                        { "FKint", BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(fkID) },
                                                        {
                                                            "FKAbstractObjectID", BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(fkAbstractObjectID)
                                                        },
                                                        {
                                                            "FKAbstractEntityID", BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(fkAbstractEntityID)
                                                        },
                                                        {
                                                            "FKAbstractEntityAttributeID",
                                                            BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(fkAbstractEntityAttributeID)
                                                        },
                                                        { "FKisSystemID", isSysID },
                                                        { "FKRecordCount", records },
                                                        { "FKUpdatedCount", numRowsModified },
                                                        { "FKisMultiTenant", isNTenant },
                                                        { "ElapsedTimeSeconds", Convert.ToInt32(elapsedTime) }
                                                    };

                            SendEditDataEventTelemetry(EditDataTelemetryEventType.FetchForeignKeyRecords, p);
                        })
                        .ExecuteWithSilentErrorHandling(StringResources.LookupString(11376), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Reports a foreign-key attribute whose referenced entity could not be opened. It sends
        /// keys for the edited entity, the attribute, the referenced entity, its owner eSpace and
        /// its identifier attribute.
        /// </summary>
        internal static void TrackFailedToOpenFKEntity(int featureOriginValue, AbstractObject abstractObject,
            AbstractEntityAttribute abstractEntityAttribute, AbstractEntity refEntity)
        {
            Safe.Action(() =>
            {
                AbstractEntity? abstractEntity = GetAbstractEntity(abstractObject);

                // Only the edited entity's owner eSpace is read with ?.; refEntity's owner and the
                // result of refEntity.GetIdentifier() are dereferenced directly, so a null at
                // either stops the event.
                TelemetryParameters p = new()
                                        {
                                            { "FeatureOrigin", featureOriginValue },
                                            { "Espace ID", BridaNia.RuntimeCommon.ObjectKeyUtils.DatabaseValue(abstractEntity!.OwnerESpace?.Key) },
                                            { "Entity ID", abstractEntity.Key.DatabaseValue() },
                                            { "IsMultiTenant", abstractEntity.IsMultitenant.ToString() },
                                            { "FKAttributeId", abstractEntityAttribute.Key.DatabaseValue() },
                                            { "FKEspaceId", refEntity.OwnerESpace.Key.DatabaseValue() },
                                            { "FKEntityId", refEntity.Key.DatabaseValue() },
                                            { "FKIdentifierId", refEntity.GetIdentifier().Key.DatabaseValue() }
                                        };

                SendEditDataEventTelemetry(EditDataTelemetryEventType.FailedToOpenFKEntity, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(11464), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Builds the pending-changes event shared by the commit and discard paths. Counts are null
        /// when their list is null, while key lists are null when their list is null or empty. For
        /// example, an empty delete list reports a delete count of 0 and no delete keys.
        /// </summary>
        private static void SendRecordPendingTelemetry(int featureOriginValue, AbstractObject abstractObject,
            string espaceKey, string entityKey,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingInsertList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingUpdateList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingDeleteList,
            IEnumerable<PendingChangeCache.RecordPendingChanges> pendingUpdateBinaryList,
            bool isCommitOp)
        {
            Safe.Action(() =>
            {
                AbstractEntity? abstractEntity = GetAbstractEntity(abstractObject);

                // Each Count() enumerates its sequence here; the key projections below enumerate
                // it again when read, so both passes must see the same records for the counts and
                // key lists to agree.
                int? insertCount = pendingInsertList?.Count();
                int? updateCount = pendingUpdateList?.Count();
                int? deleteCount = pendingDeleteList?.Count();
                int? updateBinaryCount = pendingUpdateBinaryList?.Count();

                // Entity attribute keys are materialized with ToList, while the record projections
                // stay lazy. The update list appears twice: once as bare keys and once with each
                // record's changed attribute keys. The binary list reports only the keys from
                // GetBinaryAttributeChanges.
                TelemetryParameters p = new()
                {
                    { StringResources.LookupString(9710), featureOriginValue },
                    { StringResources.LookupString(9225), espaceKey },
                    { StringResources.LookupString(9222), entityKey },
                    { StringResources.LookupString(9235), abstractEntity!.IsMultitenant.ToString() },
                    { StringResources.LookupString(9253), insertCount },
                    { StringResources.LookupString(9287), updateCount },
                    {
                        StringResources.LookupString(9313),
                        abstractEntity.EntityAttributes.Select(a => a.Key.DatabaseValue()).ToList()
                    },
                    {
                        StringResources.LookupString(9329),
                        !pendingDeleteList.IsNullOrEmpty() ? pendingDeleteList.Select(r => r.Key) : null
                    },
                    {
                        StringResources.LookupString(9374),
                        pendingUpdateList.IsNullOrEmpty() ? null : pendingUpdateList?.Select(r => r.Key)
                    },
                    {
                        StringResources.LookupString(9381),
                        pendingUpdateList.IsNullOrEmpty()
                            ? null
                            : pendingUpdateList?.Select(r => new { r.Key, Attributes = r.Attributes.Select(a => a.Key) })
                    },
                    { StringResources.LookupString(9408), deleteCount },
                    { StringResources.LookupString(9442), updateBinaryCount },
                    {
                        StringResources.LookupString(10009),
                        pendingUpdateBinaryList.IsNullOrEmpty()
                            ? null
                            : pendingUpdateBinaryList?.Select(r => new { r.Key, Attributes = r.GetBinaryAttributeChanges().Select(c => c.Key) })
                    }
                };

                // isCommitOp alone decides between the pre-commit and pre-discard event types; the
                // parameter keys are the same for both.
                SendEditDataEventTelemetry(
                    isCommitOp
                        ? EditDataTelemetryEventType.PreCommitPendingChanges
                        : EditDataTelemetryEventType.PreDiscardPendingChanges, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(12062), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Common builder for the insertion and deletion record events. It adds the entity keys and
        /// multi-tenant flag, the operation name (DELETE_BULK when isDelete is true, else
        /// INSERT_BULK), the row count, and at most one extra entry from additionalTuple.
        /// </summary>
        private static void SendEditDataEventTelemetry(int featureOriginValue, AbstractObject abstractObject,
            int? countChange, bool isDelete, Tuple<string, object>? additionalTuple = null)
        {
            Safe.Action(() =>
            {
                AbstractEntity? abstractEntity = GetAbstractEntity(abstractObject);

                TelemetryParameters p = new()
                {
                    { "FeatureOrigin", featureOriginValue },
                    { "Espace ID", abstractEntity!.OwnerESpace.Key.DatabaseValue() },
                    { "Entity ID", abstractEntity.Key.DatabaseValue() },
                    { "IsMultiTenant", abstractEntity.IsMultitenant.ToString() },
                    {
                        StringResources.LookupString(10126),
                        isDelete ? CommitOperation.DELETE_BULK.ToString() : CommitOperation.INSERT_BULK.ToString()
                    },
                    { "Source/Destination rows count", countChange }
                };

                // Only a single extra entry is supported; a null tuple sends the base set
                // unchanged.
                if (additionalTuple != null)
                {
                    p.Add(additionalTuple.Item1, additionalTuple.Item2);
                }

                SendEditDataEventTelemetry(
                    isDelete
                        ? EditDataTelemetryEventType.RecordPendingDeletion
                        : EditDataTelemetryEventType.RecordPendingInsertion, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(12140), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Generic failure event; with no exception, the three exception entries are null. ex_inner
        /// carries the InnerException object itself rather than its message, so how it appears
        /// depends on how the telemetry layer serializes it.
        /// </summary>
        internal static void TrackProblemScenario(string? action, Exception? ex = null, TelemetryParameters? param = null)
        {
            Safe.Action(() =>
            {
                TelemetryParameters p = new()
                {
                    { "FeatureName", action },
                    { "ex", ex?.Message },
                    { "ex_stack", ex?.StackTrace },
                    { "ex_inner", ex?.InnerException }
                };

                // Caller-supplied parameters are merged into the base set with
                // TelemetryParameters' + operator. This happens before EventType is appended in
                // the final send.
                if (param != null)
                {
                    p += param;
                }

                SendEditDataEventTelemetry(EditDataTelemetryEventType.ProblemScenario, p);
            })
            .ExecuteWithSilentErrorHandling(StringResources.LookupString(12211), ExceptionType.EditData, null, null);
        }

        /// <summary>
        /// Final step for every event in this class: it appends EventType, then sends the set under
        /// the single statistic name "EditData", so consumers tell events apart by EventType. It
        /// modifies the caller's set in place and has no error handling of its own; every caller
        /// here invokes it inside a Safe.Action body.
        /// </summary>
        private static void SendEditDataEventTelemetry(EditDataTelemetryEventType eventType, TelemetryParameters param)
        {
            param.Add("EventType", eventType.ToString());

            SSTelemetry.Statistics.Generic("EditData", param, null, null);
        }

        /// <summary>
        /// Returns true only when the cache has a record for datasetId and that record is in the
        /// Pending state. An unknown id or any other state gives false.
        /// </summary>
        private static bool HasDataSetChanges(PendingChangeCache pendingChangeCache, string datasetId)
        {
            if (pendingChangeCache.TryGetRecord(datasetId, out var dataSetChange))
            {
                return dataSetChange.State == PendingChangeCache.PendingState.Pending;
            }

            return false;
        }

        /// <summary>
        /// Returns the object's parent when it is an AbstractEntity and null otherwise. Callers
        /// that apply ! to the result throw on the null case, while TrackPreviewStartup carries the
        /// null through.
        /// </summary>
        private static AbstractEntity? GetAbstractEntity(AbstractObject abstractObject)
        {
            return abstractObject.GetParent() as AbstractEntity;
        }
    }
}
