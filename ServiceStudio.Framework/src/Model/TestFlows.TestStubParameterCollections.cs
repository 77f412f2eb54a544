/*
 * Gives the test stub its ordered input and output parameter collections and connects them to the
 * model's generic child-collection machinery. Both backing fields start as an empty sequence. They
 * are replaced with a real sequence either while loading (InitializeCollectionDuringLoad) or
 * through Initialize when a child is added. Replacements made through the property setters go
 * through Undo.Operations.CreateChangeField first. The methods that dispatch on a CollectionIndex
 * handle InputParameters and OutputParameters and pass every other index to the base flow. A type
 * table lists which collections, inherited ones included, may directly hold a given child type,
 * and MergeSequencesOrder aligns the order of both collections with a matched foreign stub.
 */
using System.Linq;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        public sealed partial class TestStub
            : AbstractTestFlow
            , Interfaces.ITestableAction, ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>, ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>
        {
            /// <summary>
            /// Starts as the empty sequence from Collections.EmptySequence.
            /// InitializeCollectionDuringLoad checks that the value it finds here is read-only, and
            /// AddChild replaces it through Initialize before adding.
            /// </summary>
            private ISSSequence<Variables.GenericInputParameter> _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            /// <summary>
            /// Output-side counterpart of _inputParameters, with the same empty starting value,
            /// load-time replacement and add-time Initialize.
            /// </summary>
            private ISSSequence<Variables.GenericOutputParameter> _outputParameters = Collections.EmptySequence<Variables.GenericOutputParameter>();
            /// <summary>
            /// Maps a child type to the collections of this stub that can hold that type directly.
            /// The match is exact type equality, not assignability, so a subtype that is not listed
            /// falls to the last branch and yields nothing. Being an iterator, the method runs
            /// nothing, not even the final type check, until it is enumerated. For example, Type =
            /// IParameter yields the input and then the output collection, and Type = Nodes.If
            /// yields only the not-shown-in-tree node collection.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Variable-like types can include LocalVariablesCollectionMetadata, which comes
                // from AbstractStandaloneActionFlow, next to this stub's own two parameter
                // collections. Node types map only to the two AbstractFlow node collections. Any
                // type missing from the chain is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence ends empty.
                if (typeof(Type) == typeof (AbstractNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (AbstractVariable)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IDestination)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IDownloadAndOpenTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IInputOrOutputParameter)) { yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IInputParameter)) { yield return TestStub.InputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IInputParametersConsumer)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IInputParametersProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IIntermediateObject)) { yield return AbstractFlow.MetadataCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.INodeWithFlowInNameUsedInReference)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithCalculatedName)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithChangeTracking)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithDefaultValue)) { yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithDestinationProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithLicensedCache)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithMetadata)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithPropertiesReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithTypeProperty)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithWritableLabel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IObjectWithWritableName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IParameter)) { yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IReferedByName)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IReferenceableElement)) { yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IRefreshQueryTarget)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.ITestableObject)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.ITreeElementWithTypeHierarchyRoot)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.ITypeSuggestionsProvider)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Interfaces.IWatchable)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata; yield return TestStub.InputParametersCollectionMetadata; yield return TestStub.OutputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractDataSet)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractExecuteAction)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractGoToDestinationNode)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractQuery)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractSMSContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractWebContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AbstractWebInteractiveContentNode)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.AdvancedQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.Assign)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.Comment)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.DataSet)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.End)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.ErrorHandler)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.ExcelToRecordList)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.ForEach)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.If)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.JSONDeserialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.JSONSerialize)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.QueueBulkSMS)) { yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.QueueInteractiveSMS)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.RaiseError)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.RecordListToExcel)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.SimpleQuery)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.Start)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Nodes.Switch)) { yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata; }
                else if (typeof(Type) == typeof (Variables.AbstractInputParameter)) { yield return TestStub.InputParametersCollectionMetadata; }
                else if (typeof(Type) == typeof (Variables.AbstractOutputParameter)) { yield return TestStub.OutputParametersCollectionMetadata; }
                else { CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type)); }
            }

            /// <summary>
            /// Public read, private write. Code outside this class changes the contents through
            /// IParent.AddChild and RemoveChild, not by swapping the sequence.
            /// </summary>
            public ISSSequence<Variables.GenericInputParameter> InputParameters
            {
                // May return the shared empty sequence if no child has been added or loaded yet.
                // Callers such as ChildCollectionIsEmpty rely on IsEmpty working on that value.
                get => _inputParameters;
                // Used by AddChild to store the result of Initialize.
                // InitializeCollectionDuringLoad assigns the field directly instead, so
                // replacements made during load skip the change-field call.
                private set
                {
                    // Compares instances, not contents. Assigning the same sequence again, which
                    // AddChild does when Initialize returns the current instance, records nothing
                    // and leaves the field untouched.
                    if (!ReferenceEquals(_inputParameters, value))
                    {
                        // Runs before the field is overwritten, so any read through
                        // _inputParametersGetter during this call still sees the old sequence.
                        Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        _inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Output-side twin of InputParameters, with the same private setter and the same path
            /// through AddChild.
            /// </summary>
            public ISSSequence<Variables.GenericOutputParameter> OutputParameters
            {
                get => _outputParameters;
                private set
                {
                    // Same instance check as the input setter: an assignment that changes nothing
                    // skips the change-field call.
                    if (!ReferenceEquals(_outputParameters, value))
                    {
                        // Must stay before the assignment for the same reason as in the input
                        // setter: a read through the getter during the call still sees the old
                        // sequence.
                        Undo.Operations.CreateChangeField(this, _outputParametersGetter, _outputParametersSetter);
                        _outputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Reorders both parameter collections to match the stub that the merge paired with
            /// this one (Match.ForeignObject). A ChildMoved update is raised only for a collection
            /// whose order actually changed.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // Base collections are merged first, then the input parameters, then the outputs.
                base.MergeSequencesOrder();

                // As<TestStub> treats the matched object as the same kind of stub, so its two
                // parameter collections can be read directly.
                var foreignObject = Match.ForeignObject.As<TestStub>();

                // The conditions short-circuit. If SkipProperty says the input collection is
                // excluded from the merge, or the local sequence is null, MergeOrderWith is never
                // called and nothing is reordered.
                if (!Merge.MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.InputParameters)
                    && InputParameters != null
                    && InputParameters.MergeOrderWith(foreignObject.InputParameters))
                {
                    // Raised only when MergeOrderWith returns true, which is the signal here that
                    // the order changed. Null change metadata and ignoreChangeTracking false mark
                    // this as a fresh change made by this object.
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                }

                // Same guard order as for the inputs: skip check, then null check, then the
                // reorder itself.
                if (!Merge.MergeExtensions.SkipProperty(Match, BridaNia.Model.Implementation.CollectionIndex.OutputParameters)
                    && OutputParameters != null
                    && OutputParameters.MergeOrderWith(foreignObject.OutputParameters))
                {
                    // Raises ChildMoved for the output collection under the same conditions as the
                    // input collection above.
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                }
            }

            #region CHILD RELATED MEMBERS

            /// <summary>
            /// Lists all seven child collections this stub exposes, in a fixed order. Anything that
            /// walks the children through this property visits them in this order.
            /// </summary>
            public override sealed System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Text resources come from AbstractObject and are listed ahead of the stub's
                    // own parameter collections.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return TestStub.InputParametersCollectionMetadata;
                    yield return TestStub.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // The metadata collection from AbstractFlow comes last, after both node
                    // collections.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// For the two parameter indices, a kind is accepted only if it is the exact singleton
            /// instance for generic input or output parameters, compared by reference, and that
            /// kind's IsAllowedIn also passes for this stub. Every other index, local variables
            /// included, is decided by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    // Both tests must pass: an output-parameter kind offered for the input
                    // collection fails the reference check, and the right kind can still be
                    // refused by IsAllowedIn.
                    case BridaNia.Model.Implementation.CollectionIndex.InputParameters: return ReferenceEquals(childKind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters: return ReferenceEquals(childKind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance) && childKind.IsAllowedIn(this);
                    // Local variables, nodes, metadata and text resources are validated in the
                    // base class.
                    default: return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing fields directly, so the result can be the shared empty sequence.
            /// For these two indices skipUnloadedObjects is ignored, and it is only passed on to
            /// the base for other indices.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    // Reads the field, not the property. The result is the same, since the getter
                    // only returns the field.
                    case BridaNia.Model.Implementation.CollectionIndex.InputParameters: return _inputParameters;
                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters: return _outputParameters;
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Swaps the placeholder for a sequence sized for the number of children about to be
            /// loaded. Any parameters already present must be system-structure ones, and they are
            /// carried over in front of the loaded items.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                switch (collectionIndex)
                {
                    case BridaNia.Model.Implementation.CollectionIndex.InputParameters:
                    {
                        // With the feature flag on, a collection that may contain system objects
                        // is allowed to be writable already. With the flag off, the field must
                        // still be read-only, like the initial empty sequence.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            // Either condition satisfies the check. A writable sequence is
                            // accepted only when collectionIndex.MayContainSystemObjects() reports
                            // true.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            // With the flag off, finding a writable sequence here fails the check.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                        }

                        // Common case: nothing is present yet, so the new sequence gets exactly
                        // the capacity the loader asked for.
                        if (_inputParameters.IsEmpty())
                        {
                            // Assigns the field directly, bypassing the property setter, so
                            // loading records no change-field entry.
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Any parameter already present before loading must have
                            // FromSystemStructure set. Only those are expected to be in place
                            // before the load fills the collection.
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                            var oldSequence = _inputParameters;
                            // Leaves room for both the existing and the incoming items. For
                            // example, 2 system parameters plus a load capacity of 3 gives a
                            // sequence with capacity 5.
                            _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + oldSequence.Count);
                            // The existing system parameters are copied in first, so the loaded
                            // parameters that follow end up after them.
                            _inputParameters.AddAll(oldSequence);
                        }
                        break;
                    }

                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters:
                    {
                        // Same feature-flag rule as the input branch: a writable sequence is
                        // accepted only if the index may contain system objects.
                        if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.IsReadOnly);
                        }

                        // No existing outputs, so the sequence is created with exactly the
                        // requested capacity.
                        if (_outputParameters.IsEmpty())
                        {
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity);
                        }
                        else
                        {
                            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(_outputParameters.All(x => x.FromSystemStructure));
                            var oldSequence = _outputParameters;
                            // Sized for the existing system outputs plus the incoming ones. The
                            // old items are then added first, just as in the input branch.
                            _outputParameters = Collections.CreateSSSequence<Variables.GenericOutputParameter>(this, OutputParametersCollectionMetadata, capacity + oldSequence.Count);
                            _outputParameters.AddAll(oldSequence);
                        }
                        break;
                    }

                    // Every index other than the two parameter collections is initialized by the
                    // base flow.
                    default: base.InitializeCollectionDuringLoad(collectionIndex, capacity); break;
                }
            }

            /// <summary>
            /// Answers through the public properties. For a stub with no parameters this is IsEmpty
            /// on the initial empty sequence.
            /// </summary>
            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    // True when the field still holds the initial empty sequence, and also when a
                    // real sequence has had all of its children removed.
                    case BridaNia.Model.Implementation.CollectionIndex.InputParameters: return InputParameters.IsEmpty();
                    case BridaNia.Model.Implementation.CollectionIndex.OutputParameters: return OutputParameters.IsEmpty();
                    default: return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }

            #region 1-* relations of element InputParameter

            /// <summary>
            /// Adds a parameter at the end of the input collection. The sequence is first made real
            /// through Initialize, the add happens inside the scope-cache wrapper, and the
            /// notifications run only after that wrapper returns.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading)
            {
                // isLazyLoading is passed straight through, so the wrapper can tell a load-time
                // add from an edit.
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () =>
                    {
                        // Going through the private setter means that if Initialize returns a new
                        // instance, the change-field call records the swap. If it returns the
                        // current instance, nothing is recorded.
                        InputParameters = InputParameters.Initialize(this, InputParametersCollectionMetadata);
                        // The result of Add is only passed to AndCheckResult. The method carries
                        // on whatever Add returns.
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(InputParameters.Add(child));
                    });
                // The per-child hook runs before the collection notification. RemoveChild does
                // these in the opposite order.
                OnAfterChildAdded(child);
                // Marked ChildCreated with no original change metadata, so the update is
                // attributed to this stub itself.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
            }

            /// <summary>
            /// The child's position is found before anything changes, because once it is removed
            /// IndexOf can no longer locate it. That old position is what OnAfterChildRemoved
            /// receives.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child)
            {
                // AndCheckResult passes the index through for use below. The child is expected to
                // be a member of InputParameters.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(InputParameters.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading: false,
                    () =>
                    {
                        // Removes by position, not by value, so the captured index and the removal
                        // always refer to the same slot.
                        InputParameters.RemoveAt(indexInParent);
                    });
                // Unlike AddChild, the collection notification comes before the per-child hook.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                // Receives the pre-removal index. For a child that sat at position 2, the hook
                // gets 2 even though that slot now holds the next parameter.
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Forwards an update from a child up the tree. The original change metadata, its owner
            /// and the change-tracking flag pass through unchanged, so the first source of the
            /// change is kept.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // Reported as ChildUpdated on the input collection, and then the per-child hook
                // runs.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Ignores the child argument and always answers the input collection, because this
            /// IParent implementation only deals with input parameters.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child)
            {
                return InputParametersCollectionMetadata;
            }

            /// <summary>
            /// Also ignores the child and returns the current sequence, which may still be the
            /// initial empty one.
            /// </summary>
            ISSCollection<Variables.GenericInputParameter> ServiceStudio.Model.Interfaces.IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child)
            {
                return InputParameters;
            }

            #endregion

            #region 1-* relations of element OutputParameter

            /// <summary>
            /// Output-side AddChild. It follows the same order as the input version: Initialize
            /// through the setter, add inside the scope-cache wrapper, the per-child hook, then
            /// ChildCreated.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>.AddChild(Variables.GenericOutputParameter child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading,
                    () =>
                    {
                        OutputParameters = OutputParameters.Initialize(this, OutputParametersCollectionMetadata);
                        global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.Add(child));
                    });
                OnAfterChildAdded(child);
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildCreated, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
            }

            /// <summary>
            /// Output-side RemoveChild. The index is captured first, the item is removed by
            /// position, ChildDeleted is raised, and then the hook receives the old index.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>.RemoveChild(Variables.GenericOutputParameter child)
            {
                // Must run before RemoveAt for the same reason as on the input side: the child's
                // position is lost once it is removed.
                int indexInParent = global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(OutputParameters.IndexOf(child));
                OwnerESpace.DoModelChangeAffectingScopeCaches(
                    isLazyLoading: false,
                    () =>
                    {
                        OutputParameters.RemoveAt(indexInParent);
                    });
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildDeleted, originalChangeMetadata: null, originalChangeMetadataOwner: null, ignoreChangeTracking: false);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// Passes the original change metadata and the tracking flag through, under the output
            /// collection's metadata.
            /// </summary>
            void ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>.OnChildUpdate(Variables.GenericOutputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Always returns the output metadata, whatever the child is.
            /// </summary>
            CollectionMetadata ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>.GetChildCollectionMetadata(Variables.GenericOutputParameter child)
            {
                return OutputParametersCollectionMetadata;
            }

            /// <summary>
            /// Returns the current output sequence, which may be the initial empty one.
            /// </summary>
            ISSCollection<Variables.GenericOutputParameter> ServiceStudio.Model.Interfaces.IParent<Variables.GenericOutputParameter>.GetChildCollection(Variables.GenericOutputParameter child)
            {
                return OutputParameters;
            }

            #endregion

            /// <summary>
            /// Maps a kind to the collection that new children of that kind go into. It uses the
            /// same singleton instances, compared by reference, as AcceptsKindInCollection, but
            /// does not call IsAllowedIn.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Reference comparison: a kind object that is not the singleton instance falls
                // through to the base.
                if (ReferenceEquals(kind, Variables.AbstractGenericInputParameterKind<Variables.GenericInputParameter.Kind>.Instance))
                {
                    return TestStub.InputParametersCollectionMetadata;
                }
                else if (ReferenceEquals(kind, Variables.AbstractGenericOutputParameterKind<Variables.GenericOutputParameter.Kind>.Instance))
                {
                    return TestStub.OutputParametersCollectionMetadata;
                }

                // Kinds other than the two parameter singletons, such as local variables or nodes,
                // are mapped by the base flow.
                return base.GetChildCollectionMetadataForKind(kind);
            }

            #endregion
        }
    }
}
