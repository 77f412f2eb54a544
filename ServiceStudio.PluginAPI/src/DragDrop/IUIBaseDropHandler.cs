namespace ServiceStudio.PluginAPI.DragDrop
{
    /// <summary>
    /// Base for drop handlers that holds the check that does not depend on the dragged type.
    /// </summary>
    public interface IUIBaseDropHandler
    {
        /// <summary>
        /// Returns a value that indicates whether the drop handler allows more than one widget on the UI to be dropped.
        /// </summary>
        /// <typeparam name="T">The type representing objects to be dropped.</typeparam>
        /// <param name="dropParameters">Specifics about the (maybe intended) drop.</param>
        /// <returns>True if the drop handler allows more than one widget on the UI to be dropped.</returns>
        bool AllowsMultipleObjectsDrop<T>(UIDropParameters<T> dropParameters);
    }
}
