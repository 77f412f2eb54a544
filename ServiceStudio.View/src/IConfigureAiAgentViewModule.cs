namespace ServiceStudio.View
{
    /// <summary>
    /// Module of the "MCP Server" dialog: the server state and settings the presenter pushes into the page, and the
    /// page's events.
    /// </summary>
    public interface IConfigureAiAgentViewModule
    {
        IConfigureAiAgentView View { get; }

        event ConfigureAiAgentViewCopyUrlClickedEventHandler CopyUrlClicked;
        event ConfigureAiAgentViewStartServerClickedEventHandler StartServerClicked;
        event ConfigureAiAgentViewStopServerClickedEventHandler StopServerClicked;
        event ConfigureAiAgentViewDoneClickedEventHandler DoneClicked;
        event ConfigureAiAgentViewHelpClickedEventHandler HelpClicked;
        event ConfigureAiAgentViewSetUpAgentClickedEventHandler SetUpAgentClicked;
        event ConfigureAiAgentViewAutoStartToggledEventHandler AutoStartToggled;
        event ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler AutoMergeAndPublishSelected;
        event ConfigureAiAgentViewReadTimeoutChangedEventHandler ReadTimeoutChanged;
        event ConfigureAiAgentViewWriteTimeoutChangedEventHandler WriteTimeoutChanged;

        string Port { get; set; }
        string MinPort { get; set; }
        string MaxPort { get; set; }
        string ConfiguredPort { get; set; }
        string UrlTemplate { get; set; }
        bool IsRunning { get; set; }
        bool AutoStartEnabled { get; set; }
        bool AutoMergeAndPublishAllowed { get; set; }
        string ReadTimeout { get; set; }
        string WriteTimeout { get; set; }
        string MinTimeout { get; set; }

        /// <summary>Pushes the running state, the bound port and the configured port to the page at once.</summary>
        void SetServerState(bool isRunning, string port, string configuredPort);
    }
}
