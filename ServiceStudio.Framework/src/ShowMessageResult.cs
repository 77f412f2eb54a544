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
        // chosen: the tree holds no value for these; the answers of 044's resource-adding prompts (ResourceCommands)
        // and of 045's MessagesProvider.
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
        // The answers of a binary question (MessageDefinition.ButtonType.Positive/Negative): 045 MessagesProvider parses
        // the pressed button's name into this enum. 048 MessageBoxMcpConnectionPrompt reads the positive one.
        Positive,
        Negative,
        BinaryPositiveResult = Positive
    }
}
