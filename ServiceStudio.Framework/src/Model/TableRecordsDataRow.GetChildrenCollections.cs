/*
 * Lets model-tree code treat a table data row as the parent of its cells. AddCell makes sure the
 * Cells collection is set before adding to it, and RemoveChild removes by position only when the
 * caller names the cells collection by its metadata. GetChildrenCollections and
 * GetReferenceableChildrenCollections tell tree-walking code which of the row's collections to
 * search for a requested type, using exact type matches. Most matches point at Cells. A few also
 * or instead return the extended-properties collection or the metadata collection, and the
 * referenceable variant answers for a narrower set of types.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class TableRecordsDataRow : WebWidgets.AbstractTableRecordsRow, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Web.Widgets.IWebWidget, BridaNia.Model.UI.Web.Widgets.IWebWidgetSignature, BridaNia.Model.UI.Web.Widgets.IRowWidget, BridaNia.Model.UI.Web.Widgets.IRowWidgetSignature, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.ITableRecordsDataRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTableRecordsRow, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractRow, ServiceStudio.Model.Interfaces.IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.HtmlModel.IHtmlElement, ServiceStudio.Model.Interfaces.IObjectWithExtendedProperties, ServiceStudio.Model.Interfaces.IAbstractServerWebWidget, ServiceStudio.Model.Interfaces.IServerWidget, ServiceStudio.Model.Interfaces.IAbstractWebWidget
        {
            // Adds one cell to this row by running Cells through Collections.Initialize and then
            // calling Add on the collection that comes back.
            public void AddCell(TableRecordsDataCell child, bool putAsOnlyChild = false)
            {
                // Cells is passed to Collections.Initialize together with this row and
                // CellsCollectionMetadata, and the returned collection is stored back before the
                // Add. The Add therefore works on whatever Initialize hands back, whether or not
                // Cells was set earlier.
                Cells = Collections.Initialize<WebWidgets.TableRecordsDataCell>(Cells, this, CellsCollectionMetadata, null);
                // The value Cells.Add returns is handed to DebugExtensions.AndCheckResult rather
                // than ignored; AddCell itself reports nothing to its caller.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(Cells.Add(child));
            }
            
            // Removes a child by position from the collection that collectionMetadata names. Only
            // the cells collection is handled in this method: metadata for any other collection,
            // such as the extended properties, leaves Cells unchanged, and so does a row whose
            // Cells is null.
            public void RemoveChild(AbstractObject child, int indexInParent, bool isChildOfSingleChildArgumentList, bool isChildOfMultiChildArgumentList, CollectionMetadata collectionMetadata)
            {
                // Both checks are needed. The null check avoids calling RemoveAt on a collection
                // that was never set. The metadata check stops an index meant for another
                // collection from removing a cell; for example, index 2 with
                // ExtendedPropertiesCollectionMetadata removes nothing here.
                if (Cells != null && collectionMetadata == CellsCollectionMetadata)
                {
                    // The cell is chosen by indexInParent alone, so the caller must pass the
                    // position the child holds in Cells at the moment of the call.
                    Cells.RemoveAt(indexInParent);
                }
            }
            // Tells tree-walking code which of this row's collections may hold children of type
            // Type. The test is exact equality of typeof results, not assignability, so a class
            // derived from a listed class, or an interface not listed, falls through to the final
            // else. Because the method is an iterator, the body runs only when the result is
            // enumerated, and the collections come back in the order they are yielded.
            public IEnumerable<CollectionMetadata> GetChildrenCollections<Type>() where Type : class, global::ServiceStudio.Model.Interfaces.IObject
            {
                // AbstractWidget, like most types in this chain, maps to Cells alone, so a request
                // for it is answered by searching the row's cells.
                if(typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Argument))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ExtendedProperty))
                {
                    // ExtendedProperty yields two collections, the row's own extended properties
                    // first and then Cells. Enumerating GetChildrenCollections<ExtendedProperty>()
                    // therefore gives ExtendedPropertiesCollectionMetadata followed by
                    // CellsCollectionMetadata.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only type in this method that yields three
                    // collections. The metadata collection is read through the
                    // AbstractNonReferenceWidget type rather than from this class, and it comes
                    // before extended properties and Cells.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; 
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // Objects that may contain JavaScript are looked for in extended properties as
                    // well as in cells, in that order.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata, like IReferenceableElement further down, yields
                    // extended properties and then Cells. It does not include the metadata
                    // collection that the IIntermediateObject branch adds.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IRecordListCompositeWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceParametersConsumer))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerPlaceholderWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IServerWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IValidationWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidgetWithVariables))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.AbstractSingleRecordTable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.AbstractSubmitWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.AbstractWebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Button))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.ComboBox))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Container))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.CustomWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.EditRecord))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Image))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.InlineExpression))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Input))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.InputFilename))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Link))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.ListBox))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.ListRecords))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.Placeholder))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.ShowRecord))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.TableRecords))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgets.WebBlockInstance))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    // A type not matched above yields no collections. It is instead handed to
                    // CheckIfTypeIsInTypesForESpaceElementSelector, and because this is an
                    // iterator, that call runs only when enumeration reaches this branch. If the
                    // call returns normally, the caller sees an empty sequence.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
            // Performs the same exact-type lookup as GetChildrenCollections, but for the
            // collections searched for objects that can be referenced. Several types accepted
            // there, such as Argument, Button or ICompositeWidget, have no branch here and reach
            // the final else. Some shared types yield fewer collections here than there.
            public IEnumerable<CollectionMetadata> GetReferenceableChildrenCollections<Type>() where Type : class, global::ServiceStudio.Model.Interfaces.IObject
            {
                if(typeof(Type) == typeof(AbstractWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ExtendedProperty))
                {
                    // For ExtendedProperty only the extended-properties collection is returned and
                    // Cells is not searched, unlike GetChildrenCollections<ExtendedProperty>(),
                    // which returns both.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IAjaxRefreshTarget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject yields the metadata and extended-properties collections,
                    // but not Cells as the matching branch in GetChildrenCollections does.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
                {
                    // Here objects that may contain JavaScript are sought only in extended
                    // properties, without Cells.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata and IReferenceableElement keep both collections, in the
                    // same order as in GetChildrenCollections.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
                {
                    // The name- and reference-related interfaces in this stretch map to Cells,
                    // matching their branches in GetChildrenCollections.
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
                {
                    yield return CellsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
                {
                    yield return CellsCollectionMetadata;
                }
                else
                {
                    // Unlisted types yield nothing after the same
                    // CheckIfTypeIsInTypesForESpaceElementSelector call. For example,
                    // GetReferenceableChildrenCollections<Argument>() enumerates as empty if that
                    // call returns normally.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
