/*
 * Runs an MCP server over HTTP on the loopback address inside the running process, through a
 * lazily created singleton that starts and stops it according to user requests and login state.
 * Initialize creates the single instance, and AttachTo subscribes it to a login provider whose
 * login and logout events drive restarts and stops. A start request first persists a normalized
 * port. StartAsync, serialized by a semaphore, then probes consecutive ports from there and keeps
 * the first one Kestrel binds. Each start builds a fresh ASP.NET Core app with the tool services,
 * a session token middleware ahead of the MCP endpoint, and call filters, one of which reads tool
 * schemas captured after the build. Background starts and stops report faults through telemetry
 * instead of to a caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using ModelContextProtocol.Protocol;
using ModelContextProtocol.Server;
using Microsoft.Extensions.DependencyInjection;
using ServiceStudio.Common.Observability;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Merge;
using ServiceStudio.Mcp.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;

namespace ServiceStudio.Mcp.Host
{
    public sealed class McpServerHost
    {
        /// <summary>
        /// Configurable ports span 1024 to 49151, the registered port range; NormalizePort replaces
        /// any setting outside it with DefaultPort.
        /// </summary>
        private const int MinPort = 1024;
        private const int MaxPort = 49_151;
        private const int DefaultPort = 41820;
        /// <summary>
        /// Upper bound on ports probed per start: from 41820 the candidates are 41820 to 41839.
        /// </summary>
        private const int MaxPortAttempts = 20;

        private const string StartFailedLabel = "Mcp.ServerStartFailed";
        private const string ServerStartedLabel = "Mcp.ServerStarted";
        private const string ServerStopFailedLabel = "Mcp.ServerStopFailed";

        private const string McpPath = "/mcp";
        private const string ServerInstructions =
            "Every tool call must be authorized by a session token.\n\n" +
            "1. Call createSessionToken exactly once, at the very start of the agent session and before any other tool.\n" +
            "2. Keep the returned token for the whole session and pass it as the 'sessionToken' argument of every subsequent tool call. A call carrying no token, or a token this server did not issue, is rejected.\n" +
            "3. Do not obtain a second token when reconnecting. Losing the connection or repeating the initialize handshake does not invalidate the token you are holding: reuse it. Call createSessionToken again only when a genuinely new agent session starts.";

        /// <summary>
        /// Binding only to this address means the server accepts connections from the local machine
        /// alone.
        /// </summary>
        internal const string LoopbackAddress = "127.0.0.1";
        /// <summary>
        /// Guards creation of instance so concurrent Initialize calls end up sharing one host.
        /// </summary>
        private static readonly object InstanceGate = new();
        private static McpServerHost? instance;

        private readonly IModelSource modelSource;
        private readonly ILogger logger;
        /// <summary>
        /// Serializes StartAsync and StopAsync so a build, a bind and a disposal never overlap.
        /// </summary>
        private readonly SemaphoreSlim startGate = new(1, 1);

        /// <summary>
        /// Set only after Kestrel started successfully and cleared at the start of a stop, so it is
        /// non-null exactly while a server runs.
        /// </summary>
        private WebApplication? app;
        private ServerCommunicationsProvider? attachedProvider;
        /// <summary>
        /// Holds the port in use while running, otherwise the configured starting port.
        /// </summary>
        private int boundPort;
        /// <summary>
        /// Records the user's wish to run and survives logout, so a later login restarts the
        /// server.
        /// </summary>
        private bool startRequested;
        /// <summary>
        /// Makes the settings-driven auto start run at most once per host.
        /// </summary>
        private bool autoStartAttempted;

        /// <summary>
        /// Throws until Initialize has run, while Current returns null instead for callers that
        /// must tolerate a missing host.
        /// </summary>
        public static McpServerHost Instance => instance ?? throw new InvalidOperationException(
            "McpServerHost has not been initialized. Call Initialize first.");
        public static McpServerHost? Current => instance;

        public static string UrlTemplate => "http://" + LoopbackAddress + ":{0}" + McpPath;
        /// <summary>
        /// Normalizes the setting without persisting it or logging, unlike GetStartingPort.
        /// </summary>
        public static int ConfiguredPort => NormalizePort(Settings.Instance.McpServerPort);
        public static int MinConfigurablePort => MinPort;
        public static int MaxConfigurablePort => MaxPort;
        public bool IsRunning => app is not null;
        public int BoundPort => boundPort;

        public static McpServerHost Initialize(IModelSource modelSource)
        {
            lock (InstanceGate)
            {
                // A later call returns the existing host and ignores its modelSource argument.
                if (instance is not null)
                {
                    return instance;
                }

                // Runs only on the first initialization in this process, before any server is
                // built.
                CleanupSnapshotsIfSoleInstance();

                // Telemetry logger from Runtime.Instance plus a file source for the MCP log trace.
                ILogger logger = new Logger(
                    "1988dccb-cada-5e49-9e71-8aef9499ad9c",
                    Runtime.Instance,
                    new ILoggerSource[] { new Logging.McpLogFileSource() });

                instance = new McpServerHost(modelSource, logger);
                return instance;
            }
        }

        private McpServerHost(IModelSource modelSource, ILogger logger)
        {
            this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            // GetStartingPort may log a warning, so logger must already be assigned above.
            this.boundPort = GetStartingPort();
        }

        public static McpServerHost CreateAndAttach(ServerCommunicationsProvider provider)
        {
            var host = Initialize(new ServiceStudioModelSource(OpenModuleResolver.GetActiveOpenModules));
            host.AttachTo(provider);

            return host;
        }

        private static void CleanupSnapshotsIfSoleInstance()
        {
            // Only sweep when exactly one Studio process is running: with multiple instances
            // sharing one user, a fresh Studio would delete another window's in-progress session.
            var processes = System.Diagnostics.Process.GetProcessesByName(
                System.Diagnostics.Process.GetCurrentProcess().ProcessName);

            // The name lookup includes the current process, so a length of 1 means no other
            // instance is running.
            if (processes.Length == 1)
            {
                new Oml.OmlSnapshotSink().CleanupAll();
            }
        }

        public void AttachTo(ServerCommunicationsProvider? provider)
        {
            // Only the first provider is kept and null is ignored, so the handlers are never
            // subscribed twice.
            if (provider is null || attachedProvider is not null)
            {
                return;
            }

            attachedProvider = provider;
            provider.LoginChanged += OnLoginChanged;
            provider.LoggedOut += OnLoggedOut;
        }

        public async Task RequestStartAsync(int port)
        {
            // Set before starting so OnLoginChanged can bring the server back after a logout.
            startRequested = true;
            // Persists the normalized port, so a request for 80 stores and uses 41820. When no
            // server runs, boundPort is updated too.
            SetConfiguredPort(port);

            // Already serving on the requested port, so there is nothing to do. A server that fell
            // back to a later candidate, e.g. 41821 while 41820 is configured, fails this test and
            // is restarted.
            if (app is not null && boundPort == GetStartingPort())
            {
                return;
            }

            // A running server is stopped first, because StartAsync returns at once while app is
            // set.
            if (app is not null)
            {
                await StopAsync();
            }

            await StartAsync();
        }

        public Task AutoStartIfConfiguredAsync()
        {
            // Run-once on Studio launch: the user's manual stops must survive a re-login.
            if (autoStartAttempted)
            {
                return Task.CompletedTask;
            }
            // Set before the setting is checked, so a disabled auto start is not retried on later
            // logins either.
            autoStartAttempted = true;

            if (!Settings.Instance.McpAutoStartEnabled)
            {
                return Task.CompletedTask;
            }

            // RequestStartAsync, not StartAsync: it persists the effective port.
            Task task = RequestStartAsync(ConfiguredPort);
            // The same task is returned, so a caller that awaits it also sees faults, while the
            // continuation logs them for callers that discard it.
            FireAndForget(task, StartFailedLabel);

            return task;
        }

        public async Task RequestStopAsync()
        {
            // Cleared so a later login does not restart the server.
            startRequested = false;
            await StopAsync();
        }

        private void OnLoginChanged(ServerCommunicationsProvider provider)
        {
            if (!provider.IsLoggedIn)
            {
                return;
            }

            // Restarts a server that a logout stopped, but only if the user had asked for it.
            if (startRequested && app is null)
            {
                StartServerSafely();
            }

            _ = AutoStartIfConfiguredAsync(); // fire-and-forget: AutoStartIfConfiguredAsync logs its own faults
        }

        private void OnLoggedOut(ServerCommunicationsProvider provider)
        {
            // startRequested stays set, so logging back in restarts the server.
            StopServerSafely();
        }

        private static void FireAndForget(Task task, string failureLabel)
        {
            // Runs only when the task faults and logs its base exception under the label; the
            // label travels as state so the lambda can stay static.
            task.ContinueWith(
                static (t, state) => McpTelemetry.LogFailure((string?)state ?? string.Empty, nameof(McpServerHost), t.Exception!.GetBaseException()),
                failureLabel,
                CancellationToken.None,
                TaskContinuationOptions.OnlyOnFaulted,
                TaskScheduler.Default);
        }

        private void StartServerSafely()
        {
            FireAndForget(StartAsync(), StartFailedLabel);
        }

        private void StopServerSafely()
        {
            FireAndForget(StopAsync(), ServerStopFailedLabel);
        }

        private async Task StartAsync()
        {
            // Unlocked fast path; the check repeats under startGate because another start may have
            // finished while this one waited.
            if (app is not null)
            {
                return;
            }

            await startGate.WaitAsync();

            try
            {
                if (app is not null)
                {
                    return;
                }

                // When every candidate is busy this logs and returns normally, leaving app null;
                // any other exception reaches the caller after the gate is released.
                await TryBindAnyCandidateAsync();
            }
            finally
            {
                startGate.Release();
            }
        }

        private async Task TryBindAnyCandidateAsync()
        {
            var startingPort = GetStartingPort();
            // A snapshot of busy ports lets known-busy candidates be skipped without building an
            // app; a port taken after the snapshot still surfaces as an IOException below.
            var portsInUse = GetPortsInUse();

            // Starting at 49145 yields only 49145 to 49151, because PortCandidates stops at
            // MaxPort.
            foreach (var candidate in PortCandidates(startingPort, MaxPortAttempts))
            {
                if (portsInUse.Contains(candidate))
                {
                    continue;
                }

                try
                {
                    await StartOnPortAsync(candidate);
                    return;
                }
                catch (IOException)
                {
                    // Kestrel has no public "was the port busy" flag.
                    logger.Log(LogLevel.Debug, $"MCP port {candidate} already in use, trying next candidate.");
                }
            }

            // Reached only when no candidate bound; the failure is logged rather than thrown.
            McpTelemetry.LogFailure(
                StartFailedLabel,
                nameof(McpServerHost),
                new IOException($"No free MCP port found starting at {startingPort}."));
        }

        private static HashSet<int> GetPortsInUse()
        {
            var ipProperties = System.Net.NetworkInformation.IPGlobalProperties.GetIPGlobalProperties();

            // A port used by a TCP listener, a UDP listener or the local end of a TCP connection
            // counts as busy.
            return ipProperties.GetActiveTcpListeners().Select(e => e.Port)
                .Concat(ipProperties.GetActiveUdpListeners().Select(e => e.Port))
                .Concat(ipProperties.GetActiveTcpConnections().Select(c => c.LocalEndPoint.Port))
                .ToHashSet();
        }

        private async Task StartOnPortAsync(int port)
        {
            var builtApp = BuildApp(port);

            try
            {
                await builtApp.StartAsync();
            }
            catch
            {
                // The app that failed to start is disposed before rethrowing, so it does not
                // linger while the next candidate is tried.
                await builtApp.DisposeAsync();
                throw;
            }

            // State changes only after a successful start, so IsRunning never reports a server
            // that failed to bind.
            app = builtApp;
            boundPort = port;

            logger.Log(LogLevel.Information, "MCP server started");
            ServiceStudio.Telemetry.SSTelemetry.SystemEvent.Generic(ServerStartedLabel);
        }

        private WebApplication BuildApp(int port)
        {
            var builder = WebApplication.CreateBuilder();
            // Schemas of the tools MapMcp actually serves, captured after Build for the validation
            // filters below. The same collection is the tools/list source of truth by construction.
            var toolSchemas = new Dictionary<string, string>(StringComparer.Ordinal);

            builder.Services
                .AddMcpServer(opts =>
                {
                    opts.ServerInfo = new Implementation { Name = "bridania-studio", Version = "0.0.1" };
                    opts.ServerInstructions = ServerInstructions;
                    // The telemetry filter is added first and the validation filter second.
                    opts.Filters.Request.CallToolFilters.Add(ToolCallTelemetryFilter.Create(logger));
                    // toolSchemas is still empty here; the filter keeps the same dictionary, which
                    // CaptureToolSchemas fills after Build.
                    opts.Filters.Request.CallToolFilters.Add(ToolArgumentValidationFilter.Create(toolSchemas));
                })
                .WithHttpTransport()
                .WithToolsFromAssembly(typeof(McpServerHost).Assembly);

            // The host's own model source and logger are registered as instances, so the tools
            // share them with the host; the other services are built by each app's container.
            builder.Services.AddSingleton<IModelSource>(modelSource);
            builder.Services.AddSingleton<IOmlMergeProvider, ServiceStudioOmlMergeProvider>();
            builder.Services.AddSingleton<Publish.IPublishProvider, Publish.ServiceStudioPublishProvider>();
            builder.Services.AddSingleton(logger);
            builder.Services.AddSingleton<References.IRefreshReferencesProvider, References.ServiceStudioRefreshReferencesProvider>();
            builder.Services.AddSingleton<DataExposure.IDataExposureProvider, DataExposure.DataExposureProvider>();
            builder.Services.AddSingleton<Oml.IOpenModuleSerializer, Oml.OpenModuleSerializer>();
            builder.Services.AddSingleton<Oml.IOmlSessionState, Oml.InProcessOmlSessionState>();
            builder.Services.AddSingleton<Oml.IOmlSnapshotSink, Oml.OmlSnapshotSink>();
            builder.Services.AddSingleton<Session.ISessionProvider, Session.SessionProvider>();
            builder.Services.AddSingleton<Oml.IOmlWriteLock, Oml.InProcessOmlWriteLock>();
            builder.Services.AddSingleton<IProcessWrapper, ProcessWrapper>();
            builder.Services.AddSingleton<Attention.IStudioAttentionService, Attention.StudioAttentionService>();
            builder.Services.AddSingleton<Session.IMcpConnectionPrompt, Session.MessageBoxMcpConnectionPrompt>();
            builder.Services.AddSingleton<Session.IApprovalPromptGate, Session.ApprovalPromptGate>();
            builder.Services.AddSingleton<IMcpWritePermissions, SettingsMcpWritePermissions>();

            // Listens only on the loopback address, at the one candidate port being tried.
            builder.WebHost.UseUrls($"http://{LoopbackAddress}:{port}");

            var webApp = builder.Build();
            // Must follow Build, because the tools are resolved from the built container, and
            // precede StartAsync so schemas exist before any call arrives.
            CaptureToolSchemas(webApp.Services, toolSchemas);
            // Ordering contract: the session token middleware must come BEFORE MapMcp, so no tool
            // call is dispatched without a validated session token.
            webApp.UseMiddleware<Session.SessionTokenValidationMiddleware>();
            webApp.MapMcp(McpPath);

            return webApp;
        }

        private static void CaptureToolSchemas(IServiceProvider services, IDictionary<string, string> toolSchemas)
        {
            // The DI tool collection is the same source tools/list reads, so this map cannot drift from
            // the protocol.
            foreach (McpServerTool serverTool in services.GetServices<McpServerTool>())
            {
                // Keyed by protocol tool name with ordinal comparison; a later tool with the same
                // name overwrites an earlier entry.
                toolSchemas[serverTool.ProtocolTool.Name] = serverTool.ProtocolTool.InputSchema.GetRawText();
            }
        }

        private int GetStartingPort()
        {
            var configuredPort = Settings.Instance.McpServerPort;
            var normalizedPort = NormalizePort(configuredPort);

            // Logs on every read of an out-of-range setting: 80 logs a warning and returns 41820.
            if (normalizedPort != configuredPort)
            {
                logger.Log(LogLevel.Warning, $"Configured MCP port {configuredPort} is invalid, defaulting to {DefaultPort}.");
            }

            return normalizedPort;
        }

        private static int NormalizePort(int port)
        {
            // Bounds are inclusive: 1024 and 49151 are kept, while 1023 and 49152 become
            // DefaultPort.
            return port is < MinPort or > MaxPort ? DefaultPort : port;
        }

        private void SetConfiguredPort(int port)
        {
            var normalizedPort = NormalizePort(port);
            Settings.Instance.McpServerPort = normalizedPort;

            // A running server keeps reporting its real port until it is restarted.
            if (app is null)
            {
                boundPort = normalizedPort;
            }
        }

        /// <summary>
        /// Lazily yields consecutive ports from startingPort, stopping early past MaxPort.
        /// </summary>
        private static IEnumerable<int> PortCandidates(int startingPort, int maxAttempts = MaxPortAttempts)
        {
            for (var i = 0; i < maxAttempts; i++)
            {
                var candidate = startingPort + i;
                if (candidate > MaxPort)
                {
                    yield break;
                }

                yield return candidate;
            }
        }

        private async Task StopAsync()
        {
            await startGate.WaitAsync();

            try
            {
                var current = app;
                // Cleared before disposal so IsRunning reports false as soon as the stop begins.
                app = null;
                // Reset to the configured starting port even when no server was running, which
                // makes that case a no-op apart from this reset.
                boundPort = GetStartingPort();

                if (current is not null)
                {
                    await current.DisposeAsync();
                    logger.Log(LogLevel.Information, "MCP server stopped");
                }
            }
            finally
            {
                startGate.Release();
            }
        }

    }
}
