/*
 * Maps a type argument to the custom widget's collection metadata entries that apply to that
 * element type, and returns them as a lazily produced sequence. The single generic iterator
 * compares the type argument against a fixed chain of classes and interfaces. For the first exact
 * match it yields between one and six static metadata values, and for any other type it yields
 * nothing. The values are static members reached from this class, plus one from
 * AbstractNonReferenceWidget. The result therefore depends on no widget instance and needs no
 * particular call order.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.DragDrop;
using NRWebWidgetInterfaces=ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
#pragma warning disable 1591
namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{

		[Serializable]
		[ModelAttributeHandler(typeof(ForcePropertiesSerializationAttribute))]
		[ModelAttributeHandler(typeof(ForceAllBindingsSerializationAttribute))]
		[ModelAttributeHandler(typeof(ForceValidationAttribute))]
		[ModelAttributeHandler(typeof(StringCommandTargetAttribute), new object[] {typeof(string)})]
		[ModelAttributeHandler(typeof(SideEffectMembersAttribute))]
		[ModelAttributeHandler(typeof(HelpKeywordAttribute), new object[] {typeof(string)})]
		[ModelAttributeHandler(typeof(HasJavaScriptIdentifier))]
		[ModelAttributeHandler(typeof(CustomFormattingPropertiesAttribute))]
		public partial class CustomWidget : NRWebWidgets.AbstractTopLevelWidget, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget
		{
			// Because this is an iterator, no branch runs until the result is enumerated, and each
			// enumeration runs the chain again. Inside the method the type parameter named Type
			// shadows System.Type, so typeof(Type) means the caller's argument. Matching is by
			// exact type identity, not assignability. A class that implements IWidget but is not
			// itself listed falls through to the final else, which only passes the type to
			// AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector.
			public static IEnumerable<CollectionMetadata> AggregateCollectionMetadata<Type>()
			{
				// Example: AggregateCollectionMetadata<AbstractVariable>() yields
				// EventHandlersCollectionMetadata and then ChildPlaceholdersCollectionMetadata.
				// AggregateCollectionMetadata<AbstractWidget>() yields only
				// ChildPlaceholdersCollectionMetadata.
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return EventHandlersCollectionMetadata;
					// Every matched branch yields ChildPlaceholdersCollectionMetadata, so any
					// listed type gets at least one entry.
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(AbstractWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(Argument))
				{
					// Argument yields three entries, with ExtendedEventsCollectionMetadata between
					// the event handler and placeholder entries.
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(CustomEventHandler))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(CustomProperty))
				{
					// CustomPropertiesCollectionMetadata is yielded only here and for
					// IIntermediateObject, IObjectWithMetadata, IObjectWithPropertiesReferedByName
					// and IReferenceableElement.
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedEvent))
				{
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ExtendedProperty))
				{
					// ExtendedPropertiesCollectionMetadata comes only from this branch and from
					// IIntermediateObject, IObjectThatMayContainJavaScript, IObjectWithMetadata
					// and IReferenceableElement.
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IClientPlaceholderWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomEventsConsumer))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputOrOutputParameter))
				{
					// IInputOrOutputParameter and IInputParameter give the same pair. Since
					// matching is exact, a type implementing several listed interfaces does not
					// get their entries merged; only the interface passed as the argument counts.
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersConsumer))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInputParametersProvider))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
				{
					// IIntermediateObject is the only branch yielding six entries and the only one
					// using metadata from AbstractNonReferenceWidget. That entry comes first,
					// followed by this class's five collections.
					yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObjectWithCommands))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithCalculatedName))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDefaultValue))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithDestinationProperty))
				{
					// IObjectWithDestinationProperty, IObjectWithTypeConversions,
					// IInputParametersConsumer and Argument all yield the same three entries in
					// the same order.
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
				{
					// Yield order is not uniform across branches: here
					// ChildPlaceholdersCollectionMetadata comes second and
					// ExtendedPropertiesCollectionMetadata last. Code that reads entries by
					// position sees a different sequence for each type.
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
				{
					// The first four entries of the IObjectWithMetadata set are yielded here, but
					// in a different order and without ExtendedPropertiesCollectionMetadata.
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeConversions))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithTypeProperty))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					// IObjectWithWritableName, IReferedByName and IWatchable yield
					// ChildPlaceholdersCollectionMetadata before EventHandlersCollectionMetadata.
					// This is the reverse of the order used by branches such as IParameter.
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IPlaceholderWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferableWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferedByName))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceableElement))
				{
					// IReferenceableElement yields the same five entries as IObjectWithMetadata,
					// in yet another order.
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ITreeElementWithTypeHierarchyRoot))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWebBlockInstanceWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(CustomWidget))
					yield return ChildPlaceholdersCollectionMetadata;
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					// Variables.AbstractInputParameter is the last listed type; every other type,
					// including its subclasses, reaches the fallback check and yields an empty
					// sequence. If that check throws, the exception surfaces from MoveNext during
					// enumeration, not at the call to AggregateCollectionMetadata.
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
				}
				else
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}
		}
	}
}
#pragma warning restore 1591
