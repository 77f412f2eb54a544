/*
 * Defines the shared base for content nodes in the model: each node carries a name, an ordered
 * sequence of local variables and an ordered sequence of metadata children, and exposes them both
 * through its own API and through the IFlowNode interface. Name changes go through SetName, which
 * normalizes the text, resolves clashes only for user edits, records an undo step and raises a
 * property update while holding the write lock. Both child sequences start as empty placeholders
 * and are replaced by sequences owned by this node, either on the first AddChild or when the
 * loader initializes a collection with a known capacity. Binary serialization, XML load and save,
 * and merge each call the base implementation first and then handle the name or the two
 * collections. Preview generation counters record, once per undo command generation, whether the
 * node itself, its children or its child collections changed.
 */
namespace ServiceStudio.Model
{
    using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using C5;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using ServiceStudio.CopyPaste;
using ServiceStudio.Serialization;
using ServiceStudio;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Import;
using ServiceStudio.Undo;
using ModelCollections = ServiceStudio.Model.Collections;
using ServiceStudio.PluginAPI;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.API;

    public static partial class NRNodes
    {
        public abstract partial class AbstractContentNode : AbstractNode, BridaNia.Model.IFlowNode, IObjectWithWritableName, IContentNode, IParent<AbstractMetadata>, IParent<Variables.LocalVariable>
        {
            /// <summary>
            /// Built by Root on first access and reused afterwards.
            /// </summary>
            private IHtmlElement rootHtmlElement;
            /// <summary>
            /// Each of these three counters holds the UndoManager.CurrentCommandGeneration at which
            /// that kind of change was last stamped. InnerIncreasePreviewGeneration compares
            /// against it, so a change is counted at most once per command.
            /// </summary>
            private long selfPreviewGeneration;
            private long childrenPreviewGeneration;
            private long childCollectionsPreviewGeneration;
            private string _name;
            /// <summary>
            /// Starts as an empty placeholder, not null. AddChild and
            /// InitializeCollectionDuringLoad replace it with a sequence owned by this node before
            /// anything is stored in it.
            /// </summary>
            private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Cached by Properties on first read: the base properties followed by the name
            /// descriptor.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static, so they are shared by instances of every subclass.
            /// SpecificPropertyCollection and PropertyCollection fill them lazily.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Passes a delegate that reads this.Metadata rather than the current sequence. When
            /// the wrapper invokes it, it gets the field as it is at that moment, even after the
            /// empty placeholder has been replaced.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get
                {
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get
                {
                    // Both TextResources and its Resources may be null; either case yields an
                    // empty sequence instead of null.
                    IEnumerable<BridaNia.Model.ITextResource> resources = TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created with this node as the first argument and null as the
                // second; name and managedBy are passed through unchanged.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the interface's culture enumeration to a CultureInfo before delegating
                // to the node's own translation method.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            public abstract AbstractContentNodeKind AbstractContentNodeKind { get; }

            /// <summary>
            /// Sealed, so every content node reports its kind through AbstractContentNodeKind,
            /// which each subclass must supply.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get { return AbstractContentNodeKind; }
            }

/// <summary>
/// Core name setter behind the public SetName and merge. The input is normalized first, so a value
/// that differs from the current name only by newlines or emptiness may end up equal to it and
/// change nothing.
/// </summary>
private void SetName(string value, SetReason reason)
{
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only user edits go through NameClash; a merge keeps the incoming name unchanged.
                if (reason == SetReason.PropertyChanged) 
                {
                    value = NameClash(this, value);
                }
                // An equal name returns early, with no lock, no before-change callback, no undo
                // entry and no update event.
                if (_name != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // Runs before the field changes and receives the old name from Name
                        // together with the new normalized value, unless the owning space has
                        // turned these callbacks off.
                        if (!OwnerESpace.SkipOnBeforeNameChange) 
                        {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
						// The undo entry is created before the field is assigned, while
						// _nameGetter still returns the previous name. Undo then writes _name
						// through the raw setter, bypassing SetName and its clash handling.
						Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Raised inside the lock after the field is updated, so handlers read the
                        // new name.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Read-only here; writes go through SetName, so that normalization, undo and
            /// notifications always apply.
            /// </summary>
            public sealed override string Name 
            {
                [DebuggerStepThrough]
                get { return _name; }
            }

            public void SetName(string value)
            {
                SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Whether the node counts as a stack element follows IsUserVisible.
            /// </summary>
            public override bool IsStackElement
            {
                get { return IsUserVisible; }
            }

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // The ToArray snapshot is taken once per instance and returned on every later
                    // call.
                    if (properties == null)
                    {
                        properties = base.Properties.Concat(new[] { NamePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // The name descriptor is checked first; every other name falls through to the base
                // lookup.
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }
                else
                {
                    return base.GetPropertyByName(name);
                }
            }

            public ISSSequence<Variables.LocalVariable> LocalVariables
            {
                get
                {
                    return _localVariables;
                }
                // The comparison is by reference, because operators on interface types cannot be
                // overloaded. An undo entry is recorded only when a different sequence object is
                // assigned.
                private set
                {
                    if (_localVariables != value) 
                    {
	                    Undo.Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
                        _localVariables = value;
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata
            {
                get
                {
                    return _metadata;
                }
                // Same reference-change rule as LocalVariables: assigning the same sequence adds
                // no undo entry.
                private set
                {
                    if (_metadata != value)
                    {
	                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }

            /// <summary>
            /// After the base has merged its own sequences, reorders both child sequences to match
            /// the matched foreign node. A ChildMoved update is raised for a collection only when
            /// MergeOrderWith returns true for it.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // A direct cast: the matched foreign object must itself be an AbstractContentNode,
                // or an InvalidCastException is thrown.
                var otherAbsCNode = (AbstractContentNode) Match.ForeignObject;

                // Skipped when the match excludes this collection. The null check comes before
                // MergeOrderWith is called on the sequence.
                if (!Match.SkipProperty(CollectionIndex.LocalVariables) && LocalVariables != null && LocalVariables.MergeOrderWith(otherAbsCNode.LocalVariables))
                {
                    OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
                }
                if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(otherAbsCNode.Metadata))
                {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// LocalVariables accepts only the exact local-variable kind instance, compared by
            /// reference, while Metadata accepts any AbstractMetadataKind. Both also require the
            /// kind's own IsAllowedIn check against this node.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.LocalVariables:
                        return ReferenceEquals(childKind, Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);

                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing fields directly, empty placeholders included;
            /// skipUnloadedObjects only reaches the base's collections.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.LocalVariables: return _localVariables;
                    case CollectionIndex.Metadata: return _metadata;
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Used during load to replace the empty placeholder, or a sequence holding only system
            /// objects, with a writable sequence owned by this node and sized for the expected
            /// children.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.LocalVariables:
                        // With the feature flag on, the existing sequence may already be writable
                        // if this collection can hold system objects. With it off, it must still
                        // be the read-only placeholder.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
		                    DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else
                        {
		                    DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
                        }
                        // An empty sequence is replaced by a new one with exactly the requested
                        // capacity.
                        if (_localVariables.IsEmpty())
                        {
                            _localVariables = ModelCollections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
                        }
                        else
                        {
	                        // Every existing entry must come from the system structure. The
	                        // entries are copied first, ahead of anything added later, and the
	                        // capacity grows by their count. For example, 3 system variables and a
	                        // capacity of 5 give a new sequence of capacity 8 that already holds
	                        // those 3.
	                        DebugExtensions.MustBeTrue(_localVariables.All(x=>x.FromSystemStructure));
                            var currentContent = _localVariables;
                            _localVariables = ModelCollections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + currentContent.Count);
                            _localVariables.AddAll(currentContent);
                        }
                        return;
                    case CollectionIndex.Metadata:
                        // Same checks and replacement as for local variables, applied to the
                        // metadata sequence.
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
                            _metadata = ModelCollections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
	                        DebugExtensions.MustBeTrue(_metadata.All(x=>x.FromSystemStructure));
                            var currentContent = _metadata;
                            _metadata = ModelCollections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + currentContent.Count);
                            _metadata.AddAll(currentContent);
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
                    case CollectionIndex.LocalVariables: return LocalVariables.IsEmpty();
                    case CollectionIndex.Metadata: return Metadata.IsEmpty();
                    default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            /// <summary>
            /// Inside DoModelChangeAffectingScopeCaches, with isLazyLoading passed through, the
            /// placeholder is initialized if needed and the child is appended. The after-add hook
            /// then runs before the ChildCreated collection update.
            /// </summary>
            void IParent<Variables.LocalVariable>.AddChild(Variables.LocalVariable child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    LocalVariables = Collections.Initialize(LocalVariables, this, LocalVariablesCollectionMetadata);
                    LocalVariables.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Variables.LocalVariable>.RemoveChild(Variables.LocalVariable child)
            {
                // The index is taken before removal and passed to OnAfterChildRemoved. Unlike
                // AddChild, the collection update here fires before the after-remove hook.
                var indexInParent = LocalVariables.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading:false, () => {
                    LocalVariables.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a child is reported as a ChildUpdated update of this collection. It
            /// carries the original change metadata and owner, and the ignoreChangeTracking flag.
            /// </summary>
            void IParent<Variables.LocalVariable>.OnChildUpdate(Variables.LocalVariable child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Variables.LocalVariable>.GetChildCollectionMetadata(Variables.LocalVariable child)
            {
                return LocalVariablesCollectionMetadata;
            }

            ISSCollection<Variables.LocalVariable> IParent<Variables.LocalVariable>.GetChildCollection(Variables.LocalVariable child)
            {
                return LocalVariables;
            }

            /// <summary>
            /// Same flow as the local-variable AddChild, applied to the metadata sequence and its
            /// collection metadata.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Same order as the local-variable RemoveChild: index lookup, removal, collection
            /// update, then the after-remove hook with the old index.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                var indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading:false, () => {
                    Metadata.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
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
            /// Maps a child kind to its collection using the same kind tests as
            /// AcceptsKindInCollection, but without the IsAllowedIn check.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (ReferenceEquals(kind, Variables.AbstractScopedVariableWithDefaultValueKind<Variables.LocalVariable.Kind>.Instance))
                {
                    return LocalVariablesCollectionMetadata;
                }
                else if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region PropertyDescriptor Members

            /// <summary>
            /// Raw field accessors used by undo entries; they read and write _name with no
            /// normalization, clash resolution or events.
            /// </summary>
            static Func<AbstractContentNode, string> _nameGetter = obj => obj._name;
            static Action<AbstractContentNode, string> _nameSetter = (obj, val) => obj._name = val;
            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false);

            /// <summary>
            /// Raw accessors for undo; they swap the whole sequence reference without recording
            /// anything further.
            /// </summary>
            static Func<AbstractContentNode, ISSSequence<Variables.LocalVariable>> _localVariablesGetter = obj => obj._localVariables;
            static Action<AbstractContentNode, ISSSequence<Variables.LocalVariable>> _localVariablesSetter = (obj, val) => obj._localVariables = val;

            static Func<AbstractContentNode, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            static Action<AbstractContentNode, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            public static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalVariables, "LocalVariables", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.LocalVariable.Kind), false, false, false, false, false, false, false, false, false);
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false);

            /// <summary>
            /// Unlike the raw accessors, the descriptor's setter calls the public SetName, so edits
            /// through the descriptor get normalization, clash resolution, undo and notifications.
            /// </summary>
            static Func<AbstractContentNode, string> _nameEvaluator = obj => obj.Name;
            static Action<AbstractContentNode, string> _nameSetEvaluator = (obj, val) => obj.SetName(val);
            public static readonly ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractContentNode> NamePropertyDescriptor = new ServiceStudio.Model.PropertyDescriptors.NamePropertyDescriptor<AbstractContentNode>(new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null), obj => NamePropertyMetadata, _nameEvaluator, _nameSetEvaluator);

            #endregion

            /// <summary>
            /// The typed overloads only cast the parent to IParent&lt;AbstractNode&gt; and forward
            /// to the general constructor.
            /// </summary>
            protected AbstractContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            protected AbstractContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            protected AbstractContentNode(AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }
            protected AbstractContentNode(IParent<AbstractNode> parent, string name) : base(parent)
            {
                // Both sequences are set to empty placeholders before the name is assigned.
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The initial name goes through the public SetName, so it is normalized and
                // clash-resolved like a user edit.
                EnterWriteLock();
                try
                {
                    SetName(name);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Sets no name, so _name stays null until something such as LoadPropertyAttributes
            /// assigns it.
            /// </summary>
            protected AbstractContentNode(BridaNia.ObjectKeys.ObjectKey key)
                : base(key)
            {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Takes both a parent and a key. Like the parent-only constructor, it names the node
            /// through the public SetName while holding the write lock.
            /// </summary>
            protected internal AbstractContentNode(IParent<AbstractNode> parent, BridaNia.ObjectKeys.ObjectKey key, string name)
                : base(parent, key)
            {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try
                {
                    SetName(name);
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the fields in the order Serialize writes them after the base: name, local
            /// variables, then metadata. A null sequence read back is replaced by the empty
            /// placeholder, so neither collection is left null.
            /// </summary>
            protected AbstractContentNode(IUndoDeserializer reader) : base(reader)
            {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _name);
                reader.Read(out _localVariables);
                if (_localVariables == null)
                {
                    _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                }
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            public override void Serialize(ServiceStudio.Serialization.IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(NamePropertyMetadata)) writer.Write(_name);
                if (writer.ShouldSerialize(LocalVariablesCollectionMetadata)) writer.Write(LocalVariables);
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
                // For compilation hashes the parent's name is also written, so renaming the parent
                // changes this node's hash. If both hash flags are set, the parent name is written
                // twice.
                if (writer.ForCompilationHash) writer.Write(GetParent().Name);
                if (writer.ForCompilationInterfaceHash) writer.Write(GetParent().Name);

            }

            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader)
            { 
                base.LoadPropertyAttributes(loader);
                // The attribute value goes straight into the field, bypassing SetName, so no
                // normalization, clash resolution, undo entry or event happens during load.
                _name = loader.GetString(NamePropertyMetadata);
            }
            public override void SavePropertyAttributes(Serialization.IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                // The name attribute is written only when the saver reports it should be saved for
                // this node.
                if (saver.ShouldSave(this, NamePropertyMetadata)) saver.AddAttribute(NamePropertyMetadata, _name);
            }

            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(LocalVariablesCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.LocalVariables);
                // Local variables are loaded before metadata, matching the order SaveChildren
                // writes them.
                if (loader.ShouldLoad(MetadataCollectionMetadata)) loader.LoadChildren(this, CollectionIndex.Metadata);
            }

            public override void SaveChildren(Serialization.IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata)) saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

            public long SelfPreviewGeneration => selfPreviewGeneration;

            public long ChildrenPreviewGeneration => childrenPreviewGeneration;

            public long ChildCollectionsPreviewGeneration => childCollectionsPreviewGeneration;

            /// <summary>
            /// Records an undo cache-invalidation entry only when the counter actually moved, so
            /// repeated calls within one command add at most one entry per change type.
            /// </summary>
            public void IncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                if (InnerIncreasePreviewGeneration(changeType))
                {
                    // Self and Children map to their own cache types; any other change type maps
                    // to the child-collections type.
                    Undo.Operations.CacheType type = changeType == ContentObjectChangeType.Self ? Undo.Operations.CacheType.OmUpdate_AbsCntNode_PreviewGeneration : changeType == ContentObjectChangeType.Children ? Undo.Operations.CacheType.OmUpdate_AbsCntNode_PreviewGenerationChild : Undo.Operations.CacheType.OmUpdate_AbsCntNode_PreviewGenerationChildCollections;
                    // When the undo entry runs, its action calls IncreasePreviewGeneration again
                    // with the same change type.
                    Undo.Operations.CreateInvalidateCache(this, type, obj => obj.IncreasePreviewGeneration(changeType));
                }
            }

            /// <summary>
            /// Reads the counter for the change type and stamps it with the current generation when
            /// they differ. Children and ChildCollections both stamp childrenPreviewGeneration, and
            /// ChildCollections also stamps its own counter. For example, with generation 7 and all
            /// counters at 5, a ChildCollections call sets the children and child-collections
            /// counters to 7 and returns true. A following Children call then sees 7 and returns
            /// false, while a Self call still returns true.
            /// </summary>
            public virtual bool InnerIncreasePreviewGeneration(ContentObjectChangeType changeType)
            {
                var currentObjectGeneration = changeType == ContentObjectChangeType.Children ? childrenPreviewGeneration :
                    changeType == ContentObjectChangeType.Self ? selfPreviewGeneration : childCollectionsPreviewGeneration;
                
                if (currentObjectGeneration != UndoManager.CurrentCommandGeneration)
                {
                    if (changeType == ContentObjectChangeType.Self)
                    {
                        selfPreviewGeneration = UndoManager.CurrentCommandGeneration;
                    }
                    else
                    {
                        childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        if (changeType == ContentObjectChangeType.ChildCollections)
                        {
                            childCollectionsPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        }
                    }
                    return true;
                }

                return false;
            }

            /// <summary>
            /// The name update event fires only when the merge actually set the name.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            }
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                var otherAbsCNode = (AbstractContentNode)this.Match.ForeignObject;
                // A skipped name is added to the caller's set. Otherwise the foreign name is
                // applied with SetReason.Merge, which bypasses NameClash.
                if (Match.SkipProperty(NamePropertyMetadata)) { skippedProperties.Add(NamePropertyMetadata);
                } else { SetName(otherAbsCNode.Name, SetReason.Merge); }
            }

            bool IObjectWithWritableName.NameIsOptional => false;

            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;

            protected override List<IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if (specificProperties == null)
                    {
                        // Built once into the static list that all instances share: the name
                        // descriptor followed by wrappers for the two child collections.
                        specificProperties = new List<IPropertyDescriptor>() { NamePropertyDescriptor, new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalVariables, "LocalVariables"), new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata") };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    // Locks on the type object while the combined list is first built.
                    // inheritedProperties is created empty here, and its contents, followed by
                    // SpecificPropertyCollection, fill the list before CustomizePropertiesOrder
                    // rearranges it.
                    lock (typeof(AbstractContentNode))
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

            public IHtmlElement Root
            {
                get
                {
                    if (rootHtmlElement == null)
                    {
                        // Created from this node on first access and reused on later reads.
                        rootHtmlElement = RootHtmlElement.Create(this);
                    }
                    return rootHtmlElement;
                }
            }

            public void Accept(RecursiveWidgetVisitor visitor)
            {
                // Calls the enter callback, then the children, then the exit callback, so the
                // visitor sees this node around the visit of its children.
                CallOnEnterOfVisitor(visitor);
                this.AcceptInChildren(visitor);
                CallOnExitOfVisitor(visitor);
            }

            /// <summary>
            /// Collects widgets only through the collection given by GetWidgetsCollectionMetadata.
            /// </summary>
            public IEnumerable<AbstractWidget> AllWidgets =>
            this.GetAllChildrenOfType<AbstractWidget>(new[] { GetWidgetsCollectionMetadata() });

            public long WidgetCountGeneration => widgetCountGeneration;
        }
    }
}
