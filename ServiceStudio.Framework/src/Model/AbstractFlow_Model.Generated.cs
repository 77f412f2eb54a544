/*
 * Defines the generated model part of a flow: an object that owns nodes, split between two
 * collections (shown and not shown in the eSpace tree), a sequence of metadata children, and one
 * boolean property. Nodes are routed into one collection or the other by their kind's
 * IsShownInESpaceTree flag. That routing is applied the same way in add, remove, update, lookup
 * and collection-metadata queries. The two node collections are cacheable and lazy-loaded through
 * per-collection IsLoaded flags; metadata is loaded eagerly. Static getters, setters and metadata
 * built once in the static constructor feed change recording, binary and XML serialization,
 * merging and property descriptors. Verification walks all nodes through a NodeInFlowVerifier.
 */
using System;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using ServiceStudio.CrashAPI;
using System.Collections.Generic;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using BridaNia.MetaModel;

using ServiceStudio.Hashes;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using System.Diagnostics.Tracing;

using System.Linq.Expressions;
using System.Xml.Linq;
using System.Text.RegularExpressions;



namespace ServiceStudio.Model {
    using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
    using IObjectSignature = BridaNia.Model.IObjectSignature;
    public abstract partial class AbstractFlow : ServiceStudio.Model.AbstractObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, IObjectSignature, IParent<AbstractMetadata>, IParent<AbstractNode> {
        /// <summary>
        /// Backing field for UserReadOnlySessionsInScreens; normal writes go through
        /// SetUserReadOnlySessionsInScreens so they are recorded and announced, while loading and
        /// deserialization assign it directly.
        /// </summary>
        private bool _userReadOnlySessionsInScreens;
        /// <summary>
        /// Both node collections begin as the shared empty placeholder. They are replaced by a real
        /// collection either on the first AddChild or in InitializeCollectionDuringLoad.
        /// </summary>
        private ISSCollection<AbstractNode> _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
        private ISSCollection<AbstractNode> _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// Passed by reference to EnsureCacheableCollectionIsLoaded. It is set from the result of
        /// LoadCacheableChildren in InnerLoadChildren and, under a feature flag, by AddChild.
        /// </summary>
        private bool _nodesShownInESpaceTreeIsLoaded;
        private bool _nodesNotShownInESpaceTreeIsLoaded;
        /// <summary>
        /// These static accessors read and write the raw backing fields. They are handed to the
        /// Operations change records so those records can get and set the field without going
        /// through the public property setters.
        /// </summary>
        private static readonly Func<AbstractFlow, bool> _userReadOnlySessionsInScreensGetter;
        private static readonly Func<AbstractFlow, ISSCollection<AbstractNode>> _nodesShownInESpaceTreeGetter;
        private static readonly Func<AbstractFlow, ISSCollection<AbstractNode>> _nodesNotShownInESpaceTreeGetter;
        private static readonly Func<AbstractFlow, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<AbstractFlow, bool> _userReadOnlySessionsInScreensSetter;
        private static readonly Action<AbstractFlow, ISSCollection<AbstractNode>> _nodesShownInESpaceTreeSetter;
        private static readonly Action<AbstractFlow, ISSCollection<AbstractNode>> _nodesNotShownInESpaceTreeSetter;
        private static readonly Action<AbstractFlow, ISSSequence<AbstractMetadata>> _metadataSetter;
        public static readonly PropertyMetadata UserReadOnlySessionsInScreensPropertyMetadata;
        public static readonly CollectionMetadata NodesShownInESpaceTreeCollectionMetadata;
        public static readonly CollectionMetadata NodesNotShownInESpaceTreeCollectionMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        public static readonly BooleanPropertyDescriptor<AbstractFlow> UserReadOnlySessionsInScreensPropertyDescriptor;
        /// <summary>
        /// Per-instance cache of Properties, filled on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches built once and then shared by every AbstractFlow instance, including
        /// subclasses.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Factory for the verifier used by InnerVerify; a subclass can return a derived verifier
        /// with extra per-node checks.
        /// </summary>
        protected virtual NodeInFlowVerifier VerifyNodeInFlow(Action<VerifyMessage> addMessage) {
            return new NodeInFlowVerifier(this, addMessage);
        }
        
