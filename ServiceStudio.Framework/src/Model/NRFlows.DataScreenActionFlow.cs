/*
 * Answers, for a requested element type, which of the flow's own collections may hold elements of
 * that type, and in what order they are offered. The single method compares the generic type
 * argument against a fixed chain of types and lazily yields an ordered subset of seven collection
 * descriptors: nodes shown in the tree, nodes not shown in the tree, local variables, output
 * parameters, on-after-fetch, metadata and view data dependencies. Matching is by exact type
 * identity, so a subtype or implementer does not pick up a listed base type's branch. A type that
 * matches no branch reaches a final check call and yields nothing.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class NRFlows
    {
        #region DataScreenActionFlow

        /// <summary>
        /// Users can create screen actions.
        /// Those actions can be used to fetch data (called *data screen actions*) or to provision
        /// resources related with Web widgets - for example, collect lists of links to inject in a Web tag
        /// or collect lists of stylesheets to inject in a HTML head.
        ///
        /// This means that we cannot simply store output parameters in the AbstractObject as we do for other flows.
        /// We have a special case for data screen actions. In here, we hold the list of output parameters.
        ///
        /// This class ended up implementing most interfaces, to simplify handing the object to Service Studio navigation
        /// tree.
        /// </summary>
        public sealed partial class DataScreenActionFlow : AbstractServerScreenActionFlow, IRefreshQueryTarget, IViewDataSourceWithDataFetchStatus
        {
            #region ITypeSuggestionsProvider Methods (1)

            /// <summary>
            /// The generic parameter is named Type, so inside this method it hides System.Type, and
            /// every typeof(Type) means the caller's type argument, not the reflection class.
            /// Because this is an iterator, nothing runs until the caller starts enumerating. On
            /// the first MoveNext the comparisons are evaluated top to bottom until one is equal.
            /// For example, GetESpaceCollections&lt;Nodes.If&gt;() yields NodesNotShown, then
            /// NodesShown, then stops at yield break, giving two items. The final check is never
            /// reached for it. A caller that stops at its first hit sees whichever collection its
            /// branch lists first.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetESpaceCollections<Type>()
            {
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Tree-shown nodes are offered before the hidden ones here. Several later
                    // branches use the reverse order, so the order in each branch is deliberate
                    // data and not a shared convention.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    // Each branch ends with yield break because the if/else-if chain would
                    // otherwise fall through to the check call after the chain. A new branch needs
                    // the same ending, or matched types would also trigger that check when
                    // enumeration finishes.
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    // Same two collections as the AbstractNode branch, but hidden nodes are listed
                    // first.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables are offered from four places, starting with the flow's locals and
                    // its output parameters before any node collections. On-after-fetch, metadata
                    // and view-data collections are not searched for this type.
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    // Widgets are looked up only among tree-shown nodes; the hidden-node
                    // collection is never offered for this exact type.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Arguments can also live in the on-after-fetch collection, which is yielded
                    // last, after both node collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    // Only tree-shown nodes are offered for the nested preparation flow type, as
                    // for the widget-like branches below.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IAction))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDestination))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    // Output parameters come first for this parameter interface, ahead of both
                    // node collections.
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    // Unlike the input-or-output branch above, the output parameter collection is
                    // not offered for pure input parameters.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // Input parameter consumers additionally include the on-after-fetch
                    // collection, yielded after the two node collections.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // This branch yields all seven collections, and it is the only branch that
                    // yields the metadata collection. Enumerating it fully gives seven items, in
                    // this order, starting with metadata and on-after-fetch.
                    yield return MetadataCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    // Only the on-after-fetch collection is offered here, with no node
                    // collections. This differs from the IIntermediateObject branch, because
                    // matching is exact and no branch inherits another's list.
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    // Change-tracked objects are searched in both node collections and then in
                    // locals and outputs, four items in total, with no on-after-fetch.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    // Objects with a default value skip the hidden-node collection. That gives
                    // three items: locals, outputs, then shown nodes.
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    // Here on-after-fetch sits between the two node collections, so an enumeration
                    // yields hidden nodes, on-after-fetch, then shown nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Six collections are yielded; only metadata is left out. This branch and
                    // IIntermediateObject are the two places where the view data dependencies
                    // collection is offered.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield return ViewDataDependenciesCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // Same first five collections as the IObjectWithMetadata branch above, ending
                    // at on-after-fetch without the view-data collection.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    // Hidden nodes lead and shown nodes come last, with locals and outputs in
                    // between, so the two node collections are split apart in this order.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    // Writable-name objects are searched in both node collections, then locals,
                    // then outputs, four items in total.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    // Same three collections and order as the IInputOrOutputParameter branch,
                    // output parameters first.
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // Referenceable elements add on-after-fetch after the output-parameter and
                    // node collections, four items in total.
                    yield return OutputParametersCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    // This class itself implements IRefreshQueryTarget, but the match is on the
                    // requested type argument, not on this instance's interfaces.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    // Same four collections and order as the writable-name and IReferedByName
                    // branches.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    // Watchable elements get the same four collections in the same order: shown
                    // nodes, hidden nodes, locals, outputs.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    // The comparison is against the Condition type nested in Links, not any other
                    // type of that simple name.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // The content-node branches from here to AbstractWebInteractiveContentNode
                    // each offer only tree-shown nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    // Data set base types are offered shown nodes first, while the concrete
                    // Nodes.DataSet branch below lists hidden nodes first.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    // The concrete node types from here to Nodes.Switch mostly list hidden nodes
                    // before shown ones. QueueBulkSMS is the one among them that offers only shown
                    // nodes.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    // Unlike QueueInteractiveSMS just below, bulk SMS nodes are looked up only
                    // among tree-shown nodes, giving a single item.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    // Client-side events are offered only the on-after-fetch collection, with no
                    // node, variable or parameter collections.
                    yield return OnAfterFetchCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Abstract input parameters get only tree-shown nodes, while the
                    // IInputParameter interface branch also offers hidden nodes.
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Abstract output parameters are looked up solely in the flow's output
                    // parameter collection, which holds them here rather than in a shared object,
                    // as the class summary notes.
                    yield return OutputParametersCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    // The three query parameter branches share the same pair of collections with
                    // hidden nodes first. Each still needs its own entry because the matching is
                    // exact.
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }

                // Reached only when the type argument equals none of the listed types. No
                // collection has been yielded by then, so enumeration ends empty after this call.
                // The call runs during the first MoveNext, and only when the caller actually
                // enumerates the result.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            #endregion ITypeSuggestionsProvider Methods
        }

        #endregion DataScreenActionFlow
    }
}
