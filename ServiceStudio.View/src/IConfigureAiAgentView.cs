namespace ServiceStudio.View
{
    /// <summary>
    /// The "MCP Server" dialog (048 ConfigureAiAgentProvider) as the presenters see it: its module contract plus the web
    /// view members. 028 ConfigureAiAgentViewAdapter implements it.
    /// </summary>
    public interface IConfigureAiAgentView : IConfigureAiAgentViewModule, IWebView
    {
    }
}
