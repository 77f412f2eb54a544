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
        
        public sealed partial class OnChange : AbstractBuiltinAjaxEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, BridaNia.Model.UI.Web.Events.IOnChange
        {
            /// <summary>
            /// Kind for the value change event. It uses the Ajax base, with Destination as its only
            /// property, plus the Metadata and Arguments collections. It is owned by the triggering
            /// widget and runs on server and client.
            /// </summary>
            public new sealed partial class Kind : AbstractBuiltinAjaxEventKind<OnChange.Kind>
            {

                #region PropertyMetadataCollection
                /// <summary>
                /// Same two collections, in the same order, as OnNotify and EventHandler. Keep them
                /// aligned if the shared Ajax collections change.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionMetadataCollection() {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return AbstractAjaxEvent.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// Uses AbstractAjaxEvent's Destination descriptor, not the submit-click one.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataCollection() {
                    // Inherited from Event
                    yield return Pair.Create((PropertyDescriptor)AbstractAjaxEvent.DestinationPropertyDescriptor, AbstractAjaxEvent.DestinationPropertyMetadata);
                }
                #endregion

                // Prevent this delegate from being optimized after native-aot,
                // to avoid the runtime throwing an MissingMethodException trying to
                // invoke the underlying method.
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(OnChange))]
                private static OnChange ConstructEvent(Kind providerKind) {
                    // The DynamicDependency on OnChange keeps this constructor reachable after
                    // native AOT.
                    return new OnChange(providerKind);
                }

                // Use a field to cache the metadata (WARNING: Don't use a property to avoid 
                // problems related to object construction order).
                // This is being cached, as it should be immutable by plugin convention.
                // Please modify gettext-convert.ts if this convention is proved wrong.
                public override Plugins.Model.IMetaObjectKind Metadata { get; } = new BuiltinMetaObjectKind(
                    unique_name: "BridaNiaUI$OnChange",
                    obsolete: false,
                    excludeFromIndex: false) {
                        ConstructEvent = Kind.ConstructEvent,
                        Properties =GetPropertyMetadataCollection(),
                        Icon = global::ServiceStudio.Model.WebWidgetEvents.OnChange.Icon,
                        TriggeringObject = WidgetPropertiesDescriptions.EventOwnerPropertyDescriptor,
                        Collections = GetCollectionMetadataCollection(),
                        RequiredEnvironment = EnvironmentType.Server | EnvironmentType.Client
                };
            }
        }
    }
}
