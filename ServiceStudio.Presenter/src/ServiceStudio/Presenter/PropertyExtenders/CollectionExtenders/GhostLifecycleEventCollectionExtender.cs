/*
 * Adds a ghost lifecycle-event property to interactive content nodes. The property applies only
 * for the GhostLifecycleEvent index, and only when the node has direct child lifecycle events that
 * contribute no properties. Its predefined values are those events. Choosing one binds the event
 * to a client action named after its handler, creating a default implementation when none exists,
 * and then opens that action.
 */
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NREvents;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.PropertyExtenders.CollectionExtenders;
using System.Collections.Generic;
using System.Linq;
using Model = ServiceStudio.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Presenter.Commands;
using static ServiceStudio.Model.NREvents;
using IContext = ServiceStudio.PluginAPI.Model.IContext;
using AbstractWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.PropertyExtenders.CollectionExtenders
{
    /// <summary>
    /// Creates collection properties for widget or BP lifecycle events get augmented with
    /// ghost-properties when the ghost-property is a lifecycle event.
    /// </summary>
    public class GhostLifecycleEventCollectionExtender : AutoRegistryCollectionExtender<GhostLifecycleEventCollectionExtender, AbstractWebInteractiveContentNode, AbstractLifecycleEvent>
    {
        /// <summary>
        /// The iterator yields at most one descriptor. It yields nothing for read-only nodes, or
        /// when a merge context is present.
        /// </summary>
        protected override IEnumerable<PropertyDescriptor> ExtendCollection(AbstractWebInteractiveContentNode ownerObject, IEnumerable<AbstractLifecycleEvent> children, CollectionIndex index, MergeContext context, bool forFindText)
            {
                if (!ownerObject.IsReadOnly && MergeContextExtensions.IsNone(context))
                {
                    yield return new LifecycleEventDescriptor();
                }
            }

            protected override bool AppliesTo(AbstractWebInteractiveContentNode obj, IEnumerable<AbstractLifecycleEvent> collection, CollectionIndex index)
            {
                return index == CollectionIndex.GhostLifecycleEvent && LifecycleEventDescriptor.GetChildLifecycleEvents(obj).Any();
            }
            /// <summary>
            /// The descriptor's getter returns null and its setter does nothing. The only effect of
            /// choosing a value comes from the SetValue override below.
            /// </summary>
            private class LifecycleEventDescriptor : PropertyDescriptor<AbstractWebInteractiveContentNode, AbstractLifecycleEvent>
            {
                public LifecycleEventDescriptor() : base(new PropertyDescriptorInfo(PropertyType.CrossReference, Resources.GhostLifecycleEvent, Resources.GhostLifecycleEvent, null, Resources.GhostLifecycleEventDescription, false, false, false, true, true, false,false, null), null, node => null, (node, evt) => { }) { }
                /// <summary>
                /// It always claims to have values, so the picker is offered even before the list
                /// is built.
                /// </summary>
                protected override bool HasPredefinedValuesIgnoringProviders(IObject obj) => true;
                /// <summary>
                /// The filter keeps only child events for which ContributesWithProperties(false) is
                /// false, which are the events not already exposed through their own properties.
                /// </summary>
                public static IEnumerable<AbstractLifecycleEvent> GetChildLifecycleEvents(AbstractObject owner) => owner.DirectChildren.OfType<AbstractLifecycleEvent>().Where(l => !l.ContributesWithProperties(false));
                protected override IEnumerable<PredefinedValue> GetPredefinedValuesIgnoringProviders(IObject obj, IContext context)
                {
                    var owner = obj.AsAbstractObject;
                    if (owner is AbstractWebInteractiveContentNode node)
                    {
                        // Each choice shows the event kind's display name for this node and the
                        // event's icon, and carries the event itself as its value.
                        return GetChildLifecycleEvents(node).Select(l => new PredefinedValue(l.AbstractObjectKind.GetDisplayName(node), l.Icon, l, isRealValue: true));
                    }
                    return Enumerable.Empty<PredefinedValue>();
                }

                protected override CommandResult SetValue(AbstractWebInteractiveContentNode node, AbstractLifecycleEvent evt)
                {
                    string handlerName = evt.HandlerName;

                    // SingleOrDefault returns null when no client action's display name equals the
                    // handler name, and throws when more than one does.
                    var action = node.ClientActions.SingleOrDefault(a => a.DisplayName == handlerName);

                    if (action == null)
                    {                        
                        // When no action matches, a default implementation is created for the
                        // event. Its single produced object is used as the action, and a null
                        // command or a null object list leaves action null.
                        var defaultImplementationCommand = CreateDefaultImplementationCommands.CreateDefaultImplementation(evt, null);
                       action = defaultImplementationCommand?.Objects?.SingleOrDefault() as NRFlows.ClientScreenActionFlow;
                    }
                
                    // No action means no command result, and the event stays unbound.
                    if (action == null)
                        return null;
                    
                    // The action is bound through the event's default property before the result
                    // that opens it is returned.
                    evt.DefaultProperty.SetValue(evt, action);
                    return CommandResult.Open(action);
                
                }
            }
    }
}
