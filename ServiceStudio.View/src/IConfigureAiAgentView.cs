namespace ServiceStudio.View
{
    /// <summary>
    /// The "MCP Server" dialog (ServiceStudio.Mcp ConfigureAiAgentProvider) as the presenters see it: its module contract plus the web
    /// view members. ServiceStudio.WebViewImplementation ConfigureAiAgentViewAdapter implements it.
    /// </summary>
    public interface IConfigureAiAgentView : IConfigureAiAgentViewModule, IWebView
    {
    }
}
