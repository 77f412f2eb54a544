/*
 * Models a named, referenceable record type that lives under an ESpace and owns an ordered
 * sequence of StructureAttribute children. Name edits go through SetName, which normalizes the
 * value, resolves clashes for user edits, records an undo change and raises a property update, all
 * under the object's write lock. The Attributes sequence starts as an empty placeholder and is
 * replaced by a real sequence when the first child is added or when loading begins. The same data
 * is written and read by binary undo serialization, XML save and load, and merging from a foreign
 * object. The nested Kind class supplies the type's metadata, and verification flags structures
 * with no attributes and unused non-public structures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Verify;

using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Types;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

using C5;
using ServiceStudio.Model.Interfaces;
using IType = BridaNia.Model.Types.IType;
using ServiceStudio.Model.PropertyDescriptors;
using IAttribute = ServiceStudio.Model.Interfaces.IAttribute;

using StructureObjectKind = ServiceStudio.Model.AbstractReferenceableStructureKind<ServiceStudio.Model.Structure.Kind>;
using ReferenceObjectKind = ServiceStudio.Model.AbstractObjectKind<ServiceStudio.Model.Reference.Kind>;
using AttributeObjectKind = ServiceStudio.Model.AbstractReferenceableStructureAttributeKind<ServiceStudio.Model.StructureAttribute.Kind>;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;


namespace ServiceStudio.Model
{
    public sealed partial class Structure : AbstractReferenceableStructure,
        IStructure, IObjectWithWritableName, IParent<StructureAttribute>
    {
        /// <summary>
        /// Name descriptor followed by the Attributes wrapper descriptor, created on the first read
        /// of SpecificPropertyCollection and shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Combined inherited and specific descriptor list, built once inside PropertyCollection
        /// under a lock and shared by every instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Backing field for Name; SetName writes it with normalization and notification, while the
        /// XML loader and the undo deserializer assign it directly.
        /// </summary>
        private string _name;
        /// <summary>
        /// Field-level getter and setter delegates, set in the static constructor, that let the
        /// undo record read and restore _name without going through SetName.
        /// </summary>
        private static readonly Func<Structure, string> _nameGetter;
        private static readonly Action<Structure, string> _nameSetter;
        public static readonly PropertyMetadata NamePropertyMetadata;
        /// <summary>
        /// Its setter calls SetName(value), so edits made through the descriptor get normalization,
        /// clash handling, undo and events.
        /// </summary>
        public static readonly NamePropertyDescriptor<Structure> NamePropertyDescriptor;
        /// <summary>
        /// Per-instance cache of base properties plus the Name descriptor, filled on the first read
        /// of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Description and Public descriptors, which PropertyCollection places ahead of the
        /// specific ones.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Exposes Metadata to the types API through a delegate and an identity conversion.
        /// </summary>
        ISequence<IMetadata> IType.Metadata
        {
            get
            {
                return new API.SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }


        /// <summary>
        /// Creates metadata owned by this structure through the model factory, passing null as the
        /// second argument.
        /// </summary>
        T IType.CreateMetadata<T>(string name, string managedBy) { return API.ModelFactory.Create<T>(this, null, name, managedBy); }


        /// <summary>
        /// OfType filters rather than casts, so any attribute that does not implement the requested
        /// interface is left out instead of throwing.
        /// </summary>
        IEnumerable<global::BridaNia.Model.Types.IAttribute> global::BridaNia.Model.Types.IRecordType.Attributes
        {
            get
            {
                return Attributes.OfType<global::BridaNia.Model.Types.IAttribute>();
            }
        }

        IEnumerable<IAttributeSignature> IRecordTypeSignature.Attributes
        {
            get
            {
                return Attributes.OfType<IAttributeSignature>();
            }
        }


        /// <summary>
        /// Wraps Attributes through a delegate, the same way IType.Metadata wraps Metadata.
        /// </summary>
        ISequence<IStructureAttribute> IStructure.Attributes
        {
            get
            {
                return new API.SequenceOfModelObjects<IStructureAttribute, StructureAttribute>(
                    () => this.Attributes, c => c);
            }
        }


        IEnumerable<ITextResource> IStructure.TextResources
        {
            get
            {
                // A null TextResources yields an empty sequence rather than null.
                return TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            }
        }

        void IStructure.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts the API Culture to a CultureInfo before delegating to the class's own
            // translation method.
            this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IStructure.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            this.CreateOrUpdateTranslationBehavior(id, behavior);
        }


        // IStructureSignature interface impl

        string IStructureSignature.Name
        {
            get { return Name; }
            // Setting through this interface uses the public SetName, so it gets the
            // PropertyChanged reason and its clash resolution.
            set { SetName(value); }
        }

        IEnumerable<IStructureAttributeSignature> IStructureSignature.Attributes
        {
            get
            {
                return Attributes.OfType<IStructureAttributeSignature>();
            }
        }


        /// <summary>
        /// Converts the incoming IKey to an ObjectKey and constructs the attribute with this
        /// structure as its parent.
        /// </summary>
        protected override IStructureAttribute CreateAttribute(string name, IKey key)
        {
            return new StructureAttribute(this, ToObjectKey(key), name);
        }


        public sealed override AbstractReferenceableStructureKind AbstractReferenceableStructureKind { get { return StructureObjectKind.Instance; } }


        /// <summary>
        /// Describes the Structure kind: its tag and display name, how instances are created, where
        /// they may be placed, and which properties and child collections it has.
        /// </summary>
        public sealed class Kind : StructureObjectKind
        {
            public override string TagName { get { return "Structure"; } }
            public override string DisplayName { get { return "Structure"; } }


            /// <summary>
            /// Uses the key-only constructor, which leaves the name unset and the attributes empty,
            /// so the loader must fill them in afterwards.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Structure(key);
            }

            /// <summary>
            /// Merge also creates a bare keyed instance, which the merge steps below then populate.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Structure(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base check, only an ESpace kind may be the parent, which is what the
                // Parent property's cast relies on.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<ESpace.Kind>.Instance;
            }


            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // When the base lookup returns null, falls back to resolving the originally
                // referred identifier through the referer as a top-level reference.
                return base.CreateReferenceOnImport(args) ??
                    args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // Runs the base step first, then lets the element add its own top-level data; the
                // cast throws if self does not implement ITopLevelReferenceableElement.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }


            public override bool IsCompilationUnit
            {
                get { return true; }
            }

            public override bool DocSummary
            {
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.Structure; }
            }


            /// <summary>
            /// Eleven property/metadata pairs in a fixed order, with Name last.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.CreatedByPropertyDescriptor, AbstractReferenceableStructure.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedByPropertyDescriptor, AbstractReferenceableStructure.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastModifiedDatePropertyDescriptor, AbstractReferenceableStructure.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedByPropertyDescriptor, AbstractReferenceableStructure.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.LastMergedDatePropertyDescriptor, AbstractReferenceableStructure.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableStructure.PublicPropertyDescriptor, AbstractReferenceableStructure.PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(Structure.NamePropertyDescriptor, Structure.NamePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    // Structures declare no runtime properties.
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // Metadata is listed before Attributes here, whereas the instance's
                // ChildCollections lists TextResources, then Attributes, then Metadata.
                get
                {
                    yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                    yield return Structure.AttributesCollectionMetadata;
                }
            }
        }


        /// <summary>
        /// Conversion from a Structure to a ReferenceStructure kind.
        /// </summary>
        new public sealed class FromStructureToReferenceStructureConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromStructureToReferenceStructureConversion>
        {
            public override AbstractObjectKind SourceKind { get { return StructureObjectKind.Instance; } }
            public override AbstractObjectKind TargetKind { get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; } }
        }


        /// <summary>
        /// Converts to the generic Reference kind while presenting the target as a
        /// ReferenceStructure.
        /// </summary>
        new public sealed class FromStructureToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromStructureToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind { get { return StructureObjectKind.Instance; } }
            public override AbstractObjectKind TargetKind { get { return ReferenceObjectKind.Instance; } }
            public override AbstractObjectKind PerceivedTargetKind { get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; } }
        }


        /// <summary>
        /// Casts the ESpace to IParent&lt;Structure&gt; to pick the general constructor.
        /// </summary>
        public Structure(ESpace parent, string name) : this((IParent<Structure>)parent, name)
        {
        }


        /// <summary>
        /// Normalizes the value first and compares it with the normalized form, so setting an equal
        /// name takes no lock, records no undo step and raises no event.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Clash resolution applies only to user edits; a merge passes the foreign name through
            // unchanged.
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }
            if (_name != value)
            {
                // The lock spans the notification, the undo record, the assignment and the event;
                // the finally block releases it even if one of these throws.
                EnterWriteLock();
                try
                {
                    // Receives the old Name and the new value; the owner ESpace can switch this
                    // notification off.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Recorded before the assignment so the undo step captures the old value
                    // through _nameGetter.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }


        public sealed override string Name
        {
            // Read-only here; every write goes through SetName or a loader.
            get { return _name; }
        }


        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }


        /// <summary>
        /// Casts the generic parent to ESpace; Kind.IsAllowedInKind only permits an ESpace parent,
        /// so the cast is expected to hold.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent(); } }


        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes both the parent and this object to the action.
            action.Execute(Parent, this);
        }


        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch so the visitor's Structure overload runs.
            visitor.Visit(this);
        }


        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }


        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }


        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built on the first read and then reused, so later base changes are not reflected
                // in the cached array.
                if (properties == null) {
                    properties = base.Properties.Concat(new[] {
                        NamePropertyDescriptor,
                    }).ToArray();
                }
                return properties;
            }
        }


        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Name is matched first; any other name goes to the base lookup.
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            return base.GetPropertyByName(name);
        }


        /// <summary>
        /// The type parameter is named Type, so typeof(Type) is the requested type argument, not
        /// System.Type. For IIntermediateObject this returns Metadata and Attributes, for each
        /// other listed type only Attributes, and for an unlisted type it yields nothing after
        /// CheckIfTypeIsInTypesForESpaceElementSelector runs.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }


        /// <summary>
        /// Differs from the transitive version only for IIntermediateObject, which here returns
        /// Metadata alone, so direct intermediate children are searched for only in Metadata.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }


        /// <summary>
        /// Builds the shared delegates, metadata and descriptors; the positional booleans take the
        /// meanings defined by the PropertyMetadata, CollectionMetadata and PropertyDescriptorInfo
        /// constructors.
        /// </summary>
        static Structure()
        {
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            NamePropertyMetadata = new PropertyMetadata(
                "Name",
                "Name",
                true,
                string.Empty,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                true,
                false,
                false,
                null);

            // Field-level delegates used by the Attributes setter to record an undo change.
            _attributesGetter = obj => obj._attributes;
            _attributesSetter = (obj, val) => obj._attributes = val;
            // Binds the Attributes collection index to StructureAttribute.Kind as its child kind.
            AttributesCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Attributes,
                "Attributes",
                true,
                false,
                true,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(StructureAttribute.Kind),
                true,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false);

            // Unlike _nameGetter and _nameSetter, these go through the public members, so the
            // descriptor's writes pass through SetName.
            Func<Structure, string> Name_getter = obj => obj.Name;
            Action<Structure, string> Name_setter = (obj, val) => obj.SetName(val);

            NamePropertyDescriptor = new NamePropertyDescriptor<Structure>(
                new PropertyDescriptorInfo(
                    PropertyType.Name,
                    "Name",
                    "Name",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    obj => null,
                    null),
                o => NamePropertyMetadata,
                Name_getter,
                Name_setter);
        }


        /// <summary>
        /// Installs the empty placeholder before SetName runs, then sets the name under the write
        /// lock, so the constructor's name also goes through normalization and NameClash.
        /// </summary>
        public Structure(IParent<Structure> parent, string name) : base(parent.AsAbstractObject, name)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Same sequence as the public constructor, but with a caller-supplied key.
        /// </summary>
        [ModelAPIConstructor]
        internal Structure(IParent<Structure> parent, ObjectKey key, string name) : base(parent.AsAbstractObject, key, name)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            EnterWriteLock();
            try
            {
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Bare constructor for the loader and merge; it takes no lock and sets no name.
        /// </summary>
        private Structure(ObjectKey key) : base(key)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
        }


        /// <summary>
        /// Unless the merge skips Attributes, reorders them to match the foreign object, and raises
        /// ChildMoved only when MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            Structure fo = (Structure)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Attributes)) {
                if (Attributes != null && Attributes.MergeOrderWith(fo.Attributes)) {
                    OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
        }


        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            // TextResources first, then Attributes, then Metadata.
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return AbstractReferenceableStructure.MetadataCollectionMetadata;
            }
        }


        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Attributes)
            {
                // The Attributes collection takes only the StructureAttribute kind, and only when
                // that kind is allowed in this object; other collections are left to the base.
                return childKind == AttributeObjectKind.Instance && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }


        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Attributes)
            {
                // Returns the field itself, whatever skipUnloadedObjects is.
                return _attributes;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }


        /// <summary>
        /// Replaces the Attributes placeholder with a real sequence sized for the load.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Attributes)
            {
                // Without the feature flag the current collection must be read-only, that is the
                // placeholder; with it, the collection index may instead allow system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _attributes.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }


                // An empty collection is simply replaced by a new sequence with the requested
                // capacity.
                if (_attributes.IsEmpty())
                {
                    _attributes = this.CreateSSSequence<StructureAttribute>(Structure.AttributesCollectionMetadata, capacity);
                }
                else
                {
                    // Any existing items must all come from a system structure. They are copied
                    // into a sequence sized for both, keeping them at its front; for example, two
                    // existing items and a capacity of 5 give a capacity of 7.
                    _attributes.All(x => x.FromSystemStructure).MustBeTrue();

                    var original = _attributes;
                    _attributes = this.CreateSSSequence<StructureAttribute>(Structure.AttributesCollectionMetadata, capacity + original.Count);
                    _attributes.AddAll(original);
                }
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }


        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Attributes)
            {
                // Reads the property, so the empty placeholder also counts as empty.
                return Attributes.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        
        
        public ISSSequence<StructureAttribute> Attributes
        {
            get
            {
                return _attributes;
            }
            // Skips identical references; otherwise it records an undo change before swapping the
            // sequence.
            private set
            {
                if (_attributes != value)
                {
                    Operations.CreateChangeField(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }


        /// <summary>
        /// Inside the scope-cache change, Initialize turns the placeholder into a real sequence
        /// (through the undo-recording setter) before the checked Add. The child-added hook and the
        /// ChildCreated event follow once that block completes.
        /// </summary>
        void IParent<StructureAttribute>.AddChild(StructureAttribute child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Attributes = Attributes.Initialize(this, Structure.AttributesCollectionMetadata);
                Attributes.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated);
        }


        void IParent<StructureAttribute>.RemoveChild(StructureAttribute child)
        {
            // The index is found and checked before anything changes, so removing a child that is
            // not present fails without a modification; the same index is passed to
            // OnAfterChildRemoved.
            int indexInParent = Attributes.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Attributes.RemoveAt(indexInParent);
            });
            // The collection event fires before the child-removed hook, the reverse of AddChild's
            // order.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }


        void IParent<StructureAttribute>.OnChildUpdate(StructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards a child's change as ChildUpdated on Attributes, carrying the original
            // metadata, its owner and the change-tracking flag.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }


        CollectionMetadata IParent<StructureAttribute>.GetChildCollectionMetadata(StructureAttribute child)
        {
            // Every StructureAttribute child belongs to Attributes, so the argument is not
            // inspected.
            return AttributesCollectionMetadata;
        }


        ISSCollection<StructureAttribute> IParent<StructureAttribute>.GetChildCollection(StructureAttribute child)
        {
            return Attributes;
        }


        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Maps the attribute kind to Attributes and leaves every other kind to the base.
            if (kind == AttributeObjectKind.Instance)
            {
                return AttributesCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }


        /// <summary>
        /// Besides this initializer, each constructor also assigns the placeholder explicitly.
        /// </summary>
        private ISSSequence<StructureAttribute> _attributes = Collections.EmptySequence<StructureAttribute>();
        private readonly static Func<Structure, ISSSequence<StructureAttribute>> _attributesGetter;
        private readonly static Action<Structure, ISSSequence<StructureAttribute>> _attributesSetter;
        public readonly static CollectionMetadata AttributesCollectionMetadata;


        /// <summary>
        /// Reads the name, then the attributes, the same order in which Serialize writes them; a
        /// null attributes value is replaced by the empty placeholder.
        /// </summary>
        public Structure(IUndoDeserializer reader) : base(reader)
        {
            _attributes = Collections.EmptySequence<StructureAttribute>();
            reader.Read(out _name);
            reader.Read(out _attributes);
            if (_attributes == null)
            {
                _attributes = Collections.EmptySequence<StructureAttribute>();
            }
        }


        /// <summary>
        /// Each field is written only when the writer asks for its metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(Structure.NamePropertyMetadata))
            {
                writer.Write(_name);
            }
            if (writer.ShouldSerialize(Structure.AttributesCollectionMetadata))
            {
                writer.Write(Attributes);
            }
        }


        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loaded names skip normalization, clash checks, undo
            // and events.
            _name = loader.GetString(NamePropertyMetadata);
        }


        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Writes the raw field, not Name, as an XML attribute when the saver accepts it.
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }
        }


        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(Structure.AttributesCollectionMetadata))
            {
                // Child attributes load into CollectionIndex.Attributes, which first goes through
                // InitializeCollectionDuringLoad.
                loader.LoadChildren(this, CollectionIndex.Attributes);
            }
        }


        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, Structure.AttributesCollectionMetadata))
            {
                // Passes the collection and its count to the saver.
                saver.SaveChildren(this, Structure.AttributesCollectionMetadata, Attributes, Attributes.Count);
            }
        }


        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // Raises the Name update only when the merge actually set the name.
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(Structure.NamePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            Structure fo = (Structure)Match.ForeignObject;

            // A skipped Name is recorded for the caller; otherwise SetName runs with the Merge
            // reason, so the foreign name is taken without clash adjustment.
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName(fo.Name, SetReason.Merge);
            }
        }


        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Wraps this structure in its own scope entry with the given parent and context.
            return new StructureScopeEntry(parent, context, this);
        }


        /// <summary>
        /// Adds no entries beyond those of the base scope entry.
        /// </summary>
        private class StructureScopeEntry : AbstractReferenceableStructureScopeEntry
        {
            private Structure Owner {get{return (Structure)OwnerObject;}}


            public StructureScopeEntry(ScopeEntry parent, AbstractObject context, Structure owner) : base(parent, context, owner) {}
        }


        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new StructureScopeCache(this);
        }


        /// <summary>
        /// AddEntries only calls the base, so this cache holds the same entries as the base cache.
        /// </summary>
        private class StructureScopeCache : AbstractReferenceableStructureScopeCache
        {
            private Structure Owner { get { return (Structure)owner; } }


            public StructureScopeCache(Structure owner) : base(owner) {}


            protected override void AddEntries() { base.AddEntries(); }
        }


        /// <summary>
        /// A change to Public affects verification for whoever uses this structure, so verify
        /// caches are invalidated along three paths.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(AbstractReferenceableStructure.PublicPropertyMetadata))
            {
                // Distinct ensures each anonymous structure is handled once even when several of
                // its attributes refer to this structure; its referers and its list type's
                // referers are invalidated.
                foreach(AnonymousStructure anonymousStructure in this.ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
                {
                    anonymousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());

                    if (anonymousStructure.ListType != null)
                    {
                        anonymousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    }
                }
                // Referers of list types built on this structure, then this structure's own
                // referers.
                foreach(ListType listType in this.ReferersOfType<ListType>())
                {
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }
        }


        [DebuggerNonUserCode]
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }


        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }


        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built on the first read without a lock; the order is Name, then the Attributes
                // wrapper.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        NamePropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Attributes, "Attributes"),
                    };
                }
                return specificProperties;
            }
        }


        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the Structure type so concurrent first reads build the shared list
                // once.
                lock (typeof(Structure))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                            AbstractNamedRecord.DescriptionPropertyDescriptor,
                            AbstractReferenceableStructure.PublicPropertyDescriptor,
                        };
                    }

                    if (propertyCollection == null)
                    {
                        // Inherited descriptors first, then specific ones, then
                        // CustomizePropertiesOrder may rearrange the result.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }


        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // An empty Attributes produces InvalidStructure_NoAttr, which carries the name.
            if (Attributes.IsEmpty())
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidStructure_NoAttr, Name));
            }

            if (Public == false)
            {
                // A non-public structure is reported as unused when it and its singleton anonymous
                // structure each have at most one non-disabled referer and that structure's list
                // type has none. For example, counts of 1, 1 and 0 report it, while 2, 1 and 0 do
                // not.
                if (this.ReferersNotDisabled().Count() <= 1 &&
                    (SingletonAnonymousStructure.ReferersNotDisabled().Count() <= 1 && SingletonAnonymousStructure.ListType.ReferersNotDisabled().Count() == 0))
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.UnusedElement, AbstractObjectKind.DisplayName, Name, Parent.AbstractObjectKind.DisplayName, Parent.DisplayName));
                }
            }
        }


        protected override void InvalidateDependentsOnRefererAddedOrRemoved()
        {
            base.InvalidateDependentsOnRefererAddedOrRemoved();
            // A referer change affects the unused-element check, so this structure's own verify
            // cache is cleared as well.
            InvalidateSelfVerifyCache();
        }


        public override IEnumerable<AbstractStructureAttribute> StructureAttributes
        {
            get
            {
                // Casts each attribute to the abstract base type without filtering.
                return Attributes.Cast<AbstractStructureAttribute>();
            }
        }


        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            // Returns the static metadata that the base class uses for this type's attribute
            // collection.
            return AttributesCollectionMetadata;
        }


        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }


        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }
    }
}
