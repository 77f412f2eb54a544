/*
 * Returns, for a type argument, a fixed selection of the SMS screen's collection metadata values
 * as a lazily built sequence. A single generic iterator compares the type argument against lists
 * of types using exact equality. The first matching block yields its picks from nine shared static
 * metadata values, declared on the screen's base classes and on SMSScreen, then stops. A type
 * argument that matches no block reaches a final check call and yields nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using Links = ServiceStudio.Model.Links;
using BridaNia.Internal.Db;
using System.ComponentModel.Design;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.SOAP.Introspection;
using System.Text.Encodings.Web;
using System.Xml.Serialization;
using BridaNia.ServiceStudio.Encryption;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class SMSScreen : AbstractNonQueueSMSContentNode, ISMSDestinationWithUrl, ISMSDestination
        {
            /// <summary>
            /// Because this is an iterator, calling it only creates the enumerator; no comparison
            /// or final check runs until the caller starts enumerating. Inside the method, the name
            /// Type refers to the generic parameter and hides System.Type, so typeof(Type) is the
            /// type argument itself. Matching uses ==, so it is exact: a class that derives from a
            /// listed type, or implements a listed interface, does not match unless it is listed
            /// itself. Such a type gets only the fallback at the end.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataOfType<Type>()
            {
                // AbstractNode and AbstractQueryRecord share this block. Enumerating
                // GetCollectionsMetadataOfType<AbstractNode>() gives Preparation, then
                // ScreenActions, and then the yield break ends the sequence, so no later block is
                // tested.
                if (typeof(Type) == typeof(AbstractNode) || typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Yields four values: LocalVariables, InputParameters, ScreenActions, Preparation.
                // Here ScreenActions comes before Preparation, the reverse of the AbstractNode
                // block, so callers that rely on position see a different order depending on the
                // type argument.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Yields the Widgets value first, then Preparation and ScreenActions.
                // ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget,
                // IWidget and the two record composite widget interfaces get the same three values
                // in the same order from their own blocks.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Starts with the SMSPatterns value, then Preparation and ScreenActions.
                // IInputParametersConsumer, IObjectWithDestinationProperty and
                // IObjectWithTypeConversions return the same three values in this order.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // These seven types share the Preparation-then-ScreenActions pair. Many later
                // blocks return the same two values in the same order, and the chain stops
                // evaluating at the first operand that is true.
                if (typeof(Type) == typeof(Assignment) ||
                    typeof(Type) == typeof(AttributeReference) ||
                    typeof(Type) == typeof(AttributeSort) ||
                    typeof(Type) == typeof(DataSetOperations.AddSource) ||
                    typeof(Type) == typeof(DataSource) ||
                    typeof(Type) == typeof(Filter) ||
                    typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The screen action flow type gets only the ScreenActions value, with no
                // Preparation, unlike the preparation flow type in the block above.
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IAction gets the Preparation-then-ScreenActions pair and nothing else.
                if (typeof(Type) == typeof(IAction))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Same three values in the same order as the AbstractWidget block.
                if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // These two interfaces get ScreenActions before Preparation, the reverse of the
                // IAction block, and no other value.
                if (typeof(Type) == typeof(IDestination) || typeof(Type) == typeof(IDownloadAndOpenTarget))
                {
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // The three widget interfaces listed here share the Widgets, Preparation,
                // ScreenActions triple.
                if (typeof(Type) == typeof(IHtmlElementWidget) ||
                    typeof(Type) == typeof(IIfWidget) ||
                    typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Yields InputParameters, then ScreenActions, then Preparation. IParameter and
                // Variables.AbstractInputParameter return the same three in the same order.
                // LocalVariables is not included, unlike the IObjectWithTypeProperty block.
                if (typeof(Type) == typeof(IInputOrOutputParameter) || typeof(Type) == typeof(IInputParameter))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // The consumer interface also gets the SMSPatterns value, placed first.
                if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The provider interface gets only ScreenActions and Preparation, in that order,
                // without the SMSPatterns value that the consumer interface above receives.
                if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // This is the widest case: it yields nine distinct values, which are all the
                // metadata values referenced anywhere in this method. The content node's Metadata
                // collection, which leads here, appears in no other block.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return AbstractContentNode.MetadataCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return SMSScreen.PermissionsCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield break;
                }
                // Both interfaces get the Preparation-then-ScreenActions pair.
                if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference) || typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Yields LocalVariables, InputParameters, Preparation, ScreenActions.
                // IObjectWithTypeProperty and ITreeElementWithTypeHierarchyRoot return the same
                // four in the same order. IObjectWithDefaultValue, just below, swaps the last two.
                if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Matches the AbstractVariable block value for value and in the same order, with
                // ScreenActions ahead of Preparation.
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Same SMSPatterns, Preparation, ScreenActions triple as the Argument block.
                if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The Preparation-then-ScreenActions pair only.
                if (typeof(Type) == typeof(IObjectWithLicensedCache))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Yields eight values: all those of the IIntermediateObject block except the
                // content node Metadata collection, in a different order. The sequence starts with
                // Links and ends with SMSPatterns and Permissions.
                if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return SMSScreen.PermissionsCollectionMetadata;
                    yield break;
                }
                // Yields five values: the LocalVariables, InputParameters, Preparation,
                // ScreenActions set, with SMSPatterns inserted after InputParameters.
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Same triple as the Argument block, with SMSPatterns first.
                if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Same four values and order as the IObjectWithChangeTracking block.
                if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The Preparation-then-ScreenActions pair only.
                if (typeof(Type) == typeof(IObjectWithWritableLabel))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Yields LocalVariables, InputParameters, Widgets, ScreenActions, Preparation.
                // IReferedByName returns the same five in the same order. IWatchable returns the
                // same five but puts Preparation before ScreenActions.
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Same three values and order as the IInputOrOutputParameter block.
                if (typeof(Type) == typeof(IParameter))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Both record composite widget interfaces get the Widgets, Preparation,
                // ScreenActions triple.
                if (typeof(Type) == typeof(IRecordCompositeWidget) || typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Identical to the IObjectWithWritableName block, including the
                // ScreenActions-before-Preparation order.
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // Yields InputParameters and SMSPatterns ahead of Preparation and ScreenActions,
                // with no LocalVariables value.
                if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The Preparation-then-ScreenActions pair only.
                if (typeof(Type) == typeof(IRefreshQueryTarget))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ISMSDestination is one of the interfaces SMSScreen implements, and it gets
                // ScreenActions alone. ISMSDestinationWithUrl, the other one, matches no block and
                // so reaches the final check.
                if (typeof(Type) == typeof(ISMSDestination))
                {
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Both interfaces get the Preparation-then-ScreenActions pair.
                if (typeof(Type) == typeof(ITableOperation) || typeof(Type) == typeof(ITestableObject))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Same four values and order as the IObjectWithChangeTracking block.
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The Preparation-then-ScreenActions pair only.
                if (typeof(Type) == typeof(ITypeSuggestionsProvider))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Same five values as IObjectWithWritableName, but with Preparation placed before
                // ScreenActions.
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Matching is exact here too: a concrete widget class that implements IWidget does
                // not reach this block unless its own type is listed.
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return AbstractSMSContentNode.WidgetsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Links.Condition resolves through the Links namespace alias in the using
                // directives. Both types get the Preparation-then-ScreenActions pair.
                if (typeof(Type) == typeof(JoinCondition) || typeof(Type) == typeof(Links.Condition))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Links.Navigation is the only type that gets the Links value alone, with neither
                // Preparation nor ScreenActions.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }
                // These twenty-eight node types share the Preparation-then-ScreenActions pair.
                // SMSScreen itself and AbstractNonQueueSMSContentNode are not in this list or in
                // any other block, so they fall through to the final check.
                if (typeof(Type) == typeof(AbstractContentNode) ||
                    typeof(Type) == typeof(AbstractDataSet) ||
                    typeof(Type) == typeof(AbstractExecuteAction) ||
                    typeof(Type) == typeof(AbstractGoToDestinationNode) ||
                    typeof(Type) == typeof(AbstractQuery) ||
                    typeof(Type) == typeof(AbstractSMSContentNode) ||
                    typeof(Type) == typeof(AbstractWebContentNode) ||
                    typeof(Type) == typeof(AbstractWebInteractiveContentNode) ||
                    typeof(Type) == typeof(AdvancedQuery) ||
                    typeof(Type) == typeof(Assign) ||
                    typeof(Type) == typeof(Comment) ||
                    typeof(Type) == typeof(DataSet) ||
                    typeof(Type) == typeof(End) ||
                    typeof(Type) == typeof(ErrorHandler) ||
                    typeof(Type) == typeof(ExcelToRecordList) ||
                    typeof(Type) == typeof(ForEach) ||
                    typeof(Type) == typeof(If) ||
                    typeof(Type) == typeof(JSONDeserialize) ||
                    typeof(Type) == typeof(JSONSerialize) ||
                    typeof(Type) == typeof(QueueBulkSMS) ||
                    typeof(Type) == typeof(QueueInteractiveSMS) ||
                    typeof(Type) == typeof(RaiseError) ||
                    typeof(Type) == typeof(RecordListToExcel) ||
                    typeof(Type) == typeof(SimpleQuery) ||
                    typeof(Type) == typeof(SMSDestination) ||
                    typeof(Type) == typeof(Start) ||
                    typeof(Type) == typeof(Switch) ||
                    typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // SMSPattern gets only the SMSPatterns value.
                if (typeof(Type) == typeof(SMSPattern))
                {
                    yield return AbstractNonQueueSMSContentNode.SMSPatternsCollectionMetadata;
                    yield break;
                }
                // Same InputParameters, ScreenActions, Preparation triple as the IParameter block.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return AbstractSMSContentNode.InputParametersCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield break;
                }
                // The three query parameter types get only the Preparation-then-ScreenActions
                // pair, with no InputParameters value, unlike Variables.AbstractInputParameter
                // above.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter) ||
                    typeof(Type) == typeof(Variables.AdvancedQueryParameter) ||
                    typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return AbstractNonQueueSMSContentNode.PreparationCollectionMetadata;
                    yield return AbstractNonQueueSMSContentNode.ScreenActionsCollectionMetadata;
                    yield break;
                }
                // This line is reached only when no block matched, and only after the caller has
                // started enumerating. The type argument is passed to this check. If the call
                // returns, the iterator ends without yielding anything, so the caller sees an
                // empty sequence, for example for SMSScreen or ISMSDestinationWithUrl.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
