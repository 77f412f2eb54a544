/*
 * Subscription contract in which observers are grouped by the type argument T.
 */
using System;

namespace BridaNia.GuidedTour.Framework.EventMessaging
{
    public interface IGuidedTourEventManager
    {
        void Subscribe<T>(IObserver<object> observer);
        void UnSubscribe<T>(IObserver<object> observer);
    }
}
