namespace ServiceStudio.Commands
{
    /// <summary>
    /// Groups shortcuts for display. None means no group.
    /// </summary>
    public enum ShortcutGroup
    {
        None,
        General,
        BasicShortcuts,
        Navigation,
        Search,
        ScreenEditor,
        FlowEditor,
        Debug
    }
}
