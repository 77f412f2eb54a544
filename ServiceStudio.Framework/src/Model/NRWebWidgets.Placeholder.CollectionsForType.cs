/*
 * Reports which of a Placeholder's collections to search for elements of a requested type, and
 * adds or removes its extended events and removes its extended properties. ForType and
 * ChildCollectionsForType are lazy iterators that compare the type argument against a fixed list
 * of types. Each then yields metadata for the child-widget, extended-event, extended-property or
 * inherited metadata collections. For every type that ChildCollectionsForType handles, ForType
 * yields the same collections and possibly more, and ForType handles several extra types. Any type
 * not listed yields nothing and is passed to
 * AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C5;

using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Model;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class Placeholder : AbstractTopLevelWidget, IHtmlElementWidget, IPlaceholder, ICommandTarget, IDraggableObject, IObjectWithExtendedEvents, ICustomCommandTarget
        {
            #region Overriding Setters And Getters
            /// <summary>
            /// Yields the collection metadata to search for the type argument, which is named Type
            /// and so hides System.Type inside this method. Matching is by exact type equality, so
            /// a subclass or a type implementing one of these interfaces only matches if it is
            /// itself listed. Because this is an iterator, no branch runs, including the fallback
            /// check, until the result is enumerated. For ExtendedEvent, for example, it yields the
            /// extended-events metadata and then the child-widgets metadata.
            /// </summary>
            public static IEnumerable<CollectionMetadata> ForType<Type>()
            {
                // typeof(Type) is the generic argument here, not System.Type, so each comparison
                // tests the caller's type argument.
                if (typeof(Type) == typeof(AbstractVariable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Argument))
                {
                    // Argument is absent from ChildCollectionsForType, yet this branch also yields
                    // the extended-events collection ahead of child widgets.
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomEventHandler))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(CustomProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IClientPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputOrOutputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersProvider))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // This is the only case besides the matching branch in ChildCollectionsForType
                    // that yields AbstractNonReferenceWidget.MetadataCollectionMetadata. It is
                    // also the only case yielding four collections: metadata, extended properties,
                    // extended events and child widgets.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithChangeTracking))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    // The order differs between branches, with child widgets first here but last
                    // in the ExtendedEvent branch. Callers that depend on enumeration order see
                    // whatever order the matching branch gives.
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeConversions))
                {
                    yield return ExtendedEventsCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithTypeProperty))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // A type with no branch yields an empty sequence. The type is handed to this
                    // check, which runs only when the iterator is first advanced.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            /// <summary>
            /// Like ForType, this matches the type argument exactly and runs lazily, but it covers
            /// fewer types and never yields more collections than ForType does for the same type.
            /// For ExtendedEvent it yields only the extended-events metadata, where ForType adds
            /// child widgets. For types handled only by ForType, such as AbstractVariable, Argument
            /// or IParameter, it falls through to the check and yields nothing.
            /// </summary>
            public static IEnumerable<CollectionMetadata> ChildCollectionsForType<Type>()
            {
                // Subclasses of AbstractWidget do not match this branch, because the test is
                // equality of types rather than assignability.
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedEvent))
                {
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ExtendedProperty))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IClientPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomEventsConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IInputParametersConsumer))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Unlike ForType's branch for IIntermediateObject, this one leaves out the
                    // child-widgets collection. It yields only the metadata, extended-property and
                    // extended-event collections.
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
                {
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithCalculatedName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
                {
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithMetadata))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedPropertiesCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield return ExtendedEventsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IPlaceholderWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferableWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IReferenceableElement))
                {
                    yield return ChildWidgetsCollectionMetadata;
                    // IReferenceableElement yields child widgets and extended properties here,
                    // while ForType also yields extended events for it.
                    yield return ExtendedPropertiesCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWatchable))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(Interfaces.IWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
                {
                    yield return ChildWidgetsCollectionMetadata;
                }
                else
                {
                    // Types such as AbstractVariable, Argument, CustomProperty or IParameter reach
                    // this point even though ForType handles them, so the check can run for types
                    // ForType accepts.
                    AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                }
            }

            #endregion

            #region ExtendedEvents
            /// <summary>
            /// Appends child to the end of ExtendedEvents. The collection is passed through
            /// Collections.Initialize first, and the result is stored back before the add, so the
            /// add always targets whatever collection Initialize returns.
            /// </summary>
            public void AddExtendedEvent(ExtendedEvent child)
            {
                ExtendedEvents = Collections.Initialize(ExtendedEvents, this, ExtendedEventsCollectionMetadata);
                // The cast selects C5's Add, which returns a bool saying whether the item was
                // added, and that bool is passed to AndCheckResult.
                global::BridaNia.RuntimeCommon.DebugExtensions.AndCheckResult(((C5.IList<ExtendedEvent>)ExtendedEvents).Add(child));
            }

            /// <summary>
            /// Removes by position, so indexInParent must match the current ordering of
            /// ExtendedEvents, and later events move down one place. Unlike AddExtendedEvent, this
            /// does not call Collections.Initialize first.
            /// </summary>
            public void RemoveExtendedEvent(int indexInParent)
            {
                ExtendedEvents.RemoveAt(indexInParent);
            }
            #endregion

            #region ExtendedProperties
            /// <summary>
            /// Removes the extended property at indexInParent, and later properties move down one
            /// place. No Initialize call precedes it, and this section has no matching add method.
            /// </summary>
            public void RemoveExtendedProperty(int indexInParent)
            {
                ExtendedProperties.RemoveAt(indexInParent);
            }
            #endregion


        }
    }
}
