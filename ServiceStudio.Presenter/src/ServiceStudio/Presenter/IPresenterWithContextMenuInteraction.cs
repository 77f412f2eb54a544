namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for presenters displaying an optional control context menu.
    /// </summary>
    public interface IPresenterWithContextMenuInteraction : IPresenter
    {
        /// <summary>
        /// Gets the context menu items.
        /// </summary>
        IEnumerable<InteractionItem> GetContextMenuItems();

        /// <summary>
        /// Tells which kind of interaction shows the context menu.
        /// </summary>
        InteractionType ContextMenuInteractionType { get; }
    }
}
