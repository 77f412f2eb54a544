/*
 * For a requested element type, works out which of an Activity's child collections can hold
 * elements of that type, and returns the answer as a lazily produced sequence of collection
 * metadata objects. The single generic method compares the type argument for exact identity
 * against a fixed list of node, widget, variable, query and interface types. For a match it yields
 * between one and four of the shared members FlowCollectionMetadata,
 * ActivityOutputParametersCollectionMetadata, MetadataCollectionMetadata and
 * LinksCollectionMetadata. A type argument that matches none of the listed types is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector and yields no metadata. Because the
 * method is an iterator, none of this runs until the caller enumerates the result.
 */
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections;
using System.Collections.Generic;
using ServiceStudio.UserSettings;
using System.Runtime.CompilerServices;
using ServiceStudio.Model.Exceptions;
using Type = System.Type;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class Activity : AbstractNamedProcessActivity
        {
            /// <summary>
            /// Inside this method the name Type refers to the generic type parameter, not to the
            /// System.Type alias declared above, because the method's type parameter hides the
            /// using alias during name lookup. Only the type argument drives the result, and there
            /// is no instance state, so the same argument always gives the same sequence, in the
            /// order the yields are written. For example, enumerating
            /// GetCollectionsMetadataContaining&lt;AbstractVariable&gt;() produces the
            /// output-parameters metadata and then the flow metadata.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataContaining<Type>()
            {
                // Each test is exact type identity, not assignability, so a type is matched only
                // by the branch that names it. An earlier, broader branch such as AbstractNode
                // does not catch other types further down the chain. A type that is not named
                // anywhere falls through to the final else, even if it derives from or implements
                // a listed type.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // AbstractNode elements are reported as living only in the flow collection.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return FlowCollectionMetadata;
                    // Ends enumeration right after the single flow entry. The other single-entry
                    // branches reach the same result by falling out of the if chain, since no code
                    // follows it.
                    yield break;
                }
                else if (typeof(Type) == typeof(AbstractVariable))
                {
                    // Variables can sit in two places: the activity's output parameters
                    // collection, which is yielded first, or the flow collection. A caller
                    // therefore gets two metadata entries here.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Assignment))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSource))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Filter))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractActivityAction))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IAction))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // This is the only branch that yields MetadataCollectionMetadata and the only
                    // one that yields four entries. They come in this order: metadata, flow,
                    // links, output parameters. A caller walking the sequence for
                    // IIntermediateObject therefore visits every collection the other branches
                    // mention.
                    yield return MetadataCollectionMetadata;
                    yield return FlowCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
                {
                    // The parameter-style interfaces map to the same pair as AbstractVariable:
                    // output parameters first, then flow.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParameter))
                {
                    // IInputParameter gets the same two entries as IInputOrOutputParameter, with
                    // the output-parameters collection included, not flow alone as for
                    // Variables.AbstractInputParameter further down.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    // IObjectWithChangeTracking, IObjectWithDefaultValue and several later
                    // interfaces share the output-parameters-then-flow pair. Adding a new
                    // collection to Activity that can hold such objects means updating each of
                    // these branches separately.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields links, then output parameters, then flow. It
                    // differs from the IIntermediateObject branch by leaving out the metadata
                    // collection and by putting links first.
                    yield return LinksCollectionMetadata;
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    // IObjectWithWritableName includes the output-parameters collection, but
                    // IObjectWithWritableLabel just above yields flow only.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IParameter))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITableOperation))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITestableObject))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    // ITreeElementWithTypeHierarchyRoot and IWatchable below follow the same
                    // two-entry pattern as the other variable-like interfaces.
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return ActivityOutputParametersCollectionMetadata;
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    // IWidget, like AbstractWidget and the composite-widget interfaces, is
                    // reported as living only in the flow collection.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractContentNode))
                {
                    // The content-node and query-node base types below are each matched by name. A
                    // concrete node type such as Nodes.SimpleQuery needs its own branch, because
                    // the identity test does not treat it as its abstract base.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractDataSet))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractQuery))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.AdvancedQuery))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Assign))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Comment))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.DataSet))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.End))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ErrorHandler))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ExcelToRecordList))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.ForEach))
                {
                    // Control-flow nodes such as ForEach, If and Switch, like every other concrete
                    // node type listed here, map to the flow collection alone.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.If))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONDeserialize))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.JSONSerialize))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueBulkSMS))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RaiseError))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.RecordListToExcel))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.SimpleQuery))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Start))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Nodes.Switch))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    // Input parameters are reported only in the flow collection. Output
                    // parameters, in the next branch, are reported only in the output parameters
                    // collection, so the two abstract parameter bases give disjoint answers.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    // Output parameters never appear in the flow collection. This is one of two
                    // branches yielding only ActivityOutputParametersCollectionMetadata, the other
                    // being ActivityOutput.
                    yield return ActivityOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractQueryParameter))
                {
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.ActivityOutput))
                {
                    // ActivityOutput gets the same single output-parameters entry as
                    // AbstractOutputParameter, with no flow entry.
                    yield return ActivityOutputParametersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter))
                {
                    // Query parameters of both kinds, like AbstractQueryParameter above, are
                    // reported only in the flow collection.
                    yield return FlowCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return FlowCollectionMetadata;
                }
                else
                {
                    // Fallback for any type argument not named above. For example,
                    // GetCollectionsMetadataContaining<string>() fails every comparison and
                    // reaches this call with typeof(string). If the call returns, the sequence
                    // ends with no items. Since the method is an iterator, this check runs only on
                    // the first MoveNext of each enumeration, not when the method is called, and
                    // it runs again every time the result is enumerated.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
