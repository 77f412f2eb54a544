/*
 * Launches or reuses a Chromium-based browser with a remote-debugging port and attaches a DevTools
 * protocol connection to one of its tabs, with Edge as the concrete browser. The
 * ChromiumBasedBrowser constructor decides whether a port recorded by an earlier launch can be
 * reused. TryAttachToBrowser then looks for a suitable tab on that port; when none fits, it
 * launches the browser through TryLaunchBrowser, polls for the new blank tab and connects to that
 * tab's WebSocket URL. Edge keeps the last port and launched process in static fields, so they
 * outlive a single adapter instance. The factories offer the Edge adapter on Windows for mobile or
 * reactive segmentation kinds, and dialogs let the user retry when the browser is missing or
 * unresponsive.
 */
using BridaNia.Communication.Rest;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.PluginAPI.Model;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.ComponentModel;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter
{
    /// <summary>
    /// Shared launch, reuse and attach logic for Chromium browsers. Subclasses supply the
    /// executable name and the storage for the last debugging port and launched process.
    /// </summary>
    public abstract class ChromiumBasedBrowser : ChromeDevToolsProtocolClient, IBrowser
    {
        #region Chrome/Edge arguments

        /// <summary>
        /// Passed as the launch URL and used to recognise the tab a fresh launch opens, so the two
        /// uses must stay equal.
        /// </summary>
        protected const string DefaultUrl = "about:blank";

        // A string containing special chromium's command line args for intialization,
        // by order of appearance:
        //
        // --ignore-certificate-errors: ignore SSL errors when testing locally
        // --no-default-browser-check: Do not prompt user to set them as default browser
        // --no-first-run: Do not prompt for first-run/default browser stuff.
        // --profile-directory="Default": use a default profile directories
        // --bwsi: to open in incognito mode
        // --test-type: to avoid showing warning that window was opened by unsupported command flags
        // --remote-debugging-port=PORT: The port to use for the Developer Tools dialog
        // --user-data-dir="PATH": path for an empty temp dir which we'll use for testing
        // --disable-search-engine-choice-screen: disable Search Engine ChoiceScreen Dialog boxboxes
        //
        protected const string RemoteDebuggingFlag = "--remote-debugging-port";
        /// <summary>
        /// StartChromeProcess prepends this to ChromiumExeArgs.
        /// </summary>
        protected const string ChromiumExeAllowRemoteOriginsArg = "--remote-allow-origins=*";

        /// <summary>
        /// string.Format fills {0} with DebuggingPort and {1} with TempDir. For example, port 9222
        /// yields "--remote-debugging-port=9222", the exact text the WindowHandle query searches
        /// command lines for.
        /// </summary>
        protected const string
            ChromiumExeArgs = @"--ignore-certificate-errors --no-default-browser-check --no-first-run --profile-directory=""Default"" --bwsi --test-type --remote-debugging-port={0} --user-data-dir=""{1}"" --disable-search-engine-choice-screen about:blank";

        // Only applies to Chrome 99+ and Edge 100+
        // Needed for chromium-based browsers because they're giving 403 access denied errors,
        // when trying to retrieve DevTools Frontend's URLs, unless --remote-allow-origins option is added
        // https://chromedevtools.github.io/devtools-protocol/#how-do-i-enable-the-remote-debugging-protocol

        protected const string ChromiumUserDataDirSettingName = "ChromeUserDataDir";


        #endregion

        #region Fields and EventHandlers

        /// <summary>
        /// Message attached to exceptions logged when attaching fails.
        /// </summary>
        private const string FailedToAttachBrowserErrorMessage = "[Debugger] Could not attach to the browser";

        /// <summary>
        /// Delay between session polls while waiting for the freshly launched tab.
        /// </summary>
        private static readonly TimeSpan ChromeSessionsPoolingInterval = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// Created once per process, so every adapter given the same baseTmpDir shares one
        /// user-data directory for the process lifetime.
        /// </summary>
        private static readonly Guid BrowserTmpUserDataGuid = Guid.NewGuid();

        /// <summary>
        /// When false, TryAttachToBrowser ignores open tabs and always launches the browser.
        /// </summary>
        private readonly bool reuseExistingSession;
        /// <summary>
        /// Zero means no launch has been recorded. TryLaunchBrowser sets it after starting a new
        /// process.
        /// </summary>
        protected abstract int LastChromeDebuggingPort { get; set; }
        protected abstract string BrowserProcessName { get; }
        protected abstract Process BrowserProcess { get; set; }
        public abstract string DownloadLink { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Reports a problem description under the telemetry event name "Problem".
        /// </summary>
        private void SendTelemetryProblem(string description)
        {
            const string TelemetryName = "Problem";
            var parameters = new TelemetryParameters { { "desc", description } };
            SendTelemetryEvent(TelemetryName, parameters);
        }

        /// <summary>
        /// Creates the temp user-data directory, then tries to adopt the port from an earlier
        /// launch. It adopts that port when either the earlier process is still running or the port
        /// still reports at least one session.
        /// </summary>
        protected ChromiumBasedBrowser(IRestService restService, string baseTmpDir, ILoggingService loggingService = null, ITelemetryService telemetryService = null, int debuggingPort = 0, TimeSpan? timeout = null, bool reuseExistingSession = true)
            : base(restService, loggingService, telemetryService, debuggingPort, timeout)
        {
            this.reuseExistingSession = reuseExistingSession;

            // Serialises directory setup between adapters constructed on different threads.
            lock (typeof(Chrome))
            {
                // With baseTmpDir "C:\tmp" this becomes "C:\tmp\<guid>". CreateDirectory does
                // nothing if the directory already exists.
                TempDir = Path.Combine(baseTmpDir, BrowserTmpUserDataGuid.ToString());
                LogMessage($"Using directory {TempDir} for {Name}'s User Data directory");
                Directory.CreateDirectory(TempDir);
            }

            if (LastChromeDebuggingPort != 0)
            {
                var reusePort = false;

                // A stored process whose handle has not exited is enough to reuse the port.
                if (BrowserProcess != null)
                {
                    LogMessage($"A {Name} process was previously used with PID {ProcessId}. Has exited? {BrowserProcess.HasExited}");

                    // If there's already a process opened, and attached to by the extension, then reuse it
                    if (!BrowserProcess.HasExited)
                    {
                        LogMessage($"Reusing session for {Name} PID {ProcessId} which we launched to debug on port {LastChromeDebuggingPort}");
                        reusePort = true;
                    }
                }

                try
                {
                    string debuggingUrl = RemoteDebuggingUri + LastChromeDebuggingPort;
                    // Any session still answering on the old port means a browser is listening
                    // there, even if the stored process handle has exited or was never set.
                    var ports = GetAvailableSessions(debuggingUrl, out var exception).Count();
                    if (ports > 0)
                    {
                        LogMessage($"Reusing port ${LastChromeDebuggingPort} because we got {ports} session(s) accessing it");
                        reusePort = true;
                    }
                    else
                    {
                        LogMessage($"Won't reuse port ${LastChromeDebuggingPort} because we got no sessions accessing it");
                    }
                }
                catch (Exception e)
                {
                    // A failed probe is only logged; reusePort keeps whatever the process check
                    // decided.
                    loggingService.LogException(e, $"[Debugger] Exception while checking port {LastChromeDebuggingPort} for re-use: {e.Message}");
                    LogMessage($"Exception while checking port {LastChromeDebuggingPort} for re-use: {e.Message}");
                }

                // Reuse overrides the port the base constructor chose and skips the rest.
                // Otherwise that port stays.
                if (reusePort)
                {
                    DebuggingPort = LastChromeDebuggingPort;
                    return;
                }

                // LastChromeDebuggingPort marker was useless, let's use a new port then
            }
            else if (DebuggingPort != debuggingPort)
            {
                // Reached only when no earlier port is recorded; a difference means the base class
                // ended up with a port other than the one requested.
                LogMessage($"Changed debug port to {DebuggingPort} because {debuggingPort} seemed to be in use");
            }
        }

        

        #endregion

        #region IBrowser

        /// <summary>
        /// Cached handle; each read of WindowHandle recomputes it.
        /// </summary>
        private IntPtr windowHandle = IntPtr.Zero;

        public string TempDir { get; set; }

        public IntPtr WindowHandle
        {
            get
            {
                if (BrowserProcess != null)
                {
                    // An exited process resets the handle to zero so the WMI fallback below runs.
                    windowHandle = BrowserProcess.HasExited ? IntPtr.Zero : BrowserProcess.MainWindowHandle;
                }
                
                // Fallback for when no live process is stored or it has no main window. It looks
                // up processes through WMI, which exists only on Windows.
                if (windowHandle == IntPtr.Zero && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    var portStr = $"{RemoteDebuggingFlag}={DebuggingPort}";
                    // Matches any process whose name contains the browser process name and whose
                    // command line contains the debugging flag with the current port.
                    var query = $"SELECT ProcessId FROM Win32_Process WHERE Name LIKE '%{BrowserProcessName}%' AND CommandLine LIKE '%{portStr}%'";

                    try
                    {
                        using (var searcher = new ManagementObjectSearcher(query))
                        {
                            // Each match overwrites windowHandle, so the last enumerated process
                            // decides the result, which may be zero.
                            foreach (var managementBaseObject in searcher.Get())
                            {
                                int pid;
                                if (int.TryParse(managementBaseObject["ProcessId"].ToString(), out pid))
                                {
                                    var process = Process.GetProcessById(pid);
                                    windowHandle = process.MainWindowHandle;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // if anything happens while getting the window handle, we don't mind
                        var telemetryParams = new TelemetryParameters {{"exception", e.Message}};
                        SendTelemetryEvent("Problem getting browser window", telemetryParams);
                        LogMessage("There was a problem getting browser's window: " + e.Message);
                        // Any failure yields zero rather than propagating.
                        windowHandle = IntPtr.Zero;
                    }
                }

                return windowHandle;
            }
        }

        /// <summary>
        /// Zero when no process has been stored.
        /// </summary>
        public int ProcessId => BrowserProcess?.Id ?? 0;

        #endregion

        #region IBrowserNeedsWorkspaceToAttach

        /// <summary>
        /// Returns Success once a tab's WebSocket connects. Otherwise it returns Timeout, either
        /// when the user gives up on a missing browser or after showing the unresponsive dialog.
        /// </summary>
        public virtual ConnectionStatus TryAttachToBrowser(Func<Uri, bool> validUrl, CustomEventArgs e)
        {
            var debuggingUrl = RemoteDebuggingUri + DebuggingPort;
            LogMessage($"Attaching to browser, reuseExistingSession: {reuseExistingSession}");
            Exception exception = null;
            // A reusable tab must be focused and show no URL, about:blank, or a URL that validUrl
            // accepts. The first such tab wins.
            var session = reuseExistingSession
                ? GetAvailableSessions(debuggingUrl, out exception).FirstOrDefault(s => s.IsFocused && (string.IsNullOrEmpty(s.Url) || s.Url == DefaultUrl || validUrl(new Uri(s.Url))))
                : null;

            if (session == null)
            {
                // Let's launch from scratch
                LogMessage("Couldn't find any available tab, launching browser and opening a new tab");
                // Fails only when the user cancels the not-installed dialog.
                if (!TryLaunchBrowser(e))
                {
                    if (exception != null)
                    {
                        loggingService.LogException(exception, FailedToAttachBrowserErrorMessage);
                    }

                    // User chose to give up
                    return ConnectionStatus.Timeout;
                }

                // This chromium instance spawns a lot of other new chromium processes that quickly exit
                // Let's used the last existing process to retrieve the data that we need

                LogMessage("Trying to find the tab that was recently created");

                // Polls every 200 ms, for up to Timeout, for a focused about:blank tab, since
                // launching spawns short-lived helper processes before the tab appears.
                Extensions.WaitFor(() =>
                {
                    session = GetAvailableSessions(debuggingUrl, out exception).FirstOrDefault(s => s.IsFocused && s.Url == DefaultUrl);
                    return session != null;
                }, ChromeSessionsPoolingInterval, Timeout);

                if (session == null)
                {
                    LogMessage("Couldn't find any tab yet, trying to get one with default url: about:blank");
                    // Last attempt drops the focus requirement and takes any blank tab.
                    session = GetAvailableSessions(debuggingUrl, out exception).FirstOrDefault(s => s.Url == DefaultUrl);
                }
            }

            if (session != null)
            {
                LogMessage("Using tab with url: " + session.Url);
                // Connect overwrites exception, so a connection error replaces any earlier
                // session-lookup error.
                if (Connect(session.WebSocketDebuggerUrl, out exception))
                {
                    return ConnectionStatus.Success;
                }
            }

            // Reached when no tab was found or the connection failed.
            if (exception != null)
            {
                loggingService.LogException(exception, FailedToAttachBrowserErrorMessage);
            }

            SendTelemetryProblem(Name + " not responding");
            LogMessage(Name + " is not responding (timeout)");
            ShowBrowserUnresponsiveDialog(e);

            return ConnectionStatus.Timeout;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Starts the browser with the debugging port and temp user-data directory. UseShellExecute
        /// is true only on Windows, which lets the bare process name be resolved there.
        /// </summary>
        private Process StartChromeProcess()
        {
            return Process.Start(
                new ProcessStartInfo
                {
                    FileName = BrowserProcessName,
                    Arguments = string.Format(ChromiumExeAllowRemoteOriginsArg + " " + ChromiumExeArgs, DebuggingPort, TempDir),
                    UseShellExecute = RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
                });
        }

        /// <summary>
        /// Retries launching until Process.Start succeeds or the user cancels the not-installed
        /// dialog. A Win32Exception is treated as the executable not being found.
        /// </summary>
        private bool TryLaunchBrowser(CustomEventArgs eventArgs)
        {
            var success = false;

            do
            {
                try
                {
                    
                    // If there's already a process opened that the plugin is managing, 
                    // then it reuses the existing session, restoring it to focus
                    if (BrowserProcess?.HasExited == false)
                    {
                        // Starting again with the same port and data directory while the stored
                        // process runs opens a window in that instance. The new handle is only
                        // logged, so BrowserProcess keeps the original.
                        var process = StartChromeProcess();
                        LogMessage($"{Name} started with PID {process.Id}, on port {DebuggingPort} and with Data dir '{TempDir}' probably reusing window with PID {ProcessId}");
                    }
                    else // otherwise, launch the browser again
                    {
                        if (BrowserProcess != null && BrowserProcess.HasExited)
                        {
                            LogMessage($"Starting new {Name} process because the one with PID {ProcessId} has already exited");
                        }
                        // Start Chromium
                        BrowserProcess = StartChromeProcess();
                        // Stored so the next adapter's constructor can probe this port for reuse.
                        LastChromeDebuggingPort = DebuggingPort;
                        LogMessage($"{Name} started with PID {ProcessId}, on port {DebuggingPort} and with Data dir '{TempDir}'");
                    }

                    success = true;
                }
                catch (Win32Exception e)
                {
                    SendTelemetryProblem(Name + " not installed");
                    LogMessage(Name + " not found: " + e.Message);
                    // True means the dialog closed without Try Again, so the attach gives up.
                    var cancel = ShowBrowserNotInstalledDialog(eventArgs);
                    if (cancel)
                    {
                        return false;
                    }
                }
            } while (!success);

            // Always true here, because cancelling returns false inside the loop.
            return success;
        }

        public virtual string GetHelpUrl(ICustomObject obj)
        {
            // Fixed help identifier, the same for every object.
            return "30135";
        }

        #endregion
        
        #region ShowDialogs

        /// <summary>
        /// Returns true unless Try Again was clicked before ShowDialog returned, so true means give
        /// up.
        /// </summary>
        private bool ShowBrowserNotInstalledDialog(CustomEventArgs eventArgs)
        {
            var success = true;
            
            var view = new BrowserNotInstalled { Width = 545, Height = 200 };
            view.BrowserName = Name;
            view.DownloadLink = DownloadLink;
            view.TryAgain += () =>
            {
                success = false;
                view.Close();
            };

            eventArgs.Workspace.ShowDialog(view, "BrowserNotInstalled", Name);

            return success;
        }

        /// <summary>
        /// Tells the user the browser did not respond. The advice text differs on macOS, where
        /// quitting uses the ⌘+Q shortcut.
        /// </summary>
        private void ShowBrowserUnresponsiveDialog(CustomEventArgs e)
        {
            var view = new ChromeUnresponsive
            {
                Width = 455,
                Height = 178,
                DescriptionErrorMessage = RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
                    ? "If the problem persists, quit all browser instances (⌘+Q) and try again."
                    : "If the problem persists, close all browser instances and try again."
            };
            view.BrowserName = Name;
            view.CloseClicked += () => { view.Close(); };

            e.Workspace.ShowDialog(view, "BrowserUnresponsive", Name);
        }
        #endregion
    }

    [BrowserAdapter("{f0779556-31eb-4677-87a9-c1a186cdcf13}")]
    public abstract class EdgeBrowserAdapterFactory<ConcreteType> : BrowserAdapterFactory<ConcreteType>
        where ConcreteType : EdgeBrowserAdapterFactory<ConcreteType>, new()
    {
        /// <summary>
        /// Ordering value this factory reports among browser adapters.
        /// </summary>
        public override int Order => 4;

        /// <summary>
        /// Builds an Edge adapter with port 0 and session reuse enabled.
        /// </summary>
        public override IBrowser CreateBrowserAdapter(IRestService restService, ILoggingService loggingService, ITelemetryService telemetryService, string baseTmpDir)
        {
            return new Edge(restService, baseTmpDir, loggingService, telemetryService);
        }

        /// <summary>
        /// Edge is offered only on Windows, whatever the segmentation kind. The subclasses narrow
        /// this further by kind.
        /// </summary>
        public override bool AppliesTo(SegmentationKind kind)
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }
    }

    public sealed class MobileEdgeBrowserAdapterFactory : EdgeBrowserAdapterFactory<MobileEdgeBrowserAdapterFactory>
    {
        /// <summary>
        /// Label for the variant used with mobile segmentation kinds.
        /// </summary>
        public override string Description => "Edge (emulated)";

        public override bool AppliesTo(SegmentationKind kind)
        {
            // Requires both Windows and a mobile kind.
            return base.AppliesTo(kind) && SegmentationUtil.IsMobile(kind);
        }

        /// <summary>
        /// Points at the assembly that contains ChromeDevToolsProtocolClient.
        /// </summary>
        public override System.Reflection.Assembly GetAssembly() => typeof(ChromeDevToolsProtocolClient).Assembly;
    }

    public sealed class ReactiveEdgeBrowserAdapterFactory : EdgeBrowserAdapterFactory<ReactiveEdgeBrowserAdapterFactory>
    {
        /// <summary>
        /// Label for the variant used with reactive segmentation kinds.
        /// </summary>
        public override string Description => "Edge";

        public override bool AppliesTo(SegmentationKind kind)
        {
            // Requires both Windows and a reactive kind.
            return base.AppliesTo(kind) && SegmentationUtil.IsReactive(kind);
        }

        /// <summary>
        /// Points at the assembly that contains ChromeDevToolsProtocolClient.
        /// </summary>
        public override System.Reflection.Assembly GetAssembly() => typeof(ChromeDevToolsProtocolClient).Assembly;
    }

    /// <summary>
    /// Concrete Edge adapter. It supplies the executable name and keeps the shared port and process
    /// state in statics.
    /// </summary>
    public class Edge : ChromiumBasedBrowser
    {
        public const string BrowserName = "Edge";

        /// <summary>
        /// Static, so every Edge instance sees the port and process recorded by an earlier launch.
        /// </summary>
        private static int lastChromeDebuggingPort;
        private static Process edgeProcess;

        /// <summary>
        /// Convenience overload with port 0, the default timeout and session reuse enabled.
        /// </summary>
        public Edge(IRestService restService, string baseTmpDir, ILoggingService loggingService, ITelemetryService telemetryService)
            : base(restService, baseTmpDir, loggingService, telemetryService, 0, null, true)
        {}

        public Edge(IRestService restService, string baseTmpDir, ILoggingService loggingService = null, ITelemetryService telemetryService = null, int debuggingPort = 0, TimeSpan? timeout = null, bool reuseExistingSession = true)
            : base(restService, baseTmpDir, loggingService, telemetryService, debuggingPort, timeout, reuseExistingSession)
        {}

        #region Data
        
        public override string Name => BrowserName;
        public override string DownloadLink => "https://www.microsoft.com/edge";
        
        #endregion
        
        #region Chrome-based browser

        /// <summary>
        /// Used both as the executable to start and as the name pattern in the WMI window lookup.
        /// </summary>
        protected override string BrowserProcessName { get; } = "msedge";

        protected override int LastChromeDebuggingPort
        {
            get => lastChromeDebuggingPort;
            set => lastChromeDebuggingPort = value;
        }

        protected override Process BrowserProcess
        {
            get => edgeProcess;
            set => edgeProcess = value;
        }

        #endregion
    }
}
