/*
 * Keeps the input-parameter child collection of a client screen action and tells callers which
 * child collections may directly hold a given type. The parameters live in one field that starts
 * as an empty read-only placeholder and is replaced by a writable sequence on the first add or
 * during load. Adds and removals run inside the owner's scope-cache wrapper and then raise
 * collection-update notifications, and the property setter records swaps for undo. Binary, XML
 * load and XML save all handle this collection after the base class's children. A reorder, whether
 * from a merge or from a move, reaches InnerOnAfterCollectionUpdate, which rebinds every
 * expression that refers to this action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using InputParametersSequence = ServiceStudio.Model.ISSSequence<ServiceStudio.Model.Variables.GenericInputParameter>;
using XmlSerializable = ServiceStudio.Serialization.IXmlSerializable;
using SSSerializable = ServiceStudio.Serialization.ISSSerializable;
using CopyPasteTarget = ServiceStudio.CopyPaste.IPasteTarget;
using CustomCommandTarget = ServiceStudio.PluginAPI.Commands.ICustomCommandTarget;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        public sealed partial class ClientScreenActionFlow : AbstractClientScreenActionFlow,
            BridaNia.Model.IFlow,
            BridaNia.Model.IFlowSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.IObject,
            BridaNia.Model.Logic.IAction,
            BridaNia.Model.Logic.IActionSignature,
            BridaNia.Model.UI.Mobile.IScreenAction,
            ServiceStudio.Model.Interfaces.IClientSideActionDestination,
            ServiceStudio.Model.Interfaces.IClientSideDestination,
            ServiceStudio.Model.Interfaces.IDestination,
            ServiceStudio.Model.Interfaces.IInputParametersProvider,
            ServiceStudio.Model.Interfaces.IReferedByName,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            SSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            XmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            CopyPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            CustomCommandTarget,
            ServiceStudio.PluginAPI.Model.UI.IEventHandlerTarget,
            ServiceStudio.PluginAPI.Model.IModelObjectWithName,
            ServiceStudio.Model.Interfaces.IExecutableWebDestination,
            ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs,
            ServiceStudio.Model.Interfaces.IWebDestination,
            ServiceStudio.Model.Interfaces.IExecuteActionClientSideTarget,
            ServiceStudio.Model.Interfaces.IExecuteActionTarget,
            ServiceStudio.Model.Interfaces.IAction,
            ServiceStudio.Model.Interfaces.ICallable,
            ServiceStudio.Model.Interfaces.IReferedInScope,
            ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget,
            ServiceStudio.PluginAPI.Model.UI.IScreenClientSideAction,
            ServiceStudio.PluginAPI.DragDrop.IDraggableModelObject<ServiceStudio.PluginAPI.Model.UI.IScreenClientSideAction>,
            ServiceStudio.Model.Interfaces.IObjectWithCustomCreateForProperty, IParent<Variables.GenericInputParameter>
        {
            // C# runs field initializers before the base constructor, so the field already holds a
            // sequence if base construction reaches a virtual member such as
            // TryGetChildCollection.
            private InputParametersSequence _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            // Lists which child collections may directly hold objects of the given type, in the
            // order they should be searched.
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Each branch ends with yield break so a type matches at most one branch; the
                // order of the checks therefore decides the result.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Matching uses exact typeof equality, so only the listed type itself matches;
                    // for example, AbstractNode yields two collections, and a subclass with no
                    // branch of its own falls through to the end.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Local variables come before input parameters here, the reverse of the order
                // ChildCollections uses.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Destinations are looked for only among the nodes not shown in the eSpace tree.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter interfaces, IInputOrOutputParameter, IInputParameter and
                // IParameter, all map to the input parameter collection alone.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // This is the only branch that yields the metadata collection.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Wide interfaces like this one yield all four collections: both node lists, the
                // local variables and the input parameters.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Content node base types point only at the nodes shown in the tree, while most
                // concrete node types below point only at the nodes not shown.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS and QueueInteractiveSMS are placed in different node collections,
                // so the two must not be merged into one branch.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RefreshQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.WebDestination)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.JavascriptNode)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent)) {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter matches here only when it is the exact type argument;
                // GenericInputParameter has no branch of its own.
                if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                // Any type not handled above is reported as unexpected for tree element selection,
                // and the sequence ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            // Never null after construction; an empty action shares the empty sequence until its
            // first parameter is added.
            public InputParametersSequence InputParameters
            {
                // Callers that want to add must not write into the value read here directly,
                // because it may be the read-only placeholder; AddChild first swaps in a writable
                // sequence through Collections.Initialize.
                get => _inputParameters;
                // Only a different instance is recorded for undo, so assigning the same sequence
                // again leaves no undo entry.
                private set
                {
                    // The check compares identity, so a different sequence object with the same
                    // contents still counts as a change and is recorded.
                    if (!ReferenceEquals(_inputParameters, value)) {
                        // The undo change is recorded with the old value before the field is
                        // overwritten.
                        Undo.Operations.CreateChangeField(this, _inputParametersGetter, _inputParametersSetter);
                        // Writing the field directly, rather than through the property, avoids
                        // running this setter again.
                        _inputParameters = value;
                    }
                }
            }
            
            // Merge step that adopts the foreign object's parameter order; the base flow sequences
            // are merged first.
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast throws InvalidCastException if the merge matched this action with a
                // foreign object of any other type.
                var foreign = (ClientScreenActionFlow)Match.ForeignObject;
                // The merge may exclude this property, in which case the local order is kept as
                // is.
                if (!Match.SkipProperty(CollectionIndex.InputParameters)) {
                    if (InputParameters != null) {
                        // A change event fires only when the order actually changed, which in turn
                        // triggers expression rebinding through the ChildMoved path.
                        if (InputParameters.MergeOrderWith(foreign.InputParameters)) {
                            // The notification carries no originating metadata or owner and does
                            // not ask for change tracking to be ignored.
                            OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                        }
                    }
                }
            }
            
            // Static accessors let undo read and restore the field without going through the
            // recording setter.
            private static readonly Func<ClientScreenActionFlow, InputParametersSequence> _inputParametersGetter = obj => obj._inputParameters;
            
            // Writes the field with no identity check, so restoring a sequence never records a new
            // undo change.
            private static readonly Action<ClientScreenActionFlow, InputParametersSequence> _inputParametersSetter = (obj, val) => obj._inputParameters = val;
            
            // The order given here is the order child collections are visited in.
            public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections
            {
                get {
                    // Six collections are listed; text resources come first, before any collection
                    // this file manages.
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    // Input parameters are visited before local variables, and both come before
                    // the node collections.
                    yield return InputParametersCollectionMetadata;
                    yield return Flows.AbstractScreenActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.MetadataCollectionMetadata;
                }
            }
            
            // The input parameter collection accepts only generic input parameters, and only where
            // that kind allows itself under this action.
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == CollectionIndex.InputParameters) {
                    // Both checks must pass: the kind has to be the GenericInputParameter kind
                    // singleton itself, and that kind can still refuse through IsAllowedIn.
                    return ReferenceEquals(childKind, Variables.GenericInputParameter.Kind.Instance) && childKind.IsAllowedIn(this);
                }
                // Every other collection index uses the base rules.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
            
            // Returns the raw field, so callers may get the read-only empty placeholder rather
            // than null.
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == CollectionIndex.InputParameters) {
                    // For an action with no parameters yet, this returns the empty placeholder,
                    // not null.
                    return _inputParameters;
                }
                // Only the input parameter index is handled here; all others are left to the base
                // class.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
            
            // Lazy-load hook that sizes the input parameter sequence before children are read,
            // keeping any system-structure parameters already present at the front.
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // Loading of any other collection falls through to the base class at the end.
                if (collectionIndex == CollectionIndex.InputParameters) {
                    // Before the feature flag, the pre-load collection must always be the
                    // read-only empty sequence; with the flag, it may also be a writable sequence
                    // if this collection can hold system objects.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly);
                    } else {
                        // With the flag, a writable sequence is tolerated only when this
                        // collection index may hold system objects.
                        DebugExtensions.MustBeTrue(_inputParameters.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    }
                    // Nothing preloaded, so a fresh sequence of exactly the announced capacity
                    // replaces the empty placeholder and loading appends into it.
                    if (Collections.IsEmpty<Variables.GenericInputParameter>(_inputParameters)) {
                        // For example, an announced capacity of 5 gives a sequence sized for 5
                        // into which the loaded children are added.
                        _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity);
                        // Returning here keeps the base class from also initializing this
                        // collection.
                        return;
                    }
                    // Anything already here must have come from the system structure; user
                    // parameters appearing before load would be duplicated by the loader.
                    DebugExtensions.MustBeTrue(_inputParameters.All(x => x.FromSystemStructure));
                    // The old sequence is kept so its system parameters can be copied into the new
                    // one.
                    var systemParameters = _inputParameters;
                    // The capacity adds the preloaded count, e.g. 3 system parameters plus 5 to
                    // load gives room for 8 without regrowth, and the system ones keep their
                    // positions ahead of the loaded ones.
                    _inputParameters = Collections.CreateSSSequence<Variables.GenericInputParameter>(this, InputParametersCollectionMetadata, capacity + systemParameters.Count);
                    ((C5.IExtensible<Variables.GenericInputParameter>)_inputParameters).AddAll(systemParameters);
                    // After AddAll, the system parameters occupy the first positions, and loaded
                    // parameters are appended after them.
                    return;
                }
                // Base handling covers collections such as the nodes, local variables and
                // metadata.
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }
            
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                if (collectionIndex == CollectionIndex.InputParameters) {
                    // Collections.IsEmpty is used on the property value, so the placeholder counts
                    // as empty.
                    return Collections.IsEmpty<Variables.GenericInputParameter>(InputParameters);
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            
            // Lazily swaps the shared empty placeholder for a real sequence on the first add; both
            // the swap and the add run inside the scope-cache change wrapper so cached scopes see
            // the new parameter.
            void IParent<Variables.GenericInputParameter>.AddChild(Variables.GenericInputParameter child, bool isLazyLoading)
            {
                // The lazy-loading flag is forwarded unchanged to the scope-cache wrapper.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                    // Assigned through the property: if Initialize returns a different instance
                    // from the current one, the swap is recorded for undo, and if it returns the
                    // same one nothing is recorded.
                    InputParameters = Collections.Initialize<Variables.GenericInputParameter>(InputParameters, this, InputParametersCollectionMetadata, null);
                    // The add result is checked in debug builds; a failed add means the child was
                    // already present or rejected.
                    DebugExtensions.AndCheckResult(((C5.IList<Variables.GenericInputParameter>)InputParameters).Add(child));
                });
                // Post-add hooks run before listeners are told of the creation, so they observe a
                // fully attached child.
                OnAfterChildAdded(child);
                // ChildCreated is the reason raised for adds, whether during lazy load or during
                // an edit.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            
            // The index is captured before removal because the after-removed hook needs the
            // child's former position.
            void IParent<Variables.GenericInputParameter>.RemoveChild(Variables.GenericInputParameter child)
            {
                // The child must be in this collection; IndexOf would otherwise give a negative
                // index and the debug check fails.
                int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<Variables.GenericInputParameter>)InputParameters).IndexOf(child));
                // Removal always passes false for lazy loading, since it is never part of a load
                // here.
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => {
                    ((C5.IList<Variables.GenericInputParameter>)InputParameters).RemoveAt(indexInParent);
                });
                // Listeners are notified of the deletion before the post-remove hook runs, the
                // reverse of the add order.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                // The hook gets the index the child held before removal, not its current position,
                // which no longer exists.
                OnAfterChildRemoved(child, indexInParent);
            }
            
            // A child update is passed on as a ChildUpdated change of the whole input parameter
            // collection.
            void IParent<Variables.GenericInputParameter>.OnChildUpdate(Variables.GenericInputParameter child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // The original change metadata, its owner and the change-tracking flag are passed
                // through untouched.
                OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                // As in removal, listeners are notified first and the post-update hook runs after
                // them.
                OnAfterChildUpdated(child);
            }
            
            CollectionMetadata IParent<Variables.GenericInputParameter>.GetChildCollectionMetadata(Variables.GenericInputParameter child)
            {
                // The answer does not depend on which parameter is passed; every input parameter
                // child belongs to this one collection.
                return InputParametersCollectionMetadata;
            }
            
            ISSCollection<Variables.GenericInputParameter> IParent<Variables.GenericInputParameter>.GetChildCollection(Variables.GenericInputParameter child)
            {
                // Returns the property value, which may be the placeholder if called before any
                // parameter was added.
                return InputParameters;
            }
            
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Kinds are matched by identity against the GenericInputParameter kind singleton;
                // any other kind is resolved by the base class.
                if (ReferenceEquals(kind, Variables.GenericInputParameter.Kind.Instance)) {
                    return InputParametersCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            
            // Metadata that describes the input parameter collection; its index and kind must stay
            // in step with the checks in this class.
            public static readonly CollectionMetadata InputParametersCollectionMetadata = new CollectionMetadata(
                CollectionIndex.InputParameters,
                nameof(InputParameters),
                false,
                false,
                true,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(Variables.GenericInputParameter.Kind),
                false,
                false,
                false,
                true,
                false,
                true,
                false,
                false,
                false,
                false);
            
            // Casts the node to IParent<ClientScreenActionFlow> and delegates; the cast throws
            // InvalidCastException if that node does not implement the interface.
            public ClientScreenActionFlow(
                NRNodes.AbstractWebInteractiveContentNode parent,
                System.String name) : 
                    this(
                parent: (IParent<ClientScreenActionFlow>)parent,
                name: name)
            {
            }
            
            // Attaches to the parent's underlying object and lets the base class assign the key.
            public ClientScreenActionFlow(
                IParent<ClientScreenActionFlow> parent,
                System.String name) : 
                    base(parent.AsAbstractObject, name)
            {
                // Set again after base construction, so whatever the base constructor did to the
                // field, the action starts with no parameters.
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                // OnAfterInit runs while the write lock is held.
                EnterWriteLock();
                // The try block makes sure the lock taken above is released on every path.
                try
                {
                    // Runs only after the field is set, so initialization logic sees an empty,
                    // non-null parameter sequence.
                    OnAfterInit();
                }
                finally
                {
                    // Released in finally, so an exception from OnAfterInit does not leave the
                    // object locked.
                    ExitWriteLock();
                }
            }
            // Same steps as the public constructor above, except that the caller supplies the
            // object key.
            [ModelAPIConstructor]
            internal ClientScreenActionFlow(
                IParent<ClientScreenActionFlow> parent, ObjectKey key,
                System.String name) : 
                    base(parent.AsAbstractObject, key, name)
            {
                // As in the public constructor, the placeholder is put back after base
                // construction and before OnAfterInit.
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                // The lock is held for OnAfterInit only, exactly as in the other public
                // constructors.
                EnterWriteLock();
                try
                {
                    // Initialization runs with the caller's key already in place from the base
                    // constructor.
                    OnAfterInit();
                }
                finally
                {
                    // Always released, even when initialization throws.
                    ExitWriteLock();
                }
            }
            
            // Starts with the empty placeholder so later code never has to handle a null sequence.
            private ClientScreenActionFlow(ObjectKey key) : base(key)
            {
                // Unlike the parent-taking constructors, this one neither takes the write lock nor
                // calls OnAfterInit.
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
            }
            
            // Undo deserialization may yield no sequence, so null falls back to the empty
            // placeholder.
            public ClientScreenActionFlow(Undo.IUndoDeserializer reader) : base(reader)
            {
                // The placeholder is set first so the field has a value before Read assigns it.
                _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                // Read happens after base(reader) has consumed the base data, matching the order
                // in which Serialize wrote it.
                reader.Read(out _inputParameters);
                // Casting to object makes this a plain reference check for null, which no
                // overloaded equality operator can change.
                if ((object)_inputParameters == null) {
                    // Restores the invariant that the field is never null after construction.
                    _inputParameters = Collections.EmptySequence<Variables.GenericInputParameter>();
                }
            }
            
            // The parameters are written only when the writer selects this collection, and read
            // back in the same position by the undo constructor.
            public override void Serialize(Serialization.IBinarySerializer writer)
            {
                // Base data is written first; the undo constructor reads it back through
                // base(reader) before reading the parameters.
                base.Serialize(writer);
                // The writer may skip this collection, and then nothing is written for it.
                if (writer.ShouldSerialize(InputParametersCollectionMetadata)) {
                    // The whole sequence, placeholder included, is handed to the writer as one
                    // value.
                    writer.Write(InputParameters);
                }
            }
            
            // Base children are loaded first so the parameters are loaded after them, in the same
            // order as saving.
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                // Base children load first so the load order matches SaveChildren.
                base.InnerLoadChildren(loader);
                // If the loader skips this collection, the field keeps whatever it held after
                // construction.
                if (loader.ShouldLoad(InputParametersCollectionMetadata)) {
                    // Children are loaded by collection index, with this action as the parent that
                    // receives them.
                    loader.LoadChildren(this, CollectionIndex.InputParameters);
                }
            }
            
            // Saving follows the same base-first order as loading; the count is passed along so
            // the reader can size the collection before load.
            public override void SaveChildren(IXmlSerializer saver)
            {
                // Saving runs base first, in the same order that InnerLoadChildren uses to load.
                base.SaveChildren(saver);
                // Whether to save is decided per object and per collection by the saver.
                if (saver.ShouldSave(this, InputParametersCollectionMetadata)) {
                    // For an action without parameters the count passed is 0.
                    saver.SaveChildren(this, InputParametersCollectionMetadata, InputParameters, InputParameters.Count);
                }
            }
            
            // Exposes the parameters in sequence order, which is the positional order call
            // arguments bind to.
            System.Collections.Generic.IEnumerable<ServiceStudio.Model.Interfaces.IInputParameter> ServiceStudio.Model.Interfaces.IArgumentParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.Parameters => InputParameters.Cast<ServiceStudio.Model.Interfaces.IInputParameter>();
            
            // Adding is refused on read-only objects and wherever import rules disallow the
            // parameter kind here.
            bool ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.MayAddNewParameter
            {
                get {
                    // A read-only object returns false without consulting the import rules.
                    if (!IsReadOnly) {
                        // The lambda answers null for every tag name, so the import check runs
                        // with no additional import data.
                        return AbstractObjectKind.AllowImportOf((AbstractObject)this, Variables.GenericInputParameter.Kind.Instance, tagName => null);
                    }
                    // Reached only when the object is read-only.
                    return false;
                }
            }
            
            // Parameters created through this provider are always GenericInputParameter.
            AbstractObjectKind ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.ParametersKind => Variables.GenericInputParameter.Kind.Instance;
            
            // The new parameter attaches itself through its constructor, which calls back into
            // AddChild.
            ServiceStudio.Model.Interfaces.IInputParameter ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>.AddNewParameter(string name, AbstractType type)
            {
                // Checked first so nothing is created when adding is not allowed.
                if (!((ServiceStudio.Model.Interfaces.IInputOrReferenceParametersProvider<ServiceStudio.Model.Interfaces.IInputParameter>)this).MayAddNewParameter) {
                    // The same exception and message are used for both refusals, read-only and
                    // disallowed kind.
                    throw new InvalidOperationException("Cannot add parameters because the object is readonly");
                }
                // The object initializer runs after the constructor, so Type is set on a parameter
                // that is already attached to this action.
                return new global::ServiceStudio.Model.Variables.GenericInputParameter(this, name) {
                    Type = type
                };
            }

            // Runs after any collection change; only a reorder of input parameters needs extra
            // work here.
            protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
            {
                // Base handling runs first, for every collection and reason.
                base.InnerOnAfterCollectionUpdate(collection, reason);
                // Reasons other than ChildMoved, and moves in other collections, get no extra work
                // here.
                if (reason == UpdateReason.ChildMoved) {
                    // Compares by identity with the static metadata of the input parameter
                    // collection.
                    if (ReferenceEquals(collection, InputParametersCollectionMetadata)) {
                        // Expressions that refer to this action bind arguments by parameter
                        // position, so after a move every referring expression is rebound; without
                        // this, call sites would keep pairing values with the old order.
                        ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
                    }
                }
            }

            // Expressions that refer to this action resolve names through an action-specific scope
            // entry.
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
            {
                // A new entry is built on each call, taking the given parent and context.
                return new ClientScreenActionFlowScopeEntry(parent, context, this);
            }

            // The top-level scope cache is specific to this action type;
            // DoModelChangeAffectingScopeCaches keeps such caches in step when parameters change.
            protected override ScopeCache CreateTopLevelScopeEntriesCache()
            {
                // A new cache is created on each call, tied to this action.
                return new ClientScreenActionFlowScopeCache(this);
            }
        }
    }
}
