using BridaNia.RuntimeCommon.ObfuscationProperties;

namespace ServiceStudio
{
    /// <summary>
    /// Kept unrenamed, since the member names are used as they stand.
    /// </summary>
    [DoNotObfuscate]
    public enum ShowMessageResult
    {
        Yes,
        No,
        Ok,
        Cancel,
        Close,
        Retry,
        SubmitFeedback,
        Help,
        /// <summary>
        /// Results for custom buttons, by position.
        /// </summary>
        Custom1,
        Custom2,
        Custom3,
        // chosen: the tree holds no value for these; the answers of ServiceStudio.BuiltInBehaviors' resource-adding prompts (ResourceCommands)
        // and of ServiceStudio.Presenter's MessagesProvider.
        YesToAll,
        NoToAll,
        AddAsLocalizedImage,
        // chosen: the tree holds no value for this
        Abort,
        ActionHyperlink,
        Copy,
        Default,
        Ignore,
        Permanent,
        Precond,
        PublishQuery,
        ReportProblemToBridaNia,
        // The answers of a binary question (MessageDefinition.ButtonType.Positive/Negative): ServiceStudio.Presenter's MessagesProvider parses
        // the pressed button's name into this enum. ServiceStudio.Mcp's MessageBoxMcpConnectionPrompt reads the positive one.
        Positive,
        Negative,
        BinaryPositiveResult = Positive
    }
}
