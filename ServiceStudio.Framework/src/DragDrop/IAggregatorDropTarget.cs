using ServiceStudio.Model;

namespace ServiceStudio.DragDrop
{
    /// <summary>
    /// The aggregator as a drop target: files dropped on it reach the handlers registered for this
    /// interface, and a dropped module file is opened through it.
    /// </summary>
    public interface IAggregatorDropTarget
    {
        /// <summary>
        /// Loads the module at the path and opens it; gives the opened module.
        /// </summary>
        ESpace LoadAndOpenESpace(string path);
    }
}
