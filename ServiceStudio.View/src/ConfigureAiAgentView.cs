namespace ServiceStudio.View
{
    // Events of the "MCP Server" dialog (ServiceStudio.Mcp's ConfigureAiAgentProvider); the page raises them through the ServiceStudio.WebViewImplementation module.

    /// <summary>Raised when the user copies the server URL; carries the URL as the page shows it.</summary>
    public delegate void ConfigureAiAgentViewCopyUrlClickedEventHandler(string url);

    /// <summary>Raised when the user starts the server; carries the port as typed.</summary>
    public delegate void ConfigureAiAgentViewStartServerClickedEventHandler(string port);

    public delegate void ConfigureAiAgentViewStopServerClickedEventHandler();

    public delegate void ConfigureAiAgentViewDoneClickedEventHandler();

    public delegate void ConfigureAiAgentViewHelpClickedEventHandler();

    public delegate void ConfigureAiAgentViewSetUpAgentClickedEventHandler();

    public delegate void ConfigureAiAgentViewAutoStartToggledEventHandler(bool enabled);

    public delegate void ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler(bool allowed);

    /// <summary>Raised when the read timeout changes; carries the seconds as typed.</summary>
    public delegate void ConfigureAiAgentViewReadTimeoutChangedEventHandler(string seconds);

    /// <summary>Raised when the write timeout changes; carries the seconds as typed.</summary>
    public delegate void ConfigureAiAgentViewWriteTimeoutChangedEventHandler(string seconds);
}
