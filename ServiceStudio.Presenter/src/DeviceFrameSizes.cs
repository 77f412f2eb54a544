/// <summary>
/// Holds the fixed width and height pairs for each device preview frame as shared static
/// DeviceFrameSize instances built from private integer constants. Each horizontal frame uses its
/// vertical counterpart's two numbers in swapped order, so the tablet's 336 by 717 becomes 717 by
/// 336. PC has a single orientation, and Empty is a zero-sized frame.
/// </summary>
internal static class DeviceFrameSizes
{
    private const int TabletVerticalWidth = 336;
    private const int TabletVerticalHeight = 717;
    private const int TabletHorizontalWidth = 717;
    private const int TabletHorizontalHeight = 336;

    /// <summary>
    /// The phone pair swaps the same way, 806 by 683 vertical and 683 by 806 horizontal, so
    /// changing one orientation's constant needs the matching change in the other.
    /// </summary>
    private const int PhoneVerticalWidth = 806;
    private const int PhoneVerticalHeight = 683;
    private const int PhoneHorizontalWidth = 683;
    private const int PhoneHorizontalHeight = 806;

    private const int PCWidth = 1025;
    private const int PCHeight = 718;

    public static ServiceStudio.View.DeviceFrameSize Tablet = new ServiceStudio.View.DeviceFrameSize
    {
        width = TabletVerticalWidth,
        height = TabletVerticalHeight
    };

    public static ServiceStudio.View.DeviceFrameSize TabletHorizontal = new ServiceStudio.View.DeviceFrameSize
    {
        width = TabletHorizontalWidth,
        height = TabletHorizontalHeight
    };

    public static ServiceStudio.View.DeviceFrameSize Phone = new ServiceStudio.View.DeviceFrameSize
    {
        width = PhoneVerticalWidth,
        height = PhoneVerticalHeight
    };

    public static ServiceStudio.View.DeviceFrameSize PhoneHorizontal = new ServiceStudio.View.DeviceFrameSize
    {
        width = PhoneHorizontalWidth,
        height = PhoneHorizontalHeight
    };

    public static ServiceStudio.View.DeviceFrameSize PC = new ServiceStudio.View.DeviceFrameSize
    {
        width = PCWidth,
        height = PCHeight
    };

    public static ServiceStudio.View.DeviceFrameSize Empty = new ServiceStudio.View.DeviceFrameSize
    {
        width = 0,
        height = 0
    };
}
