/*
 * Base for flow nodes that jump to a destination. It owns an ordered collection of metadata
 * children and implements the parent, load, save, merge and property-descriptor plumbing for that
 * collection. The destination itself comes from GetDestination and the abstract
 * DestinationProperty. Members for parameters, reference names, hashing and merge matching forward
 * to the destination, or fall back to the node's own name or empty results when there is none. The
 * metadata field starts as a shared empty sequence and is replaced by a real collection on the
 * first added child or during load. The IReferer and by-name rebinding members throw, so callers
 * must not use the node through those interfaces.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Common;
using C5;
using NRNodes = ServiceStudio.Model.NRNodes;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public abstract partial class AbstractGoToDestinationNode :
            AbstractNode,
            IFlowNode,
            IDestination,
            IServerScreenFlowNode,
            IObjectWithDestinationProperty,
            IObjectWithPropertiesReferedByName,
            IReferer,
            IInputParametersProvider,
            IParent<AbstractMetadata>
        {
            /// <summary>
            /// Kept non-null from construction, so reads such as Count, IsEmpty and Any work before
            /// any child exists; AddChild and InitializeCollectionDuringLoad replace it with a real
            /// collection.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Descriptor lists built lazily on first access and shared by every instance of this
            /// class.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The typed constructors all funnel into the IParent&lt;AbstractNode&gt; one, so an
            /// entity, a flow or a web interactive content node can own this node.
            /// </summary>
            protected AbstractGoToDestinationNode(AbstractEntity parent) : this((IParent<AbstractNode>)parent) { }
            protected AbstractGoToDestinationNode(AbstractFlow parent) : this((IParent<AbstractNode>)parent) { }
            protected AbstractGoToDestinationNode(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent) { }
            
            protected AbstractGoToDestinationNode(IParent<AbstractNode> parent) :base(parent)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try  {   }
                finally {
                    ExitWriteLock();
                }
            }

            protected AbstractGoToDestinationNode(ObjectKey key) : base(key)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            protected internal AbstractGoToDestinationNode( IParent<AbstractNode> parent, ObjectKey key ) : base( parent, key )
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try  {   }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Undo deserialization reads the metadata sequence back, and a null result is turned
            /// into the empty sequence so the non-null rule still holds.
            /// </summary>
            protected AbstractGoToDestinationNode(IUndoDeserializer reader) :base(reader)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read( out _metadata );
                if ( _metadata == null ) _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Hands the view a getter for Metadata rather than the current sequence, with an
            /// identity conversion to IMetadata.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata
            {
                get { return new SequenceOfModelObjects< IMetadata, AbstractMetadata >( () => Metadata, ( c ) => c ); }
            }

            IEnumerable<ITextResource> IFlowNode.TextResources
            {
                // Yields an empty sequence when the node has no text resources.
                get { return TextResources?.Resources ?? Enumerable.Empty< ITextResource >(); }
            }

            T IFlowNode.CreateMetadata< T >( string name, string managedBy )
            {
                // The new metadata is created through the model factory with this node as parent
                // and the given name and manager.
                return ModelFactory.Create< T >( this, null, name, managedBy );
            }

            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractGoToDestinationNodeKind AbstractGoToDestinationNodeKind { get; }

            /// <summary>
            /// Sealed so every subclass reports its node kind through
            /// AbstractGoToDestinationNodeKind.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind => AbstractGoToDestinationNodeKind;

            public override bool IsMergeUnit => true;

            public override bool SupportsFind => true;

            #region Properties
            public ISSSequence<AbstractMetadata> Metadata 
            {
                get { return _metadata; }
                // Assigning the same instance does nothing; otherwise a field change is recorded
                // through the static accessor pair before the new sequence is stored.
                private set { if ( _metadata != value ) { this.CreateChangeField(_metadataGetter, _metadataSetter ); _metadata = value; } }
            }
#endregion            

            /// <summary>
            /// Descriptor of the Metadata child collection, passed to every load, save, merge,
            /// acceptance and update-notification call for it.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata( BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof( AbstractMetadataKind ), false, true, false, false, true, false, false, false, false, false );

            /// <summary>
            /// Static accessors that let the recorded field change read and write _metadata on a
            /// given instance.
            /// </summary>
            private static readonly Func<AbstractGoToDestinationNode, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<AbstractGoToDestinationNode, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The merge match's foreign object is a node of this same type.
                var _match = (AbstractGoToDestinationNode) Match.ForeignObject;
                // Reorders Metadata after the foreign node's order unless the merge skips this
                // collection; the ChildMoved notification fires only when MergeOrderWith reports a
                // change.
                if ( !Match.SkipProperty( BridaNia.Model.Implementation.CollectionIndex.Metadata ) && Metadata != null && Metadata.MergeOrderWith( _match.Metadata ) ) OnCollectionUpdate( MetadataCollectionMetadata, UpdateReason.ChildMoved );
            }

            #region InnerElementsContainer

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // The Metadata collection accepts only metadata kinds that also allow this node as
                // their container.
                if ( collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata ) return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            #endregion

            #region IKeyOwner
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects=true)
            {
                // Returns the field as is, which may still be the empty placeholder.
                if ( collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata ) return _metadata;
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares the Metadata collection before loaded children are added, sized from the
            /// expected capacity. On entry the field must still be read-only, or, when the feature
            /// makes system-object collections writable, may be a collection allowed to hold system
            /// objects.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata)
                {
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    // With no existing items, a fresh collection bound to this node is created
                    // with exactly the requested capacity.
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing items must all come from the system structure; they are copied
                        // into a larger collection first. For example, 2 system items and a
                        // capacity of 5 give a collection sized 7 that starts with those 2.
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var oldMetadata = _metadata;
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldMetadata.Count);
                        _metadata.AddAll(oldMetadata);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }
            #endregion
            #region IParent<Metadata>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Metadata) return Metadata.IsEmpty();
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Initialize runs before each Add inside the scope-cache-affecting change, so the
            /// first child replaces the empty placeholder with a collection bound to this node. Add
            /// must succeed or AndCheckResult fails. The after-added hook and the ChildCreated
            /// notification run only after the change block.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () =>
                    {
                        Metadata = Metadata.Initialize( this, MetadataCollectionMetadata );
                        Metadata.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index must be found and is taken before removal. It is passed to
                // OnAfterChildRemoved after the ChildDeleted notification, so that hook receives
                // the child's former position.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    false,
                    () => Metadata.RemoveAt(indexInParent));
                
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Passes the original change details on, so the update is reported against the
                // Metadata collection together with the change that caused it.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                // Every metadata child lives in the single Metadata collection, so the child
                // argument is not consulted here or in GetChildCollection.
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Any metadata kind maps to the Metadata collection; other kinds go to the base
                // lookup.
                if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;

                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion                               

            #region AbstractObject and IObject members

            #region Saving
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                // Writes Metadata only when the writer asks for that collection.
                if ( writer.ShouldSerialize( MetadataCollectionMetadata ) ) writer.Write( Metadata );
                // For the compilation-interface hash, also writes the destination's
                // compilation-interface hash, or Guid.Empty without a destination, so a change in
                // the destination's interface changes this node's hash.
                if ( writer.ForCompilationInterfaceHash ) writer.Write( GetDestination() == null ? Guid.Empty : GetDestination().AsAbstractObject.GetHash( HashType.CompilationInterface ).Value );
            }
            
            protected override void InnerLoadChildren( IXmlDeserializer loader )
            {
                base.InnerLoadChildren( loader );
                // Metadata children are loaded after the base children, and only when the loader
                // accepts the collection.
                if ( loader.ShouldLoad( MetadataCollectionMetadata ) ) loader.LoadChildren( this, BridaNia.Model.Implementation.CollectionIndex.Metadata );
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    // Saves the children together with their count when the saver accepts the
                    // collection for this node.
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion

            #region Property Descriptors
		    /// <summary>
		    /// Built once on first access and then reused; it exposes the Metadata children as one
		    /// descriptor named Metadata.
		    /// </summary>
		    protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? ( specificProperties = new List<IPropertyDescriptor>
		                                                                                                                       {
		                                                                                                                           new ChildrenWrapperPropertyDescriptor( BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata" )
		                                                                                                                       } );

		    /// <summary>
		    /// Builds the full list once while holding a lock on the class type: inherited
		    /// descriptors, then the specific ones, then CustomizePropertiesOrder. Later calls
		    /// return the same list instance.
		    /// </summary>
		    protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(AbstractGoToDestinationNode))
                    {
                        if (inheritedProperties == null)
                        {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }

                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();                                                 
                            propertyCollection.AddRange( inheritedProperties );
                            propertyCollection.AddRange( SpecificPropertyCollection );
                            CustomizePropertiesOrder( propertyCollection );
                        }

                        return propertyCollection;
                    }
                }
            }
		    #endregion
		    
		    protected override void InvalidateDependentsOnCompilationInterfaceHashInvalidated()
		    {
		        base.InvalidateDependentsOnCompilationInterfaceHashInvalidated();
		        // Custom event handlers whose Handler is this node lose their cached verification
		        // when this node's compilation interface hash is invalidated.
		        ReferersOfType< CustomEventHandler >().Where( e => e.Handler == this ).Apply( o => { o.InvalidateSelfVerifyCache(); } );
		    }


		    protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
		    {
		        base.InnerAddModelFeaturesUsages(addUsage);
                // Reports a single ElementsMetadata usage with no property when at least one
                // metadata child's kind has no model feature or a different one; an empty
                // collection reports nothing.
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    // We could restrict the usage of the feature to occur only on client events or expanded events of a client flow on the server client
                    // For performance/simplicity reasons, we consider this usage happening on the server client
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null );
                }
		    }

            #endregion


		    /// <summary>
		    /// These parameter-provider members forward to the destination; without one there are
		    /// no parameters, MayAddNewParameter is false and ParametersKind is null.
		    /// </summary>
		    IEnumerable< IInputParameter > IArgumentParametersProvider< IInputParameter >.Parameters => GetDestination() != null ? GetDestination().Parameters : Enumerable.Empty< IInputParameter >();

		    bool IInputOrReferenceParametersProvider< IInputParameter >.MayAddNewParameter => GetDestination() != null && GetDestination().MayAddNewParameter;
		    AbstractObjectKind IInputOrReferenceParametersProvider< IInputParameter >.ParametersKind => GetDestination()?.ParametersKind;
		    IInputParameter IInputOrReferenceParametersProvider< IInputParameter >.AddNewParameter( string name, AbstractType type )
		    {
               // Forwards without a destination check, so callers must ensure MayAddNewParameter
               // is true first, which guarantees a destination exists.
               return GetDestination().AddNewParameter( name, type );
		    }

		    public override string GetNameUsedInReference(AbstractObject referer)
		    {
		        // With a destination, the reference name is the one the screen flow computes for
		        // that destination as seen by the referer; otherwise the node's own Name is used.
		        // GetDisplayNameUsedInReference follows the same rule.
		        return GetDestination() != null ? Flows.AbstractScreenFlow.GetNameUsedInReference(GetDestination(), referer) : Name;
		    }

		    public override string GetDisplayNameUsedInReference(AbstractObject referer)
		    {
		        return GetDestination() != null ? Flows.AbstractScreenFlow.GetDisplayNameUsedInReference(GetDestination(), referer) : DisplayName;
		    }

		    public abstract IDestinationPropertyDescriptor DestinationProperty { get; }

		    public bool IsValidDestination(IDestination destination)
		    {
		        // Validity is decided entirely by the node kind.
		        return AbstractGoToDestinationNodeKind.IsValidDestination(destination);
        }

		    /// <summary>
		    /// Every member of these two interfaces throws InvalidOperationException, so neither
		    /// by-name rebinding nor reference replacement or cleanup goes through this node.
		    /// </summary>
		    IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames => throw new InvalidOperationException();
		    bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName target)
		    {
		        throw new InvalidOperationException();
		    }

		    IEnumerable<AbstractObject> IReferer.ReferedObjects => throw new InvalidOperationException();

		    void IReferer.ReplaceReferences( AbstractObject previousObject, AbstractObject newObject )
		    {
		        throw new InvalidOperationException();
		    }

		    void IReferer.CleanupReferences( AbstractObject previousObject )
		    {
		        throw new InvalidOperationException();
		    }

		    internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
		    {
		        base.RefreshState(reason, wasSet, additionalDataGetter);
		        // When a refresh reports the destination property as set, name-dependent handling
		        // runs first, and then the provider arguments are synchronised with the new
		        // destination.
		        if ( wasSet( DestinationProperty.AsPropertyDescriptor.MetadataGetter( this ) ) )
		        {
		            OnAfterNameChange();
                    this.SynchronizeProviderArguments();
		        }
            }

		    /// <summary>
		    /// False when there is no destination.
		    /// </summary>
		    public bool IsFrequentDestination => GetDestination()?.IsFrequentDestination ?? false;

            internal override void OnAfterRefererRemoved( IReferer referer )
            {
                base.OnAfterRefererRemoved( referer );
                // A link being removed or added clears the cached verification of every current
                // referer, not only the link; other referer kinds get only the base handling.
                if ( referer is AbstractLink ) Referers.Apply( r => r.InvalidateSelfVerifyCache() );
            }
            
            internal override void OnAfterRefererAdded( IReferer referer )
            {
                base.OnAfterRefererAdded( referer );
                if ( referer is AbstractLink ) Referers.Apply( r => r.InvalidateSelfVerifyCache() );
            }

            public bool IsDisconnected(IDestination destination)
            {
                // Always false, whatever destination is passed.
                return false;
            }

		    public override bool CanBeMatchedWith( AbstractObject foreignObject )
		    {
		        if ( !base.CanBeMatchedWith( foreignObject ) ) return false;
                // After the base check passes, the foreign object is cast to this type, and a
                // match then requires both nodes to point to the same destination object.
                var asGoTo = (AbstractGoToDestinationNode) foreignObject;
                return GetDestination() == asGoTo.GetDestination();
            }
		}
    }
}
