/*
 * Defines members of two system server actions nested in SystemActions. For
 * OnMobileOriginatedMessage, FixSignatureElementTypes finds two parameters among the action's
 * direct children by local key and resolves each parameter's type to Text through
 * ParameterTypeResolver. For OnMobileTerminatedMessage, the code reports a fixed kind and name,
 * and sends visitors to their overloads for this class. It also answers which of the action's
 * child collections can hold objects of a given element type. That answer is a lazy sequence of
 * collection metadata built from a chain of exact type comparisons, and a type with no branch is
 * handed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;


using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;


namespace ServiceStudio.Model {
public static partial class SystemActions {
    public sealed partial class OnMobileOriginatedMessage : Flows.AbstractSystemServerAction {
        /// <summary>
        /// Overrides the base step that assigns concrete types to signature elements. The two
        /// parameters are looked up and typed independently, so a missing input parameter does not
        /// stop the output parameter from being typed, and the reverse.
        /// </summary>
        protected override void FixSignatureElementTypes() {
            
            // Searches DirectChildren for a child whose key equals local key value 334 under
            // EqualsIgnoringParent. The result is cast directly rather than with as, so a child
            // that matches the key but is not a GenericInputParameter raises InvalidCastException
            // instead of being skipped.
            Variables.GenericInputParameter ActivationData_OnMobileOriginatedMessage = (Variables.GenericInputParameter)BridaNia.RuntimeCommon.CollectionsExtensions.FirstIfSingleOrDefault<AbstractObject>(DirectChildren, (AbstractObject c) => c.Key.EqualsIgnoringParent(((LocalKeyValue)334).ToObjectKey()));
            // A null result means the lookup returned no child. Casting null succeeds, so this
            // check is the only guard, and in that case the type is simply left as it was.
            if (ActivationData_OnMobileOriginatedMessage != null) {
                // The Text type kind is resolved through ParameterTypeResolver at call time
                // instead of being taken from a fixed type object, so the signature type assigned
                // here depends on that resolver.
                ActivationData_OnMobileOriginatedMessage.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
            }
            
            // Same lookup for the output parameter, using local key value 335. Here the cast
            // target is GenericOutputParameter, so a child carrying that key must be an output
            // parameter or the cast throws.
            Variables.GenericOutputParameter Result_OnMobileOriginatedMessage = (Variables.GenericOutputParameter)BridaNia.RuntimeCommon.CollectionsExtensions.FirstIfSingleOrDefault<AbstractObject>(DirectChildren, (AbstractObject c) => c.Key.EqualsIgnoringParent(((LocalKeyValue)335).ToObjectKey()));
            if (Result_OnMobileOriginatedMessage != null) {
                // The output parameter gets the same Text resolution as the input, so both ends of
                // this signature end up with the Text type kind.
                Result_OnMobileOriginatedMessage.Type = Model.Signatures.ConstantTypeSignature.Resolve(BridaNia.RuntimeCommon.TypeKind.Text, ParameterTypeResolver);
            }
        }
    }

    public sealed partial class OnMobileTerminatedMessage : Flows.AbstractSystemServerAction {
        /// <summary>
        /// The kind is not stored on the instance. It comes from the static Instance of the kind
        /// type closed over this class's nested Kind type, so every OnMobileTerminatedMessage
        /// reports the kind through that one member.
        /// </summary>
        public sealed override Flows.AbstractSystemServerActionKind AbstractSystemServerActionKind {
            get {
                return Flows.AbstractSystemServerActionKind<SystemActions.OnMobileTerminatedMessage.Kind>.Instance;
            }
        }
        /// <summary>
        /// Returns a literal rather than stored data, so every instance reports the same name, and
        /// editing the string changes the name seen by all callers for all instances.
        /// </summary>
        public sealed override String Name { get { return "OnMobileTerminatedMessage"; } }
        /// <summary>
        /// DebuggerNonUserCode marks this and the following visitor hooks as non-user code, so a
        /// debugger with Just My Code steps over them. Accept is double dispatch: calling Visit
        /// with this typed reference picks the overload for OnMobileTerminatedMessage at compile
        /// time.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        /// <summary>
        /// Entry hook for RecursiveVisitor traversal. The VisitorResult returned by the visitor's
        /// OnEnter overload for this type is passed back unchanged, so whatever the visitor decides
        /// about this node reaches the traversal code that called the hook.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Exit counterpart to CallOnEnterOfVisitor. It returns nothing, so the visitor's OnExit
        /// cannot affect the traversal through this call.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        
        /// <summary>
        /// Maps an element type to the metadata of this action's child collections that may contain
        /// objects of that type. Inside this method the type parameter is named Type, so
        /// typeof(Type) means the type argument, not System.Type. As an iterator, the body runs
        /// only when the result is enumerated, and creating the sequence without enumerating it
        /// performs no checks.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable< CollectionMetadata > GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Each test is exact type equality, not assignability, so a subtype without its own
            // branch does not inherit its base type's answer. The first matching branch yields its
            // collections, and yield break then ends the sequence. Attribute and record-like types
            // such as this one map only to the structures collection.
            if (typeof(Type) == typeof(AbstractAttribute)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            // Node types may sit in either node collection, the one shown in the tree or the one
            // not shown. For example, enumerating
            // GetCollectionsThatMayHaveChildrenOfType<AbstractNode>() produces exactly two items,
            // shown first and not shown second.
            if (typeof(Type) == typeof(AbstractNode)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Here the order is reversed, with not shown first and shown second. A consumer that
            // takes only the first item therefore gets a different collection for these types than
            // for AbstractNode.
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AbstractURLSerializableType)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            // Variables may be local variables, input or output parameters, or objects in either
            // node collection, so this branch yields five items. The structures collection is not
            // among them.
            if (typeof(Type) == typeof(AbstractVariable)) {
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Widget types, both here and in the widget interface branches further down, map only
            // to the collection of nodes shown in the tree.
            if (typeof(Type) == typeof(AbstractWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Argument)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Assignment)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(AttributeSort)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // The data-set and query parts in this run of branches all yield the collection of
            // nodes not shown first and then the shown one.
            if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(DataSource)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Filter)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // IDataSource maps to the structures collection alone. The concrete DataSource branch
            // above instead yields the two node collections, and because matching is exact the two
            // answers never combine.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            // IDestination lists the collection of nodes not shown first, while the next branch,
            // IDownloadAndOpenTarget, lists the shown one first. Both yield the same two
            // collections.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Parameter-related interfaces list the input and output parameter collections before
            // the node collections. IInputParameter below leaves out the output collection.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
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

            // IIntermediateObject gives the widest answer, with seven collections. It is the only
            // branch that yields MetadataCollectionMetadata.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                yield return AbstractFlow.MetadataCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // The change-tracking, metadata, property-by-name, writable-name and referred-by-name
            // interfaces each yield the same six collections in the same order: shown nodes, nodes
            // not shown, locals, inputs, outputs, structures.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            // IObjectWithDefaultValue yields five collections and leaves out the collection of
            // nodes not shown in the tree, so that collection is not returned for this type.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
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
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // IObjectWithTypeProperty yields the same six collections as the group above, but it
            // starts with nodes not shown and ends with nodes shown.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)) {
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                yield break;
            }

            // IReferenceableElement yields inputs, outputs and both node collections, but neither
            // local variables nor structures.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // ITreeElementWithTypeHierarchyRoot, and IWatchable further down, yield both node
            // collections plus locals, inputs and outputs, without structures.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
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
                yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // JoinCondition and Links.Condition, like the query parts above, yield the collection
            // of nodes not shown first and then the shown one.
            if (typeof(Type) == typeof(JoinCondition)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Links.Condition)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Content node types map only to the collection of nodes shown in the tree.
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
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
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

            // Concrete flow node types from here through Nodes.Switch yield the collection of
            // nodes not shown first and then the shown one. The one exception is QueueBulkSMS,
            // which yields only the shown collection.
            if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.Assign)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.Comment)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.DataSet)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.End)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.ForEach)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Example: for Nodes.If, the sequence is NodesNotShownInESpaceTree and then
            // NodesShownInESpaceTree, after which yield break ends the enumeration.
            if (typeof(Type) == typeof(Nodes.If)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // QueueBulkSMS yields only the shown collection, whereas QueueInteractiveSMS next to
            // it yields both node collections.
            if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.RaiseError)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.Start)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Nodes.Switch)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(SimpleQueryRecord)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // The abstract parameter classes get narrower answers than the parameter interfaces.
            // Input parameters give the input collection plus shown nodes, and output parameters
            // give the output collection alone.
            if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Variables.AbstractOutputParameter)) {
                yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                yield break;
            }

            // Query parameter types are placed with the nodes rather than in the parameter
            // collections. They yield the collection of nodes not shown first, then the shown one.
            if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            }

            // Reached only when no branch matched, for instance for
            // Variables.GenericInputParameter, which has no branch of its own. The requested type
            // is passed to the check, and if that call returns, the sequence ends empty. A new
            // element type needs its own branch above this line to yield anything.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

    }
}
    }
