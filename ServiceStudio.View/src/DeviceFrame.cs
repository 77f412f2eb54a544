#region

#endregion

namespace ServiceStudio.View
{
    /// <summary>
    /// None means no frame is drawn.
    /// </summary>
    public enum DeviceFrame { None, Smartphone, SmartphoneLandscape, Tablet, TabletLandscape, Desktop, Laptop /* chosen: the tree holds no value for this */ }
}
