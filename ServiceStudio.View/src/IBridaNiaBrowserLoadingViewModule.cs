/*
 * Exposes the browser loading view and a single Dummy event to subscribers.
 */
namespace ServiceStudio.View;

public interface IBridaNiaBrowserLoadingViewModule
{
    IBridaNiaBrowserLoadingView View { get; }

    event BridaNiaBrowserLoadingViewDummyEventHandler Dummy;
}
