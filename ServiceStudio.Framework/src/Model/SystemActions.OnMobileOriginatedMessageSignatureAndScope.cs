/*
 * Describes the OnMobileOriginatedMessage system server action to the model: which child
 * collections it has, which of them may directly hold each element type, how it builds its scope
 * entry and scope cache, and the fixed signature it declares.
 * GetCollectionsThatMayHaveChildrenOfTypeDirectly maps a requested type to a subset of the eight
 * collections listed by ChildCollections. CreateSignatureElements builds an SMSMO structure with
 * fourteen attributes plus the SmsIn input and SmsOut output. It resolves every type through
 * this.ParameterTypeResolver. Of the four constructors, only those that take a parent run
 * OnAfterInit, and they run it under the write lock; the key and undo-reader constructors defer
 * entirely to the base class.
 */
namespace ServiceStudio.Model
{

    public static partial class SystemActions
    {
        public sealed partial class OnMobileOriginatedMessage : global::ServiceStudio.Model.Flows.AbstractSystemServerAction
        {
            /// <summary>
            /// Answers which of this action's child collections may hold direct children of exactly
            /// the type given as the type argument. The method is an iterator, so none of the tests
            /// run until the caller starts enumerating, and each new enumeration repeats them from
            /// the top. The tests compare types for exact equality rather than assignability, so a
            /// derived type that is not listed matches no branch and falls through to the check at
            /// the end. Every listed type appears once, so at most one branch can match.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // The type parameter is named Type, so typeof(Type) here is the caller's type
                // argument, not System.Type. This type, AbstractRecord, AbstractSerializableType,
                // AbstractStructure, AbstractType and AbstractURLSerializableType, plus
                // IDataSource and IRecordType further down, all map to the Structures collection
                // alone.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNamedRecord)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    // Each branch ends with yield break, so a match never runs into the later
                    // tests or into the check at the bottom. Without it, a handled type would also
                    // be passed to that check.
                    yield break;
                }
                // Generic nodes may sit in either node collection, so both are yielded,
                // shown-in-tree first. A caller that takes only the first item would see
                // NodesShownInESpaceTree alone.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractRecord)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractSerializableType)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractStructure)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractType)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractURLSerializableType)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // A variable can be local, an input or an output, so all three variable
                // collections come back in that order. Example: Type = AbstractVariable yields
                // LocalVariables, InputParameters, OutputParameters, while Type =
                // AbstractInputParameter, near the end, yields only InputParameters.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.AbstractVariable)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDataSource)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IDestination maps only to the nodes not shown in the tree.
                // IDownloadAndOpenTarget, just below, gets both node collections.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDestination)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IDownloadAndOpenTarget, IInputParametersConsumer, IInputParametersProvider,
                // IObjectWithLicensedCache, IRefreshQueryTarget, ITestableObject and
                // ITypeSuggestionsProvider all produce the same pair: both node collections, shown
                // first. AbstractDataSet and AbstractQuery further down produce that pair too.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter yields inputs and outputs but not local variables,
                // whereas IInputParameter, next, yields inputs only.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputOrOutputParameter)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParameter)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersProvider)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject is the only type mapped to the Metadata collection. Asking
                // for IObjectWithMetadata does not return it, so the two interfaces give unrelated
                // answers.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                    yield break;
                }
                // INodeWithFlowInNameUsedInReference is limited to the nodes shown in the tree and
                // gets nothing from the node collection that is not shown.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithCalculatedName, IObjectWithDestinationProperty and
                // IObjectWithWritableLabel each map to NodesNotShownInESpaceTree alone.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The broadest interfaces each return six collections: both node lists, the three
                // variable lists and Structures. These are IObjectWithChangeTracking,
                // IObjectWithMetadata, IObjectWithWritableName and IReferedByName. Of the eight in
                // ChildCollections, only TextResources and Metadata are left out.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue gets the same three variable collections as
                // AbstractVariable and nothing from the node or structure collections.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IObjectWithPropertiesReferedByName, ITreeElementWithTypeHierarchyRoot and
                // IWatchable return five collections, the six-item list above without Structures.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty leaves out NodesShownInESpaceTree and Structures. It
                // keeps the hidden-node list and the three variable lists.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                // IParameter and IReferenceableElement give inputs and outputs, the same answer as
                // IInputOrOutputParameter.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IParameter)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordType)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRefreshQueryTarget)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITestableObject)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // From here the node classes map to a single node collection, except
                // AbstractDataSet and AbstractQuery, which get both. The content-node types here
                // go to NodesShownInESpaceTree, while nodes such as Start, End, If, ForEach and
                // Assign go to NodesNotShownInESpaceTree.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractContentNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractDataSet)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractExecuteAction)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractGoToDestinationNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractQuery)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractSMSContentNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebContentNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AdvancedQuery and SimpleQuery each map only to NodesNotShownInESpaceTree, while
                // AbstractQuery maps to both lists. Because matching is exact, asking for the
                // abstract type does not give the concrete types' answer, or the other way round.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.AdvancedQuery)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Assign)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Comment)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.DataSet)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.End)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ErrorHandler)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ExcelToRecordList)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.ForEach)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.If)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONDeserialize)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.JSONSerialize)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS maps to NodesShownInESpaceTree, but QueueInteractiveSMS maps to
                // NodesNotShownInESpaceTree, so these two queue nodes answer differently.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueBulkSMS)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.QueueInteractiveSMS)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RaiseError)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.RecordListToExcel)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.SimpleQuery)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Start)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Nodes.Switch)))
                {
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // The parameter base classes split by direction: AbstractInputParameter yields
                // only InputParameters, and AbstractOutputParameter yields only OutputParameters.
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield break;
                }
                if ((typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractOutputParameter)))
                {
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched. The type is handed to this check and, once
                // it returns, the sequence ends with no items. Because the method is an iterator,
                // the check runs only when the caller first advances the enumerator, never at the
                // call itself.
                global::ServiceStudio.Model.AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Lists all eight child collections of this action in a fixed order. Every collection
            /// that GetCollectionsThatMayHaveChildrenOfTypeDirectly can return appears here, and
            /// TextResources appears only here. Each get builds a fresh lazy sequence, so every
            /// enumeration yields the same eight items again.
            /// </summary>
            public sealed override global::System.Collections.Generic.IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // TextResources is declared on AbstractObject. The rest come from
                    // AbstractSystemAction, AbstractStandaloneActionFlow and AbstractFlow, in that
                    // order.
                    yield return global::ServiceStudio.Model.AbstractObject.TextResourcesCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.InputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.OutputParametersCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractSystemAction.StructuresCollectionMetadata;
                    yield return global::ServiceStudio.Model.Flows.AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return global::ServiceStudio.Model.AbstractFlow.MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// The explicit cast to IParent&lt;AbstractSystemServerAction&gt; selects the
            /// constructor below. An ESpace parent therefore goes through the same base call, write
            /// lock and OnAfterInit as any other parent.
            /// </summary>
            public OnMobileOriginatedMessage(global::ServiceStudio.Model.ESpace parent): 
                    this(((global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.AbstractSystemServerAction>)(parent)))
            {
            }

            /// <summary>
            /// The base constructor runs first, then OnAfterInit runs under the write lock. This is
            /// the only constructor here that calls OnAfterInit.
            /// </summary>
            [global::ServiceStudio.Model.ModelAPIConstructorAttribute()]
            public OnMobileOriginatedMessage(global::ServiceStudio.Model.Interfaces.IParent<global::ServiceStudio.Model.Flows.AbstractSystemServerAction> parent): 
                    base(parent)
            {
                // EnterWriteLock and ExitWriteLock are paired through try/finally, so the exit
                // runs even if OnAfterInit throws. Any exception still propagates out of the
                // constructor after the lock is released.
                this.EnterWriteLock();
                try
                {
                    this.OnAfterInit();
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }

            /// <summary>
            /// Builds the action from an object key through the base constructor alone. It neither
            /// takes the write lock nor calls OnAfterInit. Being private, it is reachable only from
            /// this class and its nested types.
            /// </summary>
            private OnMobileOriginatedMessage(global::BridaNia.ObjectKeys.ObjectKey key): 
                    base(key)
            {
            }

            /// <summary>
            /// Rebuilds the action from an undo reader through the base constructor only. As with
            /// the key constructor, this class adds no OnAfterInit step on this path.
            /// </summary>
            public OnMobileOriginatedMessage(global::ServiceStudio.Undo.IUndoDeserializer reader): 
                    base(reader)
            {
            }

            /// <summary>
            /// Wraps this action in a new nested OnMobileOriginatedMessageScopeEntry on every call
            /// and passes the caller's parent entry and context through unchanged. No entry is
            /// cached or reused at this level.
            /// </summary>
            public sealed override global::ServiceStudio.Scope.ScopeEntry AsScopeEntry(global::ServiceStudio.Scope.ScopeEntry parent, global::ServiceStudio.Model.AbstractObject context)
            {
                return new SystemActions.OnMobileOriginatedMessage.OnMobileOriginatedMessageScopeEntry(parent, context, this);
            }

            /// <summary>
            /// Supplies the base class with a scope cache of the nested
            /// OnMobileOriginatedMessageScopeCache type, constructed around this action. A new
            /// cache is created on every call.
            /// </summary>
            protected override global::ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
            {
                return new SystemActions.OnMobileOriginatedMessage.OnMobileOriginatedMessageScopeCache(this);
            }

            /// <summary>
            /// Builds the fixed signature: one structure with fourteen attributes, then the input
            /// SmsIn and the output SmsOut. Every element gets a hard-coded local key converted by
            /// ToObjectKey. Every type comes from ConstantTypeSignature.Resolve with a TypeKind and
            /// this.ParameterTypeResolver, so that resolver has to be usable whenever this method
            /// runs.
            /// </summary>
            protected override void CreateSignatureElements()
            {
                // The structure takes this action as its owner argument and the name SMSMO. Each
                // attribute below passes structure14 instead of this, so they are built under the
                // structure, not directly under the action.
                global::ServiceStudio.Model.SystemActionStructure structure14 = new global::ServiceStudio.Model.SystemActionStructure(this, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(347))), "SMSMO");
                // MSISDN and LargeAccount both resolve to the PhoneNumber kind and get no
                // SetLength call, unlike every Text attribute further down.
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute23 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(339))), "MSISDN");
                // The result of Resolve is cast to AbstractSerializableType. The resolver must
                // therefore return an instance of that class for each kind used here; any other
                // class would throw InvalidCastException at this line.
                structureAttribute23.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.PhoneNumber, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute24 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(328))), "LargeAccount");
                structureAttribute24.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.PhoneNumber, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute25 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(354))), "Message");
                // Length is passed as the string "50", not as a number. All nine Text attributes
                // in this structure get this same value, while the PhoneNumber, Integer and
                // DateTime attributes get none.
                structureAttribute25.SetLength("50");
                structureAttribute25.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute26 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(349))), "BinaryMessage");
                // BinaryMessage and UDH share the same description, Text type and length. Nothing
                // in this method checks that their content is actually hexadecimal.
                structureAttribute26.Description = "Binary encoded in hexadecimal";
                structureAttribute26.SetLength("50");
                structureAttribute26.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute27 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(359))), "UDH");
                structureAttribute27.Description = "Binary encoded in hexadecimal";
                structureAttribute27.SetLength("50");
                structureAttribute27.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                // MessageId is a plain Text attribute with length 50 and no description. Apart
                // from name and key, it matches Connection and OperatorCode.
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute28 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(329))), "MessageId");
                structureAttribute28.SetLength("50");
                structureAttribute28.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute29 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(357))), "Priority");
                // The description states a 1 to 4 range, but the attribute resolves to a plain
                // Integer and nothing here enforces that range. Priority is the only Integer
                // attribute in the structure.
                structureAttribute29.Description = "1-Top... 4-Low";
                structureAttribute29.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Integer, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute30 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(351))), "Encoding");
                // The three values named in this description are documentation only. The attribute
                // is free Text of length 50, and this method does not restrict it to those values.
                structureAttribute30.Description = "default7bit|8bit|ucs2";
                structureAttribute30.SetLength("50");
                structureAttribute30.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                // Connection and OperatorCode follow the same pattern: Text, length 50, no
                // description.
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute31 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(323))), "Connection");
                structureAttribute31.SetLength("50");
                structureAttribute31.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute32 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(330))), "OperatorCode");
                structureAttribute32.SetLength("50");
                structureAttribute32.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute33 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(358))), "Sent");
                // Sent is the only DateTime attribute. Like the other non-Text attributes, it gets
                // no length.
                structureAttribute33.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.DateTime, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                // Custom1, Custom2 and Custom3 are identical apart from name and key: Text, length
                // 50, no description.
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute34 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(324))), "Custom1");
                structureAttribute34.SetLength("50");
                structureAttribute34.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute35 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(325))), "Custom2");
                structureAttribute35.SetLength("50");
                structureAttribute35.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                global::ServiceStudio.Model.SystemActionStructureAttribute structureAttribute36 = new global::ServiceStudio.Model.SystemActionStructureAttribute(structure14, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(326))), "Custom3");
                structureAttribute36.SetLength("50");
                structureAttribute36.Type = ((global::ServiceStudio.Model.AbstractSerializableType)(global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Text, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)))));
                // SmsIn takes this action as its owner argument and is marked mandatory. SmsOut
                // below gets no IsMandatory assignment, so its setting comes from the parameter
                // type itself.
                global::ServiceStudio.Model.Variables.GenericInputParameter @variable16 = new global::ServiceStudio.Model.Variables.GenericInputParameter(this, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(334))), "SmsIn");
                @variable16.IsMandatory = true;
                // Only TypeKind.Structure is passed to Resolve, with no reference to structure14,
                // so the exact structure type is left to ParameterTypeResolver. Unlike the
                // attribute types, the result is assigned without a cast to
                // AbstractSerializableType.
                @variable16.Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Structure, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)));
                // SmsOut takes this action as its owner argument, as SmsIn does. Its type below
                // resolves through exactly the same call as SmsIn's.
                global::ServiceStudio.Model.Variables.GenericOutputParameter @variable17 = new global::ServiceStudio.Model.Variables.GenericOutputParameter(this, global::BridaNia.MetaModel.LocalKeyValueExtensions.ToObjectKey(((global::BridaNia.ObjectKeys.LocalKeyValue)(335))), "SmsOut");
                @variable17.Type = global::ServiceStudio.Model.Signatures.ConstantTypeSignature.Resolve(global::BridaNia.RuntimeCommon.TypeKind.Structure, ((global::ServiceStudio.Model.Signatures.ConstantTypeSignature.TypeResolver)(this.ParameterTypeResolver)));
            }
        }
    }
}
