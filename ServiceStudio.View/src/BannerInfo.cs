namespace ServiceStudio.View
{
    /// <summary>
    /// What a dialog's banner shows.
    /// </summary>
    public struct BannerInfo
    {
        public string message { get; set; }
        public BannerMessageType messageType { get; set; }
        public bool canDismiss { get; set; }
    }
}
