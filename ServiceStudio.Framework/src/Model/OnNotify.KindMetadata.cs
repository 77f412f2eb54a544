#region Imports

using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;



#endregion

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        // BUILTIN EVENT
        
        public sealed partial class OnNotify : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, BridaNia.Model.UI.Web.Events.IOnNotify
        {
            /// <summary>
            /// Kind for the notification event. Its metadata is identical in shape to OnChange and
            /// differs only in unique name, icon and event type. The unique_name
            /// "BridaNiaUI$OnNotify" must stay distinct from the other kinds.
            /// </summary>
            public new sealed partial class Kind : AbstractBuiltinAjaxEventKind<OnNotify.Kind>
            {

                #region PropertyMetadataCollection
                /// <summary>
                /// Metadata first, then Arguments, taken from the Ajax base as in OnChange.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionMetadataCollection() {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Destination from AbstractAjaxEvent is the only property this kind declares.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataCollection() {
                    // Inherited from Event
                    yield return Pair.Create((PropertyDescriptor)AbstractAjaxEvent.DestinationPropertyDescriptor, AbstractAjaxEvent.DestinationPropertyMetadata);
                }
                #endregion

                // Prevent this delegate from being optimized after native-aot,
                // to avoid the runtime throwing an MissingMethodException trying to
                // invoke the underlying method.
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(OnNotify))]
                private static OnNotify ConstructEvent(Kind providerKind) {
                    // The DynamicDependency on OnNotify prevents trimming from removing the
                    // constructor that this delegate calls.
                    return new OnNotify(providerKind);
                }

                // Use a field to cache the metadata (WARNING: Don't use a property to avoid 
                // problems related to object construction order).
                // This is being cached, as it should be immutable by plugin convention.
                // Please modify gettext-convert.ts if this convention is proved wrong.
                public override Plugins.Model.IMetaObjectKind Metadata { get; } = new BuiltinMetaObjectKind(
                    unique_name: "BridaNiaUI$OnNotify",
                    obsolete: false,
                    excludeFromIndex: false) {
                        ConstructEvent = Kind.ConstructEvent,
                        Properties =GetPropertyMetadataCollection(),
                        Icon = global::ServiceStudio.Model.WebWidgetEvents.OnNotify.Icon,
                        TriggeringObject = WidgetPropertiesDescriptions.EventOwnerPropertyDescriptor,
                        Collections = GetCollectionMetadataCollection(),
                        RequiredEnvironment = EnvironmentType.Server | EnvironmentType.Client
                };
            }
        }
    }
}
