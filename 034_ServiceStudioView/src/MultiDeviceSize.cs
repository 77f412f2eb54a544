namespace ServiceStudio.View
{
    /// <summary>
    /// Enum that represents the available sizes for MultiDevice view 
    /// </summary>
    public enum MultiDeviceSize
    {
        /// <summary>
        /// Values are viewport widths in pixels; Desktop starts one pixel above TabletLandscape, at
        /// 1025.
        /// </summary>
        None = 0,
        Smartphone = 320,
        SmartphoneLandscape = 568,
        Tablet = 768,
        TabletLandscape = 1024,
        Desktop = 1025
    }
}
