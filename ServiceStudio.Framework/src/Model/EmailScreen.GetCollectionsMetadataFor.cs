/*
 * Maps a model element type T to the collection metadata of an email screen that may hold elements
 * of that type. It does this by testing T against a series of fixed type lists in order. The first
 * match yields its collection entries in a set order and stops. Because GetCollectionsMetadataFor
 * is an iterator, none of these checks run until the caller starts enumerating. A type that
 * matches no list falls through to a final check call, and the sequence then ends empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Drawing;
using System.Collections.Concurrent;

using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using BridaNia.Model.UI;
using BridaNia.Model;
using BridaNia.Model.UI.Web;

namespace ServiceStudio.Model {
    public static partial class Nodes {

        public sealed partial class EmailScreen : AbstractWebContentNode, IEmail, IWebEmail {

            /// <summary>
            /// Matching is exact, because Array.IndexOf compares Type objects with their default
            /// equality. A class derived from a listed type, or one that merely implements a listed
            /// interface, does not match unless it is listed itself. The params array is built anew
            /// on every call.
            /// </summary>
            private static bool IsOneOf(System.Type type, params System.Type[] candidates) {
                // IndexOf returns -1 when the type is absent, so any index of zero or more means
                // found. An empty candidate list always gives false.
                return Array.IndexOf(candidates, type) >= 0;
            }

            /// <summary>
            /// Returns the metadata of the collections of this screen that may hold elements of type T.
            /// </summary>
            internal static IEnumerable<CollectionMetadata> GetCollectionsMetadataFor<T>() {
                // Only the static type argument is used, never the runtime type of an instance.
                // Calling with T as an interface therefore selects that interface's branch, not
                // the branch of a concrete class implementing it.
                var type = typeof(T);

                // Branches are tested top to bottom and the first match wins, so a type added to
                // two lists only ever gets the earlier one's result. This list covers flow nodes,
                // query parts and action-related interfaces, which live only in the preparation.
                // For example, T = Nodes.If yields exactly one entry,
                // PreparationCollectionMetadata.
                if (IsOneOf(type,
                        typeof(AbstractNode), typeof(AbstractQueryRecord), typeof(Assignment), typeof(AttributeReference),
                        typeof(AttributeSort), typeof(DataSetOperations.AddSource), typeof(DataSource), typeof(Filter),
                        typeof(Flows.AbstractPreparationFlow), typeof(Interfaces.IAction), typeof(Interfaces.IDestination),
                        typeof(Interfaces.IDownloadAndOpenTarget), typeof(Interfaces.IInputParametersProvider),
                        typeof(Interfaces.INodeWithFlowInNameUsedInReference), typeof(Interfaces.IObjectWithLicensedCache),
                        typeof(Interfaces.IObjectWithWritableLabel), typeof(Interfaces.IRefreshQueryTarget),
                        typeof(Interfaces.ITableOperation), typeof(Interfaces.ITestableObject),
                        typeof(Interfaces.ITypeSuggestionsProvider), typeof(JoinCondition), typeof(Links.Condition),
                        typeof(Nodes.AbstractContentNode), typeof(Nodes.AbstractDataSet), typeof(Nodes.AbstractExecuteAction),
                        typeof(Nodes.AbstractGoToDestinationNode), typeof(Nodes.AbstractQuery), typeof(Nodes.AbstractSMSContentNode),
                        typeof(Nodes.AbstractWebContentNode), typeof(Nodes.AbstractWebInteractiveContentNode),
                        typeof(Nodes.AdvancedQuery), typeof(Nodes.Assign), typeof(Nodes.Comment), typeof(Nodes.DataSet),
                        typeof(Nodes.End), typeof(Nodes.ErrorHandler), typeof(Nodes.ExcelToRecordList), typeof(Nodes.ForEach),
                        typeof(Nodes.If), typeof(Nodes.JSONDeserialize), typeof(Nodes.JSONSerialize), typeof(Nodes.QueueBulkSMS),
                        typeof(Nodes.QueueInteractiveSMS), typeof(Nodes.RaiseError), typeof(Nodes.RecordListToExcel),
                        typeof(Nodes.SimpleQuery), typeof(Nodes.Start), typeof(Nodes.Switch), typeof(SimpleQueryRecord),
                        typeof(Variables.AbstractQueryParameter), typeof(Variables.AdvancedQueryParameter),
                        typeof(Variables.SimpleQueryParameter))) {
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    // Each yield break ends enumeration right after the branch's entries. Without
                    // it, control would continue into later branches and eventually reach the
                    // final check call.
                    yield break;
                }

                // Style sheet types map only to the style sheet collection, which is declared on
                // AbstractWebContentNode.
                if (IsOneOf(type, typeof(AbstractStyleSheet), typeof(WebStyleSheet))) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield break;
                }

                // Concrete widgets, widget events and widget-facing interfaces map only to the
                // widgets collection. For example, T = WebWidgets.Button yields just
                // WidgetsCollectionMetadata.
                if (IsOneOf(type,
                        typeof(CustomEventHandler), typeof(CustomProperty), typeof(Interfaces.IAjaxRefreshTarget),
                        typeof(Interfaces.ICustomEventsConsumer), typeof(Interfaces.ICustomObject),
                        typeof(Interfaces.IIntermediateObjectWithCommands), typeof(Interfaces.IPlaceholderWidget),
                        typeof(Interfaces.IReferableWidget), typeof(Interfaces.IReferenceParametersConsumer),
                        typeof(Interfaces.IServerPlaceholderWidget), typeof(Interfaces.IServerWebBlockInstanceWidget),
                        typeof(Interfaces.IValidationWidget), typeof(Interfaces.IWebBlockInstanceWidget),
                        typeof(Interfaces.IWidgetWithVariables), typeof(ReferenceParameterArgument),
                        typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent), typeof(WebWidgetEvents.OnNotify),
                        typeof(Interfaces.WebWidgetInterfaces.IAbstractTable), typeof(WebWidgets.AbstractSingleRecordTable),
                        typeof(WebWidgets.AbstractSubmitWidget), typeof(WebWidgets.AbstractWebBlockInstance),
                        typeof(WebWidgets.Button), typeof(WebWidgets.ComboBox), typeof(WebWidgets.Container),
                        typeof(WebWidgets.CustomWidget), typeof(WebWidgets.EditRecord), typeof(WebWidgets.Image),
                        typeof(WebWidgets.InlineExpression), typeof(WebWidgets.Input), typeof(WebWidgets.InputFilename),
                        typeof(WebWidgets.Link), typeof(WebWidgets.ListBox), typeof(WebWidgets.ListRecords),
                        typeof(WebWidgets.Placeholder), typeof(WebWidgets.ShowRecord), typeof(WebWidgets.TableRecords),
                        typeof(WebWidgets.WebBlockInstance))) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                // Navigation links are the only type routed to the links collection alone, which
                // is declared on AbstractNode.
                if (type == typeof(Links.Navigation)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield break;
                }

                // These general widget and argument types can sit both in the widget tree and in
                // the preparation. Widgets is yielded first, then preparation, and callers see
                // entries in exactly this yield order.
                if (IsOneOf(type,
                        typeof(AbstractWidget), typeof(Argument), typeof(Interfaces.ICompositeWidget),
                        typeof(Interfaces.IHtmlElementWidget), typeof(Interfaces.IIfWidget),
                        typeof(Interfaces.IInlineExpressionWidget), typeof(Interfaces.IInputParametersConsumer),
                        typeof(Interfaces.IObjectWithCalculatedName), typeof(Interfaces.IObjectWithTypeConversions),
                        typeof(Interfaces.IRecordCompositeWidget), typeof(Interfaces.IRecordListCompositeWidget),
                        typeof(Interfaces.IWidget))) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // Parameter types yield the input parameters collection before the preparation.
                // For example, T = Variables.AbstractInputParameter gives two entries in that
                // order.
                if (IsOneOf(type,
                        typeof(Interfaces.IInputOrOutputParameter), typeof(Interfaces.IInputParameter),
                        typeof(Interfaces.IParameter), typeof(Variables.AbstractInputParameter))) {
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // Variable-like types add local variables ahead of input parameters and
                // preparation, giving three entries.
                if (IsOneOf(type,
                        typeof(AbstractVariable), typeof(Interfaces.IObjectWithDefaultValue),
                        typeof(Interfaces.ITreeElementWithTypeHierarchyRoot))) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // Naming, typing and watch interfaces span four collections: local variables,
                // widgets, input parameters and preparation, in that order.
                if (IsOneOf(type,
                        typeof(Interfaces.IObjectWithPropertiesReferedByName), typeof(Interfaces.IObjectWithTypeProperty),
                        typeof(Interfaces.IObjectWithWritableName), typeof(Interfaces.IReferedByName),
                        typeof(Interfaces.IWatchable))) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // ExtendedProperty and IObjectThatMayContainJavaScript yield the same two
                // collections but in opposite order. If callers depend on the order, the two
                // branches are not interchangeable.
                if (type == typeof(ExtendedProperty)) {
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                // The widgets collection comes first here, then extended properties.
                if (type == typeof(Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield break;
                }

                // Preparation comes before widgets for objects with a destination property.
                if (type == typeof(Interfaces.IObjectWithDestinationProperty)) {
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                // Change-tracking objects yield five collections. Links, extended properties and
                // metadata are left out.
                if (type == typeof(Interfaces.IObjectWithChangeTracking)) {
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // Yields seven collections: every one named in this method except
                // MetadataCollectionMetadata. Links is listed first.
                if (type == typeof(Interfaces.IObjectWithMetadata)) {
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // Referenceable elements yield four collections, leaving out links, local
                // variables, input parameters and metadata.
                if (type == typeof(Interfaces.IReferenceableElement)) {
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield break;
                }

                // This is the only branch that yields MetadataCollectionMetadata, which is
                // declared on AbstractContentNode. It yields eight entries in total, with metadata
                // first and widgets last.
                if (type == typeof(Interfaces.IIntermediateObject)) {
                    yield return Nodes.AbstractContentNode.MetadataCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.StyleSheetCollectionMetadata;
                    yield return Nodes.EmailScreen.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                    yield return Nodes.AbstractContentNode.LocalVariablesCollectionMetadata;
                    yield return Nodes.EmailScreen.InputParametersCollectionMetadata;
                    yield return Nodes.EmailScreen.PreparationCollectionMetadata;
                    yield return Nodes.AbstractWebContentNode.WidgetsCollectionMetadata;
                    yield break;
                }

                // Reached only by a type that none of the branches above matched. After this call
                // returns, the iterator finishes without yielding, so the caller receives an empty
                // sequence unless the call itself stops enumeration.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(type);
            }
        }
    }
}
