/*
 * Tells the model, for the sealed system-event flow OnBeginWebRequest, which of its child
 * collections may hold elements of a given element type. The one method compares the generic type
 * argument against a fixed list of model classes and interfaces and yields the metadata of each
 * matching collection. The collections it can name are structures, local variables, input
 * parameters, output parameters, nodes shown and nodes not shown in the eSpace tree, and the
 * flow's metadata collection. If no listed type matches, the type is handed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and the sequence ends empty. The
 * method keeps no state, so calls can come in any order and any number of times.
 */
namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        public sealed partial class OnBeginWebRequest : Flows.AbstractSystemServerAction, BridaNia.Model.IFlow, BridaNia.Model.IFlowSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.ISystemEvent
        {
            /// <summary>
            /// Works as a lookup table written as a lazy iterator: nothing inside runs until the
            /// caller starts enumerating, and each enumeration re-runs the checks from the top.
            /// Inside the method, Type names the generic parameter, not System.Type. Each test uses
            /// exact type equality, not assignability, so at most one branch can match and
            /// reordering the branches does not change any result. A subclass or implementing class
            /// that is not listed matches nothing, even if its base type is listed. Each matching
            /// branch ends in yield break, so the sequence stops there. Because the method is
            /// sealed, derived types cannot replace it.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // Attribute, named-record, record, serializable-type, structure,
                // structure-attribute, type and URL-serializable-type arguments all map to the
                // single structures collection. The ten branches from here to the URL-serializable
                // case follow a similar one- or two-collection pattern.
                if ((typeof(Type) == typeof(AbstractAttribute)))
                {
                    // The structures collection metadata is declared on
                    // Flows.AbstractSystemAction, not on AbstractFlow, while the node collections
                    // below come from AbstractFlow.
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // Stops the iterator here. Without it, control would fall through to the later
                    // tests, which cannot match for this Type, and then reach the fallback check
                    // at the end of the method.
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractNamedRecord)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // A generic AbstractNode may be found in either node collection. Here the shown
                // collection comes first and the not-shown collection second, so a caller that
                // stops at the first match searches the shown nodes first.
                if ((typeof(Type) == typeof(AbstractNode)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Same two node collections as the AbstractNode case, but in the opposite order:
                // nodes not shown in the eSpace tree come first. The order only matters to callers
                // that act on the first yielded collection.
                if ((typeof(Type) == typeof(AbstractQueryRecord)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractRecord)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractSerializableType)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractStructure)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractStructureAttribute)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // AbstractType maps only to structures. It is not offered the parameter or
                // variable collections, even though IObjectWithTypeProperty further down is.
                if ((typeof(Type) == typeof(AbstractType)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AbstractURLSerializableType)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // A variable may live in the flow's locals, its input or output parameters, or
                // either node collection. That gives five collections; structures is not among
                // them.
                if ((typeof(Type) == typeof(AbstractVariable)))
                {
                    // Local variables come from Flows.AbstractStandaloneActionFlow, so this is the
                    // one collection here whose metadata is declared on a third owner type.
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widgets, like the other widget and content-node cases below, are looked for only
                // among the nodes shown in the eSpace tree. They are never looked for in the
                // hidden-node collection.
                if ((typeof(Type) == typeof(AbstractWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument through Filter, and the later expression-like node parts, all map to
                // both node collections. Nothing here offers parameters, variables or structures
                // for them.
                if ((typeof(Type) == typeof(Argument)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Assignment)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AttributeReference)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(AttributeSort)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The type argument is the nested DataSetOperations.AddSource class. Only that
                // exact type matches, not a class derived from it.
                if ((typeof(Type) == typeof(DataSetOperations.AddSource)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(DataSource)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Filter)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Preparation flows are looked for only in the shown-node collection. For example,
                // GetCollectionsThatMayHaveChildrenOfType<Flows.AbstractPreparationFlow>() yields
                // exactly one item.
                if ((typeof(Type) == typeof(Flows.AbstractPreparationFlow)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Each case from here through IWidget tests a ServiceStudio.Model.Interfaces
                // interface. Passing a concrete class that implements one of them does not reach
                // these branches, because the test is equality on the type argument itself.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // An IDataSource argument maps to structures, unlike the concrete DataSource class
                // above, which maps to both node collections.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDataSource)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Destination targets may appear as nodes in either collection, with the not-shown
                // collection first.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Parameters of either direction map to both parameter collections plus both node
                // collections: four results in all. The node collections are included too, not
                // just the two parameter lists.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)))
                {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // An input-only parameter drops the output-parameter collection but keeps both
                // node collections. That gives three results: input parameters, shown nodes, then
                // hidden nodes.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)))
                {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject gives the widest answer, seven collections, and it is the
                // only case that yields AbstractFlow.MetadataCollectionMetadata. Adding a new
                // collection to the flow would need a matching line here for such objects to be
                // found in it.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Nodes whose flow name is used in references are looked for only among the shown
                // nodes.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects may sit in any of six collections: both node sets,
                // locals, both parameter sets and structures. Only the metadata collection is left
                // out. The same six-item answer, in the same order, is given for
                // IObjectWithMetadata, IObjectWithPropertiesReferedByName, IObjectWithWritableName
                // and IReferedByName.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Objects with a default value get locals, both parameter sets, structures and the
                // shown nodes. The hidden-node collection is not yielded here, unlike in the
                // neighbouring six-collection cases.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)))
                {
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Licensed-cache objects are limited to the two node collections. The shown
                // collection is yielded first.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Yields the same six collections, in the same order, as the change-tracking case
                // above.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Type-conversion objects are limited to the two node collections; no parameter or
                // structure collection is offered.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Six collections again, but in a different order: the hidden nodes come first and
                // the shown nodes last. Callers that take the first hit would look in a different
                // place first than for the neighbouring interfaces.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Writable-label objects are limited to nodes, with the not-shown collection
                // first. The writable-name case that follows also covers locals, parameters and
                // structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IParameter gives the same four collections, in the same order, as
                // IInputOrOutputParameter.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)))
                {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Record and record-list composite widgets follow the widget rule: shown nodes
                // only.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IRecordType, like IDataSource, is looked for only in structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordType)))
                {
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // Referenceable elements map to both parameter collections and both node
                // collections. They do not map to locals or structures, unlike the IReferedByName
                // case just above.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)))
                {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Table operations are limited to node collections, with the not-shown collection
                // first.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Type-hierarchy roots map to five collections: both node sets, locals and both
                // parameter sets. Structures is left out, and IWatchable below gives the same list
                // in the same order.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Watchable objects cover nodes, locals and parameters, but not structures.
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // JoinCondition and Links.Condition are node parts, so they map to both node
                // collections with hidden nodes first.
                if ((typeof(Type) == typeof(JoinCondition)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Links.Condition)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Content-node base classes, including the SMS, web and interactive web variants,
                // are looked for only among the shown nodes.
                if ((typeof(Type) == typeof(Nodes.AbstractContentNode)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractDataSet yields shown nodes first, while the concrete Nodes.DataSet
                // further down yields hidden nodes first. Each still gives the same two
                // collections.
                if ((typeof(Type) == typeof(Nodes.AbstractDataSet)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The concrete flow-node classes from here to Nodes.Switch each map to both node
                // collections, with the hidden collection first. For example, enumerating
                // GetCollectionsThatMayHaveChildrenOfType<Nodes.If>() gives
                // NodesNotShownInESpaceTreeCollectionMetadata, then
                // NodesShownInESpaceTreeCollectionMetadata, and then it ends.
                if ((typeof(Type) == typeof(Nodes.AbstractExecuteAction)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractQuery)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractSMSContentNode)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebContentNode)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.AdvancedQuery)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Assign)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Comment)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.DataSet)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.End)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.ErrorHandler)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.ExcelToRecordList)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.ForEach)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.If)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.JSONDeserialize)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.JSONSerialize)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS gives shown nodes only, while QueueInteractiveSMS just below gives
                // both node collections.
                if ((typeof(Type) == typeof(Nodes.QueueBulkSMS)))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.QueueInteractiveSMS)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.RaiseError)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.RecordListToExcel)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.SimpleQuery)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Start)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Nodes.Switch)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // SimpleQueryRecord gives both node collections with hidden nodes first.
                // AbstractQueryRecord above gives the same pair.
                if ((typeof(Type) == typeof(SimpleQueryRecord)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract input parameter maps to the input-parameter collection and the
                // shown nodes only. This is narrower than the IInputParameter interface case,
                // which also yields hidden nodes.
                if ((typeof(Type) == typeof(Variables.AbstractInputParameter)))
                {
                    yield return Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The abstract output parameter maps to exactly one collection, the output
                // parameters. No node collection is offered for it.
                if ((typeof(Type) == typeof(Variables.AbstractOutputParameter)))
                {
                    yield return Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Query parameters, both the abstract class and the simple and advanced kinds,
                // live only in node collections. They are never looked for in the flow's own input
                // or output parameter lists.
                if ((typeof(Type) == typeof(Variables.AbstractQueryParameter)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.AdvancedQueryParameter)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(Variables.SimpleQueryParameter)))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when the type argument equals none of the listed types. The type is
                // passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector; if that
                // call returns, the iterator ends without yielding, so the caller sees an empty
                // sequence. Because the method is lazy, this call happens only once the caller
                // begins enumerating.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
