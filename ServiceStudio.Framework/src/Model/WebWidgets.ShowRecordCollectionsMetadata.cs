/*
 * Reports, for a requested element type, which of ShowRecord's collection metadata descriptors
 * apply to it. GetCollectionsMetadata<Type> and GetChildCollectionsMetadata<Type> each compare the
 * type argument against a fixed list of types and yield zero to three descriptors, drawn from
 * ShowRecord.RowsCollectionMetadata, AbstractTable.ExtendedPropertiesCollectionMetadata and
 * AbstractNonReferenceWidget.MetadataCollectionMetadata. The child variant has a shorter list and,
 * for some types, yields a different set than the first method. A type missing from a method's
 * list is passed to AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector, and that method
 * yields nothing. Both are iterators, so no branch runs, and the check is not called, until the
 * result is enumerated.
 */
#region Header

using System;
using System.Collections.Generic;

#endregion Header

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {

        #region Show Record Widget

        /// <summary>
        /// Referenceable widget that shows a record from a source list or entity
        /// </summary>
        public sealed partial class ShowRecord
            : AbstractSingleRecordTable, Interfaces.WebWidgetInterfaces.IShowRecord
        {

            #region Interface Methods


            /// <inheritdoc/>
            public override IEnumerable<CollectionMetadata> GetCollectionsMetadata<Type>()
            {
                // Each test is exact type equality, not an assignability test. A type derived from
                // Button or from any other listed type does not match here and falls to the final
                // else. At most one branch runs for a call. Most branches yield only the rows
                // descriptor, so for a type such as Button or Link the sequence holds exactly one
                // item.
                if (typeof(Type) ==  typeof(AbstractWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Argument))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(CustomEventHandler))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(CustomProperty))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ExtendedProperty))
                {
                    // For ExtendedProperty the sequence has two items, with extended properties
                    // first and rows second. That order is fixed, so a caller that takes only the
                    // first element gets the extended properties descriptor.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // The rows descriptor follows the extended properties one here, so enumerating
                    // GetCollectionsMetadata<ExtendedProperty>() gives
                    // [ExtendedPropertiesCollectionMetadata, RowsCollectionMetadata].
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IAjaxRefreshTarget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.ICompositeWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.ICustomEventsConsumer))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.ICustomObject))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIfWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IInlineExpressionWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IInputParametersConsumer))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // IIntermediateObject is the only branch in this method that yields three
                    // descriptors. It is also the only one here that includes the metadata
                    // collection descriptor, which is declared on AbstractNonReferenceWidget
                    // rather than on AbstractTable or ShowRecord.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // Extended properties come second for IIntermediateObject, after the metadata
                    // descriptor and before rows.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows is last, giving the order [Metadata, ExtendedProperties, Rows] for
                    // IIntermediateObject.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObjectWithCommands))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                {
                    // IObjectThatMayContainJavaScript yields the same two descriptors in the same
                    // order as the ExtendedProperty branch.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows follows extended properties here as well, so this type gets a two-item
                    // sequence.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IObjectWithCalculatedName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithChangeTracking))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithDestinationProperty))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata yields extended properties and rows but not the metadata
                    // collection descriptor. Its sequence therefore differs from the
                    // IIntermediateObject one by that first entry.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows is second, giving [ExtendedProperties, Rows] for IObjectWithMetadata.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IObjectWithPropertiesReferedByName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithTypeConversions))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IObjectWithTypeProperty))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IObjectWithWritableName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IPlaceholderWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IRecordCompositeWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IRecordListCompositeWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IReferableWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IReferedByName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement is the last branch in this method with two
                    // descriptors. It matches the ExtendedProperty,
                    // IObjectThatMayContainJavaScript and IObjectWithMetadata branches.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows comes second for IReferenceableElement, the same as in the other
                    // two-item branches.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IReferenceParametersConsumer))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IServerPlaceholderWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IServerWebBlockInstanceWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IValidationWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IWatchable))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IWebBlockInstanceWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IWidgetWithVariables))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ReferenceParameterArgument))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(WebWidgetEvents.OnNotify))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(AbstractSingleRecordTable))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(AbstractSubmitWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(AbstractWebBlockInstance))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Button))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ComboBox))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Container))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(CustomWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(EditRecord))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Image))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(InlineExpression))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Input))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(InputFilename))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Link))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ListBox))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(ListRecords))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Placeholder))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ShowRecord))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(TableRecords))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(WebBlockInstance))
                    yield return ShowRecord.RowsCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <inheritdoc/>
            public override IEnumerable<CollectionMetadata> GetChildCollectionsMetadata<Type>()
            {
                // This method lists fewer types than GetCollectionsMetadata, and the same
                // exact-equality rule applies. Types present there but absent here, such as
                // Button, Argument or IWidgetWithVariables, reach the else branch and yield an
                // empty sequence. For example, GetCollectionsMetadata<Button>() gives one rows
                // descriptor, while GetChildCollectionsMetadata<Button>() gives none.
                // ExtendedProperty yields only the extended properties descriptor here, without
                // rows.
                if (typeof(Type) ==  typeof(AbstractWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(ExtendedProperty))
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IAjaxRefreshTarget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IHtmlElementWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IIntermediateObject))
                {
                    // For IIntermediateObject this method yields two descriptors rather than
                    // three, because rows is not included. Metadata still comes first.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    // Extended properties is the second and last item for IIntermediateObject
                    // here, giving [Metadata, ExtendedProperties].
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IObjectThatMayContainJavaScript))
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IObjectWithMetadata))
                {
                    // IObjectWithMetadata gives the same two-item result in both methods.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows follows extended properties, so [ExtendedProperties, Rows] is returned
                    // here as well.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IObjectWithWritableName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IReferableWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IReferedByName))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) == typeof(Interfaces.IReferenceableElement))
                {
                    // IReferenceableElement also matches its GetCollectionsMetadata result. It is
                    // the last two-item branch before the single-descriptor cases and the else.
                    yield return AbstractTable.ExtendedPropertiesCollectionMetadata;
                    // Rows is yielded second, giving [ExtendedProperties, Rows] for
                    // IReferenceableElement.
                    yield return ShowRecord.RowsCollectionMetadata;
                }
                else if (typeof(Type) ==  typeof(Interfaces.IWatchable))
                    yield return ShowRecord.RowsCollectionMetadata;
                else if (typeof(Type) ==  typeof(Interfaces.IWidget))
                    yield return ShowRecord.RowsCollectionMetadata;
                else
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

        }
        #endregion
        #endregion
    }
}
