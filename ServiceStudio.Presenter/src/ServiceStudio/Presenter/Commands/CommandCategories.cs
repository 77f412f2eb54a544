namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// Where groups of commands are offered, as the InteractionType their Command attributes take.
    /// </summary>
    internal static class CommandCategories
    {
        // chosen: the tree holds no value for this (development commands are offered in the context menus)
        public const InteractionType Development = InteractionType.ContextMenu;
    }
}
