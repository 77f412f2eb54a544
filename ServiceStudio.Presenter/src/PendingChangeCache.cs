/*
 * Tracks unsaved attribute edits per record, keyed by record id, and shares them through
 * PendingChangesStore under a key built from module, user, eSpace GUID and active model key.
 * Locally created records get a GUID key, start Waiting and are seeded with evaluated default
 * values. Edits to records not yet cached create Full entries, which later move to Submitted.
 * Removal and discard methods either drop entries from the shared Records dictionary or flag them,
 * and ProcessEditReports drops those the server reported as saved. RecordMapper turns cached
 * records into EntityRecordInfo objects, swapping suggestion labels for their values.
 */
using BridaNia.Communication.RESTServices.DTO;
using ServiceStudio.AI;
using ServiceStudio.CrashAPI;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using static ServiceStudio.CrashAPI.ExecutionExtensions;
using static ServiceStudio.Model.BasicTypes;
using ServiceStudio.View;
using static BridaNia.RuntimeCommon.StringUtils;
using BridaNia.RuntimeCommon;
using DateTime = System.DateTime;

class PendingChangeCache
{
    #region Class Member

    /// <summary>
    /// Pending records by key: a GUID string for records created here, or the caller's key
    /// (possibly a server id) for Full entries; loaded from the store in the constructor.
    /// </summary>
    internal ConcurrentDictionary<string, RecordPendingChanges> Records;

    /// <summary>
    /// Store key in the form module*user*eSpaceGuid*modelKey, so caches built with the same four
    /// parts share one entry in PendingChangesStore.
    /// </summary>
    private readonly string _notPersistentRecordKey;
    /// <summary>
    /// Built with a fresh, empty environment stack; only used by CreateRecord to evaluate attribute
    /// default values.
    /// </summary>
    private readonly ExpressionEvaluator _expressionEvaluator;

    /// <summary>
    /// Value suggestions per attribute key, handed to RecordMapper so labels stored as attribute
    /// values can be swapped for the suggestion's value.
    /// </summary>
    internal ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> AttributeValueSuggestions = new ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>>();
    /// <summary>
    /// Maps a client record id to a server record id; MustGetRecordPendingChanges falls back to it
    /// when a key is not found in Records.
    /// </summary>
    internal ConcurrentDictionary<string, string> _temporaryIdsMapping = new ConcurrentDictionary<string, string>();

    #endregion

    #region Public Methods

    public PendingChangeCache(ESpace eSpace, string moduleName = "", string userName = "", string activeModelKey = "")
    {
        // Empty optional arguments still leave their '*' separators, e.g. "**{guid}*" when only
        // the eSpace is given.
        _notPersistentRecordKey = $"{moduleName}*{userName}*{eSpace.Key.AsGuid}*{activeModelKey}";
        Records = PendingChangesStore.Instance.GetRecords(_notPersistentRecordKey);
        ExpressionEvaluator.EnvironmentStack environmentStack = new();
        _expressionEvaluator = new(eSpace, null, environmentStack);
    }

