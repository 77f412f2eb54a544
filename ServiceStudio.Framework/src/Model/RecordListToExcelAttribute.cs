/*
 * Binds one record attribute, plus an optional parent attribute for a nested field, to a
 * RecordListToExcel parent, and owns a child collection of metadata objects. Writes through the
 * Attribute and AttributeParent properties go to SetAttribute and SetAttributeParent. These take
 * the write lock, record an undo step, move the referer back-links and raise a property update. A
 * null Attribute deletes the object. The same two references and the metadata collection are
 * carried through the binary undo format (Serialize and the deserializer constructor), the XML
 * format (attribute and children load/save) and merge (MergeRegularProperties,
 * MergeSequencesOrder, CallEventsForMergedProperties). After an import, RefreshState tries to
 * rebind a lost Attribute by its compound name before it hands over to the base class.
 * InnerRefreshState deletes the object if Attribute is still null after an import or merge.
 */
using C5;
using BridaNia.Communication.Identity;
using BridaNia.SOAP.Introspection;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Concurrency;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;


namespace ServiceStudio.Model
{
    public sealed partial class RecordListToExcelAttribute : AbstractObject, IIntermediateObject, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// The attribute this entry stands for. ValidateProperties treats it as mandatory, and
        /// SetAttribute deletes this object whenever it is set to null.
        /// </summary>
        private AbstractAttribute _attribute;
        /// <summary>
        /// The optional enclosing attribute of a nested field. When it is set, CompoundName becomes
        /// "Parent.Attribute" and the merge id is extended with the parent's id.
        /// </summary>
        private AbstractAttribute _attributeParent;
        /// <summary>
        /// Starts as the shared empty placeholder sequence. InitializeCollectionDuringLoad or the
        /// first AddChild swaps it for a real sequence owned by this object.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Raw field accessors that undo uses to read and restore fields directly. They bypass
        /// SetAttribute and SetAttributeParent, so an undo restore does not touch referer links or
        /// fire Delete.
        /// </summary>
        private static readonly Func<RecordListToExcelAttribute, AbstractAttribute> _attributeGetter;
        private static readonly Func<RecordListToExcelAttribute, AbstractAttribute> _attributeParentGetter;
        private static readonly Func<RecordListToExcelAttribute, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<RecordListToExcelAttribute, AbstractAttribute> _attributeSetter;
        private static readonly Action<RecordListToExcelAttribute, AbstractAttribute> _attributeParentSetter;
        private static readonly Action<RecordListToExcelAttribute, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Describes the Attribute reference to the serializers, merge and change events. Every
        /// ShouldSerialize, ShouldSave, wasSet and OnPropertyUpdate call in this class uses it as
        /// the key.
        /// </summary>
        public static readonly PropertyMetadata AttributePropertyMetadata;
        public static readonly PropertyMetadata AttributeParentPropertyMetadata;
        /// <summary>
        /// Identifies the Metadata child collection. It is used as the key for loading, saving,
        /// collection events and kind lookups.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Bridges the Attribute property to the generic property system. It is also used for
        /// mandatory validation and for the coercion run after import or merge.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<RecordListToExcelAttribute, AbstractAttribute> AttributePropertyDescriptor;
        public static readonly AttributeParentPropertyDescriptor<RecordListToExcelAttribute> AttributeParentPropertyDescriptor;
        /// <summary>
        /// Per-instance caches built on first access and reused afterwards, so later changes to the
        /// base lists are not picked up.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        private List<IPropertyDescriptor> propertyCollection;
        #region Properties: Attribute, AttributeParent

        /// <summary>
        /// Type descriptor and factory for this object. The loader and merge both build instances
        /// through the key-only constructor, so fields stay at their defaults until they are loaded
        /// or merged in.
        /// </summary>
        public sealed class Kind : AbstractObjectKind<RecordListToExcelAttribute.Kind>, IIntermediateObjectKind
        {
            public override string TagName
            {
                get { return "RecordListToExcelAttribute"; }
            }

            public override string DisplayName
            {
                get { return "RecordListToExcelAttribute"; }
            }

            /// <summary>
            /// Keeps this kind out of generated documentation.
            /// </summary>
            public override bool ExcludeFromAutoDoc
            {
                get { return true; }
            }