        /// <summary>
        /// Runs base verification first, then one verifier pass over both node collections. Nodes
        /// are sorted by Key so messages come out in a stable order whatever the collection order
        /// is. BeforeIteration and AfterIteration bracket the pass.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            NodeInFlowVerifier nodeVerifier = VerifyNodeInFlow(addMessage);
            nodeVerifier.BeforeIteration();
            Nodes.OrderBy(node => node.Key).Apply(node => nodeVerifier.VerifyNode(node));
            nodeVerifier.AfterIteration();
        }

        /// <summary>
        /// Shown nodes first, then not-shown ones. Reading this goes through both getters, so it
        /// can trigger lazy loading of either collection.
        /// </summary>
        public IEnumerable<AbstractNode> Nodes { get { return NodesShownInESpaceTree.Concat(NodesNotShownInESpaceTree); } }

        /// <summary>
        /// The coordinate pair's First holds the start node's (X, Y) and its Second holds the
        /// terminal node's. With the defaults, start sits at (3196, 800) and terminal at (3196,
        /// 5120), one above the other. The start node is then linked to the terminal node.
        /// </summary>
        public virtual void CreateStandardNodes() {
            Pair<Pair<int, int>, Pair<int, int>> coords = GetStandardNodesCoordinates();

            AbstractNode startNode = GetStandardStartNodeKind().CreateInstanceInParent(this);
            startNode.X = coords.First.First;
            startNode.Y = coords.First.Second;

            AbstractNode terminalNode = GetStandardTerminalNodeKind().CreateInstanceInParent(this);
            terminalNode.X = coords.Second.First;
            terminalNode.Y = coords.Second.Second;

            startNode.LinkTo(terminalNode);
        }

        /// <summary>
        /// Standard start and end nodes are created only when the parent is an INodeWithFlow. A
        /// flow with any other parent starts with no nodes.
        /// </summary>
        public override void OnAfterInit() {
            base.OnAfterInit();

            if (GetParent() is INodeWithFlow) {
                CreateStandardNodes();
            }
        }

        /// <summary>
        /// Overridable so a subclass can create a different start node kind in CreateStandardNodes.
        /// </summary>
        public virtual AbstractNodeKind GetStandardStartNodeKind() {
            return AbstractNodeKind<Nodes.Start.Kind>.Instance;
        }

        public virtual AbstractNodeKind GetStandardTerminalNodeKind() {
            return ServiceStudio.Model.Nodes.AbstractTerminalNodeKind<Nodes.End.Kind>.Instance;
        }

        /// <summary>
        /// First pair is the start node's (X, Y); second pair is the terminal node's.
        /// </summary>
        public virtual Pair<Pair<int, int>, Pair<int, int>> GetStandardNodesCoordinates() {
            return new Pair<Pair<int, int>, Pair<int, int>>(new Pair<int, int>(3196, 800), new Pair<int, int>(3196, 5120));
        }

        /// <summary>
        /// The target is cast to AbstractFlow, so calling this with a non-flow target throws
        /// InvalidCastException.
        /// </summary>
        public override IChildrenMatcher GetChildrenMatcher(AbstractObject targetObj) {
            return new FlowNodesMatcher(this, (AbstractFlow) targetObj);
        }
    
        public abstract AbstractFlowKind AbstractFlowKind { get; }