    public void Save()
    {
        PendingChangesStore.Instance.AddRecords(_notPersistentRecordKey, Records);
        // The records are stored under this cache's key first, and only then is ClearAll called on
        // the store.
        PendingChangesStore.Instance.ClearAll();
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Returns the ID used to identify this record.
    /// </summary>
    internal string CreateRecordKey(IEnumerable<AbstractEntityAttribute>? entityAttributes = null)
    {
        // Creates and registers a Waiting record with defaults, returning only its new GUID key.
        return CreateRecord(entityAttributes).Key;
    }

    /// <param name="recordKey">If the record key corresponds to a full offline record, this is the server assigned Id, otherwise
    /// it is the temporary client assigned id.</param>
    /// <param name="attributeKey">Database name of the attribute.</param>
    /// <param name="attributeInitialValue">The original attribute value. Using this value we are able to determine if the
    /// attribute was indeed changed in the initial state of the app.</param>
    internal void SetAttributeValue(string recordKey, string attributeKey, string attributeInitialValue, string attributeValue, byte[]? attributeBinaryDataValue = null)
    {
        DebugExtensions.MustBeSet(attributeKey, nameof(attributeKey));
        // Never null: an empty key yields a new Waiting record and an unknown key yields a new
        // Full record, so the branches below always have a target.
        var pendingRecords = MustGetRecordPendingChanges(recordKey);
        // Checked first because AddAttribute uses Dictionary.Add, which throws on an existing key;
        // a known attribute keeps its original initial value and only its current value changes.
        if (!pendingRecords.Attributes.TryGetValue(attributeKey, out var attribute))
        {
            if (attributeBinaryDataValue != null)
            {
                pendingRecords.AddAttribute(attributeKey, attributeInitialValue, attributeValue, attributeBinaryDataValue);
            }
            else
            {
                pendingRecords.AddAttribute(attributeKey, attributeInitialValue, attributeValue);
            }
        }
        else
        {
            if (attributeBinaryDataValue != null)
            {
                pendingRecords.UpdateAttribute(attributeKey, attributeValue, attributeBinaryDataValue);
            }
            else
            {
                pendingRecords.UpdateAttribute(attributeKey, attributeValue);
            }
        }
    }

    /// <summary>
    /// Removes a given attribute key (within a given records) from the current scope (attribute state + record state)
    /// </summary>
    /// <param name="recordKey"><see cref="SetAttributeValue(string, string, string, string, byte[])"/> for a key description</param>
    /// <param name="attributeKey">Database name of the attribute</param>
    internal void RemoveAttribute(string recordKey, string attributeKey)
    {
        TryGetRecord(recordKey, out RecordPendingChanges pendingRecords);
        pendingRecords.Attributes.Remove(attributeKey);
        // Only Full records left with no attributes are flagged; an emptied Waiting record stays
        // as a record to create.
        if (IsEmptyFullRecord(pendingRecords))
        {
            // Flags the record instead of removing it, so it remains in Records and in the results
            // of GetRecords.
            DiscardRecord(pendingRecords);
        }
    }

    internal void MarkAllSubmitted(IEnumerable<string> recordKeys)
    {
        foreach (string key in recordKeys)
        {
            MarkSubmitted(key);
        }
    }

    internal void MarkSubmitted(string recordKey)
    {
        // Only Full records change state; Waiting and already Submitted records keep their state.
        if (TryGetRecord(recordKey, out RecordPendingChanges pendingRecords))
        {
            if (pendingRecords.State == PendingState.Full)
            {
                pendingRecords.State = PendingState.Submitted;
            }
        }
        else
        {
            // An unknown key gets a new, attribute-less Full record that is immediately marked
            // Submitted.
            var states = NewFullOfflinePendingRecords(recordKey);
            states.State = PendingState.Submitted;
        }
    }

    internal bool HasPendingChanges()
    {
        return Records.Count > 0;
    }

    internal void ClearPendingChanges()
    {
        // Skips the store call when nothing is cached.
        if (HasPendingChanges())
        {
            Records.Clear();
            PendingChangesStore.Instance.RemoveRecords(_notPersistentRecordKey);
        }
    }

    internal void RemoveRecords(IEnumerable<string> recordKeys)
    {
        foreach (string key in recordKeys)
        {
            RemoveRecord(key);
        }
    }

    internal void RemoveRecord(string recordKey)
    {
        // Missing keys are ignored; the removed value is discarded.
        Records.TryRemove(recordKey, out RecordPendingChanges states);
    }

    internal void ProcessEditReports(AggregationContext context)
    {
        // Lazily filtered, so only successful reports are walked, and only when something is
        // pending.
        IEnumerable<EditDataOperationReport> successfulRequests = context.GetMergedReports().Where(report => report.Status == EditDataOperationStatus.Success);

        if (HasPendingChanges())
        {
            foreach (EditDataOperationReport inputInfo in successfulRequests)
            {
                // A report can carry a server id, a client id or both; each present id is removed,
                // since the record may be cached under either key.
                if (inputInfo.RecordId != null)
                {
                    Records.TryRemove(inputInfo.RecordId, out RecordPendingChanges states);
                }
                if (inputInfo.ClientRecordId != null)
                {
                    Records.TryRemove(inputInfo.ClientRecordId, out RecordPendingChanges states);
                }
            }
        }
    }

    void DiscardRecord(RecordPendingChanges recordToDiscard)
    {
        // Only sets the flag; the record stays in Records until removed or cleared.
        recordToDiscard.IsDiscardPending = true;
    }

    void MapTemporaryIds(AggregationContext context)
    {
        var succeededReports = context.GetReportsByStatus(EditDataOperationStatus.Success);

        foreach (EditDataOperationReport report in succeededReports)
        {
            // Only reports carrying both ids can be mapped; the first mapping for a client id is
            // kept because TryAdd does not overwrite.
            if (report.RecordId.IsNullOrEmpty() || report.ClientRecordId.IsNullOrEmpty())
            {
                continue;
            }

            _temporaryIdsMapping.TryAdd(report.ClientRecordId!, report.RecordId!);
        }
    }

    internal void DiscardAll(IEnumerable<string>? recordKeys = null)
    {
        // With no keys every cached record is flagged; unknown keys are skipped by GetRecords.
        GetRecords(recordKeys).Apply(DiscardRecord);
    }

    internal bool TryGetRecordsWithAttributeChanges(out IEnumerable<RecordPendingChanges>? result)
    {
        // Filters by binary data only; returns true when at least one record holds an attribute
        // with non-empty binary data.
        return (result = Records.Values.Where(record => record.HasBinaryAttributeChanges())) is { } && result.Count() > 0;
    }

    internal IEnumerable<RecordPendingChanges> GetRecords(IEnumerable<string>? recordKeys = null)
    {
        if (recordKeys == null)
        {
            // Returns the dictionary's values rather than a filtered list.
            return Records.Values;
        }
        else
        {
            // Keys not present in Records are skipped, so GetRecord's indexer cannot throw here;
            // ToList fixes the result at call time.
            return recordKeys
                .Where(Records.ContainsKey)
                .Select(GetRecord)
                .ToList();
        }
    }

    internal IEnumerable<RecordPendingChanges> GetCreatedRecords()
    {
        // Waiting records, oldest first, so records are listed in the order they were created.
        return GetCreatedRecordsByTimestamp();
    }

    internal IEnumerable<RecordPendingChanges> GetEditedRecords()
    {
        // Full records are those created for edits to records that exist outside this cache.
        return GetRecordsInState(PendingState.Full);
    }

    internal IEnumerable<RecordPendingChanges> GetSubmittedRecords()
    {
        return GetRecordsInState(PendingState.Submitted);
    }

    internal bool TryGetRecord(string recordKey, out RecordPendingChanges pendingChanges)
    {
        return Records.TryGetValue(recordKey, out pendingChanges);
    }

    internal RecordPendingChanges CreateRecord(IEnumerable<AbstractEntityAttribute>? entityAttribute = null)
    {
        // A fresh GUID string, so the key cannot collide with server ids already in Records.
        string recordKey = NewRecordId();
        var result = new RecordPendingChanges
        {
            NewRecordTimestamp = DateTime.Now,
            Key = recordKey,
            State = PendingState.Waiting
        };

        if (entityAttribute is not null)
        {
            // handle default values
            foreach (AbstractEntityAttribute attribute in entityAttribute)
            {
                // Auto-number attributes are skipped, so the record has no entry for them.
                if (attribute.IsAutoNumber.Equals(AutoNumber.No))
                {
                    string defaultValue = string.Empty;
                    if (attribute.DefaultValue != null)
                    {
                        // A null evaluation result becomes an empty string; attributes without a
                        // default also get an empty string.
                        defaultValue = _expressionEvaluator.EvaluateExpression(attribute.DefaultValue).GetRawValue()?.ToString() ?? string.Empty;

                        if (attribute.AttributeType is ServiceStudio.Model.BasicTypes.DateTime || attribute.AttributeType is Date || attribute.AttributeType is Time || attribute.AttributeType is ServiceStudio.Model.BasicTypes.Boolean)
                        {
                            // These basic types require a certain string format, so we adapt the default value
                            defaultValue = TransformValueDateBasedType(defaultValue, attribute.AttributeType);
                        }
                    }

                    // Initial and current value are both the default, so the attribute starts
                    // unchanged; a duplicate attribute key would make Dictionary.Add throw.
                    result.AddAttribute(attribute.Key.DatabaseValue(), defaultValue, defaultValue);
                }
            }
        }

        // TryAdd on a fresh GUID key; the record is returned either way.
        Records.TryAdd(recordKey, result);
        return result;
    }

    private string TransformValueDateBasedType(string defaultValue, AbstractType attributeType)
    {
        // Any parse failure, e.g. a Boolean default of "yes", is swallowed and turns the value
        // into an empty string.
        return Safe.Function(() =>
        {
            if (attributeType is ServiceStudio.Model.BasicTypes.DateTime)
            {
                var time = DateTime.Parse(defaultValue);
                defaultValue = time.ToString("d MMM yyyy HH:mm");
                return defaultValue;
            }
            else if (attributeType is Date)
            {
                var time = DateTime.Parse(defaultValue);
                defaultValue = time.ToString("d MMM yyyy");
                return defaultValue;
            }
            else if (attributeType is Time)
            {
                var time = DateTime.Parse(defaultValue);
                defaultValue = time.ToString("HH:mm:ss");
                return defaultValue;
            }
            else if (attributeType is ServiceStudio.Model.BasicTypes.Boolean)
            {
                // bool.Parse ignores case, so "true" and "TRUE" both become "True".
                defaultValue = bool.Parse(defaultValue) ? "True" : "False";
                return defaultValue;
            }

            // Reached only for types other than the four above, returning the value unchanged.
            return defaultValue;
        })
        .OnError(_ => string.Empty)
        .ExecuteWithSilentErrorHandling();
    }

    private static string NewRecordId()
    {
        return Guid.NewGuid().ToString();
    }

    private RecordPendingChanges NewFullOfflinePendingRecords(string recordKey)
    {
        // NewRecordTimestamp is left at its default, which only matters for Waiting records since
        // those are the only ones ordered by it.
        var offlinePendingChanges = new RecordPendingChanges
        {
            Key = recordKey,
            State = PendingState.Full
        };

        // If another thread added the key first, the returned object is not the one stored in
        // Records.
        Records.TryAdd(recordKey, offlinePendingChanges);
        return offlinePendingChanges;
    }

    internal IEnumerable<RecordPendingChanges> GetRecordsInState(PendingState pendingChangesState)
    {
        return Records.Values.Where(record => record.State.Equals(pendingChangesState));
    }

    internal IEnumerable<RecordPendingChanges> GetCreatedRecordsByTimestamp()
    {
        return Records.Values
            .Where(record => record.State.Equals(PendingState.Waiting))
            .OrderBy(record => record.NewRecordTimestamp);
    }

    internal IEnumerable<RecordPendingChanges> GetRecordsWithAttributeChanges()
    {
        return Records.Values.Where(record => record.HasBinaryAttributeChanges());
    }

    internal bool HasRecordsInState(PendingState pendingChangesState)
    {
        // True when at least one record is in the given state.
        return Records.Values.Count(record => record.State.Equals(pendingChangesState)) > 0;
    }

    internal bool HasRecordsWithChangesInState(PendingState pendingChangesState)
    {
        // Records whose attributes all carry binary data do not count.
        return Records.Values.Count(record => record.State.Equals(pendingChangesState) && record.HasNonBinaryAttributes()) > 0;
    }

    private bool IsEmptyFullRecord(RecordPendingChanges pendingRecords)
    {
        // Used by RemoveAttribute to decide when a Full record is flagged for discard.
        return pendingRecords.State == PendingState.Full && pendingRecords.Attributes.Count == 0;
    }

    /// <summary>
    /// For a record, with a given ID, get the associated <see cref="RecordPendingChanges"/> that tracks all attribute edits.
    /// Note that this method fallback to the clientId->serverId mapping if a record with the input recordKey is not found
    /// (and thus the recordkey is treated as a clientRecordId).
    /// </summary>
    private RecordPendingChanges MustGetRecordPendingChanges(string? recordKey)
    {
        // An empty string is treated like null here.
        if (recordKey.IsNullOrEmpty())
        {
            // There can be cases where recordKey is null when selecting a record to edit
            return CreateRecord();
        }
        else
        {
            if (TryGetRecord(recordKey, out RecordPendingChanges pendingChanges))
            {
                return pendingChanges;
            }
            else if (_temporaryIdsMapping.TryGetValue(recordKey, out string? deletedId))
            {
                // Example: client id "c1" mapped to "42" returns record "42", or creates a Full
                // record keyed "42" when none exists.
                if (TryGetRecord(deletedId, out pendingChanges))
                {
                    return pendingChanges;
                }
                else
                {
                    return NewFullOfflinePendingRecords(deletedId);
                }
            }
            else
            {
                // An unknown, unmapped key is treated as an existing record being edited and
                // starts a Full entry.
                return NewFullOfflinePendingRecords(recordKey);
            }
        }
    }

    private RecordPendingChanges GetRecord(string key)
    {
        // Indexer throws for a missing key; GetRecords only calls this after ContainsKey.
        return Records[key];
    }

    /// <summary>
    /// Converts pending records to EntityRecordInfo, substituting suggestion values for labels
    /// where an attribute has suggestions.
    /// </summary>
    internal class RecordMapper
    {
        private static EntityAttributeInfo GetValue(RecordAttributePendingChange attribute, ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> suggestion)
        {
            string key = attribute.Key;
            string? attrValue = attribute.Value;

            if (suggestion.TryGetValue(key, out var valueSuggestion))
            {
                // An empty value becomes null so it can match a suggestion whose label is null.
                if (StringUtils.IsEmpty(attrValue))
                {
                    attrValue = null;
                }

                // Example: with a suggestion labelled "Portugal" and valued "PT", an attribute
                // value "Portugal" is sent as "PT"; with no matching label the value is kept.
                var matchingSuggestion = valueSuggestion.FirstOrDefault(item => item.label == attrValue);
                // FirstOrDefault yields the type's default when nothing matches, so comparing
                // against it detects a miss.
                if (!matchingSuggestion.Equals(default(AttributeValueSuggestion)))
                {
                    attrValue = matchingSuggestion.value;
                }
            }

            return new() { Key = key, Value = attrValue };
        }

        private static IEnumerable<EntityAttributeInfo> GetAttributes(IEnumerable<RecordAttributePendingChange> attributes,
            ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> suggestions)
        {
            return attributes.Select(attribute => GetValue(attribute, suggestions));
        }

        /// <summary>
        /// With excludeBinaryAttributes true, attributes holding non-empty binary data are left
        /// out; the record key becomes the Id.
        /// </summary>
        private static EntityRecordInfo GetRecord(RecordPendingChanges recordPendingChanges, ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> suggestion, bool excludeBinaryAttributes = true)
        {
            return new()
            {
                Id = recordPendingChanges.Key,
                EntityAttributesInfo = GetAttributes(excludeBinaryAttributes ?
                    recordPendingChanges.Attributes.Values.Where(attribute => !attribute.HasBinaryData()) : recordPendingChanges.Attributes.Values
                    , suggestion).ToArray()
            };
        }

        internal static IEnumerable<EntityRecordInfo> MapRecords(IEnumerable<RecordPendingChanges> pendingChanges,
            ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> suggestion,
            bool excludeBinaryAttributes = false)
        {
            // Binary attributes are kept by default here, unlike MapAllRecords.
            return pendingChanges.Select(item => GetRecord(item, suggestion, excludeBinaryAttributes));
        }

        internal static IEnumerable<EntityRecordInfo> MapAllRecords(IEnumerable<RecordPendingChanges> pendingChanges,
            ConcurrentDictionary<string, IEnumerable<AttributeValueSuggestion>> suggestion)
        {
            // Always excludes attributes with binary data.
            return pendingChanges.Select(item => GetRecord(item, suggestion, true));
        }
    }

    [Serializable]
    internal class RecordPendingChanges
    {
        /// <summary>
        /// Keyed by the attribute's database name; each key holds at most one pending change.
        /// </summary>
        public Dictionary<string, RecordAttributePendingChange> Attributes = new Dictionary<string, RecordAttributePendingChange>();

        /// <summary>
        /// Indicates the ID of this record. This key was either locally by the client or by the server
        /// and we can by looking into this attribute if we are in the presence of a local (client) record.
        /// </summary>
        public string Key { get; set; }
        /// <summary>
        /// Set only by CreateRecord and used to order Waiting records.
        /// </summary>
        public DateTime NewRecordTimestamp { get; set; }
        public bool IsDiscardPending { get; set; }
        public bool IsMostRecentEdition { get; set; }

        /// <summary>
        /// Waiting for locally created records, Full for edits to existing records, Submitted once
        /// sent.
        /// </summary>
        public PendingState State;

        internal void AddAttribute(string attributeKey, string attributeInitialValue, string attributeValue, byte[]? attributeBinaryDataValue = null)
        {
            var attribute = new RecordAttributePendingChange
            {
                Key = attributeKey,
                Value = attributeValue,
                InitialValue = attributeInitialValue,
                InitialValueHash = attributeInitialValue != null ? attributeInitialValue.GetHashCode() : 0,
                BinaryDataValue = attributeBinaryDataValue
            };
            // Throws if the key is already present.
            Attributes.Add(attributeKey, attribute);
        }

        /// <param name="attributeKey">Name of the attribute to update</param>
        /// <param name="attributeValue">Value to Update with</param>
        internal void UpdateAttribute(string attributeKey, string? attributeValue, byte[]? attributeBinaryDataValue = null)
        {
            // An unknown attribute key is ignored without adding anything.
            if (Attributes.TryGetValue(attributeKey, out var attribute))
            {
                if (State == PendingState.Full)
                {
                    // Example: initial "5" edited to "7" clears the flag, edited back to "5" sets
                    // it, because the value then hashes like the stored initial one; Waiting
                    // records never get flagged.
                    if ((attributeValue != null ? attributeValue.GetHashCode() : 0) == attribute.InitialValueHash)
                    {
                        attribute.IsDiscardPending = true;
                    }
                    else
                    {
                        attribute.IsDiscardPending = false;
                    }
                }

                attribute.Value = attributeValue;

                // A null binary argument keeps any binary data already stored.
                if (attributeBinaryDataValue != null)
                {
                    attribute.BinaryDataValue = attributeBinaryDataValue;
                }
            }
        }

        internal RecordAttributePendingChange? GetAttribute(string attributeKey)
        {
            // Returns null when the key is absent.
            Attributes.TryGetValue(attributeKey, out var compareList_Temp);
            return compareList_Temp;
        }

        internal IEnumerable<RecordAttributePendingChange> GetBinaryAttributeChanges()
        {
            return Attributes.Values.Where(x => x.HasBinaryData());
        }

        internal bool HasNonBinaryAttributes()
        {
            // True when at least one attribute has no binary data, including attributes whose
            // binary value is an empty array.
            return Attributes.Values.Count(attribute => !attribute.HasBinaryData()) > 0;
        }

        internal bool HasBinaryAttributeChanges()
        {
            return Attributes.Values.Count(attribute => attribute.HasBinaryData()) > 0;
        }
    }

    [Serializable]
    internal class RecordAttributePendingChange
    {
        /// <summary>
        /// The database name of the attribute.
        /// </summary>
        public string Key { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// The historical value of this attribute, used to detect changes or to allow filling
        /// out different fields at different times.
        /// </summary>
        public string InitialValue { get; set; }

        /// <summary>
        /// Hash of InitialValue, or 0 when it is null; compared by UpdateAttribute to flag edits
        /// that return to the initial value.
        /// </summary>
        public int InitialValueHash { get; set; }
        /// <summary>
        /// Set when a Full record's attribute value hashes like its initial value.
        /// </summary>
        public bool IsDiscardPending { get; set; }

        public byte[]? BinaryDataValue { get; set; }

        internal bool HasBinaryData()
        {
            // False for both a null and an empty array, since a null length compares as false.
            return BinaryDataValue?.Length > 0;
        }

        internal string Describe()
        {
            // Example: 1024 bytes gives ".Binary|1024|"; null data leaves nothing between the
            // pipes.
            return $".Binary|{BinaryDataValue?.Length}|";
        }
    }

    internal enum PendingState
    {
        /// <summary>
        /// Numeric values are explicit, so each name keeps its number.
        /// </summary>
        Waiting = 0,
        Full = 1,
        Submitted = 2,
        // chosen: the tree holds no value for this
        Add = 3,
        Create = 4,
        Delete = 5,
        Edit = 6,
        Pending = 7
    }
    #endregion
}
