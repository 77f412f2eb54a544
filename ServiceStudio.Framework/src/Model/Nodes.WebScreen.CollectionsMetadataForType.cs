/*
 * Maps a type argument to the ordered set of web screen collection metadata entries that can hold
 * elements of that exact type. The generic iterator tests typeof(Type) against a long chain of
 * type identities. The first match yields a fixed list of the shared static metadata fields and
 * then ends with yield break. Matching uses ==, not assignability, so base classes, interfaces and
 * concrete classes each need their own branch. When nothing matches, control falls through to a
 * check on AbstractObject with the same type, and the sequence ends with no items.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web;
using ServiceStudio.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using BridaNia.Internal.Db;
using ServiceStudio.ExpressionParser;
using BridaNia.Model.Implementation;
using ServiceStudio.PluginAPI.Commands;
using BridaNia.ObjectKeys;
using System.Collections.Immutable;
namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WebScreen : AbstractWebInteractiveContentNode, Interfaces.IWebScreen
        {
            /// <summary>
            /// This is a lazy iterator, so no comparison runs until the caller starts enumerating,
            /// and the closing check runs only when enumeration has passed every branch. The type
            /// parameter is named Type, which hides System.Type inside this body, so typeof(Type)
            /// means the type argument. Each new enumeration of the returned sequence starts the
            /// chain again from the top.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataForType<Type>()
            {
                // The comparison is exact type identity.
                // GetCollectionsMetadataForType<AbstractNode>() lands here, but a class derived
                // from AbstractNode, passed as the type argument, lands here only if it has its
                // own branch below. The first branch whose test is true decides the whole result.
                if (typeof(Type) == typeof(AbstractNode))
                {
                    // Callers see the yields in this order. Here Preparation comes before
                    // ScreenActions, while branches such as IDestination and
                    // IInputParametersProvider list the same two the other way round.
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    // yield break ends the whole sequence. Without it, the remaining tests would
                    // keep running and the closing check at the bottom would also execute for a
                    // type that had already matched.
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // This branch and the WebStyleSheet branch near the end yield
                // StyleSheetCollectionMetadata alone. The other branches that include it also add
                // several more collections.
                if (typeof(Type) == typeof(AbstractStyleSheet))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // Variables get four entries. Enumerating
                // GetCollectionsMetadataForType<AbstractVariable>() gives LocalVariables,
                // InputParameters, ScreenActions and Preparation, a count of 4. Widgets is absent
                // here, although variable-related interfaces below such as IObjectWithTypeProperty
                // and IWatchable include it.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // AbstractWidget gives Widgets, Preparation and ScreenActions. This does not
                // extend to concrete widgets: WebWidgets.Button and the other concrete widget
                // classes share a branch near the end that yields Widgets only.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Argument gets the same three entries, in the same order, as AbstractWidget.
                // ReferenceParameterArgument further down gets Widgets alone.
                if (typeof(Type) == typeof(Argument))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Assignment, AttributeReference and AttributeSort each yield only the two flow
                // collections, Preparation then ScreenActions, and never Widgets.
                if (typeof(Type) == typeof(Assignment))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // CustomEventHandler and CustomProperty yield Widgets alone. A call for either
                // type therefore returns a one-element sequence.
                if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // The nested type DataSetOperations.AddSource is matched exactly as written.
                // DataSource, in the next branch, gives the same two entries.
                if (typeof(Type) == typeof(DataSetOperations.AddSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ExtendedProperty yields ScreenExtendedProperties first, then Widgets.
                // ScreenExtendedPropertiesCollectionMetadata appears in only four other branches:
                // IIntermediateObject, IObjectThatMayContainJavaScript, IObjectWithMetadata and
                // IReferenceableElement.
                if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AbstractPreparationFlow yields both Preparation and ScreenActions. The next two
                // branches, AbstractScreenActionFlow and WebScreenAction, yield ScreenActions
                // only.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Flows.WebScreenAction))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // From here the tested types are interfaces under Interfaces. Because matching is
                // by identity, these branches fire only when the interface itself is the type
                // argument. A concrete node that implements IAction does not reach this branch
                // unless it is passed as IAction.
                if (typeof(Type) == typeof(Interfaces.IAction))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IAjaxRefreshTarget yields Widgets only. The AjaxRefresh node type further down
                // yields ScreenActions only, so the two give disjoint results.
                if (typeof(Type) == typeof(Interfaces.IAjaxRefreshTarget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // ICompositeWidget, IHtmlElementWidget, IIfWidget, IInlineExpressionWidget and
                // IInputParametersConsumer all use the AbstractWidget triple: Widgets,
                // Preparation, ScreenActions.
                if (typeof(Type) == typeof(Interfaces.ICompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ICustomObject))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // IDestination and IDownloadAndOpenTarget put ScreenActions before Preparation.
                // This is the reverse of IAction above, although the set of collections is the
                // same.
                if (typeof(Type) == typeof(Interfaces.IDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IDownloadAndOpenTarget))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // IExecutableWebDestination, its NoOutputs variant and IWebDestination further
                // down yield ScreenActions alone and never include Preparation.
                if (typeof(Type) == typeof(Interfaces.IExecutableWebDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IExecutableWebDestinationWithNoOutputs))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IIfWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IInputOrOutputParameter, IInputParameter and IParameter all give
                // InputParameters, ScreenActions, Preparation in that order. This matches
                // Variables.AbstractInputParameter below, whereas
                // Variables.AbstractOutputParameter gives ScreenActions only.
                if (typeof(Type) == typeof(Interfaces.IInputOrOutputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IInputParametersProvider lists ScreenActions before Preparation and leaves out
                // InputParameters, even though its name mentions input parameters.
                if (typeof(Type) == typeof(Interfaces.IInputParametersProvider))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // This is the widest branch: it yields all eleven metadata fields this method
                // uses, so GetCollectionsMetadataForType<Interfaces.IIntermediateObject>() returns
                // 11 entries, from Metadata through Widgets. It is the only branch that yields
                // MetadataCollectionMetadata.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    yield return MetadataCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // IIntermediateObjectWithCommands gets Widgets alone, not the eleven entries of
                // IIntermediateObject. Identity matching does not relate the two interfaces.
                if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.INodeWithFlowInNameUsedInReference))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectThatMayContainJavaScript gives Widgets, JavaScript and
                // ScreenExtendedProperties. JavaScriptCollectionMetadata otherwise appears only in
                // the wide IIntermediateObject, IObjectWithChangeTracking and IObjectWithMetadata
                // branches.
                if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithCalculatedName))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // This branch yields seven entries. It leaves out Metadata, Permissions, Links and
                // ScreenExtendedProperties, so a change-tracking lookup has a count of 7, against
                // 11 for IIntermediateObject.
                if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithDefaultValue gives the same four entries, in the same order, as
                // AbstractVariable: LocalVariables, InputParameters, ScreenActions, Preparation.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDefaultValue))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // IObjectWithDestinationProperty puts Widgets last, after Preparation and
                // ScreenActions, unlike the widget branches that put Widgets first.
                if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithLicensedCache))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // This branch yields ten entries, every field except MetadataCollectionMetadata,
                // starting with Links. PermissionsCollectionMetadata appears only here and in
                // IIntermediateObject.
                if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    yield return LinksCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return JavaScriptCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PermissionsCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                // The name-related interfaces give five entries each: LocalVariables, Widgets,
                // InputParameters and the two flow collections. IObjectWithWritableName and
                // IReferedByName list ScreenActions before Preparation, while this branch and
                // IObjectWithTypeProperty list Preparation first.
                if (typeof(Type) == typeof(Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithTypeProperty))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IObjectWithWritableLabel gets only the two flow collections, while
                // IObjectWithWritableName just below gets five entries.
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableLabel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IObjectWithWritableName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // IPlaceholderWidget, IServerPlaceholderWidget, IReferableWidget and the web block
                // instance interfaces each return the single Widgets entry.
                if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IRecordListCompositeWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferableWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferedByName))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // IReferenceableElement yields six entries. It includes StyleSheet and
                // ScreenExtendedProperties but, unlike the name-related interfaces, not
                // LocalVariables.
                if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenExtendedPropertiesCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IReferenceParametersConsumer))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // IRefreshQueryTarget gets Preparation and ScreenActions, while the RefreshQuery
                // node type further down gets ScreenActions alone.
                if (typeof(Type) == typeof(Interfaces.IRefreshQueryTarget))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerPlaceholderWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITableOperation))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITestableObject))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ITreeElementWithTypeHierarchyRoot yields the same four collections as
                // AbstractVariable, but with Preparation before ScreenActions.
                if (typeof(Type) == typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.ITypeSuggestionsProvider))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IValidationWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // IWatchable gives five entries: LocalVariables, Widgets, InputParameters,
                // Preparation and ScreenActions. That is the same list, in the same order, as
                // IObjectWithTypeProperty.
                if (typeof(Type) == typeof(Interfaces.IWatchable))
                {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebBlockInstanceWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Interfaces.IWebDestination))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IWidget matches AbstractWidget exactly: Widgets, Preparation, ScreenActions, a
                // count of 3.
                if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // IWidgetWithVariables gets Widgets only. It does not get LocalVariables, despite
                // its name.
                if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(JoinCondition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // Links.Navigation yields LinksCollectionMetadata alone. Links.Condition just
                // above yields Preparation and ScreenActions instead. Outside these, Links appears
                // only in the IIntermediateObject and IObjectWithMetadata branches.
                if (typeof(Type) == typeof(Links.Navigation))
                {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                // Grouped branches join several identity tests with ||, so every type in a group
                // gets the same list. Adding a type to a group gives it exactly this list. Here
                // the abstract content, action, destination and query node types get Preparation
                // then ScreenActions.
                if (typeof(Type) == typeof(AbstractContentNode)
                    || typeof(Type) == typeof(AbstractDataSet)
                    || typeof(Type) == typeof(AbstractExecuteAction)
                    || typeof(Type) == typeof(AbstractGoToDestinationNode)
                    || typeof(Type) == typeof(AbstractQuery)
                    || typeof(Type) == typeof(AbstractSMSContentNode)
                    || typeof(Type) == typeof(AbstractWebContentNode)
                    || typeof(Type) == typeof(AbstractWebInteractiveContentNode)
                    || typeof(Type) == typeof(AdvancedQuery))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AjaxRefresh, RefreshQuery and NRNodes.TriggerEvent yield ScreenActions alone.
                // Most other flow node types below also yield Preparation.
                if (typeof(Type) == typeof(AjaxRefresh))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // These flow node types, from Assign to RecordListToExcel, each give Preparation
                // then ScreenActions. For example, GetCollectionsMetadataForType<ForEach>() has 2
                // entries.
                if (typeof(Type) == typeof(Assign)
                    || typeof(Type) == typeof(Nodes.Comment)
                    || typeof(Type) == typeof(DataSet)
                    || typeof(Type) == typeof(Download)
                    || typeof(Type) == typeof(End)
                    || typeof(Type) == typeof(ErrorHandler)
                    || typeof(Type) == typeof(ExcelToRecordList)
                    || typeof(Type) == typeof(ForEach)
                    || typeof(Type) == typeof(If)
                    || typeof(Type) == typeof(JSONDeserialize)
                    || typeof(Type) == typeof(JSONSerialize)
                    || typeof(Type) == typeof(QueueBulkSMS)
                    || typeof(Type) == typeof(QueueInteractiveSMS)
                    || typeof(Type) == typeof(RaiseError)
                    || typeof(Type) == typeof(RecordListToExcel))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(RefreshQuery))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // SimpleQuery, Start, Switch and the WebDestination class also get the two flow
                // collections. The IWebDestination interface above gets ScreenActions only.
                if (typeof(Type) == typeof(SimpleQuery)
                    || typeof(Type) == typeof(Start)
                    || typeof(Type) == typeof(Switch)
                    || typeof(Type) == typeof(WebDestination))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(NRNodes.TriggerEvent))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // ReferenceParameterArgument gets Widgets alone, while Argument near the top gets
                // three entries.
                if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // AbstractInputParameter gets InputParameters first, then the two flow
                // collections. AbstractOutputParameter, next, gets only ScreenActions.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return InputParametersCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
                {
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                // The abstract query parameter type and its advanced and simple forms are each
                // listed explicitly, because identity matching would not carry the abstract type's
                // result over to the other two.
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)
                    || typeof(Type) == typeof(Variables.AdvancedQueryParameter)
                    || typeof(Type) == typeof(Variables.SimpleQueryParameter))
                {
                    yield return PreparationCollectionMetadata;
                    yield return ScreenActionsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebStyleSheet))
                {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // Concrete widget types, widget event types and IAbstractTable each yield Widgets
                // alone. The abstract and interface widget branches above also add Preparation and
                // ScreenActions. So GetCollectionsMetadataForType<WebWidgets.Button>() has one
                // entry, while GetCollectionsMetadataForType<Interfaces.IWidget>() has three.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)
                    || typeof(Type) == typeof(WebWidgetEvents.OnNotify)
                    || typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable)
                    || typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)
                    || typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)
                    || typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)
                    || typeof(Type) == typeof(WebWidgets.Button)
                    || typeof(Type) == typeof(WebWidgets.ComboBox)
                    || typeof(Type) == typeof(WebWidgets.Container)
                    || typeof(Type) == typeof(WebWidgets.CustomWidget)
                    || typeof(Type) == typeof(WebWidgets.EditRecord)
                    || typeof(Type) == typeof(WebWidgets.Image)
                    || typeof(Type) == typeof(WebWidgets.InlineExpression)
                    || typeof(Type) == typeof(WebWidgets.Input)
                    || typeof(Type) == typeof(WebWidgets.InputFilename)
                    || typeof(Type) == typeof(WebWidgets.Link)
                    || typeof(Type) == typeof(WebWidgets.ListBox)
                    || typeof(Type) == typeof(WebWidgets.ListRecords)
                    || typeof(Type) == typeof(WebWidgets.Placeholder)
                    || typeof(Type) == typeof(WebWidgets.ShowRecord)
                    || typeof(Type) == typeof(WebWidgets.TableRecords)
                    || typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // This line runs only when no branch matched, and it receives the type argument as
                // a Type object. If it returns, the enumeration ends with no items, so an unlisted
                // type gives an empty sequence, not null. If it throws, the exception surfaces
                // from MoveNext on the caller's enumerator, not from the original call.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
