/*
 * Defines a model element that is allowed only under a Reference and carries nine tracked
 * properties: creator, last modifier and last merger names with their dates, an original key and
 * name, and two Guid signature hashes. Each property has a private Set method that normalizes
 * strings. When the value really changes, the method takes the write lock, records an undo entry
 * through static field getter and setter delegates, assigns the field, and raises a
 * property-update event. Public setters, property descriptors and merging all go through these Set
 * methods, while loading and deserialization write the fields directly. The nested Kind supplies
 * the tag, icon, documentation flags, factory methods and property list for the type. The same
 * shared PropertyMetadata objects key binary serialization, XML save and load, merge skips and
 * update events, and the name, Hidden and description members return fixed values or throw
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;

namespace ServiceStudio.Model {
    /// <summary>
    /// The nine backing fields are written only by the Set methods, the loader methods, the
    /// deserializing constructor and the static setter delegates handed to undo; every other change
    /// path goes through a Set method.
    /// </summary>
    public sealed class ReferenceExtensionContent : AbstractObject, ITopLevelReferenceElement, ISignatureVisibleReferenceElement, IObjectWithWritableOriginalName, IObjectWithWritableName, IObjectWithDescription, IObjectWithChangeTracking, BridaNia.Model.IObjectSignature
    {
        #region Kind

        /// <summary>
        /// Per-type metadata singleton reached as Kind.Instance. The framework asks it for display
        /// data, which parents are allowed, how to create empty instances for load and merge, and
        /// which properties the type stores.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind> {

            /// <summary>
            /// Static readonly, so the icon is built once when the Kind type initializes and the
            /// same object is returned by every read of Icon.
            /// </summary>
            private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Extension.ico");

            public override string TagName
            {
                get { return "ReferenceExtensionContent"; }
            }

            public override string DisplayName {
                get {
                    return "Extension Content";
                }
            }
        
            public override Icon Icon {
                get {
                    return _icon;
                }
            }

            public override bool ExcludeFromAutoDoc {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Used when a stored model is read. The private key-only constructor sets no property,
            /// so OriginalKey and the other fields stay at their defaults and are left for
            /// LoadCriticalPropertyAttributes and LoadPropertyAttributes to fill.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceExtensionContent(key);
            }

            /// <summary>
            /// Same key-only construction as for loading; the property values are then copied from
            /// the matched foreign object by MergeRegularProperties.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key) {
                return new ReferenceExtensionContent(key);
            }

            /// <summary>
            /// Both checks must pass: the base rules, and the parent kind must be the exact
            /// Reference.Kind singleton compared by reference, so any other kind instance returns
            /// false.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, Reference.Kind.Instance);
            }

            public override bool StoresTextResources {
                get {
                    return false;
                }
            }

            public override string DocName {
                get {
                    return "ExtensionContent";
                }
            }

            public override bool DocSummary {
                get {
                    return true;
                }
            }

            /// <summary>
            /// Reports through the kind what the class also declares by implementing
            /// ITopLevelReferenceElement, so the question can be answered without an instance.
            /// </summary>
            public override bool IsTopLevelReferenceElement {
                get {
                    return true;
                }
            }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass {
                get {
                    return BridaNia.Model.Implementation.SoftwareUnitClass.ExtensionContent;
                }
            }

            /// <summary>
            /// Yields the nine descriptor and metadata pairs lazily, in the same order as the
            /// instance Properties list, Serialize and SavePropertyAttributes; keep these lists in
            /// step when a property is added or removed.
            /// </summary>
            public override IEnumerable<Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(ReferenceExtensionContent.CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    return System.Linq.Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Together with the empty RuntimeProperties above, this declares no child collections,
            /// so the element is a leaf whose state is only the nine properties.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children {
                get {
                    return System.Linq.Enumerable.Empty<CollectionMetadata>();
                }
            }

            /// <summary>
            /// Tries the base lookup first. Only when it returns null does it ask the referring
            /// object for a top-level reference or reference element by the originally referred
            /// identifier, through the same importer; if both return null, null is returned.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                                return base.CreateReferenceOnImport(args) ??  args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
                
            }
            /// <summary>
            /// Runs the base handling before the ITopLevelReferenceElement handling. The cast
            /// assumes self is a ReferenceExtensionContent, and a self of another type would throw
            /// InvalidCastException.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
        }

        #endregion Kind

        /// <summary>
        /// Returns the shared Kind singleton, so every instance reports the same kind object and
        /// reference comparisons on kinds match across instances.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get {
                return Kind.Instance;
            }
        }

        #region FromKindToKindConversions

        /// <summary>
        /// Describes converting this element into a reference. The source is this type's kind and
        /// the target is Reference's kind, while PerceivedTargetKind reports this type's kind
        /// instead of the Reference kind.
        /// </summary>
        public sealed class FromReferenceExtensionContentToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceExtensionContentToReferenceConversion> {

            public override AbstractObjectKind SourceKind {
                get {
                    return ServiceStudio.Model.AbstractObjectKind<ReferenceExtensionContent.Kind>.Instance;
                }
            }

            public override ServiceStudio.Model.AbstractObjectKind TargetKind {
                get {
                    return ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.Reference.Kind>.Instance;
                }
            }

            public override AbstractObjectKind PerceivedTargetKind {
                get {
                    return Kind.Instance;
                }
            }
        }

        #endregion FromKindToKindConversions
    
        #region Scope

        /// <summary>
        /// Top-level scope cache created by CreateTopLevelScopeEntriesCache. Its AddEntries adds
        /// nothing beyond the base entries, so lookups see only what AbstractObjectScopeCache
        /// provides.
        /// </summary>
        private class ReferenceExtensionContentScopeCache : AbstractObjectScopeCache
        {

            private ReferenceExtensionContent Owner {
                get {
                    return ( ReferenceExtensionContent)owner;
                }
            }


            public ReferenceExtensionContentScopeCache(ReferenceExtensionContent owner) : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry returned by AsScopeEntry. It passes parent, context and owner straight to
        /// the base and adds only a typed Owner cast.
        /// </summary>
        private class ReferenceExtensionContentScopeEntry : AbstractObjectScopeEntry
        {
            private ReferenceExtensionContent Owner {
                get {
                    return ((ReferenceExtensionContent)OwnerObject);
                }
            }

            public ReferenceExtensionContentScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceExtensionContent owner)
                : base(parent, context, owner) {
            }
        }

        #endregion Scope
    
        #region Properties

        #region CreatedBy

        /// <summary>
        /// Shared pattern for all nine Set methods: normalize (strings only), compare with the
        /// stored field, and return at once when equal, with no lock, undo record or event. For
        /// example, setting CreatedBy to a value that normalizes to the stored one leaves the undo
        /// history untouched.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value) {
                 // The write lock covers the undo record, the assignment and the event together,
                 // and the finally block releases it even when one of them throws.
                 EnterWriteLock();
                 try {
                    // Recorded before the assignment, while _createdBy still holds the old value.
                    // The static getter and setter delegates give the undo operation direct access
                    // to the field without going through this method.
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    // Raised only after the field holds the new value, so listeners that read
                    // CreatedBy during the event see the update.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        /// <summary>
        /// The public setter routes every write, including writes made through
        /// CreatedByPropertyDescriptor, into SetCreatedBy with SetReason.PropertyChanged.
        /// </summary>
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion CreatedBy

        #region LastModifiedBy

        /// <summary>
        /// Same lock, undo and event steps as SetCreatedBy, including the string normalization
        /// before the equality test.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion LastModifiedBy

        #region LastModifiedDate

        /// <summary>
        /// DateTime values are not normalized. The != test on DateTime compares ticks only, so a
        /// value with the same ticks but a different DateTimeKind counts as unchanged and is not
        /// stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion LastModifiedDate

        #region LastMergedBy

        /// <summary>
        /// Same pattern as SetCreatedBy for the last-merger name; MergeRegularProperties calls it
        /// with SetReason.Merge as well.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion LastMergedBy

        #region LastMergedDate

        /// <summary>
        /// Same tick-only comparison as SetLastModifiedDate, so a value differing only in
        /// DateTimeKind is ignored.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion LastMergedDate

        #region OriginalKey

        /// <summary>
        /// Compares keys with the ObjectKey != operator and does no normalization. The model API
        /// constructor sets the key through this path, so a new element's key assignment gets its
        /// own undo record and event.
        /// </summary>
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason) {
            if (_originalKey != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public BridaNia.ObjectKeys.ObjectKey OriginalKey {
            get {
                return _originalKey;
            }
            set {
                SetOriginalKey(value, SetReason.PropertyChanged);
            }
        }
        #endregion OriginalKey

        #region OriginalName

        /// <summary>
        /// Normalizes like the other string setters. This is also the path taken when OriginalName
        /// is written through IObjectWithWritableOriginalName via the public property.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalName != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public string OriginalName {
            get {
                return _originalName;
            }
            set {
                SetOriginalName(value, SetReason.PropertyChanged);
            }
        }
        #endregion OriginalName

        #region FullSignatureHash

        /// <summary>
        /// Guid comparison is by value, so assigning an equal Guid obtained from elsewhere records
        /// nothing and raises no event.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason) {
            if (_fullSignatureHash != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public Guid FullSignatureHash {
            get {
                return _fullSignatureHash;
            }
            set {
                SetFullSignatureHash(value, SetReason.PropertyChanged);
            }
        }
        #endregion FullSignatureHash

        #region CompatibilitySignatureHash

        /// <summary>
        /// Same steps as SetFullSignatureHash; the two hashes are stored, compared and undone
        /// independently of each other.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
            if (_compatibilitySignatureHash != value) {
                 EnterWriteLock();
                 try {
                    Undo.Operations.CreateChangeField((ReferenceExtensionContent)this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                } finally {
                     ExitWriteLock();
                 }
             }
        }

        public Guid CompatibilitySignatureHash {
            get {
                return _compatibilitySignatureHash;
            }
            set {
                SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
            }
        }
        #endregion CompatibilitySignatureHash

        public override bool SkipNameClashing {
            get {
                return true;
            }
        }

        /// <summary>
        /// Casts whatever GetParent returns to Reference; if it returns null, the cast yields null
        /// rather than throwing.
        /// </summary>
        public Reference Parent {
            get {
                return ((Reference)(GetParent()));
            }
        }

        /// <summary>
        /// Hands the action both the typed Reference parent and this element, so parent-dependent
        /// logic receives the concrete types.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) {
            action.Execute<ReferenceExtensionContent>(Parent, this);
        }

        /// <summary>
        /// Calling Visit with this typed as ReferenceExtensionContent makes the compiler pick the
        /// visitor overload for this type.
        /// </summary>
        [DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }

        #region Properties

        /// <summary>
        /// Per-instance cache of the combined descriptor array, filled on the first read of
        /// Properties and reused afterwards.
        /// </summary>
        private ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] properties;

        /// <summary>
        /// Base descriptors come first, then the nine of this type in declaration order. ToArray
        /// materializes the Concat, so the base list is enumerated only once per instance.
        /// </summary>
        public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties {
            get {
                return properties ?? (properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] {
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
        /// Checks the nine descriptor names in turn with ordinal, case-sensitive string equality
        /// and returns the first match. For example, "CreatedBy" hits the first branch, while
        /// "createdby" matches none and goes to the base lookup.
        /// </summary>
        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name) {
            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            } else if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            } else if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            } else if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            } else if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            } else if (name == OriginalKeyPropertyDescriptor.Name) {
                return OriginalKeyPropertyDescriptor;
            } else if (name == OriginalNamePropertyDescriptor.Name) {
                return OriginalNamePropertyDescriptor;
            } else if (name == FullSignatureHashPropertyDescriptor.Name) {
                return FullSignatureHashPropertyDescriptor;
            } else if (name == CompatibilitySignatureHashPropertyDescriptor.Name) {
                return CompatibilitySignatureHashPropertyDescriptor;
            } else {
                // Every name other than the nine own ones, including inherited property names, is
                // resolved by the base class.
                return base.GetPropertyByName(name);
            }
        }

        #endregion Properties

        #endregion Properties

        #region Verify!

        /// <summary>
        /// Adds the base messages first, then a mandatory check on OriginalKey only; none of the
        /// other eight properties is checked here.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion Verify!

        #region PropertyMetadata

        /// <summary>
        /// Each metadata object is a shared static instance. The same instance keys Serialize,
        /// SavePropertyAttributes, the loader calls, merge skip checks and update events, so
        /// replacing one changes all of those paths together.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false, null);
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);

        #endregion PropertyMetadata

        #region PropertyDescriptors

        /// <summary>
        /// Each descriptor pairs display information with accessor lambdas that go through the
        /// public properties, so edits made through a descriptor reach the Set methods and get undo
        /// entries and events. The default-value lambdas give null for strings and keys, new
        /// DateTime() for dates and default(Guid) for the hashes.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceExtensionContent, string> CreatedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null), o => CreatedByPropertyMetadata, (ReferenceExtensionContent obj) => obj.CreatedBy, (ReferenceExtensionContent obj, string val) => obj.CreatedBy = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, string> LastModifiedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null), o => LastModifiedByPropertyMetadata, (ReferenceExtensionContent obj) => obj.LastModifiedBy, (ReferenceExtensionContent obj, string val) => obj.LastModifiedBy = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, System.DateTime> LastModifiedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => new DateTime()), o => LastModifiedDatePropertyMetadata, (ReferenceExtensionContent obj) => obj.LastModifiedDate, (ReferenceExtensionContent obj, System.DateTime val) => obj.LastModifiedDate = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, string> LastMergedByPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null), o => LastMergedByPropertyMetadata, (ReferenceExtensionContent obj) => obj.LastMergedBy, (ReferenceExtensionContent obj, string val) => obj.LastMergedBy = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, System.DateTime> LastMergedDatePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => new DateTime()), o => LastMergedDatePropertyMetadata, (ReferenceExtensionContent obj) => obj.LastMergedDate, (ReferenceExtensionContent obj, System.DateTime val) => obj.LastMergedDate = val);
        /// <summary>
        /// Uses the generic PropertyDescriptor with PropertyType.Key rather than a string or
        /// DateTime subclass; the two hash descriptors below also use the generic form, with
        /// PropertyType.TextResource.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceExtensionContent, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceExtensionContent, BridaNia.ObjectKeys.ObjectKey>(new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null), o => OriginalKeyPropertyMetadata, (ReferenceExtensionContent obj) => obj.OriginalKey, (ReferenceExtensionContent obj, BridaNia.ObjectKeys.ObjectKey val) => obj.OriginalKey = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, string> OriginalNamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<ReferenceExtensionContent>(new PropertyDescriptorInfo(PropertyType.OriginalElementName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null), o => OriginalNamePropertyMetadata, (ReferenceExtensionContent obj) => obj.OriginalName, (ReferenceExtensionContent obj, string val) => obj.OriginalName = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, System.Guid> FullSignatureHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceExtensionContent, System.Guid>(new PropertyDescriptorInfo(PropertyType.TextResource, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(System.Guid)), o => FullSignatureHashPropertyMetadata, (ReferenceExtensionContent obj) => obj.FullSignatureHash, (ReferenceExtensionContent obj, System.Guid val) => obj.FullSignatureHash = val);
        public static readonly PropertyDescriptor<ReferenceExtensionContent, System.Guid> CompatibilitySignatureHashPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor<ReferenceExtensionContent, System.Guid>(new PropertyDescriptorInfo(PropertyType.TextResource, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(System.Guid)), o => CompatibilitySignatureHashPropertyMetadata, (ReferenceExtensionContent obj) => obj.CompatibilitySignatureHash, (ReferenceExtensionContent obj, System.Guid val) => obj.CompatibilitySignatureHash = val);
        #endregion PropertyDescriptors

        #region PropertyData

        private string _createdBy;
        /// <summary>
        /// Static, so one delegate pair serves every instance. The delegates touch only the field,
        /// with no normalization, lock, undo record or event, and they are what SetCreatedBy hands
        /// to the undo operation.
        /// </summary>
        private static readonly Func<ReferenceExtensionContent, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<ReferenceExtensionContent, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        

        private string _lastModifiedBy;
        private static readonly Func<ReferenceExtensionContent, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<ReferenceExtensionContent, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        

        private DateTime _lastModifiedDate;
        private static readonly Func<ReferenceExtensionContent, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<ReferenceExtensionContent, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        

        private string _lastMergedBy;
        private static readonly Func<ReferenceExtensionContent, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<ReferenceExtensionContent, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        

        private DateTime _lastMergedDate;
        private static readonly Func<ReferenceExtensionContent, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<ReferenceExtensionContent, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        

        /// <summary>
        /// _originalKey is the only field filled by LoadCriticalPropertyAttributes rather than
        /// LoadPropertyAttributes, and the only one ValidateProperties checks.
        /// </summary>
        private BridaNia.ObjectKeys.ObjectKey _originalKey;
        private static readonly Func<ReferenceExtensionContent, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Action<ReferenceExtensionContent, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        

        private string _originalName;
        private static readonly Func<ReferenceExtensionContent, string> _originalNameGetter = obj => obj._originalName;
        private static readonly Action<ReferenceExtensionContent, string> _originalNameSetter = (obj, val) => obj._originalName = val;
        

        private System.Guid _fullSignatureHash;
        private static readonly Func<ReferenceExtensionContent, System.Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static readonly Action<ReferenceExtensionContent, System.Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
        

        private System.Guid _compatibilitySignatureHash;
        private static readonly Func<ReferenceExtensionContent, System.Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static readonly Action<ReferenceExtensionContent, System.Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
        

        #endregion PropertyData

        #region Constructor

         /// <summary>
         /// Called only by the Kind factories for load and merge. It passes just the key to the
         /// base and leaves every field at its default.
         /// </summary>
         private ReferenceExtensionContent(ObjectKey key) : base(key) { }

        /// <summary>
        /// Converts the Reference to IParent&lt;ReferenceExtensionContent&gt; and delegates, so
        /// both public constructors share one body.
        /// </summary>
        public ReferenceExtensionContent(Reference parent, String name, BridaNia.ObjectKeys.ObjectKey originalKey) : this((IParent<ReferenceExtensionContent>)parent, name, originalKey) { }

        /// <summary>
        /// Creates the element under the given parent and sets OriginalKey inside the write lock.
        /// The key assignment therefore passes through SetOriginalKey, with its undo record and
        /// update event, before OnAfterInit runs.
        /// </summary>
        [ModelAPIConstructor]
        public ReferenceExtensionContent(IParent<ReferenceExtensionContent> parent, String name, BridaNia.ObjectKeys.ObjectKey originalKey) : base(parent.AsAbstractObject) {
            EnterWriteLock();
            try {
                OriginalKey = originalKey;
                // Runs after OriginalKey is set and while the lock is still held, so any
                // initialization it performs sees the key already in place.
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        #endregion Constructor

        #region Serialization

        /// <summary>
        /// Reads the nine fields unconditionally, in the order Serialize writes them. Reordering
        /// either side without the other would shift every later read onto another field's data.
        /// </summary>
        public ReferenceExtensionContent(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            reader.Read(out  _createdBy);
            reader.Read(out  _lastModifiedBy);
            reader.Read(out  _lastModifiedDate);
            reader.Read(out  _lastMergedBy);
            reader.Read(out  _lastMergedDate);
            reader.Read(out  _originalKey);
            reader.Read(out  _originalName);
            reader.Read(out  _fullSignatureHash);
            reader.Read(out  _compatibilitySignatureHash);
        }

        /// <summary>
        /// Writes the base data first. Each of the nine fields is then written only when the
        /// writer's ShouldSerialize accepts its metadata, in the same order the deserializing
        /// constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                writer.Write(_originalName);
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
                writer.Write(_fullSignatureHash);
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
                writer.Write(_compatibilitySignatureHash);
        }

        /// <summary>
        /// Fills eight fields straight from the loader and bypasses the Set methods, so no
        /// normalization, undo record or update event happens during load. OriginalKey is not read
        /// here; it comes from LoadCriticalPropertyAttributes.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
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
        /// Loads only OriginalKey, the one property this class reads through the simple attribute
        /// reader; like the other loader, it assigns the field directly.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Mirrors Serialize for XML. Each field is added as an attribute only when ShouldSave
        /// allows it, keyed by the same metadata objects the two loader methods read back; only the
        /// OriginalKey attribute is added with the extra true argument.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);

        }

        #endregion Serialization

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        /// <summary>
        /// True only when the list exists and holds at least one key. For example, null gives
        /// false, an empty list gives false, and a list with one ObjectKey gives true.
        /// </summary>
        public bool Unavailable {
            get {
                return (UnavailableReferences != null) && !UnavailableReferences.IsEmpty();
            }
        }

        #region ITopLevelReferenceElement Members

        /// <summary>
        /// Explicit interface implementation fixed to false, so callers going through
        /// ITopLevelReferenceElement always get false for this type.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {
            get {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Calls the base first, then raises OnPropertyUpdate for each of the nine properties that
        /// wasSet reports as set, in declaration order; properties reported as not set raise
        /// nothing.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata))
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata))
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// Copies values from the matched foreign object. For each of the nine properties, it
        /// either adds the metadata to skippedProperties when Match says to skip it, or applies the
        /// foreign value through the Set method with SetReason.Merge, which normalizes strings and
        /// records undo and events only for real changes.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            // The foreign object must be a ReferenceExtensionContent; any other type makes this
            // cast throw InvalidCastException before any of this type's properties is merged.
            var foreignReferenceExtensionContent = (ReferenceExtensionContent)Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            } else
                SetCreatedBy(foreignReferenceExtensionContent.CreatedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            } else
                SetLastModifiedBy(foreignReferenceExtensionContent.LastModifiedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            } else
                SetLastModifiedDate(foreignReferenceExtensionContent.LastModifiedDate, SetReason.Merge);
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            } else
                SetLastMergedBy(foreignReferenceExtensionContent.LastMergedBy, SetReason.Merge);
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            } else
                SetLastMergedDate(foreignReferenceExtensionContent.LastMergedDate, SetReason.Merge);
            if (Match.SkipProperty(OriginalKeyPropertyMetadata)) {
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            } else
                SetOriginalKey(foreignReferenceExtensionContent.OriginalKey, SetReason.Merge);
            if (Match.SkipProperty(OriginalNamePropertyMetadata)) {
                skippedProperties.Add(OriginalNamePropertyMetadata);
            } else
                SetOriginalName(foreignReferenceExtensionContent.OriginalName, SetReason.Merge);
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) {
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            } else
                SetFullSignatureHash(foreignReferenceExtensionContent.FullSignatureHash, SetReason.Merge);
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) {
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            } else
                SetCompatibilitySignatureHash(foreignReferenceExtensionContent.CompatibilitySignatureHash, SetReason.Merge);
        }

        /// <summary>
        /// Creates a new scope entry object on every call, wrapping this element with the given
        /// parent scope and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new ReferenceExtensionContentScopeEntry(parent, context, (ReferenceExtensionContent)this );
        }

        /// <summary>
        /// Supplies the cache for top-level scope entries; its AddEntries contributes only the base
        /// entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ReferenceExtensionContentScopeCache((ReferenceExtensionContent)this);
        }

        /// <summary>
        /// For imported objects, the import-specific refresh runs first, using the additional-data
        /// getter, and the base refresh follows. For any other reason, only the base refresh runs.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            if (reason == RefreshReason.ImportedObject) 
                ImportExtensions.RefreshStateAfterImport((ReferenceExtensionContent)this, additionalDataGetter);
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #region Custom code

        #region IPropertyCollectionEngine Members

        /// <summary>
        /// Static, so it is built on first access and then shared by every instance; it holds the
        /// nine descriptors in declaration order.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties = null;
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // PropertyCollection reads this from inside its lock on the type, so the first
                // build normally happens under that lock.
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                };
                }
                return specificProperties;
            }
        }

        
        /// <summary>
        /// Static cache of the ordered list returned by PropertyCollection; it is built once for
        /// the type and the same list instance is returned afterwards.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Created as an empty list and copied into propertyCollection ahead of the specific
        /// descriptors.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties = null;
        /// <summary>
        /// Builds the combined list once, under a lock on the type object. Inherited entries go
        /// first, then the nine specific descriptors, and the list is passed to
        /// CustomizePropertiesOrder before being cached.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(ReferenceExtensionContent)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #endregion


        #region IObject Members

        /// <summary>
        /// Hidden always reads false, and assigning any value, false included, throws
        /// InvalidOperationException.
        /// </summary>
        public bool Hidden {
            get {
                return false;
            }

            set {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// SetName throws for every value, and reading NameIsOptional or NamePropertyDescriptor
        /// throws as well, so callers cannot rename this element or query its name settings.
        /// </summary>
        public void SetName(string value) {
            throw new InvalidOperationException();
        }

        public bool NameIsOptional {
            get {
                throw new InvalidOperationException();
            }
        }

        public PropertyDescriptor NamePropertyDescriptor {
            get {
                throw new InvalidOperationException();
            }
        }



        #endregion

        #region IObjectWithDescription Members

        /// <summary>
        /// Returns null, as CompleteDescription below does, so description-related callers get
        /// neither metadata nor text for this element.
        /// </summary>
        PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
            get {
                return null;
            }
        }

        string IObjectWithDescription.CompleteDescription {
            get {
                return null;
            }
        }

        // The extension content has no description of its own, like the two members above; it cannot be set.
        string IObjectWithDescription.Description {
            get {
                return null;
            }
            set {
                throw new System.InvalidOperationException();
            }
        }

        #endregion

        #endregion Custom code
    }
}
