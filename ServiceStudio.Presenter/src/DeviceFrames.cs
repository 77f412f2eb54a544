/*
 * Holds the fixed preview frame sizes as width and height pairs, shared as static instances for
 * code that picks a device frame.
 */
using ServiceStudio.View;

internal static class DeviceFrames
{
    private const int MobilePortraitWidth = 375;
    private const int MobilePortraitHeight = 812;

    /// <summary>
    /// Landscape values are the portrait values swapped, e.g. mobile 375x812 becomes 812x375.
    /// </summary>
    private const int MobileLandscapeWidth = 812;
    private const int MobileLandscapeHeight = 375;

    private const int TabletPortraitWidth = 768;
    private const int TabletPortraitHeight = 1024;

    private const int TabletLandscapeWidth = 1024;
    private const int TabletLandscapeHeight = 768;

    private const int LargeDesktopWidth = 1366;
    private const int LargeDesktopHeight = 1024;

    public static DeviceFrameSize MobilePortrait = new DeviceFrameSize() { width = MobilePortraitWidth, height = MobilePortraitHeight };
    public static DeviceFrameSize MobileLandscape = new DeviceFrameSize() { width = MobileLandscapeWidth, height = MobileLandscapeHeight };
    public static DeviceFrameSize TabletPortrait = new DeviceFrameSize() { width = TabletPortraitWidth, height = TabletPortraitHeight };
    public static DeviceFrameSize TabletLandscape = new DeviceFrameSize() { width = TabletLandscapeWidth, height = TabletLandscapeHeight };
    /// <summary>
    /// The laptop frame uses the large desktop constants, 1366x1024.
    /// </summary>
    public static DeviceFrameSize LaptopFrame = new DeviceFrameSize() { width = LargeDesktopWidth, height = LargeDesktopHeight };
    /// <summary>
    /// Desktop is the only frame with zero width and height rather than a fixed size.
    /// </summary>
    public static DeviceFrameSize Desktop = new DeviceFrameSize() { width = 0, height = 0 };
}
