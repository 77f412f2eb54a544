/*
 * Extension methods that run adb operations on one Android device through the shared client in
 * AndroidDevice.adbClientInstance: running a shell command and returning its collected console
 * output as a string, removing all of its port forwards, or creating a single forward.
 */
using SharpAdbClient;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.AndroidExtensions
{
    internal static class DeviceDataExtensions
    {
        public static string ExecuteCommand(this DeviceData device, string command)
        {
            var receiver = new ConsoleOutputReceiver(null);
            AndroidDevice.adbClientInstance.ExecuteRemoteCommand(command, device, receiver);
            return receiver.ToString();
        }

        public static void RemoveForwards(this DeviceData device)
        {
            AndroidDevice.adbClientInstance.RemoveAllForwards(device);
        }

        public static void CreateForward(this DeviceData device, string local, string remote)
        {
            AndroidDevice.adbClientInstance.CreateForward(device, local, remote, false);
        }
    }
}
