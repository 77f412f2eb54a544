/*
 * Implements the Switch flow node: a node with a writable label, an unordered collection of
 * SwitchCondition children, an ordered sequence of metadata children, and out-links where the
 * first link made is an Otherwise and later ones are numbered Conditions. The type constructor
 * builds static metadata for the label and both child collections once. The getter and setter
 * delegates let the private property setters record undoable field changes before a collection is
 * replaced. Children enter through the IParent AddChild methods, which swap the shared empty
 * placeholder for a real collection inside the owner's scope-cache change and then raise
 * collection events. Binary serialization and undo deserialization handle the label, conditions
 * and metadata in that order, and verification requires an Otherwise link, which is also the
 * reroute target for incoming links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Links;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Verify;
using AbstractNRNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
using ServiceStudio.Merge;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        [LoadObjects]
        public sealed partial class Switch : AbstractNode, BridaNia.Model.Logic.Nodes.ISwitchNode, IObjectWithWritableLabel, IParent<AbstractMetadata>, IParent<SwitchCondition>
        {
            /// <summary>
            /// Static accessors are handed to Undo.Operations.CreateChangeField so the undo
            /// machinery can read and later restore the backing field of a given instance. There is
            /// one getter and setter pair for each child collection.
            /// </summary>
            private static readonly Func<Switch, ISSCollection<SwitchCondition>> _conditionsGetter = obj => obj._conditions;
            private static readonly Func<Switch, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<Switch, ISSCollection<SwitchCondition>> _conditionsSetter = (obj, val) => obj._conditions = val;
            private static readonly Action<Switch, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
            /// <summary>
            /// Shared descriptions of the two child collections, built in the static constructor.
            /// These same instances are used for collection events, serialization, kind lookup and
            /// collection creation.
            /// </summary>
            public static readonly CollectionMetadata ConditionsCollectionMetadata;
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            // The label as the sibling node If sets it; the conditions as a node's other child collections are set.
            static Switch()
            {
                LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                // The descriptor reads and writes through the Label property, so edits made
                // through it go through the same setter as code.
                LabelPropertyDescriptor = new StringPropertyDescriptor<Switch>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => LabelPropertyMetadata, obj => obj.Label, (obj, val) => obj.Label = val, false);
                // chosen: the tree holds no value for this (an unordered collection of the node's own connectors, as Arguments are held)
                ConditionsCollectionMetadata = new CollectionMetadata(CollectionIndex.Conditions, "Conditions", false, false, false, false, false, false, false, null, "All", false, typeof(SwitchCondition.Kind), false, false, false, false, false, false, false, false, false, false);
                // Unlike Conditions, metadata is a sequence of AbstractMetadataKind children, so
                // its order is kept and is aligned during merge in MergeSequencesOrder.
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            }
            /// <summary>
            /// Starts as the shared empty sequence. InitializeCollectionDuringLoad replaces it when
            /// loading, and AddChild assigns the result of Initialize back through the setter.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// These descriptor lists are static, so every Switch instance shares them. They are
            /// built lazily on first access.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region Properties

            /// <summary>
            /// 'new' hides the base member of the same name. The private setter records an undo
            /// step before replacing the collection, and assigning the same instance returns early,
            /// so no redundant undo entry is made.
            /// </summary>
            public new ISSCollection<SwitchCondition> Conditions
            {
                get => _conditions;
                private set
                {
                    if (ReferenceEquals(_conditions, value))
                    {
                        return;
                    }

                    // The undo record is created before the field is overwritten, while the getter
                    // still returns the old collection.
                    Undo.Operations.CreateChangeField(this, _conditionsGetter, _conditionsSetter);
                    _conditions = value;
                }
            }

            public new ISSSequence<AbstractMetadata> Metadata
            {
                get => _metadata;
                private set
                {
                    if (ReferenceEquals(_metadata, value))
                    {
                        return;
                    }

                    // The same undo-first order is used as for Conditions; assigning the same
                    // sequence is skipped.
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
            #endregion Properties

            #region Matching

            /// <summary>
            /// During merge, this aligns the order of the metadata sequence with the matched
            /// foreign Switch. Conditions are an unordered collection, so only metadata is
            /// reordered here.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                // The matched foreign object is cast directly, so a match to any other type throws
                // InvalidCastException.
                var coreSwitch = (Nodes.Switch)Match.ForeignObject;

                // Nothing happens when the match skips metadata. A ChildMoved event is raised only
                // when MergeOrderWith reports that the order changed.
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null)
                {
                    if (Metadata.MergeOrderWith(coreSwitch.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }
            #endregion

            #region AbstractObject

            /// <summary>
            /// Yields text resources, conditions, metadata and links, in that order, so anything
            /// walking the children visits them in this order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return ConditionsCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
            }
            /// <summary>
            /// Starts as the shared empty collection; InitializeCollectionDuringLoad or AddChild
            /// later put a real collection in its place.
            /// </summary>
            private ISSCollection<SwitchCondition> _conditions = Collections.EmptyCollection<SwitchCondition>();
            
            /// <summary>
            /// Conditions accept only the exact SwitchCondition kind, checked by reference against
            /// its singleton instance. Metadata accepts any AbstractMetadataKind. Both also require
            /// the kind's own IsAllowedIn check, and any other index is left to the base node.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Conditions:
                        return ReferenceEquals(childKind, AbstractObjectKind<SwitchCondition.Kind>.Instance) && childKind.IsAllowedIn(this);
                    
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            
            /// <summary>
            /// Returns the raw backing fields, which may still be the empty placeholders.
            /// skipUnloadedObjects is only forwarded for collections the base handles.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex,
                bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Conditions:
                        return _conditions;

                    case CollectionIndex.Metadata:
                        return _metadata;
                    
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Replaces the placeholder with a collection created for this node and sized by
            /// capacity; collection indexes not handled here go to the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Conditions:
                        // With the feature flag on, the current collection may already be writable
                        // if this index can hold system objects. Otherwise it must still be the
                        // read-only placeholder.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_conditions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_conditions.IsReadOnly);
                        }

                        // When nothing was added before loading, a fresh collection with exactly
                        // capacity slots is created.
                        if (_conditions.IsEmpty())
                        {
                            _conditions = Collections.CreateSSCollection<SwitchCondition>(this, ConditionsCollectionMetadata, capacity);
                        }
                        else
                        {
                            // A non-empty collection here may only hold system-structure
                            // conditions. They are carried over into a collection sized for both:
                            // for example, 2 existing plus a capacity of 5 gives room for 7.
                            DebugExtensions.MustBeTrue(_conditions.All(x => x.FromSystemStructure));
                            ISSCollection<SwitchCondition> previousConditions = _conditions;
                            _conditions = Collections.CreateSSCollection<SwitchCondition>(this, ConditionsCollectionMetadata, capacity + previousConditions.Count);
                            _conditions.AddAll(previousConditions);
                        }
                        break;
                    case CollectionIndex.Metadata:
                        // Same scheme as for conditions, but it creates an ordered sequence. The
                        // earlier entries go into the new, empty sequence first, so they sit ahead
                        // of anything loaded afterwards.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        
                        if (_metadata.IsEmpty())
                        {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> previousMetadata = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + previousMetadata.Count);
                            _metadata.AddAll(previousMetadata);
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }


            /// <summary>
            /// Reads through the public properties, which return the same backing fields as
            /// TryGetChildCollection.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.Conditions:
                        return Conditions.IsEmpty();

                    case CollectionIndex.Metadata:
                        return Metadata.IsEmpty();

                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            } 

            
            /// <summary>
            /// The result of Initialize is assigned back through the Conditions setter, so a new
            /// collection is recorded for undo while reassigning the same instance is skipped.
            /// Initialization and Add both run inside the owner eSpace's
            /// DoModelChangeAffectingScopeCaches, with isLazyLoading passed through. The added and
            /// collection events fire only after that call returns.
            /// </summary>
            void IParent<SwitchCondition>.AddChild(SwitchCondition child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Conditions = Conditions.Initialize(this, ConditionsCollectionMetadata);
                    Conditions.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(ConditionsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<SwitchCondition>.RemoveChild(SwitchCondition child)
            {
                // Conditions are removed by value with no index lookup, so OnAfterChildRemoved
                // receives -1 as the previous position. The metadata RemoveChild passes a real
                // index instead.
                int previousPosition = -1;
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
                {
                    Conditions.Remove(child).AndCheckResult();
                });
                OnCollectionUpdate(ConditionsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, previousPosition);
            }

            /// <summary>
            /// Raises a ChildUpdated event on the conditions collection, passing along the original
            /// change metadata, its owner and the change-tracking flag unchanged, then runs the
            /// per-child hook.
            /// </summary>
            void IParent<SwitchCondition>.OnChildUpdate(SwitchCondition child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking)
            {
                OnCollectionUpdate(ConditionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata: originalChangeMetadata, originalChangeMetadataOwner: originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            /// <summary>
            /// Every condition lives in the one Conditions collection, so the child argument is not
            /// consulted here or in GetChildCollection.
            /// </summary>
            CollectionMetadata IParent<SwitchCondition>.GetChildCollectionMetadata(SwitchCondition child)
            {
                return ConditionsCollectionMetadata;
            }
    
            ISSCollection<SwitchCondition> IParent<SwitchCondition>.GetChildCollection(SwitchCondition child)
            {
                return Conditions;
            }


            /// <summary>
            /// Same steps as adding a condition, but into the metadata sequence and through the
            /// Metadata setter.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                // The index is looked up and checked before the change, because removal works by
                // position and OnAfterChildRemoved is told where the child was. For example,
                // removing the second of three entries passes 1.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => 
                {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a metadata child's change as a ChildUpdated event on the metadata sequence,
            /// with the same pass-through arguments as for conditions.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child,
                Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner,
                bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata: originalChangeMetadata, originalChangeMetadataOwner: originalChangeMetadataOwner, ignoreChangeTracking: ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }
    
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }


            /// <summary>
            /// Maps a kind to its collection with the same kind tests as AcceptsKindInCollection,
            /// but without IsAllowedIn. The exact SwitchCondition kind maps to Conditions, any
            /// AbstractMetadataKind maps to Metadata, and the base handles the rest.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, AbstractObjectKind<SwitchCondition.Kind>.Instance))
                {
                    return ConditionsCollectionMetadata;
                }
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion AbstractObject

            #region Constructors

            /// <summary>
            /// Typed overloads for entity, flow and NRNode parents. Each casts its parent and
            /// delegates to the IParent&lt;AbstractNode&gt; constructor.
            /// </summary>
            public Switch(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }
            
            public Switch(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }
        
            public Switch(AbstractNRNode parent) : this((IParent<AbstractNode>)parent)
            {
            }
            
            /// <summary>
            /// OnAfterInit runs while this node holds its write lock, and the finally block
            /// releases the lock even if OnAfterInit throws.
            /// </summary>
            public Switch(IParent<AbstractNode> parent) : base(parent)
            {
                _conditions = Collections.EmptyCollection<SwitchCondition>();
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
            /// This key-only constructor takes no parent and does not call OnAfterInit, unlike the
            /// parent-taking constructors.
            /// </summary>
            private Switch(BridaNia.ObjectKeys.ObjectKey key) : base(key)
            {
                _conditions = Collections.EmptyCollection<SwitchCondition>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
            
            /// <summary>
            /// Works like the public parent constructor, but passes an explicit object key to the
            /// base.
            /// </summary>
            [ModelAPIConstructor]
            internal Switch(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key) : base(parent, key)
            {
                _conditions = Collections.EmptyCollection<SwitchCondition>();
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
            /// Reads the label, conditions and metadata in the same order that Serialize writes
            /// them. A null collection from the reader falls back to the empty placeholder, so the
            /// properties never return null.
            /// </summary>
            public Switch(Undo.IUndoDeserializer reader) : base(reader)
            {
                _conditions = Collections.EmptyCollection<SwitchCondition>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            
                reader.Read(out _label);
                reader.Read(out _conditions);
                if (_conditions == null)
                {
                    _conditions = Collections.EmptyCollection<SwitchCondition>();
                }
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion Constructors

            #region Serialization

            /// <summary>
            /// Each part is written only when the writer asks for it through ShouldSerialize. The
            /// order (label, conditions, metadata) matches what the IUndoDeserializer constructor
            /// reads.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);

                if (writer.ShouldSerialize(LabelPropertyMetadata))
                {
                    writer.Write(_label);
                }

                if (writer.ShouldSerialize(ConditionsCollectionMetadata))
                {
                    writer.Write(Conditions);
                }

                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write(Metadata);
                }
            }

            /// <summary>
            /// The label is read as an XML attribute; child collections are loaded separately in
            /// InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);

                _label = loader.GetString(LabelPropertyMetadata);
            }
            
            /// <summary>
            /// The label attribute is written only when ShouldSave agrees for this object and
            /// property.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);

                if (saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.AddAttribute(LabelPropertyMetadata, _label);
                }
            }
        
            /// <summary>
            /// Conditions load before metadata, the same order that SaveChildren writes them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(ConditionsCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Conditions);
                }
       
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }

            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, ConditionsCollectionMetadata))
                {
                    // Conditions are an unordered collection, so they are sorted by Key to get a
                    // repeatable order in the saved file. Metadata is written in its own sequence
                    // order.
                    saver.SaveChildren(this, ConditionsCollectionMetadata, Conditions.OrderBy(o => o.Key), Conditions.Count);
                }
       
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            /// <summary>
            /// After a merge, a property update for the label is raised only when the merge
            /// actually set it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(LabelPropertyMetadata))
                {
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
            }
            #endregion Serialization

            #region AbstractObject Overrides
            /// <summary>
            /// The label is copied from the matched foreign Switch with SetReason.Merge. When the
            /// match skips it, it is added to skippedProperties instead.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var coreSwitch = (Nodes.Switch)Match.ForeignObject;
                
                if (Match.SkipProperty(LabelPropertyMetadata))
                {
                    skippedProperties.Add(LabelPropertyMetadata);
                }
                else
                {
                    SetLabel(coreSwitch.Label, SetReason.Merge);
                }
            }

            /// <summary>
            /// Scope lookups for this node go through the Switch-specific entry and cache types.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new SwitchScopeEntry(parent, context, this);
            }

            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SwitchScopeCache(this);
            }

            /// <summary>
            /// The label is cleaned before the base refresh runs, so the base already sees a null
            /// label when the label matched the default.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(LabelPropertyMetadata))
                {
                    ((IObjectWithWritableLabel)this).CleanDefaultLabel();
                }

                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
        
            void IObjectWithWritableLabel.CleanDefaultLabel()
            {
                // A label equal to the kind's display name adds nothing, so it is reset to null to
                // inherit the default (DisplayName itself shows the label, as If's does).
                if (Label == base.DisplayName)
                {
                    // setting label to "" does not set behaviour as label property is inheritable
                    Label = null;
                }
            }

            PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor => LabelPropertyDescriptor;

            /// <summary>
            /// Built once and shared across instances. The label, conditions, metadata order here
            /// is the starting order before CustomizePropertiesOrder rearranges the combined list.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        specificProperties = new List<IPropertyDescriptor>
                        {
                            LabelPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Conditions, "Conditions"),
                            new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                        };
                    }

                    return specificProperties;
                }

            }
            
            /// <summary>
            /// Combines inherited and specific descriptors into one list, built once under a lock
            /// on the Switch type and reordered by CustomizePropertiesOrder. Later calls return the
            /// cached list.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Preventing concurrent access
                    lock (typeof(Switch))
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
            /// Adds to the usages the base reports. With no metadata children, Any is false and no
            /// ElementsMetadata usage is added here.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<global::BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptors.PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);

                if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || 
                                           c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            
            /// <summary>
            /// A Switch with no Otherwise link gets an InvalidFlow_NoOtherwise message that names
            /// this node and its parent.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);

                if (OtherwiseLink == null)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidFlow_NoOtherwise, DisplayName, Parent.DisplayNameWithKind()));
                }
            }

            /// <summary>
            /// The empty body means this method produces no out-link messages for a Switch.
            /// </summary>
            protected override void VerifyOutLinks(Action<VerifyMessage> addMessage)
            {
                // Switchs links conditions verified by another method
            }
            #endregion AbstractObject Overrides

            #region AbstractNode Overrides

            /// <summary>
            /// The next Condition is numbered one more than the Conditions already present, and the
            /// Otherwise link is not counted. For example, with 2 Conditions the next one gets 3.
            /// </summary>
            private int GetNextLinkIndex()
            {
                return Links.OfType<Condition>().Count() + 1;
            }

            /// <summary>
            /// For example, on a Switch that already has an Otherwise and one Condition, the new
            /// link is Condition 2.
            /// </summary>
            public override AbstractLink LinkTo(AbstractNode destination)
            {
                // If there's no "Otherwise" already in the map: Add an "Otherwise"
                // Otherwise: Add a "Condition"
                if (Links.OfType<Otherwise>().IsEmpty())
                {
                    return new Otherwise(this, destination);
                }
                return new Condition(this, GetNextLinkIndex(), destination);
            }

            /// <summary>
            /// Reports the kind and label that the next LinkTo would create, using the same
            /// Otherwise-first test and numbering, so the two must be changed together.
            /// </summary>
            public override Pair<AbstractLinkKind, string> GetNextLinkKindAndDisplayName()
            {
                // If there's no "Otherwise" already in the map: create an "Otherwise"
                // Otherwise: create a "Condition"
                return Links.OfType<Otherwise>().IsEmpty()
                    ? Pair.Create((AbstractLinkKind) AbstractSwitchLinkKind<Otherwise.Kind>.Instance, AbstractSwitchLinkKind<Otherwise.Kind>.Instance.LinkLabel)
                    : Pair.Create((AbstractLinkKind) AbstractSwitchLinkKind<Condition.Kind>.Instance, Condition.GetNameWithoutCondition(GetNextLinkIndex()));
            }

            /// <summary>
            /// SingleOrDefault returns null when there is no Otherwise link and throws if there is
            /// more than one.
            /// </summary>
            public Otherwise OtherwiseLink => Links.OfType<Otherwise>().SingleOrDefault();

            /// <summary>
            /// Incoming links are rerouted to the node the Otherwise branch points at; without an
            /// Otherwise link, the base node decides.
            /// </summary>
            protected override AbstractNode GetTargetNodeForInLinksRerouting()
            {
                Otherwise otherLink = OtherwiseLink;
                if (otherLink != null)
                {
                    return otherLink.TargetNode;
                }

                return base.GetTargetNodeForInLinksRerouting();
            }
            #endregion AbstractNode Overrides
        }
    }
}
