/*
 * Models a directed link (connector) from a parent source node to a target node in the flow model,
 * and holds a child sequence of metadata objects. The source is the parent object, while the
 * target is a field that is kept in step with the target's referer list. Every target change goes
 * through SetTargetNode, which records the change, swaps the referer registration and deletes the
 * link when the target becomes null. The rest of the class plugs the target reference and the
 * metadata collection into serialization, XML load/save, merge, import refresh, reference
 * replacement and the V1 connector API.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;

using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Hashes;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Commands;

using WebWidgetEvents = ServiceStudio.Model.WebWidgetEvents;

using IParent = ServiceStudio.Model.Interfaces.IParent<ServiceStudio.Model.AbstractMetadata>;
#endregion

namespace ServiceStudio.Model {
    #region Designed Extension - BEGIN

    public abstract partial class AbstractLink
    {
        /// <summary>
        /// Forwards to the IParent&lt;AbstractLink&gt; constructor by casting the node, so a parent
        /// node type that does not implement that interface fails here with an
        /// InvalidCastException.
        /// </summary>
        protected AbstractLink(AbstractNode parent, AbstractNode targetNode) : this((Interfaces.IParent<AbstractLink>)parent, targetNode)
        {
            return;
        }

        /// <summary>
        /// A new link from the parent node to the target node; the target lists the link among its referers.
        /// </summary>
        protected AbstractLink(Interfaces.IParent<AbstractLink> parent, AbstractNode targetNode) : base(parent.AsAbstractObject)
        {
            //Cannot do an Enumerable.Empty as it breaks the cast to SSSequence
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // The target assignment and the referer registration happen under the object's write
            // lock, so the field and the target's referer list change together.
            EnterWriteLock();
            try
            {
                _targetNode = targetNode;
                if (_targetNode != null)
                {
                    // Registering the link as a referer is what lets the target find links
                    // pointing at it, for example through ReferersOfType.
                    _targetNode.AddReferer(this);
                }
            }
            finally
            {
                ExitWriteLock();
            }
        }
    }

    #endregion Designed Extension - END

    /// <summary>
    ///Abstract node link base class.
    ///</summary>
    public abstract partial class AbstractLink : AbstractObject, IConnector, IActionConnector, IProcessConnector, IIgnoredInMultipleSelection, IReferer, IParent
    {
        // chosen: the tree holds no value for this (the descriptor's flags); the name and label are TargetNodePropertyMetadata's.
        public static readonly ModelObjectPropertyDescriptor<AbstractLink, AbstractNode> TargetNodePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.TargetNodePropertyDescriptor(
            new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ObjectReference, "TargetNode", "Target", null, null, false, false, false, true, true, false, false, obj => null),
            obj => TargetNodePropertyMetadata, obj => obj.TargetNode, (obj, val) => obj.TargetNode = val);
        /// <summary>
        /// Starts as an empty sequence and is replaced by an owned sequence on first child add or
        /// during load. It is never left null; the deserializing constructor restores the empty
        /// sequence when null is read.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private AbstractNode _targetNode;
        /// <summary>
        /// Per-instance cache built lazily by the Properties getter on its first call.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every link instance. They are filled on first access by
        /// SpecificPropertyCollection and PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Key-based constructor used when the object is created from a key; it only resets the
        /// metadata to the empty sequence and sets no target.
        /// </summary>
        protected AbstractLink(BridaNia.ObjectKeys.ObjectKey key) : base(key)
        {
            //Cannot do an Enumerable.Empty as it breaks the cast to SSSequence
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region Links and Nodes

        #region Overrides

        /// <summary>
        /// A link that backs one of its parent Switch's Conditions is hidden from V1 child
        /// enumeration; in that case AsV1Object exposes the condition object instead.
        /// </summary>
        protected override bool ExcludeFromV1Children
        {
            get
            {
                //SwitchCondition are not ISSObject and require special visiting so we don't allow visiting them through their base
                if (GetParent() is Switch switchNode && switchNode.Conditions.FirstOrDefault(c => ReferenceEquals(c.Link, this)) != null)
                {
                    return true;
                }
                return base.ExcludeFromV1Children;
            }
        }

        /// <summary>
        /// For a Switch parent, this returns the SwitchCondition whose Link is this very instance
        /// (a reference comparison). Any other link, or a Switch link with no matching condition,
        /// falls back to the base V1 object.
        /// </summary>
        internal override IObjectSignature AsV1Object
        {
            get
            {
                //SwitchCondition are not ISSObject and require special visiting so we don't allow visiting them through their base
                if (GetParent() is Switch switchNode)
                {
                    var nativeCondition = switchNode.Conditions.FirstOrDefault(c => ReferenceEquals(c.Link, this));
                    if (nativeCondition != null)
                    {
                        return nativeCondition;
                    }
                }
                return base.AsV1Object;
            }
        }

        /// <summary>
        /// The source is always the parent node, so it is read-only through the connector
        /// interface.
        /// </summary>
        IFlowNode IConnector.Source => SourceNode;

        IFlowNode IConnector.Target
        {
            get => TargetNode;
            // TryCast converts the V1 node to an AbstractNode, naming the "Target" property. The
            // assignment then goes through the TargetNode setter, so validation runs and a null
            // target deletes the link.
            set => TargetNode = API.V1.ModelExtensions.TryCast<AbstractNode>(this, value, "Target");
        }

        IEnumerable<string> IConnector.TextResourcesIds => GetTextResourcesIds();

        /// <summary>
        /// Passes a delegate rather than the current sequence, so the wrapper is not tied to
        /// whichever sequence object _metadata holds when the wrapper is created.
        /// </summary>
        ISequence<BridaNia.Model.IMetadata> IConnector.Metadata =>
            new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);

        IEnumerable<ITextResource> IConnector.TextResources
        {
            get
            {
                // A link without text resources yields an empty sequence instead of null.
                IEnumerable<ITextResource> resources = this.TextResources?.Resources;
                return resources ?? Enumerable.Empty<ITextResource>();
            }
        }

        T IConnector.CreateMetadata<T>(string name, string managedBy)
        {
            // Creates metadata of type T with this link as its parent, passing null for the second
            // factory argument along with the given name and managing owner.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void IConnector.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // Converts the V1 culture enumeration to a CultureInfo before delegating to the
            // model's translation method.
            CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
        }

        void IConnector.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// These casts throw InvalidCastException when the node is not an action node. The same
        /// applies to the process-connector casts below for non-process nodes.
        /// </summary>
        IActionNode IActionConnector.Source => (IActionNode)SourceNode;

        IActionNode IActionConnector.Target
        {
            get => (IActionNode)TargetNode;
            set => TargetNode = API.V1.ModelExtensions.TryCast<AbstractNode>(this, value, "Target");
        }

        IProcessNode IProcessConnector.Source => (IProcessNode)SourceNode;

        IProcessNode IProcessConnector.Target
        {
            get => (IProcessNode)TargetNode;
            set => TargetNode = API.V1.ModelExtensions.TryCast<AbstractNode>(this, value, "Target");
        }

        #region Initialization (place here any logic needed to setup the node)
        /// <summary>
        /// Method that is called after the outer object is associated with a parent and the object is ready to be used.
        /// The object will be properly serialized AFTER this step
        /// </summary>
        public override void OnAfterInit()
        {
            // The base initialization runs first, so the parent, which is the source node, is
            // attached before LinkAllowed inspects the source/target pair.
            base.OnAfterInit();

            //Validate that we are connecting the right types of nodes between them. Discard connection if it's the case
            if (!AbstractNode.LinkAllowed(this))
            {
                // Throwing here rejects the link at creation time whenever the source and target
                // node kinds may not be connected.
                throw new InvalidOperationException("Can not create a link connecting these nodes");
            }
        }

        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();

            // A link with a null target has no referers to notify, so the check skips the
            // invalidation.
            if (TargetNode != null)
            {
                // Submit-widget click events and destination nodes that point at the target have
                // their self-verification caches invalidated, because removing this link can
                // change their verification result. RefreshState does the same after a merged
                // target change.
                TargetNode.ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply(widget => widget.InvalidateSelfVerifyCache());
                TargetNode.ReferersOfType<AbstractDestinationNode>().Apply(widget => widget.InvalidateSelfVerifyCache());
            }
        }

        #endregion

        /// <summary>
        /// Gets/sets the source node.
        /// Setting it to null will delete the link.
        /// </summary>
        public AbstractNode SourceNode
        {
            // The source is derived from the parent, so the cast assumes the parent is an
            // AbstractNode.
            get => (AbstractNode)GetParent();
            set
            {
                // Assigning the current target as the source is silently ignored, so no self-loop
                // is created through this setter.
                if (value != TargetNode)
                {
                    if (value == null)
                    {
                        Delete();
                    }
                    else if (AbstractNode.CanChangeLinkSource(this, value))
                    {
                        // The target is captured before Delete, so the replacement link from the
                        // new source still points at the same node. The source is never moved in
                        // place: this instance is deleted and value.LinkTo creates a new link
                        // object, so references to this instance end up on a deleted link.
                        var target = TargetNode;
                        Delete();
                        value.LinkTo(target);
                    }
                    else
                    {
                        // Nothing has been deleted when this throws, because CanChangeLinkSource
                        // is checked before Delete.
                        throw new InvalidOperationException("Cannot change the source node to {0}.".F(value.DisplayName));
                    }
                }
            }
        }

        /// <summary>
        /// Links the specified node in the middle of this link.
        /// </summary>
        /// <param name="middleNode">The middle node.</param>
        public void Split(AbstractNode middleNode)
        {
            // The link is redirected through the TargetNode setter, so middleNode is validated and
            // the assignment throws if CanChangeLinkTarget rejects it. Example: for A -> B split
            // with M, this link becomes A -> M and the old target B is kept for the second hop.
            AbstractNode targetNode = TargetNode;
            TargetNode = middleNode;

            // If middleNode cannot reach the old target, only the first hop exists afterwards and
            // the old target is no longer reached through this path.
            if (middleNode.CanBeLinkedTo(targetNode))
            {
                middleNode.LinkTo(targetNode);

                // Give proper outgoing links to middle node
                if (middleNode.Links.IsSingle())
                {
                    if (middleNode is ForEach forEachNode)
                    {
                        // When LinkTo produced a Cycle link from a ForEach, or a True link from an
                        // If, SwapConnectors is called on the node. Enumerable.Single throws if
                        // there is not exactly one link to the target.
                        if (Enumerable.Single(forEachNode.GetLinksTo(targetNode)) is Links.Cycle) forEachNode.SwapConnectors();
                    }
                    else if (middleNode is If ifNode)
                    {
                        if (Enumerable.Single(ifNode.GetLinksTo(targetNode)) is Links.True) ifNode.SwapConnectors();
                    }
                }
            }
        }

        public override string ToString()
        {
            // Example: source "Start", target "End" and display name "ok" give "Start -> End
            // (ok)". A missing node contributes an empty string, and an empty display name drops
            // the parenthesised part.
            return SourceNode?.ToString() + " -> " + TargetNode?.ToString() + (DisplayName.IsEmpty() ? string.Empty : " (" + DisplayName + ")");
        }

        protected override MergeId InnerGetMergeId()
        {
            // A unique link kind occurs at most once per parent, so parent plus tag name
            // identifies it for merging. Other kinds append the tag name to the target's merge id,
            // which distinguishes two links of the same kind from one source to different targets.
            if (AbstractLinkKind.IsUnique)
            {
                return new MergeId(GetParent(), TagName);
            }
            return TargetNode.GetMergeId().Append(TagName);
        }
        #endregion Overrides

        #region Implementations
        public abstract AbstractLinkKind AbstractLinkKind { get; }

        /// <summary>
        /// Sealed so that the object kind of any link is always its link kind.
        /// </summary>
        public sealed override AbstractObjectKind AbstractObjectKind => AbstractLinkKind;
        #endregion Implementations

        #region TargetNode
        // The getter/setter delegates
        static readonly Func<AbstractLink, AbstractNode> _targetNodeGetter = (AbstractLink obj) => obj._targetNode;
        /// <summary>
        /// These delegates read and write the raw field, bypassing SetTargetNode. CreateChangeField
        /// uses them to capture and restore the previous target.
        /// </summary>
        static readonly Action<AbstractLink, AbstractNode> _targetNodeSetter = (AbstractLink obj, AbstractNode val) => obj._targetNode = val;

        // The meta information for this property, used by runtime to get to this metadata
        internal static new readonly PropertyMetadata TargetNodePropertyMetadata = new PropertyMetadata("TargetNode",
                                                "Target", true, "",
                                                true,
                                                false, false,
                                                false, false, false,
                                                false, false, false, false, false,
                                                false, false, false, null);

        /// <summary>
        /// Sets the target node.
        /// </summary>
        private void SetTargetNode(AbstractNode value, SetReason reason)
        {
            // Assigning the same target skips the lock, the change record and the events. The null
            // check after the block still runs, so setting null on a link that already has no
            // target deletes it.
            if (_targetNode != value)
            {
                EnterWriteLock();
                try
                {
                    // Merge and reference replacement pass other reasons and so skip the
                    // CanChangeLinkTarget check.
                    if (reason == SetReason.PropertyChanged)
                    {
                        //Only run the validation when the targetNode is set from the outside
                        ValidateTargetNodeChange(ref value);
                    }

                    var oldValue = _targetNode;

                    //TargetNode
                    this.CreateChangeField(_targetNodeGetter, _targetNodeSetter, TargetNodePropertyDescriptor.PropertyCSharpType);
                    _targetNode = value;

                    // The new target gains this referer before the old one loses it; when both are
                    // the same node, the block is skipped by the equality check above.
                    if (_targetNode != null)
                    {
                        _targetNode.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // The property-update event fires while the write lock is still held.
                    OnPropertyUpdate(TargetNodePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            // A null target deletes the link after the lock is released. This applies to every
            // reason, so a merge or reference replacement that resolves to no node also deletes
            // the link.
            if (value == null)
            {
                Delete();
            }
        }

        /// <summary>
        /// Null is accepted without a check because SetTargetNode turns a null target into a
        /// deletion.
        /// </summary>
        void ValidateTargetNodeChange(ref AbstractNode newValue)
        {
            if (newValue != null)
            {
                if (!AbstractNode.CanChangeLinkTarget(this, newValue))
                {
                    throw new InvalidOperationException("Cannot change the target node to {0}.".F(newValue.DisplayName));
                }
            }
        }
        /// <summary>
        /// Gets/sets the target node.
        /// Setting it to null will delete the link.
        /// </summary>
        public AbstractNode TargetNode
        {
            get => _targetNode;
            set
            {
                // External assignments always use PropertyChanged, so they are validated. Internal
                // paths call SetTargetNode directly with other reasons.
                SetTargetNode(value, SetReason.PropertyChanged);
            }
        }
        public override bool IsMergeUnit => false;

        public override bool SupportsFind => false;

        #endregion TargetNode

        #region Actions
        /// <summary>
        /// Parent-dependent actions run with the source node as the parent and this link as the
        /// subject.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(SourceNode, this);
        }
        #endregion Actions

        #region Properties
        /// <summary>
        /// Gets the properties of this node.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once per instance by appending the target descriptor to the base
                // properties; later calls return the same array.
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        TargetNodePropertyDescriptor
                        ).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Only the "TargetNode" name is handled here; every other name is resolved by the base
            // class.
            if (name == TargetNodePropertyDescriptor.Name)
            {
                return TargetNodePropertyDescriptor;
            }

            return base.GetPropertyByName(name);
        }
        #endregion Properties

        #region Validations
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);

            // Adds a verification message when the mandatory target is missing.
            TargetNodePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion Validations

        #endregion Links and Nodes

        #region Collection indices
        #region Metadata
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            // The private setter records a change only when a different sequence object is
            // assigned; AddChild uses it when Collections.Initialize replaces the empty
            // placeholder.
            private set
            {
                if (_metadata != value)
                {
                    this.CreateChangeField(_metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // The merge match's foreign object is assumed to be an AbstractLink.
            var foreignObject = (AbstractLink)Match.ForeignObject;
            // The metadata order is merged only when the Elements collection is not skipped. A
            // collection-update event is raised only when MergeOrderWith reports that the order
            // actually changed.
            if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Elements)
                && this.Metadata != null
                && this.Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // The Elements collection accepts only metadata kinds, and only those whose
            // IsAllowedIn accepts this link.
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Elements)
            {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }

            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Elements)
                return _metadata;

            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Elements)
            {
                // The asserted precondition depends on a feature flag. With the flag off the
                // current sequence must be read-only; with it on, it must be read-only or the
                // collection index may contain system objects.
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                {
                    _metadata.IsReadOnly.MustBeTrue();
                }
                else
                {
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // With nothing loaded yet, a fresh sequence owned by this link is created, sized
                // to the announced capacity.
                if (Collections.IsEmpty(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                        owner: this,
                        collectionMetadata: MetadataCollectionMetadata,
                        capacity: capacity);
                }
                else
                {
                    //During widget cloning we may need to expand the collection in case the InitializeCollection was already called for other moments
                    _metadata.All(x => x.FromSystemStructure).MustBeTrue();

                    // Existing entries must all come from the system structure. They are kept and
                    // placed first in a larger sequence. Example: capacity 3 with 2 system entries
                    // creates a sequence of capacity 5, with the two system entries at the front.
                    var system = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(
                        owner: this,
                        collectionMetadata: MetadataCollectionMetadata,
                        capacity: capacity + system.Count);
                    _metadata.AddAll(system);
                }
            }
            else
            {
                // Any other collection index is handled by the base class.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Elements)
            {
                // Returns true for the empty placeholder as well as for an owned sequence without
                // children.
                return Collections.IsEmpty(this.Metadata);
            }

            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        void IParent.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // The add runs through DoModelChangeAffectingScopeCaches, so scope caches are kept
            // consistent with the structural change, including during lazy loading.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // Initialize swaps the empty placeholder for a sequence owned by this link before
                // the first child is added; the change goes through the private setter, which
                // records it.
                this.Metadata = Collections.Initialize(this.Metadata, owner: this, MetadataCollectionMetadata);
                // AndCheckResult asserts that the add succeeded.
                this.Metadata.Add(child).AndCheckResult(); //Should use the Metadata to account for the ConvertByDefault behaviour
            });

            // The after-add hook runs before the ChildCreated collection event is raised.
            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent.RemoveChild(AbstractMetadata child)
        {
            //We can't use context.Metadata because DelayedDelete could already have been called by a Cut operation
            int indexInParent = this.Metadata.IndexOf(child).AndCheckResult(); //Should use the Metadata to account for the ConvertByDefault behaviour

            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, action: () =>
            {
                this.Metadata.RemoveAt(indexInParent); //Should use the Metadata to account for the ConvertByDefault behaviour
            });

            // Unlike AddChild, the ChildDeleted event is raised before the after-removal hook
            // runs.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A child's property change surfaces as a ChildUpdated event on the metadata
            // collection, carrying the original change details and the change-tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata: originalChangeMetadata, originalChangeMetadataOwner: originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }
        /// <summary>
        /// Every metadata child belongs to the single Elements collection, so the child argument
        /// does not influence the result.
        /// </summary>
        CollectionMetadata IParent.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any metadata kind maps to the Elements collection; other kinds are resolved by the
            // base class.
            if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            return base.GetChildCollectionMetadataForKind(kind);
        }

        // The getter/setter delegates
        static readonly Func<AbstractLink, ISSSequence<AbstractMetadata>> _metadataGetter = (AbstractLink obj) => obj._metadata;
        /// <summary>
        /// Raw field accessors that the Metadata setter's change record uses to capture and restore
        /// the previous sequence.
        /// </summary>
        static readonly Action<AbstractLink, ISSSequence<AbstractMetadata>> _metadataSetter = (AbstractLink obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;
        // The meta information for this collection, used by runtime to get to this metadata
        internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Elements,
                                                null,
                                                false,
                                                false,
                                                true,
                                                false, false, false, false,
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
                                                false);

        #endregion Metadata
        #endregion Collection Indices

        #region Relationships
        #region Serialization
        /// <summary>
        /// The reads follow the same order as Serialize writes: first the target, then the
        /// metadata. The target is assigned directly, without SetTargetNode.
        /// </summary>
        protected AbstractLink(IUndoDeserializer reader) : base(reader)
        {
            //Cannot do an Enumerable.Empty as it breaks the cast to SSSequence
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            //targetNode - could be null after a cut operation where this link was not removed directly
            reader.Read(out _targetNode);
            //metadata - could be null
            reader.Read(out _metadata);
            // A null sequence read from the stream is replaced by the empty placeholder, keeping
            // the never-null invariant.
            if (_metadata == null)
            {
                //Cannot do an Enumerable.Empty as it breaks the cast to SSSequence
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Each part is written only when the serializer asks for that property or collection.
            if (writer.ShouldSerialize(TargetNodePropertyMetadata))
            {
                writer.Write(_targetNode);
            }
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write<AbstractMetadata>(this.Metadata);
            }
        }
        #endregion Serialization

        #region Xml
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Loads the reference directly into the field, so no validation, change record or
            // update event runs during load.
            _targetNode = loader.LoadReference<AbstractNode>(this, TargetNodePropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, TargetNodePropertyMetadata))
            {
                // A missing target is saved as a null reference.
                saver.SaveReference(this, TargetNodePropertyMetadata, null, _targetNode == null ? null : (AbstractObject)_targetNode);
            }
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Metadata children are loaded into the Elements collection only when the loader
            // requests that collection.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Elements);
            }
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Conditional collection
                saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, Metadata.Count);
            }
        }

        #endregion Xml

        #region References

        public override void
            ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            // Only a reference to the current target is replaced. A newObject that is not an
            // AbstractNode becomes null, and SetTargetNode then deletes the link.
            if (_targetNode != null)
            {
                if (ReferenceEquals(previousObject, _targetNode))
                {
                    var newTargetNode = newObject as AbstractNode;
                    // ReferenceReplaced skips the CanChangeLinkTarget validation, but the change
                    // is still recorded and the referer lists are updated.
                    SetTargetNode(newTargetNode, SetReason.ReferenceReplaced);
                }
            }
        }

        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            // Asserts that change tracking is off, because the field is cleared below without a
            // change record or referer update.
            OwnerESpace.TrackChanges.MustBeFalse();

            if (_targetNode != null)
            {
                if (ReferenceEquals(previousObject, _targetNode))
                {
                    _targetNode = null;
                }
            }
        }

        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                // Yields the base references first, then the target when there is one.
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }

                if (_targetNode != null)
                {
                    yield return _targetNode;
                }
            }
        }
        #endregion References

        #endregion Relationships

        #region Merge

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            // The target's update event is raised only when the merge actually set that property.
            if (wasSet(TargetNodePropertyMetadata))
            {
                // Events on self for target node
                OnPropertyUpdate(TargetNodePropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            //Variable to access compare object
            var foreignObject = (AbstractLink) Match.ForeignObject;

            // A skipped target is reported back through skippedProperties and left unchanged.
            if (Match.SkipProperty(TargetNodePropertyMetadata))
            {
                skippedProperties.Add(TargetNodePropertyMetadata);
            }
            else
            {
                //Copy targetNode
                AbstractNode foreignForeignObjectTargetNode = foreignObject.TargetNode;
                AbstractNode foreignForeignObjectTargetNodeTranslatedToLocal = null;
                if (foreignForeignObjectTargetNode != null)
                {
                    // The foreign target is translated to its local counterpart. A missing or
                    // zombie local node resolves to null, and the Merge-reason SetTargetNode call
                    // then deletes the link.
                    foreignForeignObjectTargetNodeTranslatedToLocal = (AbstractNode)this.MatchTree.ForeignToLocal(foreignForeignObjectTargetNode);
                    if (foreignForeignObjectTargetNodeTranslatedToLocal != null && foreignForeignObjectTargetNodeTranslatedToLocal.IsZombie)
                    {
                        foreignForeignObjectTargetNodeTranslatedToLocal = null;
                    }
                }
                SetTargetNode(foreignForeignObjectTargetNodeTranslatedToLocal, SetReason.Merge);
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // After import or merge, a link without a target, or one whose node kinds may no
            // longer be connected, is deleted. Returning early skips the cache invalidation below.
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Delete the link if no target node or if the nodes can no longer be connected.
                if (TargetNode == null || !AbstractNode.LinkAllowed(this))
                {
                    Delete();
                    return;
                }
            }

            // When the merge or import set the target, objects referring to the new target have
            // their verification caches invalidated, as in OnStartingToDelete.
            if (wasSet(TargetNodePropertyMetadata) && TargetNode != null)
            {
                TargetNode.ReferersOfType<WebWidgetEvents.AbstractSubmitWidgetOnClickEvent>().Apply(widget => widget.InvalidateSelfVerifyCache());
                TargetNode.ReferersOfType<AbstractDestinationNode>().Apply(widget => widget.InvalidateSelfVerifyCache());
            }
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // The base refresh runs first; a missing target then deletes the link instead of
            // leaving it as an unresolved reference.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            //Dependent objects that are imported or merged will become 0-shortcuts if their references are missing
            //Links are an exception that is handled in its own structured way. They are deleted if the target node is missing
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Delete the link if no target node.
                if (TargetNode == null)
                {
                    this.Delete();
                    return;
                }
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // For import and merge, the target value is coerced through its descriptor, with
                // the previous value kept.
                TargetNodePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #endregion Merge

        #region PropertyDescriptors
        protected override System.Collections.Generic.List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once for all links; it exposes the target descriptor and a wrapper for the
                // Elements children under the name "Metadata".
                if (specificProperties == null)
                {
                    specificProperties = new System.Collections.Generic.List<IPropertyDescriptor> {
                            TargetNodePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Elements, name: "Metadata")
                        };
                }
                return specificProperties;
            }
        }
        protected override System.Collections.Generic.List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type guards the shared static lists. Because inheritedProperties
                // is created empty here, the combined list holds the specific descriptors,
                // reordered by CustomizePropertiesOrder.
                lock (typeof(AbstractLink))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new System.Collections.Generic.List<IPropertyDescriptor>();
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new System.Collections.Generic.List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
        #endregion PropertyDescriptors

        #region ModelFeatures

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The ElementsMetadata feature is reported when any metadata child has a kind whose
            // feature is missing or different from ElementsMetadata. A link with no metadata
            // reports nothing.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion ModelFeatures

        #region Scope
        /// <summary>
        /// Scope cache for links; it adds no entries beyond those of AbstractObjectScopeCache.
        /// </summary>
        protected class AbstractLinkScopeCache : AbstractObjectScopeCache
        {
            AbstractLink Owner => (AbstractLink)owner;

            public AbstractLinkScopeCache(AbstractLink owner) : base(owner) { }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry for links; it passes the parent entry, context and owner to the base entry
        /// unchanged.
        /// </summary>
        protected class AbstractLinkScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractLink Owner => (AbstractLink)OwnerObject;

            public AbstractLinkScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractLink owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion Scope
    }
}
