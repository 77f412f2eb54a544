/*
 * Gives the Start node an ordered collection of metadata children and connects it to the model:
 * the public API view, visitor dispatch, child-collection queries, the IParent add, remove and
 * update callbacks, undo, binary and XML serialization, merge ordering and scope. The collection
 * begins as a shared empty sequence and is replaced by a real sequence on the first AddChild or
 * while loading. Every replacement of the field goes through the Metadata setter, which records an
 * undo change before the swap. Adds and removes run inside DoModelChangeAffectingScopeCaches, and
 * collection-update notifications and child hooks are raised after that wrapper returns. The
 * static constructor builds the undo delegates and the collection metadata that the rest of the
 * class passes around.
 */
#pragma warning disable

using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;

using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Signatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Undo;

using AbstractFlow              = ServiceStudio.Model.AbstractFlow;
using AbstractNode              = ServiceStudio.Model.AbstractNode;
using AbstractNodeKind          = ServiceStudio.Model.AbstractNodeKind;
using AbstractObject            = ServiceStudio.Model.AbstractObject;
using AbstractObjectKind        = ServiceStudio.Model.AbstractObjectKind;
using AbstractType              = ServiceStudio.Model.AbstractType;
using AbstractVariable          = ServiceStudio.Model.AbstractVariable;
using CustomEntityAttribute     = ServiceStudio.Model.CustomEntityAttribute;
using TextResources             = ServiceStudio.Model.TextResources;
using Threading                 = System.Threading;
#region Authored code

