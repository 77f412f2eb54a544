/*
 * Models one read-only cell of a custom static record: it points at a single custom entity
 * attribute and owns an ordered list of metadata children. Every change of the attribute goes
 * through SetAttribute. SetAttribute records an undo step under the write lock, moves the referer
 * link from the old attribute to the new one, raises a property update, and deletes the whole
 * object when the new value is null. State moves in and out along three paths: XML load and save
 * of the reference and the metadata children, binary undo serialization, and merge, where the
 * foreign attribute is mapped to its local match. Metadata children are attached through the
 * IParent<AbstractMetadata> members. The property descriptor lists are static, built on first use
 * and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using BridaNia;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;

using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using IType = ServiceStudio.PluginAPI.Model.IType;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Import;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;

using ServiceStudio.Common.FeatureManagement;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.MetaModel;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Data;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using Descriptors = ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using Telemetry = ServiceStudio.PluginAPI.Telemetry;
using BridaNia.Model;
using ICustomObject = global::ServiceStudio.PluginAPI.Model.ICustomObject;

namespace ServiceStudio.Model
{
    public sealed partial class CustomStaticRecordAttributeValue
        : AbstractStaticRecordAttributeValue
        , IModelObjectWithType
        , ICustomObject
        , global::ServiceStudio.PluginAPI.Model.Integration.IStaticRecordAttributeValue
        , ICustomCommandTarget
        , IModelObjectWithName
        , IDraggableType
        , IRecordAttributeValue, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// These three static caches are built on first read and then shared by every instance.
        /// PropertyCollection fills inheritedProperties and propertyCollection inside a lock on the
        /// type. SpecificPropertyCollection fills specificProperties without taking that lock,
        /// although PropertyCollection also reads it while holding the lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /* --------------------------- METADATA ------------------------- */

        private static readonly Func<CustomStaticRecordAttributeValue, CustomEntityAttribute> _attributeGetter =
            obj => obj._attribute;

        /// <summary>
        /// The undo layer uses this accessor pair to read and restore the backing field. The setter
        /// writes only the field, so SetAttribute's referer changes, update event and delete step
        /// do not run.
        /// </summary>
        private static readonly Action<CustomStaticRecordAttributeValue, CustomEntityAttribute> _attributeSetter =
            (obj, val) => obj._attribute = val;

        /// <summary>
        /// This is the key for the Attribute property. Persistence, merge skipping, binary
        /// serialization filters, merged-property events and property update notifications in this
        /// class all use it.
        /// </summary>
        public static readonly PropertyMetadata AttributePropertyMetadata =
                    new PropertyMetadata("Attribute", "Attribute", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// This is the same kind of accessor pair for the Metadata field, so the undo layer can
        /// restore a replaced sequence directly.
        /// </summary>
        private static readonly Func<CustomStaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataGetter =
            obj => obj._metadata;

        private static readonly Action<CustomStaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataSetter =
            (obj, val) => obj._metadata = val;

        /// <summary>
        /// Describes the Metadata child collection. Every lookup in this class that maps a metadata
        /// child, kind or collection index to its collection returns this instance.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Exposes Attribute to the generic property machinery. Its getter and setter go through
        /// the public Attribute property, so a write through the descriptor runs the full
        /// SetAttribute path, including Delete on null.
        /// </summary>
        public static readonly AbstractAttributeValueAttributePropertyDescriptor<CustomStaticRecordAttributeValue, CustomEntityAttribute> AttributePropertyDescriptor =
            new AbstractAttributeValueAttributePropertyDescriptor<CustomStaticRecordAttributeValue, CustomEntityAttribute>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.StaticRecordAttribute_Attribute,
                                               "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, (obj) => null, null),
                o => AttributePropertyMetadata,
                obj => obj.Attribute,
                (obj, val) => obj.Attribute = val
                );


        /* --------------------------- FIELDS ------------------------- */

        private CustomEntityAttribute _attribute = null;

        /* -------------------------- CONSTRUCTORS ------------------- */

        public CustomStaticRecordAttributeValue(CustomStaticRecord parent, CustomEntityAttribute attribute)
            : this((IParent<CustomStaticRecordAttributeValue>)parent, attribute) {
        }

        /// <summary>
        /// The empty sequence is set first so Metadata is never null, even during initialization.
        /// The attribute is assigned through the property inside the write lock, so the referer
        /// link and the undo step are created, and OnAfterInit runs while the lock is still held.
        /// If the attribute is null, the field already equals the value, so SetAttribute skips the
        /// change block but still reaches Delete.
        /// </summary>
        public CustomStaticRecordAttributeValue(IParent<CustomStaticRecordAttributeValue> parent, CustomEntityAttribute attribute) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                Attribute = attribute;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind when loading or merging. It sets just the placeholder metadata
        /// sequence. The attribute is filled later by LoadPropertyAttributes,
        /// MergeRegularProperties or the refresh logic.
        /// </summary>
        private CustomStaticRecordAttributeValue(BridaNia.ObjectKeys.ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /* --------------------------- PROPERTIES --------------------- */
        public CustomEntityAttribute Attribute
        {
            get { return _attribute; }
            // Public writes always pass SetReason.PropertyChanged. ReplaceReferences and merge
            // call SetAttribute directly with their own reasons.
            set { SetAttribute(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// This is the single path for changing the attribute. The undo record is created before
        /// the field changes, so it captures the old value. The new attribute gains this object as
        /// referer before the old one loses it, and the update event fires last, still under the
        /// lock.
        /// </summary>
        private void SetAttribute(CustomEntityAttribute value, SetReason reason)
        {
            // This is a reference comparison, so assigning the same instance skips the undo step,
            // the referer changes and the event. A null value still reaches the Delete check
            // below.
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    CustomEntityAttribute oldValue = _attribute;

                    Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;

                    // Either side may be null. For example, going from null to an attribute only
                    // adds a referer, and going from an attribute to null only removes one.
                    if (_attribute != null)
                        _attribute.AddReferer(this);
                    if (oldValue != null)
                        oldValue.RemoveReferer(this);

                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // This runs outside the lock and whether or not the field changed, so any value left
            // without an attribute removes itself. For example, a merge whose foreign attribute
            // has no local match passes null here and deletes the object.
            if (value == null)
                Delete();
        }

        /// <summary>
        /// These three overrides give the shared base class this object's attribute, its descriptor
        /// and its metadata key, without the base knowing the concrete attribute type.
        /// </summary>
        public override AbstractAttribute GetAttribute()
        {
            return Attribute;
        }

        public override PropertyDescriptor GetAttributePropertyDescriptor()
        {
            return AttributePropertyDescriptor;
        }

        public override PropertyMetadata GetAttributePropertyMetadata()
        {
            return AttributePropertyMetadata;
        }

        global::ServiceStudio.PluginAPI.Descriptors.CustomObjectDescriptor ICustomObject.GetCustomObjectDescriptor()
        {
            // The descriptor comes from the attribute, so this requires Attribute to be set.
            return Attribute.GetCustomObjectDescriptor();
        }

        bool ICustomObject.NameIsOptional()
        {
            return false;
        }

        public override int TextResourcesMaxLength
        {
            // Uses the attribute's Length when AsIntegerLiteral yields a value and falls back to 0
            // otherwise. For example, a literal length of 50 gives 50, and a length that is not an
            // integer literal gives 0.
            get { return Attribute.Length.AsIntegerLiteral() ?? 0; }
        }

        public override bool IsReadOnly
        {
            // Every instance reports itself as read-only, whatever its attribute or parent.
            get { return true; }
        }

        global::ServiceStudio.PluginAPI.Model.Integration.ICustomEntityAttribute global::ServiceStudio.PluginAPI.Model.Integration.IStaticRecordAttributeValue.Attribute
        {
            get { return Attribute; }
        }

        string global::ServiceStudio.PluginAPI.Model.Integration.IStaticRecordAttributeValue.Value
        {
            // The text is not stored on this object. Reads and writes both go to the parent
            // record's expression for this attribute. The setter passes the attribute cast to
            // AbstractEntityAttribute.
            get { return Parent.GetExpressionText(Attribute); }
            set { Parent.SetExpression(Attribute as AbstractEntityAttribute, value); }
        }

        bool global::ServiceStudio.PluginAPI.Model.ICustomObject.IsInitialized
        {
            get { return true; }
        }

        string IModelObjectWithName.Name
        {
            get { return Name; }
            // Renaming through this interface is rejected. Only the read side maps to Name.
            set { throw new NotSupportedException(); }
        }

        IType IModelObjectWithType.Type
        {
            // The type is taken from the attribute, so this also needs Attribute to be set.
            get { return Attribute.Type; }
        }

        /* --------------------------- RECORD ATTRIBUTE VALUE API ------------------------- */

        BridaNia.Model.Data.IEntityAttribute IRecordAttributeValue.Attribute
        {
            get { return Attribute; }
        }

        IEnumerable<string> IRecordAttributeValue.TextResourcesIds
        {
            get { return GetTextResourcesIds(); }
        }

        BridaNia.Model.IExpression IRecordAttributeValue.Value
        {
            get { return Value; }
        }

        void IRecordAttributeValue.SetValue(string value)
        {
            SetValue(value);
        }

        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> IRecordAttributeValue.Metadata
        {
            get
            {
                // A new wrapper is built on every read. It gets a function that returns Metadata,
                // rather than the sequence itself, plus an identity mapping, because each
                // AbstractMetadata is used directly as an IMetadata.
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        IEnumerable<BridaNia.Model.ITextResource> IRecordAttributeValue.TextResources
        {
            get
            {
                // When there are no text resources, callers get an empty sequence rather than
                // null.
                IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        T IRecordAttributeValue.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates a metadata object of type T through the model factory, with this object as
            // parent, the given name, and managedBy as the only extra creation argument.
            return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
        }

        void IRecordAttributeValue.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the model culture enumeration to a CultureInfo before storing the
            // translation.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void IRecordAttributeValue.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IRecordAttributeValueSignature.Attribute
        {
            get { return Attribute; }
        }

        BridaNia.Model.IExpression BridaNia.Model.Data.IRecordAttributeValueSignature.Value
        {
            get { return Value; }
        }

        /* --------------------------- ABSTRACT PROPERTIES ------------------------- */
        public sealed override AbstractStaticRecordAttributeValueKind AbstractStaticRecordAttributeValueKind
        {
            get
            {
                // Returns the shared kind singleton for this class, so kind checks can compare by
                // reference.
                return AbstractStaticRecordAttributeValueKind<Kind>.Instance;
            }
        }

        /* --------------------------- OBJECT METHODS ------------------------- */
        public sealed override string DisplayName
        {
            get
            {
                // The name is the attribute's name as seen from this object. Without an attribute
                // it falls back to the base display name.
                if (Attribute != null)
                    return Attribute.GetDisplayNameUsedInReference(this);

                return base.DisplayName;
            }
        }

        /* --------------------------- PARENTING METHODS ------------------------- */

        public CustomStaticRecord Parent
        {
            // The cast relies on Kind.IsAllowedInKind, which admits only custom static record
            // kinds as parents.
            get { return (CustomStaticRecord)this.GetParent(); }
        }

        /* --------------------------- EXECUTION METHODS ------------------------- */

        public sealed override void Execute(ParentDependentAction action)
        {
            // Actions that depend on the parent receive both the owning record and this value.
            action.Execute(Parent, this);
        }

        /// <summary>
        /// The visitor hooks use double dispatch: each one calls the overload for this concrete
        /// type, so visitors can treat it apart from other attribute values.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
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

        /* --------------------------- PROPERTY RELATED METHODS ------------------------- */

        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName {
            // Only the attribute affects the display name, which matches how DisplayName is
            // computed above.
            get { yield return AttributePropertyDescriptor; }
        }

        /// <summary>
        /// This per-instance cache holds the base properties plus Attribute and is built on first
        /// read. It is never rebuilt, so later changes to base.Properties are not seen.
        /// </summary>
        private PropertyDescriptor[] properties = null;

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] { AttributePropertyDescriptor }).ToArray();
                }

                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Attribute is matched here first. Every other name goes to the base lookup.
            if (name == AttributePropertyDescriptor.Name)
                return AttributePropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The base checks run first, then the descriptor's mandatory rule is applied to
            // Attribute.
            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /* --------------------------- METHODS TO BROWSE THE MODEL --------------------------- */

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // IIntermediateObject children live only in Metadata. Any other type is handed to the
            // base selector check and yields no collection from this method.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // The direct-children variant follows the same rule, because Metadata is the only
            // collection this class adds.
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }

            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /* --------------------------- TREE STRUCTURE --------------------------- */
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Only the replacement of the whole sequence is recorded for undo here. Adding or removing
        /// items goes through the sequence's own methods.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /* ----------------- MERGE ---------------------- */

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Match.ForeignObject is cast to this class, so the merge match must pair objects of
            // the same kind.
            var foreign = (CustomStaticRecordAttributeValue)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata))
            {
                // Reorders the local metadata to follow the foreign order. A ChildMoved event
                // fires only when MergeOrderWith reports that something moved.
                if (Metadata != null && Metadata.MergeOrderWith(foreign.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /* -------------------------- CHILD COLLECTIONS METHODS -------------------- */

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Order of the child collections: text resources, then metadata, then the value
                // collection from the base class.
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return AbstractStaticRecordAttributeValue.ValueCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                // A child goes into Metadata only if its kind is a metadata kind and that kind
                // also allows this object as parent.
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                // Returns the current sequence even while it is still the empty placeholder.
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// During load, the placeholder is swapped for a real sequence sized for the incoming
        /// children. Children from the system structure that are already present are copied in
        /// first, and the capacity grows by their count. For example, 2 existing children and
        /// capacity 3 give a sequence of capacity 5 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                // Debug check that the sequence being replaced is read-only. When the feature flag
                // is on, the check also passes if this collection index may hold system objects.
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                else
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                } else {
                    // Debug check that every child already present comes from the system
                    // structure.
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    var preExistingChildren = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + preExistingChildren.Count);
                    _metadata.AddAll(preExistingChildren);
                }

                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata) {
                // Reports emptiness of the current sequence, whether it is the placeholder or a
                // real one.
                return this.Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Metadata is reassigned from Collections.Initialize before the add, through the private
        /// setter, so any replacement is recorded for undo. Both steps run inside
        /// DoModelChangeAffectingScopeCaches. The after-add hook and the ChildCreated event follow
        /// outside it.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is captured before removal so OnAfterChildRemoved can report where the
            // child was. Unlike AddChild, the collection event fires before the after-hook.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // The original change metadata, its owner and the tracking flag are passed up
            // unchanged, so the parent sees the child's change as a ChildUpdated event on
            // Metadata.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            // Every metadata child maps to the same collection, whichever child is asked about.
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Any metadata kind maps to Metadata. Other kinds go to the base mapping.
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        /* --------------------------- KIND --------------------------- */

        public sealed class Kind : AbstractStaticRecordAttributeValueKind<Kind>
        {
            /* --------------------------- ABSTRACT PROPERTIES --------------------------- */

            public override string TagName
            {
                get { return "CustomStaticRecordAttributeValue"; }
            }

            public override string DisplayName
            {
                get { return "CustomStaticRecordAttributeValue"; }
            }

            public override bool ExcludeFromAutoDoc {
                get { return true; }
            }

            protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
            {
                // Both the loader and merge create a bare object from a key. The attribute and
                // children are filled in afterwards.
                return new CustomStaticRecordAttributeValue(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
            {
                return new CustomStaticRecordAttributeValue(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // On top of the base rules, the parent kind must be exactly the custom static
                // record kind.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractReferenceableStaticRecordKind<CustomStaticRecord.Kind>.Instance;
            }

            /* --------------------------- ELEMENTS PROPERTIES --------------------------- */

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ESpace; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get {
                    // Value is listed before Attribute.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValuePropertyDescriptor, ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AttributePropertyDescriptor, AttributePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get {
                    // Lists only Metadata, the collection this class adds, while ChildCollections
                    // also includes the inherited text resource and value collections.
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        /* --------------------------- CONVERSIONS --------------------------- */

        public sealed class FromCustomStaticRecordAttributeValueToReferenceStaticRecordAttributeValueConversion : FromReferenceableElementToReferenceElementConversion<FromCustomStaticRecordAttributeValueToReferenceStaticRecordAttributeValueConversion> {
            public override AbstractObjectKind SourceKind {
                // The conversion turns this custom kind into the reference static record attribute
                // value kind.
                get { return AbstractStaticRecordAttributeValueKind<CustomStaticRecordAttributeValue.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind {
                get { return AbstractStaticRecordAttributeValueKind<ReferenceStaticRecordAttributeValue.Kind>.Instance; }
            }
        }

        /* ------------------------------ SCOPE --------------------------- */

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Scope lookups for this object use the entry type defined below.
            return new CustomStaticRecordAttributeValueScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new CustomStaticRecordAttributeValueScopeCache(this);
        }

        private class CustomStaticRecordAttributeValueScopeCache : AbstractStaticRecordAttributeValueScopeCache
        {
            private new CustomStaticRecordAttributeValue Owner { get { return (CustomStaticRecordAttributeValue)owner; } }

            public CustomStaticRecordAttributeValueScopeCache(CustomStaticRecordAttributeValue owner) : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond those of the base scope cache.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        private class CustomStaticRecordAttributeValueScopeEntry : AbstractStaticRecordAttributeValueScopeEntry
        {
            private new CustomStaticRecordAttributeValue Owner { get { return (CustomStaticRecordAttributeValue)OwnerObject; } }
            public CustomStaticRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, CustomStaticRecordAttributeValue owner) : base(parent, context, owner)
            {
            }
        }

        /* -------------------------- REFRESHSTATE -------------------- */

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // After an import or a merge, a value whose attribute did not resolve is deleted, and
            // nothing more runs for it. Refreshes for any other reason do nothing beyond the base.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                if (Attribute == null)
                {
                    Delete();
                    return;
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // For imported or merged values that still have an attribute, the attribute is
                // passed through the descriptor's CoerceValueAndKeepPrevious.
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /* -------------------------- PROPERTIES -------------------- */

        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                // Attribute is listed first, then the Metadata children, shown as a property
                // through a wrapper descriptor.
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>()
                        {
                            AttributePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type object lets concurrent first reads build each shared list
                // only once. The combined list holds the inherited Value first, then the specific
                // properties, and CustomizePropertiesOrder then reorders it.
                lock (typeof(CustomStaticRecordAttributeValue)) {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            ValuePropertyDescriptor
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Reports the ElementsMetadata feature when any metadata child's kind has no feature
            // or has a different one. With no metadata children, or when every child's kind has
            // ElementsMetadata, nothing extra is reported.
            if (Metadata.Any(c=>c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        /* --------------------- IPropertyAttributesPersistable -------------------- */

        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            // Assigns the backing field directly rather than through the Attribute setter, so
            // SetAttribute's undo, referer and delete steps do not run during load.
            _attribute = loader.LoadReference<CustomEntityAttribute>(this, AttributePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            // The reference is written only when the saver asks for this property.
            if (saver.ShouldSave(this, AttributePropertyMetadata))
                saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
        }
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, an update event is raised for Attribute only if the merge set it.
            if (wasSet(AttributePropertyMetadata))
                OnPropertyUpdate(AttributePropertyMetadata);
        }

        /* -------------------------------- CHILDREN PERSISTENCE ---------------------- */

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            // Metadata children are read only when the loader asks for this collection.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            // The current count is passed along with the sequence. For the empty placeholder that
            // count is 0.
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
        }

        /* -------------------------------- SERIALIZATION ------------------------------- */

        public CustomStaticRecordAttributeValue(IUndoDeserializer reader) : base(reader)
        {
            // Reads the attribute and then the metadata, the same order Serialize writes them. A
            // null metadata read is replaced by the empty sequence so Metadata stays non-null.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _attribute);
            reader.Read(out _metadata);
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Each field is written only when the writer asks for it.
            if (writer.ShouldSerialize(AttributePropertyMetadata))
                writer.Write(_attribute);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);
        }

        /* ---------------------------- FIXING -------------------- */
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            // Acts only when the replaced object is the current attribute. If the new object is
            // not a CustomEntityAttribute, the as-cast gives null and SetAttribute then deletes
            // this value.
            if (_attribute != null && previousObject == _attribute)
            {
                var newAttribute = newObject as CustomEntityAttribute;
                SetAttribute(newAttribute, SetReason.ReferenceReplaced);
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            // Requires change tracking to be off. The field is then cleared directly, without an
            // undo step, referer removal or Delete.
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_attribute != null && previousObject == _attribute)
                _attribute = null;
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Adds the attribute, when set, to whatever the base reports as referenced.
                foreach (var item in base.ReferedObjects)
                    yield return item;

                if (_attribute != null)
                    yield return _attribute;
            }
        }

        /* ------------------------------- MERGE ------------------------------- */
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Skipped properties are collected for the caller. Otherwise the foreign attribute is
            // mapped to its local counterpart. A missing match or a zombie local object gives
            // null, and SetAttribute then deletes this value.
            base.MergeRegularProperties(skippedProperties);
            var foreign = (CustomStaticRecordAttributeValue)Match.ForeignObject;
            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                CustomEntityAttribute foreignAttribute = foreign.Attribute;
                CustomEntityAttribute localAttribute = foreignAttribute == null ? null : (CustomEntityAttribute)MatchTree.ForeignToLocal(foreignAttribute);
                if (localAttribute != null && localAttribute.IsZombie)
                    localAttribute = null;

                SetAttribute(localAttribute, SetReason.Merge);
            }
        }
    }
}
