/*
 * Defines a web screen action flow that keeps two ordered child sequences of its own:
 * URL-serializable input parameters and generic output parameters. Its base flow owns the other
 * collections: nodes, local variables, text resources and metadata. Type queries, kind checks,
 * child-collection lookups, load-time setup and merge ordering each handle these two sequences
 * directly and hand every other collection index or kind to the base. Adding, removing and
 * updating children goes through explicit IParent implementations. Each wraps the sequence change
 * in OwnerESpace.DoModelChangeAffectingScopeCaches and then raises hook and collection-update
 * notifications. Replacing either sequence through its property records an undo field change.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using C5;
    using BridaNia.Model.UI.Web;
    using BridaNia.Model.Implementation;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.Merge;
    using ServiceStudio.Undo;
    using BridaNia.Model;
    using ServiceStudio.Common.FeatureManagement;
    using BridaNia.RuntimeCommon;
    using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
    using IParameter = ServiceStudio.Model.Interfaces.IParameter;

    public static partial class Flows {
        public sealed partial class WebScreenAction : AbstractScreenActionFlow, IScreenAction, Interfaces.IParent<Variables.GenericOutputParameter>, Interfaces.IParent<Variables.URLSerializableInputParameter> {
            /// <summary>
            /// Starts as an empty placeholder sequence and is swapped for a real, owned sequence
            /// either when the first input parameter is added through IParent.AddChild or during
            /// load in InitializeCollectionDuringLoad.
            /// </summary>
            private ISSSequence<Variables.URLSerializableInputParameter> _inputParameters = Collections.EmptySequence<Variables.URLSerializableInputParameter>();
            /// <summary>
            /// Same lifecycle as the input sequence: an empty placeholder until AddChild
            /// initializes it through Collections.Initialize or InitializeCollectionDuringLoad
            /// replaces it.
            /// </summary>
            private ISSSequence<Variables.GenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            /// <summary>
            /// Maps the type argument to the child collections that may hold objects of exactly
            /// that type directly. Each branch compares with typeof equality, not assignability, so
            /// only a listed type matches, and each branch ends in yield break, so only the first
            /// match yields anything. For example, Type = IParameter yields input then output
            /// parameters, while Nodes.Start yields only the nodes-not-shown collection. Because
            /// this is an iterator, none of the checks run until the result is enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
              // Any node may sit in either node collection, so both are yielded, in
              // shown-then-not-shown order.
              if (typeof(Type) == typeof(AbstractNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // Variables are spread over three collections: local variables, input parameters and
              // output parameters. The text-resource and metadata collections are not yielded for
              // this type.
              if (typeof(Type) == typeof(AbstractVariable)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IDestination)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IDownloadAndOpenTarget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // Input and output parameters live in separate sequences, so a type common to both
              // yields both of them.
              if (typeof(Type) == typeof(IInputOrOutputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              // Only the input-parameter sequence can hold this type directly.
              if (typeof(Type) == typeof(IInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IInputParametersConsumer)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IInputParametersProvider)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // Only the metadata collection is yielded for this type; no node or variable
              // collection is.
              if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithCalculatedName)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // Change tracking spans every node and variable collection, so all five are yielded,
              // but metadata and text resources are not.
              if (typeof(Type) == typeof(IObjectWithChangeTracking)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithDefaultValue)) {
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithLicensedCache)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithMetadata)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithTypeProperty)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithWritableLabel)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IObjectWithWritableName)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IParameter)) {
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IReferedByName)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              // Only output parameters are yielded for this type, not input parameters or local
              // variables.
              if (typeof(Type) == typeof(IReferenceableElement)) {
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IRefreshQueryTarget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(ITestableObject)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(ITypeSuggestionsProvider)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(IWatchable)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return LocalVariablesCollectionMetadata;
                yield return InputParametersCollectionMetadata;
                yield return OutputParametersCollectionMetadata;
                yield break;
              }
              // Content node types yield only the nodes-shown collection. The executable node
              // kinds further down yield only the nodes-not-shown collection.
              if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.AjaxRefresh)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.Assign)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.Comment)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.DataSet)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.Download)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.End)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.ForEach)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.If)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // This type yields the nodes-shown collection, while the QueueInteractiveSMS branch
              // just below yields the nodes-not-shown one.
              if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.RaiseError)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.RefreshQuery)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.Start)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.Switch)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Nodes.WebDestination)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(NRNodes.TriggerEvent)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
              }
              // Concrete parameter bases map one-to-one onto their own sequence: input to input,
              // output to output.
              if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return InputParametersCollectionMetadata;
                yield break;
              }
              if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return OutputParametersCollectionMetadata;
                yield break;
              }

              // Reached only when no branch matched. The enumeration then yields nothing, and this
              // check runs on the requested type only once enumeration gets this far.
              CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            /// <summary>
            /// Exposes the input-parameter sequence. The private setter is used only from AddChild,
            /// through Collections.Initialize, so callers outside change contents and do not swap
            /// the instance.
            /// </summary>
            public ISSSequence<Variables.URLSerializableInputParameter> InputParameters {
                get {
                    return _inputParameters;
                }
                private set {
                    // Compares by reference, so assigning the same sequence instance records no
                    // undo entry and leaves the field untouched.
                    if (!ReferenceEquals(_inputParameters, value)) {
                        // The undo change is created before the field is overwritten, so at that
                        // moment the getter still reads the old sequence.
                        Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }
            /// <summary>
            /// Output-parameter counterpart of InputParameters, with the same reference check and
            /// undo recording in its private setter.
            /// </summary>
            public ISSSequence<Variables.GenericOutputParameter> OutputParameters {
                get {
                    return _outputParameters;
                }
                private set {
                    if (!ReferenceEquals(_outputParameters, value)) {
                        Undo.Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                        _outputParameters = value;
                    }
                }
            }
            /// <summary>
            /// Runs after the base has merged its own collection orders. It then reorders each
            /// local parameter sequence to follow the matched foreign action's sequence.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                // The foreign object of the match is cast straight to WebScreenAction, so a match
                // against any other type throws InvalidCastException here.
                WebScreenAction that = (WebScreenAction)Match.ForeignObject;
                // A collection is reordered only when the match does not skip it and the local
                // sequence exists. A ChildMoved update is raised only when MergeOrderWith reports
                // a change, so merges that leave the order intact stay silent.
                if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(that.InputParameters)) {
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }
                // Same rule for output parameters, evaluated independently, so one sequence may be
                // reported as moved while the other is not.
                if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(that.OutputParameters)) {
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);
                }
            }
            /// <summary>
            /// Lists every child collection in a fixed order: text resources, input parameters,
            /// output parameters, local variables, the two node collections, then metadata. Callers
            /// that walk children see them in this order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return TextResourcesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                }
            }
            /// <summary>
            /// Accepts a kind in a parameter collection only when it is the exact singleton kind
            /// for that sequence and the kind itself allows this parent. Thanks to &amp;&amp;
            /// short-circuiting, IsAllowedIn is consulted only for the matching kind.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                switch(collectionIndex) {
                    case CollectionIndex.InputParameters:
                        // An output-parameter kind offered for InputParameters fails the identity
                        // test and returns false without reaching the base.
                        return (childKind == Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case CollectionIndex.OutputParameters:
                        return (childKind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                }
                // Every other collection index, such as nodes or local variables, is decided by
                // the base flow.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            /// <summary>
            /// Returns the backing fields directly, which may still be the empty placeholders. The
            /// skipUnloadedObjects flag affects only the collections the base resolves.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                switch(collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return _inputParameters;
                    case CollectionIndex.OutputParameters:
                        return _outputParameters;
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            /// <summary>
            /// Called while loading, before children are added, to swap a parameter field for a
            /// real sequence sized for the expected count. The fields are assigned directly rather
            /// than through the properties, so no undo entry is recorded.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                switch(collectionIndex) {
                    case CollectionIndex.InputParameters:
                        // With the feature off, the sequence being replaced must report itself
                        // read-only. With it on, a writable sequence is also tolerated for an
                        // index that may contain system objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            _inputParameters.IsReadOnly.MustBeTrue();
                        } else {
                            (_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                        }
                        // Nothing is present yet, so a fresh sequence with exactly the requested
                        // capacity is created.
                        if (Collections.IsEmpty<Variables.URLSerializableInputParameter>(_inputParameters)) {
                            _inputParameters = Collections.CreateSSSequence<Variables.URLSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        } else {
                            // Items already present before loading must all come from the system
                            // structure; anything else fails the assertion.
                            _inputParameters.All((x) => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<Variables.URLSerializableInputParameter> existing = _inputParameters;
                            // The existing items are carried over and capacity is grown to fit
                            // them. For example, 3 system parameters with capacity 5 give a
                            // sequence of capacity 8, holding the 3 system items first, with
                            // loaded children following.
                            _inputParameters = Collections.CreateSSSequence<Variables.URLSerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + existing.Count);
                            _inputParameters.AddAll<Variables.URLSerializableInputParameter>(existing);
                        }
                        break;
                    case CollectionIndex.OutputParameters:
                        // Output-parameter counterpart of the read-only assertion above, under the
                        // same feature flag.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                            _outputParameters.IsReadOnly.MustBeTrue();
                        } else {
                            (_outputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex)).MustBeTrue();
                        }
                        // Empty output sequence: it is replaced by a new one of the given
                        // capacity.
                        if (Collections.IsEmpty<Variables.GenericOutputParameter>(_outputParameters)) {
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        } else {
                            // Pre-existing output parameters must all be system-structure items.
                            // They are then copied, in order, into a sequence of capacity plus
                            // their count.
                            _outputParameters.All((x) => x.FromSystemStructure).MustBeTrue();
                            ISSSequence<Variables.GenericOutputParameter> existing = _outputParameters;
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + existing.Count);
                            _outputParameters.AddAll<Variables.GenericOutputParameter>(existing);
                        }
                        break;
                    default:
                        // All other collection indexes are initialized by the base, and the method
                        // returns right away.
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }
            /// <summary>
            /// Goes through the properties, so an untouched placeholder sequence counts as empty.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                switch(collectionIndex) {
                    case CollectionIndex.InputParameters:
                        return Collections.IsEmpty<Variables.URLSerializableInputParameter>(InputParameters);
                    case CollectionIndex.OutputParameters:
                        return Collections.IsEmpty<Variables.GenericOutputParameter>(OutputParameters);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            /// <summary>
            /// The sequence is created if needed and the child appended inside the scope-cache
            /// change block, with isLazyLoading passed through. Only after that block does the
            /// after-added hook run, followed by the ChildCreated collection update.
            /// </summary>
            void Interfaces.IParent<Variables.URLSerializableInputParameter>.AddChild(Variables.URLSerializableInputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Collections.Initialize goes through the property setter, so replacing the
                    // placeholder with a new sequence is recorded for undo.
                    InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
                    // AndCheckResult checks the result of Add rather than silently ignoring a
                    // failed add.
                    InputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            void Interfaces.IParent<Variables.URLSerializableInputParameter>.RemoveChild(Variables.URLSerializableInputParameter child) {
                // The index is looked up and checked before removal, because after RemoveAt the
                // child no longer has a position. For example, removing the second of three
                // parameters passes index 1 to the removed hook.
                int indexInParent = InputParameters.IndexOf(child).AndCheckResult();
                // Removal never counts as lazy loading, so the flag is fixed to false.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    InputParameters.RemoveAt(indexInParent);
                });
                // Unlike AddChild, the collection update is raised before the after-removed hook
                // runs.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards the original change metadata, its owner and the change-tracking flag
            /// unchanged to a ChildUpdated collection update, then runs the after-updated hook.
            /// </summary>
            void Interfaces.IParent<Variables.URLSerializableInputParameter>.OnChildUpdate(Variables.URLSerializableInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is not inspected; every input parameter belongs to the single
            /// input-parameter collection.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Variables.URLSerializableInputParameter>.GetChildCollectionMetadata(Variables.URLSerializableInputParameter child) => InputParametersCollectionMetadata;
            /// <summary>
            /// Returns the current sequence, which is the empty placeholder until the first child
            /// is added or load initializes it.
            /// </summary>
            ISSCollection<Variables.URLSerializableInputParameter> Interfaces.IParent<Variables.URLSerializableInputParameter>.GetChildCollection(Variables.URLSerializableInputParameter child) => InputParameters;
            /// <summary>
            /// Output-parameter counterpart of AddChild: initialize-and-add inside the scope-cache
            /// block, then the after-added hook, then ChildCreated.
            /// </summary>
            void Interfaces.IParent<Variables.GenericOutputParameter>.AddChild(Variables.GenericOutputParameter child, bool isLazyLoading) {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                    OutputParameters.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated);
            }
            /// <summary>
            /// Takes and checks the child's index first, removes it at that index, then raises
            /// ChildDeleted before the after-removed hook gets the old index.
            /// </summary>
            void Interfaces.IParent<Variables.GenericOutputParameter>.RemoveChild(Variables.GenericOutputParameter child) {
                int indexInParent = OutputParameters.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    OutputParameters.RemoveAt(indexInParent);
                });
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Relays the change details unchanged to a ChildUpdated update on the output
            /// collection, then runs the after-updated hook.
            /// </summary>
            void Interfaces.IParent<Variables.GenericOutputParameter>.OnChildUpdate(Variables.GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child is ignored; any output parameter maps to the output-parameter collection
            /// metadata.
            /// </summary>
            CollectionMetadata Interfaces.IParent<Variables.GenericOutputParameter>.GetChildCollectionMetadata(Variables.GenericOutputParameter child) => OutputParametersCollectionMetadata;
            ISSCollection<Variables.GenericOutputParameter> Interfaces.IParent<Variables.GenericOutputParameter>.GetChildCollection(Variables.GenericOutputParameter child) => OutputParameters;
            /// <summary>
            /// Resolves a kind to its collection by identity against the same two singleton kinds
            /// that AcceptsKindInCollection tests, so the two methods agree on which kind goes
            /// where. Any other kind is resolved by the base.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                if (kind == Variables.AbstractURLSerializableInputParameterKind<Variables.URLSerializableInputParameter.Kind>.Instance) {
                    return InputParametersCollectionMetadata;
                }
                if (kind == Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) {
                    return OutputParametersCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