using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model
{
	/// <summary>
	/// The start node.
	/// </summary>
    public static partial class Nodes
    {
        /// <summary>
        /// This Node represents the Start node of Screens, Applications, and Entities.
        /// </summary>
        /// <remarks> **Figure 1 - The Start node
        /// ![](Flow.Node.Start.png) </remarks>
        public sealed partial class Start : AbstractNode,
            BridaNia.Model.IFlowNode,
            BridaNia.Model.IFlowNodeSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Logic.Nodes.IActionNode,
            BridaNia.Model.Logic.Nodes.IStartNode,
            ServiceStudio.Model.Interfaces.IBreakpointable,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>
        {
            /// <summary>
            /// Read-only empty placeholder until AddChild calls Collections.Initialize or
            /// InitializeCollectionDuringLoad builds a sequence with capacity; code that adds items
            /// must not add to this placeholder directly.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Handed to Operations.CreateChangeField together with the setter so a recorded change
            /// can read the old sequence and put it back later.
            /// </summary>
            private static readonly Func<Start, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Action<Start, ISSSequence<AbstractMetadata>> _metadataSetter;
            /// <summary>
            /// Describes the Metadata collection to serialization, loading, merge, child queries
            /// and update notifications; set once in the static constructor.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            /// <summary>
            /// Static caches shared by all Start instances; the combined list is built under a lock
            /// on the type in PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Model API
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get
                {
                    // Given a delegate rather than the current sequence, so the view can follow
                    // the field after it is replaced by a real sequence or on undo.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get
                {
                    // A node with no TextResources yields an empty enumeration, so API callers
                    // never get null here.
                    IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates the metadata object with this node as parent and passes managedBy as the
                // one extra constructor argument.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API's culture enumeration is turned into a CultureInfo before the node's own
                // translation method is called.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.Connectors
            {
                // Only links that can be exposed as IActionConnector are returned; other links on
                // the node are filtered out.
                get { return ServiceStudio.Model.API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(this.Links); }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> BridaNia.Model.Logic.Nodes.IActionNode.IncomingConnectors
            {
                get { return ServiceStudio.Model.API.V1.ModelExtensions.OfV1Type<BridaNia.Model.Logic.IActionConnector>(InLinks); }
            }

            BridaNia.Model.Logic.Nodes.IActionNode BridaNia.Model.Logic.Nodes.IStartNode.Target
            {
                // The target is the node at the end of this node's Sequence link; the setter
                // passes a factory so SetTarget can build a new Sequence link when it needs one,
                // and the assigned value must be an AbstractNode for the cast to work.
                get { return (BridaNia.Model.Logic.Nodes.IActionNode)this.GetTarget<Links.Sequence>(); }
                set { this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); }
            }
            #endregion

            #region Kind and visitors
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                // Every Start node returns the same shared kind instance.
                get { return ServiceStudio.Model.AbstractNodeKind<Start.Kind>.Instance; }
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Double dispatch: the compile-time type of this picks the Start overload on the
                // visitor.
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

            #region Children
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // For IIntermediateObject both Metadata and Links are listed, while the Directly
                // variant below lists only Metadata; for IObjectWithMetadata both variants list
                // only Links. Being an iterator, nothing here runs until the result is enumerated.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                // Any other type yields no collections; the type is only handed to the selector
                // check, and that happens only when the sequence is enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Unlike the method above, Links is left out for IIntermediateObject, so only the
                // Metadata collection is returned for that type.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The metadata elements of this node.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                // May return the shared empty placeholder, so callers must not add to it directly;
                // AddChild swaps it for a real sequence first.
                get { return _metadata; }
                private set
                {
                    // Compared by reference: assigning the same sequence instance records no undo
                    // change.
                    if (_metadata != value)
                    {
                        // The change record is created before the assignment so it captures the
                        // old sequence through the getter delegate.
                        Operations.CreateChangeField<Start, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // Assumes the matched foreign object is also a Start; any other type would make
                // this cast throw.
                Start foreignStart = (Start)Match.ForeignObject;
                // Evaluated left to right: merge stops if the Metadata property is skipped for
                // this match or Metadata is null, and only when MergeOrderWith reports that the
                // order changed is a ChildMoved update raised.
                if (!ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, CollectionIndex.Metadata) && Metadata != null && SSCollectionsExtensions.MergeOrderWith<AbstractMetadata>(Metadata, foreignStart.Metadata))
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Child collections are reported in a fixed order: text resources, then
                    // metadata, then links.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The Metadata collection takes only metadata kinds that also allow this node as
                // parent; every other collection index is left to the base class.
                if (collectionIndex == CollectionIndex.Metadata)
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the field itself, which may still be the empty placeholder.
                if (collectionIndex == CollectionIndex.Metadata)
                    return _metadata;
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                {
                    // Debug check that, before loading, the collection is still the read-only
                    // placeholder; with the feature flag on, a non-read-only collection is also
                    // accepted when this collection may hold system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                    // Nothing there yet: a fresh sequence with exactly the requested capacity is
                    // created.
                    if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }

                    // Otherwise every existing item must come from the system structure; they are
                    // copied first into a larger sequence, for example capacity 3 with 2 system
                    // items gives capacity 5 with the 2 system items at the front.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                    ISSSequence<AbstractMetadata> systemMetadata = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                    ((C5.IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.Metadata)
                    return Collections.IsEmpty<AbstractMetadata>(Metadata);
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                // The isLazyLoading flag is passed through, and the collection change runs inside
                // the scope-cache wrapper.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Replaces the placeholder with a real sequence when needed; going through the
                    // setter records an undo change only when the reference actually changes.
                    Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, default(int?));
                    // Debug check on the result of Add before the child is counted as attached.
                    global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
                });
                // Runs after the wrapper returns: first the child-added hook, then the
                // ChildCreated notification.
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal so OnAfterChildRemoved still gets the child's
                // old position.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
                });
                // Order is the reverse of AddChild: the ChildDeleted notification is raised before
                // the removal hook runs.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }

            void ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A change inside a child is passed up as a ChildUpdated update on this
                // collection, keeping the original change metadata, its owner and the
                // ignore-tracking flag.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child belongs to the one Metadata collection, so the child
                // argument does not change the result.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> ServiceStudio.Model.Interfaces.IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the Metadata collection; other kinds are resolved by
                // the base class.
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Construction
            static Start()
            {
                // Built here so the delegates and collection metadata exist before any instance
                // touches them.
                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                // Describes the collection under CollectionIndex.Metadata with element kind
                // AbstractMetadataKind and the string "All"; the flag arguments are passed by
                // position.
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            }

            /// <summary>
            /// The typed constructors only cast their parent to IParent&lt;AbstractNode&gt; and
            /// forward to the general constructor.
            /// </summary>
            public Start(AbstractEntity parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }

            public Start(AbstractFlow parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }

            public Start(NRNodes.AbstractWebInteractiveContentNode parent) : this((ServiceStudio.Model.Interfaces.IParent<AbstractNode>)parent)
            {
            }

            /// <summary>
            /// New node: OnAfterInit runs under the write lock, and the lock is released in finally
            /// even if initialization throws.
            /// </summary>
            public Start(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent) : base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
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
            /// Key-only constructor: sets the placeholder but does not run OnAfterInit or take the
            /// write lock.
            /// </summary>
            private Start(ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same steps as the parent constructor, but with a given object key.
            /// </summary>
            [ModelAPIConstructor]
            internal Start(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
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
            /// Undo deserialization reads the metadata collection right after the base data, the
            /// same position Serialize writes it.
            /// </summary>
            public Start(IUndoDeserializer reader) : base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                ((IBinaryDeserializer)reader).Read(out _metadata);
                // A null read becomes the empty placeholder again, so Metadata is never null after
                // this constructor.
                if (_metadata == null)
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            #endregion

            #region Serialization
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Metadata is written only when the writer asks for this collection, after
                // everything the base class writes.
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write<AbstractMetadata>(Metadata);
            }

            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                // XML loading adds children through the collection index, which passes through
                // InitializeCollectionDuringLoad and AddChild.
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Metadata);
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                    saver.SaveChildren<AbstractMetadata>(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
            #endregion

            #region Scope
            public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
            {
                // A new scope entry is created on each call, bound to the given parent entry and
                // context.
                return new StartScopeEntry(parent, context, this);
            }

            protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new StartScopeCache(this);
            }
            #endregion

            #region Properties
            /// <summary>
            /// Returns the properties specific to this node.
            /// </summary>
            protected override List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    // Built on first use with one descriptor that exposes the Metadata children
                    // under the name "Metadata"; it is filled without a lock of its own, while
                    // PropertyCollection reads it under its type lock.
                    if (specificProperties == null)
                    {
                        specificProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Returns the properties of this object.
            /// </summary>
            protected override List<Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Same once-per-type build as other nodes: inherited descriptors (empty here),
                    // then specific ones, then CustomizePropertiesOrder, all under a lock on the
                    // type.
                    lock (typeof(Start))
                    {
                        if (inheritedProperties == null)
                            inheritedProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                        if (propertyCollection == null)
                        {
                            propertyCollection = new List<Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            /// <summary>
            /// Inner implementation of the @ref AddModelFeaturesUsages method.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                // Adds the ElementsMetadata usage once if any metadata child's kind has no feature
                // or a different one; an empty collection adds nothing.
                if (Metadata.Where(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata).Any())
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
            #endregion
        }
    }
}

#endregion
