/*
 * Models one attribute value inside a static record: a reference to an entity attribute plus an
 * ordered collection of metadata children, wired into the model's undo, merge, serialization,
 * property-grid and scope code. Edits of the attribute go through SetAttribute, which records the
 * field change, keeps the referenced attribute's referer list in step and deletes this object once
 * the reference is null. The constructor, merge, reference replacement and import refresh all
 * reach that rule. At edit time, metadata children are added and removed through the IParent
 * members, which reassign the sequence via Collections.Initialize and raise collection
 * notifications afterwards. The nested Kind builds bare instances from an object key for load and
 * merge, and only allows a StaticRecord parent.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model;
    using BridaNia.Model.Data;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Commands;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.CopyPaste;
    using ServiceStudio.DragDrop;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.API;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using static ServiceStudio.Undo.Operations;
    using ServiceStudio.Verify;
    using ServiceStudio.WeakReferences;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Message: StaticRecordAttributeValue
    /// Class: StaticRecordAttributeValue
    /// Parent: StaticRecord
    /// </summary>
    public sealed partial class StaticRecordAttributeValue : AbstractStaticRecordAttributeValue, BridaNia.Model.Data.IRecordAttributeValue, global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Referenced entity attribute. Edits go through SetAttribute so undo, referer lists and
        /// self-deletion on null stay consistent; load, undo deserialization and CleanupReferences
        /// assign it directly.
        /// </summary>
        private EntityAttribute _attribute;
        /// <summary>
        /// Starts as an empty sequence rather than null, so reads such as Count, IsEmpty and Any
        /// need no null check. Load or the first AddChild replaces it with a sized sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Per-instance cache of the base properties plus Attribute, built on the first read of
        /// Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These static lists are shared by every instance and filled lazily. specificProperties is
        /// built by SpecificPropertyCollection; the other two are built by PropertyCollection under
        /// a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region IRecordAttributeValue

        /// <summary>
        /// The explicit interface members map the IRecordAttributeValue view onto this class's own
        /// members and return interface types rather than the concrete model types.
        /// </summary>
        IEntityAttribute IRecordAttributeValue.Attribute => this.Attribute;
        IEnumerable<string> IRecordAttributeValue.TextResourcesIds => GetTextResourcesIds();
        IExpression IRecordAttributeValue.Value => this.Value;

        void IRecordAttributeValue.SetValue(string value)
            => SetValue(value);

        /// <summary>
        /// The lambda rereads this.Metadata on each access. The wrapper therefore follows later
        /// reassignments of the sequence, such as the one in AddChild, instead of keeping the
        /// sequence that existed when the wrapper was made.
        /// </summary>
        ISequence<IMetadata> IRecordAttributeValue.Metadata =>
            new SequenceOfModelObjects<IMetadata, AbstractMetadata>(
                () => this.Metadata, c => c);

        /// <summary>
        /// A missing text resources container yields an empty enumeration rather than null.
        /// </summary>
        IEnumerable<ITextResource> IRecordAttributeValue.TextResources
            => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

        T IRecordAttributeValue.CreateMetadata<T>(string name, string managedBy)
            => ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Converts the culture value to a CultureInfo before delegating to the class's own
        /// translation method.
        /// </summary>
        void IRecordAttributeValue.CreateOrUpdateTranslation(Culture culture, string id, string value)
            => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);

        void IRecordAttributeValue.SetTranslationBehavior(string id, TranslationBehavior behavior)
            => CreateOrUpdateTranslationBehavior(id, behavior);

        #endregion

        #region IRecordAttributeValueSignature

        IEntityAttributeSignature IRecordAttributeValueSignature.Attribute => this.Attribute;
        IExpression IRecordAttributeValueSignature.Value => this.Value;

        #endregion

        /// <summary>
        /// Returns the singleton of the nested Kind, which supplies the tag name, allowed parent
        /// and instance creation for this class.
        /// </summary>
        public sealed override AbstractStaticRecordAttributeValueKind AbstractStaticRecordAttributeValueKind => AbstractStaticRecordAttributeValueKind<Kind>.Instance;
        /// <summary>
        /// Central setter for the attribute reference. When the value differs, it runs under the
        /// write lock: it records the field change before assigning, so the getter delegate still
        /// sees the previous attribute, then updates both referer lists and raises the property
        /// update.
        /// </summary>
        private void SetAttribute(EntityAttribute value, SetReason reason)
        {
            if (_attribute != value)
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _attribute;
                    Operations.CreateChangeField<StaticRecordAttributeValue, EntityAttribute>(this, _attributeGetter, _attributeSetter, AttributePropertyDescriptor.PropertyCSharpType);
                    _attribute = value;
                    // Registers this object on the new attribute and unregisters it from the old
                    // one, so each attribute's referer list matches what this object points to. A
                    // null on either side is skipped.
                    if (_attribute != null)
                    {
                        _attribute.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(AttributePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // This check sits outside the change test and runs after the lock is released. A null
            // value deletes this object whether it was just set or was already null. Example: a
            // merge that maps the foreign attribute to a zombie passes null here, and the local
            // value is removed.
            if (value == null)
            {
                Delete();
            }

        }

        ///<summary>
        ///The attribute
        ///</summary>
        public EntityAttribute
        Attribute /*Reference*/
        {
            get
            {
                return _attribute;
            }
            set
            {
                SetAttribute(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Uses the attribute's name as seen from this object when an attribute is set, and the
        /// base display name otherwise. This matches PropertiesThatAffectDisplayName, which lists
        /// only Attribute.
        /// </summary>
        public sealed override string DisplayName
        {
            get
            {
                if (Attribute != null)
                {
                    return Attribute.GetDisplayNameUsedInReference(this);
                }
                else
                {
                    return base.DisplayName;
                }
            }
        }

        /// <summary>
        /// Returns the Parent or null if the object doesn't have a parent
        /// </summary>
        public new StaticRecord Parent
        {
            // The cast throws if the parent is not a StaticRecord; Kind.IsAllowedInKind limits the
            // allowed parent kind to StaticRecord.
            get
            {
                return (StaticRecord)base.GetParent();
            }
        }


        /// <summary>
        /// Double dispatch: the action receives the typed parent together with this object.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
            => action.Execute(Parent, this);

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) => visitor.Visit(this);
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

        public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
        {
            get
            {
                yield return AttributePropertyDescriptor;
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance and turned into an array with ToArray, so later reads
                // return the same array without rerunning the base enumeration.
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        AttributePropertyDescriptor,
                    }).ToArray();

                return properties;
            }
        }

        /// <summary>
        /// Resolves the Attribute name locally and passes every other name to the base class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == AttributePropertyDescriptor.Name)
                return AttributePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Runs the base checks first, then the attribute descriptor's mandatory check, so messages
        /// are added in that order.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            AttributePropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        /// <summary>
        /// Iterator. Only a request for IIntermediateObject yields the Metadata collection. Any
        /// other type yields nothing after going through
        /// CheckIfTypeIsInTypesForESpaceElementSelector, and because this is an iterator, that
        /// check runs only when the result is enumerated, not when the method is called.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Gives the same answer as GetCollectionsThatMayHaveChildrenOfType, with the same deferred
        /// check for other types.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            // Records an undo field change only when the sequence object actually differs. An
            // AddChild whose Collections.Initialize call returns the same sequence therefore
            // records no field change.
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField<StaticRecordAttributeValue, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// After the base merge, reorders the local metadata to follow the foreign object's order
        /// unless the match skips the Metadata collection. A ChildMoved notification is raised only
        /// when MergeOrderWith reports a change.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            StaticRecordAttributeValue foreignObj = (StaticRecordAttributeValue)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) &&
                Metadata != null && Metadata.MergeOrderWith(foreignObj.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        /// <summary>
        /// Lists the text resources, metadata and value collections, in that order.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections { get
        {
            yield return StaticRecordAttributeValue.TextResourcesCollectionMetadata;
            yield return MetadataCollectionMetadata;
            yield return AbstractStaticRecordAttributeValue.ValueCollectionMetadata;

        }}

        /// <summary>
        /// For Metadata, a child kind is accepted only if it is a metadata kind and that kind
        /// allows this object as its parent. Other collections are decided by the base class.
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
        /// Returns the raw field, which is still the empty sequence until a child is added or
        /// loaded.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return this._metadata;
            }

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares Metadata to receive a load of the given capacity. The debug checks expect the
        /// field to still be read-only here, or, with the feature flag on, allow a collection index
        /// that may contain system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                }
                // With nothing present, a fresh sequence of exactly the load capacity is made.
                // Otherwise every existing item must come from the system structure, and those
                // items are copied to the front of a larger sequence. Example: 2 system items and
                // capacity 3 give a sequence sized 5, whose first two entries are the system
                // items.
                if (_metadata.IsEmpty())
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                }
                else
                {
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> oldCollection = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                    _metadata.AddAll(oldCollection);
                }
                // The early return keeps the base class from handling Metadata as well.
                return;
            }

            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                return this.Metadata.IsEmpty();
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }


        /// <summary>
        /// The change runs inside DoModelChangeAffectingScopeCaches: Metadata is passed through
        /// Collections.Initialize and stored back via the private setter, then the child is added
        /// and the add result is checked. The child-added hook and the collection notification fire
        /// only after that block completes.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is read before removal because it is both the RemoveAt target and the former
        /// position reported to OnAfterChildRemoved. The collection notification is raised before
        /// the child-removed hook.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () => Metadata.RemoveAt(indexInParent));

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// A change inside any metadata child is reported upward as a ChildUpdated on Metadata
        /// before the child-level hook runs.
        /// </summary>
        void global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the single Metadata collection, so the answer does not
        /// depend on which child is passed.
        /// </summary>
        CollectionMetadata global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> global::ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Maps any metadata kind to Metadata; other kinds are resolved by the base class.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        #pragma warning disable
        /// <summary>
        /// These static delegates let Operations.CreateChangeField read and restore the private
        /// field. The setter writes the field directly, bypassing SetAttribute and its referer
        /// updates.
        /// </summary>
        private static Func<StaticRecordAttributeValue, EntityAttribute> _attributeGetter = (obj) => obj._attribute;
        private static Action<StaticRecordAttributeValue, EntityAttribute> _attributeSetter = (obj, val) => { obj._attribute = val; };
        /// <summary>
        /// Describes Attribute as a visible, managed property persisted under the same name.
        /// Serializers, merge and the descriptor identify the property by this instance.
        /// </summary>
        public static readonly PropertyMetadata AttributePropertyMetadata = new PropertyMetadata(
                "Attribute", // name
                "Attribute", // persistentName
                true, // visible
                string.Empty, // visibilityExpression
                true, // isManaged
                false, // mayBecomeUnsupportedByImport
                false, // mayBecomeUnsupportedByExport
                false, // mayContainAdaptedModels
                false, // automaticComputation
                false, // copyPasteAffectedByRename
                false, // loadResponsible
                false, // mergeResponsible
                false, // copyPasteResponsible
                false, // dataSetEditableByDefault
                false, // onlyEditableByPlugins
                false, // affectsModificationInfo
                false, // usesServicesDirectory
                false,
                null); // priorityRange

        /// <summary>
        /// Delegate pair used by the Metadata private setter when it records a change of the
        /// sequence field.
        /// </summary>
        private static Func<StaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataGetter = (obj) => obj._metadata;
        private static Action<StaticRecordAttributeValue, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => { obj._metadata = val; };
        /// <summary>
        /// Describes the Metadata collection: its children are AbstractMetadataKind objects, it
        /// takes part in merge and it allows adding children.
        /// </summary>
        public static readonly CollectionMetadata
            MetadataCollectionMetadata = new CollectionMetadata(
                CollectionIndex.Metadata,
                null,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false, // loadResponsible
                true, // mergeResponsible
                false, // copyPasteResponsible
                false, // importResponsible
                true, //canAddChildren
                false, //eqResponsible
                false, // isHostMetadataCollection
                false, // affectsModificationInfo
                false, // isFromSystemComponent
                false);

        #pragma warning restore

        /// <summary>
        /// Exposes Attribute as a read-only reference property that affects modification info and
        /// other properties. Its accessors go through the Attribute property, so a write through
        /// the descriptor still runs SetAttribute.
        /// </summary>
        public static readonly AbstractAttributeValueAttributePropertyDescriptor<
                StaticRecordAttributeValue
                ,EntityAttribute
                >
             AttributePropertyDescriptor = new AbstractAttributeValueAttributePropertyDescriptor<
                StaticRecordAttributeValue
                ,EntityAttribute
                >(
                    // StaticRecordAttributeValue implements AbstractStaticRecordAttributeValue
                    (new PropertyDescriptorInfo(
                        BridaNia.MetaModel.Enumerations.PropertyType.Reference,
                        "Attribute", // name
                        "Attribute", // displayName
                        null, // defaultValue
                        null, // helpValue
                        false, //canReset
                        false, // isInlineEditable
                        false, // toolTipOnLineEditableValue
                        true, // isReadOnly
                        true, // affectsModificationInfo
                        false, // hasVisibleValue
                        true, // affectsOtherProperties
                        delegate(ServiceStudio.Model.Interfaces.IObject obj)
                        {
                            return null;
                        }
                        ,
                        null) // modelFeature
                    ), // info (PropertyDescriptorInfo)
                    (StaticRecordAttributeValue o) => { return AttributePropertyMetadata; },
                    (obj) => obj.Attribute,
                    (obj, val) => obj.Attribute = val
                );

        /// <summary>
        /// Typed convenience overload that forwards to the IParent constructor.
        /// </summary>
        public StaticRecordAttributeValue(StaticRecord parent, EntityAttribute attribute)
        : this((global::ServiceStudio.Model.Interfaces.IParent<StaticRecordAttributeValue>) parent, attribute)
        {
        }

        /// <summary>
        /// Sets the attribute under the write lock so the object is complete before OnAfterInit
        /// runs. A null attribute makes SetAttribute delete the object right after it is created.
        /// </summary>
        public StaticRecordAttributeValue(global::ServiceStudio.Model.Interfaces.IParent<StaticRecordAttributeValue> parent, EntityAttribute attribute) : base(parent.AsAbstractObject)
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
        /// Bare instance used by Kind for load and merge. The attribute is filled in later by
        /// LoadPropertyAttributes or MergeRegularProperties, and the children by loading or
        /// merging.
        /// </summary>
        private StaticRecordAttributeValue(ObjectKey key) : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Restores state from an undo stream in the same order that Serialize writes it: attribute
        /// first, then metadata. A null metadata read is replaced by the empty sequence so the
        /// field stays non-null.
        /// </summary>
        public StaticRecordAttributeValue(IUndoDeserializer reader) : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _attribute);
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Each part is written only when the writer asks for that property or collection,
        /// attribute before metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(AttributePropertyMetadata))
            {
                writer.Write(_attribute);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(this.Metadata);
            }
        }

        /// <summary>
        /// Assigns the field directly instead of calling SetAttribute. Loading therefore records no
        /// undo change, does not touch the attribute's referer list here, and does not delete the
        /// object when the reference loads as null.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _attribute = loader.LoadReference<EntityAttribute>(this, AttributePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, AttributePropertyMetadata))
                saver.SaveReference(this, AttributePropertyMetadata, null, _attribute == null ? null : _attribute);
        }

        /// <summary>
        /// Loads the metadata children after the base class's children, and only when the loader
        /// accepts that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <summary>
        /// Saves the metadata children with the current Count, after the base class's children.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        /// <summary>
        /// Acts only when the object being replaced is the current attribute. The as cast turns a
        /// replacement that is not an EntityAttribute into null, and SetAttribute then deletes this
        /// value.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if ((_attribute != null) && (previousObject == _attribute))
            {
                var newEntityAttribute = newObject as EntityAttribute;
                SetAttribute(newEntityAttribute, SetReason.ReferenceReplaced);
            }

        }

        /// <summary>
        /// Clears the field with no undo record, referer update or deletion. The assertion requires
        /// change tracking to be off when this runs.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_attribute != null)
            {
                if (previousObject == _attribute)
                {
                    _attribute = null;
                }
            }
        }

        /// <summary>
        /// Yields the base references first, then the attribute when one is set; a null attribute
        /// adds nothing.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var obj in base.ReferedObjects) yield return obj;
                if (_attribute != null)
                {
                    yield return _attribute;
                }
            }
        }

        /// <summary>
        /// Raises the Attribute property event after a merge only if the merge set that property.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(AttributePropertyMetadata))
            {
                OnPropertyUpdate(AttributePropertyMetadata);
            }
        }

        /// <summary>
        /// If the match skips Attribute, the property is recorded in skippedProperties. Otherwise
        /// the foreign attribute is mapped to its local counterpart, and a null result or a zombie
        /// local attribute becomes null, which makes SetAttribute delete this value. Example: the
        /// foreign value points to attribute X and the local match of X is a zombie, so the local
        /// value is removed.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObj = (StaticRecordAttributeValue)Match.ForeignObject;

            if (Match.SkipProperty(AttributePropertyMetadata))
            {
                skippedProperties.Add(AttributePropertyMetadata);
            }
            else
            {
                EntityAttribute foreignAttributeValue = foreignObj.Attribute;
                EntityAttribute attributeValueMatch = foreignAttributeValue == null ? null : (EntityAttribute)MatchTree.ForeignToLocal(foreignAttributeValue);
                if (attributeValueMatch != null && attributeValueMatch.IsZombie)
                {
                     attributeValueMatch = null;
                }
                SetAttribute(attributeValueMatch, SetReason.Merge);
            }
        }

        /// <summary>
        /// Scope entries and the top-level scope cache use the private nested types at the end of
        /// the class.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            => new StaticRecordAttributeValueScopeEntry(parent, context, this);

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
            => new StaticRecordAttributeValueScopeCache(this);

        #region ImportSupport
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // If, by the end of an import, this attribute is null
            // then there isn't a corresponding attribute in the referenced entity and we delete it
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                 && this.Attribute == null)
            {
                    this.Delete();
                    return;
            }

            // Reached only when the attribute is still set, so the coercion runs only on imported
            // or merged values that survived the deletion above.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                AttributePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Built once on first read, without a lock. It holds Attribute and a wrapper that exposes
        /// the Metadata children as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new List<IPropertyDescriptor> {
                AttributePropertyDescriptor,
                new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata"),
            });

        /// <summary>
        /// Built once under a lock on the type and shared by all instances: the inherited Value
        /// descriptor first, then this class's specific descriptors, then CustomizePropertiesOrder
        /// may reorder the list. Example: Value, Attribute, Metadata before customization.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(StaticRecordAttributeValue))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> {
                            AbstractStaticRecordAttributeValue.ValuePropertyDescriptor,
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

        #endregion

        #region ModelFeatures

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        #endregion

        #region IAbstractAttributeValue

        /// <summary>
        /// Needed to cast the Abstract Attribute Value to Attribute Value programatically
        /// </summary>
        /// <returns></returns>
        public override AbstractAttribute GetAttribute()
        {
            // Returns the concrete attribute typed as AbstractAttribute; the result is null when
            // no attribute is set.
            return this.Attribute;
        }

        public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetAttributePropertyDescriptor()
        {
            return AttributePropertyDescriptor;
        }

        public override PropertyMetadata GetAttributePropertyMetadata()
        {
            return AttributePropertyMetadata;
        }

        /// <summary>
        /// Reads the attribute's Length as an integer literal and uses 0 when that yields no value.
        /// </summary>
        public override int TextResourcesMaxLength =>
            Attribute.Length.AsIntegerLiteral() ?? 0;

        #endregion
        /// <summary>
        /// Kind descriptor for this class: tag and display name, exclusion from auto docs, the
        /// TRules software unit class, and creation through the key constructor for both load and
        /// merge.
        /// </summary>
        public sealed class Kind : AbstractStaticRecordAttributeValueKind<Kind>
        {
            public override string TagName { get { return "StaticRecordAttributeValue"; } }
            public override string DisplayName { get { return "StaticRecordAttributeValue"; } }
            public override bool ExcludeFromAutoDoc { get { return true; } }
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new StaticRecordAttributeValue(key);
            }
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new StaticRecordAttributeValue(key);
            }
            /// <summary>
            /// Requires both the base rule and that the parent kind is the StaticRecord kind
            /// singleton, compared by reference.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return this.BaseIsAllowedInKind(parentKind) &&
                       ReferenceEquals(parentKind, AbstractReferenceableStaticRecordKind<StaticRecord.Kind>.Instance);
            }

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.TRules; } }

            /// <summary>
            /// Yields Value first, then Attribute, each paired with its persistence metadata.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStaticRecordAttributeValue.ValuePropertyDescriptor, AbstractStaticRecordAttributeValue.ValuePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(StaticRecordAttributeValue.AttributePropertyDescriptor, StaticRecordAttributeValue.AttributePropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            /// <summary>
            /// Metadata is the only child collection declared at kind level; ChildCollections on
            /// the instance also lists text resources and value.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }

        #region Conversions

        /// <summary>
        /// Declares the source and target kinds for converting this value into a
        /// ReferenceStaticRecordAttributeValue.
        /// </summary>
        public sealed class FromStaticRecordAttributeValueToReferenceStaticRecordAttributeValueConversion : FromReferenceableElementToReferenceElementConversion<FromStaticRecordAttributeValueToReferenceStaticRecordAttributeValueConversion>
        {
            public override AbstractObjectKind SourceKind =>
                AbstractStaticRecordAttributeValueKind<StaticRecordAttributeValue.Kind>.Instance;

            public override AbstractObjectKind TargetKind =>
                AbstractStaticRecordAttributeValueKind<ReferenceStaticRecordAttributeValue.Kind>.Instance;
        }

        #endregion

        #region ScopeElements
        /// <summary>
        /// Top-level scope cache created by CreateTopLevelScopeEntriesCache; it adds no entries
        /// beyond those of the base cache.
        /// </summary>
        private class StaticRecordAttributeValueScopeCache : AbstractStaticRecordAttributeValue.AbstractStaticRecordAttributeValueScopeCache
        {
            private new StaticRecordAttributeValue Owner => (StaticRecordAttributeValue) this.owner;

            public StaticRecordAttributeValueScopeCache(StaticRecordAttributeValue owner) : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry returned by AsScopeEntry; its Owner property narrows OwnerObject to this
        /// class.
        /// </summary>
        private class StaticRecordAttributeValueScopeEntry : AbstractStaticRecordAttributeValue.AbstractStaticRecordAttributeValueScopeEntry
        {
            private new StaticRecordAttributeValue Owner => (StaticRecordAttributeValue) OwnerObject;

            public StaticRecordAttributeValueScopeEntry(ScopeEntry parent, AbstractObject context, StaticRecordAttributeValue owner) : base(parent, context, owner)
            {
            }
        }
        #endregion
    }
}
