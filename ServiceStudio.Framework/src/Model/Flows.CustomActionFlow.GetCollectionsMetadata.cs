/*
 * Picks, for a compile-time type argument, an ordered sequence of collection metadata entries
 * drawn from the flow's node, local variable, input and output parameter, custom property,
 * extended property and metadata collections. One generic iterator tests typeof(Type) against a
 * fixed list of types using exact equality. On a match it yields that type's entries in a fixed
 * order and stops. If nothing matches, it yields nothing and passes the type to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector. Every entry is a static field, so
 * the result depends only on the type argument and never on a flow instance, and none of it runs
 * until the caller enumerates the sequence.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using static ServiceStudio.Model.AbstractFlow;
using static ServiceStudio.Model.Flows.AbstractStandaloneActionFlow;
using Nodes = global::ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public partial class CustomActionFlow : AbstractCustomActionFlow, IAction
        {
            /// <summary>
            /// Type is the generic parameter here and hides System.Type inside this method, so
            /// every typeof(Type) below means the caller's type argument. The method is an
            /// iterator: the body runs lazily, one yield per MoveNext, so a caller that stops early
            /// never reaches later entries or the final check. Each enumeration re-runs the tests
            /// from the top, since nothing is cached. Example:
            /// GetCollectionsMetadata&lt;Nodes.If&gt;() yields NodesNotShownInESpaceTree and then
            /// NodesShownInESpaceTree, and ends.
            /// </summary>
            private static IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Tests use ==, which is exact type identity, not assignability. A class derived
                // from AbstractNode does not match this branch; it needs its own entry below, or
                // it falls through to the final check. Each branch names a different type, so at
                // most one can match. Moving branches around therefore changes only how many
                // comparisons run, not the result.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Order within a branch is what the caller sees when enumerating. Here nodes
                    // shown in the eSpace tree come before nodes not shown, while the
                    // AbstractQueryRecord branch just below gets the reverse order, so keep each
                    // branch's order as written when editing.
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    // yield break ends the sequence here. Without it, enumeration would continue
                    // through the remaining tests; none of them can match the same type, so it
                    // would reach the fallback check after these entries had already been yielded.
                    yield break;
                }
                // Same two node collections as the AbstractNode branch, but with the not-shown
                // collection first.
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables get a five-entry list: local variables, then input and output
                // parameters, then both node collections. For
                // GetCollectionsMetadata<AbstractVariable>(), a caller that takes only the first
                // entry gets LocalVariablesCollectionMetadata.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Widget types yield only the shown-nodes collection, a single entry. This holds
                // here and for ICompositeWidget, IHtmlElementWidget, IIfWidget,
                // IInlineExpressionWidget, IRecordCompositeWidget, IRecordListCompositeWidget and
                // IWidget below.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Argument uses the shown-first order. The next element kinds, from Assignment
                // through Filter, excluding CustomProperty and ExtendedProperty, use the
                // not-shown-first order instead.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Custom properties yield no node collection: the list is the custom properties
                // collection followed by the input and output parameter collections.
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ExtendedProperty and IObjectThatMayContainJavaScript share this one-entry
                // result, the extended properties collection alone.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractPreparationFlow is qualified through Flows, the enclosing static class.
                // Like IAction and INodeWithFlowInNameUsedInReference, it yields only the
                // shown-nodes collection.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IAction))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // ICustomObject yields the input and output parameter collections and, unlike the
                // parameter interfaces further down, no node collection.
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDestination))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter and IParameter yield the same four entries in the same
                // order: input parameters, output parameters, shown nodes, then not-shown nodes.
                if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Input-only parameters drop the output parameter collection but keep both node
                // collections. Compare Variables.AbstractInputParameter near the end, which also
                // drops the not-shown collection.
                if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IIntermediateObject has the longest list, eight entries. It is the only branch
                // that yields MetadataCollectionMetadata, which comes first, followed by the
                // property, variable, parameter and node collections.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Five interfaces repeat this shape: both node collections first, then local
                // variables, input parameters and output parameters. They are
                // IObjectWithChangeTracking, IObjectWithWritableName, IReferedByName,
                // ITreeElementWithTypeHierarchyRoot and IWatchable.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue omits the not-shown-nodes collection. Its four entries
                // are local variables, input parameters, output parameters and shown nodes, in
                // that order.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithMetadata yields seven entries: it adds custom properties after local
                // variables and ends with extended properties. IObjectWithPropertiesReferedByName
                // below yields the same first six, without the extended properties.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // IObjectWithTypeProperty splits the node collections: not-shown nodes come first
                // and shown nodes last, with local variables and the two parameter collections
                // between them.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement starts with the property collections, custom then
                // extended, before the parameter and node collections. It has no local variables
                // entry.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractCustomActionFlow.CustomPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITableOperation))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractStandaloneActionFlow.LocalVariablesCollectionMetadata;
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Types reached through the Nodes alias, which names
                // global::ServiceStudio.Model.Nodes, are matched exactly like the others. The
                // content node kinds here and below (AbstractSMSContentNode,
                // AbstractWebContentNode, AbstractWebInteractiveContentNode) yield only shown
                // nodes.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // AbstractQuery and AbstractDataSet use shown-first order, while
                // Nodes.AdvancedQuery, Nodes.SimpleQuery and Nodes.DataSet use not-shown-first.
                // Because matching is exact, none of these ever falls back to another listed
                // type's order.
                if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // QueueBulkSMS yields only shown nodes, whereas QueueInteractiveSMS right after
                // yields both node collections, not-shown first.
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractInputParameter yields input parameters then shown nodes, two
                // entries, which is fewer than the IInputParameter interface above.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractCustomActionFlow.InputParametersCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Variables.AbstractOutputParameter yields only the output parameter collection
                // and no node collection.
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return AbstractCustomActionFlow.OutputParametersCollectionMetadata;
                    yield break;
                }
                // The three query parameter types, abstract, advanced and simple, all use the
                // not-shown-first pair of node collections.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                    yield return AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                    yield break;
                }
                // Reached only when no branch matched, on the first MoveNext after every test has
                // failed. The type is passed to
                // AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence
                // then ends empty. So an unlisted type, including a subtype of a listed one,
                // yields zero entries. A caller that builds the enumerable but never iterates it
                // never runs this check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
