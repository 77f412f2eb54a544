/*
 * Defines a model element that owns two child collections: attribute values in an unordered
 * collection and metadata in an ordered sequence. Both fields start as shared empty placeholders.
 * They are replaced by real collections when the first child is added through the explicit IParent
 * implementations, or when a loader calls InitializeCollectionDuringLoad. Child adds and removals
 * run inside OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update and
 * child-added/removed notifications. Binary undo data is read back in the same order Serialize
 * writes it, and XML loading and saving are gated per collection by its CollectionMetadata. The
 * nested Kind describes the element type and builds instances for loading and merging, and a
 * conversion class maps it to the ReferenceSampleRecord kind.
 */
#pragma warning disable 436

namespace ServiceStudio.Model
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml.Serialization;
    using C5;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Common.FeatureManagement;
    using ServiceStudio.Import;
    using ServiceStudio.Merge;
    using ServiceStudio.ModelFeatures;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using static ServiceStudio.Undo.Operations;
    using ServiceStudio.WeakReferences;

    public sealed partial class SampleRecord : AbstractSampleRecord, IParent<AbstractMetadata>, IParent<SampleRecordAttributeValue>
    {
        /// <summary>
        /// Starts as an empty placeholder and is swapped for a real collection owned by this object
        /// on the first add or during load.
        /// </summary>
        private ISSCollection<SampleRecordAttributeValue> _attributeValues = Collections.EmptyCollection<SampleRecordAttributeValue>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// These four accessors are assigned once in the static constructor and passed to
        /// Operations.CreateChangeField by the private property setters.
        /// </summary>
        private static readonly Func<SampleRecord, ISSCollection<SampleRecordAttributeValue>> _attributeValuesGetter;
        private static readonly Func<SampleRecord, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<SampleRecord, ISSCollection<SampleRecordAttributeValue>> _attributeValuesSetter;
        private static readonly Action<SampleRecord, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Each instance serves as the identity of its collection in update notifications,
        /// serialization checks and kind lookups.
        /// </summary>
        public static readonly CollectionMetadata AttributeValuesCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// Built lazily and then shared by every instance of this type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Type-wide cache filled on the first PropertyCollection read, under a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        sealed public override AbstractSampleRecordKind AbstractSampleRecordKind
        {
            get
            {
                // Returns a singleton kind, so kind checks elsewhere can compare by reference.
                return AbstractSampleRecordKind<SampleRecord.Kind>.Instance;
            }
        }

        public AbstractReferenceableEntity Parent
        {
            // The cast relies on Kind.IsAllowedInKind, which accepts only parents whose kind is an
            // AbstractReferenceableEntityKind.
            get { return (AbstractReferenceableEntity)this.GetParent(); }
        }

        sealed public override void Execute(ParentDependentAction action)
        {
            // Passes the parent first and this element second, so the action sees both sides of
            // the relationship.
            action.Execute(this.Parent, this);
        }

        [DebuggerNonUserCode]
        sealed public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        #region Recursive visitor

        [DebuggerNonUserCode]
        sealed protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        sealed protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion


        #region Collections utilities

        /// <summary>
        /// Here Type is the generic parameter, not System.Type, so typeof(Type) is the requested
        /// interface. IIntermediateObject yields both collections, while IObjectWithMetadata and
        /// IReferenceableElement yield only AttributeValues. Any other type yields nothing and is
        /// only passed to the selector check.
        /// </summary>
        [DebuggerNonUserCode]
        sealed public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributeValuesCollectionMetadata;
            }

            else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Returns the same collections, case for case, as the non-direct variant above.
        /// </summary>
        [DebuggerNonUserCode]
        sealed public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributeValuesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return AttributeValuesCollectionMetadata;
            }

            else AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #endregion

        #region Children Collections

        public ISSCollection<SampleRecordAttributeValue> AttributeValues
        {
            get { return _attributeValues; }
            // The setter is private, so only the child-add paths replace the collection.
            private set
            {
                // Same-reference assignments are skipped, so no change is reported when
                // Collections.Initialize returns the existing collection.
                if (_attributeValues != value)
                {
                    // Runs before the assignment, so the call still sees the old collection in the
                    // field.
                    Operations.CreateChangeField(this, _attributeValuesGetter, _attributeValuesSetter);

                    _attributeValues = value;
                }
            }
        }

        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                if (_metadata != value)
                {
                    // Runs before the assignment, as in AttributeValues, so the old sequence is
                    // still in the field.
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);

                    _metadata = value;
                }
            }
        }


        #region Merge Support

        /// <summary>
        /// Only Metadata is an ordered sequence, so it is the only collection reordered here.
        /// AttributeValues has no order to merge.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The match's foreign object is assumed to be a SampleRecord of the other merge side.
            var foreignSampleRecord = (SampleRecord) this.Match.ForeignObject;

            // A ChildMoved update is raised only when the property is not skipped, the sequence
            // exists and MergeOrderWith reports that the order changed.
            if (!this.Match.SkipProperty(CollectionIndex.Metadata) &&
                    (this.Metadata != null) &&
                    this.Metadata.MergeOrderWith(foreignSampleRecord.Metadata))
            {
                this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null);
            }
        }

        #endregion

        #endregion

        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // TextResourcesCollectionMetadata comes from the base, so this list has three
                // entries, whereas Kind.Children lists only this class's two.
                yield return TextResourcesCollectionMetadata;
                yield return AttributeValuesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    // Attribute values accept only the exact SampleRecordAttributeValue kind
                    // instance, compared by reference. Metadata accepts any AbstractMetadataKind.
                    // Both also need the child kind's own IsAllowedIn check.
                    return ReferenceEquals(childKind, AbstractSampleRecordAttributeValueKind<SampleRecordAttributeValue.Kind>.Instance) && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
				
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the raw fields, which may still be the empty placeholders. skipUnloadedObjects
        /// matters only for collections the base handles.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    return _attributeValues;
                case CollectionIndex.Metadata:
                    return _metadata;
				
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    // With the feature off, the field must still be read-only (the placeholder)
                    // when loading starts. With it on, a writable collection is also allowed if
                    // this index may hold system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_attributeValues.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // An empty field gets a fresh collection sized to the requested capacity.
                    if (_attributeValues.IsEmpty())
                    {
                        _attributeValues = Collections.CreateSSCollection<SampleRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // A non-empty field may hold only system-structure children. These are
                        // copied into a new collection enlarged by their count; for example, 2
                        // existing children and capacity 5 give capacity 7.
                        DebugExtensions.MustBeTrue(_attributeValues.All(x => x.FromSystemStructure));

                        var tmp = _attributeValues;
                        _attributeValues = Collections.CreateSSCollection<SampleRecordAttributeValue>(this, AttributeValuesCollectionMetadata, capacity + tmp.Count);
                        _attributeValues.AddAll(tmp);
                    }

                    return;
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    // Same replacement rule as for AttributeValues, applied to the ordered
                    // metadata sequence.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                        var tmp = _metadata;
                        // AddAll appends the existing system children first, so they keep their
                        // order ahead of the loaded ones.
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + tmp.Count);
                        _metadata.AddAll(tmp);
                    }

                    return;

                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.AttributeValues:
                    return this.AttributeValues.IsEmpty();
                case CollectionIndex.Metadata:
                    return this.Metadata.IsEmpty();
                
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }


        #region Children Collections Messaging

        /// <summary>
        /// Collections.Initialize goes through the private setter, so replacing the placeholder is
        /// reported as a field change. AndCheckResult then verifies that the add succeeded.
        /// </summary>
        void IParent<SampleRecordAttributeValue>.AddChild(SampleRecordAttributeValue child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                AttributeValues = Collections.Initialize(AttributeValues, this, AttributeValuesCollectionMetadata);
                AttributeValues.Add(child).AndCheckResult();

                
            });

            // Notifications are raised after the scope-cache wrapper has finished, so listeners
            // see the child already in the collection.
            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<SampleRecordAttributeValue>.RemoveChild(SampleRecordAttributeValue child)
        {
            // The attribute values collection is unordered, so removal reports no position and
            // uses -1.
            const int indexInParent = -1;

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                AttributeValues.Remove(child).AndCheckResult();

                
            });

            // For removal, the collection update is raised before OnAfterChildRemoved, the reverse
            // of the add order.
            this.OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards the child's change as a collection update carrying the original change
        /// metadata, owner and tracking flag, then notifies about the child.
        /// </summary>
        void IParent<SampleRecordAttributeValue>.OnChildUpdate(SampleRecordAttributeValue child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(AttributeValuesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<SampleRecordAttributeValue>.GetChildCollectionMetadata(SampleRecordAttributeValue child)
        {
            return AttributeValuesCollectionMetadata;
        }

        ISSCollection<SampleRecordAttributeValue> IParent<SampleRecordAttributeValue>.GetChildCollection(SampleRecordAttributeValue child)
        {
            return AttributeValues;
        }
        /// <summary>
        /// Same flow as the attribute-value add, applied to the metadata sequence.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();

                
            });

            this.OnAfterChildAdded(child);
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is looked up before removal because it is used both for RemoveAt and for
            // OnAfterChildRemoved. After removal the child could no longer be found.
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();

            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                this.Metadata.RemoveAt(indexInParent);

                
            });

            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            this.OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            this.OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            this.OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        #endregion

        /// <summary>
        /// Mirrors AcceptsKindInCollection: a reference match selects attribute values, any
        /// metadata kind selects Metadata, and any other kind goes to the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, AbstractSampleRecordAttributeValueKind<SampleRecordAttributeValue.Kind>.Instance))
                return AttributeValuesCollectionMetadata;
            else if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            else return base.GetChildCollectionMetadataForKind(kind);
        }

        static SampleRecord()
        {
			// The getters and setters read and write the backing fields directly, bypassing the
			// change-reporting property setters.
			_attributeValuesGetter =
				obj => obj._attributeValues;
			_attributeValuesSetter =
				(obj, val) => obj._attributeValues = val;
			
			_metadataGetter =
				obj => obj._metadata;
			_metadataSetter =
				(obj, val) => obj._metadata = val;
			
			// The two metadata objects differ in a few flags and in the child kind type: the exact
			// value kind here, and the abstract metadata kind below.
			AttributeValuesCollectionMetadata = new CollectionMetadata(
				CollectionIndex.AttributeValues,
				null,
				false, false, false, false, false, false, false,
				null, "All",
				false, typeof(SampleRecordAttributeValue.Kind),
				false, false, false, false, false, false, false, false, false, false);
			
			MetadataCollectionMetadata = new CollectionMetadata(
				CollectionIndex.Metadata,
				null,
				false, false, true, false, false, false, false,
				null, "All",
				false, typeof(AbstractMetadataKind),
				false, true, false, false, true, false, false, false, false, false);
        }

        /// <summary>
        /// The cast requires the entity to implement IParent&lt;SampleRecord&gt;, otherwise it
        /// throws.
        /// </summary>
        public SampleRecord(AbstractReferenceableEntity parent)
            : this((IParent<SampleRecord>)parent)
        {
        }

        /// <summary>
        /// The fields are reset to placeholders before OnAfterInit, so initialization never sees a
        /// null collection.
        /// </summary>
        public SampleRecord(IParent<SampleRecord> parent) : base(parent.AsAbstractObject)
        {
            _attributeValues = Collections.EmptyCollection<SampleRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // OnAfterInit runs under the write lock, and the finally block releases the lock even
            // if it throws.
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by Kind for loading and merging. Unlike the public constructors, it does not run
        /// OnAfterInit.
        /// </summary>
        private SampleRecord(ObjectKey key)
            : base(key)
        {
            _attributeValues = Collections.EmptyCollection<SampleRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads the attribute values and then the metadata, the same order Serialize writes them
        /// after the base data.
        /// </summary>
        public SampleRecord(IUndoDeserializer reader)
            : base(reader)
        {
            _attributeValues = Collections.EmptyCollection<SampleRecordAttributeValue>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();

			reader.Read(out _attributeValues);
	        // A null read result falls back to the empty placeholder, keeping the rule that the
	        // fields are never null.
	        if (_attributeValues == null)
	        {
		        _attributeValues = Collections.EmptyCollection<SampleRecordAttributeValue>();
	        }

		    reader.Read(out _metadata);
	        if (_metadata == null)
	        {
		        _metadata = Collections.EmptySequence<AbstractMetadata>();
	        }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            // Each collection is written only if the writer asks for it, in the same order the
            // deserializing constructor reads them.
            if (writer.ShouldSerialize(AttributeValuesCollectionMetadata))
            {
                writer.Write(AttributeValues);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// Base children load first, then each collection is loaded only if the loader accepts its
        /// metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);

            if (loader.ShouldLoad(AttributeValuesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.AttributeValues);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);

            if (saver.ShouldSave(this, AttributeValuesCollectionMetadata))
            {
                // Attribute values are saved sorted by AttributeIndex, so the output order does
                // not depend on the unordered collection. Metadata is saved in sequence order.
                saver.SaveChildren(this, AttributeValuesCollectionMetadata, from o in AttributeValues orderby o.AttributeIndex select o, AttributeValues.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #region Scope Cache

        /// <summary>
        /// Wraps this element for scope lookups under the given parent entry and context.
        /// </summary>
        sealed public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new SampleRecordScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Creates the cache holding this element's top-level scope entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SampleRecordScopeCache(this);
        }

        private class SampleRecordScopeCache : AbstractSampleRecordScopeCache
        {
            private SampleRecord Owner
            {
                get { return (SampleRecord)this.owner; }
            }

            public SampleRecordScopeCache(SampleRecord owner) : base(owner)
            {
            }



            /// <summary>
            /// Adds only the entries the base cache provides.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
				            }

		}

	    private class SampleRecordScopeEntry : AbstractSampleRecordScopeEntry
        {
            private SampleRecord Owner
            {
                get { return (SampleRecord)this.OwnerObject; }
            }

            public SampleRecordScopeEntry(ScopeEntry parent, AbstractObject context, SampleRecord owner) : base(parent, context, owner)
            {
            }


		}

	    #endregion


        /// <summary>
        /// Lists both child collections as wrapped properties, under the same names as the public
        /// properties.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
						{
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.AttributeValues, "AttributeValues"),
							new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
						};
                }

                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock covers the check-then-create of both caches, so concurrent first reads
                // build the shared list only once.
                lock (typeof(SampleRecord))
                {
                    // The inherited list is always empty here, so the combined list holds only the
                    // specific descriptors after reordering.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(this.inheritedProperties);
                        propertyCollection.AddRange(this.SpecificPropertyCollection);
                        // The order is customized once, when the shared list is built, and kept
                        // for later reads.
                        this.CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Records an ElementsMetadata usage when any metadata child's kind has no model
            // feature or a different one. For example, a child whose kind has a null feature
            // triggers the usage, while children all tagged ElementsMetadata do not.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ElementsMetadata, null);
        }

        public override IEnumerable<AbstractAttributeValue> GetAttributeValues()
        {
            // Exposes each attribute value as the abstract type, with no copying or filtering.
            return AttributeValues.Cast<AbstractAttributeValue>();
        }

        /// <summary>
        /// Describes this element type: its tag, display name, which parent kinds it may live
        /// under, its software unit class and its child collections.
        /// </summary>
        public sealed class Kind : AbstractSampleRecordKind<Kind>
        {


            public override string TagName
            {
                get
                {
                    return "SampleRecord";
                }
            }

            public override string DisplayName
            {
                get
                {
                    return "Example Record";
                }
            }

            public override bool ExcludeFromAutoDoc
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Loading and merging both create instances through the private key constructor, so
            /// neither path runs OnAfterInit.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SampleRecord(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SampleRecord(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Besides the base check, the parent kind must be a referenceable-entity kind,
                // which is what the Parent property's cast relies on.
                return
                    BaseIsAllowedInKind(parentKind) &&
                    parentKind is AbstractReferenceableEntityKind;
            }



            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.SampleRecord; }
            }

            #region Properties

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // This kind declares no own properties, only child collections.
                    return Enumerable.Empty<Pair<PropertyDescriptor, PropertyMetadata>>();
                }
            }

            #endregion

            #region Runtime properties

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            #endregion

            #region Children 

            /// <summary>
            /// Lists only this class's two collections, without the text resources that
            /// ChildCollections adds from the base.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return AttributeValuesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }

            #endregion

        }

        /// <summary>
        /// Converts this element to its reference form: SourceKind is this kind and TargetKind is
        /// the ReferenceSampleRecord kind. The rest of the conversion comes from the base class.
        /// </summary>
        public sealed class FromSampleRecordToReferenceSampleRecordConversion : FromReferenceableElementToReferenceElementConversion<FromSampleRecordToReferenceSampleRecordConversion>
        {

            public override AbstractObjectKind SourceKind
            {
                get
                {
                    return AbstractSampleRecordKind<SampleRecord.Kind>.Instance;
                }
            }

            public override AbstractObjectKind TargetKind
            {
                get
                {
                    return AbstractSampleRecordKind<ReferenceSampleRecord.Kind>.Instance;
                }
            }



        }

    }
}
