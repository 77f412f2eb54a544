using ServiceStudio.Presenter;

namespace ServiceStudio.Mcp.Attention
{
    /// <summary>
    /// Brings Studio app windows to the foreground
    /// </summary>
    public interface IStudioAttentionService
    {
        /// <summary>
        /// Throws ArgumentNullException when window is null.
        /// </summary>
        void BringToForeground(IAggregatorWindow window);

        /// <summary>
        /// Returns null when no aggregator window exists.
        /// </summary>
        ITopLevelPresenter BringMainWindowToForegroundAndGetPresenter();
    }
}
