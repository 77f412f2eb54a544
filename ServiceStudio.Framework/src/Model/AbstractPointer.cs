/*
 * Models an abstract pointer node that carries an editable text label and an ordered child
 * collection of metadata objects, and feeds both through undo, binary and XML serialization,
 * merge, verification and the property-descriptor system. Label writes go through SetLabel.
 * SetLabel normalizes the text, records an undo change under the write lock and then raises a
 * property update. The Metadata collection starts as a shared empty sequence. It is swapped for a
 * real sequence only when a first child is added through the IParent<AbstractMetadata>
 * implementation or when children are loaded. Child add, remove and update calls route through
 * that interface so scope caches and collection listeners are notified in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.Import;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;


namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public abstract partial class AbstractPointer : AbstractNode, IObjectWithWritableLabel, IParent<AbstractMetadata>
        {
            /// <summary>
            /// Backing field for Label. SetLabel stores it after passing the value through
            /// StringUtils.FixEmptyStringAndRemoveNewLines; the deserializing constructors and
            /// LoadPropertyAttributes write it directly without that step.
            /// </summary>
            private string _label;
            /// <summary>
            /// Per-instance cache for Properties, filled on first read and never rebuilt
            /// afterwards.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static, so one copy is shared by every AbstractPointer
            /// subclass; they are built lazily by SpecificPropertyCollection and
            /// PropertyCollection.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Subclasses supply their concrete kind; AbstractNodeKind is sealed to return it, so
            /// base-node code always sees the pointer-specific kind.
            /// </summary>
            public abstract AbstractPointerKind AbstractPointerKind { get; }

            public sealed override AbstractNodeKind AbstractNodeKind => AbstractPointerKind;

            #region Property "Label"

            /// <summary>
            /// Static accessor delegates let Operations.CreateChangeField read and restore _label
            /// for undo without allocating a closure per instance.
            /// </summary>
            private static readonly Func<AbstractPointer, string> _labelGetter = obj => obj._label;
            private static readonly Action<AbstractPointer, string> _labelSetter = (obj, val) => obj._label = val;

            /// <summary>
            /// Key used by ShouldSerialize, ShouldSave, GetString, OnPropertyUpdate and merge skip
            /// checks for Label; its default value is the empty string.
            /// </summary>
            public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata("Label", "Label", true, string.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            /// <summary>
            /// The comparison runs after normalization, so setting text that normalizes to the
            /// current value records no undo entry and raises no event.
            /// </summary>
            void SetLabel(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

                if (_label != value)
                {
                    // Recording the undo change and assigning the field happen inside one
                    // write-lock scope; the finally block releases the lock even if a listener
                    // throws during notification.
                    EnterWriteLock();
                    try
                    {
                        // Captures the old value through the getter/setter pair before the
                        // assignment below; moving this after the assignment would make undo
                        // restore the new value.
                        Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                        _label = value;
                        // Raised after the field changes, so handlers that read Label see the new
                        // text.
                        OnPropertyUpdate(LabelPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public string Label
            {
                get { return _label; }
                // Edits through the public property always use PropertyChanged; merge calls
                // SetLabel directly with SetReason.Merge.
                set { SetLabel(value, SetReason.PropertyChanged); }
            }
            #endregion

            public override bool IsMetaObject { get { return true; } }

            /// <summary>
            /// When Label has text, the name shown is the label with newlines removed; when it is
            /// empty, the base node's display name is used instead.
            /// </summary>
            public sealed override string DisplayName
            {
                get
                {
                    if (!StringUtils.IsEmpty(Label))
                    {
                        if (!StringUtils.IsEmpty(Label))
                        {
                            return StringUtils.RemoveNewLines(Label);
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return base.DisplayName;
                    }
                }
            }

            /// <summary>
            /// Only Label is reported because DisplayName reads no other property of this class.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    yield return (PropertyDescriptor)LabelPropertyDescriptor;
                }
            }

            #region Property collection
            /// <summary>
            /// The array is materialized once per instance, so base.Properties is enumerated only
            /// on the first read and its result is reused afterwards.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(Enumerable.Empty<PropertyDescriptor>()
                                                                      .Concat(LabelPropertyDescriptor)).ToArray();
                    }

                    return properties;
                }
            }

            /// <summary>
            /// Label is resolved locally by its descriptor name; every other name is delegated to
            /// the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == LabelPropertyDescriptor.Name)
                {
                    return LabelPropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion
            #region Collection "Metadata"

            /// <summary>
            /// Starts as the shared empty sequence and is replaced by a real, owned sequence in
            /// AddChild (through Initialize) or in InitializeCollectionDuringLoad.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            private static readonly Func<AbstractPointer, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<AbstractPointer, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Its CollectionIndex is the value every index-based override below compares against
            /// to recognize the Metadata collection.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            public ISSSequence<AbstractMetadata> Metadata
            {
                get { return _metadata; }
                // Records an undo change before swapping the reference; assigning the same
                // instance is a no-op.
                private set
                {
                    if (_metadata != value)
                    {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            /// <summary>
            /// Reads and writes go through the public Label property, so edits made via this
            /// descriptor take the SetLabel path with normalization, undo and notification.
            /// </summary>
            public static readonly StringPropertyDescriptor<AbstractPointer> LabelPropertyDescriptor = new StringPropertyDescriptor<AbstractPointer>(
                new PropertyDescriptorInfo(PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => LabelPropertyMetadata,
                obj => obj.Label,
                (obj, val) => obj.Label = val,
                false);

            #region Constructors
            /// <summary>
            /// The typed parent overloads all cast to IParent&lt;AbstractNode&gt; and share the
            /// constructor below.
            /// </summary>
            protected AbstractPointer(AbstractEntity parent) : this((IParent<AbstractNode>)parent)
            {
            }

            protected AbstractPointer(AbstractFlow parent) : this((IParent<AbstractNode>)parent)
            {
            }

            protected AbstractPointer(NRNodes.AbstractWebInteractiveContentNode parent) : this((IParent<AbstractNode>)parent)
            {
            }

            protected AbstractPointer(IParent<AbstractNode> parent) : base(parent)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Passes only the key to the base; no parent is attached by this constructor.
            /// </summary>
            protected AbstractPointer(ObjectKey key) : base(key)
            {
            }

            protected internal AbstractPointer(IParent<AbstractNode> parent, ObjectKey key) : base(parent, key)
            {
                EnterWriteLock();
                try
                {
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads label then metadata, in the same order Serialize writes them. A null metadata
            /// sequence is replaced with the empty one so later Count, Any and IsEmpty calls have
            /// an object to work on.
            /// </summary>
            protected AbstractPointer(IUndoDeserializer reader) : base(reader)
            {
                reader.Read(out _label);
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion

            #region Serialization
            /// <summary>
            /// Base fields are written first, then Label, then Metadata, each only when the writer
            /// asks for it; the undo reader must consume them in that same order.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(LabelPropertyMetadata))
                {
                    writer.Write(_label);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    writer.Write<AbstractMetadata>(Metadata);
                }
            }

            /// <summary>
            /// Only the label comes from XML attributes here; metadata children are read in
            /// InnerLoadChildren.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _label = loader.GetString(LabelPropertyMetadata);
            }

            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, LabelPropertyMetadata))
                {
                    saver.AddAttribute(LabelPropertyMetadata, _label);
                }
            }

            /// <summary>
            /// Delegates to the loader, which adds each metadata child back through this object's
            /// IParent&lt;AbstractMetadata&gt; interface.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
                }
            }

            /// <summary>
            /// Passes Metadata.Count alongside the sequence so the saver knows how many children to
            /// write.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }
            #endregion

            #region Merge regular properties
            /// <summary>
            /// Raises the Label update only when the merge reported that Label was set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(LabelPropertyMetadata))
                {
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
            }

            /// <summary>
            /// Casts the matched foreign object to AbstractPointer, so the match must pair objects
            /// of this type. A skipped Label is added to skippedProperties; otherwise the foreign
            /// label is applied through SetLabel with the Merge reason, which records undo and
            /// notifies only if the value differs.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);

                var foreignObjectAsAbstractPointer = (AbstractPointer)Match.ForeignObject;

                if (Match.SkipProperty(LabelPropertyMetadata))
                {
                    skippedProperties.Add(LabelPropertyMetadata);
                }
                else
                {
                    SetLabel(foreignObjectAsAbstractPointer.Label, SetReason.Merge);
                }
            }
            #endregion

            #region Merge sequences order
            /// <summary>
            /// Reorders local Metadata to follow the foreign object's order; ChildMoved is raised
            /// only when MergeOrderWith reports that the order actually changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                var foreignObjectAsAbstractPointer = (AbstractPointer)Match.ForeignObject;

                if (!Match.SkipProperty(MetadataCollectionMetadata.CollectionIndex))
                {
                    if (Metadata != null && Metadata.MergeOrderWith(foreignObjectAsAbstractPointer.Metadata))
                    {
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }

            }
            #endregion

            #region Refresh state
            /// <summary>
            /// CleanDefaultLabel runs before the base refresh, so a label equal to the default name
            /// is already cleared when the base refresh runs.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (wasSet(LabelPropertyMetadata))
                {
                    ((IObjectWithWritableLabel)this).CleanDefaultLabel();
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }
            #endregion

            #region IObjectWithWritableLabel
            /// <summary>
            /// Example: with a base DisplayName of "Start" and Label "Start", Label becomes null
            /// through the public setter, recording undo. DisplayName then falls back to "Start",
            /// so the visible name stays the same while no explicit label is stored.
            /// </summary>
            void IObjectWithWritableLabel.CleanDefaultLabel()
            {
                if (Label == base.DisplayName)
                {
                    Label = null;
                }
            }

            PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor
            {
                get { return LabelPropertyDescriptor; }
            }
            #endregion

            #region Property descriptors
            /// <summary>
            /// Lists Label and a wrapper exposing the Metadata collection by its index; it is built
            /// once and shared across all instances.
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
                            new ChildrenWrapperPropertyDescriptor(MetadataCollectionMetadata.CollectionIndex, "Metadata")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locking on the type object serializes the first build across threads.
            /// inheritedProperties is created empty here, so the combined list holds the specific
            /// descriptors in the order set by CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock (typeof(AbstractPointer))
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
            #endregion

            #region Model features
            /// <summary>
            /// Reports an ElementsMetadata usage when at least one metadata child's kind has no
            /// model feature or a feature other than ElementsMetadata; an empty Metadata collection
            /// adds no usage.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
            {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                {
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
                }
            }
            #endregion

            #region Verify
            /// <summary>
            /// Adds a message naming the enclosing Task when that task has ShowAsInfoTask set; the
            /// task's display name is passed as the message argument.
            /// </summary>
            protected override void InnerVerifyNode(Action<VerifyMessage> addMessage)
            {
                base.InnerVerifyNode(addMessage);
                var parentTask = this.FindParent<Task>();
                if (parentTask.ShowAsInfoTask)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.PointersNotAllowedInTasksThatLookAsInfoTasks, new[] { parentTask.DisplayName }));
                }
            }
            #endregion

            #region Collection handling
            /// <summary>
            /// The Metadata collection accepts only AbstractMetadataKind kinds that also report
            /// IsAllowedIn for this pointer; all other collections defer to the base.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the field itself, which may still be the shared empty placeholder.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    return _metadata;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// On load the existing sequence is expected to be read-only, either the empty
            /// placeholder or, when the feature flag allows it, a collection that may hold system
            /// objects. An empty one is replaced by a sequence of the requested capacity. Otherwise
            /// all current items must come from the system structure, and they are copied first
            /// into a sequence sized capacity plus their count. Example: capacity 3 with 2 system
            /// items gives capacity 5, with the system items at indexes 0 and 1 and the loaded
            /// children after them.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == MetadataCollectionMetadata.CollectionIndex)
                {
                    if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }

                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        return;
                    }
                    DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));

                    var systemResources = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemResources.Count);
                    _metadata.AddAll(systemResources);
                    return;
                }
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            /// <summary>
            /// Reads through Metadata, so the empty placeholder counts as empty.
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
            /// Initialize replaces the placeholder with an owned sequence through the private
            /// setter, which records undo. Both steps run inside DoModelChangeAffectingScopeCaches
            /// so scope caches account for the change, and AndCheckResult checks that Add
            /// succeeded. Listeners are notified only after the child is in place.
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

            /// <summary>
            /// The index is captured before removal so OnAfterChildRemoved receives the position
            /// the child held; IndexOf is checked with AndCheckResult.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(() => Metadata.RemoveAt(indexInParent));
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a child's change as a ChildUpdated collection update, passing the original
            /// change metadata and tracking flag through unchanged.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }


            /// <summary>
            /// Every AbstractMetadata child lives in the single Metadata collection, so no lookup
            /// by child is needed.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return AbstractPointer.MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }


            /// <summary>
            /// Maps any metadata kind to the Metadata collection; other kinds defer to the base.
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

            protected new partial class AbstractPointerScopeCache : AbstractNode.AbstractNodeScopeCache
            {
                
                /// <summary>
                /// Casts the base owner reference back to AbstractPointer for typed access inside
                /// this cache.
                /// </summary>
                private new AbstractPointer Owner {
                    get { return ((AbstractPointer) this.owner); }
                }
                
                public AbstractPointerScopeCache(AbstractPointer owner) : 
                        base(owner)
                {
                }
                
                /// <summary>
                /// Adds no entries of its own beyond those of the base node cache.
                /// </summary>
                protected override void AddEntries()
                {
                    base.AddEntries();
                }
            }
            
            protected new partial class AbstractPointerScopeEntry : AbstractNode.AbstractNodeScopeEntry
            {
                
                /// <summary>
                /// Casts the entry's owner object back to AbstractPointer.
                /// </summary>
                private new AbstractPointer Owner {
                    get { return ((AbstractPointer) this.OwnerObject); }
                }
                
                public AbstractPointerScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, AbstractPointer owner) : 
                        base(parent, context, owner)
                {
                }
            }
            
            /// <summary>
            /// Yields only the Label descriptor; with new it hides the base method, so no base
            /// descriptors are included.
            /// </summary>
            public new static IEnumerable<PropertyDescriptors.PropertyDescriptor> GetAllPropertyDescriptors()
            {
                yield return LabelPropertyDescriptor;
            }
        }
    }
}
