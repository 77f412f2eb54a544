/*
 * Describes several built-in web widget events (notify and click variants) to the model through
 * nested Kind classes. Each Kind reports its editable property descriptor and metadata pairs, its
 * runtime properties and its child collections as lazily enumerated sequences. OnNotify.Kind also
 * chooses a property group label based on the widget that owns the event. The scope cache and
 * scope entry classes cast their base owner references back to OnNotify, giving typed access to
 * the event they belong to.
 */
namespace ServiceStudio.Model
{

    // Class Definition
    public static partial class WebWidgetEvents
    {

        #region SubClasses

        public sealed partial class OnNotify :
            WebWidgetEvents.AbstractBuiltinAjaxEvent,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Web.Events.IBuiltinEvent,
            BridaNia.Model.UI.Web.Events.IOnNotify
        {

            #region Class

            public sealed partial class Kind :
                WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.OnNotify.Kind>
            {

                #region Methods

                /// <summary>
                /// The getter is an iterator, so the single pair is built each time the sequence is
                /// enumerated. It reuses the destination descriptor and metadata shared through
                /// AbstractAjaxEvent rather than defining its own.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.AbstractAjaxEvent.DestinationPropertyDescriptor, WebWidgetEvents.AbstractAjaxEvent.DestinationPropertyMetadata);
                    }
                }


                /// <summary>
                /// Returns an empty sequence rather than null, so callers can enumerate it directly
                /// and simply get zero runtime properties for OnNotify.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return System.Linq.Enumerable.Empty<BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }


                /// <summary>
                /// Yields the two child collections in a fixed order, metadata first and arguments
                /// second. Anything that depends on enumeration order sees them in that order.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return ServiceStudio.Model.AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                        yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    }
                }

                    

                /// <summary>
                /// Picks the label from the event's parent widget. For example, an OnNotify whose
                /// Parent is a charts web block instance gets "On Click", while a null obj or any
                /// other parent gets "On Notify". A non-null obj that is not an OnNotify makes the
                /// cast throw InvalidCastException.
                /// </summary>
                public override string GetPropertyGroup ( ServiceStudio.Model.Interfaces.IIntermediateObject obj  )
                {
                    // The null check comes first because && short-circuits, so a null obj never
                    // reaches the cast or the Parent access.
                    if (obj != null && ServiceStudio.Model.WidgetExtensions.IsChartsWebBlockInstance ( ((ServiceStudio.Model.WebWidgetEvents.OnNotify)obj).Parent ))
                    {
                        return "On Click";
                    }
                    return "On Notify";
                }
                #endregion
            }

            private partial class OnNotifyScopeCache :
                WebWidgetEvents.AbstractBuiltinAjaxEvent.AbstractBuiltinAjaxEventScopeCache
            {

                #region Constructors

                #endregion


                #region Properties

                /// <summary>
                /// Casts the base class's owner field to OnNotify. The cast throws
                /// InvalidCastException if that field holds another event type, and returns null if
                /// the field is null.
                /// </summary>
                private WebWidgetEvents.OnNotify Owner
                {
                    get
                    {
                        return (WebWidgetEvents.OnNotify)this.owner;
                    }
                }

                #endregion

                #region Methods
                #endregion
            }

            private partial class OnNotifyScopeEntry :
                WebWidgetEvents.AbstractBuiltinAjaxEvent.AbstractBuiltinAjaxEventScopeEntry
            {

                #region Constructors

                #endregion


                #region Properties

                /// <summary>
                /// Casts the base OwnerObject to OnNotify in the same way, throwing if it refers to
                /// a different type and passing a null through unchanged.
                /// </summary>
                private WebWidgetEvents.OnNotify Owner
                {
                    get
                    {
                        return (WebWidgetEvents.OnNotify)this.OwnerObject;
                    }
                }

                #endregion
            }

            #endregion
        }

        public sealed partial class ButtonOnClick :
            WebWidgetEvents.AbstractSubmitWidgetOnClickEvent,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Web.Events.IBuiltinEvent
        {

            #region Class

            public sealed partial class Kind :
                WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.ButtonOnClick.Kind>
            {

                #region Methods


                /// <summary>
                /// Yields four pairs in a fixed order. The first is the destination pair shared
                /// with AbstractSubmitWidgetOnClickEvent, followed by ButtonOnClick's own method,
                /// validation and confirmation message pairs. Consumers that rely on order see the
                /// destination before the button-specific properties.
                /// </summary>
                public override System.Collections.Generic.IEnumerable<BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyDescriptor, WebWidgetEvents.AbstractSubmitWidgetOnClickEvent.DestinationPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.ButtonOnClick.MethodPropertyDescriptor, WebWidgetEvents.ButtonOnClick.MethodPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.ButtonOnClick.ValidationPropertyDescriptor, WebWidgetEvents.ButtonOnClick.ValidationPropertyMetadata);
                        yield return BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(WebWidgetEvents.ButtonOnClick.ConfirmationMessagePropertyDescriptor, WebWidgetEvents.ButtonOnClick.ConfirmationMessagePropertyMetadata);
                    }
                }
                #endregion
            }

            #endregion
        }

        public sealed partial class ContainerOnClick :
            WebWidgetEvents.AbstractBuiltinAjaxEvent,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Web.Events.IBuiltinEvent,
            BridaNia.Model.UI.Web.Events.IOnClick
        {

            #region Class

            public sealed partial class Kind :
                WebWidgetEvents.AbstractBuiltinAjaxEventKind<WebWidgetEvents.ContainerOnClick.Kind>
            {

                #region Methods
                #endregion
            }

            #endregion
        }

        public sealed partial class EmailLinkOnClick :
            WebWidgetEvents.AbstractSubmitWidgetOnClickEvent,
            BridaNia.Model.IObject,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Web.Events.IBuiltinEvent
        {

            #region Class

            public sealed partial class Kind :
                WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<WebWidgetEvents.EmailLinkOnClick.Kind>
            {

                #region Methods
                #endregion
            }

            #endregion
        }

        #endregion

    }

}
