/*
 * Answers, for one generic type argument, which child collections of an SMS screen action flow may
 * hold objects of that type, and returns their metadata descriptors as a lazily produced sequence.
 * The method tests the requested type against a fixed chain of exact type comparisons. At the
 * first match it yields a fixed set of collections in a fixed order and stops. The descriptors
 * come from two node collections and a metadata collection that belong to AbstractFlow, plus this
 * flow's local-variable and input-parameter collections. When no test matches, the requested type
 * goes to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and the sequence ends
 * without yielding anything.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        public sealed partial class SMSScreenAction : AbstractScreenActionFlow, ISMSDestination
        {
            /// <summary>
            /// Marked as non-user code, so a debugger steps over this iterator by default. The
            /// override is sealed, so nothing derived from this flow can change which collections
            /// are reported for a type. Because the body uses yield, none of it runs until the
            /// caller starts enumerating, and each new enumeration runs it again from the top.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The generic parameter is named Type, so inside this method typeof(Type) is the
                // caller's type argument and not System.Type; for example, calling with Nodes.If
                // gives typeof(Nodes.If) here.
                var requested = typeof(Type);
                // Nodes come in two descriptors, one for nodes shown in the eSpace tree and one
                // for nodes not shown there; most branches below yield one or both of them.
                var shown = AbstractFlow.NodesShownInESpaceTreeCollectionMetadata;
                var notShown = AbstractFlow.NodesNotShownInESpaceTreeCollectionMetadata;
                // Locals and inputs are this flow's own collection descriptors, read into
                // variables at the start of enumeration so every branch yields the same values.
                var locals = LocalVariablesCollectionMetadata;
                var inputs = InputParametersCollectionMetadata;

                // Every test compares Type objects with ==, so only an exact match counts. A type
                // derived from a listed type, but not listed itself, passes every branch and
                // reaches the final check. Each branch ends with yield break, so at most one
                // branch contributes. The order of yields inside a branch is the order the caller
                // sees: for AbstractNode the shown collection comes first, while for
                // AbstractQueryRecord just below the order is reversed.
                if (requested == typeof(AbstractNode)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(AbstractQueryRecord)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Variables yield all four descriptors, starting with locals and then inputs,
                // followed by both node collections.
                if (requested == typeof(AbstractVariable)) {
                    yield return locals;
                    yield return inputs;
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                // Widget-related types, here and in the interface branches further down, yield
                // only the shown collection; notShown is never part of their result.
                if (requested == typeof(AbstractWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Argument)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                // Assignment and the model types that follow it (attribute references, sorts,
                // added sources, data sources, filters) yield notShown first and then shown.
                if (requested == typeof(Assignment)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(AttributeReference)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(AttributeSort)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(DataSetOperations.AddSource)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(DataSource)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Filter)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Preparation flows and the action interface also yield only the shown collection.
                if (requested == typeof(AbstractPreparationFlow)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IAction)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.ICompositeWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IDestination)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Download targets yield shown before notShown, the reverse of the IDestination
                // branch just above.
                if (requested == typeof(Interfaces.IDownloadAndOpenTarget)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IHtmlElementWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IIfWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IInlineExpressionWidget)) {
                    yield return shown;
                    yield break;
                }
                // Parameter interfaces start with the input-parameter collection, followed by both
                // node collections. The local-variable collection is not included, so a caller
                // asking for IParameter or IInputParameter never receives locals.
                if (requested == typeof(Interfaces.IInputOrOutputParameter)) {
                    yield return inputs;
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IInputParameter)) {
                    yield return inputs;
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IInputParametersConsumer)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IInputParametersProvider)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                // The only branch that yields AbstractFlow.MetadataCollectionMetadata. It comes
                // first, ahead of the four collections used by the other broad branches, for five
                // descriptors in total.
                if (requested == typeof(Interfaces.IIntermediateObject)) {
                    yield return AbstractFlow.MetadataCollectionMetadata;
                    yield return locals;
                    yield return inputs;
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithCalculatedName)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Change tracking, metadata, writable names, properties referred by name,
                // references by name, type hierarchy roots and watchables all yield the two node
                // collections first and the two variable collections after them, in that same
                // order.
                if (requested == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                // Unlike AbstractVariable, default values yield locals, inputs and shown, but not
                // notShown.
                if (requested == typeof(Interfaces.IObjectWithDefaultValue)) {
                    yield return locals;
                    yield return inputs;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithLicensedCache)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithTypeConversions)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                // Here the not-shown node collection comes first, then locals, inputs and shown,
                // an order that no other four-collection branch uses.
                if (requested == typeof(Interfaces.IObjectWithTypeProperty)) {
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithWritableLabel)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IObjectWithWritableName)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.IParameter)) {
                    yield return inputs;
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IRecordCompositeWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IRecordListCompositeWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IReferedByName)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.IReferenceableElement)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IRefreshQueryTarget)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.ITableOperation)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Interfaces.ITestableObject)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.ITypeSuggestionsProvider)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Interfaces.IWatchable)) {
                    yield return shown;
                    yield return notShown;
                    yield return locals;
                    yield return inputs;
                    yield break;
                }
                if (requested == typeof(Interfaces.IWidget)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(JoinCondition)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Links.Condition)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Content node base types yield only the shown collection.
                if (requested == typeof(Nodes.AbstractContentNode)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractDataSet)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractExecuteAction)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractQuery)) {
                    yield return shown;
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractWebContentNode)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.AdvancedQuery)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.Assign)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.Comment)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.DataSet)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // Flow nodes such as End, ErrorHandler, ForEach, If and Switch all yield notShown
                // first, then shown.
                if (requested == typeof(Nodes.End)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.ErrorHandler)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.ExcelToRecordList)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.ForEach)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.If)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.JSONDeserialize)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.JSONSerialize)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // QueueBulkSMS yields only the shown collection, whereas QueueInteractiveSMS just
                // below yields notShown and then shown.
                if (requested == typeof(Nodes.QueueBulkSMS)) {
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.RaiseError)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.RecordListToExcel)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.SimpleQuery)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // SMSDestination is the one type whose result is only the not-shown collection;
                // shown is never yielded for it.
                if (requested == typeof(Nodes.SMSDestination)) {
                    yield return notShown;
                    yield break;
                }
                if (requested == typeof(Nodes.Start)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Nodes.Switch)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(SimpleQueryRecord)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                // The concrete input-parameter base type yields inputs and shown without notShown,
                // whereas the IInputParameter interface branch above also adds notShown at the
                // end.
                if (requested == typeof(Variables.AbstractInputParameter)) {
                    yield return inputs;
                    yield return shown;
                    yield break;
                }
                // Query parameter types yield notShown before shown, matching the other
                // query-related branches such as SimpleQuery and AdvancedQuery.
                if (requested == typeof(Variables.AbstractQueryParameter)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Variables.AdvancedQueryParameter)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }
                if (requested == typeof(Variables.SimpleQueryParameter)) {
                    yield return notShown;
                    yield return shown;
                    yield break;
                }

                // Reached only when the requested type matched none of the exact tests above. Like
                // the rest of the body, the call runs lazily on the caller's first MoveNext, not
                // when the method is invoked. If it returns normally, the iterator finishes and
                // the caller receives an empty sequence.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(requested);
            }
        }
    }
}
