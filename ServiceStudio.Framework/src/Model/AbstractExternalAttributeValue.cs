/*
 * Implements the shared behaviour of a model object that points at one AbstractAttribute by
 * reference, carries an integer Index, and owns an ordered child collection of AbstractMetadata.
 * Writes to Attribute and Index go through SetAttribute and SetIndex, which take the write lock,
 * record the old field value through Operations.CreateChangeField, and raise property-update
 * events; setting Attribute also keeps the attribute's referer list in step and deletes this
 * object when the new value is null. The same fields are also written by binary and XML
 * serialization, merge, reference replacement and refresh, and several of those paths write the
 * fields directly and skip the setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActionWithMessages = System.Action<ServiceStudio.Verify.VerifyMessage>;

using ServiceStudio.Hashes;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.Verify;

using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractExternalAttributeValue : AbstractAttributeValue, Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        public abstract global::ServiceStudio.Model.AbstractExternalAttributeValueKind AbstractExternalAttributeValueKind { get; }
        /// <summary>
        /// Starts as the shared empty sequence; InitializeCollectionDuringLoad and AddChild swap it
        /// for a real sequence once children are loaded or added.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private AbstractAttribute _attribute;
        private int _index;
        /// <summary>
        /// Per-instance cache filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by every instance and built once by SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared combined list built once under a lock by PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region External Attribute Value Properties, Descriptors and Fields


        #region AttributePropertyDescriptor

        public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata("Attribute", "Attribute", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        /// <summary>
        /// Reads and writes the raw field, so the change recorded by Operations.CreateChangeField
        /// can read and restore the value without running SetAttribute again.
        /// </summary>
        private static readonly Func<AbstractExternalAttributeValue, AbstractAttribute> _attributeGetter = (AbstractExternalAttributeValue obj) => obj._attribute;
                                    
        private static readonly Action<AbstractExternalAttributeValue, AbstractAttribute> _attributeSetter = (AbstractExternalAttributeValue obj, AbstractAttribute val) => obj._attribute = val;
                                    
        /// <summary>
        /// Goes through the public Attribute property, so a write through this descriptor takes the
        /// full SetAttribute path; its default-value function returns null.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<AbstractExternalAttributeValue, AbstractAttribute> AttributePropertyDescriptor =
                    new ModelObjectPropertyDescriptor<AbstractExternalAttributeValue, AbstractAttribute>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.AbstractUsageObjectReference, "Attribute", "Attribute", null, null, true, false, false, true, true, false, true, (ServiceStudio.Model.Interfaces.IObject obj) => { return null; }, null),
                        (AbstractExternalAttributeValue o) => AttributePropertyMetadata,
                        (AbstractExternalAttributeValue obj) => obj.Attribute,
                        (AbstractExternalAttributeValue obj, AbstractAttribute val) => obj.Attribute = val);        

        #endregion // AttributePropertyDescriptor
        #region IndexPropertyDescriptor

        public static readonly PropertyMetadata IndexPropertyMetadata = new PropertyMetadata("Index", "Index", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);

        private static readonly Func<AbstractExternalAttributeValue, int> _indexGetter = (AbstractExternalAttributeValue obj) => obj._index;
                                    
        private static readonly Action<AbstractExternalAttributeValue, int> _indexSetter = (AbstractExternalAttributeValue obj, int val) => obj._index = val;
                                    
        /// <summary>
        /// The setter slot is null, so Index cannot be written through this descriptor; it changes
        /// only through the protected setter and merge.
        /// </summary>
        public static readonly IntegerPropertyDescriptor<AbstractExternalAttributeValue> IndexPropertyDescriptor =
                    new IntegerPropertyDescriptor<AbstractExternalAttributeValue>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Integer, "Index", "Index", null, null, true, false, false, true, true, false, false, (ServiceStudio.Model.Interfaces.IObject obj) => { return 0; }, null),
                        (AbstractExternalAttributeValue o) => IndexPropertyMetadata,
                        (AbstractExternalAttributeValue obj) => obj.Index,
                        null);        

        #endregion // IndexPropertyDescriptor

        #endregion // External Attribute Value Properties, Descriptors and Fields

        #region External Attribute Value Constructors

        /// <summary>
        /// Sets the fields under the write lock so that the change is recorded and events are
        /// raised; AndCheckNotNull makes a non-null attribute a precondition. An index of 0 equals
        /// the field's default, so SetIndex records nothing for it.
        /// </summary>
        protected AbstractExternalAttributeValue(AbstractObject parent, AbstractAttribute attribute, int index) :
            base(parent)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            EnterWriteLock();
            try
            {
                Attribute = attribute.AndCheckNotNull();
                Index = index;
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-based construction leaves Attribute null and Index 0; the fields are filled later by
        /// a loader.
        /// </summary>
        protected AbstractExternalAttributeValue(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {            
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads attribute, index and metadata in that order, which must stay in step with the
        /// order Serialize writes them. A null metadata read falls back to the empty sequence so
        /// that later code never sees null.
        /// </summary>
        protected AbstractExternalAttributeValue(IUndoDeserializer reader) : base(reader)
        {            
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            reader.Read(out _attribute);
            reader.Read(out _index);
            reader.Read(out _metadata);
            
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion // External Attribute Value Constructors

        #region External Attribute Value Accessors by Descriptor

        #region AttributePropertyDescriptor


        /// <summary>
        /// Appends Index to the base merge id, so two values whose base ids match but whose indexes
        /// are 0 and 1 get different merge ids.
        /// </summary>
        protected override MergeId InnerGetMergeId()
        {
            return base.InnerGetMergeId().Append(Index);
        }

        /// <summary>
        /// Empty override, so the base duplicate check does not run for this type.
        /// </summary>
        protected override void CheckForDuplicateAttributeValues(Func<PropertyMetadata, bool> wasSet)
        {
        }

        /// <summary>
        /// Sealed so that subclasses supply their kind through AbstractExternalAttributeValueKind
        /// only.
        /// </summary>
        public sealed override AbstractAttributeValueKind AbstractAttributeValueKind
        {
            get { return this.AbstractExternalAttributeValueKind; }
        }

        public override AbstractAttribute GetAttribute()
        {
            return Attribute;
        }

        /// <summary>
        /// The reason argument is not read here. The new attribute is registered as a referer
        /// before the previous one drops this object. The Delete call sits outside the equality
        /// check, so passing null deletes this value even when the attribute is already null.
        /// </summary>
        private void SetAttribute(AbstractAttribute value, SetReason reason)
        {
            AbstractAttribute previous = null;
            
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    previous = _attribute;
                    // Captures the old value before the write, so the change can be reverted
                    // through the raw getter and setter.
                    Operations.CreateChangeField(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);

                    _attribute = value;

                    if (_attribute != null)
                    {
                        _attribute.AddReferer(this);
                    }
                    
                    if (previous != null)
                    {
                        previous.RemoveReferer(this);
                    }


                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // A value with no attribute does not survive; this is how reference replacement and
            // merge remove it.
            if (value == null)
            {
                Delete();
            }
        }

        public override PropertyDescriptor GetAttributePropertyDescriptor()
        {
            return AttributePropertyDescriptor;
        }

        public override PropertyMetadata GetAttributePropertyMetadata()
        {
            return AttributePropertyMetadata;
        }

        public AbstractAttribute Attribute
        {
            get
            {
                return _attribute;
            }
            protected set
            { 
                SetAttribute(value, SetReason.PropertyChanged);                
            }
        }

        #endregion // AttributePropertyDescriptor

        #region IndexPropertyDescriptor


        /// <summary>
        /// Does nothing when the value is unchanged, so no change record and no update event are
        /// produced.
        /// </summary>
        private void SetIndex(int value, SetReason reason)
        {            
            if (_index != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _indexGetter, _indexSetter, IndexPropertyDescriptor.PropertyCSharpType);

                    _index = value;

                    OnPropertyUpdate(IndexPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }
            protected set
            { 
                SetIndex(value, SetReason.PropertyChanged);                
            }
        }
        #endregion // IndexPropertyDescriptor

        /// <summary>
        /// Base descriptors followed by Attribute and Index, built into an array on first access
        /// and then reused by this instance. The Metadata collection is not part of this list.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null) {
                    properties = base.Properties.Concat(new PropertyDescriptor[] { AttributePropertyDescriptor, IndexPropertyDescriptor }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's two names first and falls back to the base lookup for anything else.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributePropertyDescriptor.Name)
            {
                return AttributePropertyDescriptor;
            }
            if (name == IndexPropertyDescriptor.Name)
            {
                return IndexPropertyDescriptor;
            }
                   
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds the mandatory-value check for Attribute to the base checks.
        /// </summary>
        protected override void ValidateProperties(ActionWithMessages addMessage)
        {
            base.ValidateProperties(addMessage);
            {
                AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
            }
        }

        #endregion // External Attribute Value Accessors by Descriptor

        #region Child collection AbstractMetadata Metadata



        /// <summary>
        /// SimpleRecordRefererUtils builds the name from the attribute, the index and this object's
        /// kind.
        /// </summary>
        public override string DisplayName
        {
            get { return SimpleRecordRefererUtils.GetName(Attribute, Index, AbstractObjectKind); }
        }


        /// <summary>
        /// Gets the collection containing all Metadata.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata { get { return _metadata; } private set { if (_metadata != value) { Operations.CreateChangeField(this, _metadataGetter, _metadataSetter); _metadata = value; }}}

        /// <summary>
        /// Reorders local Metadata to follow the foreign object's order, unless the match skips
        /// that collection. A ChildMoved event is raised only when MergeOrderWith reports that the
        /// order changed.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The cast assumes the matched foreign object is of this same type.
            AbstractExternalAttributeValue other = (AbstractExternalAttributeValue)Match.ForeignObject;

            if (!Match.SkipProperty(MetadataCollectionMetadata.Index))
            {
                if (this.Metadata != null && this.Metadata.MergeOrderWith(other.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
                }
            }
        }

        /// <summary>
        /// A Metadata child must be an AbstractMetadataKind and its kind must also allow this
        /// object as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }
        /// <summary>
        /// Returns the field itself, which may still be the shared empty sequence.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }
                
        /// <summary>
        /// Sets up the Metadata sequence before loaded children arrive. Any items already present
        /// must all come from the system structure, and they are kept ahead of the loaded ones. For
        /// example, capacity 3 with 2 existing items gives a sequence sized 5 that holds the 2
        /// items first.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                #region Initialization of Child Collection Elements
                // With the feature off, the current sequence must be read-only. With it on, it may
                // also be writable when this collection index may contain system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                #endregion // Initialization of Child Collection Elements

                if (Collections.IsEmpty(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);                    
                }
                else
                {
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                    ISSSequence<AbstractMetadata> old = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + old.Count);
                    _metadata.AddAll(old);
                }
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return Collections.IsEmpty(this.Metadata);
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false) ;
        private static readonly Func<AbstractExternalAttributeValue, ISSSequence<AbstractMetadata>> _metadataGetter = (AbstractExternalAttributeValue obj) => obj._metadata;
                            
        private static readonly Action<AbstractExternalAttributeValue, ISSSequence<AbstractMetadata>> _metadataSetter = (AbstractExternalAttributeValue obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

        #region Adding

        /// <summary>
        /// Inside the scope-cache change, Collections.Initialize gives the field a writable
        /// sequence. Assigning it through the Metadata setter records the swap as a change. Add
        /// must succeed, or AndCheckResult fails. The after-add hook runs before the ChildCreated
        /// event.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, delegate
            {
                this.Metadata = Collections.Initialize(this.Metadata, this, MetadataCollectionMetadata, default(int?));
                ((this.Metadata) as C5.IList<AbstractMetadata>).Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);

            #region Notifications

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null);

            #endregion
        }
        #endregion // Adding


        #region Deleting

        /// <summary>
        /// The position is looked up before removal, because it is passed to OnAfterChildRemoved
        /// after the ChildDeleted event. IndexOf must find the child, or AndCheckResult fails.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = ((this.Metadata) as C5.IList<AbstractMetadata>).IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, delegate
            {
                ((this.Metadata) as C5.IList<AbstractMetadata>).RemoveAt(indexInParent);
            });

            #region Notifications

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null);

            #endregion
            

            OnAfterChildRemoved(child, indexInParent);
        }

        #endregion // Deleting


        #region Updating

        /// <summary>
        /// Passes a child's change up as a ChildUpdated event on the Metadata collection, carrying
        /// the original change details, and then runs the after-update hook.
        /// </summary>
        void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        #endregion // Updating

        /// <summary>
        /// Every AbstractMetadata child lives in the single Metadata collection, so the child
        /// argument does not change the answer.
        /// </summary>
        CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        { 
            return MetadataCollectionMetadata; 
        }

        ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) 
        { 
            return this.Metadata; 
        }

        #endregion // Child collection AbstractMetadata Metadata

        #region Children

        /// <inheritdoc />
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any AbstractMetadataKind maps to the Metadata collection; other kinds are left to
            // the base class.
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion // Children

        #region External Attribute Value Serialization, Resolution and Replacement Methods

        /// <summary>
        /// Writes attribute, index and metadata after the base data, each only when the writer asks
        /// for it; the order matches the deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }            
            if (writer.ShouldSerialize(IndexPropertyMetadata))
            {
                writer.Write(_index);
            }            
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            }
        }        

        /// <summary>
        /// Assigns the fields directly, so loading registers no referer, records no change and
        /// raises no events.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) 
        {
            base.LoadPropertyAttributes(loader);

            _attribute = loader.LoadReference<AbstractAttribute>(this, AttributePropertyMetadata);

            _index = loader.GetInteger(IndexPropertyMetadata);
        }       

        /// <summary>
        /// Attribute is saved as a reference and Index as a plain attribute, each only when the
        /// saver asks for it.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver) 
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
            {
                saver.SaveReference(this,AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
            }
            if (saver.ShouldSave(this, IndexPropertyMetadata))
            {
                saver.AddAttribute(IndexPropertyMetadata, _index);
            }
        }

        /// <summary>
        /// Metadata children are loaded only when the loader asks for that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if(loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }        

        /// <summary>
        /// Passes the current count so the saver knows how many children to write.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
            }
        }

        /// <summary>
        /// Acts only when the replaced object is the current attribute. If newObject is not an
        /// AbstractAttribute, the cast yields null, and SetAttribute then deletes this value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_attribute != null && (object)previousObject == _attribute)
            {
                AbstractAttribute newAttribValue = newObject as AbstractAttribute;
                SetAttribute(newAttribValue , SetReason.ReferenceReplaced);                
            }
        }

        /// <summary>
        /// Requires change tracking to be off, because the field is cleared directly. Nothing is
        /// recorded, the referer list is not updated, no event is raised and the object is not
        /// deleted.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            OwnerESpace.TrackChanges.MustBeFalse();

            if (_attribute != null && (object)previousObject == _attribute)
            {
                _attribute = null;
            }
        }

        /// <summary>
        /// Yields the base references first and then the attribute when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects 
        { 
            get { 
                
                foreach (AbstractObject res in base.ReferedObjects)
                { 
                    yield return res; 
                }
                if (_attribute != null) 
                { 
                    yield return _attribute;
                }
            } 
        }
        #endregion // External Attribute Value Serialization, Resolution and Replacement Methods

        #region Merge support
        /// <summary>
        /// Raises one property-update event for each of this class's properties that wasSet reports
        /// as written by the merge.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }

            if (wasSet(IndexPropertyMetadata))
            {
                OnPropertyUpdate(IndexPropertyMetadata);
            }

        }

        /// <summary>
        /// Takes Attribute and Index from the matched foreign object unless the match skips them,
        /// in which case the skipped property is added to skippedProperties.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            AbstractExternalAttributeValue other = (AbstractExternalAttributeValue)Match.ForeignObject;

            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                AbstractAttribute foreignAttributeValue = other.Attribute;
                // Maps the foreign attribute to its local counterpart in the match tree. A foreign
                // null stays null.
                AbstractAttribute localAttributeValue = foreignAttributeValue == null ? null : (AbstractAttribute)MatchTree.ForeignToLocal(foreignAttributeValue);

                // A zombie counterpart counts as missing. The null that results makes SetAttribute
                // delete this value.
                if (localAttributeValue != null && localAttributeValue.IsZombie)
                    localAttributeValue = null;

                SetAttribute(localAttributeValue, SetReason.Merge);
            }

            if (Match.SkipProperty(IndexPropertyMetadata))
            {
                skippedProperties.Add(IndexPropertyMetadata);
            }
            else
            {
                SetIndex(other.Index, SetReason.Merge);
            }

        }

        #endregion

        /// <summary>
        /// After import or merge, a value left without an attribute deletes itself and returns
        /// early, so coercion never runs on a deleted object. Otherwise the Attribute value is
        /// coerced while the previous value is kept.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata,bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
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
            }
        }

        #region Overrides of AbstractAttributeValue

        /// <summary>
        /// Built on first access and then shared by all instances: Attribute, Index, and a wrapper
        /// that exposes the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        AttributePropertyDescriptor,
                        IndexPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.Index, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// The lock on the type keeps concurrent first reads from building the shared list twice.
        /// The list is inheritedProperties, which starts empty here, followed by the specific
        /// descriptors, and is then reordered by CustomizePropertiesOrder.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock(typeof(AbstractExternalAttributeValue))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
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

        /// <summary>
        /// Reports the ElementsMetadata feature once when any Metadata child's kind has no feature
        /// or a feature other than ElementsMetadata. An empty collection reports nothing, and
        /// several matching children still produce a single report.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        #endregion

        /// <summary>
        /// Adds no entries of its own. AddEntries only defers to the base class, and Owner casts
        /// the stored owner back to this type.
        /// </summary>
        protected class AbstractExternalAttributeValueScopeCache : AbstractAttributeValueScopeCache
        {
            private AbstractExternalAttributeValue Owner { get { return (AbstractExternalAttributeValue)owner; } }

            public AbstractExternalAttributeValueScopeCache(AbstractExternalAttributeValue owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for this type. Owner casts OwnerObject back to
        /// AbstractExternalAttributeValue, and the constructor passes everything to the base.
        /// </summary>
        protected class AbstractExternalAttributeValueScopeEntry : AbstractAttributeValueScopeEntry
        {
            private AbstractExternalAttributeValue Owner { get { return ((AbstractExternalAttributeValue)OwnerObject); } }

            public AbstractExternalAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, AbstractExternalAttributeValue owner) : base(parent, context, owner)
            {
            }
        }
    }
}
