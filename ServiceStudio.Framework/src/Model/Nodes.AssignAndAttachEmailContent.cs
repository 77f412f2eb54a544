/*
 * Defines two flow-node model classes inside the static partial Nodes class. Assign owns an
 * optional label plus ordered child collections of assignments and metadata. AttachEmailContent
 * holds a name and three expression fields (filename, content, MIME type) and exposes them through
 * the V1 API interfaces. Assign's children are added and removed through its IParent
 * implementations: each change runs inside OwnerESpace.DoModelChangeAffectingScopeCaches and is
 * then announced through collection-update callbacks. Field writes in AttachEmailContent go
 * through paired static getter/setter delegates, so Operations.CreateChangeField can record a
 * change before the field is overwritten. Both binary and XML serialization are supported, and the
 * undo constructor reads fields in the same order that Serialize writes them.
 */
#pragma warning disable 0675, 0693, 1591, 3003

// ****************************************************************************
// Filename: Nodes.cs
// Content: Model
// ****************************************************************************

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using C5;
using BridaNia.MetaModel;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System.Text.RegularExpressions;
using System.Text.Json;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        #region NodeAssign
        public sealed partial class Assign : AbstractNode, IFlowNode, IActionNode, IAssignNode, IBreakpointable, IObjectWithWritableLabel, IParent<AbstractMetadata>, IParent<Assignment> {
            /// <summary>
            /// Static, type-wide descriptor caches. SpecificPropertyCollection and
            /// PropertyCollection fill them on first access and reuse them for every later Assign
            /// instance.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /* Specific members */

            private static readonly Func<ServiceStudio.Model.Nodes.Assign, string> _labelGetter = obj => obj._label;
            /// <summary>
            /// Paired delegates that read and write the raw _label field directly, bypassing the
            /// Label property and any logic attached to it.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.Assign, string> _labelSetter = (obj, val) => obj._label = val;

            /// <summary>
            /// Backing field for the label. When it is null or empty, DisplayName falls back to the
            /// single assignment's variable text or to the base name.
            /// </summary>
            private string _label;

            /// <summary>
            /// Declared with new so it hides an inherited member of the same name. Its default
            /// value is String.Empty, and Serialize, SavePropertyAttributes, merge and refresh all
            /// use it as the key for the label.
            /// </summary>
            public new static readonly PropertyMetadata LabelPropertyMetadata =
                new PropertyMetadata(
                    "Label", "Label", true, String.Empty, false, false, false, false, true, false, false, false, false, false, false, false, false, false, null);

            /* Children collection Assignments */

            private static readonly Func<ServiceStudio.Model.Nodes.Assign, ISSSequence<Assignment>> _assignmentsGetter = obj => obj._assignments;
            /// <summary>
            /// Raw field access for the Assignments collection, in the same style as the label
            /// delegates.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.Assign, ISSSequence<Assignment>> _assignmentsSetter = (obj, val) => obj._assignments = val;

            /// <summary>
            /// Starts as the shared empty sequence. It is swapped for a real sequence during load
            /// or on the first AddChild.
            /// </summary>
            private ISSSequence<Assignment> _assignments = Collections.EmptySequence<Assignment>();

            /// <summary>
            /// Metadata for the Assignments child collection, keyed by CollectionIndex.Assignments
            /// and typed to Assignment.Kind. Loading, saving, emptiness checks and IParent
            /// notifications all pass this same instance.
            /// </summary>
            public new static readonly CollectionMetadata AssignmentsCollectionMetadata =
                new CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Assignments, "Assignments", false, false, true, false, false, false, false, null, "All", false, typeof(Assignment.@Kind), false, false, false, false, false, false, false, false, false, false);

            /* Children collection Metadata */

            private static readonly Func<ServiceStudio.Model.Nodes.Assign, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            /// <summary>
            /// Raw field access for the Metadata collection.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.Assign, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Same empty-placeholder start as _assignments.
            /// </summary>
            private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

            /// <summary>
            /// Its element kind is AbstractMetadataKind, which GetChildCollectionMetadataForKind
            /// matches with a type test. Any subclass of that kind therefore lands in this
            /// collection.
            /// </summary>
            public new static readonly CollectionMetadata MetadataCollectionMetadata =
                new CollectionMetadata(
                    BridaNia.Model.Implementation.CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

            /// <summary>
            /// Reads and writes go through the Label property rather than the raw field, so edits
            /// made through property descriptors follow the same path as code that assigns Label.
            /// </summary>
            public static readonly StringPropertyDescriptor<ServiceStudio.Model.Nodes.Assign> LabelPropertyDescriptor =
                new StringPropertyDescriptor<ServiceStudio.Model.Nodes.Assign>(
                    new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => LabelPropertyMetadata,
                    obj => obj.Label,
                    (obj, val) => obj.Label = val,
                    false);

            /* Child properties initialization */

            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity) {
                // Prepares a child collection before the loader fills it, sizing it from the
                // capacity the loader supplies.
                switch (collectionIndex) {
                case CollectionIndex.Assignments:
                    // A feature flag picks the debug assertion. With the flag off, the collection
                    // must still be read-only here. With it on, a writable collection is also
                    // allowed when the index may contain system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_assignments.IsReadOnly);
                    else
                        DebugExtensions.MustBeTrue(_assignments.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    // The common case: nothing loaded yet, so a fresh sequence is created with
                    // exactly the requested capacity.
                    if (_assignments.IsEmpty()) {
                        _assignments = (ISSSequence<Assignment>)Collections.CreateSSSequence<Assignment>(this, AssignmentsCollectionMetadata, capacity);
                    }
                    else {
                        // Items already present may only come from the system structure; they must
                        // survive the reload.
                        DebugExtensions.MustBeTrue(_assignments.All(x => x.FromSystemStructure));
                        var oldCollection = _assignments;
                        // The new sequence is sized for the incoming items plus the existing ones
                        // (for example, capacity 3 with 2 existing gives 5), and the old items are
                        // copied in first, so they come before anything the loader adds.
                        _assignments = (ISSSequence<Assignment>)Collections.CreateSSSequence<Assignment>(this, AssignmentsCollectionMetadata, capacity + oldCollection.Count);
                        _assignments.AddAll(oldCollection);
                    }
                    break;
                // Mirrors the Assignments branch for the metadata collection.
                case CollectionIndex.Metadata:
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    else
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    if (_metadata.IsEmpty()) {
                        _metadata = (ISSSequence<AbstractMetadata>)Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var oldCollection = _metadata;
                        _metadata = (ISSSequence<AbstractMetadata>)Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldCollection.Count);
                        _metadata.AddAll(oldCollection);
                    }
                    break;
                default:
                    // Any other index belongs to the base class.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
                }
            }

            /// <summary>
            /// Answers per collection index. Indexes this class does not own are passed on to the
            /// base.
            /// </summary>
            public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch (collectionIndex) {
                case CollectionIndex.Assignments:
                    return Assignments.IsEmpty();
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region ModelObject interface

            /// <summary>
            /// Any scope-cache-affecting change runs inside the wrapper. The result of Initialize
            /// is assigned back before Add, so the child goes into the sequence Initialize returns
            /// rather than into the placeholder, and AndCheckResult checks that Add succeeded.
            /// </summary>
            void IParent<Assignment>.AddChild(Assignment child, Boolean isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    delegate {
                        Assignments = Assignments.Initialize(this, AssignmentsCollectionMetadata);
                        Assignments.Add(child).AndCheckResult();
                    });
                // Notifications fire only after the wrapper has finished: first the per-child
                // hook, then the collection update with ChildCreated.
                OnAfterChildAdded(child);
                OnCollectionUpdate(AssignmentsCollectionMetadata, UpdateReason.ChildCreated);
            }

            void IParent<Assignment>.RemoveChild(Assignment child) {
                // The index is captured before removal because it is needed afterwards.
                // OnAfterChildRemoved receives the position the child occupied, and AndCheckResult
                // checks the child was found.
                Int32 indexInParent = Assignments.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading: false,
                    action: delegate {
                        Assignments.RemoveAt(indexInParent);
                    });
                // Unlike AddChild, the collection update fires here before the per-child hook.
                OnCollectionUpdate(AssignmentsCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Turns a change inside a child into a ChildUpdated event on this collection. The
            /// original change metadata and owner are forwarded so listeners can see where the
            /// change began.
            /// </summary>
            void IParent<Assignment>.OnChildUpdate(Assignment child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
                OnCollectionUpdate(AssignmentsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// The child argument is ignored; every Assignment belongs to the same collection.
            /// </summary>
            CollectionMetadata IParent<Assignment>.GetChildCollectionMetadata(Assignment child) {
                return AssignmentsCollectionMetadata;
            }

            /// <summary>
            /// Returns the live collection, not a copy.
            /// </summary>
            ISSCollection<Assignment> IParent<Assignment>.GetChildCollection(Assignment child) {
                return Assignments;
            }

            /// <summary>
            /// Same add sequence as for assignments: initialize, add, check, then per-child hook
            /// and ChildCreated.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, Boolean isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    delegate {
                        this.Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                        this.Metadata.Add(child).AndCheckResult();
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
            }

            /// <summary>
            /// Same removal order as for assignments: the index is captured first, then the
            /// collection update, then the per-child hook.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
                Int32 indexInParent = this.Metadata.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading: false,
                    action: delegate {
                        this.Metadata.RemoveAt(indexInParent);
                    });
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards a metadata child's change as a ChildUpdated event on the Metadata
            /// collection.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking) {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Always the Metadata collection, whatever the child.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
                return MetadataCollectionMetadata;
            }

            /// <summary>
            /// Returns the live Metadata collection.
            /// </summary>
            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
                return Metadata;
            }

            /// <summary>
            /// Assignment kinds match by identity against the singleton instance, while metadata
            /// kinds match by type, so any AbstractMetadataKind subtype maps to
            /// MetadataCollectionMetadata. Unmatched kinds go to the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == AbstractObjectKind<Assignment.@Kind>.Instance)
                    return AssignmentsCollectionMetadata;
                if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
            /// <summary>
            /// The typed parent constructors all cast to IParent&lt;AbstractNode&gt;. A parent that
            /// does not implement that interface fails the cast at runtime with
            /// InvalidCastException.
            /// </summary>
            public Assign(ServiceStudio.Model.AbstractEntity parent)
                : this((IParent<AbstractNode>)parent) {
            }

            public Assign(ServiceStudio.Model.AbstractFlow parent)
                : this((IParent<AbstractNode>)parent) {
            }

            public Assign(ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode parent)
                : this((IParent<AbstractNode>)parent) {
            }

            /// <summary>
            /// Both collections are reset to the empty placeholder before OnAfterInit runs under
            /// the write lock. The finally block releases the lock even if OnAfterInit throws.
            /// </summary>
            public Assign(IParent<AbstractNode> parent)
                : base(parent) {
                _assignments = Collections.EmptySequence<Assignment>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// A key-only constructor that, unlike the others, neither takes the write lock nor
            /// calls OnAfterInit.
            /// </summary>
            private Assign(ObjectKey key) : base(key) {
                _assignments = Collections.EmptySequence<Assignment>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Builds a node with a caller-supplied key. CreateWithGivenKey uses it, and it runs
            /// the same locked OnAfterInit step as the public parent constructor.
            /// </summary>
            [ModelAPIConstructor]
            internal Assign(IParent<AbstractNode> parent, ObjectKey key)
                : base(parent, key) {
                _assignments = Collections.EmptySequence<Assignment>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                EnterWriteLock();
                try {
                    OnAfterInit();
                }
                finally {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Rebuilds a node from an undo stream. Label, assignments and metadata are read in the
            /// same order Serialize writes them, and any collection read back as null is replaced
            /// with the empty placeholder so later code never sees null.
            /// </summary>
            public Assign(IUndoDeserializer reader) : base(reader) {
                _assignments = Collections.EmptySequence<Assignment>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _label);
                reader.Read(out _assignments);
                if (_assignments == null)
                    _assignments = Collections.EmptySequence<Assignment>();
                reader.Read(out _metadata);
                if (_metadata == null)
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// The base writes first. Each of this class's parts is then written only if the writer
            /// accepts its metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer) {
                base.Serialize(writer);
                if (writer.ShouldSerialize(LabelPropertyMetadata))
                    writer.Write(_label);
                if (writer.ShouldSerialize(AssignmentsCollectionMetadata))
                    writer.Write(Assignments);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write(Metadata);
            }

            /// <summary>
            /// The label is read from attributes after the base has loaded its own.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
                base.LoadPropertyAttributes(loader);
                _label = loader.GetString(LabelPropertyMetadata);
            }

            /// <summary>
            /// The label attribute is written only when the saver decides this property should be
            /// saved.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver) {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, LabelPropertyMetadata))
                    saver.AddAttribute(LabelPropertyMetadata, _label);
            }

            /// <summary>
            /// Child collections load in the order assignments, then metadata, each only if the
            /// loader accepts its metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader) {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(AssignmentsCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Assignments);
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                    loader.LoadChildren(this, CollectionIndex.Metadata);
            }

            /// <summary>
            /// Writes each child collection with its current count, under the same per-collection
            /// ShouldSave gate as loading.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver) {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, AssignmentsCollectionMetadata))
                    saver.SaveChildren(this, AssignmentsCollectionMetadata, Assignments, Assignments.Count);
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

            #region ModelObject interface
            #region ICloneable

            /// <summary>
            /// After a merge, an update event is raised for Label only if the merge actually set
            /// it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, Boolean> wasSet) {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(LabelPropertyMetadata)) OnPropertyUpdate(LabelPropertyMetadata);
            }

            /// <summary>
            /// The foreign object of the current match supplies the values. The label is either
            /// recorded as skipped or copied over with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
                base.MergeRegularProperties(skippedProperties);
                ServiceStudio.Model.Nodes.Assign other = (ServiceStudio.Model.Nodes.Assign)Match.ForeignObject;
                if (Match.SkipProperty(LabelPropertyMetadata))
                    skippedProperties.Add(LabelPropertyMetadata);
                else
                    SetLabel(other.Label, SetReason.Merge);
            }
            #endregion
            #endregion

            #region Create ScopeEntry / ScopeCache

            /// <summary>
            /// Every scope query on this node is served by an AssignScopeEntry wrapped around the
            /// given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) { return new AssignScopeEntry(parent, context, this); }

            /// <summary>
            /// Top-level scope entries for this node are cached in an AssignScopeCache.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() { return new AssignScopeCache(this); }
            #endregion

            /// <summary>
            /// When Label was set, CleanDefaultLabel runs before the base refresh, so the base sees
            /// the cleaned label.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter) {
                if (wasSet(LabelPropertyMetadata)) ((IObjectWithWritableLabel)this).CleanDefaultLabel();
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// A label equal to the base display name is cleared to null. The check uses
            /// base.DisplayName because this.DisplayName would return the label itself whenever it
            /// is set.
            /// </summary>
            void IObjectWithWritableLabel.CleanDefaultLabel() {
                if (this.Label == base.DisplayName) this.Label = null;
            }

            /// <summary>
            /// Lets label-editing code reach this class's Label descriptor through the interface.
            /// </summary>
            PropertyDescriptor IObjectWithWritableLabel.LabelPropertyDescriptor {
                get { return LabelPropertyDescriptor; }
            }

            /// <summary>
            /// Built once and reused. The order is the label first, then the Assignments and
            /// Metadata child wrappers.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor>() {
                            LabelPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Assignments, "Assignments"),
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Metadata, "Metadata")};
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Locks on the type object so concurrent first calls build a single list.
            /// inheritedProperties starts empty here, so the list becomes the specific properties
            /// run through CustomizePropertiesOrder, cached for every later call.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(Assign)) {
                        if (inheritedProperties == null) inheritedProperties = new List<IPropertyDescriptor>();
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
            /// Records an ElementsMetadata usage when at least one metadata child's kind has a null
            /// feature or a feature other than ElementsMetadata. If every child's kind reports
            /// ElementsMetadata, or there are no children, no usage is added here.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);
                if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) addUsage.Invoke(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            /// <summary>
            /// Resolution order: a non-empty label, with newlines removed. Otherwise, if there is
            /// exactly one assignment whose variable is non-null and not a zombie, that variable's
            /// text. Otherwise the base name. For example, with no label and two assignments,
            /// FirstIfSingleOrDefault yields null and the base name is used; with a null variable,
            /// the comparison with false fails the same way.
            /// </summary>
            public sealed override String DisplayName { get { return !Label.IsEmpty() ? Label.RemoveNewLines() : (Assignments.FirstIfSingleOrDefault()?.Variable?.IsZombie == false) ? Assignments.First().Variable.GetText().RemoveNewLines() : base.DisplayName; } }

            /// <summary>
            /// Static factory over the internal key-taking constructor.
            /// </summary>
            internal static ServiceStudio.Model.Nodes.Assign CreateWithGivenKey(IParent<AbstractNode> parent, ObjectKey key) {
                return new ServiceStudio.Model.Nodes.Assign(parent, key);
            }

            /// <summary>
            /// Adds no reordering of its own; the base order stands.
            /// </summary>
            protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
                base.CustomizePropertiesOrder(properties);
            }

            /// <summary>
            /// Exposes Metadata as a plain enumerable.
            /// </summary>
            private IEnumerable<AbstractMetadata> EnumerateMetadata() { return Metadata; }

            /// <summary>
            /// Exposes Assignments as a plain enumerable.
            /// </summary>
            private IEnumerable<global::ServiceStudio.Model.Assignment> EnumerateAssignments() { return Assignments; }
        }
        #endregion
        #region NodeAttachEmailContent
        public sealed partial class AttachEmailContent : AbstractNode, IFlowNode, IActionNode, IAttachFileNode, IObjectWithWritableName {
            /// <summary>
            /// Creates metadata of the requested type with this node as parent, passing the name
            /// and managedBy values straight through to ModelFactory.Create.
            /// </summary>
            T IFlowNode.CreateMetadata<T>(String name, String managedBy) {
                return ModelFactory.Create<T>(this, null, name, managedBy);
            }

            /// <summary>
            /// The sequence reads Metadata through a lambda on each access rather than taking a
            /// snapshot, and casts each AbstractMetadata to IMetadata.
            /// </summary>
            ISequence<IMetadata> IFlowNode.Metadata {
                get {
                    return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            #region Node interface

            /// <summary>
            /// Yields an empty sequence when TextResources is null, so callers never get null.
            /// </summary>
            IEnumerable<ITextResource> IFlowNode.TextResources {
                get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
            }

            /// <summary>
            /// Converts the API culture enum to a CultureInfo before delegating.
            /// </summary>
            void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, String id, String value) {
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void IFlowNode.SetTranslationBehavior(String id, TranslationBehavior behavior) {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion
            #region Action interface

            /// <summary>
            /// Only outgoing links that have a V1 IActionConnector form are returned.
            /// </summary>
            IEnumerable<IActionConnector> IActionNode.Connectors {
                get { return Links.OfV1Type<IActionConnector>(); }
            }
            #endregion

            /// <summary>
            /// Incoming links, filtered the same way as Connectors.
            /// </summary>
            IEnumerable<IActionConnector> IActionNode.IncomingConnectors {
                get { return InLinks.OfV1Type<IActionConnector>(); }
            }
            #region AttachFile Interface

            /// <summary>
            /// Returns the Content expression, which may be null if it has not been set.
            /// </summary>
            IExpression IAttachFileNode.FileContent {
                get {
                    return Content;
                }
            }

            /// <summary>
            /// String input is forwarded to SetContent, leaving any parsing to that method.
            /// </summary>
            void IAttachFileNode.SetFileContent(String value) {
                this.SetContent(value);
            }

            /// <summary>
            /// Returns the Filename expression.
            /// </summary>
            IExpression IAttachFileNode.FileName {
                get {
                    return Filename;
                }
            }

            /// <summary>
            /// Forwards the text to SetFilename.
            /// </summary>
            void IAttachFileNode.SetFileName(String value) {
                this.SetFilename(value);
            }

            /// <summary>
            /// Returns the MimeType expression.
            /// </summary>
            IExpression IAttachFileNode.MimeType {
                get {
                    return MimeType;
                }
            }

            /// <summary>
            /// Forwards the text to the node's own SetMimeType.
            /// </summary>
            void IAttachFileNode.SetMimeType(String value) {
                this.SetMimeType(value);
            }

            /// <summary>
            /// The setter goes through SetName(String), so API writes get newline cleanup and
            /// name-clash resolution.
            /// </summary>
            String IAttachFileNode.Name { get { return Name; } set { SetName(value); } }
            /// <summary>
            /// The target is the end of this node's Sequence link. On set, the factory builds a new
            /// Sequence link from this node to the value, which must be an AbstractNode or the cast
            /// throws.
            /// </summary>
            IActionNode IAttachFileNode.Target { get { return (IActionNode)this.GetTarget<Links.Sequence>(); } set { this.SetTarget<Links.Sequence>(value, () => new Links.Sequence(this, (AbstractNode)value)); } }
            #endregion

            /* Specific members */

            private static readonly Func<ServiceStudio.Model.Nodes.AttachEmailContent, String> _nameGetter = obj => obj._name;
            /// <summary>
            /// Raw field access used by CreateChangeField in SetName.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.AttachEmailContent, String> _nameSetter = (obj, val) => obj._name = val;

            /// <summary>
            /// Backing field for Name, normalized by SetName before it is stored.
            /// </summary>
            private String _name;

            private static readonly Func<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _filenameGetter = obj => obj._filename;
            /// <summary>
            /// Raw access for the filename expression, used by SetFilename.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _filenameSetter = (obj, val) => obj._filename = val;

            private AbstractExpression _filename;

            private static readonly Func<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _contentGetter = obj => obj._content;
            /// <summary>
            /// Raw access for the content expression, used by SetContent.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _contentSetter = (obj, val) => obj._content = val;

            private AbstractExpression _content;

            private static readonly Func<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _mimeTypeGetter = obj => obj._mimeType;
            /// <summary>
            /// Raw access for the MIME type expression, used by SetMimeType.
            /// </summary>
            private static readonly Action<ServiceStudio.Model.Nodes.AttachEmailContent, AbstractExpression> _mimeTypeSetter = (obj, val) => obj._mimeType = val;

            private AbstractExpression _mimeType;

            /// <summary>
            /// Returns the shared kind singleton for this node type.
            /// </summary>
            public sealed override AbstractNodeKind AbstractNodeKind { get { return AbstractNodeKind<ServiceStudio.Model.Nodes.AttachEmailContent.@Kind>.Instance; } }

            /// <summary>
            /// The value is normalized first. Only user-driven changes (PropertyChanged) go through
            /// NameClash, so merge or load paths keep the name exactly as given. If the normalized
            /// value equals the current name, nothing is locked, recorded or raised.
            /// </summary>
            private void SetName(String value, SetReason reason) {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged) value = NameClash(this, value);
                if (_name != value) {
                    this.EnterWriteLock();
                    try {
                        // The before-change callback receives the old name and the new one, unless
                        // the owning eSpace has switched it off.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                            CallOnBeforeNameChange(Name, value, reason);
                        // Called while _name still holds the old value, so the change record can
                        // capture it before the field is overwritten on the next line.
                        Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    } finally {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Change detection uses reference inequality on the expression object. Assigning the
            /// same instance is a no-op, while an equal but distinct expression counts as a change.
            /// </summary>
            private void SetFilename(AbstractExpression value, SetReason reason) {
                if (_filename != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _filenameGetter, _filenameSetter, FilenamePropertyDescriptor.PropertyCSharpType);
                        _filename = value;
                        // SkipPropertyUpdate can suppress the update event for a given value. The
                        // field write and change record happen either way.
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(FilenamePropertyMetadata);
                    } finally {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same record-then-write pattern as SetFilename, applied to the content expression.
            /// </summary>
            private void SetContent(AbstractExpression value, SetReason reason) {
                if (_content != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _contentGetter, _contentSetter, ContentPropertyDescriptor.PropertyCSharpType);
                        _content = value;
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(ContentPropertyMetadata);
                    } finally {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern again, for the MIME type expression.
            /// </summary>
            private void SetMimeType(AbstractExpression value, SetReason reason) {
                if (_mimeType != value) {
                    this.EnterWriteLock();
                    try {
                        Operations.CreateChangeField(this, _mimeTypeGetter, _mimeTypeSetter, MimeTypePropertyDescriptor.PropertyCSharpType);
                        _mimeType = value;
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(MimeTypePropertyMetadata);
                    } finally {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Read-only here. Writes go through SetName so normalization and change recording
            /// always apply.
            /// </summary>
            public sealed override String Name { get { return _name; } }

            /// <summary>
            /// Public entry point, treated as a user edit, so a clashing name is adjusted by
            /// NameClash before it is stored.
            /// </summary>
            public void SetName(String value) { this.SetName(value, SetReason.PropertyChanged); }
        }
        #endregion
    }
}
