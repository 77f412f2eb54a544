/*
 * Answers, for one generic type argument, which of this node's child collections may hold objects
 * of exactly that type, by yielding their collection metadata. The method is a lazy iterator: none
 * of its body runs until a caller enumerates the result, and each new enumeration runs the checks
 * again from the top. The checks compare the type argument against a fixed list of types and
 * interfaces in turn, and the first one that matches yields one or more metadata values, always in
 * a fixed order, then stops. When no listed type matches, the method calls a shared static check
 * on the type and then ends, so the caller gets an empty sequence.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model.UI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class EmailScreen : Nodes.AbstractWebContentNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.UI.IUIFlowNode, BridaNia.Model.UI.IUIFlowNodeSignature, BridaNia.Model.UI.IEmail, BridaNia.Model.UI.Web.IWebFlowNode, BridaNia.Model.UI.Web.IWebFlowNodeSignature, BridaNia.Model.UI.Web.IWebEmail, ServiceStudio.Model.Interfaces.IWebWidgetOwner, ServiceStudio.Model.Interfaces.IWidgetOwner, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObjectWithWebStyleSheet, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.IInputParametersProvider, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithPreparation, ServiceStudio.Model.Interfaces.IBreakpointable, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IObjectWithDescription {
            // The debugger attribute makes the debugger step over this method. The generic
            // parameter is named Type, so inside this method the bare name Type means the type
            // argument, not System.Type, even though System is imported. Writing typeof(Type)
            // therefore gives the runtime type of the argument. Any new code here that needs
            // System.Type must spell out its full name. The sealed override keeps this answer
            // fixed for EmailScreen. The method yields only the eight metadata values seen below,
            // and one enumeration ends after the first matching branch.
            [global::System.Diagnostics.DebuggerNonUserCode]
            public sealed override System.Collections.Generic.IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                // Each test is an exact identity check on the type argument, not an assignability
                // test. A subclass of a listed class, or a class that implements a listed
                // interface, does not match that entry; it matches only if it has its own entry
                // further down. For example, Nodes.If matches its own entry below, not this
                // AbstractNode one. Because a type equals only itself, at most one branch can
                // match, so the order of the branches does not change the result.
                if (typeof(Type) == typeof(AbstractNode)) {
                    // Flow-node types, the abstract node included, are expected only under the
                    // preparation collection. A caller asking for AbstractNode gets a single item:
                    // the preparation metadata.
                    yield return PreparationCollectionMetadata;
                    // Every branch ends with yield break, so a match never falls through to later
                    // checks or to the final type check. Without it, the enumeration would go on
                    // testing the remaining types, and for an unmatched type would reach the
                    // fallback call after yielding.
                    yield break;
                }
                if (typeof(Type) == typeof(AbstractQueryRecord)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Style sheets map only to the style sheet collection, here and in the
                // WebStyleSheet entry near the end. A query for AbstractStyleSheet yields exactly
                // one item.
                if (typeof(Type) == typeof(AbstractStyleSheet)) {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // Variables can sit in three places, yielded in this order: local variables, input
                // parameters, then preparation. Tracing
                // GetCollectionsThatMayHaveChildrenOfType<AbstractVariable>() gives
                // LocalVariables, InputParameters, Preparation, and then the enumeration ends.
                // Callers that take only the first item get the local variables collection.
                if (typeof(Type) == typeof(AbstractVariable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Widgets belong to the widget tree, and also under preparation, so both are
                // reported with widgets first. Argument, ICompositeWidget, IWidget and several
                // other widget-related interfaces below give the same two-item answer in the same
                // order.
                if (typeof(Type) == typeof(AbstractWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Argument)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Assignment)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeReference)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(AttributeSort)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Custom event handlers and custom properties are reported only under the widget
                // collection, not under preparation. This differs from AbstractWidget just above,
                // which also yields preparation.
                if (typeof(Type) == typeof(CustomEventHandler)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(CustomProperty)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Data set operation sources, data sources, filters, assignments, attribute
                // references and sorts all map only to preparation. Each of these queries yields a
                // single item.
                if (typeof(Type) == typeof(DataSetOperations.AddSource)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(DataSource)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Extended properties are reported in their own collection first and then under
                // widgets. A query for ExtendedProperty yields two items: ExtendedProperties, then
                // Widgets.
                if (typeof(Type) == typeof(ExtendedProperty)) {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Filter)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Preparation flows and the action interface next are found only through the
                // preparation collection.
                if (typeof(Type) == typeof(Flows.AbstractPreparationFlow)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Interfaces are matched by identity too: this entry fires only when the type
                // argument is the IAction interface itself. It does not fire for a concrete action
                // type that implements IAction.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAction)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The refresh-target interface for Ajax maps only to widgets, while the
                // refresh-query target further down maps only to preparation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Composite widgets yield widgets and then preparation. The HTML element, if and
                // inline-expression widget interfaces that follow give the same two items in the
                // same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDestination)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IDownloadAndOpenTarget)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Parameter interfaces (input-or-output, input, and the plain IParameter further
                // down) yield input parameters and then preparation. AbstractInputParameter near
                // the end gives the same answer.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // A consumer of input parameters is reported under widgets and preparation. The
                // provider interface right after it is reported only under preparation.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The widest answer in the method. A query for IIntermediateObject yields eight
                // items, each of the eight metadata values used anywhere in this method, in this
                // order: Metadata, StyleSheet, ExtendedProperties, Links, LocalVariables,
                // InputParameters, Preparation, Widgets. This is the only branch that yields
                // MetadataCollectionMetadata.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return MetadataCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Despite the related name, the commands variant of the intermediate-object
                // interface yields only widgets, a single item.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.INodeWithFlowInNameUsedInReference)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The JavaScript interface puts widgets before extended properties. The
                // ExtendedProperty entry above uses the reverse order, so callers should not
                // assume a shared ordering across branches.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                    yield return WidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Change-tracked objects can sit in five collections, yielded as LocalVariables,
                // StyleSheet, Widgets, InputParameters, Preparation. Links, Metadata and
                // ExtendedProperties are left out of this answer.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Objects with default values map to the same three collections as
                // AbstractVariable, in the same order.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Here preparation comes before widgets, the reverse of the widget-oriented
                // entries such as AbstractWidget.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                    yield return PreparationCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithLicensedCache)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The metadata interface yields seven items, starting with Links and ending with
                // Preparation. It leaves out MetadataCollectionMetadata, which only the
                // intermediate-object entry yields.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                    yield return LinksCollectionMetadata;
                    yield return LocalVariablesCollectionMetadata;
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Several name, type and watch interfaces share this four-item answer:
                // LocalVariables, Widgets, InputParameters, Preparation. The writable-name,
                // type-property, referred-by-name and watchable entries below repeat it exactly.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // A writable label maps only to preparation, while a writable name a few entries
                // down maps to four collections.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableLabel)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Placeholder and block-instance widget interfaces, together with validation and
                // reference-parameter consumers, map only to widgets.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Referenceable elements yield StyleSheet, Widgets, ExtendedProperties,
                // Preparation, which is four items and no local variables.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                    yield return StyleSheetCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRefreshQueryTarget)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITableOperation)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITestableObject)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The type-hierarchy tree element interface gives the same three-item answer as
                // AbstractVariable.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITypeSuggestionsProvider)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable)) {
                    yield return LocalVariablesCollectionMetadata;
                    yield return WidgetsCollectionMetadata;
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // Join conditions and link conditions map only to preparation.
                if (typeof(Type) == typeof(JoinCondition)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Links.Condition)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Navigation links are the only single-item answer that names the links
                // collection. A query for Links.Navigation yields just LinksCollectionMetadata.
                if (typeof(Type) == typeof(Links.Navigation)) {
                    yield return LinksCollectionMetadata;
                    yield break;
                }
                // From here the concrete and abstract flow-node classes, including content, query,
                // data set, control-flow, serialization, spreadsheet and SMS nodes, each map only
                // to preparation. For example, a query for Nodes.ForEach yields one item, the
                // preparation metadata, and then ends.
                if (typeof(Type) == typeof(Nodes.AbstractContentNode)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractDataSet)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractExecuteAction)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractGoToDestinationNode)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractQuery)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractSMSContentNode)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // The entry for AbstractWebContentNode, this class's own base, also yields only
                // preparation, so such nodes are expected inside preparation and not in the widget
                // tree.
                if (typeof(Type) == typeof(Nodes.AbstractWebContentNode)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AbstractWebInteractiveContentNode)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.AdvancedQuery)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Assign)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Comment)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.DataSet)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.End)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ErrorHandler)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ExcelToRecordList)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.ForEach)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.If)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONDeserialize)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.JSONSerialize)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueBulkSMS)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.QueueInteractiveSMS)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RaiseError)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.RecordListToExcel)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.SimpleQuery)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Start)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Nodes.Switch)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Reference parameter arguments are reported only under widgets. Simple query
                // records just after map only to preparation.
                if (typeof(Type) == typeof(ReferenceParameterArgument)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(SimpleQueryRecord)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Input parameter classes yield both collections, but the query parameter classes
                // that follow yield only preparation.
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) {
                    yield return InputParametersCollectionMetadata;
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AbstractQueryParameter)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.AdvancedQueryParameter)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(Variables.SimpleQueryParameter)) {
                    yield return PreparationCollectionMetadata;
                    yield break;
                }
                // Web style sheets match the AbstractStyleSheet entry's answer: only the style
                // sheet collection.
                if (typeof(Type) == typeof(WebStyleSheet)) {
                    yield return StyleSheetCollectionMetadata;
                    yield break;
                }
                // Submit click and notify events, and the web widget classes from the table
                // interface through WebBlockInstance, each map only to widgets. A query for
                // WebWidgets.Button yields one item, WidgetsCollectionMetadata, and stops.
                if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgetEvents.OnNotify)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // The table entry names an interface from the web widget interfaces namespace, so
                // it matches only that interface type, not the table widget classes listed after
                // it.
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Button)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ComboBox)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Container)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.CustomWidget)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.EditRecord)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Image)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InlineExpression)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Input)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.InputFilename)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Link)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListBox)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ListRecords)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.Placeholder)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.ShowRecord)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.TableRecords)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(WebWidgets.WebBlockInstance)) {
                    yield return WidgetsCollectionMetadata;
                    yield break;
                }
                // This line runs only when none of the comparisons above matched, and only once
                // the caller enumerates that far, because the method is lazy. The unmatched type
                // is passed to a shared static check on AbstractObject. If that call returns, the
                // iterator ends without yielding, so the caller sees an empty sequence. A type
                // that needs collections reported must therefore get its own entry above this
                // line.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
    }
}
