/*
 * Defines the static collection descriptors that this part of CustomWidget holds, one each for
 * extended properties, extended events, event handlers, child placeholders and custom properties.
 * Each descriptor pairs a CollectionIndex slot with a name, the "All" argument and the Kind type
 * of its elements, followed by a fixed run of boolean flags. Because they are static readonly
 * fields, every CustomWidget instance shares the same five descriptors.
 */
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
            private static readonly CollectionMetadata ExtendedPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedProperties, "ExtendedProperties", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Uses the same flag pattern as the extended-properties descriptor; only the slot, the
            /// name and the element Kind differ.
            /// </summary>
            private static readonly CollectionMetadata ExtendedEventsCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ExtendedEvents, "ExtendedEvents", false, false, true, false, false, false, false, null, "All", false, typeof(ExtendedEvent.Kind), false, false, false, false, false, false, false, false, false, false);
            /// <summary>
            /// Unlike its siblings, this descriptor passes null instead of a name and sets one
            /// later flag to true, so it is the only one of the five that differs in that position.
            /// </summary>
            private static readonly CollectionMetadata EventHandlersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.EventHandlers, null, false, false, true, false, false, false, false, null, "All", false, typeof(NRWebWidgetEvents.EventHandler.Kind), false, false, false, false, true, false, false, false, false, false);
            /// <summary>
            /// Given the name "Placeholders" rather than its index name, and the only descriptor
            /// here whose first boolean is true.
            /// </summary>
            private static readonly CollectionMetadata ChildPlaceholdersCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.ChildPlaceholders, "Placeholders", true, false, true, false, false, false, false, null, "All", false, typeof(CustomPlaceholderWidget.Kind), false, false, false, false, false, false, false, false, false, false);

            /// <summary>
            /// Given the name "Properties", with the same flags as the extended-properties
            /// descriptor.
            /// </summary>
            private static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            #endregion

        }
    }
}
