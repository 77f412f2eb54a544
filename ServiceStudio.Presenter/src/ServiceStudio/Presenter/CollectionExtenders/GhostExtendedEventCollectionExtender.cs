/*
 * Adds event-name and handler placeholders after the ExtendedEvents collection of any parent of
 * extended events, except where that parent is, or lies inside, an EmailScreen.
 */
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Presenter.PropertyExtenders.PropertyDescriptors;
using System.Collections.Generic;

namespace ServiceStudio.Presenter.CollectionExtenders
{
    public class GhostExtendedEventCollectionExtender
        : AbstractGhostPropertyCollectionExtender<GhostExtendedEventCollectionExtender, IParent<ExtendedEvent>, ExtendedEvent>
    {
        public GhostExtendedEventCollectionExtender()
            : base(CollectionIndex.ExtendedEvents)
        { }

        /// <summary>
        /// The EmailScreen test runs before the base checks, so such objects never receive these
        /// entries even when the collection index matches.
        /// </summary>
        protected override bool AppliesTo(IParent<ExtendedEvent> obj, IEnumerable<ExtendedEvent> collection, CollectionIndex index)
            => !obj.AsAbstractObject.IsOrIsInside<EmailScreen>() && base.AppliesTo(obj, collection, index);

        protected override IEnumerable<PropertyDescriptor> CreateGhostProperties(IParent<ExtendedEvent> obj, int ghostChildIndex, bool forFindText)
        {
            // Wrappers take a one-based position: with two events, ghostChildIndex is 2 and the
            // placeholders use 3.
            int index = ghostChildIndex + 1;

            yield return new ExtendedEventWrapperPropertyDescriptor<string>(obj, null, ExtendedEvent.EventNamePropertyDescriptor, index);
            yield return new ExtendedEventWrapperPropertyDescriptor<IExecutableWebDestinationWithNoOutputs>(obj, null, ExtendedEvent.HandlerPropertyDescriptor, index);
        }
    }
}
