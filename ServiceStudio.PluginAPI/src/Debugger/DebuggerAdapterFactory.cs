//------------------------------------------------------------------------------------------------------------------------
//
// This file contains public types that help developers implement their own browsers to support debugging with their own devices. 
// These public types are used by ServiceStudio to communicate with the browsers, for debugging.
//
// These types ARE NOT part of the Plugin API.
//
//------------------------------------------------------------------------------------------------------------------------
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;
using System.Net.NetworkInformation;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.PluginAPI.Debugger
{
    public abstract class BrowserAdapterFactory : IDiscoverable
    {
        public abstract string Description { get; }

        public abstract int Order { get; }

        public abstract IBrowser CreateBrowserAdapter(IRestService restService, ILoggingService loggingService, ITelemetryService telemetryService, string baseTmpDir);
        public abstract bool AppliesTo(SegmentationKind kind);

        public abstract Assembly GetAssembly();

        public System.Guid GetGuid()
        {
            // This relies on the concrete factory carrying a BrowserAdapterAttribute.
            var att = this.GetAttribute();
            return att.Guid;
        }

        /// <summary>
        /// Every instance registers itself with PluginProvider when constructed. Creating a second
        /// instance of the same factory registers it again.
        /// </summary>
        public BrowserAdapterFactory()
        {
            PluginProvider.RegisterBrowserAdapterFactory(this);
        }
    }

    // these exist to provide the Instance static property
    public abstract class BrowserAdapterFactory<ConcreteType> : BrowserAdapterFactory where ConcreteType : BrowserAdapterFactory<ConcreteType>, new()
    {
        /// <summary>
        /// Instance is created the first time the generic type is used, and creating it runs the
        /// base constructor, which registers the factory. A concrete factory is therefore
        /// registered only once something touches its Instance.
        /// </summary>
        public static readonly ConcreteType Instance = new ConcreteType();
    }


    public class DebuggerAdapter
    {

        /// <summary>
        /// This is the main entry point for other Service Studio code.<br />
        /// Creates a new adapter instance that implements the IDebuggerAdapter interface.<br />
        /// The instance is customized for the browser provided in the <paramref name="browser"/> argument.<br />
        /// The returned instance is already connected to the browser and the application is already loaded and ready to be debugged.
        /// </summary>
        /// <param name="browser">The browser to create the adapter for.</param>
        /// <param name="apiHelper">The component that formats the debug URL and fetches the debugger version of the application being debugged.</param>
        /// <param name="loggingService">The component that allows the new instance to log messages.</param>
        /// <param name="telemetryService">The component that allows the new instance to send telemetry information.</param>
        /// <param name="showErrorInPane">Shows an error detail and description to the user.</param>
        /// <param name="targetUrl">The URL of the application to be debugged.</param>
        /// <param name="inPTA">Whether the application is being debugged in the personal area.</param>
        /// <param name="emulationParams">The device emulation settings, or null when no emulation is needed.</param>
        /// <param name="workspace">The workspace passed on to the browser when attaching.</param>
        /// <param name="stopDebugSession">Returns true when the debugging session needs to be stopped because of an unrecoverable error has been detected.</param>
        /// <returns>An connected and ready to use instance of a class implementing the IDebuggerAdapter interface.</returns>
        public static IDebuggerAdapter GetClientAdapter(IBrowser browser, IDebuggerAPIHelper apiHelper, ILoggingService loggingService, ITelemetryService telemetryService, Action<string, string> showErrorInPane, Uri targetUrl, bool inPTA, DeviceEmulationParameters emulationParams, IWorkspace workspace, out bool stopDebugSession)
        {
            // loggingService may be null, so every log call below is guarded. showErrorInPane and
            // apiHelper are used without such checks.
            if (loggingService != null)
            {
                loggingService.LogMessage(StringUtils.F("Creating new client debugger adapter. Using '{0}'.", browser.Name));
            }

            var customEventArgs = new CustomEventArgs(workspace);
            // The predicate decides which browser page to attach to. Any page of the same app
            // qualifies, not only the exact target URL.
            var connectionResult = browser.TryAttachToBrowser(url => UrlsBelongsToSameApp(url, targetUrl), 
                                                              customEventArgs);

            switch (connectionResult)
            {
                // Every path that returns null also sets stopDebugSession, because it is an out
                // parameter and must be assigned before returning.
                case ConnectionStatus.Canceled:
                    {
                        // this will only happen when the user cancels the request to connect to a browser that is either not present or not in the right state
                        stopDebugSession = true;
                        return null;
                    }

                case ConnectionStatus.ConnectionLost:
                    {
                        var errorMsg = GetErrorMessage(ErrorMessageIds.ConnectionToDeviceLost, out stopDebugSession);
                        showErrorInPane(errorMsg.Detail, errorMsg.Description);
                        return null;
                    }

                case ConnectionStatus.Succeed:
                    if (emulationParams != null)
                    {
                        browser.EnableDeviceEmulation(emulationParams.IsMobile, emulationParams.Width, emulationParams.Height, emulationParams.UserAgent);
                    }

                    var formattedTargetUrl = apiHelper.FormatDebugUrl(targetUrl);

                    if (loggingService != null)
                    {
                        loggingService.LogMessage(StringUtils.F("Loading page '{0}'.", formattedTargetUrl.AbsoluteUri));
                    }

                    // Navigation that does not finish within ApplicationLoadTimeout (10 s) is
                    // treated as a load failure. The browser is disconnected before the error is
                    // shown so no attachment is left behind.
                    if (!browser.NavigateTo(formattedTargetUrl).Wait(ApplicationLoadTimeout))
                    {
                        browser.Disconnect();

                        if (loggingService != null)
                        {
                            loggingService.LogMessage("Timed out loading application.");
                        }

                        var errorMsg = GetErrorMessage(ErrorMessageIds.ApplicationLoadFailed, out stopDebugSession);
                        showErrorInPane(errorMsg.Detail, errorMsg.Description);

                        return null;
                    }

                    // wait until JS debugger module is loaded and get its version so we can generate the correct Adapter type
                    if (loggingService != null)
                    {
                        loggingService.LogMessage("Waiting for the debugger module to be available and fetching running version.");
                    }

                    // This blocks for up to DebuggerModuleLoadTimeout (5 s) while the debugger
                    // module loads in the page. The version it returns selects the adapter factory
                    // below.
                    var versionNumber = apiHelper.GetDebuggerVersion(DebuggerModuleLoadTimeout);

                    // Unlike the other failure paths, this one shows no error and leaves
                    // stopDebugSession false.
                    if (versionNumber == apiHelper.InvalidVersion)
                    {
                        browser.Disconnect();

                        if (loggingService != null)
                        {
                            loggingService.LogMessage("Failed to load the Debugger module.");
                        }

                        stopDebugSession = false;
                        return null;
                    }

                    if (loggingService != null)
                    {
                        loggingService.LogMessage("Connected to debugger API version: " + versionNumber.ToString());
                    }

                    var factory = GetApplicableFactory(versionNumber);

                    // Only an exact version match is accepted. Any version without a registered
                    // factory is reported as the app being published with a newer platform and
                    // stops the session.
                    if (factory == null) // no factory available for this version
                    {
                        browser.Disconnect();

                        if (loggingService != null)
                        {
                            loggingService.LogMessage(StringUtils.F("There is no Browser adapter factory for debugger API version {0} available", versionNumber));
                        }

                        var errorMsg = GetErrorMessage(ErrorMessageIds.PublishedInNewerPlatormVersion, out stopDebugSession);
                        showErrorInPane(errorMsg.Detail, errorMsg.Description);

                        return null;
                    }

                    // A null timeout and no task runner are passed, so the created adapter's own
                    // defaults apply.
                    var adapter = factory.CreateAdapter(apiHelper, browser, targetUrl, inPTA, timeout: null, loggingService, telemetryService);
                    stopDebugSession = false;
                    return adapter;
                // Any new ConnectionStatus value needs its own case here, otherwise this throws.
                default:
                    throw new InvalidOperationException("Missing case for debugger connection status.");
            }
        }

        private static DebuggerVersionFactory GetApplicableFactory(int version)
        {
            // The first registered factory with the matching version wins, so a factory added
            // later for an existing version is never used.
            return Factories.FirstOrDefault((factory) => factory.Version == version);
        }

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscateAttribute]
        internal static void AddDebuggerAdapterFactory(DebuggerVersionFactory factory)
        {
            Factories.Add(factory);
        }

        /// <summary>
        /// Registration adds to this list without a lock. If Add runs while GetClientAdapter is
        /// enumerating the list, the enumeration can fail.
        /// </summary>
        protected static readonly List<DebuggerVersionFactory> Factories = new List<DebuggerVersionFactory>()
                                                            {
                                                                new DebuggerAdapterV3Factory()
                                                            };
        protected static readonly TimeSpan ApplicationLoadTimeout = TimeSpan.FromSeconds(10);
        protected static readonly TimeSpan DebuggerModuleLoadTimeout = TimeSpan.FromSeconds(5);

        public enum ErrorMessageIds
        {
            PublishedInNewerPlatormVersion,
            ApplicationLoadFailed,
            SwitchedApplication,
            UnexpectedDebuggerResume,
            ConnectionToDeviceLost

        }

        public class ErrorMessage
        {
            public string Id { get; set; }
            public string Detail { get; set; }
            public string Description { get; set; }

            public override bool Equals(object obj)
            {
                ErrorMessage other = obj as ErrorMessage;

                return other != null && this.Id == other.Id && this.Detail == other.Detail && this.Description == other.Description;
            }

            public override int GetHashCode()
            {
                // Id, Detail and Description must all be non-null here, otherwise GetHashCode
                // throws. GetErrorMessage always fills all three.
                return this.Id.GetHashCode() ^ this.Detail.GetHashCode() ^ this.Description.GetHashCode();
            }
        }

        /// <summary>
        /// stopDebugSession is true for every id handled below. A null or unknown id throws
        /// InvalidOperationException instead of returning a message.
        /// </summary>
        public static ErrorMessage GetErrorMessage(ErrorMessageIds? msgId, out bool stopDebugSession)
        {
            String errorMessage;
            String errorDescription;
            var serviceStudioPluginAPIAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            stopDebugSession = false;

            if (msgId.HasValue)
            {
                switch (msgId)
                {
                    case ErrorMessageIds.PublishedInNewerPlatormVersion:
                        errorMessage = "Could not start client-side debugging because the application was published with a newer version of Platform Server.";
                        errorDescription = "To correct this, update your Development Environment.";
                        new ResourceFile(serviceStudioPluginAPIAssemblyName, new[] { "Debugger", "Images", "install_ide.png" });
                        stopDebugSession = true;
                        break;

                    case ErrorMessageIds.ApplicationLoadFailed:
                        errorMessage = "There was an error loading the application for debugging.";
                        errorDescription = "The debugging session will not continue.";
                        new ResourceFile(serviceStudioPluginAPIAssemblyName, new[] { "Debugger", "Images", "error_loading_app.png" });
                        stopDebugSession = true;
                        break;

                    case ErrorMessageIds.SwitchedApplication:
                        errorMessage = "The application being debugged navigated to an external URL.";
                        errorDescription = "To prevent this, do not navigate to a URL outside the application being debugged.";
                        new ResourceFile(serviceStudioPluginAPIAssemblyName, new[] { "Debugger", "Images", "lost_connection_external_url.png" });
                        stopDebugSession = true;
                        break;

                    case ErrorMessageIds.UnexpectedDebuggerResume:
                        errorMessage = "The connection to the browser was lost.";
                        errorDescription = "To prevent this, do not perform any debug command on the Developer Tools while the application is being debugged.";
                        new ResourceFile();
                        stopDebugSession = true;
                        break;

                    case ErrorMessageIds.ConnectionToDeviceLost:
                        errorMessage = "We couldn't connect to the device.";
                        errorDescription = "You need to keep the device connected during the debugging process.";
                        new ResourceFile();
                        stopDebugSession = true;
                        break;

                    default:
                        throw new InvalidOperationException("Missing case for debugger error messages.");
                }
            }
            else
            {
                throw new InvalidOperationException("Missing case for debugger error messages.");
            }

            return new ErrorMessage
            {
                Id = msgId.ToString(),
                Detail = errorMessage,
                Description = errorDescription
            };

        }

        internal static bool UrlsBelongsToSameApp(Uri url, Uri targetUrl)
        {
            return url.Host.Equals(targetUrl.Host, StringComparison.InvariantCultureIgnoreCase) &&
                   url.Segments.Length >= 2 && targetUrl.Segments.Length >= 2 &&
                   url.Segments.Take(2).Select(s => s.TrimEnd('/')).SequenceEqual(targetUrl.Segments.Take(2).Select(s => s.TrimEnd('/')), StringComparer.InvariantCultureIgnoreCase);
        }



        // We need a queue to serialize task dispatching, while also being able to synchronously return various tasks.
        // We also need to be able to receive new tasks while a task is running -> means we can't use exclusive scheduling
        protected class SingleTaskRunner : ISingleTaskRunner
        {
            private readonly ConcurrentQueue<Func<Task>> actions = new ConcurrentQueue<Func<Task>>();
            private readonly TaskFactory taskFactory = new TaskFactory(new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler);

            private bool isExecuting;

            public Task Run(Action action)
            {
                return InnerRun(() =>
                {
                    action();
                    return Task.FromResult((object)null);
                });
            }

            public Task Run(Func<Task> action)
            {
                // The async lambda returns a Task from inside an async method, so InnerRun sees a
                // Task<Task>. Callers get it back as a plain Task that completes once the awaited
                // action has finished.
                return InnerRun(async () =>
                {
                    await action();
                    return Task.CompletedTask;
                });
            }

            public Task<T> Run<T>(Func<T> action)
            {
                return InnerRun(() => Task.FromResult(action()));
            }

            public Task<T> Run<T>(Func<Task<T>> action)
            {
                return InnerRun(action);
            }

            /// <summary>
            /// Every overload funnels here. The work is queued as a wrapper that completes the
            /// returned task with the result, then a Dispatch is scheduled on the exclusive
            /// scheduler. If the work throws, the returned task completes with that exception.
            /// </summary>
            private Task<T> InnerRun<T>(Func<Task<T>> action)
            {
                var taskCompletion = new TaskCompletionSource<T>();
                actions.Enqueue(async () =>
                {
                    try
                    {
                        var result = await action();
                        taskCompletion.SetResult(result);
                    }
                    catch (Exception e)
                    {
                        taskCompletion.SetException(e);
                    }
                });
                taskFactory.StartNew(Dispatch);
                return taskCompletion.Task;
            }

            private async Task Dispatch()
            {
                // Only one Dispatch drains the queue at a time. Later Dispatch calls return at
                // once, and the running loop picks up whatever they enqueued. Because isExecuting
                // is read and set only inside tasks started on the exclusive scheduler, two
                // Dispatch calls never test it at the same moment.
                if (isExecuting)
                {
                    return;
                }

                isExecuting = true;

                try
                {
                    // Each action is awaited before the next is dequeued, so queued work runs
                    // strictly one at a time in FIFO order, even across awaits. While an action is
                    // suspended, the scheduler is free again, so new Run calls can still enqueue
                    // work.
                    while (actions.TryDequeue(out Func<Task> action))
                    {
                        await action();
                    }
                }
                finally
                {
                    isExecuting = false;
                }
            }
        }
    }


    public abstract class DebuggerVersionFactory
    {
        public abstract int Version { get; }

        /// <summary>
        /// Version is compared with the value reported by the debugger module in the page. The
        /// optional timeout and task runner are passed through to the adapter as given.
        /// </summary>
        public abstract IDebuggerAdapter CreateAdapter(IDebuggerAPIHelper apiHelper,
                                                        IBrowser browser,
                                                        Uri appUrl,
                                                        bool InPTA = false,
                                                        TimeSpan? timeout = null,
                                                        ILoggingService loggingService = null,
                                                        ITelemetryService telemetryService = null,
                                                        ISingleTaskRunner taskRunner = null);
    }

    public class DebuggerAdapterV3Factory : DebuggerVersionFactory
    {
        public override int Version { get { return 3; } }

        public override IDebuggerAdapter CreateAdapter(IDebuggerAPIHelper apiHelper,
                                                        IBrowser browser,
                                                        Uri appUrl,
                                                        bool inPTA = false,
                                                        TimeSpan? timeout = null,
                                                        ILoggingService loggingService = null,
                                                        ITelemetryService telemetryService = null,
                                                        ISingleTaskRunner taskRunner = null)
        {
            return new DebuggerAdapterV3(apiHelper, browser, appUrl, inPTA, timeout, loggingService, telemetryService, taskRunner);
        }
    }
}
