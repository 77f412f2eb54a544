/*
 * Models the builtin On Click AJAX event that may sit only under a Container widget. Its nested
 * Kind gives the model framework the event's metadata: tag and display names, the allowed parent,
 * a single Destination property, no runtime properties, and Metadata and Arguments child
 * collections. Kind also builds instances, using the same key constructor whether an object is
 * loaded or merged. The scope cache and scope entry subclasses only cast their stored owner back
 * to ContainerOnClick and otherwise keep the base AJAX event behaviour.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
    partial class WebWidgetEvents
    {
        public sealed partial class ContainerOnClick : AbstractBuiltinAjaxEvent, IBuiltinEvent, IOnClick
        {
            public sealed partial class Kind : AbstractBuiltinAjaxEventKind<Kind>
            {
                public override string TagName { get { return "WebWidgetEvents.ContainerOnClick"; } }

                public override string DisplayName { get { return "On Click"; } }

                public override bool ExcludeFromAutoDoc { get { return true; } }

                /// <summary>
                /// Loading and merging both build a plain ContainerOnClick from the key, so the two
                /// paths give objects of the same shape.
                /// </summary>
                protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
                {
                    return new ContainerOnClick(key);
                }

                protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
                {
                    return new ContainerOnClick(key);
                }

                public override bool IsAllowedInKind(AbstractObjectKind parentKind)
                {
                    // Both checks must pass. The reference comparison against the Container kind
                    // singleton accepts only that exact kind, so any other parent kind is rejected
                    // even when the base check allows it.
                    return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, WebWidgets.Container.Kind.Instance);
                }

                /// <summary>
                /// Points the signature at the DESTINATION slot of the AJAX event signature index,
                /// cast to the local key type the framework expects.
                /// </summary>
                public override LocalKeyValue SignatureElementIndex { get { return (LocalKeyValue)WebWidgetEvents.AbstractAjaxEvent.SignatureIndex.DESTINATION; } }

                public override string DocName { get { return "OnClick"; } }

                public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.WebWidgetEvents_ContainerOnClick; } }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Pair<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>> Properties
                {
                    get
                    {
                        // A single pair is yielded, so Destination is the only property this kind
                        // describes.
                        yield return global::BridaNia.RuntimeCommon.Pair.Create<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor, PropertyMetadata>(DestinationPropertyDescriptor, DestinationPropertyMetadata);
                    }
                }

                public override IEnumerable<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>> RuntimeProperties
                {
                    get
                    {
                        // An empty sequence means this event declares no runtime properties.
                        return Enumerable.Empty<global::BridaNia.RuntimeCommon.Triplet<string, bool, string>>();
                    }
                }
                
                public override IEnumerable<CollectionMetadata> Children
                {
                    get
                    {
                        // Yields two collections, Metadata first and then the Arguments collection
                        // inherited from the AJAX event base.
                        yield return ServiceStudio.Model.AbstractBuiltinWebWidgetEvent.MetadataCollectionMetadata;
                        yield return WebWidgetEvents.AbstractAjaxEvent.ArgumentsCollectionMetadata;
                    }
                }

                public override string GetPropertyGroup(IIntermediateObject obj)
                {
                    // Returns a fixed group name whatever object is passed in.
                    return "On Click";
                }

            }

            private class ContainerOnClickScopeCache : AbstractBuiltinAjaxEventScopeCache
            {
                /// <summary>
                /// The cast throws if the base owner is not a ContainerOnClick; the constructor's
                /// typed parameter is what keeps it valid.
                /// </summary>
                private ContainerOnClick Owner => (ContainerOnClick)this.owner;

                public ContainerOnClickScopeCache(ContainerOnClick owner)
                    : base(owner) { }

                protected override void AddEntries()
                {
                    // Adds no entries of its own, so the scope matches that of the base AJAX
                    // event.
                    base.AddEntries();
                }
            }

            private class ContainerOnClickScopeEntry : AbstractBuiltinAjaxEventScopeEntry
            {
                private ContainerOnClick Owner => (ContainerOnClick)this.OwnerObject;

                public ContainerOnClickScopeEntry(ScopeEntry parent, AbstractObject context, ContainerOnClick owner)
                    : base(parent, context, owner) { }
            }
        }
    }
}
