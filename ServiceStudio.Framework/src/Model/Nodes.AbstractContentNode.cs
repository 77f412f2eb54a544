/*
 * Defines the shared base for content nodes: it holds a name plus two child collections, local
 * variables and metadata, and plugs them into the model's parent, undo, merge, serialization and
 * preview machinery. Name changes go through the private SetName, which normalizes the text,
 * raises the before-change callback, records an undo change and fires a property update, all under
 * the write lock. Children are added and removed through the explicit IParent implementations,
 * which swap the read-only empty sequences for writable ones on first use. Loading, saving,
 * merging and binary serialization each run the base step first and then handle the name, local
 * variables and metadata in that order.
 */
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using BridaNia.Internal.Db;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Internal;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Telemetry;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using PropertyDescriptor = ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        #region Abstract Classes
        public abstract partial class AbstractContentNode : AbstractNode, IContentNode, IFlowNode, IContentObject, IReferedByName, IServerContentNode, IWidgetOwner, ITopLevelWidgetParent, IObjectWithPreparation, IObjectWithWritableName, IParent<AbstractMetadata>, IParent<Variables.LocalVariable> {
            /// <summary>
            /// Built lazily by Root on first access and cached for the life of the node.
            /// </summary>
            private IHtmlElement rootHtmlElement;
            /// <summary>
            /// Command generation in which this node itself last changed; only
            /// InnerIncreasePreviewGeneration writes it.
            /// </summary>
            private long selfPreviewGeneration;
            private long childrenPreviewGeneration;
            /// <summary>
            /// Moves only for ChildCollections changes, while childrenPreviewGeneration moves for
            /// both Children and ChildCollections changes.
            /// </summary>
            private long childCollectionsPreviewGeneration;
            private string _name;
            /// <summary>
            /// Starts as a shared empty sequence and is replaced by a writable sequence when a
            /// child is first added or a load initializes the collection.
            /// </summary>
            private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
            /// <summary>
            /// Per-instance cache of the Properties result, filled on first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            /// <summary>
            /// These three lists are static in the abstract class, so every subclass shares the
            /// same instances.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            #region IFlowNode interface

            /// <summary>
            /// The lambda reads the Metadata property on each evaluation, so the wrapper follows
            /// the current sequence even after it has been replaced.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
            /// <summary>
            /// Falls back to an empty enumeration when the node has no text resources object.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? Enumerable.Empty<ITextResource>();

            T IFlowNode.CreateMetadata<T>(string name, string managedBy) {
                // Passes this node as the owner and null as the second factory argument.
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void IFlowNode.CreateOrUpdateTranslation(Culture culture, string id, string value) {
                // Converts the model culture into a CultureInfo before handing off to the regular
                // translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(string id, TranslationBehavior behavior) {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion

            public abstract AbstractContentNodeKind AbstractContentNodeKind { get; }

            public sealed override AbstractNodeKind AbstractNodeKind {
                // Sealed so that every subclass reports its node kind through
                // AbstractContentNodeKind.
                get { return AbstractContentNodeKind; }
            }

            #region Name

            /// <summary>
            /// Normalizes the value first, then resolves name clashes only for user edits. Merge
            /// sets skip the clash check, so a merged name is taken as it arrives. When the
            /// normalized value equals the current name, nothing happens: no lock, no undo record
            /// and no event.
            /// </summary>
            private void SetName(string value, SetReason reason) {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (reason == SetReason.PropertyChanged) {
                    // Returns a name that may differ from the request when another object already
                    // uses it.
                    value = AbstractObject.NameClash(this, value);
                }

                if (this._name != value) {
                    EnterWriteLock();
                    try {
                        // The before-change callback receives the old name and the new value and
                        // runs before the field is written. It is skipped while the owning eSpace
                        // has SkipOnBeforeNameChange set.
                        if (!OwnerESpace.SkipOnBeforeNameChange) {
                            CallOnBeforeNameChange(Name, value, reason);
                        }
                        // Registered before the assignment, so the static getter still sees the
                        // old name when it is read.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        // Listeners are notified only after the new value is stored.
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Name of the Node.
            /// </summary>
            public sealed override string Name {
                get {
                    return _name;
                }
            }

            /// <summary>
            /// Public entry point used by the name descriptor and the constructors. It always uses
            /// PropertyChanged, so the clash check applies.
            /// </summary>
            public void SetName(string value) {
                SetName(value, SetReason.PropertyChanged);
            }
            #endregion

            public override bool IsStackElement {
                // A content node is placed on the stack exactly when it is user visible.
                get { return IsUserVisible; }
            }

            public override IEnumerable<PropertyDescriptor> Properties {
                get {
                    // The concatenation is materialized with ToArray once per instance, and later
                    // reads return the same array.
                    if (properties == null) {
                        properties = base.Properties.Concat(new[] { 
                            NamePropertyDescriptor 
                        }).ToArray();
                    }
                    return properties;
                }
            }

            public override PropertyDescriptor GetPropertyByName(string name) {
                // Name is answered locally; every other name is resolved by the base class.
                if (name == NamePropertyDescriptor.Name) {
                    return NamePropertyDescriptor;
                }
                else {
                    return base.GetPropertyByName(name);
                }
            }

            #region Children

            public ISSSequence<Variables.LocalVariable> LocalVariables {
                get { return _localVariables; }
                private set {
                    // The undo record is made only when a different sequence object is assigned.
                    // Swapping in an equal but distinct sequence still counts as a change.
                    if (!ReferenceEquals(_localVariables, value)) {
                        Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
                        _localVariables = value;
                    }
                }
            }

            public ISSSequence<AbstractMetadata> Metadata {
                get { return _metadata; }
                private set {
                    // Same rule as LocalVariables: only a reference change records an undo
                    // operation.
                    if (!ReferenceEquals(_metadata, value)) {
                        Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                        _metadata = value;
                    }
                }
            }
            #endregion

            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();


                // Match.ForeignObject is expected to be another content node; the cast fails
                // otherwise.
                var foreignNode = ((AbstractContentNode)Match.ForeignObject);

                // The collection event fires only when MergeOrderWith reports that the order
                // actually changed, so an unchanged order stays silent.
                if (!Match.SkipProperty(LocalVariablesCollection.Index) &&
                    LocalVariables != null && LocalVariables.MergeOrderWith(foreignNode.LocalVariables)) {
                    OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                if (!Match.SkipProperty(MetadataCollection.Index) &&
                    Metadata != null && Metadata.MergeOrderWith(foreignNode.Metadata)) {
                    OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch (collectionIndex) {
                    // Local variables must be exactly the LocalVariable kind, while metadata
                    // accepts any kind derived from AbstractMetadataKind. In both cases the kind
                    // must also allow this node as its parent.
                    case LocalVariablesCollection.Index: return childKind == Variables.LocalVariable.Kind.Instance && childKind.IsAllowedIn(this);
                    case MetadataCollection.Index:       return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:                             return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            #region Collection loading

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch (collectionIndex) {
                    // Returns the backing fields directly, including the shared empty sequences
                    // before anything is loaded.
                    case LocalVariablesCollection.Index: return _localVariables;
                    case MetadataCollection.Index:       return _metadata;
                    default:                             return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Prepares a collection before the loader fills it with capacity items. When the
            /// collection already holds items, they must all come from the system structure. They
            /// are copied first into a new sequence sized for both sets, so with 2 existing
            /// variables and a capacity of 5 the new sequence is created with capacity 7.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch (collectionIndex) {
                    case LocalVariablesCollection.Index:
                        // With the feature on, a writable collection is accepted as long as it may
                        // contain system objects; with it off, the collection must still be the
                        // read-only empty one.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        }
                        else {
                            DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
                        }

                        if (_localVariables.IsEmpty()) {
                            // The common case: nothing was there before, so a fresh sequence of
                            // the requested capacity replaces the empty one.
                            _localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_localVariables.All(x => x.FromSystemStructure));
                            // The old sequence is kept in a local so its items can be copied after
                            // the field points at the new sequence.
                            var existingLocalVariables = _localVariables;
                            _localVariables = Collections.CreateSSSequence<Variables.LocalVariable>(this, LocalVariablesCollectionMetadata, capacity + existingLocalVariables.Count);
                            _localVariables.AddAll(existingLocalVariables); // never fires events
                        }
                        break;
                    case MetadataCollection.Index:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                        } else {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }
                        
                        // Mirrors the local-variables branch for the metadata collection.
                        if (_metadata.IsEmpty()) {
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            var existingMetadata = _metadata;
                            // Sized for the loaded items plus the system items already present.
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingMetadata.Count);
                            _metadata.AddAll(existingMetadata); // never fires events
                        }
                        break;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }
            #endregion

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                    // Reads through the properties, which never hold null after construction
                    // because every constructor sets both fields.
                    case LocalVariablesCollection.Index: return LocalVariables.IsEmpty();
                    case MetadataCollection.Index:       return Metadata.IsEmpty();
                    default:                             return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region Regular Children

            /// <summary>
            /// Local variables.
            /// </summary>
	            void IParent<Variables.LocalVariable>.AddChild(Variables.LocalVariable child, bool isLazyLoading) {
                // The add runs inside DoModelChangeAffectingScopeCaches, and the child-added hook
                // and collection event fire only after that call returns.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, 
                    () => {
                        //check if the collection is readonly before adding
                        LocalVariables = LocalVariables.Initialize(this, LocalVariablesCollectionMetadata);
                        // AndCheckResult checks the add result, so a rejected add does not pass
                        // silently.
                        LocalVariables.Add(child).AndCheckResult();
                    }
                 );

                OnAfterChildAdded(child);    
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);
            }

	            void IParent<Variables.LocalVariable>.RemoveChild(Variables.LocalVariable child) {
                // The index is taken before removal because OnAfterChildRemoved needs the child's
                // former position.
                int indexInParent = LocalVariables.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => {
                        // Removal is by the index captured above, not by searching again.
                        LocalVariables.RemoveAt(indexInParent);

                    }
                );

                // Here the collection event fires before the after-removed hook, which is the
                // reverse of the add path.
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

	            void IParent<Variables.LocalVariable>.OnChildUpdate(Variables.LocalVariable child, Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // A change inside a child variable is reported as an update of the whole
                // LocalVariables collection, forwarding the original change details.
                OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);    
            }

	            CollectionMetadata IParent<Variables.LocalVariable>.GetChildCollectionMetadata(Variables.LocalVariable child) {
                // Every local variable lives in the same collection, so the child argument is not
                // consulted.
                return LocalVariablesCollectionMetadata;
            }

	            ISSCollection<Variables.LocalVariable> IParent<Variables.LocalVariable>.GetChildCollection(Variables.LocalVariable child) {
                return LocalVariables;
            }

	            /// <summary>
	            /// Same flow as adding a local variable, applied to the metadata collection.
	            /// </summary>
	            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                    () => {
                        //check if the collection is readonly before adding
                        Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                        Metadata.Add(child).AndCheckResult();
                    }
                 );
                OnAfterChildAdded(child);    
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

	            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                // Captures the position first so OnAfterChildRemoved can be given the index the
                // child occupied.
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();

                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => {
                        Metadata.RemoveAt(indexInParent); ;
                    }
                );

                // The collection event comes before the removal hook, matching the local-variable
                // removal order.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

	            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Model.Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // Metadata child changes surface as an update of the metadata collection.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);    
            }

	            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }

	            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }
            #endregion

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // The LocalVariable kind is compared by instance; any metadata kind maps to the
                // metadata collection. Other kinds are resolved by the base class.
                if (kind == Variables.LocalVariable.Kind.Instance) {
                    return LocalVariablesCollectionMetadata;
                }
                if (kind is AbstractMetadataKind) {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #region Metadata

            /// <summary>
            /// Static accessor pairs let undo operations read and write the private fields without
            /// capturing a particular instance.
            /// </summary>
            private static readonly Func<AbstractContentNode, string> _nameGetter = obj => obj._name;
            private static readonly Action<AbstractContentNode, string> _nameSetter = (obj, val) => obj._name = val;

            public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);

            private static readonly Func<AbstractContentNode, ISSSequence<Variables.LocalVariable>> _localVariablesGetter = obj => obj._localVariables;
            private static readonly Action<AbstractContentNode, ISSSequence<Variables.LocalVariable>> _localVariablesSetter = (obj, val) => obj._localVariables = val;

            private static readonly Func<AbstractContentNode, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly Action<AbstractContentNode, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Holds the constant index and name that are used by the switch cases and by the
            /// children wrapper descriptors.
            /// </summary>
            private static class LocalVariablesCollection { public const CollectionIndex Index = CollectionIndex.LocalVariables; public const string Name = "LocalVariables"; }
            private static class MetadataCollection { public const CollectionIndex Index = CollectionIndex.Metadata; public const string Name = "Metadata"; }

            public static readonly CollectionMetadata LocalVariablesCollectionMetadata = new CollectionMetadata(LocalVariablesCollection.Index, "LocalVariables", false, false, true, false, true, true, false, null, "All", false, typeof(Variables.LocalVariable.Kind), false, false, false, false, false, false, false, false, false, false);
            public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(MetadataCollection.Index, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// The descriptor's setter calls the public SetName, so edits through the property grid
            /// get normalization, clash resolution, undo and events.
            /// </summary>
            public static readonly PropertyDescriptors.NamePropertyDescriptor<AbstractContentNode> NamePropertyDescriptor = new PropertyDescriptors.NamePropertyDescriptor<AbstractContentNode>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));

            #endregion

            #region Constructors

	            /// <summary>
	            /// The typed-parent overloads only cast the parent and delegate to the
	            /// IParent&lt;AbstractNode&gt; constructor.
	            /// </summary>
	            protected AbstractContentNode(AbstractEntity parent, string name) : this((IParent<AbstractNode>)parent, name) { }

	            protected AbstractContentNode(AbstractFlow parent, string name) : this((IParent<AbstractNode>)parent, name) { }

	            protected AbstractContentNode(NRNodes.AbstractWebInteractiveContentNode parent, string name) : this((IParent<AbstractNode>)parent, name) { }

	            /// <summary>
	            /// Both collections are set to empty sequences before the name is assigned, so the
	            /// node is never seen with null collections.
	            /// </summary>
	            protected AbstractContentNode(IParent<AbstractNode> parent, string name) : base(parent) {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // The write lock is held around SetName, which takes the lock again for the actual
                // change.
                EnterWriteLock();
                try {
                    SetName(name);
                }
                finally {
                    ExitWriteLock();
                }
            }

	            /// <summary>
	            /// The key-only constructor assigns no name; _name stays null until a load or a
	            /// later SetName fills it.
	            /// </summary>
	            protected AbstractContentNode(ObjectKey key) : base(key) {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            protected internal AbstractContentNode(IParent<AbstractNode> parent, ObjectKey key, string name)
                : base(parent, key) {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    SetName(name);
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Reads the name, then the local variables, then the metadata, in that sequence. Null
            /// collections read from the stream are replaced with empty sequences.
            /// </summary>
            protected AbstractContentNode(IUndoDeserializer reader) : base(reader) {
                _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                // The name is assigned directly, bypassing SetName, so no normalization, clash
                // check or event happens here.
                reader.Read(out _name);

                reader.Read(out _localVariables);
                if (_localVariables == null) {
                    _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
                }

                reader.Read(out _metadata);
                if (_metadata == null) {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            #endregion

            #region Serialize/Deserialize Properties

            #region Serialize

            /// <summary>
            /// Each part is written only when the writer asks for that property or collection,
            /// after the base class has written its own data.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);

                if (writer.ShouldSerialize(NamePropertyMetadata)) {
                    writer.Write(this._name);
                }

                if (writer.ShouldSerialize(LocalVariablesCollectionMetadata)) {
                    writer.Write(this.LocalVariables);
                }

                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(this.Metadata);
                }

                // Hashing includes the parent's name, so renaming the parent changes this node's
                // compilation hash. When both hash flags are set, the name is written twice.
                if (writer.ForCompilationHash) {
                    writer.Write(this.GetParent().Name);
                }

                if (writer.ForCompilationInterfaceHash) {
                    writer.Write(this.GetParent().Name);
                }
            }

            #endregion

            #region Load

            /// <summary>
            /// Assigns the loaded value directly, without normalization, clash checks, undo records
            /// or events.
            /// </summary>
            public override void LoadPropertyAttributes(Serialization.IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);

                _name = loader.GetString(NamePropertyMetadata);
            }

            #endregion

            #region Save

            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);

                // The name attribute is emitted only when the saver decides it should be saved.
                if (saver.ShouldSave(this, NamePropertyMetadata)) {
                    saver.AddAttribute(NamePropertyMetadata, _name);
                }
            }

            /// <summary>
            /// Children load after the base class's children: local variables first, then metadata.
            /// </summary>
            protected override void InnerLoadChildren(Serialization.IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);

                if (loader.ShouldLoad(LocalVariablesCollectionMetadata)) {
                    loader.LoadChildren(this, LocalVariablesCollection.Index);
                }

                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, MetadataCollection.Index);
                }
            }

            /// <summary>
            /// Saves local variables before metadata, passing each collection with its current
            /// count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);

                if (saver.ShouldSave(this, LocalVariablesCollectionMetadata)) {
                    saver.SaveChildren(this, LocalVariablesCollectionMetadata, LocalVariables, LocalVariables.Count);
                }

                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }
            #endregion
            #endregion

            #region Preview Generation
            /// <summary>
            ///  Generation of the last change to this object
            /// </summary>
            public long SelfPreviewGeneration {
                // Compared against UndoManager.CurrentCommandGeneration to tell whether the node
                // changed in the current command.
                get { return selfPreviewGeneration; }
            }

            /// <summary>
            /// Generation of the last change to a children object below this object
            /// </summary>
            public long ChildrenPreviewGeneration {
                get { return childrenPreviewGeneration; }
            }

            /// <summary>
            /// Generation of the last change to a children object or it's collections below this object
            /// </summary>                
            public long ChildCollectionsPreviewGeneration {
                get { return childCollectionsPreviewGeneration; }
            }

            /// <summary>
            /// Only when the generation actually moved does it register a cache invalidation of the
            /// matching type. The callback passed along re-runs the same increase for the same
            /// change type. Calling it again within the same command returns without registering
            /// anything.
            /// </summary>
            public void IncreasePreviewGeneration(Model.ContentObjectChangeType changeType) {
                if (InnerIncreasePreviewGeneration(changeType)) {

                    // Self maps to the self cache, Children to the children cache, and every other
                    // change type to the child-collections cache.
                    Operations.CacheType cacheType = (changeType == Model.ContentObjectChangeType.Self)
                        ? Operations.CacheType.SelfPreviewGeneration
                        : changeType == ContentObjectChangeType.Children ? Operations.CacheType.ChildrenPreviewGeneration : Operations.CacheType.ChildCollectionsPreviewGeneration;

                    Operations.CreateInvalidateCache(this, cacheType, (X) => X.IncreasePreviewGeneration(changeType));
                }
            }

            /// <summary>
            /// Stamps the current command generation and returns true when it moved. For example,
            /// with the current generation at 7 and selfPreviewGeneration at 5, a Self change sets
            /// it to 7 and returns true, and a second Self change in the same command returns
            /// false.
            /// </summary>
            public virtual bool InnerIncreasePreviewGeneration(Model.ContentObjectChangeType changeType) {
                // Picks the stored generation that matches the change type; any value other than
                // Self and Children reads the child-collections generation.
                long generation = ((changeType == Model.ContentObjectChangeType.Self)
                                  ? selfPreviewGeneration
                                  : (changeType == Model.ContentObjectChangeType.Children
                                      ? childrenPreviewGeneration
                                      : childCollectionsPreviewGeneration));
                if (generation != UndoManager.CurrentCommandGeneration) {
                    if (changeType == Model.ContentObjectChangeType.Self) {
                        selfPreviewGeneration = UndoManager.CurrentCommandGeneration;
                    }
                    else {
                        // Both Children and ChildCollections changes move the children generation,
                        // while only ChildCollections also moves its own counter.
                        childrenPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        if (changeType == Model.ContentObjectChangeType.ChildCollections) {
                            childCollectionsPreviewGeneration = UndoManager.CurrentCommandGeneration;
                        }
                    }
                    return true;
                }
                return false;
            }
            #endregion
           
            #region Merge

            /// <summary>
            /// Fires the name update only when the merge actually set the name.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(NamePropertyMetadata)) {
                    OnPropertyUpdate(NamePropertyMetadata);
                }
            }

            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);

                // Match.ForeignObject is cast to a content node and its name becomes the merged
                // value.
                var foreignNode = (AbstractContentNode)Match.ForeignObject;

                // Skipped properties are collected in the shared set so the caller knows the name
                // was left as it was.
                if (Match.SkipProperty(NamePropertyMetadata)) {
                    skippedProperties.Add(NamePropertyMetadata);
                } else {
                    // The Merge reason keeps the foreign name without clash resolution.
                    SetName(foreignNode.Name, SetReason.Merge);
                }
            }
            #endregion

            #region IObjectWithWritableName interface
            /// <summary>
            /// Content nodes always need a name.
            /// </summary>
            bool IObjectWithWritableName.NameIsOptional => false;

            #pragma warning disable CS8603 // Possible null reference return.
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
#pragma warning restore CS8603 // Possible null reference return.
#endregion
            #region PropertyCollection

            protected override  List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        // Built once and shared by all instances and subclasses: the name
                        // descriptor first, then wrappers exposing the two child collections.
                        specificProperties = new List<IPropertyDescriptor>() {
                            NamePropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(LocalVariablesCollection.Index, LocalVariablesCollection.Name),
                            new ChildrenWrapperPropertyDescriptor(MetadataCollection.Index, MetadataCollection.Name),
                        };
                    }
                    return specificProperties;
                }
            }

            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    // The lock is on the type object, so all instances serialize this first-time
                    // construction.
                    lock (typeof(AbstractContentNode)) {
                        if(inheritedProperties == null) {
                            inheritedProperties = new List<IPropertyDescriptor>();
                        }
                        if (propertyCollection == null) {
                            propertyCollection = new List<IPropertyDescriptor>();
                            // Inherited descriptors come first and this class's specific ones
                            // after, before CustomizePropertiesOrder may reorder the combined
                            // list. The result is cached, so later reads skip this step.
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }
                        return propertyCollection;
                    }
                }
            }

            #endregion
            #region IWidgetOwner

            #region HtmlModel

            public IHtmlElement Root {
                get {
                    // Created on first access and kept; the same element is returned on every
                    // later read.
                    if (rootHtmlElement == null) {
                        rootHtmlElement = RootHtmlElement.Create(this);
                    }
                    return rootHtmlElement;
                }
            }
            #endregion

            /// <summary>
            /// The visitor sees the node's enter callback, then its children, then the exit
            /// callback, in that order.
            /// </summary>
            public void Accept(RecursiveWidgetVisitor visitor) {
                CallOnEnterOfVisitor(visitor);
                this.AcceptInChildren(visitor);
                CallOnExitOfVisitor(visitor);
            }

            public IEnumerable<AbstractWidget> AllWidgets {
                // Widgets are gathered from the collection named by GetWidgetsCollectionMetadata,
                // filtered to AbstractWidget.
                get { return this.GetAllChildrenOfType<AbstractWidget>(GetWidgetsCollectionMetadata()); }
            }
            #endregion
        }
        #endregion
        
    }   
}