            /// <summary>
            /// Uses the importer constructor. The attribute reference is filled later by
            /// LoadPropertyAttributes, which assigns the field without going through SetAttribute.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new RecordListToExcelAttribute(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new RecordListToExcelAttribute(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base checks, the only accepted parent kind is RecordListToExcel. The
                // Parent property's cast relies on this.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractNodeKind<RecordListToExcel.Kind>.Instance;
            }

            public override string DocName
            {
                get { return "RecordListToExcelAttribute"; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.RecordListToExcelAttribute; }
            }

            /// <summary>
            /// Yields the two reference descriptors, each paired with its metadata, in the order
            /// Attribute then AttributeParent.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RecordListToExcelAttribute.AttributePropertyDescriptor, RecordListToExcelAttribute.AttributePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(RecordListToExcelAttribute.AttributeParentPropertyDescriptor, RecordListToExcelAttribute.AttributeParentPropertyMetadata);
                }
            }

            /// <summary>
            /// No properties of this kind are exposed at runtime.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Metadata is the only child collection the kind declares.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return RecordListToExcelAttribute.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// A null group means entries are not grouped in the UI.
            /// </summary>
            string IIntermediateObjectKind.GetPropertyGroup(IIntermediateObject obj)
            {
                return null; 
            }

            /// <summary>
            /// The name is not prefixed with a group, which fits the null group above.
            /// </summary>
            bool IIntermediateObjectKind.GroupIsPartOfName { get { return false; } }

            /// <summary>
            /// After the base data, adds an additional-data record built from this object. On
            /// import, RefreshState reads a record of this type back and uses its compound name to
            /// find the matching field again.
            /// </summary>
            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                additionalDataSetter(new RecordListToExcelAttributeAdditionalData((RecordListToExcelAttribute)self));
            }
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractObjectKind<Kind>.Instance; }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind { get { return AbstractObjectKind<Kind>.Instance; } }

        /// <summary>
        /// Does nothing under the lock when the reference is unchanged. Otherwise it records undo
        /// before writing the field, so undo captures the old value. It then registers this object
        /// as a referer of the new attribute before unregistering it from the old one. The null
        /// check sits outside the change test, so even a repeated null write deletes the object.
        /// For example, ReplaceReferences with a replacement that is not an AbstractAttribute
        /// passes null here and removes this entry.
        /// </summary>
        private void SetAttribute(AbstractAttribute value, SetReason reason)
        {
            if (this._attribute != value)
            {
                this.EnterWriteLock();
                try
                {
                    AbstractAttribute oldValue = this._attribute;
                    Undo.Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    this._attribute = value;

                    if (this._attribute != null)
                        this._attribute.AddReferer(this);

                    if (oldValue != null)
                        oldValue.RemoveReferer(this);

                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
            // An entry without an attribute has no meaning, so it removes itself instead of
            // staying as an empty reference.
            if (value == null) //Delete this object when the reference is null
            {
                Delete();
                return;
            }
        }

        /// <summary>
        /// Works like SetAttribute for the parent reference: undo first, then referer bookkeeping,
        /// then a property update. Null is a valid value here and only clears the nesting.
        /// </summary>
        private void SetAttributeParent(AbstractAttribute value, SetReason reason)
        {
            if (this._attributeParent != value)
            {
                this.EnterWriteLock();
                try
                {
                    AbstractAttribute oldValue = this._attributeParent;
                    Undo.Operations.CreateChangeField(this, _attributeParentGetter, _attributeParentSetter, AttributeParentPropertyDescriptor.PropertyCSharpType);
                    this._attributeParent = value;

                    if (this._attributeParent != null)
                        this._attributeParent.AddReferer(this);

                    if (oldValue != null)
                        oldValue.RemoveReferer(this);

                    OnPropertyUpdate(AttributeParentPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }


        #endregion

        #region Properties: Attribute

        /// <summary>
        /// Every write goes through SetAttribute, so assigning null deletes this object.
        /// </summary>
        public AbstractAttribute Attribute
        {
            get { return _attribute; }
            set { SetAttribute(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Assigning null turns this back into a top-level field and leaves the object in place.
        /// </summary>
        public AbstractAttribute AttributeParent
        {
            get { return _attributeParent; }
            set { SetAttributeParent(value, SetReason.PropertyChanged); }
        }
        #endregion

        #region Properties: IsUserVisible

        /// <summary>
        /// Intermediate object: it never shows as a node of its own in the tree.
        /// </summary>
        public override bool IsUserVisible
        {
            get { return false; }
        }

        #endregion

        #region Properties: DisplayName

        /// <summary>
        /// Equal to CompoundName, so it is null while no attribute is bound.
        /// </summary>
        public sealed override string DisplayName
        {
            get { return CompoundName; }
        }

        #endregion

        #region Properties: Parent

        /// <summary>
        /// Casts the generic parent. The cast works because Kind only allows RecordListToExcel as a
        /// parent.
        /// </summary>
        public new RecordListToExcel Parent
        {
            get { return (RecordListToExcel)GetParent(); }
        }

        #endregion

        #region Action visitor methods

        /// <summary>
        /// Parent-dependent actions receive the owning RecordListToExcel together with this entry.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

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

        #endregion

        #region Properties Group

        /// <summary>
        /// Appends the Attribute and AttributeParent descriptors to the base list once, then
        /// returns the cached array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        AttributePropertyDescriptor,
                        AttributeParentPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks the two local descriptor names first and falls back to the base lookup for any
        /// other name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(String name)
        {
            if (name == RecordListToExcelAttribute.AttributePropertyDescriptor.Name)
                return RecordListToExcelAttribute.AttributePropertyDescriptor;
            if (name == RecordListToExcelAttribute.AttributeParentPropertyDescriptor.Name)
                return RecordListToExcelAttribute.AttributeParentPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion

        #region ValidateProperties

        /// <summary>
        /// After the base checks, reports a message through addMessage when Attribute is not set.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            RecordListToExcelAttribute.AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Collections: GetCollectionsThatMayHaveChildrenOfType

        /// <summary>
        /// Only a request for IIntermediateObject yields the Metadata collection. Any other type
        /// goes to CheckIfTypeIsInTypesForESpaceElementSelector and yields nothing from here.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return RecordListToExcelAttribute.MetadataCollectionMetadata;

                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region Collections: GetCollectionsThatMayHaveChildrenOfTypeDirectly

        /// <summary>
        /// Same answer as GetCollectionsThatMayHaveChildrenOfType, because Metadata is the only
        /// child collection.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return RecordListToExcelAttribute.MetadataCollectionMetadata;

                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }
        #endregion

        #region Collections: Metadata

        /// <summary>
        /// The private setter records an undo step only when a different sequence instance is
        /// assigned. Changes to the sequence's contents are not handled here.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return this._metadata;
            }
            private set
            {
                if (this._metadata != value)
                {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }
        #endregion

        #region Method: MergeSequencesOrder

        /// <summary>
        /// Reorders the local metadata to follow the matched foreign object. ChildMoved is raised
        /// only when MergeOrderWith reports that the order actually changed, unless merge marks the
        /// Metadata collection as skipped.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            RecordListToExcelAttribute otherInstance = (RecordListToExcelAttribute)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
            {
                if (this.Metadata.MergeOrderWith(otherInstance.Metadata))
                    OnCollectionUpdate(RecordListToExcelAttribute.MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        #endregion

        #region IIntermediateObject operations

        #region Child collections

        /// <summary>
        /// Text resources come first, followed by Metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;

                yield return RecordListToExcelAttribute.MetadataCollectionMetadata;
            }
        }

        #region Accepts child

        /// <summary>
        /// A Metadata slot takes any metadata kind that also allows this object as its container.
        /// Other collection indexes are left to the base class.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        #endregion

        #region CreateAndAddChild

        /// <summary>
        /// Hands back the raw field, which may still be the empty placeholder.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return this._metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
        #endregion

        #region Child initializer

        /// <summary>
        /// Swaps the placeholder for a writable sequence sized for the incoming children. If the
        /// sequence already holds system-structure items, they are copied first into a sequence
        /// with room for both. For example, 2 existing items and a capacity of 5 give a new
        /// sequence of capacity 7 that already holds those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                // Debug check whose strictness depends on a feature flag. With the flag on, a
                // collection that may contain system objects may already be writable.
                if(!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(this._metadata.IsReadOnly); //ElementsMetadata collection should be read only by default
                else
                    DebugExtensions.MustBeTrue(this._metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                if (this._metadata.IsEmpty())
                {
                    this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, RecordListToExcelAttribute.MetadataCollectionMetadata, capacity);
                }
                else
                {
                    // Only objects from the system structure may exist before load fills the
                    // collection.
                    DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));

                    ISSSequence<AbstractMetadata> previousInstance = this._metadata;
                    this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, RecordListToExcelAttribute.MetadataCollectionMetadata, capacity + previousInstance.Count);
                    this._metadata.AddAll(previousInstance);
                }

            }
            else base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Reads through the property, so the placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return this.Metadata.IsEmpty();
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #endregion

        #region Child manipulation

        /// <summary>
        /// Inside the scope-cache change wrapper, Initialize supplies a sequence owned by this
        /// object. It is assigned through the private setter, so undo records the swap when the
        /// instance changes. The child is then added and the result checked. The child-added hook
        /// and the ChildCreated event run after the wrapper completes.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                this.Metadata = Metadata.Initialize(this, RecordListToExcelAttribute.MetadataCollectionMetadata);
                this.Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);

            OnCollectionUpdate(RecordListToExcelAttribute.MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }



        /// <summary>
        /// Takes the child's index before removing it, because the index is needed afterwards.
        /// ChildDeleted fires first, then OnAfterChildRemoved receives the old position.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(RecordListToExcelAttribute.MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Passes a child's change up as a ChildUpdated event on the Metadata collection, keeping
        /// the original change source and tracking flag.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(RecordListToExcelAttribute.MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every child this object manages through IParent lives in Metadata, so the child argument
        /// is not inspected.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return RecordListToExcelAttribute.MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        /// <summary>
        /// Every metadata kind maps to Metadata. Any other kind is left to the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
                return RecordListToExcelAttribute.MetadataCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }
        #endregion

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the shared field accessors, metadata and descriptors once for all instances. The
        /// AttributeParent descriptor also gets the parent's RecordList through
        /// obj.Parent.RecordList, so it needs an instance that already has a RecordListToExcel
        /// parent.
        /// </summary>
        static RecordListToExcelAttribute()
        {
            _attributeGetter = obj => obj._attribute;
            _attributeSetter = (obj, val) => obj._attribute = val;
            _attributeParentGetter = obj => obj._attributeParent;
            _attributeParentSetter = (obj, val) => obj._attributeParent = val;

            AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            AttributeParentPropertyMetadata = new PropertyMetadata("AttributeParent", "AttributeParent", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;

            // Metadata for the Metadata child collection. Its element kind is restricted to
            // AbstractMetadataKind.
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            // The getter and setter go through the public property, so edits made via the
            // descriptor trigger undo, referer updates and the delete-on-null rule.
            AttributePropertyDescriptor = new ModelObjectPropertyDescriptor<RecordListToExcelAttribute, AbstractAttribute>(
                new PropertyDescriptorInfo(PropertyType.Attribute, "Attribute", "Attribute", null, null, false, false, false, true, true, false, true, obj => null, null),
                o => AttributePropertyMetadata,
                obj => obj.Attribute,
                (obj, val) => obj.Attribute = val);

            AttributeParentPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.AttributeParentPropertyDescriptor<RecordListToExcelAttribute>(
                new PropertyDescriptorInfo(PropertyType.Attribute, "AttributeParent", "AttributeParent", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => AttributeParentPropertyMetadata,
                obj => obj.AttributeParent,
                (obj, val) => obj.AttributeParent = val,
                obj => obj.Parent.RecordList);
        }

        /// <summary>
        /// Typed convenience overload that forwards to the IParent constructor.
        /// </summary>
        public RecordListToExcelAttribute(RecordListToExcel parent, AbstractAttribute attribute)
        : this((IParent<RecordListToExcelAttribute>)parent, attribute)
        {
        }

        /// <summary>
        /// Sets the placeholder first, because the Attribute setter and OnAfterInit may read the
        /// collection. Attribute is assigned through its setter under the write lock, so passing
        /// null deletes the new object immediately.
        /// </summary>
        public RecordListToExcelAttribute(IParent<RecordListToExcelAttribute> parent, AbstractAttribute attribute)
        : base(parent.AsAbstractObject)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                this.Attribute = attribute;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region Constructors for importer

        /// <summary>
        /// Leaves both references null. The loader or merge fills them in later.
        /// </summary>
        private RecordListToExcelAttribute(ObjectKey key)
        : base(key)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region Constructors for deserializer

        /// <summary>
        /// Reads fields in the order Serialize writes them: Attribute, AttributeParent, then the
        /// Metadata sequence. Fields are assigned directly, so no referer links are created and no
        /// undo is recorded.
        /// </summary>
        public RecordListToExcelAttribute(IUndoDeserializer reader)
        : base(reader)
        {
            this._metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _attribute);

            reader.Read(out _attributeParent);

            reader.Read(out _metadata);

            // A stored null sequence is replaced by the placeholder, so later code can always
            // enumerate Metadata.
            if (this._metadata == null)
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region Serialize

        /// <summary>
        /// Writes each part only when the writer asks for it, in the order the deserializer
        /// constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata))
                writer.Write(_attribute);

            if (writer.ShouldSerialize(AttributeParentPropertyMetadata))
                writer.Write(_attributeParent);

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(this.Metadata);

        }

        #endregion

        #region LoadPropertyAttributes

        /// <summary>
        /// Assigns the fields directly, bypassing SetAttribute. Loading a missing reference
        /// therefore does not delete the object here; InnerRefreshState handles that later.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _attribute = loader.LoadReference<AbstractAttribute>(this, AttributePropertyMetadata);
            _attributeParent = loader.LoadReference<AbstractAttribute>(this, AttributeParentPropertyMetadata);
        }

        #endregion

        #region SavePropertyAttributes

        /// <summary>
        /// Writes each reference only when the saver wants that property. A null field is passed
        /// through as null.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
                saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : (AbstractAttribute)_attribute);

            if (saver.ShouldSave(this, AttributeParentPropertyMetadata))
                saver.SaveReference(this, AttributeParentPropertyMetadata, null, _attributeParent == null ? null : (AbstractAttribute)_attributeParent);
        }

        #endregion

        #region InnerLoadChildren

        /// <summary>
        /// Loads Metadata children only when the loader selects that collection. Each child arrives
        /// through InitializeCollectionDuringLoad and AddChild.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(RecordListToExcelAttribute.MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }
        #endregion

        #region SaveChildren

        /// <summary>
        /// Saves the Metadata children with an explicit count taken from the current sequence.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, RecordListToExcelAttribute.MetadataCollectionMetadata))
                saver.SaveChildren(this, RecordListToExcelAttribute.MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        #endregion

        #region ReplaceReferences

        /// <summary>
        /// When the replaced object is one of the two references, the field is set through its
        /// setter with the new object cast by "as". A replacement that is not an AbstractAttribute
        /// becomes null, which deletes this object through Attribute and only clears
        /// AttributeParent.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (this._attribute != null && previousObject == this._attribute)
            {
                AbstractAttribute newReference = newObject as AbstractAttribute;
                SetAttribute(newReference, SetReason.ReferenceReplaced);
            }

            if (this._attributeParent != null && previousObject == this._attributeParent)
            {
                AbstractAttribute newReference = newObject as AbstractAttribute;
                SetAttributeParent(newReference, SetReason.ReferenceReplaced);
            }
        }
        #endregion

        #region CleanupReferences

        /// <summary>
        /// Clears matching references directly, with no undo, referer update or delete. The debug
        /// assertion requires change tracking to be off when this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (this._attribute != null && previousObject == this._attribute)
                this._attribute = null;

            if (this._attributeParent != null && previousObject == this._attributeParent)
                this._attributeParent = null;
        }
        #endregion

        #region ReferedObjects

        /// <summary>
        /// Yields the base references, then Attribute, then AttributeParent, skipping any that are
        /// null.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }

                if (this._attribute != null)
                {
                    yield return this._attribute;
                }

                if (this._attributeParent != null)
                {
                    yield return this._attributeParent;
                }
            }
        }
        #endregion


        #region CallEventsForMergedProperties

        /// <summary>
        /// After the base events, raises an update only for the references that merge reported as
        /// set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AttributePropertyMetadata))
                OnPropertyUpdate(AttributePropertyMetadata);

            if (wasSet(AttributeParentPropertyMetadata))
                OnPropertyUpdate(AttributeParentPropertyMetadata);
        }
        #endregion

        #region MergeRegularProperties

        /// <summary>
        /// For each reference, either records it as skipped or maps the foreign object's value to
        /// the local model through MatchTree. A mapped target that is a zombie counts as null. The
        /// result goes through the setter, so a null Attribute after merge deletes this object.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            RecordListToExcelAttribute otherInstance = (RecordListToExcelAttribute)Match.ForeignObject;

            if (Match.SkipProperty(AttributePropertyMetadata))
                skippedProperties.Add(AttributePropertyMetadata);
            else
            {
                AbstractAttribute otherAttribute = otherInstance.Attribute;
                AbstractAttribute newValue = otherAttribute == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(otherAttribute);
                if (newValue != null && newValue.IsZombie) newValue = null;
                SetAttribute(newValue, SetReason.Merge);
            }
            if (Match.SkipProperty(AttributeParentPropertyMetadata))
                skippedProperties.Add(AttributeParentPropertyMetadata);
            else
            {
                AbstractAttribute otherAttribute = otherInstance.AttributeParent;
                AbstractAttribute newValue = otherAttribute == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(otherAttribute);
                if (newValue != null && newValue.IsZombie) newValue = null;
                SetAttributeParent(newValue, SetReason.Merge);
            }
        }
        #endregion

        #region AsScopeEntry

        /// <summary>
        /// Wraps this object in its own scope entry type.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new RecordListToExcelAttributeScopeEntry(parent, context, this);
        }

        #region CreateTopLevelScopeEntriesCache

        /// <summary>
        /// Supplies the type-specific scope cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new RecordListToExcelAttributeScopeCache(this);
        }
        #endregion

        #region RecordListToExcelAttributeScopeCache

        /// <summary>
        /// Scope cache for this object. AddEntries adds nothing beyond the base entries.
        /// </summary>
        private class RecordListToExcelAttributeScopeCache : AbstractObjectScopeCache
        {
            public RecordListToExcelAttributeScopeCache(RecordListToExcelAttribute owner)
            : base(owner)
            {
            }

            private RecordListToExcelAttribute Owner
            {
                get
                {
                    return (RecordListToExcelAttribute)owner;
                }
            }

            #region AddEntries

            protected override void AddEntries()
            {
                base.AddEntries();
            }

            #endregion
        }
        #endregion

        #region RecordListToExcelAttributeScopeEntry

        /// <summary>
        /// Scope entry for this object. Owner gives typed access to the wrapped object.
        /// </summary>
        private class RecordListToExcelAttributeScopeEntry : AbstractObjectScopeEntry
        {
            public RecordListToExcelAttributeScopeEntry(ScopeEntry parent, AbstractObject context, RecordListToExcelAttribute owner)
            :
                base(parent, context, owner)
            {
            }

            private RecordListToExcelAttribute Owner
            {
                get
                {
                    return (RecordListToExcelAttribute)OwnerObject;
                }
            }

        }
        #endregion

        #endregion

        #region RefreshState

        /// <summary>
        /// After an import or merge, an object with no Attribute deletes itself and returns,
        /// skipping coercion. Otherwise both references are coerced through their descriptors.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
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
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
                AttributeParentPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion

        #region GetPropertyListByGroup

        /// <summary>
        /// Built once per instance: the two reference descriptors plus a wrapper that shows the
        /// Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (this.specificProperties == null)
                {
                    this.specificProperties = new List<IPropertyDescriptor>
                    {
                        RecordListToExcelAttribute.AttributePropertyDescriptor,
                        RecordListToExcelAttribute.AttributeParentPropertyDescriptor,
                        new ServiceStudio.Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }

                return this.specificProperties;
            }
        }

        /// <summary>
        /// Locks on the type object, so building is serialized across every instance.
        /// inheritedProperties is created empty here, which makes the list the specific properties
        /// in the order CustomizePropertiesOrder sets.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(RecordListToExcelAttribute))
                {
                    if (this.inheritedProperties == null)
                    {
                        this.inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (this.propertyCollection == null)
                    {
                        this.propertyCollection = new List<IPropertyDescriptor>();

                        this.propertyCollection.AddRange(this.inheritedProperties);

                        this.propertyCollection.AddRange(SpecificPropertyCollection);

                        CustomizePropertiesOrder(this.propertyCollection);
                    }
                    return this.propertyCollection;
                }
            }
        }
        #endregion

        #region InnerAddModelFeaturesUsages

        /// <summary>
        /// Reports an ElementsMetadata feature usage when any metadata child's kind has no feature
        /// or a different one. A child whose kind's feature is ElementsMetadata does not trigger
        /// it.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature is null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        /// <summary>
        /// Adds no properties to the owner's property view.
        /// </summary>
        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return false;
        }

        #region Constructors

        /// <summary>
        /// Runs the two-argument constructor first, which applies the delete-on-null rule for
        /// attribute, then sets the parent through its setter.
        /// </summary>
        public RecordListToExcelAttribute(RecordListToExcel parent, AbstractAttribute attribute, AbstractAttribute attributeParent)
            : this(parent, attribute)
        {
            this.AttributeParent = attributeParent;
        }
        #endregion

        /// <summary>
        /// Attribute must be non-null here, because its merge id is read unconditionally. A nested
        /// field appends its parent's merge id, so the same attribute under two different parents
        /// yields two distinct ids.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            if(this.AttributeParent == null)
            {
                return this.Attribute.GetMergeId();
            }
            return this.Attribute.GetMergeId().Append(this.AttributeParent.GetMergeId());
        }

        #region RefreshState

        /// <summary>
        /// When either reference was set, a debug check asserts that no sibling in the parent's
        /// AttributeSelection has the same Attribute and AttributeParent pair. An imported entry
        /// that lost its Attribute is rebound when the parent's record list has an element type.
        /// The stored compound name, for example "Address.City", is matched against the parent's
        /// possible fields, and both references are set from the match. The base call comes last,
        /// so it sees the rebound values.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            if (wasSet(AttributePropertyMetadata) || wasSet(AttributeParentPropertyMetadata))
            {
                if (Attribute != null)
                {
                    DebugExtensions.MustBeFalse(Parent.AttributeSelection.Any(attr => attr != this && attr.Attribute == Attribute && attr.AttributeParent == AttributeParent), "Duplicate RecordListToExcelAttribute (" + CompoundName + ")");
                }
            }
            if (reason == RefreshReason.ImportedObject && Attribute == null && Parent.RecordList != null && Parent.RecordList.GetRecordListElementType() != null)
            {
                RecordListToExcelAttributeAdditionalData additionalData = (RecordListToExcelAttributeAdditionalData)additionalDataGetter("RecordListToExcelAttribute");
                if (additionalData != null)
                {
                    string copiedAttributeCompoundName = additionalData.GetCompoundName();
                    // SingleOrDefault returns null when no field matches and throws when more than
                    // one field has the same compound name.
                    RecordAttributeReference recordAttribute = Parent.GetPossibleFields(false).SingleOrDefault(f => f.CompoundName == copiedAttributeCompoundName);
                    if (recordAttribute != null)
                    {
                        // Assigned through the properties, so undo and referer links are updated.
                        Attribute = recordAttribute.Field;
                        AttributeParent = recordAttribute.ParentField;
                    }
                }
            }

            base.RefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Builds the display key from the names. For example, Attribute "City" under parent
        /// "Address" gives "Address.City", and with no parent it gives just "City". Without an
        /// Attribute the result is null.
        /// </summary>
        internal string CompoundName
        {
            get
            {
                if (Attribute == null)
                    return null;

                if (AttributeParent == null)
                    return Attribute.Name;

                return AttributeParent.Name + '.' + Attribute.Name;
            }
        }
        #endregion
    }
}
