/*
 * Models one token of an SMS pattern, a node whose parent can only be of the SMSPattern kind,
 * holding a text Pattern, a PatternType enum value, a HasSpaceBefore flag and a Metadata child
 * collection. Each property setter takes the write lock, records an undo field change through
 * static getter and setter delegates, stores the value and then raises a property update. Copies
 * of the object move through two formats: a binary one (Serialize, and the IUndoDeserializer
 * constructor, which reads back in the same order) and XML, for attributes and children. Merging
 * copies properties and child order from Match.ForeignObject, and the static property and
 * collection metadata objects are the keys that the serializers, merge and change events all use.
 */
#nullable disable

using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
    /// <summary>
    /// An SMSPatternToken is an element of the SMSPattern object.
    /// This class represents a single token (element) of the SMSPattern collection.
    /// </summary>
    public sealed partial class SMSPatternToken : AbstractObject, IDraggableObject, ICommandTarget, IImportTarget, IPasteTarget, ISSSerializable, Interfaces.IParent<AbstractMetadata>
    {
        /// <summary>
        /// Per-instance cache of the full descriptor list, built the first time Properties is read
        /// and reused after that.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by every instance and filled lazily by SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared by every instance and built once inside PropertyCollection while the type lock is
        /// held.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        
        #region Kind

        /// <summary>
        /// Describes this type to the metamodel: its tag, which parent kind may hold it, how
        /// instances are created, and which properties and child collections it has.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<Kind>
        {
            public override string TagName { get { return "SMSPatternToken"; } }
            public override string DisplayName { get { return "SMSPatternToken"; } }

            public override bool ExcludeFromAutoDoc { get { return true; } }
            
            /// <summary>
            /// Uses the key-only constructor, which sets up only the empty Metadata placeholder;
            /// the loader fills in property values afterwards through LoadPropertyAttributes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SMSPatternToken(key);
            }
            
            /// <summary>
            /// Merge also uses the key-only constructor, so the new object starts with default
            /// fields until MergeRegularProperties copies values from the foreign object.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SMSPatternToken(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both checks must pass, so a token is accepted only under the SMSPattern kind and
                // only if the base rules also allow that parent.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<SMSPattern.Kind>.Instance;
            }

            public override bool StoresTextResources { get { return false; } }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.SMSPattern; } }
            
            /// <summary>
            /// Pairs each descriptor with its metadata in the order Pattern, PatternType,
            /// HasSpaceBefore, which is the same order used by Properties, GetPropertyByName and
            /// the serializers.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties { get {
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PatternPropertyDescriptor, PatternPropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(PatternTypePropertyDescriptor, PatternTypePropertyMetadata);
                yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HasSpaceBeforePropertyDescriptor, HasSpaceBeforePropertyMetadata);
            }}

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }
            /// <summary>
            /// The only child collection declared for this kind is Metadata, matching
            /// ChildCollections on the instance.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children { get { yield return MetadataCollectionMetadata; } }
        }

        #endregion

        #region Other Members

        #region AbstractObject

        public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

        #endregion

        #region Pattern

        private String _pattern;

        private static readonly Func<SMSPatternToken, String> _patternGetter = obj => obj._pattern;
        private static readonly Action<SMSPatternToken, String> _patternSetter = (obj, val) => obj._pattern = val;

        /// <summary>
        /// The incoming value is normalized before the comparison, so a value that normalizes to
        /// the stored string takes no lock, creates no undo record and raises no event; the reason
        /// argument is not read here.
        /// </summary>
        private void SetPattern(String value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_pattern != value)
            {
                EnterWriteLock();
                try
                {
                    // This runs while _pattern still holds the old value, so the undo record is
                    // created before the field changes.
                    Undo.Operations.CreateChangeField(this, _patternGetter, _patternSetter, PatternPropertyDescriptor.PropertyCSharpType);

                    _pattern = value;

                    // The update is raised after the new value is stored and while the write lock
                    // is still held.
                    OnPropertyUpdate(PatternPropertyMetadata);
                }
                finally
                {
                    // Runs on every exit path, so an exception from the undo layer or a listener
                    // cannot leave the write lock held.
                    ExitWriteLock();
                }
            }
        }

        public String Pattern
        {
            get { return _pattern; }
            // Editor and descriptor writes go through here with PropertyChanged; merge calls
            // SetPattern directly with SetReason.Merge.
            set { SetPattern(value, SetReason.PropertyChanged); }
        }

        #endregion
        #region PatternType

        private BridaNia.Model.Implementation.Enumerations.SmsPatternType _patternType;

        private static readonly Func<SMSPatternToken, BridaNia.Model.Implementation.Enumerations.SmsPatternType> _patternTypeGetter = obj => obj._patternType;
        private static readonly Action<SMSPatternToken, BridaNia.Model.Implementation.Enumerations.SmsPatternType> _patternTypeSetter = (obj, val) => obj._patternType = val;

        /// <summary>
        /// Same steps as SetPattern except that the value is not normalized; an unchanged enum
        /// value skips the lock, the undo record and the event.
        /// </summary>
        private void SetPatternType(BridaNia.Model.Implementation.Enumerations.SmsPatternType value, SetReason reason)
        {
            if (_patternType != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField(this, _patternTypeGetter, _patternTypeSetter, PatternTypePropertyDescriptor.PropertyCSharpType);

                    _patternType = value;

                    OnPropertyUpdate(PatternTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public BridaNia.Model.Implementation.Enumerations.SmsPatternType PatternType
        {
            get { return _patternType; }
            set { SetPatternType(value, SetReason.PropertyChanged); }
        }

        #endregion
        #region HasSpaceBefore

        private Boolean _hasSpaceBefore;

        private static readonly Func<SMSPatternToken, Boolean> _hasSpaceBeforeGetter = obj => obj._hasSpaceBefore;
        private static readonly Action<SMSPatternToken, Boolean> _hasSpaceBeforeSetter = (obj, val) => obj._hasSpaceBefore = val;

        /// <summary>
        /// Same steps as SetPatternType for the flag: setting the current value again has no
        /// effect.
        /// </summary>
        private void SetHasSpaceBefore(Boolean value, SetReason reason)
        {
            if (_hasSpaceBefore != value)
            {
                EnterWriteLock();
                try
                {
                    Undo.Operations.CreateChangeField(this, _hasSpaceBeforeGetter, _hasSpaceBeforeSetter, HasSpaceBeforePropertyDescriptor.PropertyCSharpType);

                    _hasSpaceBefore = value;

                    OnPropertyUpdate(HasSpaceBeforePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Boolean HasSpaceBefore
        {
            get { return _hasSpaceBefore; }
            set { SetHasSpaceBefore(value, SetReason.PropertyChanged); }
        }

        #endregion

        /// <summary>
        /// These static metadata objects are the keys passed to ShouldSerialize, ShouldSave, the
        /// loader, Match.SkipProperty and OnPropertyUpdate, so all of them must refer to the same
        /// instance.
        /// </summary>
        public static PropertyMetadata PatternPropertyMetadata = new PropertyMetadata(
            "Pattern", null, false, /* description */ string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        public static PropertyMetadata PatternTypePropertyMetadata = new PropertyMetadata(
            "PatternType", null, false, /* description */ string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Always the enum's default value; the PatternType descriptor's default and
        /// InitializeDefaultValues both read it.
        /// </summary>
        public BridaNia.Model.Implementation.Enumerations.SmsPatternType PatternTypeDefaultValue { get { return default(BridaNia.Model.Implementation.Enumerations.SmsPatternType); } }

        public static PropertyMetadata HasSpaceBeforePropertyMetadata = new PropertyMetadata(
            "HasSpaceBefore", null, false, /* description */ string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        public override bool SkipValidation { get { return true; } }

        public override bool IsUserVisible { get { return false; } }

        #region Parent

        /// <summary>
        /// The SMSPatternToken's parent is the (single) SMSPattern that contains it
        /// </summary>
        public SMSPattern Parent { get { return (SMSPattern)GetParent(); } }

        #endregion
        #region Execute

        /// <summary>
        /// Hands the action both the containing SMSPattern and this token, so the action does not
        /// need to look up the parent itself.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Double dispatch: the call picks the visitor overload for SMSPatternToken.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

        #endregion
        #region Properties

        /// <summary>
        /// The ToArray snapshot is cached, so base.Properties and the Concat are evaluated only
        /// once per instance, with this type's three descriptors placed after the inherited ones.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties { get {
            if (properties == null) {
                properties = base.Properties.Concat(new PropertyDescriptor[] {PatternPropertyDescriptor, PatternTypePropertyDescriptor, HasSpaceBeforePropertyDescriptor}).ToArray();
            }

            return properties;
        }}

        /// <summary>
        /// Checks the names of this type's three descriptors first, then falls back to the base
        /// lookup for inherited names.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(String name)
        {
            if (name == PatternPropertyDescriptor.Name) return PatternPropertyDescriptor;
            if (name == PatternTypePropertyDescriptor.Name) return PatternTypePropertyDescriptor;
            if (name == HasSpaceBeforePropertyDescriptor.Name) return HasSpaceBeforePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Pattern is the only property of this type that is checked as mandatory; the base
        /// messages are collected first.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            PatternPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion
        #region Children

        #region Abstract Methods

        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated: for IIntermediateObject it
        /// yields the Metadata collection, and for any other type it calls
        /// CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            }
            else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Same behaviour as the indirect variant, because Metadata is the only child collection
        /// and has no nested collections of its own.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
            }
            else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion
        #region Private Members

        #region Metadata

        /// <summary>
        /// Starts as a shared empty placeholder; AddChild or InitializeCollectionDuringLoad
        /// replaces it with a real sequence owned by this object.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        private static readonly Func<SMSPatternToken, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<SMSPatternToken, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Describes the Metadata child collection, whose children must be of AbstractMetadataKind;
        /// it is the key for merge, serialization and collection updates.
        /// </summary>
        public static CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            // Records undo only when a different sequence instance is assigned; it takes no lock
            // and raises no event, so callers handle those steps.
            private set
            {
                if (!ReferenceEquals(_metadata, value))
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        #endregion
        #region PropertyDescriptors

        /// <summary>
        /// Descriptor accessors go through the public properties, so edits made through a
        /// descriptor get the same normalization, undo and events as direct edits.
        /// </summary>
        public static readonly StringPropertyDescriptor<SMSPatternToken> PatternPropertyDescriptor = new StringPropertyDescriptor<SMSPatternToken>(
            new PropertyDescriptorInfo(PropertyType.Text, "Pattern", "Pattern", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => PatternPropertyMetadata,
            obj => obj.Pattern,
            (obj, val) => obj.Pattern = val,
            false);

        /// <summary>
        /// The default-value lambda casts to SMSPatternToken and reads PatternTypeDefaultValue,
        /// which is the enum default.
        /// </summary>
        public static readonly EnumPropertyDescriptor<SMSPatternToken, BridaNia.Model.Implementation.Enumerations.SmsPatternType> PatternTypePropertyDescriptor = new EnumPropertyDescriptor<SMSPatternToken, BridaNia.Model.Implementation.Enumerations.SmsPatternType>(
            new PropertyDescriptorInfo(PropertyType.Enumeration, "PatternType", "PatternType", null, null, false, false, false, true, true, false, false, obj => ((SMSPatternToken)obj).PatternTypeDefaultValue, null),
            o => PatternTypePropertyMetadata,
            obj => obj.PatternType,
            (obj, val) => obj.PatternType = val);

        /// <summary>
        /// The default for HasSpaceBefore is false.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<SMSPatternToken> HasSpaceBeforePropertyDescriptor = new BooleanPropertyDescriptor<SMSPatternToken>(
            new PropertyDescriptorInfo(PropertyType.Boolean, "HasSpaceBefore", "HasSpaceBefore", null, null, false, false, false, true, true, false, false, obj => false, null),
            o => HasSpaceBeforePropertyMetadata,
            obj => obj.HasSpaceBefore,
            (obj, val) => obj.HasSpaceBefore = val);

        #endregion
        #region MergeOrderWithCurrentObject

        /// <summary>
        /// After the base merge, the Metadata order is aligned with the foreign object's Metadata
        /// unless the match skips that collection; ChildMoved is raised only when MergeOrderWith
        /// returns true.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            SMSPatternToken foreignObject = (SMSPatternToken)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                if (Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }
        
        #endregion
        #region ChildCollections

        public sealed override IEnumerable<CollectionMetadata> ChildCollections { get { yield return MetadataCollectionMetadata; } }

        #endregion
        #region AcceptsKindInCollection

        /// <summary>
        /// A Metadata child must be an AbstractMetadataKind whose own rules allow this parent;
        /// other collection indexes go to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            } else {
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        #endregion
        #region GetChild

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    // Returns the field itself, which may still be the empty placeholder if no
                    // child was ever added or loaded.
                    return _metadata;

                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        #endregion
        #region InitializeCollection

        /// <summary>
        /// Before XML children are added, the placeholder is replaced with a sequence sized for the
        /// incoming count; the debug checks expect the current value to be read-only, or, when the
        /// feature flag is set, the index to be one that may hold system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // OPENR11-2065: This situation can occur when a Derived Entity is Saved As a NonDerived but points to a Derived one: the system
                        // object (eg reference attribute) will be left in the resulting AttributesList, and then later be overwritten here since we
                        // initialize the collection.
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                        // Existing entries, all expected to come from the system structure, are
                        // kept in front of the loaded ones: for example, capacity 3 with 2
                        // existing entries gives a new sequence of capacity 5 that starts with
                        // those 2.
                        var oldChildren = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldChildren.Count);
                        _metadata.AddAll(oldChildren);
                    }
                    break;

                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    // Reads through the property, so the placeholder also counts as empty.
                    return Metadata.IsEmpty();

                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        #endregion
        #region IParent

        /// <summary>
        /// Adding happens inside DoModelChangeAffectingScopeCaches so scope caches see the change;
        /// Initialize swaps in a real sequence if needed, the private setter records that swap for
        /// undo, and Add's result is only debug-checked.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                // create the collection only if needed.
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                DebugExtensions.AndCheckResult(Metadata.Add(child));
            });

            // Notifications run after the model change is complete: first the after-add hook, then
            // the ChildCreated collection update.
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because it is no longer available afterwards and
            // OnAfterChildRemoved needs it.
            Int32 indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                Metadata.RemoveAt(indexInParent);
            });

            // The order here is the reverse of AddChild: the ChildDeleted collection update comes
            // before the after-removed hook.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated collection update, passing on the original
        /// change metadata, its owner and the tracking flag unchanged.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the child argument is
        /// not examined.
        /// </summary>
        CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any AbstractMetadataKind maps to Metadata; other kinds are resolved by the base
            // class.
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            else return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// When PatternType equals the enum default it is assigned PatternTypeDefaultValue, which
        /// is also the default, so SetPatternType finds no change and records nothing.
        /// </summary>
        private void InitializeDefaultValues()
        {
            if (PatternType == default(BridaNia.Model.Implementation.Enumerations.SmsPatternType))
            {
                PatternType = PatternTypeDefaultValue;
            }
        }

        /// <summary>
        /// Forwards to the interface-based constructor by casting the SMSPattern to IParent of
        /// SMSPatternToken.
        /// </summary>
        public SMSPatternToken(SMSPattern parent)
            : this((Interfaces.IParent<SMSPatternToken>)parent)
        {
        }

        /// <summary>
        /// Defaults are applied and OnAfterInit runs under the write lock, so any undo records and
        /// events from initialization happen inside one locked section.
        /// </summary>
        public SMSPatternToken(ServiceStudio.Model.Interfaces.IParent<SMSPatternToken> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                InitializeDefaultValues();
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by the Kind factory for load and merge; defaults and OnAfterInit are not
        /// applied here.
        /// </summary>
        private SMSPatternToken(ObjectKey key)
            : base(key)
        {
            // This field should never be null.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the fields in the order Pattern, PatternType, HasSpaceBefore, Metadata, matching
        /// the order in which Serialize writes them, so the two methods must change together.
        /// </summary>
        public SMSPatternToken(IUndoDeserializer reader)
            : base(reader)
        {
            // This field should never be null.
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _pattern);
            reader.Read(out _patternType);
            reader.Read(out _hasSpaceBefore);

            reader.Read(out _metadata);
            // A null sequence from the reader is replaced with the placeholder to keep the rule
            // that _metadata is never null.
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }
        
        #endregion

        #region Serialization

        /// <summary>
        /// Each value is written only if the writer asks for its metadata; the enum is written
        /// boxed as System.Enum and the Metadata sequence is written as a whole.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(PatternPropertyMetadata))
                writer.Write(_pattern);
            if (writer.ShouldSerialize(PatternTypePropertyMetadata))
                writer.Write((System.Enum)_patternType);
            if (writer.ShouldSerialize(HasSpaceBeforePropertyMetadata))
                writer.Write(_hasSpaceBefore);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(this.Metadata);
        }
        
        #endregion

        #region ISSSerializable

        /// <summary>
        /// Assigns the fields directly, bypassing the setters, so loaded values are not normalized,
        /// create no undo records and raise no events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _pattern = loader.GetString(PatternPropertyMetadata);
            _patternType = loader.GetEnum<BridaNia.Model.Implementation.Enumerations.SmsPatternType>(PatternTypePropertyMetadata);
            _hasSpaceBefore = loader.GetBoolean(HasSpaceBeforePropertyMetadata);
        }

        /// <summary>
        /// Each attribute is written only when the saver agrees, for this object, that the property
        /// should be saved.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, PatternPropertyMetadata))
                saver.AddAttribute(PatternPropertyMetadata, _pattern);
            if (saver.ShouldSave(this, PatternTypePropertyMetadata))
                saver.AddAttribute(PatternTypePropertyMetadata, _patternType);
            if (saver.ShouldSave(this, HasSpaceBeforePropertyMetadata))
                saver.AddAttribute(HasSpaceBeforePropertyMetadata, _hasSpaceBefore);
        }

        /// <summary>
        /// Metadata children are loaded only if the loader accepts that collection; they arrive
        /// through InitializeCollectionDuringLoad and the IParent methods.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <summary>
        /// Passes the sequence and its count so the saver can write all Metadata children in order.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        #endregion
        #region Merge

        #region CallEventsForMergedProperties

        /// <summary>
        /// After a merge, raises a property update only for the properties the merge actually set,
        /// as reported by wasSet.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(PatternPropertyMetadata))
                OnPropertyUpdate(PatternPropertyMetadata);
            if (wasSet(PatternTypePropertyMetadata))
                OnPropertyUpdate(PatternTypePropertyMetadata);
            if (wasSet(HasSpaceBeforePropertyMetadata))
                OnPropertyUpdate(HasSpaceBeforePropertyMetadata);
        }

        #endregion
        #region MergeProperties

        /// <summary>
        /// For each property the match either marks it as skipped, adding it to skippedProperties
        /// for the caller, or copies the foreign value through the setter with SetReason.Merge,
        /// which acts only when the value differs.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            SMSPatternToken foreignObject = (SMSPatternToken)Match.ForeignObject;

            if (Match.SkipProperty(PatternPropertyMetadata)) skippedProperties.Add(PatternPropertyMetadata); else SetPattern(foreignObject.Pattern, SetReason.Merge);
            if (Match.SkipProperty(PatternTypePropertyMetadata)) skippedProperties.Add(PatternTypePropertyMetadata); else SetPatternType(foreignObject.PatternType, SetReason.Merge);
            if (Match.SkipProperty(HasSpaceBeforePropertyMetadata)) skippedProperties.Add(HasSpaceBeforePropertyMetadata); else SetHasSpaceBefore(foreignObject.HasSpaceBefore, SetReason.Merge);
        }
        
        #endregion
        #region AsScopeEntry and CreateTopLevelScopeEntriesCache
        
        /// <summary>
        /// Wraps this token in its own scope entry type, which adds no members beyond the base
        /// entry.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new SMSPatternTokenScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache of top-level scope entries for this token; the cache adds no entries
        /// of its own.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SMSPatternTokenScopeCache(this);
        }
        #endregion
        #region PropertyCollections

        /// <summary>
        /// Built once and shared by all instances: the three property descriptors, followed by a
        /// wrapper that exposes the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>(){PatternPropertyDescriptor, PatternTypePropertyDescriptor, HasSpaceBeforePropertyDescriptor,
                                                                                                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")};
                }

                return specificProperties;
            }
        }

        /// <summary>
        /// Built once under a lock on the type: inheritedProperties starts empty, so the list
        /// initially holds the specific descriptors, which CustomizePropertiesOrder may then
        /// reorder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(SMSPatternToken)) {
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
        #region AddExternalReferences

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The ElementsMetadata feature usage is reported, with no descriptor, when any
            // Metadata child's kind has a null model feature or a model feature other than
            // ElementsMetadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        #endregion
        #endregion

        #region Nested Classes

        /// <summary>
        /// The scope entry for a token; it adds only a typed Owner view of the base OwnerObject.
        /// </summary>
        private class SMSPatternTokenScopeEntry : AbstractObjectScopeEntry
        {
            private SMSPatternToken Owner
            {
                get { return (SMSPatternToken)OwnerObject; }
            }

            public SMSPatternTokenScopeEntry(ScopeEntry parent, AbstractObject context, SMSPatternToken owner) : base(parent, context, owner) { }
        }

        private class SMSPatternTokenScopeCache : AbstractObjectScopeCache
        {
            private SMSPatternToken Owner
            {
                get { return (SMSPatternToken)owner; }
            }

            public SMSPatternTokenScopeCache(SMSPatternToken owner) : base(owner) { }

            /// <summary>
            /// Adds only the base entries; the token contributes no scope entries of its own.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion
    }
}
