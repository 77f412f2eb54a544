/*
 * Reports which element collections of a text-message queuing preparation flow may hold elements
 * of a given kind, with the kind passed as the type argument. A chain of exact type comparisons
 * picks one branch. That branch yields one, two or three collection descriptors in a fixed order,
 * taken from the shown-node, not-shown-node and metadata collection properties. Callers that
 * search by kind walk the yielded collections in that order, so both which descriptors appear and
 * their order matter. A kind that is not in the chain falls through to a shared type check and
 * yields nothing.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.IO;
    using CrashAPI;
    using BridaNia.ObjectKeys;
    using BridaNia.RuntimeCommon;
    using ServiceStudio.Model.Interfaces;
    using Directory = System.IO.Directory;

    public static partial class Flows {
        /// <summary>
        /// A text-message queuing preparation flow. Its element lists are the shown and not-shown
        /// node lists, plus the metadata list, which is reported only for IIntermediateObject.
        /// </summary>
        public sealed partial class QueueSMSPreparation :
        AbstractSMSPreparationFlow {
            /// <summary>
            /// With this attribute the debugger steps over this method. Breakpoints are needed to
            /// stop inside any branch.
            /// </summary>
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // The generic parameter is named Type, which hides System.Type inside this method, so
            // typeof(Type) is the type argument itself. Every test is exact type equality, not
            // assignability. A subclass or implementer that is not listed gets no collections here
            // even if its base type is listed, and drops to the shared type check at the end.
            if (typeof(Type) == typeof(AbstractNode)) {
                // Branches differ in which list comes first, shown or not shown in the tree. A
                // caller that stops at its first hit therefore sees results in a different order
                // per kind, so swapping the two lines in any branch can change which element such
                // a caller finds first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                // Both node lists are searched for AbstractNode, so a node is found whichever list
                // holds it; dropping this line would make every not-shown node invisible to
                // searches by this kind.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                // Every branch ends with yield break so that a matched kind never reaches the
                // shared type check in the final else.
                yield break;
            } else if (typeof(Type) == typeof(AbstractQueryRecord)) {
                // AbstractQueryRecord uses the opposite order to AbstractNode, with the not-shown
                // list first. Enumerating the result yields not-shown, then shown, then stops.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(AbstractVariable)) {
                // AbstractVariable, like AbstractNode, puts the shown list first, so the first
                // collection yielded is NodesShownInESpaceTreeCollectionMetadata.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(AbstractWidget)) {
                // Widget-related kinds yield only the list shown in the tree. An element of such a
                // kind placed in the not-shown list would never be found through this method.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                // Only one collection is yielded here, so a caller that takes a single result and
                // a caller that walks the whole sequence see the same thing for this kind.
                yield break;
            } else if (typeof(Type) == typeof(Argument)) {
                // Argument is searched in the shown list first, then in the not-shown list.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Assignment)) {
                // From Assignment through Filter, each of the six kinds yields the not-shown list
                // first and then the shown list; for example, First() on the result for Filter
                // returns NodesNotShownInESpaceTreeCollectionMetadata.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(AttributeReference)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(AttributeSort)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                // The match is against the AddSource type nested in DataSetOperations; a type with
                // the same simple name declared elsewhere is a different type and does not reach
                // this branch.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(DataSource)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Filter)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                // A preparation flow as a child kind is searched only in the shown list. If this
                // line were removed, the branch would still end with yield break, so a search by
                // this kind would return an empty sequence without ever reaching the shared check.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                // IAction yields only the shown list, so an action kept in the not-shown list is
                // missed by searches by IAction.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                // IDestination is the first interface in the chain with the not-shown-first order;
                // most interfaces below it that yield both lists put the shown list first.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                // IDownloadAndOpenTarget yields both lists, with the shown list first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                // IHtmlElementWidget, IIfWidget and IInlineExpressionWidget each yield only the
                // shown list.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                // Each of the four parameter-related interfaces from here down yields both lists,
                // with the shown list first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                // A search by IInputParameter walks both lists, but a search by
                // Variables.AbstractInputParameter further down walks only the shown list. Because
                // the tests are exact, an element in the not-shown list that matches both kinds is
                // found through the interface and missed through the abstract class.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                // This is the only kind that may also live in the metadata collection, and that
                // collection is yielded first. Adding a kind that can be stored as metadata means
                // listing MetadataCollectionMetadata in its branch too, or searches by that kind
                // will never look there.
                yield return MetadataCollectionMetadata;
                // The node lists follow the metadata collection in shown-first order, so for this
                // kind a first-hit caller checks metadata, then visible nodes, then hidden ones.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                // INodeWithFlowInNameUsedInReference yields only the shown list.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                // IObjectWithCalculatedName switches to the not-shown-first order.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                // IObjectWithDefaultValue is the only IObjectWith kind in the chain that yields a
                // single list; every other IObjectWith kind yields both.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                // Despite this kind's name, only the two node lists are yielded here;
                // MetadataCollectionMetadata is reached only through the IIntermediateObject
                // branch.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                // IObjectWithTypeProperty and IObjectWithWritableLabel yield the not-shown list
                // first, and IObjectWithWritableName right after them returns to shown first.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                // IObjectWithWritableName and IParameter both put the shown list first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                // Both record widget interfaces yield only the shown list, as does every
                // widget-named kind in the chain.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                // From IReferedByName to IRefreshQueryTarget, each of the three kinds yields both
                // lists, with the shown list first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                // ITableOperation yields the not-shown list first; for example, taking the first
                // result for it gives NodesNotShownInESpaceTreeCollectionMetadata.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                // ITestableObject, ITreeElementWithTypeHierarchyRoot, ITypeSuggestionsProvider and
                // IWatchable each yield both lists, with the shown list first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                // IWidget yields only the shown list, the same as AbstractWidget near the top of
                // the chain.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(JoinCondition)) {
                // JoinCondition and Links.Condition both use the not-shown-first order.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Links.Condition)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                // The Nodes kinds begin here. The abstract ones mostly yield only the shown list
                // or put it first, while the concrete ones below mostly put the not-shown list
                // first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                // AbstractDataSet puts the shown list first, while Nodes.DataSet below puts the
                // not-shown list first, so the first collection a caller checks depends on whether
                // it asks for the abstract or the concrete type.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                // AbstractExecuteAction and AbstractGoToDestinationNode are the abstract node
                // kinds that put the not-shown list first.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                // AbstractQuery puts the shown list first, but AdvancedQuery and SimpleQuery below
                // put the not-shown list first. For example, First() gives the shown list for
                // AbstractQuery and the not-shown list for SimpleQuery.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                // Content node kinds, including the SMS one, yield only the shown list.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                // A web content node held in the not-shown list is never returned for this kind.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                // Each concrete node kind from AdvancedQuery through JSONSerialize yields
                // not-shown, then shown.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.Assign)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.Comment)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.DataSet)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.End)) {
                // Start and End share the not-shown-first order, so for both the first collection
                // yielded is NodesNotShownInESpaceTreeCollectionMetadata.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.ForEach)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.If)) {
                // For Nodes.If, enumerating to the end yields exactly two descriptors; a caller
                // that collects them into a list gets the not-shown list at index 0 and the shown
                // list at index 1.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                // QueueBulkSMS yields only the shown list, while QueueInteractiveSMS next yields
                // both, not-shown first. A QueueBulkSMS element in the not-shown list is therefore
                // never found through this kind.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.RaiseError)) {
                // RaiseError through Switch keep the not-shown-first order of the concrete node
                // kinds.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.Start)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Nodes.Switch)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(SimpleQueryRecord)) {
                // SimpleQueryRecord has the same not-shown-first order as AbstractQueryRecord, so
                // the abstract and concrete record kinds agree.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                // AbstractInputParameter is the only Variables kind that yields a single list; the
                // three query parameter kinds after it yield both, not-shown first.
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                // SimpleQueryParameter is the last listed kind. Because every test is exact
                // equality, branches can be reordered without changing results as long as no kind
                // appears twice. A new kind needs its own branch before the final else, or it goes
                // to the shared check and yields nothing.
                yield return NodesNotShownInESpaceTreeCollectionMetadata;
                yield return NodesShownInESpaceTreeCollectionMetadata;
                yield break;
            } else {
                // Nothing is yielded after this call, so for an unlisted kind the caller always
                // gets an empty sequence once the call returns. Because the method is an iterator,
                // this call runs only when the result is first enumerated, not when the method is
                // called. Any effect it has therefore happens lazily, and again on every new
                // enumeration.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
            }
        }
    }
}
