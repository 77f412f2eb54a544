/*
 * Describes which child collections an edit-record cell exposes for each kind of model object that
 * can sit under it. The whole file is one generic iterator. It compares its type argument against
 * a fixed list of model classes and interfaces and yields the matching collection metadata entries
 * in a set order. Every matched case yields the cell's child-widgets metadata, and a few cases
 * also yield metadata for extended properties or for metadata objects. A type that matches nothing
 * yields an empty sequence, after passing the type to a shared check on the base object class.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public sealed partial class EditRecordCell : AbstractSingleRecordCell
        {
            /// <summary>
            /// Hides the inherited method of the same name with `new`, so callers reach this list
            /// only through EditRecordCell itself and not through a base-typed call. The generic
            /// parameter is named Type, which shadows System.Type inside the body, so each
            /// typeof(Type) is the closed type argument. Because this is an iterator, no comparison
            /// or check runs until the result is enumerated, and each enumeration runs the chain
            /// again from the top.
            /// </summary>
            public new static IEnumerable<CollectionMetadata> GetChildrenMetadataCollection<Type>() where Type : IObjectWithIdentifier
            {
                // Each test is exact type equality, not assignability. A class that derives from
                // Button, or that implements IWidget, falls through to the else branch unless it
                // is listed by name. Calling with an interface and calling with a concrete class
                // that implements it can therefore give different results.
                if(typeof(Type) == typeof(AbstractWidget))
                {
                    // The single-entry shape used by most branches is one item, the child-widgets
                    // metadata defined on AbstractCell. For example, enumerating
                    // GetChildrenMetadataCollection<AbstractWidget>() gives exactly that one
                    // element.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Argument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ExtendedProperty))
                {
                    // Yield order is part of the result, and here extended properties come before
                    // child widgets. GetChildrenMetadataCollection<ExtendedProperty>() enumerates
                    // to two items: ExtendedPropertiesCollectionMetadata, then
                    // AbstractCell.ChildWidgetsCollectionMetadata.
                    // ExtendedPropertiesCollectionMetadata is unqualified, so the compiler
                    // resolves it from this class or one of its bases.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ICustomObject))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIfWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIntermediateObject))
                {
                    // This is the only branch that yields three items. In order they are the
                    // metadata collection entry from AbstractNonReferenceWidget, then extended
                    // properties, then child widgets. A caller taking First() would get the
                    // metadata entry here, but the child-widgets entry for most other types.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    // The order here is the reverse of the ExtendedProperty branch: child widgets
                    // first, then extended properties. The same holds for IObjectWithMetadata and
                    // IReferenceableElement below. Code that depends on position must allow for
                    // both orders.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // Yields two items, child widgets then extended properties, matching the order
                    // of the branch just above.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferableWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferedByName))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferenceableElement))
                {
                    // Yields two items in the same child-widgets-first order.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IValidationWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWatchable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWidget))
                {
                    // IWidget is matched only when it is passed as the type argument itself. A
                    // concrete widget class reaches a result only through its own named branch
                    // further down.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(IAbstractTable))
                {
                    // From here on the branches test concrete or abstract widget classes instead
                    // of interfaces. Each of these yields only the child-widgets entry.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Button))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ComboBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Container))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(CustomWidget))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(EditRecord))
                {
                    // EditRecord is listed as a type that may appear beneath this cell, and it
                    // gets the same single child-widgets entry as the other widget classes.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Image))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(InlineExpression))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Input))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(InputFilename))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Link))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ListBox))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ListRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(Placeholder))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(ShowRecord))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(TableRecords))
                {
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else if(typeof(Type) == typeof(WebBlockInstance))
                {
                    // This is the last matched type. Adding support for a new child type means
                    // adding a branch of this form before the else.
                    yield return AbstractCell.ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // Reached for any type argument not listed above. The method yields nothing
                    // here, so enumeration finishes with an empty sequence once this call returns.
                    // Whatever the call does with the type, including throwing, happens during
                    // enumeration and not when the method is first called.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
