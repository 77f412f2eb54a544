/*
 * Models the submit action of a web block as a flow that owns a Description and an ordered
 * sequence of local variables, and also holds a small SMS preparation flow type. A static
 * constructor builds the property and collection metadata, and every gate in the file uses it as
 * its key: binary and XML serialization, merge, property-grid descriptors and child lookup. Local
 * variables start as an empty sequence. A real sequence replaces it only when a child is added
 * through the IParent<LocalVariable> methods or when the loader calls
 * InitializeCollectionDuringLoad. Child mutations run inside
 * OwnerESpace.DoModelChangeAffectingScopeCaches, and the collection update and after-child hooks
 * fire afterwards. QueueSMSPreparation passes visitors and parent-dependent actions to the
 * overloads for its own type, with its parent cast to an SMS content node.
 */
using C5;
using BridaNia.MetaModel.Enumerations;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, IObjectWithDescription, IParent<ServiceStudio.Model.Variables.LocalVariable>
        {
            /// <summary>
            /// Every constructor resets this to an empty sequence, and the undo constructor swaps a
            /// null read for one, so readers such as SaveChildren (Count) and RemoveChild (IndexOf)
            /// get a sequence object from those paths.
            /// </summary>
            private ISSSequence<Variables.LocalVariable> _localVariables = Collections.EmptySequence<Variables.LocalVariable>();
            /// <summary>
            /// The three lists are static, so all OnSubmitAction instances share them; each is
            /// built on first use and then cached for the life of the process.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// Fills the static readonly metadata and descriptor fields declared further down; the
            /// field initializers for the getter and setter delegates run before this body.
            /// </summary>
            static OnSubmitAction()
            {
                // This metadata object is the key passed to ShouldSerialize, ShouldSave,
                // SkipProperty, wasSet and OnPropertyUpdate for Description; the positional flags
                // are interpreted by PropertyMetadata itself.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false,
                                                                   false, false, true, false, false, false, false, false, false, false, false, false, null);

                // Ties the local variable collection to CollectionIndex.LocalVariables and to
                // LocalVariable.Kind; the index and this metadata are used together below for
                // loading, saving, merging, events and kind lookup.
                LocalVariablesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.LocalVariables,
                                                                      "LocalVariables",
                                                                      false, false, true, false, true, true, false,
                                                                      null,
                                                                      "All", false, typeof(Model.Variables.LocalVariable.Kind),
                                                                      false, false, false, false, true, false, false, false, false, false);
                // The descriptor reads and writes through the Description property rather than the
                // _description field, so edits from the property UI take the property's normal
                // path; its metadata callback returns the static DescriptionPropertyMetadata
                // whatever object it is given.
                DescriptionPropertyDescriptor = new Model.PropertyDescriptors.DescriptionPropertyDescriptor<Flows.OnSubmitAction>(
                  new Model.PropertyDescriptors.PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null,
                                                                       false, false, false, true, true, true, false, obj => null, null),
                  o => DescriptionPropertyMetadata,
                  delegate(Flows.OnSubmitAction obj) { return obj.Description; },
                  delegate(Flows.OnSubmitAction obj, string val) { obj.Description = val; });
            }

            /// <summary>
            /// Delegates to the IParent constructor through an explicit cast, which is checked at
            /// run time against the WebBlock instance.
            /// </summary>
            public OnSubmitAction(ServiceStudio.Model.Nodes.WebBlock parent) : this((IParent<OnSubmitAction>)parent)
            {
            }

            /// <summary>
            /// Constructor for newly created objects: the base gets the parent's AbstractObject
            /// view, then OnAfterInit runs under the write lock, and the finally block releases the
            /// lock even if OnAfterInit throws.
            /// </summary>
            public OnSubmitAction(IParent<OnSubmitAction> parent) : base(parent.AsAbstractObject)
            {
                this._localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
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
            /// Key-based constructor: unlike the public parent constructor it takes no write lock
            /// and does not call OnAfterInit; it only resets the collection field.
            /// </summary>
            private OnSubmitAction(BridaNia.ObjectKeys.ObjectKey key)
              : base(key)
            {
                this._localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
            }

            /// <summary>
            /// Rebuilds the object from an undo stream by reading the description and then the
            /// local variable sequence, the same order Serialize writes them in.
            /// </summary>
            public OnSubmitAction(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader)
            {
            _localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
            reader.Read(out this._description);
            reader.Read<ISSSequence<Model.Variables.LocalVariable>>(out this._localVariables);
            // A null sequence from the stream is turned back into an empty one, so later code gets
            // a sequence object and not null.
            if (this._localVariables == null)
              this._localVariables = Collections.EmptySequence<Model.Variables.LocalVariable>();
            }

            /// <summary>
            /// Writes the base state first and then each specific member only if the writer asks
            /// for it. The early return skips only the collection, because the description has
            /// already been handled by then.
            /// </summary>
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
            base.Serialize(writer);
            if (writer.ShouldSerialize(Flows.OnSubmitAction.DescriptionPropertyMetadata))
              writer.Write(this._description);
            if (!writer.ShouldSerialize(Flows.OnSubmitAction.LocalVariablesCollectionMetadata))
              return;
            writer.Write<Variables.LocalVariable>((ISSCollection<Model.Variables.LocalVariable>) this.LocalVariables);
            }

            /// <summary>
            /// Loads Description straight into the backing field after the base attributes, without
            /// going through the Description property.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _description = loader.GetString(DescriptionPropertyMetadata);
            }

            /// <summary>
            /// Adds the Description attribute only when the saver decides it should be saved for
            /// this object, after the base class has written its own attributes.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                    saver.AddAttribute(DescriptionPropertyMetadata, _description);
            }

            /// <summary>
            /// Base children load first; the loader is then asked to fill the LocalVariables index
            /// only if its metadata passes ShouldLoad.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(Flows.OnSubmitAction.LocalVariablesCollectionMetadata))
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.LocalVariables);
            }

            /// <summary>
            /// Saves local variables after the base children, passing the sequence and its current
            /// Count to the saver.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, Flows.OnSubmitAction.LocalVariablesCollectionMetadata))
                    saver.SaveChildren<ServiceStudio.Model.Variables.LocalVariable>(
                                       this, Flows.OnSubmitAction.LocalVariablesCollectionMetadata, this.LocalVariables, this.LocalVariables.Count);
            }

            /// <summary>
            /// After a merge, wasSet reports which properties the merge changed; only then is a
            /// Description update event raised, so a merge that left Description alone sends no
            /// notification for it.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);

                if (wasSet(DescriptionPropertyMetadata))
                    OnPropertyUpdate(DescriptionPropertyMetadata);
            }

            /// <summary>
            /// Reorders the local variables to match the matched foreign object's order. The cast
            /// assumes the foreign match is also an OnSubmitAction and throws otherwise.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                OnSubmitAction foreignOnSubmitAction = (OnSubmitAction)Match.ForeignObject;

                // Skipped when the merge excludes this collection or the sequence is null.
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.LocalVariables) && this.LocalVariables != null) {
                    // ChildMoved is raised only when MergeOrderWith reports a change, so an order
                    // that already matches causes no event.
                    if (this.LocalVariables.MergeOrderWith(foreignOnSubmitAction.LocalVariables))
                        this.OnCollectionUpdate(Flows.OnSubmitAction.LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
                }
            }

            /// <summary>
            /// Copies the foreign Description into this object unless the match marks it as
            /// skipped.
            /// </summary>
            internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                OnSubmitAction foreignOnSubmitAction = (OnSubmitAction)Match.ForeignObject;

                // A skipped Description is recorded in skippedProperties so the caller knows it
                // was not merged, and the method returns early because Description is the only
                // property this class merges itself.
                if (Match.SkipProperty(Flows.OnSubmitAction.DescriptionPropertyMetadata)) {
                    skippedProperties.Add(Flows.OnSubmitAction.DescriptionPropertyMetadata);
                    return;
                }
                // SetReason.Merge lets the setter tell a merge write apart from other writes.
                this.SetDescription(foreignOnSubmitAction.Description, SetReason.Merge);
            }

            /// <summary>
            /// Checks whether a child kind may go into a collection. For the LocalVariables index
            /// only the LocalVariable kind singleton is considered, and the final decision is left
            /// to that kind's IsAllowedIn check; any other kind returns false, and other indexes go
            /// to the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.LocalVariables)
                    return base.AcceptsKindInCollection(collectionIndex, childKind);

                if (childKind == Model.Variables.AbstractScopedVariableWithDefaultValueKind<Model.Variables.LocalVariable.Kind>.Instance)
                    return childKind.IsAllowedIn(this);

                return false;
            }

            /// <summary>
            /// For LocalVariables this returns the field as it is, even when it is still the
            /// initial empty sequence; skipUnloadedObjects has no effect for this index.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.LocalVariables)
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                return _localVariables;
            }

            /// <summary>
            /// Prepares the LocalVariables sequence before children are loaded into it; other
            /// indexes are handled by the base.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex != BridaNia.Model.Implementation.CollectionIndex.LocalVariables) {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
                else {
                    // Sanity check before the field is replaced: without the feature flag the
                    // current sequence must be read-only; with it, a collection that may contain
                    // system objects is also accepted.
                    if (!Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly);
                    else
                        global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.IsReadOnly || collectionIndex.MayContainSystemObjects());

                    // No existing entries: a new sequence sized to the given capacity replaces the
                    // empty one.
                    if (Collections.IsEmpty(_localVariables)) {
                        _localVariables = Collections.CreateSSSequence<Model.Variables.LocalVariable>(this, Flows.OnSubmitAction.LocalVariablesCollectionMetadata, capacity);
                        return;
                    }
                    // Any entries already present must come from the system structure; they are
                    // kept and placed ahead of anything loaded next.
                    global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_localVariables.All(x => x.FromSystemStructure));

                    ISSSequence<Model.Variables.LocalVariable> systemObjects = _localVariables;
                    // Example: 2 system variables and capacity 5 give a new sequence with capacity
                    // 7 that already holds the 2 system variables, leaving room for 5 loaded ones.
                    _localVariables = Collections.CreateSSSequence<Model.Variables.LocalVariable>(this, Flows.OnSubmitAction.LocalVariablesCollectionMetadata, capacity + systemObjects.Count);
                    _localVariables.AddAll(systemObjects);
                }
            }

            /// <summary>
            /// For LocalVariables, reports emptiness with Collections.IsEmpty on the current
            /// sequence; other indexes go to the base.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.LocalVariables)
                    return Collections.IsEmpty(LocalVariables);

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds a local variable at the end of the sequence. Initializing and adding both
            /// happen inside DoModelChangeAffectingScopeCaches so the scope caches see the change;
            /// isLazyLoading is passed through to it.
            /// </summary>
            void IParent<ServiceStudio.Model.Variables.LocalVariable>.AddChild(ServiceStudio.Model.Variables.LocalVariable child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Collections.Initialize runs before Add, and its result is assigned through
                    // the LocalVariables setter, which records an undo field change only if the
                    // returned sequence is a different object.
                    LocalVariables = Collections.Initialize(LocalVariables, this, Flows.OnSubmitAction.LocalVariablesCollectionMetadata);
                    LocalVariables.Add(child).AndCheckResult();
                });

                // The after-added hook runs before the ChildCreated collection event, and both run
                // outside the scope-cache callback.
                OnAfterChildAdded(child);
                OnCollectionUpdate(Flows.OnSubmitAction.LocalVariablesCollectionMetadata, UpdateReason.ChildCreated);

            }

            /// <summary>
            /// Removes a local variable. Its index is looked up and checked before removal so that
            /// OnAfterChildRemoved can be given the position it had.
            /// </summary>
            void IParent<ServiceStudio.Model.Variables.LocalVariable>.RemoveChild(ServiceStudio.Model.Variables.LocalVariable child)
            {
                int indexInParent = LocalVariables.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => LocalVariables.RemoveAt(indexInParent));
                // Here the collection event is raised before the after-removal hook, the reverse
                // of the order in AddChild.
                OnCollectionUpdate(Flows.OnSubmitAction.LocalVariablesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes a child's change upward as a ChildUpdated event on the LocalVariables
            /// collection. The original metadata and its owner go along so listeners can tell which
            /// property changed on which object, and then the after-updated hook runs.
            /// </summary>
            void IParent<ServiceStudio.Model.Variables.LocalVariable>.OnChildUpdate(ServiceStudio.Model.Variables.LocalVariable child, Metadata originalChangeMetadata,
                                                                                    AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(Flows.OnSubmitAction.LocalVariablesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner,
                                   ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every LocalVariable child belongs to the one collection, so the child argument is
            /// not inspected.
            /// </summary>
            CollectionMetadata IParent<ServiceStudio.Model.Variables.LocalVariable>.GetChildCollectionMetadata(ServiceStudio.Model.Variables.LocalVariable child)
            {
                return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
            }

            /// <summary>
            /// Returns the live sequence, which is the initial empty one until a child has been
            /// added or a load has initialized it.
            /// </summary>
            ISSCollection<ServiceStudio.Model.Variables.LocalVariable> IParent<ServiceStudio.Model.Variables.LocalVariable>.GetChildCollection(ServiceStudio.Model.Variables.LocalVariable child)
            {
                return LocalVariables;
            }

            /// <summary>
            /// Kinds are compared by reference to the LocalVariable kind singleton; anything else
            /// is resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == Model.Variables.AbstractScopedVariableWithDefaultValueKind<Model.Variables.LocalVariable.Kind>.Instance)
                    return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                return base.GetChildCollectionMetadataForKind(kind);
            }

            /// <summary>
            /// An iterator, rebuilt on each enumeration, yielding five collections: text resources,
            /// local variables, the two node collections and metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Maps a type argument to the collections that may hold children of that type
            /// directly. The type parameter is named Type and hides System.Type, so typeof(Type) is
            /// the argument's type, and the branches compare exact types. A subtype not listed here
            /// therefore does not fall into its base type's branch. Example: AbstractVariable
            /// yields only LocalVariables, If yields only the nodes not shown in the tree, and
            /// AbstractNode yields both node collections.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.OnSubmitAction.LocalVariablesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield nothing and are passed to the selector type check
                    // instead; because this is an iterator, that check runs only when the result
                    // is enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Public read access to the sequence; the setter is private and used by AddChild.
            /// </summary>
            public ISSSequence<Model.Variables.LocalVariable> LocalVariables {
                get => _localVariables;
                private set {
                    // The comparison is by reference, so assigning the same sequence object
                    // records no undo step.
                    if (_localVariables != value) {
                        // The undo record is created before the field changes and gets the static
                        // raw-field accessors, so it can read and restore _localVariables
                        // directly.
                        Undo.Operations.CreateChangeField(this, _localVariablesGetter, _localVariablesSetter);
                        _localVariables = value;
                    }
                }
            }

            /// <summary>
            /// Holds the Description descriptor and a children wrapper for the LocalVariables
            /// index. The list is built on the first read and reused by every instance.
            /// </summary>
            protected override List<IPropertyDescriptor> SpecificPropertyCollection {
                get {
                    if (specificProperties == null) {
                        specificProperties = new List<IPropertyDescriptor> {
                            DescriptionPropertyDescriptor,
                            new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.LocalVariables, "LocalVariables")
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type object. inheritedProperties is created empty
            /// here, so the combined list is just the specific descriptors reordered by
            /// CustomizePropertiesOrder.
            /// </summary>
            protected override List<IPropertyDescriptor> PropertyCollection {
                get {
                    lock (typeof(OnSubmitAction)) {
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
            /// Wraps this flow in its own scope entry type, keeping the given parent and context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                return new OnSubmitActionScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Top-level scope entries for this flow are cached in an OnSubmitActionScopeCache
            /// built for this instance.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new OnSubmitActionScopeCache(this);
            }

            /// <summary>
            /// Set once in the static constructor and shared by every instance and by the explicit
            /// IObjectWithDescription implementation below.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly CollectionMetadata LocalVariablesCollectionMetadata;
            static readonly DescriptionPropertyDescriptor<OnSubmitAction> DescriptionPropertyDescriptor;

#pragma warning disable SA1600 // Elements should be documented
            /// <summary>
            /// Static accessors that read and write the backing fields directly, bypassing the
            /// properties.
            /// </summary>
            static readonly Func<OnSubmitAction, string> _descriptionGetter = obj => obj._description;
            static readonly Action<OnSubmitAction, string> _descriptionSetter = (obj, val) => obj._description = val;
            /// <summary>
            /// This pair is what the LocalVariables setter hands to the undo operation.
            /// </summary>
            static readonly Func<OnSubmitAction, ISSSequence<Model.Variables.LocalVariable>> _localVariablesGetter = obj => obj._localVariables;
            static readonly Action<OnSubmitAction, ISSSequence<Model.Variables.LocalVariable>> _localVariablesSetter = (obj, val) => obj._localVariables = val;
#pragma warning restore SA1600 // Elements should be documented
 
            /// <summary>
            /// Explicit interface member returning the same static metadata, so code that only
            /// knows IObjectWithDescription uses the same key as this class.
            /// </summary>
            PropertyMetadata IObjectWithDescription.DescriptionPropertyMetadata {
                get { return OnSubmitAction.DescriptionPropertyMetadata; }
            }

            /// <summary>
            /// The complete description is just the Description value, with nothing added.
            /// </summary>
            string IObjectWithDescription.CompleteDescription {
                get { return Description; }
            }
        }

        public sealed partial class QueueSMSPreparation : AbstractSMSPreparationFlow
        {
            /// <summary>
            /// Every instance reports the same kind singleton for QueueSMSPreparation.
            /// </summary>
            public sealed override AbstractSMSPreparationFlowKind AbstractSMSPreparationFlowKind {
                get {
                    return Model.Flows.AbstractSMSPreparationFlowKind<Model.Flows.QueueSMSPreparation.Kind>.Instance;
                }
            }

            /// <summary>
            /// Hides the base Parent with a typed view. The cast of GetParent() throws if the
            /// parent is not an AbstractQueueSMSContentNode.
            /// </summary>
            public new ServiceStudio.Model.Nodes.AbstractQueueSMSContentNode Parent {
                get {
                    return (ServiceStudio.Model.Nodes.AbstractQueueSMSContentNode)GetParent();
                }
            }

            /// <summary>
            /// Double dispatch: the call selects the visitor's overload for QueueSMSPreparation.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            /// <summary>
            /// Runs the action with the typed parent and this flow, using the QueueSMSPreparation
            /// type argument.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute<ServiceStudio.Model.Flows.QueueSMSPreparation>(Parent, this);
            }

            /// <summary>
            /// Gives a recursive visitor the type-specific enter hook, and its result controls how
            /// the walk goes on.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            /// <summary>
            /// Matching type-specific exit hook, called as the recursive visitor leaves this flow.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
        }
    }
}
