/*
 * Forwards each ServiceStudio model event to a wrapped BridaNia.Model.Events.IModelEventsHandler,
 * mostly to the method with the same name; initialization is renamed and refresh is dropped.
 */
using BridaNia.Model.Events;
using ServiceStudio.ModelEvents;

namespace ServiceStudio.Model.API.V1
{
    using System;
    using BridaNia.Model;
    
    internal class ModelEventsHandlerWrapper : ServiceStudio.ModelEvents.IModelEventsHandler
    {
        /// <summary>
        /// Set once by the constructor and used by every forwarded call, so a null handler fails on
        /// the first event that is forwarded.
        /// </summary>
        private BridaNia.Model.Events.IModelEventsHandler eventHandler;

        public ModelEventsHandlerWrapper(BridaNia.Model.Events.IModelEventsHandler eventHandler)
        {
            this.eventHandler = eventHandler;
        }

        public void DeletingObject(AbstractObject obj)
        {
            eventHandler.DeletingObject(obj);
        }

        public void DeletedObject(AbstractObject obj)
        {
            eventHandler.DeletedObject(obj);
        }

        /// <summary>
        /// Object initialization is reported to the wrapped handler as a creation.
        /// </summary>
        public void OnAfterObjectInit(AbstractObject obj)
        {
            eventHandler.CreatedObject(obj);
        }

        public void MergedObject(AbstractObject obj)
        {
            eventHandler.MergedObject(obj);
        }

        public void FixOnImport(AbstractObject obj)
        {
            eventHandler.FixOnImport(obj);
        }

        public void ChangingName(AbstractObject obj)
        {
            eventHandler.ChangingName(obj);
        }

        /// <summary>
        /// Refresh notifications are not forwarded, so the wrapped handler never sees them.
        /// </summary>
        public void RefreshedObjectState(AbstractObject obj, RefreshReason reason, Func<PropertyMetadata, bool>? wasSet)
        {
        }
    }
}
