/*
 * Models a top-level structure that carries authoring fields (creator, last modifier and date,
 * last merger and date), a public flag and a child sequence of metadata elements, and connects
 * them to the model framework. Each scalar field is written through a private setter that
 * normalizes strings, skips unchanged values, records an undo change through static getter/setter
 * delegates and raises a property update under the write lock. The static constructor builds those
 * delegates plus the property metadata and descriptors that serialization, merge, property lookup
 * and refresh all key on. Metadata children go through the IParent<AbstractMetadata>
 * implementation, which swaps the empty placeholder sequence for a real one on first add.
 * Verification reports recursive record cycles and, for public structures, attributes whose types
 * are not from public records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.RuntimeCommon;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using IType = BridaNia.Model.Types.IType;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Data;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using ServiceStudio.Verify;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using ServiceStudio.ModelFeatures;
using BridaNia.Model.Logic.Aggregates;
using C5;
using IDataSource = ServiceStudio.Model.Interfaces.IDataSource;

namespace ServiceStudio.Model {
    public abstract partial class AbstractReferenceableStructure :
        AbstractStructure,
        ITopLevelReferenceableElement,
        IStructure,
        IStructureSignature,
        IDataSource, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Static, so one list serves every instance of every subclass; built lazily on the first
        /// read of SpecificPropertyCollection and holds the six scalar descriptors plus a wrapper
        /// for the Metadata children.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static combined list of inherited and specific descriptors, built once under the type
        /// lock inside PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private bool _public;
        /// <summary>
        /// Starts as the shared empty sequence; the field is replaced, not filled in place, when a
        /// real sequence is needed (InitializeCollectionDuringLoad or the first AddChild).
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// These delegates read and write the backing fields directly, without the public setters;
        /// each setter hands its pair to Operations.CreateChangeField before assigning, so the
        /// change is recorded against the raw field.
        /// </summary>
        private static readonly Func<AbstractReferenceableStructure, string> _createdByGetter;
        private static readonly Func<AbstractReferenceableStructure, string> _lastModifiedByGetter;
        private static readonly Func<AbstractReferenceableStructure, DateTime> _lastModifiedDateGetter;
        private static readonly Func<AbstractReferenceableStructure, string> _lastMergedByGetter;
        private static readonly Func<AbstractReferenceableStructure, DateTime> _lastMergedDateGetter;
        private static readonly Func<AbstractReferenceableStructure, bool> _publicGetter;
        private static readonly Func<AbstractReferenceableStructure, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<AbstractReferenceableStructure, string> _createdBySetter;
        private static readonly Action<AbstractReferenceableStructure, string> _lastModifiedBySetter;
        private static readonly Action<AbstractReferenceableStructure, DateTime> _lastModifiedDateSetter;
        private static readonly Action<AbstractReferenceableStructure, string> _lastMergedBySetter;
        private static readonly Action<AbstractReferenceableStructure, DateTime> _lastMergedDateSetter;
        private static readonly Action<AbstractReferenceableStructure, bool> _publicSetter;
        private static readonly Action<AbstractReferenceableStructure, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// These objects identify each field to the serializers (ShouldSerialize, ShouldSave,
        /// GetString and similar), to merge skipping through Match.SkipProperty and to
        /// OnPropertyUpdate notifications.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata PublicPropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Descriptors exposed through Properties, GetPropertyByName and
        /// SpecificPropertyCollection; their setter lambdas write through the public properties, so
        /// a descriptor write gets the same normalization, undo recording and notification as a
        /// direct assignment.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceableStructure> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceableStructure> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractReferenceableStructure> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceableStructure> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractReferenceableStructure> LastMergedDatePropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractReferenceableStructure> PublicPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for Properties, unlike the static descriptor lists below; filled on
        /// first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static list of descriptors taken from other types, placed ahead of this type's own
        /// descriptors in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;

        /// <summary>
        /// Creates a new attribute of the structure's own attribute type.
        /// </summary>
        protected abstract IStructureAttribute CreateAttribute(string name, IKey key);

        #region Signature Properties

        /// <summary>
        /// The interface call is routed to the abstract CreateAttribute, so each concrete subclass
        /// decides the attribute type.
        /// </summary>
        IStructureAttribute IStructure.CreateAttribute(string name, IKey key) {
            return this.CreateAttribute(name, key);
        }
        /// <summary>
        /// The sequence is passed as a lambda, which reads this.Metadata when invoked instead of
        /// capturing the object held now; this matters because _metadata is replaced rather than
        /// mutated on load and on the first child add.
        /// </summary>
        ISequence<IMetadata> IType.Metadata =>  new SequenceOfModelObjects<IMetadata ,AbstractMetadata>(() => this.Metadata ,c => c);
        /// <summary>
        /// The new metadata element is created with this structure as its parent, together with the
        /// given name and managedBy values.
        /// </summary>
        T IType.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Attribute enumeration through the record-type and signature interfaces throws; within
        /// this class attributes are read through StructureAttributes, as InnerVerify does.
        /// </summary>
        IEnumerable<global::BridaNia.Model.Types.IAttribute> global::BridaNia.Model.Types.IRecordType.Attributes => throw new NotSupportedException();
        IEnumerable<IAttributeSignature> IRecordTypeSignature.Attributes => throw new NotSupportedException();

        string IStructure.CreatedBy { get => CreatedBy; set => CreatedBy = value; }
        string IStructure.Description { get => Description; set => Description = value; }
        /// <summary>
        /// The incoming folder is converted with TryCast to AbstractModelFolder, with the property
        /// name passed for reporting when the cast does not apply.
        /// </summary>
        BridaNia.Model.IFolder IStructure.Folder { get => (BridaNia.Model.IFolder)Folder; set => Folder = this.TryCast<AbstractModelFolder>(value, nameof(Folder)); }
        string IStructure.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }
        DateTime IStructure.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }
        string IStructure.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }
        DateTime IStructure.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }
        bool IStructure.Public { get => Public; set => Public = value; }
        IEnumerable<string> IStructure.TextResourcesIds => GetTextResourcesIds();
        ISequence<IStructureAttribute> IStructure.Attributes => throw new NotSupportedException();
        /// <summary>
        /// A null TextResources yields an empty sequence, so callers can enumerate without a null
        /// check.
        /// </summary>
        IEnumerable<ITextResource> IStructure.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        /// <summary>
        /// The model's Culture value is converted to a CultureInfo before the class's own
        /// translation method is called.
        /// </summary>
        void IStructure.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(CultureExtensions.ToCultureInfo(culture), id, value);

        void IStructure.SetTranslationBehavior(string id, TranslationBehavior behavior) => this.CreateOrUpdateTranslationBehavior(id, behavior);

        string IStructureSignature.CreatedBy => this.CreatedBy;
        string IStructureSignature.LastMergedBy => this.LastMergedBy;
        DateTime IStructureSignature.LastMergedDate => this.LastMergedDate;
        string IStructureSignature.LastModifiedBy => this.LastModifiedBy;
        DateTime IStructureSignature.LastModifiedDate => this.LastModifiedDate;

        /// <summary>
        /// Naming through the signature interface is unsupported in both directions; the writable
        /// name is reached through IObjectWithWritableName below.
        /// </summary>
        string IStructureSignature.Name { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        IEnumerable<IStructureAttributeSignature> IStructureSignature.Attributes => throw new NotSupportedException();

        #endregion

        /// <summary>
        /// Runs the base checks first, then the cycle check on one of two paths chosen by a feature
        /// flag, then the public-type check; each problem is reported through addMessage rather
        /// than thrown.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            // Shared-visitor path: the visitor comes from the owning eSpace, is told which
            // structure is being checked, is run over this structure, and is queried with
            // IsStructureRecursive for this structure.
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.UseGlobalVisitor) {
                var hasRecordCycleVisitor = this.OwnerESpace.HasRecordCycleVisitor;
                hasRecordCycleVisitor.CurrentStructure = this;
                this.Accept(hasRecordCycleVisitor);
                if (hasRecordCycleVisitor.IsStructureRecursive(this)) {
                    // The message is attached to the type property of the attribute the visitor
                    // reports, and carries both the structure name and that attribute's name.
                    AbstractAttribute attr = hasRecordCycleVisitor.Attribute;
                    PropertyDescriptor typeProperty = (PropertyDescriptor)((IObjectWithTypeProperty)attr).TypePropertyDescriptor;
                    addMessage(new VerifyMessage(attr, typeProperty, VerifyMessageId.InvalidAttribute_RefCycle, this.Name, attr.Name));
                }
                // Called after the result has been read; the visitor is owned by the eSpace rather
                // than created here, so this completion call follows every run.
                hasRecordCycleVisitor.OnVisitComplete();
            }
            else {
                // Fallback path: a fresh visitor per verification, whose StructureIsRecursive flag
                // and Attribute are read directly after the visit.
                var hasRecordCycleVisitor = new HasRecordCycleVisitor();
                this.Accept(hasRecordCycleVisitor);
                if (hasRecordCycleVisitor.StructureIsRecursive) {
                    AbstractAttribute attr = hasRecordCycleVisitor.Attribute;
                    PropertyDescriptor typeProperty = (PropertyDescriptor)((IObjectWithTypeProperty)attr).TypePropertyDescriptor;
                    addMessage(new VerifyMessage(attr, typeProperty, VerifyMessageId.InvalidAttribute_RefCycle, this.Name, attr.Name));
                }
            }
            // For a public structure, each attribute type must come from a public record; failures
            // are reported against the Public property rather than against the attribute.
            if (this.Public)
            {
                VerifyUtils.VerifyAllTypesAreFromPublicRecords(this, this.StructureAttributes, attr => attr.Type, addMessage, PublicPropertyDescriptor, VerifyMessageId.InvalidPublic_AttributeNotPublic);
            }
        }

        bool ITopLevelReferenceableElement.HiddenWhenIndirectlyReferenced => false;
        /// <summary>
        /// Once verified, the answer comes from the verification messages, looking for the same
        /// cycle message id that InnerVerify emits; before that it falls back to the base
        /// computation.
        /// </summary>
        internal override bool IsRecursiveStructure {
            get {
                if (IsVerified) {
                    return Verify().Any(msg => msg.MessageId == VerifyMessageId.InvalidAttribute_RefCycle);
                }
                return base.IsRecursiveStructure;
            }
        }

        /// <summary>
        /// The name is set through the name descriptor so it follows the descriptor's write path
        /// instead of touching a field.
        /// </summary>
        void IObjectWithWritableName.SetName(string value) => GetNamePropertyDescriptor().SetValue(this, value);
        bool IObjectWithWritableName.NameIsOptional => false;
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => GetNamePropertyDescriptor();

        public abstract AbstractReferenceableStructureKind AbstractReferenceableStructureKind { get; }

        /// <summary>
        /// Sealed so subclasses choose their kind only through AbstractReferenceableStructureKind,
        /// keeping both kind properties in agreement.
        /// </summary>
        public sealed override AbstractStructureKind AbstractStructureKind => AbstractReferenceableStructureKind;

        #region AbstractReferenceableStructure/Attributes

        /// <summary>
        /// Setter pattern shared by all six fields: normalize, compare, lock, record the change,
        /// assign, notify. The value goes through StringUtils.FixEmptyStringAndRemoveNewLines
        /// before the comparison, so an input that normalizes to the current value is a no-op with
        /// no undo entry and no notification.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    // Must run before the assignment so the recorded change is taken while the
                    // getter delegate still returns the old value.
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    // Notification is raised inside the lock, after the field holds the new value,
                    // so listeners read the updated value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last modifier's name.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Dates skip normalization; DateTime equality compares ticks only, so two values with the
        /// same ticks but different Kind count as unchanged and nothing is recorded.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last merger's name.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason) {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern as SetLastModifiedDate, applied to the last merge date.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same pattern without normalization; assigning the current flag value does nothing.
        /// </summary>
        private void SetPublic(bool value, SetReason reason) {
            if (_public != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);

                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region AbstractReferenceableStructure/Properties

        /// <summary>
        /// Public setters pass SetReason.PropertyChanged; merge calls the same private setters with
        /// SetReason.Merge.
        /// </summary>
        public String CreatedBy { get => _createdBy; set => SetCreatedBy(value, SetReason.PropertyChanged); }
        public String LastModifiedBy { get => _lastModifiedBy; set => SetLastModifiedBy(value, SetReason.PropertyChanged); }
        public DateTime LastModifiedDate { get => _lastModifiedDate; set => SetLastModifiedDate(value, SetReason.PropertyChanged); }
        public String LastMergedBy { get => _lastMergedBy; set => SetLastMergedBy(value, SetReason.PropertyChanged); }
        public DateTime LastMergedDate { get => _lastMergedDate; set => SetLastMergedDate(value, SetReason.PropertyChanged); }
        public Boolean Public { get => _public; set => SetPublic(value, SetReason.PropertyChanged); }

        /// <summary>
        /// Built once per instance: base descriptors first, then the six declared here, copied into
        /// an array so later reads return the same snapshot.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                                    CreatedByPropertyDescriptor,
                                    LastModifiedByPropertyDescriptor,
                                    LastModifiedDatePropertyDescriptor,
                                    LastMergedByPropertyDescriptor,
                                    LastMergedDatePropertyDescriptor,
                                    PublicPropertyDescriptor,
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Names are compared in a fixed order against the six own descriptors; any other name,
        /// including the Metadata collection, falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(String name) {
            if (name == CreatedByPropertyDescriptor.Name) {
                return CreatedByPropertyDescriptor;
            }
            else if (name == LastModifiedByPropertyDescriptor.Name) {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == LastModifiedDatePropertyDescriptor.Name) {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == LastMergedByPropertyDescriptor.Name) {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == LastMergedDatePropertyDescriptor.Name) {
                return LastMergedDatePropertyDescriptor;
            }
            else if (name == PublicPropertyDescriptor.Name) {
                return PublicPropertyDescriptor;
            }
            else return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds no checks of its own; every rule comes from the base class.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
        }

        #endregion

        #region AbstractReferenceableStructure/Elements

        /// <summary>
        /// The private setter compares references and records the swap with
        /// Operations.CreateChangeField, but takes no lock and raises no notification; the callers
        /// (AddChild) raise the collection update themselves.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            get {
                return _metadata;
            }
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// After the base sequences, reorders Metadata to follow the matched foreign element,
        /// raising ChildMoved only when MergeOrderWith reports that the order changed. The cast
        /// assumes the match is of this same type.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            AbstractReferenceableStructure matchedElement = (AbstractReferenceableStructure) Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata)) {
                if (Metadata != null && Metadata.MergeOrderWith(matchedElement.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }

        /// <summary>
        /// Only metadata kinds whose own IsAllowedIn check accepts this structure may enter the
        /// Metadata collection.
        /// </summary>
        public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata: return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects) {
            switch (collectionIndex) {
                // Returns the field as it is, which may still be the empty placeholder sequence.
                case CollectionIndex.Metadata: return _metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// At load time _metadata must still be the read-only placeholder (or, with the flag on, a
        /// collection that may hold system objects). An empty one is replaced by a sequence sized
        /// to capacity. A non-empty one may only hold system-structure items, which are kept ahead
        /// of loaded children: for example 2 such items and capacity 5 give a new sequence of
        /// capacity 7 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity) {
            switch (collectionIndex) {
                case CollectionIndex.Metadata: {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                    if (_metadata.IsEmpty()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var oldSequence = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldSequence.Count);
                        _metadata.AddAll(oldSequence);
                    }
                    break;
                }

                default: {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }
        }

        public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                // Reads through the property, so the empty placeholder also counts as empty.
                case CollectionIndex.Metadata: { return Metadata.IsEmpty(); }
                default: { return base.ChildCollectionIsEmpty(collectionIndex); }
            }
        }

        /// <summary>
        /// Collections.Initialize replaces the placeholder through the private setter, recording
        /// that swap; it runs inside DoModelChangeAffectingScopeCaches together with the add. The
        /// add result is checked with DebugExtensions.AndCheckResult, and the after-add hook and
        /// ChildCreated update follow once the collection has changed.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is taken before removal because OnAfterChildRemoved needs the child's former
        /// position; the collection update fires before that hook, the reverse of the order used in
        /// AddChild.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            Int32 indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside a metadata child is reported upward as a ChildUpdated on the Metadata
        /// collection, carrying the original change metadata, its owner and the change-tracking
        /// flag unchanged.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every AbstractMetadata child belongs to the single Metadata collection, so the child
        /// argument is not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        /// <summary>
        /// Any metadata kind maps to the Metadata collection; all other kinds go to the base
        /// mapping.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            switch (kind) {
                case AbstractMetadataKind _: return MetadataCollectionMetadata;
                default: return base.GetChildCollectionMetadataForKind(kind);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds, once per type, the field delegates, the property and collection metadata, and
        /// the descriptors; the instance setters, serializers and merge code all read these
        /// statics.
        /// </summary>
        static AbstractReferenceableStructure() {
            _createdByGetter = obj => obj._createdBy;
            _createdBySetter = (obj, val) => obj._createdBy = val;
            _lastModifiedByGetter = obj => obj._lastModifiedBy;
            _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            _lastMergedByGetter = obj => obj._lastMergedBy;
            _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            _lastMergedDateGetter = obj => obj._lastMergedDate;
            _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            _publicGetter = obj => obj._public;
            _publicSetter = (obj, val) => obj._public = val;

            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            PublicPropertyMetadata = new PropertyMetadata("Public", "Public", true, String.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, false, null);

            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            // Collection metadata ties the Metadata children to CollectionIndex.Metadata and to
            // AbstractMetadataKind, matching the kind checks in AcceptsKindInCollection and
            // GetChildCollectionMetadataForKind.
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // Default-value lambdas are null for the names, default(DateTime) for the dates and
            // false for Public; each setter lambda writes through the public property.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val,
                false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val,
                false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val,
                false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            PublicPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceableStructure>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Public, "Public", "Public", null, null, false, false, false, true, true, false, false, obj => false, null),
                o => PublicPropertyMetadata,
                obj => obj.Public,
                (obj, val) => obj.Public = val);
        }

        protected AbstractReferenceableStructure(AbstractObject parent, String name) : base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Every constructor resets _metadata to the empty placeholder, so Metadata is never null
        /// after construction.
        /// </summary>
        protected AbstractReferenceableStructure(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        protected internal AbstractReferenceableStructure(AbstractObject parent, ObjectKey key, String name) : base(parent, key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
            } finally {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Reads fields in the same order Serialize writes them after the base data; adding or
        /// reordering a field needs the same change in both places. A null metadata sequence from
        /// the stream is replaced by the placeholder.
        /// </summary>
        protected AbstractReferenceableStructure(IUndoDeserializer reader)
            : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _public);
            reader.Read(out _metadata);
            if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }
        }

        #endregion
        #region IObject Serialization

        /// <summary>
        /// After the base data, each field is written only when the writer asks for it, in the
        /// order the undo constructor reads them back.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                writer.Write(_createdBy);
            }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                writer.Write(_lastModifiedBy);
            }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                writer.Write(_lastModifiedDate);
            }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                writer.Write(_lastMergedBy);
            }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                writer.Write(_lastMergedDate);
            }
            if (writer.ShouldSerialize(PublicPropertyMetadata)) {
                writer.Write(_public);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }
        }

        #endregion

        #region AbstractArtEx Serialization

        /// <summary>
        /// Assigns the backing fields directly, so loading skips string normalization, undo
        /// recording and property notifications.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);

            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }

        /// <summary>
        /// Each field becomes an XML attribute only when the saver reports it should be saved for
        /// this object.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);


            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }

            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }

            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }

            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }

            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }

            if (saver.ShouldSave(this, PublicPropertyMetadata)) {
                saver.AddAttribute(PublicPropertyMetadata, _public);
            }
        }

        /// <summary>
        /// Metadata children are loaded only when the loader accepts the collection, after the base
        /// children.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// The count is passed next to the sequence itself; it is read from Metadata, so the
        /// placeholder gives zero.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, this.Metadata.Count);
            }
        }

        #endregion

        #region IObject Merge

        /// <summary>
        /// After a merge, one update is raised for each of the six fields the merge actually set,
        /// leaving the rest silent.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet) {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(CreatedByPropertyMetadata)) {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }
            if (wasSet(LastModifiedByPropertyMetadata)) {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }
            if (wasSet(LastModifiedDatePropertyMetadata)) {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }
            if (wasSet(LastMergedByPropertyMetadata)) {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }
            if (wasSet(LastMergedDatePropertyMetadata)) {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
            if (wasSet(PublicPropertyMetadata)) {
                OnPropertyUpdate(PublicPropertyMetadata);
            }
        }

        /// <summary>
        /// For each field, either the merge match skips it and it is added to skippedProperties
        /// with the local value kept, or the foreign value is copied through the private setter
        /// with SetReason.Merge, which records undo and notifies only if the value differs.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            AbstractReferenceableStructure matchedElement = (AbstractReferenceableStructure) Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata)) {
                skippedProperties.Add(CreatedByPropertyMetadata);
            }
            else {
                SetCreatedBy(matchedElement.CreatedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) {
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            }
            else {
                SetLastModifiedBy(matchedElement.LastModifiedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) {
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            }
            else {
                SetLastModifiedDate(matchedElement.LastModifiedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) {
                skippedProperties.Add(LastMergedByPropertyMetadata);
            }
            else {
                SetLastMergedBy(matchedElement.LastMergedBy, SetReason.Merge);
            }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) {
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            }
            else {
                SetLastMergedDate(matchedElement.LastMergedDate, SetReason.Merge);
            }
            if (Match.SkipProperty(PublicPropertyMetadata)) {
                skippedProperties.Add(PublicPropertyMetadata);
            }
            else {
                SetPublic(matchedElement.Public, SetReason.Merge);
            }
        }

        #endregion

        #region IObject Refresh Properties

        /// <summary>
        /// When Public changed, cached self-verification of indirect users is invalidated too:
        /// referers of anonymous structures with attributes typed by this structure, referers of
        /// their list types, referers of list types over this structure, and direct referers. Their
        /// public-type checks depend on this flag.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(PublicPropertyMetadata)) {
                //Refresh referers
                foreach (AnonymousStructure anonStruct in ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct()) {
                    anonStruct.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    if (anonStruct.ListType != null) {
                        anonStruct.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    }
                }
                foreach (ListType list in ReferersOfType<ListType>()) {
                    list.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }
        }

        #endregion

        #region IObject Properties

        /// <summary>
        /// Lazily built without a lock, unlike PropertyCollection, which reads this inside its own
        /// lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            PublicPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata,"Metadata"),
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Locks on the type so concurrent first reads build the static lists once: the Description
        /// descriptor first, then the specific descriptors, after which CustomizePropertiesOrder
        /// reorders the combined list a single time.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(AbstractReferenceableStructure)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>() {
                            AbstractNamedRecord.DescriptionPropertyDescriptor,
                        };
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

        #region Telemetry

        /// <summary>
        /// Adds the ElementsMetadata usage when at least one child's kind reports no feature or a
        /// different one; with no children, or all children reporting ElementsMetadata, nothing is
        /// added here.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if(this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        #endregion

        #region AbstractReferenceableStructureScopeCache

        /// <summary>
        /// Scope cache that adds no entries beyond those of the base structure cache.
        /// </summary>
        protected class AbstractReferenceableStructureScopeCache : AbstractStructureScopeCache {
            private AbstractReferenceableStructure Owner => (AbstractReferenceableStructure) owner;

            public AbstractReferenceableStructureScopeCache(AbstractReferenceableStructure owner) :base(owner) {

            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }
        #endregion

        #region AbstractReferenceableStructureScopeEntry

        /// <summary>
        /// Scope entry whose Owner view casts the owning object to this structure type; it adds no
        /// behavior to the base entry.
        /// </summary>
        protected class AbstractReferenceableStructureScopeEntry : AbstractStructureScopeEntry {
            private AbstractReferenceableStructure Owner => (AbstractReferenceableStructure) OwnerObject;
            
            public AbstractReferenceableStructureScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceableStructure owner) : base(parent, context, owner) {

            }
        }
        #endregion
    }
}
