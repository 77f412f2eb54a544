/*
 * Checks the guided-tour event manager: RegisterEventType hands back a send delegate, and
 * observers subscribed for that event type receive each sent event until they unsubscribe. The
 * manager is a shared singleton, so each test removes its observers, and one test unsubscribes an
 * observer while it is being notified.
 */
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.Framework.EventMessaging;
using BridaNia.GuidedTour.Framework.Model;

namespace BridaNia.GuidedTour.Framework.Tests;

public class GuidedTourEventManagerTests
{
    /// <summary>
    /// Records each event it receives and then runs an optional hook, so a test can act from inside
    /// a delivery.
    /// </summary>
    private sealed class Observer : IObserver<object>
    {
        public List<IGuidedTourEvent> Received { get; } = new();
        public Action<Observer> AfterReceive { get; init; }
        public void OnNext(object value)
        {
            Received.Add((IGuidedTourEvent)value);
            AfterReceive?.Invoke(this);
        }
        public void OnCompleted() { }
        public void OnError(Exception error) { }
    }

    [Fact]
    public void RaisedUserEventsReachObserversSubscribedAfterRegistrationUntilTheyUnsubscribe()
    {
        // As the view's event tracker does: register the event type, keep the sender.
        var send = GuidedTourEventManager.RegisterEventType(new GuidedTourUserEvent());
        // The manager is a process-wide singleton, so subscriptions outlive a test unless it
        // removes them.
        IGuidedTourEventManager manager = GuidedTourEventManager.Instance;
        var observer = new Observer();

        manager.Subscribe<GuidedTourUserEvent>(observer);
        var click = new GuidedTourUserEvent { InteractionType = GuidedTourUserInteractionType.LeftClick, Label = "New Screen" };
        send(click);
        manager.UnSubscribe<GuidedTourUserEvent>(observer);
        // This event is sent after UnSubscribe and must not reach the observer.
        send(new GuidedTourUserEvent());

        Assert.Same(click, Assert.Single(observer.Received));
        // Subscribing for a type that was never registered throws KeyNotFoundException.
        Assert.Throws<KeyNotFoundException>(() => manager.Subscribe<Observer>(observer));
    }

    [Fact]
    public void AnObserverUnsubscribingItselfWhileNotifiedDoesNotStopDeliveryToTheNextObserver()
    {
        var send = GuidedTourEventManager.RegisterEventType(new GuidedTourUserEvent());
        IGuidedTourEventManager manager = GuidedTourEventManager.Instance;
        // Removes itself from inside OnNext, while the manager is still delivering the same event.
        var selfRemoving = new Observer { AfterReceive = o => manager.UnSubscribe<GuidedTourUserEvent>(o) };
        var next = new Observer();
        manager.Subscribe<GuidedTourUserEvent>(selfRemoving);
        manager.Subscribe<GuidedTourUserEvent>(next);
        try
        {
            var click = new GuidedTourUserEvent { InteractionType = GuidedTourUserInteractionType.LeftClick };
            send(click);

            Assert.Same(click, Assert.Single(selfRemoving.Received));
            Assert.Same(click, Assert.Single(next.Received));
        }
        finally
        {
            // Both observers are removed again so the singleton keeps none for later tests; a
            // second UnSubscribe of the self-removed observer must not throw.
            manager.UnSubscribe<GuidedTourUserEvent>(selfRemoving);
            manager.UnSubscribe<GuidedTourUserEvent>(next);
        }
    }
}
