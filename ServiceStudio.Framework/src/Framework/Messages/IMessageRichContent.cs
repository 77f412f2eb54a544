namespace ServiceStudio.Framework.Messages
{
    /// <summary>
    /// Message content that holds a placeholder to be swapped for an object image.
    /// </summary>
    public interface IMessageRichContent
    {
        /// <summary>
        /// The placeholder that will be replaced by the object image.
        /// </summary>
        string Placeholder { get; set; }
    }
}
