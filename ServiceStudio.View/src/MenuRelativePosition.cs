namespace ServiceStudio.View
{
    /// <summary>
    /// Represents relative position options of a view in relation to another
    /// </summary>
    public enum MenuRelativePosition
    {
        /// <summary>
        /// Places a menu on the left or the right of its anchor view.
        /// </summary>
        Left,
        Right,
    }
}
