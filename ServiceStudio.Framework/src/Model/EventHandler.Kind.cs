#region Imports
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;


using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

#endregion

namespace ServiceStudio.Model
{
    public static  partial class WebWidgetEvents
    {
        // BUILTIN EVENT
        
        public sealed partial class EventHandler : AbstractAjaxEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, IEventHandler
        {
            #region Metadata

            /// <summary>
            /// Kind for the generic event handler. It is the only kind here with no
            /// TriggeringObject, and the only one that sets OutputParameter, so it is not bound to
            /// an owning widget.
            /// </summary>
            public new sealed partial class Kind : AbstractAjaxEventKind<EventHandler.Kind>
            {

                #region PropertyMetadataCollection
                /// <summary>
                /// The order is MetadataCollectionMetadata, then ArgumentsCollectionMetadata. It is
                /// an iterator, so it is re-run each time the sequence is enumerated; a side effect
                /// added here would repeat.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionMetadataCollection() {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Destination comes first, then EventName, and that is the order the properties
                /// are listed in. EventName is the one property this kind adds beyond the inherited
                /// Destination.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataCollection() {
                    // Inherited from Event
                    yield return Pair.Create((PropertyDescriptor)AbstractAjaxEvent.DestinationPropertyDescriptor, AbstractAjaxEvent.DestinationPropertyMetadata);
                    // Inherited from EventHandler
                    yield return Pair.Create((PropertyDescriptor)EventHandler.EventNamePropertyDescriptor, EventHandler.EventNamePropertyMetadata);
                }
                #endregion

                // Prevent this delegate from being optimized after native-aot,
                // to avoid the runtime throwing an MissingMethodException trying to
                // invoke the underlying method.
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(EventHandler))]
                private static EventHandler ConstructEvent(Kind providerKind) {
                    // The DynamicDependency attribute keeps the EventHandler members under native
                    // AOT. Without it, invoking this delegate could throw MissingMethodException.
                    return new EventHandler (providerKind);
                }

                // Use a field to cache the metadata (WARNING: Don't use a property to avoid 
                // problems related to object construction order).
                // This is being cached, as it should be immutable by plugin convention.
                // Please modify gettext-convert.ts if this convention is proved wrong.
                public override Plugins.Model.IMetaObjectKind Metadata { get; } = new BuiltinMetaObjectKind(
                    unique_name: "BridaNiaUI$EventHandler",
                    obsolete: false,
                    excludeFromIndex: false) {
                        ConstructEvent = Kind.ConstructEvent,
                        Properties =GetPropertyMetadataCollection(),
                        Icon = BridaNia.Model.UI.Web.Events.EventHandler.Icon,
                        Collections = GetCollectionMetadataCollection(),
                        OutputParameter = EventOutputParameterPropertyDescriptor,
                        RequiredEnvironment = EnvironmentType.Server | EnvironmentType.Client
                };
            }
            #endregion



        }
    }
}
