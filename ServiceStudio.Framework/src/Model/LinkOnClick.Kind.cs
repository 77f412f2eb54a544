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
        
        public sealed partial class LinkOnClick : AbstractSubmitWidgetOnClickEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent, BridaNia.Model.UI.Web.Events.ILinkOnClick
        {
            /// <summary>
            /// Kind for the link click event. It has the largest property list here: Destination,
            /// Method, Validation and ConfirmationMessage. It is triggered by the event owner and
            /// runs on both server and client.
            /// </summary>
            public new sealed partial class Kind : AbstractSubmitWidgetOnClickEventKind<LinkOnClick.Kind>
            {

                #region PropertyMetadataCollection
                /// <summary>
                /// The Arguments collection comes from AbstractSubmitWidgetOnClickEvent, matching
                /// the submit base class. The Ajax kinds take theirs from AbstractAjaxEvent.
                /// </summary>
                private static IEnumerable<CollectionMetadata> GetCollectionMetadataCollection() {
                    yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                    yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                }

                /// <summary>
                /// The inherited Destination property is yielded first and the link-specific
                /// properties follow it. Reordering these lines reorders how the properties are
                /// enumerated.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataCollection() {
                    // Inherited from Event
                    yield return Pair.Create((PropertyDescriptor)AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor, AbstractSubmitWidgetOnClickEvent.DestinationPropertyMetadata);
                    // Method is declared on LinkOnClick itself, unlike Destination, which comes
                    // from the base class.
                    yield return Pair.Create((PropertyDescriptor)LinkOnClick.MethodPropertyDescriptor, LinkOnClick.MethodPropertyMetadata);
                    // Validation is likewise declared on LinkOnClick.
                    yield return Pair.Create((PropertyDescriptor)LinkOnClick.ValidationPropertyDescriptor, LinkOnClick.ValidationPropertyMetadata);
                    // ConfirmationMessage is the last property listed for this kind.
                    yield return Pair.Create((PropertyDescriptor)LinkOnClick.ConfirmationMessagePropertyDescriptor, LinkOnClick.ConfirmationMessagePropertyMetadata);
                }
                #endregion

                // Prevent this delegate from being optimized after native-aot,
                // to avoid the runtime throwing an MissingMethodException trying to
                // invoke the underlying method.
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(LinkOnClick))]
                private static LinkOnClick ConstructEvent(Kind providerKind) {
                    // Kept under native AOT by the DynamicDependency on LinkOnClick. Removing that
                    // attribute risks a MissingMethodException at runtime.
                    return new LinkOnClick(providerKind);
                }

                // Use a field to cache the metadata (WARNING: Don't use a property to avoid 
                // problems related to object construction order).
                // This is being cached, as it should be immutable by plugin convention.
                // Please modify gettext-convert.ts if this convention is proved wrong.
                public override Plugins.Model.IMetaObjectKind Metadata { get; } = new BuiltinMetaObjectKind(
                    unique_name: "BridaNiaUI$LinkOnClick",
                    obsolete: false,
                    excludeFromIndex: false) {
                        ConstructEvent = Kind.ConstructEvent,
                        Properties = GetPropertyMetadataCollection(),
                        Icon = global::ServiceStudio.Model.WebWidgetEvents.LinkOnClick.Icon,
                        TriggeringObject = WidgetPropertiesDescriptions.EventOwnerPropertyDescriptor,
                        Collections = GetCollectionMetadataCollection(),
                        RequiredEnvironment = EnvironmentType.Server | EnvironmentType.Client
                };
            }
        }
    }
}
