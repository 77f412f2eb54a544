namespace ServiceStudio.View
{
    /// <summary>
    /// The flag is the new permission itself.
    /// </summary>
    public delegate void ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler(bool allowed);

    public delegate void ConfigureAiAgentViewAutoStartToggledEventHandler(bool enabled);

    public delegate void ConfigureAiAgentViewCopyUrlClickedEventHandler(string url);

    public delegate void ConfigureAiAgentViewDoneClickedEventHandler();

    public delegate void ConfigureAiAgentViewHelpClickedEventHandler();

    /// <summary>
    /// The seconds arrive as raw text; the controller must parse and validate them, and the text
    /// may not be a number.
    /// </summary>
    public delegate void ConfigureAiAgentViewReadTimeoutChangedEventHandler(string seconds);

    public delegate void ConfigureAiAgentViewSetUpAgentClickedEventHandler();

    /// <summary>
    /// The port arrives as a string and may not be numeric.
    /// </summary>
    public delegate void ConfigureAiAgentViewStartServerClickedEventHandler(string port);

    public delegate void ConfigureAiAgentViewStopServerClickedEventHandler();

    public delegate void ConfigureAiAgentViewWriteTimeoutChangedEventHandler(string seconds);
}
