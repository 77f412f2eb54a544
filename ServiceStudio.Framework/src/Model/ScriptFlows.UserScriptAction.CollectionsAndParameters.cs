/*
 * Maps each supported child element type to the child collections of a UserScriptAction that can
 * hold it, and owns three of those collections: input parameters, output parameters and local
 * variables. Two generic lookups answer the type question, a general one and a narrower Direct
 * one; both compare exact types and hand any unmatched type to
 * CheckIfTypeIsInTypesForESpaceElementSelector. AcceptsKindInCollection and TryGetChildCollection
 * dispatch on CollectionIndex for the three declared collections and defer every other index to
 * the base class. MergeSequencesOrder reorders the three sequences against the matched foreign
 * action after the base merge. The private property setters record a change operation before
 * replacing a collection.
 */
using System.Collections.Generic;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        // a user callable action with custom logic
        public sealed partial class UserScriptAction : AbstractScriptActionFlow, IExecuteScriptActionTarget
        {
            /// <summary>
            /// Yields, in a fixed order, the collection metadata under which children of the
            /// generic type may be found, including several types the Direct variant does not
            /// answer for. Each branch ends with yield break, so exactly one branch contributes.
            /// For example, for IParameter the caller sees InputParameters then OutputParameters
            /// and never LocalVariables. Because this is an iterator, no comparison and no fallback
            /// check runs until the caller starts enumerating the result.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Type is the generic parameter here, not System.Type. Each test is exact equality
                // of Type objects, so a subtype or implementing type that is not itself listed
                // matches no branch and reaches the fallback check at the end.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Nodes are split over two flow-level collections inherited from AbstractFlow,
                    // so the general node type searches both. The more specific node types further
                    // down name just one of them.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // For AbstractVariable all three declared collections are yielded, in the
                    // order input parameters, output parameters, local variables, with no node
                    // collection.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument, Assignment, IIntermediateObjectWithCommands,
                    // IObjectWithTypeConversions and Links.Condition are answered only by this
                    // method, not by the Direct variant, and each resolves to the nodes-not-shown
                    // collection alone.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // IInputOrOutputParameter and IParameter both resolve to the two parameter
                    // collections only, so local variables are never searched for them.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject this method yields five collections, starting with
                    // the flow's metadata collection; the Direct variant yields only that first
                    // one.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Broad interfaces such as IObjectWithChangeTracking, IObjectWithMetadata,
                    // IObjectWithWritableName and IReferedByName yield both node collections and
                    // then all three declared collections, five entries in this order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Unlike most branches, the parameter collections come before the
                    // nodes-not-shown collection here, and LocalVariables is not included. The
                    // Direct variant drops the nodes-not-shown entry for this type.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // The content node base types all resolve to the shown-in-tree collection.
                    // AbstractGoToDestinationNode and the concrete node types that follow (Assign,
                    // Comment, End, ForEach, If, Start, Switch, ExecuteScriptAction, Validate)
                    // resolve to the not-shown one.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ScriptNodes.Validate))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // The abstract input and output parameter types each map to their own single
                    // collection, so AbstractOutputParameter never searches InputParameters and
                    // the reverse.
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. The type is passed to
                // CheckIfTypeIsInTypesForESpaceElementSelector, and if that call returns, the
                // caller receives an empty sequence.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Direct counterpart of GetCollectionsThatMayHaveChildrenOfType with the same
            /// exact-type dispatch and the same lazy execution. It lists fewer types, and for
            /// IIntermediateObject and IReferenceableElement it yields fewer collections. For the
            /// remaining types it yields the same entries in the same order.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Only the metadata collection is yielded here. The node and variable
                    // collections that the non-direct lookup also names for IIntermediateObject
                    // are absent.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Parameters only; the non-direct lookup additionally yields the
                    // nodes-not-shown collection for this type.
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;

                    yield return LocalVariablesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ScriptNodes.ExecuteScriptAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ScriptNodes.Validate))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                // As in the non-direct lookup, an unmatched type goes to the check, and if that
                // call returns, the sequence is empty.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Aligns the order of this action's three sequences with those of the matched foreign
            /// UserScriptAction. Each sequence is handled independently, and a ChildMoved update is
            /// raised for a collection only when its MergeOrderWith call returns true.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                // The base call runs first, so inherited collections are reordered before the ones
                // declared in this class.
                base.MergeSequencesOrder();

                // The cast throws InvalidCastException if the matched foreign object is not a
                // UserScriptAction, before any of the three sequences is touched.
                UserScriptAction typedMatch = (UserScriptAction)Match.ForeignObject;

                // The conditions short-circuit left to right. A property the match says to skip is
                // never merged, a null local sequence is never merged, and OnCollectionUpdate
                // fires only when merging reported a change. For example, if input parameters are
                // skipped but output parameters changed order, only the OutputParameters
                // notification is raised.
                if (!Match.SkipProperty(CollectionIndex.InputParameters) && InputParameters != null && InputParameters.MergeOrderWith(typedMatch.InputParameters))
                    OnCollectionUpdate(InputParametersCollectionMetadata, UpdateReason.ChildMoved);

                // Same rule for output parameters; the outcome of the input parameters step does
                // not affect this one.
                if (!Match.SkipProperty(CollectionIndex.OutputParameters) && OutputParameters != null && OutputParameters.MergeOrderWith(typedMatch.OutputParameters))
                    OnCollectionUpdate(OutputParametersCollectionMetadata, UpdateReason.ChildMoved);

                // Local variables follow the same rule and are merged last, after both parameter
                // sequences.
                if (!Match.SkipProperty(CollectionIndex.LocalVariables) && LocalVariables != null && LocalVariables.MergeOrderWith(typedMatch.LocalVariables))
                    OnCollectionUpdate(LocalVariablesCollectionMetadata, UpdateReason.ChildMoved);
            }

            /// <summary>
            /// Decides whether a child of the given kind can be placed in the given collection. For
            /// the three declared collections, the kind must be the exact singleton kind instance
            /// for that collection and must also report itself as allowed in this action. Any other
            /// collection index is answered by the base class.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                switch (collectionIndex)
                {
                    // Because && short-circuits, a wrong kind, such as LocalVariable.Kind.Instance
                    // offered for InputParameters, returns false without calling IsAllowedIn.
                    case CollectionIndex.InputParameters: return childKind == Variables.GenericInputParameter.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.OutputParameters: return childKind == Variables.GenericOutputParameter.Kind.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.LocalVariables: return childKind == Variables.LocalVariable.Kind.Instance && childKind.IsAllowedIn(this);
                    // Collections inherited from the flow, such as the node collections, are
                    // checked by the base implementation.
                    default: return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }

            /// <summary>
            /// Returns the backing field for the three declared collections, bypassing the
            /// properties, so the result is whatever the field currently holds, including null.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                switch (collectionIndex)
                {
                    // skipUnloadedObjects has no effect on these three cases; it is only forwarded
                    // to the base class for other indexes.
                    case CollectionIndex.InputParameters: return _inputParameters;
                    case CollectionIndex.OutputParameters: return _outputParameters;
                    case CollectionIndex.LocalVariables: return _localVariables;
                    default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }

            /// <summary>
            /// Input parameter sequence of this action. The setter is private, so the sequence can
            /// only be replaced from inside UserScriptAction.
            /// </summary>
            public ISSSequence<Variables.GenericInputParameter> InputParameters
            {
                get
                {
                    return this._inputParameters;
                }
                private set
                {
                    // Assigning the same reference does nothing, so a no-op assignment records no
                    // change operation. Null passes this test like any other new value.
                    if (!object.ReferenceEquals(this._inputParameters, value))
                    {
                        // The change operation is created before the field is written, while
                        // _inputParametersGetter still returns the old sequence, and it is given
                        // the getter and setter delegates for this field.
                        Operations.CreateChangeField<UserScriptAction, ISSSequence<Variables.GenericInputParameter>>(this, _inputParametersGetter, _inputParametersSetter);
                        this._inputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Output parameter sequence, kept with the same private-setter pattern as
            /// InputParameters.
            /// </summary>
            public ISSSequence<Variables.GenericOutputParameter> OutputParameters
            {
                get
                {
                    return this._outputParameters;
                }
                private set
                {
                    if (!object.ReferenceEquals(this._outputParameters, value))
                    {
                        // Keep this call ahead of the assignment, as in the input parameters
                        // setter, so the operation is created while the field still holds the old
                        // sequence.
                        Operations.CreateChangeField<UserScriptAction, ISSSequence<Variables.GenericOutputParameter>>(this, _outputParametersGetter, _outputParametersSetter);
                        this._outputParameters = value;
                    }
                }
            }

            /// <summary>
            /// Local variable sequence, typed to Variables.LocalVariable, which matches the single
            /// kind that AcceptsKindInCollection allows for LocalVariables.
            /// </summary>
            public ISSSequence<Variables.LocalVariable> LocalVariables
            {
                get
                {
                    return this._localVariables;
                }
                private set
                {
                    if (!object.ReferenceEquals(this._localVariables, value))
                    {
                        // The setter follows the same order as the other two: it creates the
                        // change operation with _localVariablesGetter and _localVariablesSetter,
                        // then writes the field.
                        Operations.CreateChangeField<UserScriptAction, ISSSequence<Variables.LocalVariable>>(this, _localVariablesGetter, _localVariablesSetter);
                        this._localVariables = value;
                    }
                }
            }
        }
    }
}
