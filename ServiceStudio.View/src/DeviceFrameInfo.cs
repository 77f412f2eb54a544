/*
 * Describes a device frame: its height and width as numbers, which device it is, and extra class
 * names.
 */
namespace ServiceStudio.View

{
    public struct DeviceFrameSize
    {
        public double height { get; set; }
        public double width { get; set; }
    }

    public struct DeviceFrameInfo 
    {
        /// <summary>
        /// Because DeviceFrameSize is a struct returned by a property, writing size.height directly
        /// does not compile; assign a whole new DeviceFrameSize instead.
        /// </summary>
        public DeviceFrameSize size { get; set; }
        public DeviceFrame device { get; set; }
        public string[] classes { get; set; }
    }
}
