/*
 * Describes the child collections of the ListRecords widget: which ones exist, which child kinds
 * each accepts, and which ones can hold objects of a given type. Two lookups keyed on a type
 * parameter map a requested child type to collection metadata. One covers children anywhere below
 * the widget; the other covers only direct children. ChildWidgets and ExtendedProperties live in
 * fields whose private setters notify the undo layer before a swap, while the four expression
 * properties are wrapped as sequences when asked for. AcceptsKindInCollection and
 * TryGetChildCollection dispatch on the same collection indexes, and MergeSequencesOrder reorders
 * both sequences to match a foreign ListRecords.
 */
namespace ServiceStudio.Model {

    public static partial class WebWidgets {
            public sealed partial class ListRecords : WebWidgets.AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IListRecordsWidget, BridaNia.Model.UI.Web.Widgets.IListRecordsWidgetSignature, ServiceStudio.Model.Interfaces.ITopLevelWebWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.ILegacyWidgetWithFormatting, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IRecordListCompositeWidget, ServiceStudio.Model.Interfaces.ICompositeWidget, ServiceStudio.Model.Interfaces.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithDataSource, ServiceStudio.PluginAPI.Model.UI.IWidgetWithIterator, ServiceStudio.Model.Interfaces.IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IListRecords, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithTypeDependentOnRecordDefinition, ServiceStudio.Model.Interfaces.IReferedInScope, ServiceStudio.Model.Interfaces.IReferedByName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IReferer, ServiceStudio.PluginAPI.Model.UI.IBuiltinWidget, ServiceStudio.PluginAPI.Model.IReferenceableObject, ServiceStudio.PluginAPI.Model.IModelObjectWithName, ServiceStudio.PluginAPI.Descriptors.Builtin.IWidgetWithReplaceableDataDescriptor {
                // Backing store for ChildWidgets. It starts as an empty sequence rather than null,
                // so a new widget reports an empty collection. TryGetChildCollection returns this
                // field directly, bypassing the property.
                private ISSSequence<AbstractTopLevelWidget> _childWidgets = Collections.EmptySequence<AbstractTopLevelWidget>();
                // Backing store for ExtendedProperties. Like the child widgets field, it starts as
                // an empty sequence and is returned directly by TryGetChildCollection.
                private ISSSequence<ExtendedProperty> _extendedProperties = Collections.EmptySequence<ExtendedProperty>();

                // Compile-time alias of the shared ExtendedProperties index. Because it is const,
                // it can serve as a case label in the switch statements of AcceptsKindInCollection
                // and TryGetChildCollection. It is also passed to SkipProperty during merges.
                private const BridaNia.Model.Implementation.CollectionIndex ExtendedPropertiesCollectionIndexValue = BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties;
                // Compile-time alias of the ChildWidgets index, used the same way as the extended
                // properties constant: as a switch case label and as the key checked by
                // SkipProperty in MergeSequencesOrder.
                private const BridaNia.Model.Implementation.CollectionIndex ChildWidgetsCollectionIndexValue = BridaNia.Model.Implementation.CollectionIndex.ChildWidgets;

