namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the source of the interaction with the Smart Assistant,
    /// if triggered by a help icon or a Finish Message overlay
    /// </summary>
    public enum SmartAssistantInteractionSource
    {
        /// <summary>
        /// None means the interaction came from neither a header icon nor a footer link.
        /// </summary>
        None,
        HeaderHelpIcon,
        FooterLink,
        // chosen: the tree holds no value for this
        HelpPopover
    }
}
