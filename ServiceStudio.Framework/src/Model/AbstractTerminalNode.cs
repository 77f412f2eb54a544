/*
 * AbstractTerminalNode is an abstract node that owns one ordered child collection of metadata
 * objects and plugs it into binary serialization, XML loading and saving, merge ordering, change
 * tracking and the IFlowNode API. The collection starts as an empty sequence and is replaced by a
 * real one either during load (InitializeCollectionDuringLoad) or on the first AddChild
 * (Collections.Initialize). Replacing the sequence goes through the private Metadata setter, which
 * registers a field change before assigning. The IParent members report every add, remove and
 * child update through OnCollectionUpdate with MetadataCollectionMetadata. Static fields hold the
 * field accessors, the collection description and lazily built property lists shared by all
 * instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using C5;

using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        /// <summary>
        /// This class represents a terminal-node
        /// </summary>
        public abstract partial class AbstractTerminalNode : AbstractNode, BridaNia.Model.IFlowNode, Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// Every constructor assigns an empty sequence again, so this field is never null after
            /// construction.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Static accessor delegates handed to Operations.CreateChangeField so the change
            /// operation can read and write this private field on a given instance.
            /// </summary>
            private static readonly Func<AbstractTerminalNode, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Action<AbstractTerminalNode, ISSSequence<AbstractMetadata>> _metadataSetter;
            /// <summary>
            /// Describes the metadata collection to the binary writer, XML loader and saver, and to
            /// collection-update notifications; built once in the static constructor.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// Property lists are cached per type, not per instance; PropertyCollection builds them
            /// under a lock.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Modeler Properties

            static AbstractTerminalNode()
            {
                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            }

            /// <summary>
            /// The typed constructors only cast the parent to IParent&lt;AbstractNode&gt; and
            /// delegate to the general constructor.
            /// </summary>
            protected AbstractTerminalNode(AbstractEntity parent)
                : this((Interfaces.IParent<AbstractNode>)parent)
            {
            }

            protected AbstractTerminalNode(AbstractFlow parent)
                : this((Interfaces.IParent<AbstractNode>)parent)
            {
            }

            protected AbstractTerminalNode(NRNodes.AbstractWebInteractiveContentNode parent)
                : this((Interfaces.IParent<AbstractNode>)parent)
            {
            }



            protected AbstractTerminalNode(Interfaces.IParent<AbstractNode> parent) : base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                this.EnterWriteLock();
                try
                {
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only constructor: no parent is attached and metadata starts empty.
            /// </summary>
            protected AbstractTerminalNode(ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }


            protected internal AbstractTerminalNode(Interfaces.IParent<AbstractNode> parent, ObjectKey key)
                : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                this.EnterWriteLock();
                try
                {
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the metadata after the base state; a null result is replaced by an empty
            /// sequence so Count and enumeration stay usable.
            /// </summary>
            protected AbstractTerminalNode(Undo.IUndoDeserializer reader) : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            #region Object Overrides

            /// <summary>
            /// Base state is written first, then the metadata, but only when the writer asks for
            /// this collection.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(Metadata);
                }
            }

            #endregion
            #region Loading

            /// <summary>
            /// Base children load first; metadata children are loaded only if the loader accepts
            /// this collection.
            /// </summary>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            #endregion

            #region Saving


            /// <summary>
            /// Saves the children.
            /// </summary>
            /// <param name="saver">The saver.</param>
            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // The saver gets the live sequence plus its current count.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion

            #endregion

            /// <summary>
            /// The getter lambda reads the Metadata property on each call, so the wrapper follows
            /// the current sequence even after the field is replaced.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata =>
                new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => (BridaNia.Model.IMetadata)c);

            /// <summary>
            /// A node without text resources yields an empty enumerable instead of null.
            /// </summary>
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

            /// <summary>
            /// The created metadata object gets this node as its owner, with the given name and
            /// managedBy value.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is converted to a CultureInfo before delegating to the
                // node's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #region Properties

            public abstract AbstractTerminalNodeKind AbstractTerminalNodeKind { get; }

            /// <summary>
            /// Sealed so the general node kind always equals the terminal kind; subclasses supply
            /// only AbstractTerminalNodeKind.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get { return AbstractTerminalNodeKind; }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                // Only callable from this class; assigning the same reference does nothing.
                private set
                {
                    if (_metadata != value)
                    {
                        // Called before the assignment, so the getter it receives still sees the
                        // previous sequence.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Not locked itself; PropertyCollection calls it inside its lock on first use.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>()
                        {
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
                    // The type-wide lock makes first-time construction of the shared list happen
                    // once across threads.
                    lock (typeof(AbstractTerminalNode))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // inheritedProperties is always empty here, so the result is the
                            // specific properties reordered by CustomizePropertiesOrder.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion

            #region Object overrides

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // Update Metadata Order.
                var about = (AbstractTerminalNode)this.Match.ForeignObject;
                // The local metadata is reordered to follow the foreign order; a ChildMoved update
                // is raised only when MergeOrderWith returns true.
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(about.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, ignoreChangeTracking: false);
                }
            }


            #endregion
            #region Collections
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // A child is accepted only if its kind is a metadata kind and that kind
                        // allows this node as a parent.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // The raw field is returned whether or not skipUnloadedObjects is set.
                        return _metadata;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        // Debug checks: the field must still be the read-only placeholder, except
                        // that with the feature flag on, a non-read-only collection is tolerated
                        // for indexes that may hold system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        // An empty placeholder is just replaced by a new sequence sized to the
                        // expected child count.
                        if (Collections.IsEmpty(_metadata))
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Existing items must all come from the system structure; they are
                            // copied into the new sequence, whose capacity adds their count, e.g.
                            // 2 system items and capacity 5 give capacity 7 with those 2 items
                            // first.
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var globalMetadata = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + globalMetadata.Count);
                            _metadata.AddAll(globalMetadata);
                        }
                        return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Metadata:
                        return Collections.IsEmpty(Metadata);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            #endregion
            #region IParent members

            void Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // Collections.Initialize swaps the placeholder for a real sequence through the
                // setter, so that swap is change-tracked too; both steps run inside the
                // scope-cache wrapper, which receives isLazyLoading.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });

                // Post-processing
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, ignoreChangeTracking: false);
            }

            void Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));

                // Order differs from AddChild: here the notification comes before the
                // after-removal hook.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, ignoreChangeTracking: false);

                OnAfterChildRemoved(child, indexInParent);
            }

            void Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A child change is forwarded as a ChildUpdated collection update, keeping the
                // original change metadata and owner.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                // Post-processing
                OnAfterChildUpdated(child);
            }

            CollectionMetadata Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child belongs to the single metadata collection.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) { return Metadata; }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the metadata collection; other kinds go to the base
                // class.
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion


            #region FindUsages


            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Usage is added when any child has no model feature or one other than
                // ElementsMetadata, e.g. a child with a null feature adds it; an empty collection,
                // or one where all children report ElementsMetadata, adds nothing.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }

            #endregion

            /// <summary>
            /// Metadata callback, called when searching for all metadata
            /// </summary>
            private IEnumerable<AbstractMetadata> CollectAllMetadata()
            {
                // Returns the live sequence, not a copy.
                return Metadata;
            }
        }
    }
}
