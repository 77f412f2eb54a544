/*
 * Base observer that subscribes itself to guided tour user and model events on the given manager
 * when built, and unsubscribes from both on Dispose. OnNext and OnCompleted are virtual and empty,
 * so a subclass overrides OnNext to react to events; OnError ignores errors.
 */
using System;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.EventMessaging;

namespace ServiceStudio.GuidedTourFramework.Events
{

    public class GuidedTourEventObserver : IObserver<object>, IDisposable
    {
        private readonly IGuidedTourEventManager guidedTourEventManager;

        public GuidedTourEventObserver(IGuidedTourEventManager guidedTourEventManager)
        {
            guidedTourEventManager.Subscribe<GuidedTourUserEvent>(this);
            guidedTourEventManager.Subscribe<GuidedTourModelEvent>(this);
            this.guidedTourEventManager = guidedTourEventManager;
        }

        /// <summary>
        /// Dispose must be called to stop this observer receiving events from the manager.
        /// </summary>
        public void Dispose()
        {
            guidedTourEventManager.UnSubscribe<GuidedTourUserEvent>(this);
            guidedTourEventManager.UnSubscribe<GuidedTourModelEvent>(this);
        }

        #region IObserver

        public virtual void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }

        public virtual void OnNext(object value)
        {
        }

        #endregion
    }
}
