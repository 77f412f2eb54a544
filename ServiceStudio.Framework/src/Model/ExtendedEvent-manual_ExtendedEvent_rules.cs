/*
 * Gives the event object its rule-level behaviour. Explicit interface members map the mobile-event
 * contract onto the class's own name, handler, argument, metadata and text-resource members.
 * Verification flags an event that has a name but no handler, after running the base checks and
 * any extra checks of an enclosing object with extended events. IsValidDestination limits which
 * client-side destinations may be chosen as the handler, measured against the nearest enclosing
 * screen flow node. The merge identity is built from the event's position among its siblings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Hashes;
using ServiceStudio.Model.API;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using static ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model
{
    public sealed partial class ExtendedEvent
    {
        #region IEvent

        /// <summary>
        /// The interface's Event name is just another view of EventName, so reads and writes
        /// through either one see the same value.
        /// </summary>
        string BridaNia.Model.UI.Mobile.Events.IEvent.Event
        {
            get { return EventName; }
            set { EventName = value; }
        }

        BridaNia.Model.IObject BridaNia.Model.UI.Mobile.Events.IEvent.Handler
        {
            get { return (BridaNia.Model.IObject)Handler; }
            // Values set through the interface go through TryCast to the
            // executable-with-no-outputs destination type, tagged with the property name, before
            // they reach Handler.
            set { Handler = ServiceStudio.Model.API.V1.ModelExtensions.TryCast<IExecutableWebDestinationWithNoOutputs>(this, value, "Handler"); }
        }

        IEnumerable<string> BridaNia.Model.UI.Mobile.Events.IEvent.TextResourcesIds
        {
            get { return GetTextResourcesIds(); }
        }

        IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Mobile.Events.IEvent.Arguments
        {
            // OfType both casts the arguments and leaves out any that don't implement the external
            // argument interface, so this can yield fewer items than Arguments holds.
            get { return Arguments.OfType<BridaNia.Model.IArgument>(); }
        }

        /// <summary>
        /// Each read builds a new wrapper over a delegate that fetches Metadata when the wrapper is
        /// used, and it converts items with an identity function.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Mobile.Events.IEvent.Metadata => new Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, Model.AbstractMetadata>(() => Metadata, c => c);

        /// <summary>
        /// When no text resources exist, this yields an empty sequence instead of null.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Mobile.Events.IEvent.TextResources => TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();

        T BridaNia.Model.UI.Mobile.Events.IEvent.CreateMetadata<T>(string name, string managedBy)
        {
            // The new metadata is created through the model factory with this event as its owner,
            // using the given name and managedBy values.
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        void BridaNia.Model.UI.Mobile.Events.IEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            // The culture enumeration is turned into a CultureInfo before it reaches the class's
            // own translation method.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void BridaNia.Model.UI.Mobile.Events.IEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        internal override string GetPropertyGroupOverride(PropertyDescriptor prop)
        {
            // Every property of this object is grouped under "Events", whatever the descriptor.
            return "Events";
        }

        bool IIntermediateObject.ContributesWithProperties(bool forceShowHiddenProperties)
        {
            return true;
        }
        #endregion

        public bool IsEmpty
        {
            get
            {
                // An event counts as empty only when both the name and the handler are unset. A
                // name without a handler is not empty, and InnerVerify reports it.
                return EventName.IsEmpty() && Handler == null;
            }
        }
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            // Base checks run first, then the parent's extra checks, then the handler check, so
            // messages come in that order.
            base.InnerVerify(addMessage);

            if (this.Parent is IObjectWithExtendedEvents objectWithEvents)
            {
                objectWithEvents.ExtraVerify(this, addMessage);
            }

            // Only the case of a name set with no handler is reported here. A handler with no name
            // passes this check.
            if (!EventName.IsEmpty() && Handler == null)
            {
                addMessage(new VerifyMessage((IObject)this, VerifyMessageId.EventHandlerRequiredAction, EventName));
            }
        }

        bool IObjectWithCustomizableCollectionMetadataVisibility.ShowInContext(CollectionIndex collectionIndex)
        {
            // Inside an AbstractContentNode, a collection is shown only if its index is excluded
            // from client-side scope. Everywhere else, every collection is shown.
            return this.IsInside<AbstractContentNode>() ? collectionIndex.IsExcludedFromClientSideScope() : true;
        }

        #region IObjectWithDestinationProperty

        public PropertyDescriptors.IDestinationPropertyDescriptor DestinationProperty
        {
            get { return HandlerPropertyDescriptor; }
        }

        public bool IsDisconnected(IDestination destination)
        {
            // The handler is never reported as disconnected, whatever the destination.
            return false;
        }

        /// <summary>
        /// The order of the checks matters. Non-client-side destinations are rejected first. Web
        /// content nodes are then rejected before the executable case can accept them. Executable
        /// destinations must be direct children of the enclosing screen flow node. A GoTo
        /// destination must share that node's parent. Any other client-side destination is
        /// accepted.
        /// </summary>
        private bool IsValidDestination(IDestination destination, IScreenFlowNode parentScreenFlowNode)
        {
            if (!(destination is IClientSideDestination))
            {
                return false;
            }

            if (destination is AbstractWebContentNode)
            {
                return false;
            }

            if (destination is IExecutableWebDestinationWithNoOutputs executableDestination)
            {
                // This compares the destination's parent with the screen flow node itself, so an
                // action that belongs to a different screen fails even when it is also executable.
                return ((IObject)executableDestination).AsAbstractObject.GetParent() == ((IObject)parentScreenFlowNode).AsAbstractObject;
            }

            if (destination is Nodes.GoToWebDestination goTo)
            {
                // Here the GoTo's parent is compared with the screen flow node's parent, one level
                // higher than in the executable case.
                return ((IObject)goTo.Parent).AsAbstractObject == ((IObject)parentScreenFlowNode).AsAbstractObject.GetParent();
            }

            return true;
        }

        public bool IsValidDestination(IDestination destination)
        {
            // FindParentOrSelf looks for the nearest screen flow node, starting with this object
            // and walking up through its parents.
            IScreenFlowNode parentScreenFlowNode = this.FindParentOrSelf<IScreenFlowNode>();

            return IsValidDestination(destination, parentScreenFlowNode);
        }
        #endregion

        protected override MergeId InnerGetMergeId()
        {
            // The merge identity is the position within the parent's collection that holds this
            // event. For example, the third event gets index 2, so reordering siblings changes
            // each one's identity.
            int index = Parent.GetChildCollection(this).IndexOf(this);
            return new MergeId(this, index);
        }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return Kind.Instance; }
        }

        IIntermediateObjectKind IIntermediateObject.IntermediateObjectKind
        {
            get { return Kind.Instance; }
        }
    }
}
