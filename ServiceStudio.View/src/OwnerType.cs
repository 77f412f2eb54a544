namespace ServiceStudio.View
{
    // Enums ---------------------------------------------------------------------------------------

    /// <summary>
    /// Represents an owner type
    /// </summary>
    public enum OwnerType
    {
        /// <summary>
        /// The two kinds of element that can own a placeholder.
        /// </summary>
        Block,
        Screen
    }
}
