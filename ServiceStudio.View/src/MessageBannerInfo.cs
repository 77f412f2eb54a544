/*
 * Holds the texts and kind that one message banner shows.
 */
namespace ServiceStudio.View
{
    /// <summary>
    /// What a message banner shows.
    /// </summary>
    public struct MessageBannerInfo
    {
        /// <summary>
        /// In a default-constructed banner every string is null; nothing here checks them.
        /// </summary>
        public string message { get; set; }
        public string messageSuffix { get; set; }
        public string linkText { get; set; }
        public string buttonText { get; set; }
        public MessageBannerType messageBannerType { get; set; }
    }
}
