using System;
using System.Linq;
using C5;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model {

    public static partial class NRWebWidgets {
        public partial class CustomWidget : AbstractTopLevelWidget, IReferenceableCustomObject, IGridChildWidget, IObjectWithSizeProperties, IObjectWithExtendedProperties, IObjectWithExtendedEvents, IWebCustomWidget, IWidgetWithDesignMode, Interfaces.NRWebWidgetInterfaces.ICustomWidget, ServiceStudio.PluginAPI.Model.UI.IWidgetWithPlaceholders, ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers, IWidgetThatCanHandleDrop, CustomWidgetCommonBehaviors.ICustomWidgetCommon, IWidgetWithFormatting {


            // Overridden methods
            #region Overridden properties and methods
            protected override void InternalVerifyChildContained(global::ServiceStudio.PluginAPI.Model.IModelObject child, int indexInParent) {
                // The child is dispatched by ObjectKind. The assertion in each case checks in
                // debug builds that the runtime type matches the kind before the cast.
                switch (child.ObjectKind) {
                    case ModelObjectKind.NRWebWidgetProperty:
                        DebugExtensions.AssertIsInstanceOf(typeof(CustomProperty), child);
                        // Collections.Initialize creates the collection on the first child of this
                        // kind and hands it back, so the result must be assigned. Until then the
                        // collection stays null, which is why the cache invalidation below checks
                        // for null.
                        this.CustomProperties = Collections.Initialize(this.CustomProperties, (AbstractObject)this, CustomPropertiesCollectionMetadata);
                        // The Add result goes to a debug check, so a failed insert shows up in
                        // debug builds while the switch still carries on.
                        DebugExtensions.AndCheckResult(this.CustomProperties.Add((CustomProperty)child));
                        break;
                    case ModelObjectKind.NRWebWidgetPlaceholder:
                        DebugExtensions.AssertIsInstanceOf(typeof(NRWebWidgets.CustomPlaceholderWidget), child);
                        this.ChildPlaceholders = Collections.Initialize(this.ChildPlaceholders, (AbstractObject)this, ChildPlaceholdersCollectionMetadata);
                        DebugExtensions.AndCheckResult(this.ChildPlaceholders.Add((NRWebWidgets.CustomPlaceholderWidget)child));
                        break;
                    case ModelObjectKind.NRWebWidgetEventHandler:
                        DebugExtensions.AssertIsInstanceOf(typeof(NRWebWidgetEvents.EventHandler), child);
                        this.EventHandlers = Collections.Initialize(this.EventHandlers, (AbstractObject)this, EventHandlersCollectionMetadata);
                        DebugExtensions.AndCheckResult(this.EventHandlers.Add((NRWebWidgetEvents.EventHandler)child));
                        break;
                    case ModelObjectKind.ExtendedEvent:
                        DebugExtensions.AssertIsInstanceOf(typeof(ExtendedEvent), child);
                        this.ExtendedEvents = Collections.Initialize(this.ExtendedEvents, (AbstractObject)this, ExtendedEventsCollectionMetadata);
                        DebugExtensions.AndCheckResult(this.ExtendedEvents.Add((ExtendedEvent)child));
                        break;
                    case ModelObjectKind.ExtendedProperty:
                        DebugExtensions.AssertIsInstanceOf(typeof(ExtendedProperty), child);
                        this.ExtendedProperties = Collections.Initialize(this.ExtendedProperties, (AbstractObject)this, ExtendedPropertiesCollectionMetadata);
                        DebugExtensions.AndCheckResult(this.ExtendedProperties.Add((ExtendedProperty)child));
                        break;
                    default:
                        base.InternalVerifyChildContained(child, indexInParent);
                        break;
                }

                // Always invalidate the verify during child contained.
                this.InvalidateChildrenVerifyCache();
            }

            protected override void InternalVerifyChildNotContained(global::ServiceStudio.PluginAPI.Model.IModelObject child, int indexInParent) {

                // This must mirror the kinds handled in InternalVerifyChildContained, so each kind
                // is removed from the collection it was added to.
                switch (child.ObjectKind) {
                    case ModelObjectKind.NRWebWidgetProperty:
                        DebugExtensions.AssertIsInstanceOf(typeof(CustomProperty), child);
                        // Removal is by indexInParent, not by reference. The index must match the
                        // child's position in this collection, and the collection must already
                        // exist because the child was added earlier.
                        this.CustomProperties.RemoveAt(indexInParent);
                        break;
                    case ModelObjectKind.NRWebWidgetPlaceholder:
                        DebugExtensions.AssertIsInstanceOf(typeof(NRWebWidgets.CustomPlaceholderWidget), child);
                        this.ChildPlaceholders.RemoveAt(indexInParent);
                        break;
                    case ModelObjectKind.NRWebWidgetEventHandler:
                        DebugExtensions.AssertIsInstanceOf(typeof(NRWebWidgetEvents.EventHandler), child);
                        this.EventHandlers.RemoveAt(indexInParent);
                        break;
                    case ModelObjectKind.ExtendedEvent:
                        DebugExtensions.AssertIsInstanceOf(typeof(ExtendedEvent), child);
                        this.ExtendedEvents.RemoveAt(indexInParent);
                        break;
                    case ModelObjectKind.ExtendedProperty:
                        DebugExtensions.AssertIsInstanceOf(typeof(ExtendedProperty), child);
                        this.ExtendedProperties.RemoveAt(indexInParent);
                        break;
                    default:
                        base.InternalVerifyChildNotContained(child, indexInParent);
                        break;
                }

                // Same as on add: every removal invalidates the cached verification of the
                // dependent children, whatever kind was removed.
                this.InvalidateChildrenVerifyCache();
            }

            /// <summary>
            /// Clears the cached self-verification of extended properties, extended events and
            /// custom properties so it is recomputed against the current set of children.
            /// </summary>
            private void InvalidateChildrenVerifyCache() {
                // A null collection means no child of that kind has been added yet, so there is
                // nothing to invalidate.
                if (this.ExtendedProperties != null) {
                    this.ExtendedProperties.Each(extProp => extProp.InvalidateSelfVerifyCache());
                }
                if (this.ExtendedEvents != null) {
                    this.ExtendedEvents.Each(extEvent => extEvent.InvalidateSelfVerifyCache());
                }
                if (this.CustomProperties != null) {
                    this.CustomProperties.Each(prop => prop.InvalidateSelfVerifyCache());
                    this.CustomProperties.Where((p) => p.IsBuiltInProperty).Apply((o) => o.InvalidateSelfVerifyCache());
                }
            }
            private static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata<CustomWidget, ExtendedProperty>(SerializationXmlTags.ExtendedPropertyCollectionXmlTag, (obj) => obj._extendedProperties, (obj, val) => obj._extendedProperties = val);
            private static readonly CollectionMetadata ExtendedEventsCollectionMetadata = new CollectionMetadata<CustomWidget, ExtendedEvent>(SerializationXmlTags.ExtendedEventCollectionXmlTag, (obj) => obj._extendedEvents, (obj, val) => obj._extendedEvents = val);
            private static readonly CollectionMetadata EventHandlersCollectionMetadata = new CollectionMetadata<CustomWidget, NRWebWidgetEvents.EventHandler>(SerializationXmlTags.NRWebEventHandlerCollectionXmlTag, (obj) => obj._eventHandlers, (obj, val) => obj._eventHandlers = val);
            private static readonly CollectionMetadata ChildPlaceholdersCollectionMetadata = new CollectionMetadata<CustomWidget, CustomPlaceholderWidget>(NRWebWidgets.CustomPlaceholderWidget.CollectionTag, (obj) => obj._childPlaceholders, (obj, val) => obj._childPlaceholders = val);

            /// <summary>
            /// Each metadata ties a collection to its serialization tag and to the backing field,
            /// which is read and written through the getter and setter lambdas.
            /// Collections.Initialize is given this metadata when it creates the collection.
            /// </summary>
            private static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata<CustomWidget, CustomProperty>(SerializationXmlTags.NRWebWidgetPropertyCollectionXmlTag, (obj) => obj._customProperties, (obj, val) => obj._customProperties = val);
            #endregion

        }
    }
}
