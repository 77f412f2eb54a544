using System;
using System.Collections.Generic;

using static ServiceStudio.Commands.Menu;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Telemetry;
using ServiceStudio.Undo;
using ServiceStudio.Model.Properties;
using ServiceStudio.Model.Exceptions;
using ServiceStudio.PluginAPI.Model;
using ICustomObject = global::ServiceStudio.Model.Interfaces.ICustomObject;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public sealed partial class PlaceholderArgument : AbstractNRWebWidget, IClientPlaceholderArgumentWidget
        {

            public override IEnumerable<CollectionMetadata> GetChildObjectsCollectionsWithMetadata<Type>()
            {
                // Types are matched by exact equality, not by assignability, so a subtype of a
                // listed type that is not itself listed falls through to the final check and
                // yields no collection.
                if( typeof(Type) == typeof(AbstractVariable)
                 || typeof(Type) == typeof(AbstractWidget)
                 || typeof(Type) == typeof(Argument)
                 || typeof(Type) == typeof(CustomEventHandler)
                 || typeof(Type) == typeof(CustomProperty)
                 || typeof(Type) == typeof(ExtendedEvent)
                 || typeof(Type) == typeof(ExtendedProperty)
                 || typeof(Type) == typeof(IClientPlaceholderWidget)
                 || typeof(Type) == typeof(ICustomEventsConsumer)
                 || typeof(Type) == typeof(ICustomObject)
                 || typeof(Type) == typeof(IHtmlElementWidget)
                 || typeof(Type) == typeof(IIfWidget)
                 || typeof(Type) == typeof(IInputOrOutputParameter)
                 || typeof(Type) == typeof(IInputParameter)
                 || typeof(Type) == typeof(IInputParametersConsumer)
                 || typeof(Type) == typeof(IInputParametersProvider) )
                {
                    yield return ChildWidgetsCollectionMetadata;
                    // Stops enumeration so the type check at the end of the method is never
                    // reached for a matched type.
                    yield break;
                }
                // An intermediate object can sit in the metadata as well as among child widgets,
                // so both collections are returned, metadata first.
                if( typeof(Type) == typeof(IIntermediateObject) )
                {
                    yield return MetadataCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                if( typeof(Type) == typeof(IIntermediateObjectWithCommands)
                 || typeof(Type) == typeof(IObjectThatMayContainJavaScript)
                 || typeof(Type) == typeof(IObjectWithCalculatedName)
                 || typeof(Type) == typeof(IObjectWithChangeTracking)
                 || typeof(Type) == typeof(IObjectWithDefaultValue)
                 || typeof(Type) == typeof(IObjectWithDestinationProperty)
                 || typeof(Type) == typeof(IObjectWithMetadata)
                 || typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
                 || typeof(Type) == typeof(IObjectWithTypeConversions)
                 || typeof(Type) == typeof(IObjectWithTypeProperty)
                 || typeof(Type) == typeof(IObjectWithWritableName)
                 || typeof(Type) == typeof(IParameter)
                 || typeof(Type) == typeof(IPlaceholderWidget)
                 || typeof(Type) == typeof(IReferableWidget)
                 || typeof(Type) == typeof(IReferedByName)
                 || typeof(Type) == typeof(IReferenceableElement)
                 || typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)
                 || typeof(Type) == typeof(IWatchable)
                 || typeof(Type) == typeof(IWebBlockInstanceWidget)
                 || typeof(Type) == typeof(IWidget)
                 || typeof(Type) == typeof(NREvents.AbstractClientSideEvent)
                 || typeof(Type) == typeof(CustomWidget)
                 || typeof(Type) == typeof(Variables.AbstractInputParameter) )
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Reached only for a type none of the checks above matched; this method then
                // yields nothing for it. Being inside an iterator, the call runs only when the
                // result is enumerated, not when the method is called.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Narrower than the recursive variant: only types that can be an immediate member of a
            /// collection of this element are listed, and the rest fall through to the final check.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetDirectChildObjectsCollectionsWithMetadata<Type>()
            {
                if( typeof(Type) == typeof(AbstractWidget)
                 || typeof(Type) == typeof(IClientPlaceholderWidget)
                 || typeof(Type) == typeof(ICustomEventsConsumer)
                 || typeof(Type) == typeof(ICustomObject)
                 || typeof(Type) == typeof(IHtmlElementWidget)
                 || typeof(Type) == typeof(IIfWidget)
                 || typeof(Type) == typeof(IInputParametersConsumer) )
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                // Unlike the recursive variant, only the metadata collection holds intermediate
                // objects directly, so child widgets are not returned here.
                if( typeof(Type) == typeof(IIntermediateObject) )
                {
                    yield return MetadataCollectionMetadata;
                    yield break;
                }
                if( typeof(Type) == typeof(IObjectWithCalculatedName)
                 || typeof(Type) == typeof(IObjectWithMetadata)
                 || typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
                 || typeof(Type) == typeof(IObjectWithWritableName)
                 || typeof(Type) == typeof(IPlaceholderWidget)
                 || typeof(Type) == typeof(IReferableWidget)
                 || typeof(Type) == typeof(IReferedByName)
                 || typeof(Type) == typeof(IReferenceableElement)
                 || typeof(Type) == typeof(IWatchable)
                 || typeof(Type) == typeof(IWebBlockInstanceWidget)
                 || typeof(Type) == typeof(IWidget)
                 || typeof(Type) == typeof(CustomWidget) )
                {
                    yield return ChildWidgetsCollectionMetadata;
                    yield break;
                }
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Placeholder is the only property descriptor this element exposes.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> GetPropertyDescriptors()
            {
                yield return PlaceholderPropertyDescriptor;
            }

            /// <summary>
            /// This element has no properties referred to by name, so the sequence is always empty.
            /// </summary>
            public override IEnumerable<string> GetNamesOfPropertiesReferedByName()
            {
                yield break;
            }

            /// <summary>
            /// The full list of collections, in the order text resources, child widgets, metadata,
            /// regardless of the element kind asked for by the generic overloads.
            /// </summary>
            public override IEnumerable<CollectionMetadata> GetChildObjectsCollectionsWithMetadata()
            {
                yield return TextResourcesCollectionMetadata;
                yield return ChildWidgetsCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }
    }
}
