/*
 * Defines the web service method flow: two ordered parameter sequences, inputs and outputs, on top
 * of the collections handled by the base standalone action flow. Type-based lookups report which
 * of the flow's collections may directly hold objects of a given type, and kind checks decide
 * which object kinds each parameter collection accepts. During loading, each parameter sequence is
 * rebuilt at the capacity the loader reports, and any system-structure parameters already present
 * are kept. Adding, removing and updating parameters go through explicit IParent implementations.
 * These run the mutation inside a scope-cache-affecting model change and then raise collection
 * update notifications. During merge, the order of both sequences is merged with the matched
 * foreign flow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Merge;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Undo;
using ServiceStudio.Undo.Serialization;

using Switch = ServiceStudio.Model.Nodes.Switch;

// ReSharper disable InconsistentNaming

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class WebServiceMethod :
            AbstractStandaloneActionFlow, IInputParametersProvider, IParent<SerializableInputParameter>, IParent<SerializableOutputParameter>
        {
            /// <summary>
            /// Maps the generic type argument to the collections of this flow that may directly
            /// contain objects of that type. Each check compares types for exact identity, not
            /// assignability, so a type not listed here falls through every branch even when it
            /// derives from a listed one. Each matched branch yields its collections in a fixed
            /// order and then stops. For example, asking for IParameter yields the input collection
            /// and then the output collection, and nothing else. A type that matches no branch
            /// yields nothing and is handed to CheckIfTypeIsInTypesForESpaceElementSelector.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Nodes are split across two collections by whether they appear in the tree, so
                // both are candidates for the general node type.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Variables of any kind may sit in the local, input or output collection, and all
                // three are reported in that order.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Destinations are only looked for among nodes not shown in the tree.
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Intermediate objects are only held in the metadata collection, never among nodes
                // or variables.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }

                // Unlike most node-related types, this one is only reported for nodes shown in the
                // tree.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Change-tracked objects can be nodes of either visibility or variables of any of
                // the three kinds, so all five of those collections are candidates.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Objects with a type property are reported among nodes not shown in the tree and
                // all variable collections, but not among nodes shown in the tree.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Parameters of either direction are only in the two parameter collections; local
                // variables are excluded here, unlike the AbstractVariable branch.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Referenceable elements are reported only in the parameter collections, not among
                // local variables or nodes.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // The content node types checked from here through the web interactive content
                // node are reported only for the shown-in-tree node collection.
                if (typeof(Type) == typeof(AbstractContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractDataSet))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // From here on, most concrete node types are reported only for the
                // not-shown-in-tree node collection. The exceptions are the content node types and
                // QueueBulkSMS, which go to the shown collection.
                if (typeof(Type) == typeof(AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // QueueBulkSMS maps to the shown-in-tree collection, whereas QueueInteractiveSMS
                // just below maps to the not-shown collection.
                if (typeof(Type) == typeof(QueueBulkSMS))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // The abstract parameter base types each map to exactly one parameter collection
                // by direction.
                if (typeof(Type) == typeof(AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }

                // Reached only when no branch matched; the enumeration then ends without yielding
                // anything.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Exposes the ordered input parameter sequence; the field may be null until the first
            /// add or a load initializes it. The private setter records the field change for undo
            /// before replacing the reference.
            /// </summary>
            public ISSSequence<SerializableInputParameter> InputParameters
            {
                get { return _inputParameters; }
                private set
                {
                    // The comparison is by reference, so assigning the same sequence instance
                    // creates no change record.
                    if (!ReferenceEquals(_inputParameters, value))
                    {
                        // Change tracking
                        Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);

                        // The change record is created before this assignment, while the getter
                        // still returns the previous sequence.
                        _inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Same pattern as InputParameters, for the output parameter sequence and its own
            /// getter and setter pair.
            /// </summary>
            public ISSSequence<SerializableOutputParameter> OutputParameters
            {
                get { return _outputParameters; }
                private set
                {
                    if (!ReferenceEquals(_outputParameters, value))
                    {
                        // Change tracking
                        Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);

                        _outputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Merges the order of both parameter sequences with the matched foreign flow, after
            /// the base class has merged its own sequences. The foreign object is cast directly, so
            /// the match must pair this flow with another WebServiceMethod.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();

                var webServiceMethodForeign = (WebServiceMethod)Match.ForeignObject;

#region InputParameters

                // A property the match marks as skipped keeps its local order untouched.
                if (!Match.SkipProperty(CollectionIndex.InputParameters))
                {
                    // A null local sequence is not merged at all. A ChildMoved notification is
                    // raised only when MergeOrderWith reports that the order actually changed.
                    if (InputParameters != null && InputParameters.MergeOrderWith(webServiceMethodForeign.InputParameters))
                    {
                        OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null);
                    }
                }

#endregion
#region OutputParameters

                // Mirrors the input parameter step for outputs: the skip check comes first, then
                // the merge, then a notification only when the order changed.
                if (!Match.SkipProperty(CollectionIndex.OutputParameters))
                {
                    if (OutputParameters != null && OutputParameters.MergeOrderWith(webServiceMethodForeign.OutputParameters))
                    {
                        OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, null);
                    }
                }

#endregion
            }


            /// <summary>
            /// Lists the seven child collections of this flow in a fixed order: text resources,
            /// inputs, outputs, locals, shown nodes, not-shown nodes and metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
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
            /// Each parameter collection accepts only its own serializable parameter kind
            /// singleton, compared by reference. The kind must also allow this flow as its parent.
            /// For example, the output parameter kind offered to the input collection returns
            /// false. Every other collection index is decided by the base class.
            /// </summary>
            public override Boolean AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return childKind == AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance
                            && childKind.IsAllowedIn(this);
                    case CollectionIndex.OutputParameters:
                        return childKind == AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance
                            && childKind.IsAllowedIn(this);
                }

                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            /// <summary>
            /// Returns the raw fields rather than the properties, so the result can be null for a
            /// sequence that was never initialized. The skipUnloadedObjects flag only matters for
            /// collections the base class resolves.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, Boolean skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return _inputParameters;
                    case CollectionIndex.OutputParameters:
                        return _outputParameters;
                }

                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// Prepares a parameter sequence to receive the number of children the loader reports
            /// as capacity. The existing sequence is asserted to be read-only. When the
            /// CollectionsContainingSystemObjectAreNotReadOnly feature is on, it may instead be
            /// writable if the index may contain system objects. Any parameters already present are
            /// kept, and the new sequence is sized to hold both them and the loaded children.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, Int32 capacity)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        }

                        // Existing entries are asserted to all come from the system structure
                        // before they are carried over.
                        if (!Collections.IsEmpty<SerializableInputParameter>(_inputParameters))
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));

                            // The old sequence is held aside so its entries can be copied after
                            // the field points to the new one. For example, 2 existing system
                            // parameters and a capacity of 5 give a new sequence of capacity 7
                            // that starts with those 2.
                            var temp = _inputParameters;
                            _inputParameters = Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity + temp.Count);
                            _inputParameters.AddAll(temp);
                        }
                        else
                        {
                            // With nothing to preserve, the new sequence is sized exactly to the
                            // loader's capacity.
                            _inputParameters = Collections.CreateSSSequence<SerializableInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        break;
                    // Same steps as the input case, applied to the output parameter sequence with
                    // its own metadata.
                    case CollectionIndex.OutputParameters:
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                        }

                        if (!Collections.IsEmpty<SerializableOutputParameter>(_outputParameters))
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));

                            var temp = _outputParameters;
                            _outputParameters = Collections.CreateSSSequence<SerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity + temp.Count);
                            _outputParameters.AddAll(temp);
                        }
                        else
                        {
                            _outputParameters = Collections.CreateSSSequence<SerializableOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        }
                        break;
                    // Collections other than the two parameter sequences are initialized by the
                    // base class.
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        break;
                }
            }

            /// <summary>
            /// Emptiness is checked through the public properties, so the result depends on how
            /// Collections.IsEmpty treats a sequence that has not been initialized yet. Other
            /// indexes go to the base class.
            /// </summary>
            public override Boolean ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.InputParameters:
                        return Collections.IsEmpty<SerializableInputParameter>(InputParameters);
                    case CollectionIndex.OutputParameters:
                        return Collections.IsEmpty<SerializableOutputParameter>(OutputParameters);
                }

                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Adds an input parameter inside a model change that affects scope caches, passing
            /// isLazyLoading through. Only after that change completes are OnAfterChildAdded and
            /// the ChildCreated collection notification raised, in that order.
            /// </summary>
            void IParent<SerializableInputParameter>.AddChild(SerializableInputParameter child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                    () =>
                    {
                        // Assigning through the property means a newly created sequence is
                        // recorded by change tracking. If Initialize returns the existing
                        // instance, the reference check in the setter makes this a no-op.
                        InputParameters = Collections.Initialize(InputParameters, this, InputParametersCollectionMetadata);
                        // The child is added to the field after the property assignment, so it
                        // always lands in the sequence that is now current. The result of Add is
                        // passed through AndCheckResult.
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_inputParameters.Add(child));
                    });

                OnAfterChildAdded(child);
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null);
            }

            /// <summary>
            /// Removes an input parameter. The order is: removal inside the scope-cache model
            /// change, then the ChildDeleted notification, then OnAfterChildRemoved with the
            /// child's former position. This is the reverse of the add path, where the after-hook
            /// comes before the notification.
            /// </summary>
            void IParent<SerializableInputParameter>.RemoveChild(SerializableInputParameter child)
            {
                // The position is read before the removal, because after RemoveAt the child no
                // longer has an index, and OnAfterChildRemoved needs it.
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_inputParameters.IndexOf(child));

                // Removal always passes false for lazy loading, unlike AddChild, which forwards
                // the caller's flag.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => _inputParameters.RemoveAt(indexInParent));

                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Turns an update on one input parameter into a ChildUpdated notification on the input
            /// collection. The child's original change metadata, its owner and the ignore-tracking
            /// flag are forwarded unchanged; the per-child hook runs afterwards.
            /// </summary>
            void IParent<SerializableInputParameter>.OnChildUpdate(
                SerializableInputParameter child, Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every input parameter belongs to the same collection, so the child argument is not
            /// inspected.
            /// </summary>
            CollectionMetadata IParent<SerializableInputParameter>.GetChildCollectionMetadata(SerializableInputParameter child)
            {
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the property, which may be null if no input parameter has been added or
            /// loaded yet.
            /// </summary>
            ISSCollection<SerializableInputParameter> IParent<SerializableInputParameter>.GetChildCollection(SerializableInputParameter child)
            {
                return InputParameters;
            }

            /// <summary>
            /// Output counterpart of the input AddChild: the same lazy initialization through the
            /// property, change-tracked wrapping and notification order, on the output sequence.
            /// </summary>
            void IParent<SerializableOutputParameter>.AddChild(SerializableOutputParameter child, Boolean isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                    () =>
                    {
                        OutputParameters = Collections.Initialize(OutputParameters, this, OutputParametersCollectionMetadata);
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_outputParameters.Add(child));
                    });

                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, null);
            }

            /// <summary>
            /// Output counterpart of the input RemoveChild: the index is captured first, then the
            /// removal, then ChildDeleted, then the after-hook with the former position.
            /// </summary>
            void IParent<SerializableOutputParameter>.RemoveChild(SerializableOutputParameter child)
            {
                var indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(_outputParameters.IndexOf(child));

                OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                    () => _outputParameters.RemoveAt(indexInParent));

                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, null);

                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards an output parameter's update as a ChildUpdated notification on the output
            /// collection, then runs the per-child hook.
            /// </summary>
            void IParent<SerializableOutputParameter>.OnChildUpdate(
                SerializableOutputParameter child, Metadata originalChangeMetadata,
                AbstractObject originalChangeMetadataOwner, Boolean ignoreChangeTracking)
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated,
                    originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every output parameter maps to the output collection, regardless of which child is
            /// passed.
            /// </summary>
            CollectionMetadata IParent<SerializableOutputParameter>.GetChildCollectionMetadata(SerializableOutputParameter child)
            {
                return OutputParametersCollectionMetadata;
            }

            /// <summary>
            /// Like the input version, this can return null before the output sequence has been
            /// initialized.
            /// </summary>
            ISSCollection<SerializableOutputParameter> IParent<SerializableOutputParameter>.GetChildCollection(SerializableOutputParameter child)
            {
                return OutputParameters;
            }

            /// <summary>
            /// Chooses the collection for a kind by reference comparison against the two
            /// serializable parameter kind singletons. The input kind maps to inputs and the output
            /// kind to outputs; any other kind, including subclasses of these kinds, is resolved by
            /// the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractSerializableInputParameterKind<SerializableInputParameter.Kind>.Instance)
                {
                    return InputParametersCollectionMetadata;
                }

                if (kind == AbstractSerializableOutputParameterKind<SerializableOutputParameter.Kind>.Instance)
                {
                    return OutputParametersCollectionMetadata;
                }

                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
    }
}