        /// <summary>
        /// Sealed so subclasses only supply AbstractFlowKind, and the generic kind always equals
        /// it.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind {
            get { return AbstractFlowKind; } 
        }

        /// <summary>
        /// Returns without recording or notifying when the value is unchanged. Otherwise, under the
        /// write lock, the change record is created before the assignment, while the getter still
        /// returns the old value. The property update is raised only after the field holds the new
        /// one. The finally block releases the lock even if notification throws.
        /// </summary>
        private void SetUserReadOnlySessionsInScreens(bool value, SetReason reason) {
            if (_userReadOnlySessionsInScreens != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField<AbstractFlow, bool>(this, _userReadOnlySessionsInScreensGetter, _userReadOnlySessionsInScreensSetter, UserReadOnlySessionsInScreensPropertyDescriptor.PropertyCSharpType);
                    _userReadOnlySessionsInScreens = value;

                    OnPropertyUpdate(UserReadOnlySessionsInScreensPropertyMetadata);
                }
                finally {
                    ExitWriteLock();
                }
            }
        }

        public bool UserReadOnlySessionsInScreens { set { SetUserReadOnlySessionsInScreens(value, SetReason.PropertyChanged); } get { return _userReadOnlySessionsInScreens; } }

        /// <summary>
        /// A flow is treated as a stack element exactly when it is user-visible.
        /// </summary>
        public override bool IsStackElement { get { return IsUserVisible; } }

        /// <summary>
        /// Built once per instance as the base descriptors plus this class's one descriptor.
        /// ToArray freezes the result so later reads do not rebuild the chain.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        UserReadOnlySessionsInScreensPropertyDescriptor    
                    }).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's own property name before deferring to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == UserReadOnlySessionsInScreensPropertyDescriptor.Name)
                return UserReadOnlySessionsInScreensPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);

        }

        /// <summary>
        /// The private setter records a cacheable-collection change only when the collection
        /// instance actually differs. The getter makes sure the collection is loaded first, so
        /// reading it may load children from storage.
        /// </summary>
        public ISSCollection<AbstractNode> NodesShownInESpaceTree {
            private set {
                if (_nodesShownInESpaceTree != value) {
                    Operations.CreateChangeCacheableCollectionField<AbstractFlow, ISSCollection<AbstractNode>>(this, _nodesShownInESpaceTreeGetter, _nodesShownInESpaceTreeSetter, CollectionIndex.NodesShownInESpaceTree);
                    _nodesShownInESpaceTree = value;
                }
            }
            get {
                EnsureCacheableCollectionIsLoaded(() => _nodesShownInESpaceTree, CollectionIndex.NodesShownInESpaceTree, ref _nodesShownInESpaceTreeIsLoaded);
                return _nodesShownInESpaceTree; 
            }
        }

        public ISSCollection<AbstractNode> NodesNotShownInESpaceTree {
            private set {
                if (_nodesNotShownInESpaceTree != value) {
                    Operations.CreateChangeCacheableCollectionField<AbstractFlow, ISSCollection<AbstractNode>>(this, _nodesNotShownInESpaceTreeGetter, _nodesNotShownInESpaceTreeSetter, CollectionIndex.NodesNotShownInESpaceTree);
                    _nodesNotShownInESpaceTree = value;
                }
            }
            get {
                EnsureCacheableCollectionIsLoaded(() => _nodesNotShownInESpaceTree, CollectionIndex.NodesNotShownInESpaceTree, ref _nodesNotShownInESpaceTreeIsLoaded);
                return _nodesNotShownInESpaceTree; 
            }
        }

        /// <summary>
        /// Metadata is not cacheable: the getter returns the field with no loading step, and the
        /// setter records a plain field change only when the instance differs.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata {
            private set {
                if (_metadata != value) {
                    Operations.CreateChangeField<AbstractFlow, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
            get { return _metadata; }
        }

        /// <summary>
        /// Only the Metadata sequence has its order merged here. ChildMoved is raised only when
        /// MergeOrderWith reports a change and the match does not skip that collection.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();

            AbstractFlow foreignObject = (AbstractFlow) Match.ForeignObject;

            if (!Match.SkipProperty((CollectionIndex)ChildrenProperties.AbstractFlow_Metadata) && Metadata != null && Metadata.MergeOrderWith(foreignObject.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
        }

        /// <summary>
        /// Both node collections accept any node kind allowed in this flow. Which of the two a node
        /// actually lands in is decided by AddChild from IsShownInESpaceTree, not here.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            switch(collectionIndex) {
                case CollectionIndex.NodesShownInESpaceTree: {
                    return childKind is AbstractNodeKind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.NodesNotShownInESpaceTree: {
                    return childKind is AbstractNodeKind && childKind.IsAllowedIn(this);
                }
                case CollectionIndex.Metadata: {
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }
                default: {
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
        }

        /// <summary>
        /// With skipUnloadedObjects set, a node collection's field is returned without loading. For
        /// a collection that has not been loaded yet, this can be the empty placeholder. Metadata
        /// is always returned as is.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch(collectionIndex) {
                case CollectionIndex.NodesShownInESpaceTree: {
                    if (!skipUnloadedObjects)
                        EnsureCacheableCollectionIsLoaded(() => _nodesShownInESpaceTree, CollectionIndex.NodesShownInESpaceTree, ref _nodesShownInESpaceTreeIsLoaded);
                    return _nodesShownInESpaceTree;
                }
                case CollectionIndex.NodesNotShownInESpaceTree: {
                    if (!skipUnloadedObjects)
                        EnsureCacheableCollectionIsLoaded(() => _nodesNotShownInESpaceTree, CollectionIndex.NodesNotShownInESpaceTree, ref _nodesNotShownInESpaceTreeIsLoaded);
                    return _nodesNotShownInESpaceTree;
                }
                case CollectionIndex.Metadata: {
                    return _metadata;
                }
                default: {
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
        }

        /// <summary>
        /// Each collection must still be the read-only placeholder when load starts. When the
        /// feature flag is on, it is enough that the collection index may contain system objects.
        /// An empty field is replaced by a new collection sized to capacity. A non-empty one must
        /// hold only system-structure children, which are carried over into a collection sized for
        /// both. For example, 2 existing system nodes and capacity 5 give capacity 7.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch(collectionIndex) {
                case CollectionIndex.NodesShownInESpaceTree: {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _nodesShownInESpaceTree.IsReadOnly.MustBeTrue();
                    else (_nodesShownInESpaceTree.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_nodesShownInESpaceTree.IsEmpty<AbstractNode>()) {
                        _nodesShownInESpaceTree = Collections.CreateSSCollection<AbstractNode>(this, NodesShownInESpaceTreeCollectionMetadata, capacity);
                    }
                    else {
                        _nodesShownInESpaceTree.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<AbstractNode> oldCollection = _nodesShownInESpaceTree;
                        _nodesShownInESpaceTree = Collections.CreateSSCollection<AbstractNode>(this, NodesShownInESpaceTreeCollectionMetadata, capacity + oldCollection.Count);
                        _nodesShownInESpaceTree.AddAll(oldCollection);
                    }
                    break;
                }
                case CollectionIndex.NodesNotShownInESpaceTree: {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _nodesNotShownInESpaceTree.IsReadOnly.MustBeTrue();
                    else (_nodesNotShownInESpaceTree.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_nodesNotShownInESpaceTree.IsEmpty<AbstractNode>()) {
                        _nodesNotShownInESpaceTree = Collections.CreateSSCollection<AbstractNode>(this, NodesNotShownInESpaceTreeCollectionMetadata, capacity);
                    }
                    else {
                        _nodesNotShownInESpaceTree.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSCollection<AbstractNode> oldCollection = _nodesNotShownInESpaceTree;
                        _nodesNotShownInESpaceTree = Collections.CreateSSCollection<AbstractNode>(this, NodesNotShownInESpaceTreeCollectionMetadata, capacity + oldCollection.Count);
                        _nodesNotShownInESpaceTree.AddAll(oldCollection);
                    }
                    break;
                }
                case CollectionIndex.Metadata: {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        _metadata.IsReadOnly.MustBeTrue();
                    else (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    if (_metadata.IsEmpty<AbstractMetadata>()) {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else {
                        _metadata.All(x => x.FromSystemStructure).MustBeTrue();
                        ISSSequence<AbstractMetadata> oldCollection = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        _metadata.AddAll(oldCollection);
                    }
                    break;
                }
                default: {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }
        }

        /// <summary>
        /// Node collections are checked through CacheableCollectionHasChildren with a field
        /// accessor rather than the loading getter. Metadata is checked through its getter.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch(collectionIndex) {
                case CollectionIndex.NodesShownInESpaceTree: {
                    return !CacheableCollectionHasChildren(() => _nodesShownInESpaceTree, CollectionIndex.NodesShownInESpaceTree);
                }
                case CollectionIndex.NodesNotShownInESpaceTree: {
                    return !CacheableCollectionHasChildren(() => _nodesNotShownInESpaceTree, CollectionIndex.NodesNotShownInESpaceTree);
                }
                case CollectionIndex.Metadata: {
                    return Metadata.IsEmpty<AbstractMetadata>();
                }
                default: {
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
        }

        /// <summary>
        /// The child's kind picks the target collection. Collections.Initialize's result passes
        /// through the private setter, which records a change only if a different instance comes
        /// back. Under the feature flag, the collection is marked loaded. The add result is
        /// checked. The added and collection-update notifications run after the scope-cache change
        /// block completes.
        /// </summary>
        void IParent<AbstractNode>.AddChild(AbstractNode child, bool isLazyLoading) {
            if (child.AbstractObjectKind.IsShownInESpaceTree) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    NodesShownInESpaceTree = Collections.Initialize(NodesShownInESpaceTree, this, NodesShownInESpaceTreeCollectionMetadata);
                    if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                        _nodesShownInESpaceTreeIsLoaded = true;
                    }
                    NodesShownInESpaceTree.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(NodesShownInESpaceTreeCollectionMetadata, UpdateReason.ChildCreated);
            }
            else {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    NodesNotShownInESpaceTree = Collections.Initialize(NodesNotShownInESpaceTree, this, NodesNotShownInESpaceTreeCollectionMetadata);
                    if (FeaturesProvider.Values.SetModelFieldIsLoadedOnAdd) {
                        _nodesNotShownInESpaceTreeIsLoaded = true;
                    }
                    NodesNotShownInESpaceTree.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(NodesNotShownInESpaceTreeCollectionMetadata, UpdateReason.ChildCreated);                    
            }
        }

        /// <summary>
        /// Uses the same routing as AddChild, so the child's kind must give the same
        /// IsShownInESpaceTree answer as when it was added. Node collections have no position, so
        /// -1 is reported as the index. The collection update is raised before OnAfterChildRemoved.
        /// </summary>
        void IParent<AbstractNode>.RemoveChild(AbstractNode child) {
            if (child.AbstractObjectKind.IsShownInESpaceTree) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    NodesShownInESpaceTree.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(NodesShownInESpaceTreeCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, -1);
            }
            else {
                var indexInParent = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    NodesNotShownInESpaceTree.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(NodesNotShownInESpaceTreeCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
        }

        /// <summary>
        /// Both branches raise a ChildUpdated collection update on the matching collection; only
        /// the not-shown branch also calls OnAfterChildUpdated.
        /// </summary>
        void IParent<AbstractNode>.OnChildUpdate(AbstractNode child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            if (child.AbstractObjectKind.IsShownInESpaceTree) {
                OnCollectionUpdate(NodesShownInESpaceTreeCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            }
            else {
                OnCollectionUpdate(NodesNotShownInESpaceTreeCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
        }

        /// <summary>
        /// Same kind-based routing as AddChild and RemoveChild.
        /// </summary>
        CollectionMetadata IParent<AbstractNode>.GetChildCollectionMetadata(AbstractNode child) {
            if (child.AbstractObjectKind.IsShownInESpaceTree) {
                return NodesShownInESpaceTreeCollectionMetadata;
            }
            else {
                return NodesNotShownInESpaceTreeCollectionMetadata;
            }
        }

        ISSCollection<AbstractNode> IParent<AbstractNode>.GetChildCollection(AbstractNode child) {
            if (child.AbstractObjectKind.IsShownInESpaceTree) {
                return NodesShownInESpaceTree;
            }
            else {
                return NodesNotShownInESpaceTree;
            }
        }

        /// <summary>
        /// Swaps the placeholder for a real sequence if needed, then appends the child inside the
        /// scope-cache change block. Notifications follow once the block completes.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);                    
        }

        /// <summary>
        /// The position is found and checked before removal so the same index can be passed to
        /// OnAfterChildRemoved after the child is gone.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => { 
                Metadata.RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Unlike shown nodes, a metadata child update both raises the collection update and calls
        /// OnAfterChildUpdated.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }
        
        /// <summary>
        /// Resolves the collection from a kind alone, using the same shown/not-shown split for node
        /// kinds that AddChild applies to instances.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            if (kind is AbstractNodeKind) {
                if (kind.IsShownInESpaceTree) {
                    return NodesShownInESpaceTreeCollectionMetadata;
                }
                else { 
                    return NodesNotShownInESpaceTreeCollectionMetadata;
                }
            }
            else if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            else {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }

        /// <summary>
        /// Default for UserReadOnlySessionsInScreens, used by InitializeDefaultValues and by the
        /// property descriptor.
        /// </summary>
        public bool UserReadOnlySessionsInScreensDefaultValue { get { return false; } }
        
        /// <summary>
        /// Builds the raw field accessors and the metadata objects once per type. The two node
        /// collection metadata share the name "Nodes" and differ only in the seventh argument. The
        /// metadata collection is created with isCacheable false, matching its getter, which never
        /// lazy-loads.
        /// </summary>
        static AbstractFlow() {
            _userReadOnlySessionsInScreensGetter = (obj) => obj._userReadOnlySessionsInScreens;
            _userReadOnlySessionsInScreensSetter = (obj, val) => obj._userReadOnlySessionsInScreens = val;
            UserReadOnlySessionsInScreensPropertyMetadata = new PropertyMetadata(
                "UserReadOnlySessionsInScreens",
                null,
                false,
                "false",
                true,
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
                false,
                true,
                null
            );
            _nodesShownInESpaceTreeGetter = (obj) => obj._nodesShownInESpaceTree;
            _nodesShownInESpaceTreeSetter = (obj, val) => obj._nodesShownInESpaceTree = val;
            _nodesNotShownInESpaceTreeGetter = (obj) => obj._nodesNotShownInESpaceTree;
            _nodesNotShownInESpaceTreeSetter = (obj, val) => obj._nodesNotShownInESpaceTree = val;
            _metadataGetter = (obj) => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            NodesShownInESpaceTreeCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.NodesShownInESpaceTree,
                "Nodes",
                true,
                isCacheable: true,
                false,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(AbstractNodeKind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
            );
            NodesNotShownInESpaceTreeCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.NodesNotShownInESpaceTree,
                "Nodes",
                true,
                isCacheable: true,
                false,
                false,
                false,
                true,
                false,
                null,
                "All",
                false,
                typeof(AbstractNodeKind),
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
            );
            MetadataCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.Metadata,
                null,
                false,
                isCacheable: false,
                true,
                false,
                false,
                false,
                false,
                null,
                "All",
                false,
                typeof(AbstractMetadataKind),
                false,
                true,
                false,
                false,
                true,
                false,
                false,
                false,
                false,
                false
            );
            {
                // Unlike the raw field accessors above, these go through the public property.
                // Edits made through the descriptor therefore pass through
                // SetUserReadOnlySessionsInScreens and are recorded.
                Func<AbstractFlow, bool> cr2 = (AbstractFlow obj) => obj.UserReadOnlySessionsInScreens;
                Action<AbstractFlow, bool> cr3 = (AbstractFlow obj, bool val) => obj.UserReadOnlySessionsInScreens = val;
                UserReadOnlySessionsInScreensPropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractFlow>(
                    new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                        propertyType: BridaNia.MetaModel.Enumerations.PropertyType.Attribute, 
                        "UserReadOnlySessionsInScreens", 
                        displayName: "UserReadOnlySessionsInScreens", 
                        null, 
                        null, 
                        false,
                        false,
                        false,
                        false,
                        false,
                        false, 
                        false,
                        defaultValue: obj => ((AbstractFlow)obj).UserReadOnlySessionsInScreensDefaultValue,
                        modelFeature: null
                    ),
                    o => UserReadOnlySessionsInScreensPropertyMetadata,
                    cr2,
                    cr3
                );
            }
        }

        /// <summary>
        /// Assigns the default only while the flag is false. With the default of false, the setter
        /// sees an equal value and returns without recording a change.
        /// </summary>
        private void InitializeDefaultValues() {
            if (!UserReadOnlySessionsInScreens) {
                UserReadOnlySessionsInScreens = UserReadOnlySessionsInScreensDefaultValue;
            }
        }
        
        /// <summary>
        /// Installs the empty placeholders and then applies defaults under the write lock, as any
        /// property write requires.
        /// </summary>
        protected AbstractFlow(AbstractObject parent) : base (parent){
            _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                InitializeDefaultValues();
            }
            finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// This key-only constructor does not call InitializeDefaultValues; the flag keeps its
        /// field initializer value of false.
        /// </summary>
        protected AbstractFlow(BridaNia.ObjectKeys.ObjectKey key) : base (key) {
            _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        protected internal AbstractFlow(AbstractObject parent, BridaNia.ObjectKeys.ObjectKey key) : base (parent, key) {
            _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                InitializeDefaultValues();
            }
            finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the flag, the shown nodes, the not-shown nodes and the metadata in that order. Any
        /// null collection is replaced by an empty placeholder, so other members never see null
        /// fields.
        /// </summary>
        protected AbstractFlow(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _userReadOnlySessionsInScreens);
            reader.Read(out _nodesShownInESpaceTree);
            reader.Read(out _nodesNotShownInESpaceTree);
            reader.Read(out _metadata);
            if (_nodesShownInESpaceTree == null) {
                _nodesShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            }
            if (_nodesNotShownInESpaceTree == null) {
                _nodesNotShownInESpaceTree = Collections.EmptyCollection<AbstractNode>();
            }
            if (_metadata == null) {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Runs only for hash writers, and then casts the writer to HashSerializer. Nodes are
        /// sorted by their own comparison so the hash does not depend on collection order. Each
        /// node's links are written with that node as the root object.
        /// </summary>
        private void ExtraSerialize(IBinarySerializer writer) {
            if (writer.ForDebuggerHash || writer.ForGeneralHash) {
                HashSerializer hashSerializer = (HashSerializer) writer;

                foreach (AbstractNode node in Nodes.OrderBy(n =>n)) {
                    hashSerializer.DoWithDifferentRootObject(node, () => { writer.Write(node.Links); });
                }
            }
        }

        /// <summary>
        /// Each part is written only when the writer asks for it: flag, shown nodes, not-shown
        /// nodes, metadata, then the hash-only extras.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            if (writer.ShouldSerialize(UserReadOnlySessionsInScreensPropertyMetadata)) {
                    writer.Write(_userReadOnlySessionsInScreens);
            }
            if (writer.ShouldSerialize(NodesShownInESpaceTreeCollectionMetadata)) {
                writer.Write(NodesShownInESpaceTree);
            }
            if (writer.ShouldSerialize(NodesNotShownInESpaceTreeCollectionMetadata)) {
                writer.Write(NodesNotShownInESpaceTree);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                writer.Write(Metadata);
            }

            ExtraSerialize(writer);
        }

        /// <summary>
        /// Assigns the field directly, so loading records no change and raises no update.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            _userReadOnlySessionsInScreens = loader.GetBoolean(UserReadOnlySessionsInScreensPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, UserReadOnlySessionsInScreensPropertyMetadata)) {
                saver.AddAttribute(UserReadOnlySessionsInScreensPropertyMetadata, _userReadOnlySessionsInScreens);
            }
        }

        /// <summary>
        /// LoadCacheableChildren's result becomes the IsLoaded flag, which decides whether a later
        /// getter call still has to load. Metadata is loaded eagerly.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(NodesShownInESpaceTreeCollectionMetadata)) {
                _nodesShownInESpaceTreeIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.NodesShownInESpaceTree);
            }
            if (loader.ShouldLoad(NodesNotShownInESpaceTreeCollectionMetadata)) {
                _nodesNotShownInESpaceTreeIsLoaded = loader.LoadCacheableChildren(this, CollectionIndex.NodesNotShownInESpaceTree);
            }
            if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                loader.LoadChildren(this, (CollectionIndex)ChildrenProperties.AbstractFlow_Metadata);
            }
        }

        /// <summary>
        /// Normally each node collection is saved separately, sorted by Key for stable output. When
        /// twin collections are concatenated, both go out in one SaveTwinCollections call, which is
        /// not gated by ShouldSave. Metadata keeps its sequence order because that order is merged
        /// separately.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (!saver.ShouldConcatTwinCollections) {
                if (saver.ShouldSave(this, NodesShownInESpaceTreeCollectionMetadata)) {
                    saver.SaveCacheableChildren(this, NodesShownInESpaceTreeCollectionMetadata, NodesShownInESpaceTree.OrderBy(o => o.Key).ToList(), NodesShownInESpaceTree.Count);
                }
            }
            else {
                saver.SaveTwinCollections(this, NodesShownInESpaceTreeCollectionMetadata, NodesShownInESpaceTree.OrderBy(o => o.Key).ToList(), NodesNotShownInESpaceTreeCollectionMetadata, NodesNotShownInESpaceTree.OrderBy(o => o.Key).ToList());
            }
            if (!saver.ShouldConcatTwinCollections && saver.ShouldSave(this, NodesNotShownInESpaceTreeCollectionMetadata)) {
                saver.SaveCacheableChildren(this, NodesNotShownInESpaceTreeCollectionMetadata, NodesNotShownInESpaceTree.OrderBy(o => o.Key).ToList(), NodesNotShownInESpaceTree.Count);
            }
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        /// <summary>
        /// Raises the property update only if the merge actually set this property.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(UserReadOnlySessionsInScreensPropertyMetadata)) {
                OnPropertyUpdate(UserReadOnlySessionsInScreensPropertyMetadata);
            }
        }

        /// <summary>
        /// Copies the foreign flow's value through the setter with Merge as the reason, which
        /// records and notifies a real change. Skipped properties are collected so the caller can
        /// tell them apart.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);

            AbstractFlow foreignObject = (AbstractFlow) Match.ForeignObject;
            
            if (Match.SkipProperty(UserReadOnlySessionsInScreensPropertyMetadata)) {
                skippedProperties.Add(UserReadOnlySessionsInScreensPropertyMetadata);
            }
            else {
                SetUserReadOnlySessionsInScreens(foreignObject.UserReadOnlySessionsInScreens, SetReason.Merge);
            }
        }

        /// <summary>
        /// Built on first read and shared statically: the boolean descriptor plus one children
        /// wrapper for each of the three collections.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>() {
                        UserReadOnlySessionsInScreensPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.NodesShownInESpaceTree, "NodesShownInESpaceTree"),
                        new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.NodesNotShownInESpaceTree, "NodesNotShownInESpaceTree"),
                        new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }
        
        /// <summary>
        /// Built once under a lock on the type and shared by every instance. inheritedProperties is
        /// always empty here, so the result is the specific list reordered by
        /// CustomizePropertiesOrder on whichever instance reads it first.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(AbstractFlow)) {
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

        /// <summary>
        /// Reports an ElementsMetadata usage if at least one metadata child's kind has no model
        /// feature or a different one. An empty Metadata sequence, or one whose children are all
        /// ElementsMetadata kinds, reports nothing here.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
    
        /// <summary>
        /// Adds no scope entries beyond those of the base cache.
        /// </summary>
        protected class AbstractFlowScopeCache : AbstractObjectScopeCache {
            

            private AbstractFlow Owner {
                get {
                    return (AbstractFlow) owner;
                }
            }

        

            public AbstractFlowScopeCache(AbstractFlow owner) : base(owner) { }
        
            protected override void AddEntries() {
                base.AddEntries();
            }
        
        }

        /// <summary>
        /// Passes its arguments straight to the base entry and exposes the owner as an
        /// AbstractFlow.
        /// </summary>
        protected class AbstractFlowScopeEntry : AbstractObjectScopeEntry {
            

            private AbstractFlow Owner {
                get {
                    return (AbstractFlow) OwnerObject;
                }
            }
            
            public AbstractFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractFlow owner) : base(parent, context, owner) { }

        }
    }
}
