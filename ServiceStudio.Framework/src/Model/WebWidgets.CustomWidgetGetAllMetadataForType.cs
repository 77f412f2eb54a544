/*
 * Maps a type, given as the generic argument, to the collection metadata entries that a custom
 * widget exposes for that type, in a fixed order. The method is a lazy iterator: no branch is
 * picked until the caller starts enumerating. Branches compare the argument with exact `typeof`
 * equality, so inheritance is not considered. Every matched type yields the child placeholders
 * metadata. Only a few types also yield custom properties, event handlers, extended properties or
 * the metadata collection of `AbstractNonReferenceWidget`. An argument with no branch is passed to
 * `AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector` and yields nothing if that call
 * returns.
 */
using ServiceStudio.Model.Exceptions;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;

namespace ServiceStudio.Model
{
    public static partial class WebWidgets
    {
        public partial class CustomWidget
        {
            /// <summary>
            /// For a given type returns the collection metadata of that type
            /// </summary>
            /// <typeparam name="Type">Type used to serach for metadata, this must be one of the types in the TypesForESpaceElementSelector</typeparam>
            /// <returns>Enumerator of metadata for the specified type</returns>
            public static IEnumerable<CollectionMetadata> GetAllMetadataForType<Type>()
            { 
                // The generic parameter is named `Type`, which hides `System.Type` inside this
                // method, so `typeof(Type)` is the caller's type argument. Each test is exact
                // equality, so a class derived from a listed class, or one that only implements a
                // listed interface, does not take that branch. Because this is an iterator, a call
                // such as `GetAllMetadataForType<Button>()` runs none of these tests until the
                // first `MoveNext`. Enumerating the result again runs the tests again.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    // `ChildPlaceholdersCollectionMetadata` is yielded in every branch, so any
                    // type that matches a branch gets at least one entry. For most types it is the
                    // only entry.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // `Argument` gets event handlers before child placeholders. Callers that
                    // depend on position see the entries in the order they are yielded here, so
                    // reordering these lines changes what the sequence returns.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    // `CustomProperty` pairs the custom properties metadata with child
                    // placeholders, with custom properties first.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    // `ExtendedProperty` yields extended properties first, then child
                    // placeholders.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }                
                else if (typeof(Type) == typeof(IAjaxRefreshTarget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInlineExpressionWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    // `IInputParametersConsumer` has the same two entries, in the same order, as
                    // `Argument`.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // `IIntermediateObject` is the only branch that yields
                    // `AbstractNonReferenceWidget.MetadataCollectionMetadata`. It is also the only
                    // branch that yields all five collections. Example: enumerating
                    // `GetAllMetadataForType<IIntermediateObject>()` gives five items in this
                    // order: metadata, custom properties, event handlers, extended properties,
                    // child placeholders.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    // `IIntermediateObjectWithCommands` only gets event handlers and child
                    // placeholders. None of the other collections that `IIntermediateObject`
                    // yields are included.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    // `IObjectThatMayContainJavaScript` yields extended properties, then child
                    // placeholders, the same as `ExtendedProperty`.
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    // `IObjectWithDestinationProperty` yields event handlers, then child
                    // placeholders.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // `IObjectWithMetadata` yields four collections, but in a different order from
                    // `IIntermediateObject`: child placeholders come second, ahead of event
                    // handlers and extended properties.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    // `IObjectWithPropertiesReferedByName` yields three entries: custom
                    // properties, event handlers, then child placeholders. It has no extended
                    // properties entry.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    // `IObjectWithTypeConversions` yields event handlers, then child placeholders.
                    yield return EventHandlersCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordCompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IRecordListCompositeWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    // `IReferenceableElement` yields the same four collections as
                    // `IObjectWithMetadata` but swaps the last two: extended properties come
                    // before event handlers.
                    yield return CustomPropertiesCollectionMetadata;
                    yield return ChildPlaceholdersCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return EventHandlersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceParametersConsumer))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IServerPlaceholderWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IServerWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IValidationWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWidgetWithVariables))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ReferenceParameterArgument))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                {
                    // Nested event types are matched by their exact nested type. A different event
                    // class under `WebWidgetEvents` needs its own branch.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebWidgetEvents.OnNotify))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.WebWidgetInterfaces.IAbstractTable))
                {
                    // The table interface is written with its qualified name,
                    // `Interfaces.WebWidgetInterfaces.IAbstractTable`.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractSingleRecordTable))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractSubmitWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWebBlockInstance))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Button))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ComboBox))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Container))
                {
                    // Because the match is exact, a widget class derived from `Container` does not
                    // match this branch. It falls through to the final `else` unless it has its
                    // own test.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomWidget))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(EditRecord))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Image))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(InlineExpression))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Input))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(InputFilename))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Link))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ListBox))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ListRecords))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Placeholder))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ShowRecord))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(TableRecords))
                {
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else if (typeof(Type) == typeof(WebBlockInstance))
                {
                    // `WebBlockInstance` is the last listed type. Any other argument reaches the
                    // final `else`, where `CheckIfTypeIsInTypesForESpaceElementSelector` receives
                    // `typeof(Type)`. That check runs only once enumeration begins, not when the
                    // method is called. If the check returns, the iterator ends without yielding
                    // any metadata.
                    yield return ChildPlaceholdersCollectionMetadata;
                }
                else
                {
                    //Check if type is ok
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }
        }
    }
}
