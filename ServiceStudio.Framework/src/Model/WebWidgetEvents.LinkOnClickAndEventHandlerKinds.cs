/*
 * Defines the model kinds for two widget events: a link's click event and a custom widget's event
 * handler. Each nested Kind supplies the event's metadata, such as its tag and display names,
 * editable properties and child collections, and builds the event object from a key when it is
 * loaded or merged. IsAllowedInKind limits where each event may be placed. The nested scope cache
 * and scope entry classes add nothing to their base classes beyond typing the owner as the
 * concrete event.
 */
namespace ServiceStudio.Model
{
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.RuntimeCommon;
    using BridaNia.ObjectKeys;
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using static Flows;
    using BridaNia.Model;
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.Scope;
    using ServiceStudio.Model.Interfaces;
    using ServiceStudio.PluginAPI.Model.UI;

    public static partial class WebWidgetEvents
    {
        public sealed partial class LinkOnClick : AbstractSubmitWidgetOnClickEvent, BridaNia.Model.UI.Web.Events.ILinkOnClick
        {
            public sealed partial class Kind : AbstractSubmitWidgetOnClickEventKind<Kind>
            {
                /// <summary>
                /// Loaded once into a static field, so every LinkOnClick kind lookup returns the
                /// same Icon object.
                /// </summary>
                private static readonly Icon _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Link.ico");

                public override BridaNia.ObjectKeys.LocalKeyValue SignatureElementIndex { get { return (BridaNia.ObjectKeys.LocalKeyValue)113; } }

                public override string TagName { get { return "WebWidgetEvents.LinkOnClick"; } }
                public override string DisplayName { get { return "On Click"; } }
                public override Icon Icon { get { return _icon; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }
                /// <summary>
                /// Both the loader path and the merge path construct the same LinkOnClick type from
                /// the key, so loaded and merged events behave the same.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new LinkOnClick(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new LinkOnClick(key); }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass. The parent must satisfy the base rules and must also
                    // be exactly the singleton kind for Link. Because this is an equality test,
                    // any other kind fails even if it is related to Link.
                    return BaseIsAllowedInKind(parentKind) && parentKind == WebWidgets.AbstractSubmitWidgetKind<WebWidgets.Link.Kind>.Instance;
                }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgetEvents_LinkOnClick; } }

                /// <summary>
                /// Order matters here: the properties are enumerated as destination, method,
                /// validation and then confirmation message.
                /// </summary>
                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(MethodPropertyDescriptor, MethodPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ValidationPropertyDescriptor, ValidationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ConfirmationMessagePropertyDescriptor, ConfirmationMessagePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string /* value name */, bool /* standard/meta value */, string /* value */>> RuntimeProperties
                {
                    // Returns an empty sequence rather than null, so callers can enumerate without
                    // checking.
                    get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
                }
    
                /// <summary>
                /// Declares two child collections: the shared metadata collection and the submit
                /// event's arguments collection.
                /// </summary>
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                        yield return AbstractSubmitWidgetOnClickEvent.ArgumentsCollectionMetadata;
                    }
                }

                /// <summary>
                /// Chooses what to create when a property has no value. For example, an empty
                /// Destination yields the web screen action flow kind, while any other property is
                /// left to the base kind.
                /// </summary>
                public override AbstractObjectKind GetKindToCreateForEmptyProperty(AbstractObject owner, PropertyDescriptor prop)
                {
                    if (prop == DestinationPropertyDescriptor)
                    {
                        return AbstractScreenActionFlowKind<WebScreenAction.Kind>.Instance;
                    }

                    return base.GetKindToCreateForEmptyProperty(owner, prop);
                }
            }

            private class LinkOnClickScopeCache : AbstractSubmitWidgetOnClickEventScopeCache
            {
                /// <summary>
                /// Recasts the base owner field. The constructor accepts only a LinkOnClick, so the
                /// cast holds for instances built through it.
                /// </summary>
                private LinkOnClick Owner => (LinkOnClick)owner;

                public LinkOnClickScopeCache(LinkOnClick owner) : base(owner) {}

                protected override void AddEntries()
                {
                    // Adds no entries of its own, so the scope matches that of the base submit
                    // click event.
                    base.AddEntries();
                }
            }

            private class LinkOnClickScopeEntry : AbstractSubmitWidgetOnClickEventScopeEntry
            {
                private LinkOnClick Owner => (LinkOnClick)OwnerObject;

                /// <summary>
                /// Passes parent, context and owner straight to the base entry.
                /// </summary>
                public LinkOnClickScopeEntry(ScopeEntry parent, AbstractObject context, LinkOnClick owner)
                    : base(parent, context, owner)
                { }
            }
    
        }

        public sealed partial class EmailLinkOnClick : AbstractSubmitWidgetOnClickEvent
        {
        }

        public sealed partial class EventHandler : AbstractAjaxEvent, ServiceStudio.PluginAPI.Model.UI.IEventHandler
        {
            public sealed partial class Kind : AbstractAjaxEventKind<Kind>
            {
                public override string TagName { get { return "WebWidgetEvents.EventHandler"; } }
                public override string DisplayName { get { return "On Event"; } }
                public override bool ExcludeFromAutoDoc { get { return true; } }
                /// <summary>
                /// As with the link click, the loader and merge paths both create the same
                /// EventHandler type.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) { return new EventHandler(key); }
                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) { return new EventHandler(key); }
                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Unlike the link check, this is a type test. Any parent kind that is a
                    // CustomWidget.Kind or derives from it passes, as long as the base rules also
                    // allow it.
                    return BaseIsAllowedInKind(parentKind) && parentKind is WebWidgets.CustomWidget.Kind;
                }
                public override string DocName { get { return "OnEvent"; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgetEventHandler; } }

                public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // Exposes only destination and event name. It has none of the method,
                        // validation or confirmation properties that the link click has.
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                        yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(EventNamePropertyDescriptor, EventNamePropertyMetadata);
                    }
                }

                public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        return Enumerable.Empty<Triplet<string, bool, string>>();
                    }
                }

                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        yield return AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                        // Uses the AJAX event's arguments collection, not the submit event's.
                        yield return AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    }
                }

                /// <summary>
                /// Ignores obj, so every handler of this kind is placed in the "Events" group.
                /// </summary>
                public override string GetPropertyGroup(IIntermediateObject obj)
                {
                    return "Events";
                }
            }

            private class EventHandlerScopeCache : AbstractAjaxEventScopeCache
            {
                /// <summary>
                /// The cast is valid because the constructor below takes only an EventHandler.
                /// </summary>
                private EventHandler Owner => (EventHandler)owner;

                public EventHandlerScopeCache(EventHandler owner) : base(owner) { }

                protected override void AddEntries()
                {
                    // Adds no entries beyond those of the base AJAX event scope.
                    base.AddEntries();
                }
            }

            private class EventHandlerScopeEntry : AbstractAjaxEventScopeEntry
            {
                private EventHandler Owner => (EventHandler)OwnerObject;

                /// <summary>
                /// Forwards all three arguments unchanged to the base AJAX scope entry.
                /// </summary>
                public EventHandlerScopeEntry(ScopeEntry parent, AbstractObject context, EventHandler owner)
                    : base(parent, context, owner)
                { }
            }
        }
    }
}
