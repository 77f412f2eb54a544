namespace ServiceStudio.View
{
    /// <summary>
    /// Represents the type of the NAB message shown.
    /// </summary>
    public enum NABMessageType
    {
        /// <summary>
        /// Selects the styling of the message shown.
        /// </summary>
        Error,
        Warning,
        Success
    }
}
