/*
 * Turns each completed command into a GuidedTourModelEvent that carries its presenter context and
 * result. It publishes that event through the sender returned when the event type was registered
 * with GuidedTourEventManager. Until Initialize runs, the sender is null and nothing is published.
 */
using BridaNia.GuidedTour.Framework.EventMessaging;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Commands;
using System;

namespace ServiceStudio.GuidedTourFramework.Events
{
    public static class ModelEventTracker
    {

        private static Action<GuidedTourModelEvent>? sendModelEventAction;

        internal static void Initialize()
        {
            sendModelEventAction = GuidedTourEventManager.RegisterEventType(new GuidedTourModelEvent());
            Command.CommandComplete += OnCommandComplete;
        }

        private static void OnCommandComplete(PresenterContext presenterContext, CommandResult commandResult)
        {
            GuidedTourModelEvent guidedTourModelEvent = new()
            {
                PresenterContext = presenterContext,
                CommandResult = commandResult
            };
            sendModelEventAction?.Invoke(guidedTourModelEvent);
        }
    }
}
