namespace ServiceStudio.Model
{
    /// <summary>
    /// Property-panel help topic ids by name. The number is the one the sibling web block kinds give
    /// (NRNodes.WebBlock.Kind and ReferenceWebBlock.Kind, PropertyHelpId).
    /// </summary>
    public enum ActionsHelpIDs
    {
        WEB_BLOCK = 1006,
    }

    /// <summary>
    /// Element help topic ids by name. The number is the one the sibling web block kinds give
    /// (NRNodes.WebBlock.Kind and ReferenceWebBlock.Kind, HelpId).
    /// </summary>
    public enum HelpIDs
    {
        WEB_BLOCK_PROPERTIES_HELP_ID = 17087,
    }
}
