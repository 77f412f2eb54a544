using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.View;

namespace ServiceStudio.View
{
    /// <summary>
    /// List of classes to support multi device
    /// </summary>
    public static class MultiDevice
    {
        // Class names
        public static string Smartphone = "phone";

        public static string Tablet = "tablet";

        public static string Portrait = "portrait";

        public static string Landscape = "landscape";

        public static string Desktop = "desktop";

        // Mapping between deviceSize and the classes that need to be applied to render the container
        private static Dictionary<MultiDeviceSize, string> DeviceViewportClasses = new Dictionary<MultiDeviceSize, string>()
        {
            {MultiDeviceSize.None, string.Empty},
            {MultiDeviceSize.Smartphone, Smartphone + " " + Portrait},
            {MultiDeviceSize.SmartphoneLandscape, Smartphone + " " + Landscape},
            {MultiDeviceSize.Tablet, Tablet + " " + Portrait},
            {MultiDeviceSize.TabletLandscape, Tablet + " " + Landscape},
            {MultiDeviceSize.Desktop, Desktop}
        };

        /// <summary>
        /// Based on the device size and the owner type, returns the correct class names for the container
        /// </summary>
        /// <param name="deviceSize">Current device size</param>
        /// <param name="ownerType">Owner type</param>
        /// <returns>List of classes needed to render the container</returns>
        public static string GetViewportClasses(MultiDeviceSize deviceSize, OwnerType ownerType)
        {
            string result;
            // A size with no entry throws instead of rendering without classes.
            if (!DeviceViewportClasses.TryGetValue(deviceSize, out result))
            {
                throw new System.InvalidOperationException("Missing case in switch for MultiDeviceSize: " + deviceSize.ToString());
            }

            // The owner type name is always appended, e.g. Tablet gives "tablet portrait " plus
            // the owner type; None gives a leading space.
            result += " " + ownerType.ToString();

            return result;
        }
    }
}