                // Yields the metadata of every collection of this widget where an object of type
                // Type may appear at any depth, including under nested child widgets. The test is
                // exact type identity against a fixed table, so a type that only derives from a
                // listed type gets no match. Because this is an iterator, nothing runs until
                // enumeration starts. For example, asking for Button yields ChildWidgets alone.
                // Asking for ExtendedProperty yields ExtendedProperties and then ChildWidgets,
                // since nested widgets can carry their own extended properties.
                [System.Diagnostics.DebuggerNonUserCode]
                public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                    // Inside this method, Type is the generic parameter, not System.Type, so
                    // typeof(Type) is the type the caller asked about. Each branch yields its
                    // collections and then stops with yield break, so at most one branch
                    // contributes.
                    if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Argument)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.CustomEventHandler)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.CustomProperty)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty)) {
                        // ExtendedProperty is the one widget-independent type found both in this
                        // widget's own collection and beneath its child widgets. That is why both
                        // collections are listed, with the own collection first.
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                        // IIntermediateObject is the only type that also reaches the Metadata
                        // collection inherited from AbstractNonReferenceWidget. It is matched in
                        // three collections: Metadata, ExtendedProperties and ChildWidgets, in
                        // that order.
                        yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                        // The yield order differs between branches: here ChildWidgets comes before
                        // ExtendedProperties, while the ExtendedProperty branch has the reverse
                        // order. Callers get the collections in exactly the order written.
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeConversions)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.ReferenceParameterArgument)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgetEvents.OnNotify)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSubmitWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Button)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ComboBox)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Container)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.EditRecord)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Image)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InlineExpression)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Input)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Link)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListBox)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListRecords)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Placeholder)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ShowRecord)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.TableRecords)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    // Reached only when no branch matched, so the sequence is empty. Because the
                    // method is lazy, this check runs on the first MoveNext of the enumerator, not
                    // when the method is called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
        
                // Same contract as the indirect lookup, restricted to collections that hold
                // objects of type Type as immediate children. It compares types by exact identity
                // and runs lazily. Comparing the two tables: ExtendedProperty maps only to
                // ExtendedProperties here, and IIntermediateObject maps to Metadata and
                // ExtendedProperties without ChildWidgets. Types reachable only through nested
                // widgets, such as Argument or OnNotify, have no branch and fall through to the
                // final check.
                [System.Diagnostics.DebuggerNonUserCode]
                public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                    // Any widget type, abstract or concrete, that can be a direct child is found
                    // only in ChildWidgets. That collection accepts AbstractTopLevelWidget kinds,
                    // per AcceptsKindInCollection.
                    if (typeof(Type) == typeof(global::ServiceStudio.Model.AbstractWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.ExtendedProperty)) {
                        // Only the widget's own ExtendedProperties collection is listed here.
                        // Extended properties attached to child widgets are not immediate children
                        // of this widget.
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IAjaxRefreshTarget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomEventsConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.ICustomObject)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IHtmlElementWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIfWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInlineExpressionWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IInputParametersConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                        // Unlike the indirect table, ChildWidgets is absent here. Intermediate
                        // objects sit directly only in the Metadata and ExtendedProperties
                        // collections, in that order.
                        yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript)) {
                        // Both collections can directly hold objects that may contain JavaScript:
                        // child widgets themselves and extended properties. The order matches the
                        // indirect table, with ChildWidgets first.
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithCalculatedName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithChangeTracking)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithMetadata)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithTypeProperty)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IObjectWithWritableName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IPlaceholderWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordCompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IRecordListCompositeWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferableWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferedByName)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceableElement)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IReferenceParametersConsumer)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerPlaceholderWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IValidationWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWatchable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.IWidgetWithVariables)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSingleRecordTable)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractSubmitWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.AbstractWebBlockInstance)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Button)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ComboBox)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Container)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.CustomWidget)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.EditRecord)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Image)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InlineExpression)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Input)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.InputFilename)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Link)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListBox)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ListRecords)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.Placeholder)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.ShowRecord)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.TableRecords)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    } else if (typeof(Type) == typeof(global::ServiceStudio.Model.WebWidgets.WebBlockInstance)) {
                        yield return ChildWidgetsCollectionMetadata;
                        yield break;
                    }
                    // Fallback for unmatched types, identical to the indirect lookup. It runs
                    // lazily, after an empty enumeration.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
        
                // The ordered top-level widgets nested inside this list. Reads return the backing
                // field as is. Replacing the whole sequence is only possible from inside the
                // class, through the private setter.
                public ISSSequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget> ChildWidgets {
                    get {
                        return _childWidgets;
                    }
                    private set {
                        // The identity check means reassigning the same sequence instance does
                        // nothing and records nothing. A different instance, even with equal
                        // contents, always counts as a change.
                        if (!object.ReferenceEquals(this._childWidgets, value)) {
                            // Runs before the field is overwritten, so anything that reads through
                            // the supplied getter delegate still sees the old sequence. Swapping
                            // these two lines would let the undo layer capture the new value
                            // instead.
                            ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.WebWidgets.ListRecords, ISSSequence<ServiceStudio.Model.WebWidgets.AbstractTopLevelWidget>>(this, _childWidgetsGetter, _childWidgetsSetter);
                            this._childWidgets = value;
                        }
                    }
                }
        
                // The extended properties attached to this widget. This property has the same read
                // and replace rules as ChildWidgets: a public getter over the field and a private
                // setter that notifies the undo layer.
                public ISSSequence<ServiceStudio.Model.ExtendedProperty> ExtendedProperties {
                    get {
                        return _extendedProperties;
                    }
                    private set {
                        // Same identity rule as the ChildWidgets setter: assigning the current
                        // instance is a no-op, while any other instance triggers the undo
                        // notification and then the assignment.
                        if (!object.ReferenceEquals(this._extendedProperties, value)) {
                            // Called with the old value still in place, so the undo operation is
                            // registered against the value being replaced.
                            ServiceStudio.Undo.Operations.CreateChangeField<global::ServiceStudio.Model.WebWidgets.ListRecords, ISSSequence<ServiceStudio.Model.ExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
                            this._extendedProperties = value;
                        }
                    }
                }
        
                // Aligns the element order of both local sequences with those of the matched
                // foreign widget during a merge. The base class handles its own collections first,
                // then ChildWidgets and ExtendedProperties are processed independently. A change
                // notification is raised only for a collection whose order actually changed.
                internal override void MergeSequencesOrder() {
                    // Inherited collections are merged first, so this override only deals with the
                    // two sequences declared here.
                    base.MergeSequencesOrder();
                    // The matched foreign object is cast directly. If the match is not a
                    // ListRecords, the cast throws an InvalidCastException before any sequence is
                    // touched.
                    global::ServiceStudio.Model.WebWidgets.ListRecords that = (global::ServiceStudio.Model.WebWidgets.ListRecords) Match.ForeignObject;
                    // Each collection can be excluded from the merge on its own, keyed by its
                    // collection index. A skipped ChildWidgets does not prevent the
                    // ExtendedProperties merge below.
                    if (!ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, ChildWidgetsCollectionIndexValue)) {
                        // The null check and the boolean result both short-circuit: no
                        // notification is raised when the local sequence is null or when
                        // MergeOrderWith reports that nothing moved.
                        if (ChildWidgets != null && SSCollectionsExtensions.MergeOrderWith(ChildWidgets, that.ChildWidgets)) {
                            // Reported as ChildMoved because the merge only reorders existing
                            // elements and does not add or remove any.
                            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                        }
                    }
                    // The extended properties are checked against their own skip flag, separate
                    // from the child widgets decision above.
                    if (!ServiceStudio.Merge.MergeExtensions.SkipProperty(Match, ExtendedPropertiesCollectionIndexValue)) {
                        // Uses the same pattern as the child widgets merge: reordering happens
                        // only on a non-null local sequence, and the result decides whether
                        // listeners are told.
                        if (this.ExtendedProperties != null && SSCollectionsExtensions.MergeOrderWith(this.ExtendedProperties, that.ExtendedProperties)) {
                            OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
                        }
                    }
                }
        
                // Lists all eight collections of this widget, in a fixed order. It starts with the
                // inherited text resources, then the two sequences declared here and the inherited
                // Metadata collection, and ends with the four expression-backed ones. The same
                // four expression collections are answered by the descriptor checks in
                // AcceptsKindInCollection and TryGetChildCollection.
                public sealed override System.Collections.Generic.IEnumerable<ServiceStudio.Model.CollectionMetadata> ChildCollections {
                    get {
                        // The text resources collection comes from AbstractObject and is listed
                        // first, ahead of this widget's own collections.
                        yield return AbstractObject.TextResourcesCollectionMetadata;
                        yield return ChildWidgetsCollectionMetadata;
                        yield return ExtendedPropertiesCollectionMetadata;
                        yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                        // These four entries back single expression properties, not real
                        // sequences. TryGetChildCollection wraps each expression into a sequence
                        // on demand.
                        yield return SourceRecordListCollectionMetadata;
                        yield return EmptyMessageCollectionMetadata;
                        yield return LineCountCollectionMetadata;
                        yield return StartIndexCollectionMetadata;
                    }
                }
        
                // Decides whether a child of the given kind may be placed in the given collection.
                // Every accepting path also requires the kind's own IsAllowedIn check against this
                // widget, so a matching kind can still be refused. Indexes not handled here go to
                // the base class.
                public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                    switch (collectionIndex) {
                        case ExtendedPropertiesCollectionIndexValue: {
                            // Reference equality against the single ExtendedProperty kind instance
                            // means only that exact kind is accepted. Any other kind object, even
                            // a derived one, is rejected.
                            return object.ReferenceEquals(childKind, AbstractExtendedPropertyKind<ServiceStudio.Model.ExtendedProperty.Kind>.Instance) && childKind.IsAllowedIn(this);
                        }
                        case ChildWidgetsCollectionIndexValue: {
                            // Unlike the extended properties case, this is a type test. Any kind
                            // deriving from AbstractTopLevelWidgetKind passes it, subject to
                            // IsAllowedIn.
                            return (childKind is ServiceStudio.Model.WebWidgets.AbstractTopLevelWidgetKind) && childKind.IsAllowedIn(this);
                        }
                    }
                    // The expression collections are identified by their property descriptors'
                    // indexes. Each one accepts any AbstractExpressionKind, so the four checks
                    // below share the same rule.
                    if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                        return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                    }
                    if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex) {
                        return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                    }
                    if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                        return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                    }
                    if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                        return (childKind is ServiceStudio.Expressions.AbstractExpressionKind) && childKind.IsAllowedIn(this);
                    }
                    // Any other index, such as text resources or Metadata, is decided by the base
                    // class.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
                
                // Maps a collection index to the collection object itself. The two sequences come
                // straight from their fields, while the four expression properties are converted
                // to sequences when asked for. skipUnloadedObjects plays no part in the cases
                // handled here and is only passed on to the base call.
                protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                    switch (collectionIndex) {
                        case ExtendedPropertiesCollectionIndexValue: {
                            // The field is returned rather than the property, so this path has the
                            // same result as the getter but skips the property call.
                            return this._extendedProperties;
                        }
                        case ChildWidgetsCollectionIndexValue: {
                            return this._childWidgets;
                        }
                    }
                    if (collectionIndex == SourceRecordListPropertyDescriptor.CollectionIndex) {
                        // The single SourceRecordList expression is turned into a sequence by
                        // ToSSSequence. The same happens for EmptyMessage, LineCount and
                        // StartIndex below, matching the descriptor indexes checked in
                        // AcceptsKindInCollection.
                        return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.SourceRecordList);
                    }
                    if (collectionIndex == EmptyMessagePropertyDescriptor.CollectionIndex) {
                        return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.EmptyMessage);
                    }
                    if (collectionIndex == LineCountPropertyDescriptor.CollectionIndex) {
                        return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.LineCount);
                    }
                    if (collectionIndex == StartIndexPropertyDescriptor.CollectionIndex) {
                        return Collections.ToSSSequence<ServiceStudio.Expressions.AbstractExpression>(this.StartIndex);
                    }
                    // Indexes not recognised here, including text resources and Metadata, are
                    // looked up by the base class, which also receives the skipUnloadedObjects
                    // flag unchanged.
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
        }
}
