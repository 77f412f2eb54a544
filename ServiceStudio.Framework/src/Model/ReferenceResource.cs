/*
 * Models a resource of another module as it appears under a Reference. It keeps the resource's
 * name, who created, changed and merged it and when, the key and name it had where it was
 * published, and two signature hashes. Each property write goes through a private setter. The
 * setter normalizes strings and ignores unchanged values. For a real change it holds the write
 * lock while it records a change with Operations, stores the value and raises a property update.
 * The same ten fields flow through binary undo serialization, XML attribute load and save, merge
 * from a matched foreign object, and the descriptors built in the static constructor, and these
 * paths must stay in step. The nested Kind lets the object sit only directly under a Reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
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
    /// A resource of another module as this module references it (child of a Reference): the
    /// resource's name and signature as the producer published them, like ReferenceScript for
    /// scripts.
    /// </summary>
    public sealed partial class ReferenceResource : AbstractResource, ITopLevelReferenceElement, IObjectWithWritableName
    {
        /// <summary>
        /// Holds the name after normalization and, for user edits, after clash handling; it is
        /// written only by SetName and by attribute or undo loading.
        /// </summary>
        private string _name;
        /// <summary>
        /// Getter and setter delegates for the name field; SetName hands them to
        /// Operations.CreateChangeField, which takes the field's accessors rather than its value.
        /// </summary>
        private static readonly Func<ReferenceResource, string> _nameGetter = obj => obj._name;
        private static readonly Action<ReferenceResource, string> _nameSetter = (obj, val) => obj._name = val;
        /// <summary>
        /// Static metadata and descriptor for the name, built once in the static constructor.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly NamePropertyDescriptor<ReferenceResource> NamePropertyDescriptor;
        private string _createdBy;
        private string _lastModifiedBy;
        /// <summary>
        /// DateTime fields hold DateTime.MinValue until they are set or loaded.
        /// </summary>
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// The key the resource had in its producing module. It is the one property
        /// ValidateProperties checks as mandatory, and it is loaded with the critical attributes
        /// rather than the regular ones.
        /// </summary>
        private ObjectKey _originalKey;
        private string _originalName;
        /// <summary>
        /// Both hashes hold Guid.Empty until they are set or loaded.
        /// </summary>
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// One static getter and setter per field, shared by all instances; each private setter
        /// method passes its pair to CreateChangeField.
        /// </summary>
        private static readonly Func<ReferenceResource, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Func<ReferenceResource, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Func<ReferenceResource, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Func<ReferenceResource, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Func<ReferenceResource, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Func<ReferenceResource, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Func<ReferenceResource, string> _originalNameGetter = obj => obj._originalName;
        private static readonly Func<ReferenceResource, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static readonly Func<ReferenceResource, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static readonly Action<ReferenceResource, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Action<ReferenceResource, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Action<ReferenceResource, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Action<ReferenceResource, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Action<ReferenceResource, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        private static readonly Action<ReferenceResource, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        private static readonly Action<ReferenceResource, string> _originalNameSetter = (obj, val) => obj._originalName = val;
        private static readonly Action<ReferenceResource, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
        private static readonly Action<ReferenceResource, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
        /// <summary>
        /// Metadata per field, used to decide serialization and saving, to report updates and to
        /// mark skipped merge properties.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        /// <summary>
        /// Descriptors per field, exposed through Properties and GetPropertyByName and built from
        /// the metadata in the static constructor.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceResource> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceResource> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceResource> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceResource> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceResource> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceResource, ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceResource> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceResource, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceResource, Guid> CompatibilitySignatureHashPropertyDescriptor;
        /// <summary>
        /// Cache for the Properties list, filled on first read and reused afterwards.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        /// <summary>
        /// Always resolves to the shared instance of the nested Kind.
        /// </summary>
        public sealed override AbstractResourceKind AbstractResourceKind
        {
            get { return AbstractResourceKind<Kind>.Instance; }
        }

        #region Name

        /// <summary>
        /// Normalizes the name, handles clashes only for user edits, and stores it under the write
        /// lock. With PropertyChanged, the value NameClash returns is the one stored, so it can
        /// differ from the argument. With Merge, the incoming name is kept as normalized.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalizing before the comparison means two inputs that normalize to the same string
            // count as no change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            // When the normalized name equals the current one, nothing happens: there is no change
            // record, no callback and no event.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback receives the old and new names before anything is
                    // stored, unless the owning eSpace has SkipOnBeforeNameChange set.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // The order matters. The change is created while the field still holds the old
                    // value, then the field is written, then listeners are told.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The lock is released even when the callback, the change record or the update
                    // event throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only here; writes go through SetName, and the name descriptor's setter calls
        /// SetName as well.
        /// </summary>
        public sealed override string Name
        {
            get { return this._name; }
        }

        /// <summary>
        /// Public entry for edits. It always passes PropertyChanged, so clash handling applies.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// The name is mandatory for this type.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

        #endregion

        #region Properties

        /// <summary>
        /// Same write pattern as SetName: normalize, compare, then record, store and notify under
        /// the write lock. Unlike SetName, there is no clash check and no before-change callback.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Extension-call form of the same normalization the name uses.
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

        /// <summary>
        /// The public setter always passes PropertyChanged; merges call the private setter directly
        /// with Merge.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last modifier.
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
        /// Dates are not normalized, and DateTime inequality compares ticks only. Two values with
        /// equal ticks but a different DateTimeKind therefore count as equal and raise no update.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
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

        /// <summary>
        /// Same tick comparison as SetLastModifiedDate, applied to the last merge date.
        /// </summary>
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

        /// <summary>
        /// Keys are not normalized; a null key is compared and stored like any other value.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public ObjectKey OriginalKey
        {
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same string normalization as CreatedBy, so the stored original name never keeps the
        /// forms the helper strips.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string OriginalName
        {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Guids compare by value, so setting Guid.Empty on a fresh object changes nothing: the
        /// field already holds it.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Guid FullSignatureHash
        {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same rule as SetFullSignatureHash, applied to the compatibility hash.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Guid CompatibilitySignatureHash
        {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        #endregion

        #region AbstractObject

        /// <summary>
        /// Users may delete this object even though it reports itself as read-only.
        /// </summary>
        public override bool CanBeUserDeleted => true;

        public override bool IsReadOnly => true;

        /// <summary>
        /// Never hidden. Assigning Hidden throws InvalidOperationException for any value, including
        /// false.
        /// </summary>
        public bool Hidden
        {
            get { return false; }
            set { throw new InvalidOperationException(); }
        }

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// True only when UnavailableReferences holds at least one entry.
        /// </summary>
        public bool Unavailable
        {
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }

        /// <summary>
        /// Stays visible even when it is referenced only indirectly.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
        {
            get { return false; }
        }

        /// <summary>
        /// The cast relies on the Kind placement rule that lets this type sit only under a
        /// Reference.
        /// </summary>
        public Reference Parent
        {
            get { return (Reference)GetParent(); }
        }

        /// <summary>
        /// Hands the action both the Reference parent and this object.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch: the compiler picks the visitor overload for ReferenceResource because
        /// of the static type of this.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Built on first read: the base descriptors, then the ten of this type in a fixed order.
        /// ToArray materializes the list, so later reads do not re-run Concat.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                return properties ?? (properties = base.Properties.Concat(new PropertyDescriptor[]
                {
                    NamePropertyDescriptor,
                    CreatedByPropertyDescriptor,
                    LastModifiedByPropertyDescriptor,
                    LastModifiedDatePropertyDescriptor,
                    LastMergedByPropertyDescriptor,
                    LastMergedDatePropertyDescriptor,
                    OriginalKeyPropertyDescriptor,
                    OriginalNamePropertyDescriptor,
                    FullSignatureHashPropertyDescriptor,
                    CompatibilitySignatureHashPropertyDescriptor,
                }).ToArray());
            }
        }

        /// <summary>
        /// Checks this type's ten names first, so each of them shadows any base property with the
        /// same name; any other name falls through to the base.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
            if (name == OriginalNamePropertyDescriptor.Name) return OriginalNamePropertyDescriptor;
            if (name == FullSignatureHashPropertyDescriptor.Name) return FullSignatureHashPropertyDescriptor;
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name) return CompatibilitySignatureHashPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base messages come first; OriginalKey is the only property of this type checked here.
        /// </summary>
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// After an import, the import's additional data are applied before the base refresh runs.
        /// Other reasons go straight to the base.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (reason == RefreshReason.ImportedObject)
            {
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #endregion

        #region Scope

        /// <summary>
        /// Never excluded from scope, whatever the context or the property being edited.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            return false;
        }

        /// <summary>
        /// Each call builds a new entry object for the given parent and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ReferenceResourceScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Top-level entries come from a cache whose entries are those of the base resource cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ReferenceResourceScopeCache(this);
        }

        /// <summary>
        /// Adds only a typed Owner on top of the base resource entry.
        /// </summary>
        private class ReferenceResourceScopeEntry : AbstractResourceScopeEntry
        {
            private ReferenceResource Owner => (ReferenceResource)OwnerObject;

            public ReferenceResourceScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceResource owner) : base(parent, context, owner)
            {
            }
        }

        private class ReferenceResourceScopeCache : AbstractResourceScopeCache
        {
            private ReferenceResource Owner => (ReferenceResource)owner;

            public ReferenceResourceScopeCache(ReferenceResource owner) : base(owner)
            {
            }

            /// <summary>
            /// Calls the base only, so the entries are exactly those of the base resource cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises one property update for each property the merge set, in the same order as
        /// MergeRegularProperties; properties the merge left alone raise nothing.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata)) OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata)) OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata)) OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// For each property, either records it as skipped when the match says to skip it, or
        /// copies the foreign value through the private setter with SetReason.Merge. Because of
        /// Merge, SetName leaves out NameClash, and each setter still ignores values that are
        /// unchanged.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object must also be a ReferenceResource; otherwise the cast
            // throws InvalidCastException.
            var matchedObject = (ReferenceResource)this.Match.ForeignObject;
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(matchedObject.Name, SetReason.Merge);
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
            if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                this.SetOriginalKey(matchedObject.OriginalKey, SetReason.Merge);
            if (this.Match.SkipProperty(OriginalNamePropertyMetadata))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                this.SetOriginalName(matchedObject.OriginalName, SetReason.Merge);
            if (this.Match.SkipProperty(FullSignatureHashPropertyMetadata))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                this.SetFullSignatureHash(matchedObject.FullSignatureHash, SetReason.Merge);
            if (this.Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                this.SetCompatibilitySignatureHash(matchedObject.CompatibilitySignatureHash, SetReason.Merge);
        }

        #endregion

        #region Kind

        /// <summary>
        /// Model metadata for this type, reached through the
        /// AbstractResourceKind&lt;Kind&gt;.Instance singleton.
        /// </summary>
        public sealed class Kind : AbstractResourceKind<Kind>
        {
            /// <summary>
            /// The tag name is the type name, and the user sees "Resource".
            /// </summary>
            public override string TagName => "ReferenceResource";

            public override string DisplayName => "Resource";

            /// <summary>
            /// Loading and merging both build the object from the key alone, with every field at
            /// its default.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceResource(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceResource(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Allowed only directly under a Reference, in addition to the base rules.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            /// <summary>
            /// Holds no text resources and is included in doc summaries.
            /// </summary>
            public override bool StoresTextResources => false;

            public override bool DocSummary => true;

            public override bool IsTopLevelReferenceElement => true;

            /// <summary>
            /// Editor property list. It starts with the folder from the base resource type, then
            /// the name and original name, the audit fields, the key and the hashes. OriginalName
            /// here comes right after the name, while in the instance Properties list it follows
            /// OriginalKey.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create((PropertyDescriptor)AbstractResource.FolderPropertyDescriptor, AbstractResource.FolderPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            /// <summary>
            /// Two runtime properties, each given as a name, a true flag and a type name: URL as
            /// Text and Content as BinaryData.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    yield return Triplet.Create("URL", true, "Text");
                    yield return Triplet.Create("Content", true, "BinaryData");
                }
            }

            /// <summary>
            /// No child collections; the empty sequence is returned, not null.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }

            /// <summary>
            /// Tries the base first. Only when that returns null is the referer asked for a
            /// top-level reference or reference element by the original identifier.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            /// <summary>
            /// Base data come first, then the data of the top-level reference element. The cast
            /// requires self to implement ITopLevelReferenceElement, which ReferenceResource does.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Kind conversion with this kind as source and Reference as target; the perceived target
        /// is still this kind.
        /// </summary>
        public sealed class FromReferenceResourceToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceResourceToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => AbstractResourceKind<ReferenceResource.Kind>.Instance;

            public override AbstractObjectKind TargetKind => AbstractObjectKind<Reference.Kind>.Instance;

            public override AbstractObjectKind PerceivedTargetKind => AbstractResourceKind<ReferenceResource.Kind>.Instance;
        }

        #endregion

        #region Constructors, Load/Save

        static ReferenceResource()
        {
            // The metadata are those of the sibling ReferenceScript, set before the descriptors that read them.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            // Each descriptor pairs display info with a metadata lambda, a getter and a setter.
            // The name setter goes through SetName, so edits through the descriptor get clash
            // handling; the others go through the public property setters.
            NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.String, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val, false);
            // The date descriptors default to default(DateTime) and the hash descriptors to
            // default(Guid), the same as the field defaults; the string and key descriptors
            // default to null.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceResource, ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                obj => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val);
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceResource>(
                new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => OriginalNamePropertyMetadata,
                obj => obj.OriginalName,
                (obj, val) => obj.OriginalName = val, false);
            FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceResource, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => FullSignatureHashPropertyMetadata,
                obj => obj.FullSignatureHash,
                (obj, val) => obj.FullSignatureHash = val);
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceResource, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => CompatibilitySignatureHashPropertyMetadata,
                obj => obj.CompatibilitySignatureHash,
                (obj, val) => obj.CompatibilitySignatureHash = val);
        }

        /// <summary>
        /// Used by the Kind's loader and merge paths; every field starts at its default.
        /// </summary>
        private ReferenceResource(ObjectKey key) : base(key)
        {
        }

        /// <summary>
        /// Reads the values in the order Serialize writes them.
        /// </summary>
        public ReferenceResource(IUndoDeserializer reader) : base(reader)
        {
            // The read order must match the write order in Serialize exactly. A field added to one
            // must go at the same position in the other.
            reader.Read(out _name);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
        }

        /// <summary>
        /// Writes the base values first, then the ten fields in a fixed order, each one only when
        /// the writer asks for that property.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) { writer.Write(_originalKey); }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) { writer.Write(_originalName); }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) { writer.Write(_fullSignatureHash); }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) { writer.Write(_compatibilitySignatureHash); }
        }

        /// <summary>
        /// Reads the attribute form written by SavePropertyAttributes, except OriginalKey, which
        /// LoadCriticalPropertyAttributes reads. Fields are assigned directly, so no change record
        /// or update event is raised.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// Beyond the base critical attributes, only the original key is loaded here.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Each attribute is written only when ShouldSave agrees. OriginalKey is the only one
        /// passed an extra true argument.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); }
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) { saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true); }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) { saver.AddAttribute(OriginalNamePropertyMetadata, _originalName); }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) { saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash); }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) { saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash); }
        }

        #endregion
    }
}
