/*
 * Connects the debugger to a web view on an attached iOS device through an external
 * ios_webkit_debug_proxy process. FindDevice starts or reuses the proxy and waits until its output
 * mentions listing. It then polls the proxy's device list until exactly one device is reported and
 * the output mentions connected. ConnectToView then opens the WebSocket of the single remote
 * session whose URL the caller accepts. The proxy process, its accumulated output and the ports
 * are static, so every instance shares them. Once a Target.targetCreated event supplies a target
 * id, commands are wrapped in Target.sendMessageToTarget and replies are unwrapped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using ServiceStudio.Plugin.ChromeBrowserAdapter.Requests;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.ChromeBrowserAdapter.iOS;
using System.Runtime.InteropServices;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    public class IOSDevice : MobileDevice
    {
        /// <summary>
        /// {0} is the device list port and {1} the debugging port given as a one-port range. For
        /// example, ports 9221 and 9222 give " --no-frontend --no-buffer -c null:9221,:9222-9222".
        /// </summary>
        private const string ProxyArgs = " --no-frontend --no-buffer -c null:{0},:{1}-{1}";

        private string usedScheme;
        /// <summary>
        /// Set by GetCommand each time a command is built; GetCommandResult reads it to decide
        /// whether the reply must be unwrapped from a target message.
        /// </summary>
        private bool targetCommunicationScheme;
        /// <summary>
        /// Filled from a Target.targetCreated event and cleared on Connect and Disconnect; while it
        /// is empty, commands go out unwrapped.
        /// </summary>
        private string targetId;

        private const int DefaultDevicesListPort = 9221;

        /// <summary>
        /// Shared across instances so a new adapter reuses the port the running proxy already
        /// forwards to. The first instance records its port, and every later one takes it over.
        /// </summary>
        private static int lastDebuggingPort = 0;

        /// <summary>
        /// On Windows this resolves to the bundled .exe. On macOS it resolves only when the feature
        /// flag is enabled. Anywhere else, reading the property throws NotSupportedException.
        /// </summary>
        protected virtual string iOSProxyProcessName =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? GetResourcePath("iOS_WebKit_Debug_Proxy/ios_webkit_debug_proxy.exe")
            : (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) && WorkspaceProvider.Features.IsFeatureEnabled("40ad0088-7eea-5657-9051-d99bd133295a"))
                ? GetResourcePath("iOS_WebKit_Debug_Proxy_for_mac/ios_webkit_debug_proxy")
                : throw new NotSupportedException("Debugging using iOS");

        /// <summary>
        /// Accumulates proxy stdout with lines joined without separators; FindDevice searches it
        /// case-insensitively. It is cleared when the proxy is killed or none is found.
        /// </summary>
        static string proxyLog = string.Empty;
        private static int devicesListPort = 0;
        private static Process proxy = null;
        /// <summary>
        /// GetCommand waits at most this long for a target id before each command, checking every
        /// 10 ms.
        /// </summary>
        protected readonly TimeSpan TargetCommunicationTimeout = TimeSpan.FromMilliseconds(100);
        protected readonly TimeSpan TargetCommunicationPolling = TimeSpan.FromMilliseconds(10);
        /// <summary>
        /// Becomes false after this instance's first FindDevice, so each retry discards the proxy
        /// and starts again.
        /// </summary>
        private bool initialTry = true;

        protected override bool UseNewWebSocketsLibrary => false;

        public override string Name => "iOS";

        /// <summary>
        /// Kills the shared proxy when the host process exits so it does not outlive it.
        /// </summary>
        static IOSDevice()
        { AppDomain.CurrentDomain.ProcessExit += (sender, e) => proxy?.Kill(); }

        /// <summary>
        /// Lazily adopts an already running proxy process found by name. It stays null if none
        /// runs, which lets FindDevice start a new one.
        /// </summary>
        private Process Proxy
        {
            get
            {
                if (proxy == null)
                {
                    proxy = FindProxy();
                    log($"iOS proxy was found, the process id is: {proxy?.Id}");
                }
                return proxy;
            }
        }

        public IOSDevice(Action<string> log = null, int debuggingPort = 0, TimeSpan? timeout = null) : base(log, debuggingPort, timeout)
        {
            // The first instance records its port; later instances override theirs with it.
            if (lastDebuggingPort == 0)
                lastDebuggingPort = this.debuggingPort;
            else
                this.debuggingPort = lastDebuggingPort;
        }

        protected override bool FindDevice()
        {
            // Reaching here again means the previous attempt failed, so the proxy and its output
            // are thrown away first.
            if (!initialTry)
            { KillProxy(); }
            initialTry = false;

            if (devicesListPort == 0)
            { devicesListPort = GetFreeNetworkPort(DefaultDevicesListPort); }

            if (Proxy == null)
            {
                string iOSProxyExe = iOSProxyProcessName;

                // The list port must not collide with the debugging port. If the free port found
                // from 9221 equals it, another free port is requested starting one above the
                // debugging port.
                devicesListPort = GetFreeNetworkPort(DefaultDevicesListPort);
                if (devicesListPort == debuggingPort)
                {
                    devicesListPort = GetFreeNetworkPort(debuggingPort + 1);
                }
                string proxyArgs = string.Format(ProxyArgs, devicesListPort, this.debuggingPort);

                log($"Proxy args: {proxyArgs}");

                proxy = new Process()
                {
                    StartInfo =
                    {
                        FileName = iOSProxyExe,
                        Arguments = proxyArgs,
                        UseShellExecute = false,
                        CreateNoWindow = true,
                        RedirectStandardOutput = true
                    }
                };

                // Output is appended to the shared log that the WaitFor checks below poll.
                proxy.OutputDataReceived += (s, e) =>
                {
                    proxyLog += e.Data;
                    log($"Proxy output: {e.Data}");
                };

                proxy.Start();
                // Starts the asynchronous reads that raise OutputDataReceived; without this call
                // proxyLog never fills and the listing wait times out.
                proxy.BeginOutputReadLine();

                log($"iOS proxy started, the process id is: {proxy?.Id}");

                // Keeping track of the current port used by the proxy, so we can reuse if the Plugin dialog
                // is closed and opened again during this service studio session. 
                // Since the proxy has only been started in this session, it is the correct approach.
                lastDebuggingPort = debuggingPort;
            }

            // Polls every FindDevicePolling, up to FindDeviceTimeout, until the proxy reports it
            // is listing, before querying it.
            var foundProxy = Extensions.WaitFor(() => proxyLog.ToLowerInvariant().Contains("listing"), FindDevicePolling, FindDeviceTimeout);

            if (!foundProxy)
            {
                // Telemetry keeps at most the first 500 characters of proxy output.
                this.SendTelemetryEvent("FindDevice.Problem", new TelemetryParameters {
                    {"desc", "proxy didn't start"},
                    {"exited", proxy.HasExited},
                    {"proxyOutput", proxyLog.Substring(0, Math.Min(proxyLog.Length, 500))}
                });
            }

            // Polls the proxy's /json device list. A round returns true only when exactly one
            // device is listed and the proxy output then reports connected. Zero or several
            // devices, or a failing request, keep the polling going until the timeout.
            return foundProxy && Extensions.WaitFor(() =>
                {
                    try
                    {
                        HttpWebRequest request = (HttpWebRequest)WebRequest.CreateHttp($"http://localhost:{devicesListPort}/json");
                        log($"Searching devices in port {devicesListPort}");
                        using (WebResponse resp = request.GetResponse())
                        using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                        {
                            List<Device> devices = ChromeRemoteDebugProtocolClient.Deserialize<List<Device>>(reader.ReadToEnd());

                            if (devices.Count > 1)
                            {
                                this.SendTelemetryEvent("FindDevice.TODO", new TelemetryParameters {
                                    {"trigger", "too many devices"},
                                    {"count", devices.Count},
                                    {"devices", devices.Select(d => d.DeviceName).ToArray()}
                                });
                                log($"Multiple devices connected: {string.Join(", ", devices.Select(d => d.DeviceName))}.");
                            }
                            else if (devices.Count == 0)
                            {
                                this.SendTelemetryEvent("FindDevice.TODO", new TelemetryParameters {
                                    {"trigger", "no devices"}
                                });
                                log("No devices connected.");
                            }
                            else
                            {
                                log($"One device connected: {devices.First().DeviceName}");

                                return Extensions.WaitFor(() => proxyLog.ToLowerInvariant().Contains("connected"), FindDevicePolling, FindDeviceTimeout);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed request or parse, such as the proxy not serving yet, is
                        // reported and counts as a failed round.
                        this.SendTelemetryEvent("FindDevice.Problem", new TelemetryParameters {
                            {"desc", "proxy not responding"},
                            {"exceptionMsg", e.Message},
                            {"proxyOutput", proxyLog.Substring(0, Math.Min(proxyLog.Length, 500))}
                        });
                    }
                    return false;
                }, FindDevicePolling, FindDeviceTimeout);
        }

        /// <summary>
        /// Lists the remote sessions on the debugging port and connects only when there is exactly
        /// one whose URL is non-empty and accepted by validUrl. Several sessions or none return
        /// false. On success, the session's scheme is kept for NavigateTo.
        /// </summary>
        protected override bool ConnectToView(Func<Uri, bool> validUrl, Action<string, TelemetryParameters> sendTelemetry)
        {
            IEnumerable<RemoteSessionsResponse> iOSApps = ChromeRemoteDebugProtocolClient.GetAvailableSessions(RemoteDebuggingUri + debuggingPort.ToString());

            if (iOSApps.Count() > 1)
            {
                sendTelemetry("ConnectToView.TODO", new TelemetryParameters {
                    {"trigger", "multiple apps"},
                    {"count", iOSApps.Count()}
                });
                log($"Multiple Apps found while trying to connect to a webview: {string.Join(", ", iOSApps.Select(s => s.Url))}.");
            }
            else if (iOSApps.Count() == 1)
            {
                RemoteSessionsResponse appToUse = iOSApps.FirstOrDefault(s => !string.IsNullOrEmpty(s.Url) && validUrl(new Uri(s.Url)));

                if (appToUse != null)
                {
                    log($"Using App with url: {appToUse.Url}");
                    if (Connect(appToUse.WebSocketDebuggerUrl))
                    {
                        usedScheme = new Uri(appToUse.Url).Scheme;
                        return true;
                    }
                }
                else
                {
                    sendTelemetry("ConnectToView.TODO", new TelemetryParameters {
                        {"trigger", "not expected app"}
                    });
                    log($"The App found ({iOSApps.First().Url}) while trying to connect to a webview is not the same as the user is trying to debug.");
                }
            }
            else
            {
                log("No Apps found while trying to connect to a webview.");
            }
            return false;
        }

        /// <summary>
        /// Looks for a running process whose name contains the proxy name. SingleOrDefault throws
        /// when several match; the catch turns that into a log entry and null. proxyLog is reset
        /// whenever null is returned.
        /// </summary>
        private Process FindProxy()
        {
            try
            {
                var proxies = Process.GetProcesses();

                var iosProxy = proxies.SingleOrDefault(p => p.ProcessName.Contains("ios_webkit_debug_proxy"));

                if (iosProxy != null) return iosProxy;

                log("No proxy was found");
            }
            catch (Exception e)
            {
                log($"Exception while finding proxy:{e.Message + Environment.NewLine + e.StackTrace}");
            }
            proxyLog = string.Empty;
            return null;
        }

        /// <summary>
        /// Reading Proxy may first adopt a proxy found by name, so that one is killed too. Errors
        /// from Kill or WaitForExit are ignored, and the shared state is reset either way.
        /// </summary>
        private void KillProxy()
        {
            try
            {
                log("Killing proxy.");
                Proxy?.Kill();
                proxy?.WaitForExit();
            }
            catch {/*do nothing in this case*/}

            proxy = null;

            proxyLog = string.Empty;
        }

        public override string GetHelpUrl(ICustomObject obj)
        {
            // The same help id is returned whatever obj is.
            return "30130";
        }

        public override Task NavigateTo(Uri url)
        {
            if (!string.IsNullOrEmpty(usedScheme))
                url = new UriBuilder(url) { Scheme = usedScheme, Port = -1 }.Uri;

            log($"Using scheme inside webview: {url.Scheme}");

            return base.NavigateTo(url);
        }

        /// <summary>
        /// Waits up to 100 ms for a target id. If one is set, the built command is serialized and
        /// sent as the message of a Target.sendMessageToTarget command with the same id, so the
        /// reply still matches.
        /// </summary>
        internal override ChromeCommand GetCommand(string method, Dictionary<string, object> @params)
        {
            ChromeCommand result = base.GetCommand(method, @params);

            targetCommunicationScheme = Extensions.WaitFor(() => !string.IsNullOrEmpty(targetId), TargetCommunicationPolling, TargetCommunicationTimeout);
            if (targetCommunicationScheme)
            {
                result = new ChromeCommand(result.Id, "Target.sendMessageToTarget")
                {
                    Params = new Dictionary<string, object>
                    {
                        { "message" , ChromeRemoteDebugProtocolClient.Serialize(result) },
                        { "targetId" , this.targetId} 
                    }
                };
            }

            return result;
        }
        /// <summary>
        /// While commands are wrapped, a reply with Params has its inner message parsed instead. A
        /// reply without Params and without a result gets id -1 and the raw message in newMsg.
        /// Anything else goes to the base parser.
        /// </summary>
        internal override ChromeCommandResult GetCommandResult(string msg, out string newMsg)
        {
            if (targetCommunicationScheme)
            {
                TargetGenericMsg targetMsg = ChromeRemoteDebugProtocolClient.Deserialize<TargetGenericMsg>(msg);
                if (targetMsg.Params != null)
                {
                    return base.GetCommandResult(targetMsg.Params.Message, out newMsg);
                }
                else
                {
                    EvalCommand<object> ecresult = ChromeRemoteDebugProtocolClient.Deserialize<EvalCommand<object>>(msg);
                    if (ecresult.Result == null || ecresult.Result.Result == null)
                    {
                        // We messed up the communication w/ the target, so we ask Chrome to send the msg again
                        newMsg = msg;
                        return new ChromeCommandResult() { Id = -1 };
                    }
                }
            }

            return base.GetCommandResult(msg, out newMsg);
        }

        /// <summary>
        /// After base handling, Target.targetCreated records the target id and stops. Other
        /// Target.* events carrying an inner message are handled recursively, so events from the
        /// wrapped target reach the base handler as well.
        /// </summary>
        protected override void OnEventReceived(string message)
        {
            base.OnEventReceived(message);

            ChromeEvent devMsg = ChromeRemoteDebugProtocolClient.Deserialize<ChromeEvent>(message);
            switch (devMsg.Method)
            {
                case "Target.targetCreated":
                    TargetCreatedEvent targetCreated = ChromeRemoteDebugProtocolClient.Deserialize<TargetCreatedEvent>(message);
                    if (targetCreated != null && targetCreated.Params.TargetInfo != null && !string.IsNullOrEmpty(targetCreated.Params.TargetInfo.TargetId))
                    {
                        targetId = targetCreated.Params.TargetInfo.TargetId;

                        log("Using Target communication schema.");
                    }

                    return;
            }

            if (devMsg.Method != null && devMsg.Method.StartsWith("Target."))
            {
                TargetGenericMsg targetMsg = ChromeRemoteDebugProtocolClient.Deserialize<TargetGenericMsg>(message);
                if (targetMsg.Params.Message != null)
                {
                    OnEventReceived(targetMsg.Params.Message);
                }
            }
        }

        public override void Disconnect()
        {
            // The target id is cleared so the next session starts unwrapped.
            base.Disconnect();
            this.targetId = null;
        }

        protected override bool Connect(string sessionWSEndpoint)
        {
            // Cleared before connecting so commands stay unwrapped until this session's own
            // targetCreated arrives.
            this.targetId = null;
            return base.Connect(sessionWSEndpoint);
        }
    }
}
