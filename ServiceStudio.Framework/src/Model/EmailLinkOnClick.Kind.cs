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

        public sealed partial class EmailLinkOnClick : AbstractSubmitWidgetOnClickEvent, BridaNia.Model.UI.Web.Events.IBuiltinEvent
        {
            /// <summary>
            /// Kind for the e-mail link click event. Its Metadata lists only the Destination
            /// property and, unlike LinkOnClick, declares no Collections, so this event exposes no
            /// arguments or metadata collections.
            /// </summary>
            public new sealed partial class Kind : AbstractSubmitWidgetOnClickEventKind<EmailLinkOnClick.Kind>
            {

                #region PropertyMetadataCollection
                 
                /// <summary>
                /// Yields the Destination pair only. The cast to PropertyDescriptor is needed so
                /// Pair.Create infers the element type the Properties sequence expects.
                /// </summary>
                private static IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> GetPropertyMetadataCollection() {
                    // Inherited from Event
                    yield return Pair.Create((PropertyDescriptor)AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor, AbstractSubmitWidgetOnClickEvent.DestinationPropertyMetadata);
                }
                #endregion

                // Prevent this delegate from being optimized after native-aot,
                // to avoid the runtime throwing an MissingMethodException trying to
                // invoke the underlying method.
                [System.Diagnostics.CodeAnalysis.DynamicDependency(System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.All, typeof(EmailLinkOnClick))]
                private static EmailLinkOnClick ConstructEvent(Kind providerKind) {
                    // Passing the Kind through ties the new event to this metadata. The
                    // DynamicDependency attribute keeps the EmailLinkOnClick members, so this
                    // constructor call survives native AOT trimming.
                    return new EmailLinkOnClick(providerKind);
                }

                // Use a field to cache the metadata (WARNING: Don't use a property to avoid
                // problems related to object construction order).
                // This is being cached, as it should be immutable by plugin convention.
                // Please modify gettext-convert.ts if this convention is proved wrong.
                public override Plugins.Model.IMetaObjectKind Metadata { get; } = new BuiltinMetaObjectKind(
                    unique_name: "BridaNiaUI$EmailLinkOnClick",
                    obsolete: false,
                    excludeFromIndex: false) {
                        ConstructEvent = Kind.ConstructEvent,
                        Properties = GetPropertyMetadataCollection(),
                        Icon = global::ServiceStudio.Model.WebWidgetEvents.EmailLinkOnClick.Icon,
                        TriggeringObject = WidgetPropertiesDescriptions.EventOwnerPropertyDescriptor,
                        RequiredEnvironment = EnvironmentType.Server | EnvironmentType.Client
                };
            }
        }
    }
}
