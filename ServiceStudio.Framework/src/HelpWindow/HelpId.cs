namespace ServiceStudio.HelpWindow
{
    /// <summary>
    /// Help topic ids by name, as the help window opens them (NRWebWidgets.Placeholder.PropertyHelpId).
    /// </summary>
    public enum HelpId
    {
        // The properties help of a placeholder; zero is the help home page.
        // chosen: the tree holds no value for this
        WNPlaceholderProperty = 0,
    }
}
