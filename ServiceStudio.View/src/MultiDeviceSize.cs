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
        Desktop = 1025,
        // chosen: the tree holds no value for this
        AUTO = 1026,
        DesktopFree = 1027,
        DesktopSize = 1028,
        Laptop = 1029,
        MIN_DESKTOP = 1030,
        MIN_PHONE = 1031,
        PhoneChangedToLandscape = 1032,
        PhoneDefault = 1033,
        PhoneSize = 1034
    }
}
