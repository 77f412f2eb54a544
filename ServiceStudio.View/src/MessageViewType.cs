namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the type of the message box.
    /// </summary>
    public enum MessageViewType
    {
        /// <summary>
        /// None shows a message box without a type icon.
        /// </summary>
        None,
        Warning,
        Error,
        Information,
        Question,
        // chosen: the tree holds no value for this
        Help,
        Success
    }
}
