/*
 * Exposes the not-found view and its RefreshButtonClicked event to subscribers.
 */
namespace ServiceStudio.View;

public interface IBridaNiaBrowserNotFoundViewModule
{
    IBridaNiaBrowserNotFoundView View { get; }

    event BridaNiaBrowserNotFoundViewRefreshButtonClickedEventHandler RefreshButtonClicked;
}
