/*
 * Models a script node that keeps a collection of metadata next to the text resources and links it
 * inherits from AbstractNode. The metadata field starts as a shared empty sequence. It is swapped
 * for a sequence owned by this node either while loading, in InitializeCollectionDuringLoad, or
 * before the first add, in IParent.AddChild. Each lookup method compares the collection index with
 * MetadataCollectionMetadata, answers for metadata itself and passes every other index to
 * AbstractNode. The nested Kind supplies the icon, the allowed parents, the factories used by the
 * loader, merge and parent-based creation, and the property list. The scope cache and scope entry
 * add nothing beyond their base classes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Properties;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.MetaModel;
using System.Diagnostics;
using ServiceStudio.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using BridaNia.RuntimeCommon;
using SSString = System.String;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {

        public sealed partial class ClearPointers : AbstractNode, IParent<AbstractMetadata>
        {
            /// <summary>
            /// Holds the shared empty sequence until load or the first add replaces it, so code
            /// that writes to it must go through one of those two paths and never add to the
            /// placeholder directly.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                // Kind.Instance is the single shared kind object for every ClearPointers node.
                get { return Kind.Instance; }
            }

            /// <summary>
            /// Returns true for every ClearPointers instance, whatever its contents.
            /// </summary>
            public override bool IsMetaObject { get { return true; } }

            #region Accept
            /// <summary>
            /// Double dispatch: because this is typed as ClearPointers here, the call picks the
            /// visitor overload for this node type rather than a base-type overload.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Same dispatch for the recursive walk; the VisitorResult from the visitor's OnEnter
            /// overload is returned unchanged to the caller.
            /// </summary>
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
            #region GetCollectionsThatMayHaveChildrenOfType

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Both collections are reported for intermediate objects, even though only
                // metadata holds them directly. Children reached through links are included here.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else
                {
                    // Any other requested type yields nothing; that type is only checked against
                    // the selector's known types.
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Unlike the non-direct variant, only the collection that directly holds that type
                // is reported.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else
                {
                    CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion

            #region Collection "Metadata"

            /// <summary>
            /// The static accessors give the undo machinery access to the field without
            /// per-instance delegates.
            /// </summary>
            private static readonly Func<ClearPointers, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<ClearPointers, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Shared descriptor of the metadata collection. Its CollectionIndex is the value every
            /// routing method below compares against to decide whether a request concerns
            /// _metadata.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// The setter is private, so outside code cannot swap the sequence; it changes only
            /// through the IParent&lt;AbstractMetadata&gt; members and the load path.
            /// </summary>
            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                private set
                {
                    if (_metadata != value)
                    {
                        // The old reference is recorded for undo before it is replaced, and only
                        // when the reference actually changes.
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            #region Constructors
            /// <summary>
            /// All three public constructors funnel into the base IParent constructor, so each
            /// parent type builds the node the same way.
            /// </summary>
            public ClearPointers(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public ClearPointers(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }

            public ClearPointers(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent)
            {
            }
            #endregion

            #region Merge sequences order
            /// <summary>
            /// The base sequences are merged first, then this node's metadata order is brought into
            /// line with the matched foreign node.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // This cast assumes the matched foreign object is also a ClearPointers.
                var foreignObjectAsClearPointers = (ClearPointers)Match.ForeignObject;

                // When the match says to skip the metadata collection, the local order is left as
                // it is and no event is raised.
                if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex))
                {
                    // The collection-moved event fires only when the merge actually changed the
                    // order.
                    if (Metadata != null && Metadata.MergeOrderWith(foreignObjectAsClearPointers.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }

            }
            #endregion

            #region Collection handling
            /// <summary>
            /// The order here is text resources, then metadata, then links. Code that walks child
            /// collections sees them in this order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    // A child is accepted only if it is a metadata kind and that kind itself
                    // allows this parent.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }

                // Text resources and links, and any other index, are decided by AbstractNode.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field itself, which may still be the empty placeholder;
            /// skipUnloadedObjects plays no part for metadata.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    return _metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    // The collection must still be the read-only placeholder at load time, unless
                    // the feature flag permits collections holding system objects.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    else
                    {
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }

                    // With no preloaded items, a fresh owned sequence of exactly the requested
                    // capacity is made, and the method stops there.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }
                    // Preloaded items must all be system-structure objects. They are kept at the
                    // front, and the capacity grows by their count. For example, 2 system items
                    // plus a capacity of 4 gives a capacity of 6.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                    // The old reference is kept before the field is reassigned, so its items can
                    // be copied into the new sequence in their original order.
                    var systemResources = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemResources.Count);
                    _metadata.AddAll(systemResources);
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Reads the property, so a node still holding the placeholder reports the collection
            /// as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    return Metadata.IsEmpty();
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// The replacement and the add both run inside DoModelChangeAffectingScopeCaches. The
            /// add notices follow only after that call returns, so listeners see the child already
            /// in place.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // The empty placeholder is replaced by an owned sequence before the first add,
                    // and the replacement is recorded for undo.
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is taken before removal because it is passed to OnAfterChildRemoved,
                // and the check throws if the child is absent.
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(() => Metadata.RemoveAt(indexInParent));
                // The collection-deleted event is raised before OnAfterChildRemoved. This is the
                // reverse of AddChild, where OnAfterChildAdded comes first.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// The original change metadata, its owner and the tracking flag are passed on, so the
            /// collection update is reported as coming from the child's own change.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }


            /// <summary>
            /// The child is not examined; every metadata child belongs to the single metadata
            /// collection.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the current sequence, which before the first add is the shared placeholder
            /// rather than an owned one.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }


            /// <summary>
            /// Any metadata kind maps to the metadata collection; every other kind is resolved by
            /// AbstractNode.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                else return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion

            #region Kind
            public sealed partial class Kind : AbstractNodeKind<ClearPointers.Kind>
            {
                /// <summary>
                /// Loaded once by the static constructor and shared by every ClearPointers node.
                /// </summary>
                private static readonly Icon _icon;
                public override string TagName => "ScriptNodes.ClearPointers";
                public override string DisplayName => "Clear Pointers";
				public override Icon Icon => _icon;
                
                                public override bool ExcludeFromAutoDoc => true;

                static Kind()
                {
                    _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/ClearPointers.ico");
                }

                /// <summary>
                /// Loading and merging both build the node from its key with the same constructor,
                /// rather than through the parent-based constructor.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ClearPointers(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(BridaNia.ObjectKeys.ObjectKey key)
                {
                    return new ClearPointers(key);
                }
                
                public override AbstractNode CreateInstanceInParent(ServiceStudio.Model.Interfaces.IParent<AbstractNode> parent)
                {
                    return new ClearPointers(parent);
                }

                /// <summary>
                /// Both conditions must hold: the base check, and a parent kind that is exactly
                /// TaskPreparation or TaskValidations. Any other parent kind is refused even when
                /// the base check passes.
                /// </summary>
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    return (
                                 this.BaseIsAllowedInKind(parentKind)
                                 && ((parentKind == ScriptFlows.TaskPreparation.Kind.Instance)
                                  || (parentKind == ScriptFlows.TaskValidations.Kind.Instance)
                                 )
                            );
                }

                public override bool IsShownInESpaceTree => true;

                public override bool GenerateScriptingMetadata => false;

                public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.ClearPointers;
                
                
                /// <summary>
                /// Only the position (X, Y) and the disabled flag inherited from AbstractNode are
                /// exposed; ClearPointers adds no properties of its own.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Pair<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties {
                    get {
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.XPropertyDescriptor, AbstractNode.XPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.YPropertyDescriptor, AbstractNode.YPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(AbstractNode.IsDisabledPropertyDescriptor, AbstractNode.IsDisabledPropertyMetadata);
                    }
                }
                
                /// <summary>
                /// ClearPointers declares no runtime properties, so this returns an empty sequence.
                /// </summary>
                public override IEnumerable<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>> RuntimeProperties {
                    get {
                        return Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<SSString, bool, SSString>>();
                    }
                }
                
                /// <summary>
                /// Lists links before metadata and leaves out text resources, unlike
                /// ChildCollections, which returns text resources, metadata, then links.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children {
                    get {
                        yield return AbstractNode.LinksCollectionMetadata;
                        yield return ScriptNodes.ClearPointers.MetadataCollectionMetadata;
                    }
                }
            }
            #endregion

            #region MetadataCollectionMetadata
            #endregion
            
            #region Collections
            
            
            /// <summary>
            /// Hides the base member with new and uses the same mapping as
            /// GetCollectionsThatMayHaveChildrenOfTypeDirectly. Callers typed as the base class
            /// reach the base version, not this one.
            /// </summary>
            internal new IEnumerable<CollectionMetadata> OwnedAndReferenceChildrenCollectionsForCommandListEnabledState<Type>() {
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject)) {
                    yield return ClearPointers.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                }
                else {
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            #endregion
            
            /// <summary>
            /// The scope cache adds no entries beyond AbstractNode's; its Owner property only
            /// narrows the base owner to ClearPointers.
            /// </summary>
            private class ClearPointersScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                
                private new ClearPointers Owner {
                    get { return ((ClearPointers) this.owner); }
                }
                
                public ClearPointersScopeCache(ClearPointers owner) : 
                        base(owner)
                {
                }
                
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            /// <summary>
            /// The scope entry likewise adds nothing to its base, apart from an Owner property that
            /// casts OwnerObject to ClearPointers.
            /// </summary>
            private class ClearPointersScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                
                private new ClearPointers Owner {
                    get { return ((ClearPointers) this.OwnerObject); }
                }
                
                public ClearPointersScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ClearPointers owner) : 
                        base(parent, context, owner)
                {
                }
            }
        }
    }
}
