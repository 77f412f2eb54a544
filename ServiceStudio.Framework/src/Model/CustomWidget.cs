/*
 * A custom widget whose icon, supported grid dimensions and default width come from its custom
 * object descriptor, while it owns five child collections: custom properties, child placeholders,
 * event handlers, extended events and extended properties. Each collection is exposed through a
 * property whose private setter records a change operation before storing the new reference.
 * Collection lookups, accepted child kinds and merge ordering are all keyed by CollectionIndex.
 * Two type-dispatch methods tell callers which collections can hold objects of a given type,
 * either at any depth or only as immediate members. A grid layout helper is built lazily and
 * cached until it is invalidated.
 */
using static global::ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using C5;
using BridaNia.Communication.Identity;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using static ServiceStudio.Model.AbstractObject;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;
namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		public partial class CustomWidget : AbstractTopLevelWidget, BridaNia.Model.UI.IWidget, BridaNia.Model.IObject, IObjectSignature, BridaNia.Model.UI.IWidgetSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, IReferenceableCustomObject, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, IDraggableType, ICustomCommandTarget, ServiceStudio.PluginAPI.Model.ICustomObject, IModelObjectWithName, IHtmlElementWidget, ServiceStudio.Model.Interfaces.IWidget, IContentObject, IHtmlElement, IGridChildWidget, IObjectWithSizeProperties, IObjectWithExtendedProperties, IObjectWithExtendedEvents, IWebCustomWidget, IWidgetWithDesignMode, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, ServiceStudio.Model.Interfaces.WebWidgetInterfaces.IAbstractTopLevelWidget, IAbstractNRWebWidget, IAbstractWebWidget, ServiceStudio.Model.Interfaces.IObjectWithWritableName, IReferenceableObject, IWidgetWithPlaceholders, ICustomObjectWithEventHandlers, IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon, IWidgetWithFormatting
		{
			/// <summary>
			/// Cached layout helper; it stays null until GridLayout is first read and is reset to
			/// null by InvalidateGridLayout so that the next read rebuilds it.
			/// </summary>
			private AbstractGridLayoutHelper gridLayout;
			/// <summary>
			/// After the base handling, clears self-verification caches that depend on this
			/// widget's collections. Which caches are cleared is decided by two descriptor flags:
			/// dependent children, together with their custom properties, and this widget's own
			/// custom properties.
			/// </summary>
			protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
			{
				base.OnAfterCollectionUpdate(collection, reason);
				// Widgets created during the current command skip the invalidation, as do widgets
				// with no descriptor; the descriptor is fetched again for each check below.
				if (!CreatedDuringCurrentCommand && GetCustomObjectDescriptor() != null)
				{
					if (GetCustomObjectDescriptor().GetHasDependentChilds())
					{
						// Only direct children that implement ICustomObject are visited, so deeper
						// descendants keep their caches.
						DirectChildren.OfType<ServiceStudio.Model.Interfaces.ICustomObject>().Apply(child =>
						{
							child.AsAbstractObject.InvalidateSelfVerifyCache();
							child.GetCustomProperties().Apply(property =>
							{
								property.AsAbstractObject.InvalidateSelfVerifyCache();
							});
						});
					}
					if (GetCustomObjectDescriptor().GetHasDependentProperties())
					{
						// Every custom property of this widget is invalidated, not only the one in
						// the collection that changed.
						CustomProperties.Apply(prop =>
						{
							prop.InvalidateSelfVerifyCache();
						});
					}
				}
			}

			/// <summary>
			/// Uses the descriptor's icon string when the descriptor exists and returns a non-null
			/// icon; otherwise it falls back to the base icon.
			/// </summary>
			protected override Icon InnerGetIcon()
			{
				string icon = GetCustomObjectDescriptor()?.GetIcon();
				if (icon != null)
				{
					return icon.ToIcon();
				}
				else
				{
					return base.InnerGetIcon();
				}
			}

			/// <summary>
			/// Ignores the incoming value: it resets the flags to None and sets one flag for each
			/// dimension the descriptor supports. For example, SupportsWidth true,
			/// SupportsMarginLeft false and SupportsMarginTop true give Width | MarginTop.
			/// </summary>
			private void SupportedGridDimensionsOverride(ref Dimension dimension)
			{
				dimension = Dimension.None;
				if (CustomWidgetDescriptor.SupportsWidth)
				{
					dimension |= Dimension.Width;
				}

				if (CustomWidgetDescriptor.SupportsMarginLeft)
				{
					dimension |= Dimension.MarginLeft;
				}

				if (CustomWidgetDescriptor.SupportsMarginTop)
				{
					dimension |= Dimension.MarginTop;
				}
			}

			public Dimension SupportedGridDimensions
			{
				get
				{
					// This starting value is always overwritten by the override, so the result
					// depends only on the descriptor.
					Dimension dimension = Dimension.Width | Dimension.MarginLeft | Dimension.MarginTop;

					SupportedGridDimensionsOverride(ref dimension);
					return dimension;
				}
			}

			/// <summary>
			/// The width comes entirely from the descriptor, which receives this widget so it can
			/// compute a per-instance value.
			/// </summary>
			private void WidthDefaultValueOverride(ref string width)
			{
				width = CustomWidgetDescriptor.GetWidthDefaultValue(this);
			}

			/// <summary>
			/// Default widget width Depends on the widget type.
			/// </summary>
			public string WidthDefaultValue
			{
				get
				{
					// The empty string is replaced by the override's assignment before it is
					// returned.
					string width = string.Empty;
					WidthDefaultValueOverride(ref width);
					return width;
				}
			}

			/// <summary>
			/// Creates the helper on first access and returns the same instance until
			/// InvalidateGridLayout clears it.
			/// </summary>
			public AbstractGridLayoutHelper GridLayout
			{
				get
				{
					if (gridLayout == null)
					{
						gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
					}
					return gridLayout;
				}
			}

			public void InvalidateGridLayout()
			{
				gridLayout = null;
			}

			/// <summary>
			/// Maps a requested type to the collections that may contain objects of that type at
			/// any depth. The comparison is exact type equality, not assignability, so an unlisted
			/// subtype falls through. Every matched branch yields ChildPlaceholders, because
			/// placeholder content can hold any of these types, though its position in the yield
			/// order varies. TextResources and Visible are never yielded here. As an iterator, the
			/// body runs only when the result is enumerated.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
			{
				if (typeof(Type) == typeof(AbstractVariable))
				{
					// Variables can be reached through event handlers and through placeholder
					// content.
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(Argument))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(CustomEventHandler))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(CustomProperty))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ExtendedEvent))
				{
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IClientPlaceholderWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ICustomEventsConsumer))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.ICustomObject))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IHtmlElementWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIfWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				// The broadest case: all five field-backed collections plus Metadata.
				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithCalculatedName))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				// The same five collections as the direct version, because each of them holds such
				// objects as immediate members.
				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithTypeConversions))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithWritableName))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IPlaceholderWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferableWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWatchable))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWebBlockInstanceWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				// A nested custom widget can only appear inside this widget's placeholders.
				if (typeof(Type) == typeof(NRWebWidgets.CustomWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(global::ServiceStudio.Model.Variables.AbstractInputParameter))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}
				// Reached only when no branch matched; the sequence then ends without yielding
				// anything.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Narrower counterpart of GetCollectionsThatMayHaveChildrenOfType that lists only
			/// collections holding objects of the type as immediate members. For example,
			/// CustomProperty yields only CustomProperties here but also ChildPlaceholders in the
			/// transitive version. Types such as AbstractVariable or Argument have no branch here
			/// and fall through to the final check.
			/// </summary>
			[DebuggerNonUserCode]
			public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
			{
				// Widgets sit directly in the placeholder collection.
				if (typeof(Type) == typeof(AbstractWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(CustomProperty))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ExtendedEvent))
				{
					yield return ExtendedEventsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ExtendedProperty))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				// Event handlers and extended events are both direct consumers of input
				// parameters.
				if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return MetadataCollectionMetadata;
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IIntermediateObjectWithCommands))
				{
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectThatMayContainJavaScript))
				{
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IReferedByName))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield break;
				}

				// Unlike the transitive version, EventHandlers and ExtendedEvents are not listed
				// for direct membership.
				if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(IWatchable))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
				{
					yield return ChildPlaceholdersCollectionMetadata;
					yield break;
				}

				if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent))
				{
					yield return EventHandlersCollectionMetadata;
					yield break;
				}
				// Called only after no direct branch matched; nothing is yielded in that case.
				CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
			}

			/// <summary>
			/// Custom properties of the widget. The setter is private and acts only when the
			/// reference changes, so assigning the same sequence, or null over null, records
			/// nothing.
			/// </summary>
			public ISSSequence<CustomProperty> CustomProperties
			{
				get
				{
					return _customProperties;
				}
				private set
				{
					if (_customProperties != value)
					{
						// Called before the assignment, while the field still holds the previous
						// sequence, with the getter and setter delegates for this field.
						Operations.CreateChangeField<NRWebWidgets.CustomWidget, ISSSequence<CustomProperty>>(this, _customPropertiesGetter, _customPropertiesSetter);
						_customProperties = value;
					}
				}
			}

			/// <summary>
			/// Placeholders owned by the widget; AcceptsKindInCollection admits only the
			/// CustomPlaceholderWidget kind here.
			/// </summary>
			public ISSSequence<CustomPlaceholderWidget> ChildPlaceholders
			{
				get
				{
					return _childPlaceholders;
				}
				private set
				{
					if (_childPlaceholders != value)
					{
						// Same change-then-assign order as CustomProperties.
						Operations.CreateChangeField<NRWebWidgets.CustomWidget, ISSSequence<CustomPlaceholderWidget>>(this, _childPlaceholdersGetter, _childPlaceholdersSetter);
						_childPlaceholders = value;
					}
				}
			}

			/// <summary>
			/// Client-side event handlers of the widget; it follows the same private-setter pattern
			/// of recording a change only when the reference differs.
			/// </summary>
			public ISSSequence<global::ServiceStudio.Model.NRWebWidgetEvents.EventHandler> EventHandlers
			{
				get
				{
					return _eventHandlers;
				}
				private set
				{
					if (_eventHandlers != value)
					{
						Operations.CreateChangeField<NRWebWidgets.CustomWidget, ISSSequence<global::ServiceStudio.Model.NRWebWidgetEvents.EventHandler>>(this, _eventHandlersGetter, _eventHandlersSetter);
						_eventHandlers = value;
					}
				}
			}

			/// <summary>
			/// Extended events; the setter records a change only when a different sequence is
			/// assigned.
			/// </summary>
			public ISSSequence<ExtendedEvent> ExtendedEvents
			{
				get
				{
					return _extendedEvents;
				}
				private set
				{
					if (_extendedEvents != value)
					{
						Operations.CreateChangeField<NRWebWidgets.CustomWidget, ISSSequence<ExtendedEvent>>(this, _extendedEventsGetter, _extendedEventsSetter);
						_extendedEvents = value;
					}
				}
			}

			/// <summary>
			/// Extended properties; the setter records a change only when a different sequence is
			/// assigned.
			/// </summary>
			public ISSSequence<ExtendedProperty> ExtendedProperties
			{
				get
				{
					return _extendedProperties;
				}
				private set
				{
					if (_extendedProperties != value)
					{
						Operations.CreateChangeField<NRWebWidgets.CustomWidget, ISSSequence<ExtendedProperty>>(this, _extendedPropertiesGetter, _extendedPropertiesSetter);
						_extendedProperties = value;
					}
				}
			}

			/// <summary>
			/// During a merge, aligns the order of each owned sequence with the matched foreign
			/// widget, after the base has merged its own sequences. Match.ForeignObject must be a
			/// CustomWidget, or the cast throws.
			/// </summary>
			internal override void MergeSequencesOrder()
			{
				base.MergeSequencesOrder();
				NRWebWidgets.CustomWidget custom_widget = (NRWebWidgets.CustomWidget)Match.ForeignObject;
				// The conditions short-circuit: a skipped collection or a null local sequence
				// never calls MergeOrderWith. A ChildMoved notification is raised only when
				// MergeOrderWith reports true.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.CustomProperties) && CustomProperties != null && CustomProperties.MergeOrderWith(custom_widget.CustomProperties))
				{
					OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved);
				}
				// Same rule for placeholders, which are processed after custom properties.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ChildPlaceholders) && ChildPlaceholders != null && ChildPlaceholders.MergeOrderWith(custom_widget.ChildPlaceholders))
				{
					OnCollectionUpdate(ChildPlaceholdersCollectionMetadata, UpdateReason.ChildMoved);
				}
				// Same rule for event handlers.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.EventHandlers) && EventHandlers != null && EventHandlers.MergeOrderWith(custom_widget.EventHandlers))
				{
					OnCollectionUpdate(EventHandlersCollectionMetadata, UpdateReason.ChildMoved);
				}
				// Same rule for extended events.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ExtendedEvents) && ExtendedEvents != null && ExtendedEvents.MergeOrderWith(custom_widget.ExtendedEvents))
				{
					OnCollectionUpdate(ExtendedEventsCollectionMetadata, UpdateReason.ChildMoved);
				}
				// Same rule for extended properties, which are processed last.
				if (!MergeExtensions.SkipProperty(Match, CollectionIndex.ExtendedProperties) && this.ExtendedProperties != null && this.ExtendedProperties.MergeOrderWith(custom_widget.ExtendedProperties))
				{
					OnCollectionUpdate(ExtendedPropertiesCollectionMetadata, UpdateReason.ChildMoved);
				}
			}

			/// <summary>
			/// All child collections in a fixed order: the five field-backed ones sit between
			/// TextResources and the Metadata and Visible collections.
			/// </summary>
			public sealed override IEnumerable<CollectionMetadata> ChildCollections
			{
				get
				{
					yield return TextResourcesCollectionMetadata;
					yield return CustomPropertiesCollectionMetadata;
					yield return ChildPlaceholdersCollectionMetadata;
					yield return EventHandlersCollectionMetadata;
					yield return ExtendedEventsCollectionMetadata;
					yield return ExtendedPropertiesCollectionMetadata;
					yield return MetadataCollectionMetadata;
					yield return VisibleCollectionMetadata;
				}
			}

			/// <summary>
			/// Each field-backed collection accepts exactly one kind, compared by reference against
			/// its singleton Instance, and only if that kind is also allowed in this widget. For
			/// example, an ExtendedEvent kind offered to CustomProperties returns false.
			/// </summary>
			public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.CustomProperties:
						return childKind == AbstractObjectKind<CustomProperty.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.ChildPlaceholders:
						return childKind == AbstractNRWebWidgetKind<CustomPlaceholderWidget.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.EventHandlers:
						return childKind == NREvents.AbstractClientSideEventKind<global::ServiceStudio.Model.NRWebWidgetEvents.EventHandler.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.ExtendedEvents:
						return childKind == AbstractObjectKind<ExtendedEvent.Kind>.Instance && childKind.IsAllowedIn(this);
					case CollectionIndex.ExtendedProperties:
						return childKind == AbstractExtendedPropertyKind<ExtendedProperty.Kind>.Instance && childKind.IsAllowedIn(this);
					default:
						// The Visible collection is matched by value in the default branch and
						// accepts any expression kind that is allowed here.
						if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
						{
							return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
						}
						// Any other index, such as TextResources or Metadata, is decided by the
						// base class.
						return base.AcceptsKindInCollection(collectionIndex, childKind);
				}
			}

			/// <summary>
			/// Returns the backing field for each owned collection as stored, so the result can be
			/// null. skipUnloadedObjects is passed only to the base lookup.
			/// </summary>
			protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
			{
				switch (collectionIndex)
				{
					case CollectionIndex.CustomProperties:
						return _customProperties;
					case CollectionIndex.ChildPlaceholders:
						return _childPlaceholders;
					case CollectionIndex.EventHandlers:
						return _eventHandlers;
					case CollectionIndex.ExtendedEvents:
						return _extendedEvents;
					case CollectionIndex.ExtendedProperties:
						return _extendedProperties;
					default:
						if (collectionIndex == VisiblePropertyDescriptor.CollectionIndex)
						{
							// Visible is stored as a single value and wrapped as a sequence here.
							return Visible.ToSSSequence();
						}
						return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
				}
			}
		}
	}
}
