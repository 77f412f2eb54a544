/*
 * Routes events to observers grouped by event type name. RegisterEventType creates the group for a
 * type and returns a publisher delegate. Subscribe and UnSubscribe, reached through the lazily
 * created singleton, add and remove observers in that group. The group table is static, so every
 * caller shares it.
 */
using System;
using System.Collections.Generic;

namespace BridaNia.GuidedTour.Framework.EventMessaging
{
    public class GuidedTourEventManager : IGuidedTourEventManager
    {
        private static object instanceLock = new object();
        private static GuidedTourEventManager instance;
        /// <summary>
        /// Keyed by typeof(T).Name, the simple name without namespace, so same-named types from
        /// different namespaces share one list.
        /// </summary>
        private static Dictionary<string, List<IObserver<object>>> eventObservers = new Dictionary<string, List<IObserver<object>>>();
        private GuidedTourEventManager() { }

        public static GuidedTourEventManager Instance
        {
            get 
            {
                if (instance == null)
                {   //Thread Safety via double check locking
                    lock (instanceLock)
                    {
                        // Checked again inside the lock because another thread may have created
                        // the instance while this one waited.
                        if (instance == null)
                        {
                            instance = new GuidedTourEventManager();
                        }
                    }
                }
                return instance;
            }
        }

        public static Action<T> RegisterEventType<T>(T instance)
        {
            string typeName = typeof(T).Name;

            // Registering a type again keeps its existing observers.
            if (!eventObservers.ContainsKey(typeName))
            {
                var newListernerGroup = new List<IObserver<object>>();
                eventObservers.Add(typeName, newListernerGroup);
            }

            Action<T> callObservers = (incomingEvent) =>
            {
                // ToArray copies the list first, so an observer that subscribes or unsubscribes
                // during OnNext does not break the loop.
                foreach (var observer in eventObservers[typeName].ToArray())
                {
                    observer.OnNext(incomingEvent);
                }
            };

            return callObservers;
        }

        public void Subscribe<T>(IObserver<object> observer)
        {
            string typeName = typeof(T).Name;
            // Throws KeyNotFoundException unless RegisterEventType ran for T first; adding the
            // same observer twice makes it receive each event twice.
            var subscribers = eventObservers[typeName];
            subscribers.Add(observer);
        }

        public void UnSubscribe<T>(IObserver<object> observer)
        {
            string typeName = typeof(T).Name;
            // Also requires a prior RegisterEventType for T; Remove drops only the first matching
            // entry.
            var subscribers = eventObservers[typeName];
            subscribers.Remove(observer);
        }
    }
}
