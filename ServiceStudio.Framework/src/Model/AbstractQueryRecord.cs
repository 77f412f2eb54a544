/*
 * Holds a query's use of an entity or structure: a reference to a named record, a name built from
 * that record, metadata children and audit fields, each with undo, merge and load/save support.
 * The stored name and the pair CustomName / CustomNameIsSuffix are two views of one value, Name =
 * prefix + CustomName when the suffix flag is set and CustomName otherwise, where the prefix is
 * the record's fixed base name. SetName splits a name into the pair, RefreshName rebuilds the name
 * from the pair, and three reentrancy flags keep them from calling each other forever. When the
 * record is lost by reference replacement its name is kept as a previous value, and Rebind
 * reattaches a record renamed back to that name. Every property setter follows one pattern:
 * normalize, compare, take the write lock, record an undo change, assign, notify, release the
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.Implementation;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Base of the records of a query (SimpleQueryRecord, AdvancedQueryRecord): a named use of an
    /// entity or structure (Record) inside a query. Its name is calculated from the record's name
    /// (CustomName / CustomNameIsSuffix), as for DataSource.
    /// </summary>
    public abstract partial class AbstractQueryRecord : AbstractObject, IReferer, IObjectWithCalculatedName, IObjectWithPropertiesReferedByName, IParent<AbstractMetadata>
    {
        /// <summary>
        /// The three flags break the cycle between Name and its caches: RefreshName does nothing
        /// while settingName or refreshingName is set, and RefreshNameCacheProperties does nothing
        /// while settingName or settingNameCacheProperties is set.
        /// </summary>
        private bool settingName; // set while the name caches are being written from the name
        private bool refreshingName; // set while the name is being rebuilt from the caches
        private bool settingNameCacheProperties; // set while CustomName/CustomNameIsSuffix drive the name
        /// <summary>
        /// May stay null until the first read of Name, which calculates it; loading and undo fill
        /// it without going through SetName.
        /// </summary>
        private string _name;
        /// <summary>
        /// The bound record; SetRecord keeps this object in that record's referer list and in no
        /// other.
        /// </summary>
        private AbstractNamedRecord _record;
        /// <summary>
        /// Non-null only while no record is bound; it holds the name of the lost record and is kept
        /// registered with the ESpace as a named reference.
        /// </summary>
        private PreviousValue _previousRecordValue;
        private string _customName;
        private bool _customNameIsSuffix;
        /// <summary>
        /// Starts as the shared empty sequence; AddChild or loading replaces it with a sequence
        /// owned by this object.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Getter/setter pairs passed to Operations.CreateChangeField, so the undo change can read
        /// the current field value and later write it back.
        /// </summary>
        private static readonly Func<AbstractQueryRecord, string> _nameGetter = obj => obj._name;
        private static readonly Action<AbstractQueryRecord, string> _nameSetter = (obj, val) => obj._name = val;
        private static readonly Func<AbstractQueryRecord, AbstractNamedRecord> _recordGetter = obj => obj._record;
        private static readonly Action<AbstractQueryRecord, AbstractNamedRecord> _recordSetter = (obj, val) => obj._record = val;
        private static readonly Func<AbstractQueryRecord, PreviousValue> _previousRecordValueGetter = obj => obj._previousRecordValue;
        private static readonly Action<AbstractQueryRecord, PreviousValue> _previousRecordValueSetter = (obj, val) => obj._previousRecordValue = val;
        private static readonly Func<AbstractQueryRecord, string> _customNameGetter = obj => obj._customName;
        private static readonly Action<AbstractQueryRecord, string> _customNameSetter = (obj, val) => obj._customName = val;
        private static readonly Func<AbstractQueryRecord, bool> _customNameIsSuffixGetter = obj => obj._customNameIsSuffix;
        private static readonly Action<AbstractQueryRecord, bool> _customNameIsSuffixSetter = (obj, val) => obj._customNameIsSuffix = val;
        private static readonly Func<AbstractQueryRecord, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<AbstractQueryRecord, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        /// <summary>
        /// Assigned once in the static constructor; used to identify each property in change
        /// notifications, merge skip checks and serialization.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata RecordPropertyMetadata;
        public static readonly PropertyMetadata PreviousRecordValuePropertyMetadata;
        public static readonly PropertyMetadata CustomNamePropertyMetadata;
        public static readonly PropertyMetadata CustomNameIsSuffixPropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Also built in the static constructor; these expose the properties to the property
        /// editing layer through typed get/set lambdas.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractQueryRecord> NamePropertyDescriptor;
        public static readonly ReferedByNamePropertyDescriptor<AbstractQueryRecord, AbstractNamedRecord> RecordPropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<AbstractQueryRecord> PreviousRecordValuePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractQueryRecord> CustomNamePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractQueryRecord> CustomNameIsSuffixPropertyDescriptor;
        /// <summary>
        /// Audit fields: they are normalized, undone, merged and saved like the other properties,
        /// but they take no part in naming.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// Same getter/setter pattern as above, for the audit fields' undo changes.
        /// </summary>
        private static readonly Func<AbstractQueryRecord, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Func<AbstractQueryRecord, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Func<AbstractQueryRecord, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Func<AbstractQueryRecord, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Func<AbstractQueryRecord, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<AbstractQueryRecord, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Action<AbstractQueryRecord, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Action<AbstractQueryRecord, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Action<AbstractQueryRecord, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Action<AbstractQueryRecord, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly StringPropertyDescriptor<AbstractQueryRecord> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractQueryRecord> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractQueryRecord> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractQueryRecord> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractQueryRecord> LastMergedDatePropertyDescriptor;
        /// <summary>
        /// Filled on the first read of Properties and reused after that.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        /// <summary>
        /// Supplied by each concrete record class; AbstractObjectKind below is sealed to return it,
        /// so the object's kind is always a query record kind.
        /// </summary>
        public abstract AbstractQueryRecordKind AbstractQueryRecordKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractQueryRecordKind; }
        }

        #region Name

        /// <summary>
        /// Stores a name and keeps the CustomName / CustomNameIsSuffix pair in step with it. Within
        /// this class, only the Merge path skips NameClash, because the public SetName (used by
        /// RefreshName and the constructors) always passes PropertyChanged.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalization happens before the comparison, so a value that only differs by line
            // breaks can count as unchanged.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
                value = AbstractObject.NameClash(this, value);

            // When the normalized name equals the stored one, only the split is recomputed (the
            // else branch), since a changed record prefix can alter it even though the name stays
            // the same.
            if (_name != value)
            {
                // The before-change callback, the undo record and the assignment all happen inside
                // one write lock, released in finally even if a callback throws.
                EnterWriteLock();
                try
                {
                    // The ESpace can switch the before-change callback off; when it runs, it
                    // receives the old name from Name.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // Recorded before the assignment, while the getter still returns the old name.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // The pair is rewritten before the Name notification, so listeners see a
                    // CustomName that already matches the new name.
                    RefreshNameCacheProperties();
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
            else
            {
                // Same split as the changed case, with no undo record or Name notification.
                RefreshNameCacheProperties();
            }
        }

        /// <summary>
        /// Lazy: a null name is first calculated directly while loading, and otherwise rebuilt
        /// through RefreshName; if both give null, null is returned.
        /// </summary>
        public sealed override string Name
        {
            get
            {
                // TryCalculateNameWhileLoading also returns false when its result is null, so
                // RefreshName then gets its turn.
                if (_name == null && !TryCalculateNameWhileLoading())
                    RefreshName();
                return _name;
            }
        }

        /// <summary>
        /// Public entry point for user edits; passes PropertyChanged, so the value goes through
        /// NameClash.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Rebuilds the name from the current CustomName and CustomNameIsSuffix.
        /// </summary>
        internal void RefreshName()
        {
            RefreshName(CustomName, CustomNameIsSuffix);
        }

        /// <summary>
        /// Guarded by settingName and refreshingName: SetName writes CustomName and
        /// CustomNameIsSuffix, which would come back here through InnerRefreshState.
        /// </summary>
        private void RefreshName(string customName, bool customNameIsSuffix)
        {
            // Skipped while a split or another rebuild is running, so SetName's own call to
            // RefreshNameCacheProperties cannot come back into it.
            if (!settingName && !refreshingName)
            {
                // Cleared in finally, so an exception in SetName does not leave rebuilding blocked
                // for good.
                refreshingName = true;
                try
                {
                    // Example: with a record whose fixed base name is "Customer", CustomName "2"
                    // and the suffix flag set, the call is SetName("Customer2"); with the flag
                    // clear it is SetName("2").
                    if (customNameIsSuffix)
                        SetName(GetNamePrefix() + customName);
                    else
                        SetName(customName);
                }
                finally
                {
                    refreshingName = false;
                }
            }
        }

        /// <summary>
        /// Same formula as RefreshName, but with no side effects. With no record the prefix is
        /// null, and string concatenation treats null as empty, so the suffix case yields
        /// CustomName alone.
        /// </summary>
        private string CalculateName()
        {
            return CustomNameIsSuffix ? GetNamePrefix() + CustomName : CustomName;
        }

        /// <summary>
        /// Writes _name directly, with no undo record, lock or notification, so reading Name during
        /// load does not count as a change to the module.
        /// </summary>
        private bool TryCalculateNameWhileLoading()
        {
            // Returns false, leaving the work to RefreshName, during a split or rebuild, outside
            // loading, or when the feature switch is off.
            if (settingName || refreshingName ||
                !OwnerESpace.IsLoading || !FeaturesProvider.Values.FixNestedRecordsMarkingModuleAsModifiedOnLoad)
                return false;

            // The value is kept even when it is null, and the null result then sends the getter on
            // to RefreshName.
            _name = CalculateName();
            return _name != null;
        }

        /// <summary>
        /// Splits the stored name back into CustomName and CustomNameIsSuffix, the reverse of
        /// CalculateName.
        /// </summary>
        private void RefreshNameCacheProperties()
        {
            // Skipped when it would re-enter itself, and while InnerRefreshState rebuilds the name
            // from a pair that has just been set, so that pair is not overwritten by a split.
            if (!settingName && !settingNameCacheProperties)
            {
                settingName = true;
                try
                {
                    // Read from the current Record and kind, so the split reflects the record as
                    // it is now.
                    string prefix = GetNamePrefix();
                    // Case-sensitive prefix test. Example: prefix "Customer", name "CustomerOld"
                    // gives suffix set and CustomName "Old"; name "Order" or "customerOld" gives
                    // suffix clear and CustomName equal to the whole name; with no record the
                    // prefix is null and the second branch always runs.
                    if (!StringUtils.IsEmpty(prefix) && !StringUtils.IsEmpty(_name) && _name.StartsWith(prefix))
                    {
                        // Both go through the public setters, so each writes its own undo record
                        // and notification; neither setter touches _name.
                        CustomNameIsSuffix = true;
                        CustomName = _name.Substring(prefix.Length);
                    }
                    else
                    {
                        CustomNameIsSuffix = false;
                        // The whole name becomes the custom name, so rebuilding it later gives
                        // back the same string.
                        CustomName = _name;
                    }
                }
                finally
                {
                    settingName = false;
                }
            }
        }

        /// <summary>
        /// Exposes the same prefix that naming uses, so other code can show or check the calculated
        /// part.
        /// </summary>
        string IObjectWithCalculatedName.NamePrefix => GetNamePrefix();

        /// <summary>
        /// Uses the current Record and this object's kind; the constructors call the static
        /// overload directly, passing the kind they were given.
        /// </summary>
        private string GetNamePrefix()
        {
            return GetNamePrefix(Record, null, AbstractObjectKind);
        }

        /// <summary>
        /// The prefix is the record's base name, fixed to the kind's naming rules and trimmed; null
        /// when there is no record.
        /// </summary>
        private static string GetNamePrefix(IObject nameProvider, PreviousValue previousValue, AbstractObjectKind kind)
        {
            // No record, or a record that gives a null or empty base name, returns that value
            // unchanged, with no fixing.
            string name = nameProvider?.GetBaseNameForCalculatedName(kind);
            if (!StringUtils.IsEmpty(name))
            {
                // The base name is fitted to the kind's rules (extended names allowed or not,
                // length limit) and then trimmed, so the prefix matches what the names of this
                // kind may look like.
                name = StringUtils.FixName(name, kind.HasExtendedName, kind.NameLimit).Trim();
            }
            return name;
        }

        /// <summary>
        /// A query record's name is mandatory.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        #endregion

        #region Record

        /// <summary>
        /// The new record gets this object as a referer before the old one loses it, both under
        /// the write lock after the undo record.
        /// </summary>
        private void SetRecord(AbstractNamedRecord value, SetReason reason)
        {
            // Reference comparison; assigning the record that is already bound does nothing, not
            // even clearing PreviousRecordValue.
            if (_record != value)
            {
                EnterWriteLock();
                try
                {
                    // The old record is kept so it can lose this referer after the new record has
                    // gained it.
                    AbstractNamedRecord previousRecord = _record;
                    // Recorded before the assignment so undo restores the old reference.
                    Operations.CreateChangeField(this, _recordGetter, _recordSetter, RecordPropertyDescriptor.PropertyCSharpType);
                    _record = value;
                    // Added before the old record's removal, so this object is never out of both
                    // referer lists in between.
                    if (_record != null)
                        _record.AddReferer(this);
                    if (previousRecord != null)
                        previousRecord.RemoveReferer(this);

                    // A record lost through ReferenceReplaced on a live element keeps its name, so
                    // that Rebind can attach a record renamed or restored under that name; any
                    // other record makes the remembered name stale.
                    if (value == null)
                    {
                        // previousRecord is non-null here, because _record differed from the null
                        // value. Clearing the record through the Record property leaves
                        // PreviousRecordValue as it was.
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                        {
                            // Goes through the property, which also registers the remembered name
                            // with the ESpace.
                            PreviousRecordValue = new PreviousValue(this, (IReferedByName)previousRecord);
                        }
                    }
                    else
                    {
                        // Binding any record clears the remembered name, which also unregisters it
                        // from the ESpace.
                        PreviousRecordValue = null;
                    }
                    // Sent after both referer lists and PreviousRecordValue are up to date.
                    OnPropertyUpdate(RecordPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public AbstractNamedRecord Record
        {
            get { return _record; }
            set { SetRecord(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The field this record gives the query's output structure: its name settings and its record type (the
        /// previous record value when the record is unresolved).
        /// </summary>
        internal AnonymousStructureAttribute.Spec GetFieldSpec()
        {
            // Passes the ESpace and the naming pair rather than Name, together with both the bound
            // and the remembered record, so the field can be described even while the record is
            // unresolved.
            return AnonymousStructureAttribute.GetFieldSpec(OwnerESpace, CustomNameIsSuffix, CustomName, Record, PreviousRecordValue);
        }

        /// <summary>
        /// Keeps the ESpace's named-reference registry in step with the field: the old value is
        /// unregistered before the change and the new value is registered after it.
        /// </summary>
        private void SetPreviousRecordValue(PreviousValue value, SetReason reason)
        {
            if (_previousRecordValue != value)
            {
                EnterWriteLock();
                try
                {
                    // The named-reference registry tracks exactly the current PreviousRecordValue.
                    if (_previousRecordValue != null)
                    {
                        // Unregistered before the undo record and the assignment, while
                        // _previousRecordValue still holds the entry that was registered.
                        OwnerESpace.UnregisterNamedReference(this, _previousRecordValue);
                    }
                    // Undo restores the field only; the registry is not touched here on undo.
                    Operations.CreateChangeField(this, _previousRecordValueGetter, _previousRecordValueSetter, PreviousRecordValuePropertyDescriptor.PropertyCSharpType);
                    _previousRecordValue = value;
                    if (_previousRecordValue != null)
                    {
                        // A null value leaves nothing registered for this object.
                        OwnerESpace.RegisterNamedReference(this, _previousRecordValue);
                    }
                    OnPropertyUpdate(PreviousRecordValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public PreviousValue PreviousRecordValue
        {
            get { return _previousRecordValue; }
            set { SetPreviousRecordValue(value, SetReason.PropertyChanged); }
        }

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Attaches a renamed record whose name matches the remembered previous record.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            // Returns true when there is nothing to rebind (no remembered record, or a renamed
            // object with a different name) and when the record is attached; it returns false only
            // when the names match but the object cannot be bound.
            bool rebound = true;

            // Both the plain name and the name used in a reference from this object must match the
            // remembered pair before the record is attached.
            string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
            string name = renamedObj.AsAbstractObject.Name;
            // Case-insensitive match. Example: remembered "Customer" and renamed object "customer"
            // go on to the checks below, while "Client" leaves this record unchanged and returns
            // true.
            if (PreviousRecordValue != null && name.EqualsIgnoreCase(PreviousRecordValue.PreviousName))
            {
                // A matching name on something that is not an AbstractNamedRecord counts as a
                // failed rebind.
                var record = renamedObj as AbstractNamedRecord;
                if (record == null)
                {
                    rebound = false;
                }
                else if (nameUsedInReference.EqualsIgnoreCase(PreviousRecordValue.PreviousNameUsedInReference) &&
                         RecordPropertyDescriptor.IsValid(this, renamedObj) && IsValidValueForPropertyRebind(RecordPropertyDescriptor, renamedObj))
                {
                    // Assigning through Record registers this object as a referer of the record;
                    // the remembered value is then cleared.
                    Record = record;
                    PreviousRecordValue = null;
                }
                else
                {
                    rebound = false;
                }
            }
            return rebound;
        }

        /// <summary>
        /// Yields at most one name: the remembered record's name while it is unbound.
        /// </summary>
        protected virtual IEnumerable<string> UnboundReferencesNames
        {
            get
            {
                if (PreviousRecordValue != null)
                {
                    yield return PreviousRecordValue.PreviousName;
                }
            }
        }

        IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
        {
            get { return UnboundReferencesNames; }
        }

        #endregion

        #region CustomName / CustomNameIsSuffix

        /// <summary>
        /// Stores the custom part only; it leaves _name alone, so Name follows only when
        /// RefreshName runs (for example from InnerRefreshState).
        /// </summary>
        private void SetCustomName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Compared after normalization, so a value that normalizes to the stored one writes no
            // undo record.
            if (_customName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                    _customName = value;
                    OnPropertyUpdate(CustomNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Like SetCustomName, this changes the flag only; the name is rebuilt elsewhere.
        /// </summary>
        private void SetCustomNameIsSuffix(bool value, SetReason reason)
        {
            if (_customNameIsSuffix != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                    _customNameIsSuffix = value;
                    OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string CustomName
        {
            get { return _customName; }
            set { SetCustomName(value, SetReason.PropertyChanged); }
        }

        public bool CustomNameIsSuffix
        {
            get { return _customNameIsSuffix; }
            set { SetCustomNameIsSuffix(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region Audit properties

        /// <summary>
        /// Same pattern as the other string setters, with normalization done through the
        /// extension-method form.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalized before the comparison, so only real changes write undo records.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same as SetCreatedBy for the last modifier.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Dates are compared as DateTime values with no normalization; any difference, even in
        /// ticks, counts as a change.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // Unchanged dates write no undo record and send no notification.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built once per instance and cached as an array: the base class's descriptors first, then
        /// this class's ten in declaration order.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The cache is never refreshed, so base.Properties is read only on the first call.
                if (properties == null)
                {
                    // ToArray materializes the concatenation, so later reads do not enumerate
                    // base.Properties again.
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        RecordPropertyDescriptor,
                        PreviousRecordValuePropertyDescriptor,
                        CustomNamePropertyDescriptor,
                        CustomNameIsSuffixPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Exact, case-sensitive match on the descriptor name; unknown names fall through to the
        /// base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == RecordPropertyDescriptor.Name) return RecordPropertyDescriptor;
            if (name == PreviousRecordValuePropertyDescriptor.Name) return PreviousRecordValuePropertyDescriptor;
            if (name == CustomNamePropertyDescriptor.Name) return CustomNamePropertyDescriptor;
            if (name == CustomNameIsSuffixPropertyDescriptor.Name) return CustomNameIsSuffixPropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// The base class checks come first; this class adds only the mandatory check on Record.
        /// </summary>
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // Adds a message through addMessage when the Record check fails; the name and audit
            // fields are not checked here.
            RecordPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Metadata collection

        /// <summary>
        /// The private setter writes an undo record, but it takes no lock and sends no
        /// notification; its callers do both.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    // No descriptor type is passed, unlike the scalar setters.
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Reorders the local metadata to follow the matched foreign object's order, after the base
        /// class has merged its own sequences.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var matchedObject = (AbstractQueryRecord)this.Match.ForeignObject;
            // Skipped when the match excludes the Metadata collection; the update event is sent
            // only if MergeOrderWith reports that the order changed.
            if (!this.Match.SkipProperty(CollectionIndex.Metadata) &&
                (Metadata != null) && Metadata.MergeOrderWith(matchedObject.Metadata))
            {
                // ChildMoved, since only the order changed and no child was added or removed.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// The Metadata slot accepts only metadata kinds that also allow this object as their
        /// place; other slots are left to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Both conditions must hold; a metadata kind that is not allowed here is refused.
            if (collectionIndex == CollectionIndex.Metadata)
                return (childKind is AbstractMetadataKind) && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the Metadata sequence before the loader adds children. Precondition: the
        /// current sequence is read-only (the shared empty one), or, with the feature switch on,
        /// the slot may hold system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Debug assertions only; they check the precondition and do not change the flow.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                // Usual case: an empty read-only sequence is replaced by an owned one sized for
                // the children about to load.
                if (_metadata.IsEmpty())
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                else
                {
                    // Any items already present must come from a system structure.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var oldMetadata = _metadata;
                    // Example: 2 system metadata already present and capacity 3 give a sequence of
                    // capacity 5, with the 2 copied first so the loaded children follow them.
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                    _metadata.AddAll(oldMetadata);
                }
                // Returns so that the base class does not handle the Metadata slot a second time.
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return Metadata.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Runs the collection change inside the ESpace's scope-cache-affecting wrapper, then sends
        /// the added-child callback and the collection event outside it.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // The lazy-loading flag is passed through to the wrapper unchanged.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Assigned through the private setter, which writes an undo record only if the
                // sequence instance changes.
                this.Metadata = Collections.Initialize<AbstractMetadata>(this.Metadata, this, MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            // The child-added callback runs before the collection event here; RemoveChild uses the
            // reverse order.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is taken before removal, so OnAfterChildRemoved can be told where the child
        /// was; a child that is not present fails AndCheckResult.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // AndCheckResult checks the IndexOf result before it is used for RemoveAt.
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            // Removal is never lazy, so false is passed to the wrapper.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.Metadata.RemoveAt(indexInParent);
            });

            // Collection event first, then the removed-child callback with the old index.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A child's change is reported as a Metadata collection update, passing on the original
        /// change metadata, its owner and the change-tracking flag.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the child argument is
        /// not used.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; other kinds are left to the base
        /// class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region References

        /// <summary>
        /// Acts only when the replaced object is the bound record.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_record != null && previousObject == _record)
            {
                // A replacement that is not an AbstractNamedRecord becomes null through as, and
                // the ReferenceReplaced reason then keeps the old record's name for Rebind (unless
                // this object is a zombie).
                SetRecord(newObject as AbstractNamedRecord, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears a reference to a removed record without undo, notification or referer updates;
        /// the assertion requires change tracking to be off.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Assertion that change tracking is off before the field is written directly.
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_record != null && previousObject == _record)
            {
                // Direct field write; PreviousRecordValue stays as it was.
                _record = null;
            }
        }

        /// <summary>
        /// Lazily yields the base class's referred objects, then the bound record if there is one.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject subObject in base.ReferedObjects)
                {
                    yield return subObject;
                }
                if (_record != null)
                {
                    yield return _record;
                }
            }
        }

        /// <summary>
        /// A rename of the bound record changes the prefix, so the name is rebuilt from the
        /// unchanged CustomName / CustomNameIsSuffix pair; renames of other objects are left to the
        /// base class.
        /// </summary>
        internal override void OnReferedObjectNameChangeWhenLoaded(AbstractObject referedObject)
        {
            base.OnReferedObjectNameChangeWhenLoaded(referedObject);
            // A rename of the record changes the prefix, so the full name is rebuilt.
            if (referedObject == Record)
            {
                RefreshName();
            }
        }

        /// <summary>
        /// Brings the name back in step after changes made without the setters (import, merge,
        /// undo). The steps run in a fixed order: import, then the pair, then the record, then the
        /// name, and last the base class.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // An imported object always rebuilds its name from its pair.
            if (reason == RefreshReason.ImportedObject)
            {
                RefreshName();
            }

            // Example: the pair is set to "X" with the suffix flag, and the record's prefix is
            // "Order", so Name becomes "OrderX" and the split inside SetName is held off.
            if (wasSet(CustomNamePropertyMetadata) || wasSet(CustomNameIsSuffixPropertyMetadata))
            {
                // The flag is saved and restored so nested refreshes keep the outer value; it is
                // not restored in a finally block.
                bool oldSettingNameCacheProperties = settingNameCacheProperties;
                settingNameCacheProperties = true;
                RefreshName();
                settingNameCacheProperties = oldSettingNameCacheProperties;
            }

            // After a change of record, a custom or suffix name is rebuilt on the new prefix.
            if (wasSet(RecordPropertyMetadata) && Record != null)
            {
                // Only when a record is bound; with no record the current name is left as it is.
                RefreshName();
            }

            // A directly written name is split again into the pair.
            if (wasSet(NamePropertyMetadata))
            {
                RefreshNameCacheProperties();
            }

            // The base class refresh runs after the name is settled.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// After load the name is calculated directly from the loaded pair and record, with no undo
        /// record or notification.
        /// </summary>
        internal override void OnAfterLoad()
        {
            base.OnAfterLoad();
            // Replaces any name read earlier during loading.
            _name = CalculateName();
        }

        #endregion

        #region Merge

        /// <summary>
        /// Sends one property update for each property the merge wrote, after the base class has
        /// sent its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(RecordPropertyMetadata)) OnPropertyUpdate(RecordPropertyMetadata);
            if (wasSet(PreviousRecordValuePropertyMetadata)) OnPropertyUpdate(PreviousRecordValuePropertyMetadata);
            if (wasSet(CustomNamePropertyMetadata)) OnPropertyUpdate(CustomNamePropertyMetadata);
            if (wasSet(CustomNameIsSuffixPropertyMetadata)) OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// Copies every non-skipped property from the matched foreign object through its setter
        /// with the Merge reason; each skipped property is added to skippedProperties instead.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var matchedObject = (AbstractQueryRecord)this.Match.ForeignObject;

            // Name is merged first and its split uses the local record as it is before merging;
            // CustomName and CustomNameIsSuffix are merged later, so their foreign values replace
            // that split unless they are skipped.
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(matchedObject.Name, SetReason.Merge);
            // The foreign record is mapped to its local counterpart before binding.
            if (this.Match.SkipProperty(RecordPropertyMetadata))
                skippedProperties.Add(RecordPropertyMetadata);
            else
            {
                // A null foreign record stays null.
                var foreignRecord = matchedObject.Record;
                // A zombie local counterpart is dropped to null rather than referenced.
                var mergedRecord = foreignRecord == null ? null : (AbstractNamedRecord)MatchTree.ForeignToLocal(foreignRecord);
                // A local counterpart that is a zombie is not bound.
                if (mergedRecord != null && mergedRecord.IsZombie)
                    mergedRecord = null;
                // The Merge reason never keeps a previous value when the result is null; the
                // remembered value comes from the foreign object below instead.
                this.SetRecord(mergedRecord, SetReason.Merge);
            }
            // Merged after Record, so the foreign previous value replaces whatever SetRecord left.
            if (this.Match.SkipProperty(PreviousRecordValuePropertyMetadata))
                skippedProperties.Add(PreviousRecordValuePropertyMetadata);
            else
                this.SetPreviousRecordValue(matchedObject.PreviousRecordValue, SetReason.Merge);
            // CustomName and the suffix flag are set directly; the name is not rebuilt here.
            if (this.Match.SkipProperty(CustomNamePropertyMetadata))
                skippedProperties.Add(CustomNamePropertyMetadata);
            else
                this.SetCustomName(matchedObject.CustomName, SetReason.Merge);
            if (this.Match.SkipProperty(CustomNameIsSuffixPropertyMetadata))
                skippedProperties.Add(CustomNameIsSuffixPropertyMetadata);
            else
                this.SetCustomNameIsSuffix(matchedObject.CustomNameIsSuffix, SetReason.Merge);
            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                this.SetCreatedBy(matchedObject.CreatedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                this.SetLastModifiedBy(matchedObject.LastModifiedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                this.SetLastModifiedDate(matchedObject.LastModifiedDate, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                this.SetLastMergedBy(matchedObject.LastMergedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                this.SetLastMergedDate(matchedObject.LastMergedDate, SetReason.Merge);
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// The field order here must match the undo-deserializing constructor, which reads the same
        /// fields in the same order.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Name is rebuilt from the caches after load, so it is written for undo only.
            if (writer.ForUndo)
                writer.Write(_name);
            // Each field is written only if the writer asks for its property.
            if (writer.ShouldSerialize(RecordPropertyMetadata)) { writer.Write(_record); }
            if (writer.ShouldSerialize(PreviousRecordValuePropertyMetadata)) { writer.Write(_previousRecordValue); }
            if (writer.ShouldSerialize(CustomNamePropertyMetadata)) { writer.Write(_customName); }
            if (writer.ShouldSerialize(CustomNameIsSuffixPropertyMetadata)) { writer.Write(_customNameIsSuffix); }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); }
            // The metadata collection is written last, after every scalar field.
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) { writer.Write(_metadata); }
        }

        /// <summary>
        /// Reads every stored field straight into the backing fields, with no undo record or
        /// notification; the name is not read and is calculated later.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // The record is read as a reference through the loader, typed as AbstractNamedRecord.
            _record = loader.LoadReference<AbstractNamedRecord>(this, RecordPropertyMetadata);
            _previousRecordValue = loader.GetPreviousValue(PreviousRecordValuePropertyMetadata);
            _customName = loader.GetString(CustomNamePropertyMetadata);
            _customNameIsSuffix = loader.GetBoolean(CustomNameIsSuffixPropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// The model file holds the pair and the record; the calculated Name is added only for
        /// document savers.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The model file stores CustomName and CustomNameIsSuffix; Name only goes to documents.
            if (saver.IsDocSaver)
                saver.AddAttribute(NamePropertyMetadata, Name);
            // The reference is saved together with the previous-value metadata, so the saver gets
            // both descriptions of the record.
            if (saver.ShouldSave(this, RecordPropertyMetadata))
                saver.SaveReference(this, RecordPropertyMetadata, PreviousRecordValuePropertyMetadata, _record);
            // The remembered previous record is written only while no record is bound.
            if (saver.ShouldSave(this, PreviousRecordValuePropertyMetadata) && _previousRecordValue != null && _record == null)
                saver.AddAttribute(PreviousRecordValuePropertyMetadata, _previousRecordValue);
            // The pair is always saved when asked, because the name is rebuilt from it on load.
            if (saver.ShouldSave(this, CustomNamePropertyMetadata))
                saver.AddAttribute(CustomNamePropertyMetadata, _customName);
            if (saver.ShouldSave(this, CustomNameIsSuffixPropertyMetadata))
                saver.AddAttribute(CustomNameIsSuffixPropertyMetadata, _customNameIsSuffix);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); }
        }

        /// <summary>
        /// Metadata children load after the base class's children, only when the loader asks for
        /// that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <summary>
        /// Saved in the same place in the order as on load, with the current count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }

        #endregion

        #region Scope



        /// <summary>
        /// Scope entry for a query record; it adds nothing to the base entry, and Owner only casts
        /// OwnerObject.
        /// </summary>
        protected internal class AbstractQueryRecordScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractQueryRecord Owner
            {
                get { return (AbstractQueryRecord)OwnerObject; }
            }

            public AbstractQueryRecordScopeEntry(ScopeEntry parent, AbstractObject context, AbstractQueryRecord owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Scope cache for a query record; it adds no entries of its own beyond the base class's.
        /// </summary>
        protected internal class AbstractQueryRecordScopeCache : AbstractObjectScopeCache
        {
            private AbstractQueryRecord Owner
            {
                get { return (AbstractQueryRecord)owner; }
            }

            public AbstractQueryRecordScopeCache(AbstractQueryRecord owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Calls the base class only.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds every metadata object and descriptor once, before any instance or static member
        /// is used. RecordPropertyDescriptor must exist before
        /// PreviousRecordValuePropertyDescriptor, which takes it as an argument.
        /// </summary>
        static AbstractQueryRecord()
        {
            // Name, CustomName and CustomNameIsSuffix as DataSource (whose naming this class shares) sets them, the previous value and the audit fields as the model's siblings do.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, false, null);
            // chosen: the tree holds no value for this (a referred record whose change retypes and rescopes its referers, as AbstractExecuteAction's Action)
            RecordPropertyMetadata = new PropertyMetadata("Record", "Record", false, string.Empty, true, true, true, true, false, false, false, false, false, false, false, false, false, false, null);
            // The previous value, the pair and the audit fields are built with different argument
            // sets from Name and Record.
            PreviousRecordValuePropertyMetadata = new PropertyMetadata("PreviousRecordValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            CustomNamePropertyMetadata = new PropertyMetadata("CustomName", "", false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
            CustomNameIsSuffixPropertyMetadata = new PropertyMetadata("CustomNameIsSuffix", "", false, String.Empty, false, false, false, false, false, true, true, false, false, false, false, false, false, true, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All",
                false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            // The Name descriptor writes through the public SetName, so edits made in the editor
            // go through NameClash.
            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.Identifier, "Name", "Name", null, null, false, false, true, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            // Shown as "Entity / Structure"; its extra lambdas read and write PreviousRecordValue,
            // so the descriptor can handle an unresolved record.
            RecordPropertyDescriptor = new ReferedByNamePropertyDescriptor<AbstractQueryRecord, AbstractNamedRecord>(
                new PropertyDescriptorInfo(PropertyType.Reference, "Record", "Entity / Structure", null, null, false, false, false, true, true, false, true, obj => null, null),
                o => RecordPropertyMetadata,
                obj => obj.Record,
                (obj, val) => obj.Record = val,
                obj => obj.PreviousRecordValue,
                (obj, val) => obj.PreviousRecordValue = val);
            // Has no setter lambda; it is linked to the Record descriptor it belongs to.
            PreviousRecordValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousRecordValue", "PreviousRecordValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                o => PreviousRecordValuePropertyMetadata,
                obj => obj.PreviousRecordValue,
                RecordPropertyDescriptor);
            CustomNamePropertyDescriptor = new StringPropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.String, "CustomName", "CustomName", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CustomNamePropertyMetadata,
                obj => obj.CustomName,
                (obj, val) => obj.CustomName = val,
                false);
            CustomNameIsSuffixPropertyDescriptor = new BooleanPropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "CustomNameIsSuffix", "CustomNameIsSuffix", null, null, false, false, false, false, false, false, false, obj => false, null),
                o => CustomNameIsSuffixPropertyMetadata,
                obj => obj.CustomNameIsSuffix,
                (obj, val) => obj.CustomNameIsSuffix = val);
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val, false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractQueryRecord>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
        }

        /// <summary>
        /// Creates a record named after the given record, with the naming rules of the given kind
        /// (the object is not yet of a kind while it is constructed).
        /// </summary>
        protected AbstractQueryRecord(AbstractObject parent, AbstractNamedRecord record, AbstractQueryRecordKind kind)
            : base(parent)
        {
            // Set before the lock, so the collection is never null while the object is being
            // built.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // The record is bound first; the name comes after it under the same lock.
                Record = record;
                // The initial name is the record's fixed prefix, calculated with the kind passed
                // in rather than with this object's kind.
                SetName(GetNamePrefix(record, null, kind));
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates a record with an explicit name instead of one taken from the record.
        /// </summary>
        protected AbstractQueryRecord(AbstractObject parent, string name, AbstractNamedRecord record)
            : base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                // Bound first, so the split inside SetName uses this record's prefix.
                Record = record;
                // Goes through the public SetName, so the given name passes through NameClash.
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Loader and merge constructor: only the empty metadata sequence is set here, and the
        /// other fields are filled in later.
        /// </summary>
        protected AbstractQueryRecord(ObjectKey key)
            : base(key)
        {
            // The shared empty sequence, which InitializeCollectionDuringLoad expects to find.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the values in the order Serialize writes them.
        /// </summary>
        protected AbstractQueryRecord(IUndoDeserializer reader)
            : base(reader)
        {
            // Set first so the field is not null before the reads.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The name is read unconditionally because Serialize writes it for undo.
            reader.Read(out _name);
            reader.Read(out _record);
            reader.Read(out _previousRecordValue);
            reader.Read(out _customName);
            reader.Read(out _customNameIsSuffix);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // The sequence read may be null.
            reader.Read(out _metadata);
            // A null sequence falls back to the shared empty one, so Metadata is never null after
            // undo.
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion
    }
}
