namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void BridaNiaBrowserLoadingViewDummyEventHandler();
}
