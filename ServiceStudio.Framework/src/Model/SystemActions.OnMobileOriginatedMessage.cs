/*
 * Maps a model type, passed as the generic argument, to a fixed, ordered sequence of
 * CollectionMetadata entries for the OnMobileOriginatedMessage system action. The single iterator
 * method walks one if/else chain of exact type comparisons and, on the first match, yields entries
 * drawn from seven static metadata fields on AbstractSystemAction, AbstractStandaloneActionFlow
 * and AbstractFlow. No state is kept or shared between calls, and no code runs until the caller
 * begins enumerating. Each new enumeration repeats the chain from the top. A type outside the
 * chain yields nothing after it is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections;
using System.Collections.Generic;
namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        public sealed partial class OnMobileOriginatedMessage : ServiceStudio.Model.Flows.AbstractSystemServerAction
        {
            /// <summary>
            /// Iterator method: the body runs lazily, at the first MoveNext, and a second foreach
            /// over the same result runs it again from the top. Inside the body, Type is the
            /// generic parameter, not System.Type, because the parameter hides the imported name.
            /// typeof(Type) is therefore the caller's type argument. The parameter has no
            /// constraint, so any type compiles, value types included, and anything not listed
            /// falls through to the final else.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<Type>()
            {
                // Every test compares Type objects for exact equality, not assignability. A
                // subclass of AbstractAttribute that is not itself listed, or a class that
                // implements a listed interface, goes to the final else. Each type appears in only
                // one branch, so exactly one branch runs. Example:
                // GetCollectionsMetadataFor<AbstractAttribute>().Count() is 1, and the one item is
                // StructuresCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.AbstractAttribute))
                {
                    // The structures-only answer is shared by ten branches: AbstractAttribute,
                    // AbstractNamedRecord, AbstractRecord, AbstractSerializableType,
                    // AbstractStructure, AbstractStructureAttribute, AbstractType,
                    // AbstractURLSerializableType, IDataSource and IRecordType. Each of them
                    // yields this field alone and no node or parameter collection.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNamedRecord))
                {
                    // Same single entry as the AbstractAttribute branch. Adding a node collection
                    // here would make it the only record-like branch with two items.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractNode))
                {
                    // Two entries, the shown-in-tree node collection first, then the not-shown
                    // one. A caller that uses First() gets the shown collection for this type.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractQueryRecord))
                {
                    // The same two fields as AbstractNode, but in reverse order. The order differs
                    // from branch to branch and reaches callers unchanged, so swapping lines
                    // changes what First() returns for this type.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractRecord))
                {
                    // Structures only, like the other record and type branches.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractSerializableType))
                {
                    // Structures only. No parameter collections are offered, even though
                    // parameters appear elsewhere in this chain.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructure))
                {
                    // Structures only.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractStructureAttribute))
                {
                    // Structures only. A structure attribute gets the same answer as
                    // AbstractAttribute, but only because it has its own branch, since the test is
                    // not by inheritance.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractType))
                {
                    // Structures only.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractURLSerializableType))
                {
                    // Structures only. This ends the run of record and type branches that began
                    // with AbstractAttribute, apart from IDataSource and IRecordType further down.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractVariable))
                {
                    // Five entries, in this order: local variables, input parameters, output
                    // parameters, shown nodes, not-shown nodes. Structures are excluded. This is
                    // the only concrete-class branch that includes
                    // LocalVariablesCollectionMetadata.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    // The node collections follow the three variable collections, so an
                    // AbstractVariable search visits the parameter-like collections before any
                    // flow node.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
                {
                    // A single entry, the shown-in-tree node collection. The widget types
                    // AbstractWidget, ICompositeWidget, IHtmlElementWidget, IIfWidget,
                    // IInlineExpressionWidget, IRecordCompositeWidget, IRecordListCompositeWidget
                    // and IWidget all get this one-item answer and never the not-shown collection.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Argument))
                {
                    // Both node collections, shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Assignment))
                {
                    // Both node collections, not-shown first. AttributeReference, AttributeSort,
                    // AddSource, DataSource, Filter, JoinCondition and Condition below use the
                    // same order.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeReference))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSetOperations.AddSource))
                {
                    // The match is against DataSetOperations.AddSource exactly, so a differently
                    // namespaced AddSource type would not match.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.DataSource))
                {
                    // The concrete DataSource class gets both node collections. The IDataSource
                    // interface further down gets structures only, so the two are not
                    // interchangeable as type arguments.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Flows.AbstractPreparationFlow))
                {
                    // AbstractPreparationFlow yields only the shown node collection, like the
                    // single-entry node types further down: IAction,
                    // INodeWithFlowInNameUsedInReference, the four content-node bases and
                    // QueueBulkSMS.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction))
                {
                    // One entry. Asking with a concrete class that implements IAction does not
                    // reach this branch.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource))
                {
                    // Structures only. Compare the concrete DataSource branch above, which gives
                    // node collections instead.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget))
                {
                    // Both node collections, shown first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
                {
                    // Four entries: input parameters, output parameters, shown nodes, not-shown
                    // nodes. No local variables and no structures. IParameter and
                    // IReferenceableElement below yield the same four in the same order.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
                {
                    // Three entries. Output parameters are left out, unlike
                    // IInputOrOutputParameter. Compare AbstractInputParameter near the end, which
                    // yields only two because it drops the not-shown node collection as well.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    // Both node collections, shown first. IInputParametersProvider,
                    // IObjectWithLicensedCache, IObjectWithTypeConversions, IRefreshQueryTarget,
                    // ITestableObject and ITypeSuggestionsProvider give the same pair in the same
                    // order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // The widest answer, with all seven fields. This is the only branch that
                    // yields AbstractFlow.MetadataCollectionMetadata, so
                    // GetCollectionsMetadataFor<IIntermediateObject>().Count() is 7.
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    // Six entries, node collections first, then local variables, inputs, outputs
                    // and structures, with no MetadataCollectionMetadata. IObjectWithMetadata,
                    // IObjectWithPropertiesReferedByName, IObjectWithWritableName and
                    // IReferedByName yield the identical six in the identical order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
                {
                    // Five entries. The not-shown node collection is left out and the shown one
                    // comes last, after structures. This differs from the six-item branches around
                    // it in both set and order.
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // Same six entries as IObjectWithChangeTracking. MetadataCollectionMetadata is
                    // still excluded despite the interface's name, since only IIntermediateObject
                    // yields it.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    // Same six as IObjectWithChangeTracking.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    // Six entries, starting with the not-shown node collection and ending with the
                    // shown one, with the variable, parameter and structure collections in
                    // between. No other branch splits the two node collections this way.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // Same six as IObjectWithChangeTracking, shown nodes first.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
                {
                    // Same four as IInputOrOutputParameter: input, output, shown, not-shown.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    // Shown node collection only, like the other widget interfaces.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType))
                {
                    // Structures only, matching the record and type branches near the top.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    // Same six as IObjectWithChangeTracking.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    // Same four as IParameter. No local variables, unlike IReferedByName just
                    // above.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // Five entries: shown nodes, not-shown nodes, local variables, inputs,
                    // outputs. Structures are left out. IWatchable yields the same five in the
                    // same order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    // Same five as ITreeElementWithTypeHierarchyRoot.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.JoinCondition))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Links.Condition))
                {
                    // Links.Condition is matched by its full namespace, so another type named
                    // Condition goes to the final else.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractContentNode))
                {
                    // Shown node collection only. AbstractSMSContentNode, AbstractWebContentNode
                    // and AbstractWebInteractiveContentNode below give the same single entry.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractDataSet))
                {
                    // Both node collections, shown first, as for AbstractQuery. The concrete
                    // DataSet class further down uses the reverse order.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractExecuteAction))
                {
                    // Both node collections, not-shown first, as for AbstractGoToDestinationNode.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.AbstractQuery))
                {
                    // Shown first, like AbstractDataSet. SimpleQuery and AdvancedQuery below are
                    // listed separately with the reverse order, because a subclass never inherits
                    // this branch.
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
                    // Not-shown first. From here, the concrete node classes Assign, Comment,
                    // DataSet, End, ErrorHandler, ExcelToRecordList, ForEach, If, JSONDeserialize,
                    // JSONSerialize, QueueInteractiveSMS, RaiseError, RecordListToExcel,
                    // SimpleQuery, Start and Switch all yield this same ordered pair.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.DataSet))
                {
                    // The concrete DataSet gives not-shown first, the opposite of the
                    // AbstractDataSet branch above. Callers get different first items for the two
                    // types.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueBulkSMS))
                {
                    // The one concrete node in this run that yields only the shown collection.
                    // QueueInteractiveSMS, right below, yields both.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.QueueInteractiveSMS))
                {
                    // Both node collections, not-shown first, unlike QueueBulkSMS.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.SimpleQueryRecord))
                {
                    // Both node collections, not-shown first.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractInputParameter))
                {
                    // Two entries: input parameters, then shown nodes. Neither the output
                    // collection nor the not-shown node collection is included.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractOutputParameter))
                {
                    // One entry, output parameters only. This is the only branch that yields the
                    // output collection without the input collection or any node collection.
                    yield return ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AbstractQueryParameter))
                {
                    // Both node collections, not-shown first. AdvancedQueryParameter and
                    // SimpleQueryParameter repeat the pair, since the equality test does not let
                    // them share this branch.
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ServiceStudio.Model.Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                }
                else
                {
                    // Reached for every type not listed above, such as string, or a subclass or
                    // implementer of a listed type that is not itself listed. The argument's Type
                    // is passed to the check, and if the check returns, the iterator ends with
                    // zero items. Whatever the check does, including throwing, happens during the
                    // caller's enumeration, not when the method is called.
                    ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
