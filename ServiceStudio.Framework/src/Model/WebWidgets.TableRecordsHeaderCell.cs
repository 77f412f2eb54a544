/*
 * Lists, for a requested element type, which collections under a table-records header cell can
 * hold objects of that type. GetCollections<Type> checks the type argument against a fixed chain
 * of types. For each match it yields static metadata objects, taken from AbstractCell and
 * AbstractNonReferenceWidget, that describe the child-widget, extended-property and metadata
 * collections. Any type not in the chain is handed to a check on AbstractObject. The method is an
 * iterator, so none of this work runs until the caller starts enumerating the returned sequence.
 */
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using System.Collections.Generic;

namespace ServiceStudio.Model {
    public static partial class WebWidgets {
        #region Table Records Header Cell
        public sealed partial class TableRecordsHeaderCell
                : AbstractTableRecordsCell, ITableRecordsHeaderCell
        {
            /// <summary>
            /// Matching uses exact Type equality, not assignability. A subclass or an implementing
            /// type that is not listed takes the final else branch even when its base type or
            /// interface is listed. That is why both interfaces and concrete classes appear
            /// separately, for example IAbstractTable and TableRecords, or IWidget and Button. Most
            /// branches yield a single item. For example, enumerating
            /// GetCollections&lt;Button&gt;() produces exactly one element,
            /// ChildWidgetsCollectionMetadata, and then ends. Each call returns a fresh lazy
            /// sequence, so enumerating it twice runs the type checks twice.
            /// </summary>
            protected override IEnumerable<CollectionMetadata> GetCollections<Type>() {
                // The first match wins and ends the method. Because no listed type appears twice,
                // the order of the branches does not change any result; only the order of yields
                // inside a branch does.
                if(typeof(Type) == typeof(AbstractWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Argument)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomEventHandler)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomProperty)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ExtendedProperty)) {
                    // ExtendedProperty is one of the few branches with two collections. The cell's
                    // extended-properties collection is yielded before its child widgets, so a
                    // caller that stops at the first hit sees the cell's own entries first.
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IAjaxRefreshTarget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICompositeWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICustomEventsConsumer)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICustomObject)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IHtmlElementWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIfWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IInlineExpressionWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IInputParametersConsumer)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIntermediateObject)) {
                    // IIntermediateObject is the only branch that yields three items, and the only
                    // one that includes MetadataCollectionMetadata. That metadata is declared on
                    // AbstractNonReferenceWidget rather than AbstractCell. Enumeration order here
                    // is metadata, then extended properties, then child widgets.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIntermediateObjectWithCommands)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectThatMayContainJavaScript)) {
                    // The same two collections as the ExtendedProperty branch, but in the reverse
                    // order: child widgets come before extended properties. Callers that depend on
                    // order receive different sequences for the two types.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithCalculatedName)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithChangeTracking)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithDestinationProperty)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata)) {
                    // IObjectWithMetadata yields child widgets and extended properties but not
                    // MetadataCollectionMetadata, which is yielded only for IIntermediateObject.
                    // Adding it here would change what callers find for this type.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithTypeConversions)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithTypeProperty)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithWritableName)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IPlaceholderWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IRecordCompositeWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IRecordListCompositeWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferableWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferedByName)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferenceableElement)) {
                    // IReferenceableElement also yields two collections, child widgets first and
                    // then extended properties, matching the order used for IObjectWithMetadata.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return AbstractCell.ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferenceParametersConsumer)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IServerPlaceholderWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IServerWebBlockInstanceWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IValidationWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWatchable)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWidget)) {
                    // Only a request made with IWidget itself as the type argument reaches this
                    // branch. A concrete widget class that implements IWidget is matched by its
                    // own branch or, if it is not listed, falls to the else branch.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWidgetWithVariables)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ReferenceParameterArgument)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.OnNotify)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IAbstractTable)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractSingleRecordTable)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractSubmitWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractWebBlockInstance)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Button)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ComboBox)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Container)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomWidget)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(EditRecord)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Image)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(InlineExpression)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Input)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(InputFilename)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Link)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ListBox)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ListRecords)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Placeholder)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ShowRecord)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(TableRecords)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebBlockInstance)) {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else {
                    // Nothing is yielded here, so for an unlisted type the sequence ends empty
                    // once the check returns. The check receives the Type object of the type
                    // argument. It runs only when enumeration begins, not at the call to
                    // GetCollections. Any effect it has therefore appears at the caller's first
                    // MoveNext, for example inside a foreach.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
        #endregion
    }
}
