using BridaNia.Communication.Rest;
using ServiceStudio.Plugin.ChromeBrowserAdapter.AndroidExtensions;
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Telemetry;
using SharpAdbClient;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// An Android phone reached through the adb server: the device is found among the online
    /// devices adb lists, and each webview's DevTools socket (an abstract unix socket named
    /// "..._devtools_remote...") is forwarded to DebuggingPort on this machine, where the page
    /// list is read and the socket of the app being debugged is attached.
    /// </summary>
    public class AndroidDevice : MobileDevice
    {
        private const string DevToolsSocketMarker = "devtools_remote";

        /// <summary>
        /// Shared by every Android device and used by the DeviceData extensions.
        /// </summary>
        internal static AdbClient adbClientInstance = new AdbClient();

        private DeviceData device;

        public override string Name => "Android";

        public AndroidDevice(IRestService restService, ILoggingService loggingService = null, ITelemetryService telemetryService = null, int debuggingPort = 0, TimeSpan? timeout = null)
            : base(restService, loggingService, telemetryService, debuggingPort, timeout)
        {
        }

        /// <summary>
        /// Exactly one online device counts as found, as for iOS.
        /// </summary>
        protected override bool FindDevice()
        {
            return Extensions.WaitFor(() =>
            {
                List<DeviceData> devices;
                try
                {
                    devices = adbClientInstance.GetDevices().Where(d => d.State == DeviceState.Online).ToList();
                }
                catch (SharpAdbClient.Exceptions.AdbException e)
                {
                    SendTelemetryEvent("FindDevice.Problem", new TelemetryParameters { { "desc", "adb not responding" }, { "exceptionMsg", e.Message } });
                    LogMessage("adb server not reachable: " + e.Message);
                    return false;
                }
                if (devices.Count != 1)
                {
                    LogMessage(devices.Count == 0 ? "No devices connected." : "Multiple devices connected: " + string.Join(", ", devices.Select(d => d.Model ?? d.Serial)) + ".");
                    return false;
                }
                device = devices[0];
                LogMessage("One device connected: " + (device.Model ?? device.Serial));
                return true;
            }, FindDevicePolling, FindDeviceTimeout);
        }

        /// <summary>
        /// adb failures are left to the caller, which reports them as an unreachable device.
        /// </summary>
        protected override bool ConnectToView(Func<Uri, bool> validUrl, Action<string, TelemetryParameters> sendTelemetry)
        {
            var sockets = device.ExecuteCommand("cat /proc/net/unix")
                .Split('\n')
                .Select(line => line.Trim().Split(' ').Last())
                .Where(path => path.StartsWith("@") && path.Contains(DevToolsSocketMarker))
                .Select(path => path.Substring(1))
                .Distinct()
                .ToList();

            if (sockets.Count == 0)
            {
                LogMessage("No Apps found while trying to connect to a webview.");
                return false;
            }

            string remoteDebuggingUri = RemoteDebuggingUri + DebuggingPort;
            foreach (var socket in sockets)
            {
                device.RemoveForwards();
                device.CreateForward("tcp:" + DebuggingPort, "localabstract:" + socket);

                RemoteSessionsResponse session = GetAvailableSessions(remoteDebuggingUri, out Exception exception)
                    .FirstOrDefault(s => !string.IsNullOrEmpty(s.Url) && validUrl(new Uri(s.Url)));
                if (session != null)
                {
                    LogMessage("Using App with url: " + session.Url);
                    if (Connect(session.WebSocketDebuggerUrl, out exception))
                    {
                        return true;
                    }
                }
                if (exception != null)
                {
                    loggingService?.LogException(exception, "[Debugger] Could not connect to a webview");
                }
            }

            device.RemoveForwards();
            sendTelemetry("ConnectToView.TODO", new TelemetryParameters { { "trigger", "not expected app" }, { "count", sockets.Count } });
            LogMessage("None of the Apps found (" + string.Join(", ", sockets) + ") is the one the user is trying to debug.");
            return false;
        }
    }
}
