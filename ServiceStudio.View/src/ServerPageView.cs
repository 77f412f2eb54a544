/*
 * Server page callbacks: the view pulls its page info and reports connect clicks and that the view
 * is ready.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void ServerPageViewConnectEventHandler();

    public delegate ServerPageInfo ServerPageViewGetServerPageInfoEventHandler();

    public delegate void ServerPageViewViewReadyEventHandler();
}
