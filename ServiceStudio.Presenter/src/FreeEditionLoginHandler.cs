/*
 * Server-page lifecycle handler for the free edition. Attaching the page refreshes the server
 * caption, detaching logs the shared trial monitor out, and Reset does nothing.
 */
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

internal class FreeEditionLoginHandler : IServerPageLifecycle
{
    private readonly ServerCommunicationsProvider communicationsProvider;
    private readonly ServerPagePresenter serverPagePresenter;

    public FreeEditionLoginHandler(ServerPagePresenter serverPagePresenter, ServerCommunicationsProvider serverCommunications)
    {
        this.serverPagePresenter = serverPagePresenter;
        this.communicationsProvider = serverCommunications;
    }

    public void Attach(IServerPageTopLevelView serverPage)
    {
        this.serverPagePresenter.UpdateServerCaption();
    }

    public void Detach()
    {
        // Logout returns at once when the trial feature flag is off; otherwise it unhooks, stops
        // and closes the monitor's timer.
        StandardEditionTrialMonitor.Instance.Logout();
    }

    public void Reset()
    {
    }
}
