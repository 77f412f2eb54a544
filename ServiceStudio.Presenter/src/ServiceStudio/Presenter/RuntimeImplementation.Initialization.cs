/*
 * Sets up the runtime at start-up and resolves where its settings and resources live. The private
 * constructor stores the argument list with the debug switch removed and builds the window,
 * aggregator and crash bookkeeping, while the static constructor fixes folder names and default
 * paths and hooks process-wide unhandled exceptions. Initialize runs in a fixed order: resources
 * directories feed Settings, Settings supplies the proxy for the HTTP client, and that client is
 * handed to telemetry and the features provider. The resolved resources directories are cached per
 * instance, and Start later wires commands, models and the command line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.RESTServices;
using BridaNia.Model.DependenciesProviders;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.Presenter.Recorder;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.Rest;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ProxyInfo = ServiceStudio.Common.Proxy.ProxyInfo;
using IProtectedResourcesAccessService = ServiceStudio.Framework.IProtectedResourcesAccessService;

namespace ServiceStudio.Presenter
{
    public partial class RuntimeImplementation : Runtime
    {
        public override KnownAppInstallations KnownAppInstallations => knownAppInstallations;

        /// <summary>
        /// Interface to pass to the plugin's activate function.
        /// </summary>
        /// <param name="presenter">Presenter to be passed to the plugin</param>
        /// <returns>A new <see cref="IWorkspace"/> with the given presenter as parameter</returns>
        public override IWorkspace GetPluginWorkspace(IBaseTopLevelPresenter presenter)
            => new PluginWorkspace(presenter.Concrete());

        #region Resources directories

        /// <summary>
        /// Picks the base application-data folder: per user it is LocalApplicationData on every
        /// platform; per machine it is CommonApplicationData on Windows and ApplicationData
        /// elsewhere.
        /// </summary>
        private static string GetApplicationDataFolder(bool perUser)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Environment.GetFolderPath(perUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.CommonApplicationData);
            }

            // DoNotVerify makes GetFolderPath return the path even when the folder does not exist
            // yet.
            string folder = Environment.GetFolderPath(
                perUser ? Environment.SpecialFolder.LocalApplicationData : Environment.SpecialFolder.ApplicationData,
                Environment.SpecialFolderOption.DoNotVerify);
            return Path.Combine(folder);
        }

        /// <summary>
        /// Builds the default path as application data / resource folder / LegacyVersionFolderName;
        /// on Windows the folder name gets one more resource suffix. Nothing is created or checked
        /// here.
        /// </summary>
        public static string GetDefaultResourcesDirectory(bool perUser = true)
        {
            string folderName = LegacyVersionFolderName;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                folderName += StringResources.LookupString(39926);
            }
            return Path.Combine(GetApplicationDataFolder(perUser), Path.Combine(StringResources.LookupString(39438), folderName));
        }

        /// <summary>
        /// The first call for a directory that does not exist creates it and returns it without
        /// caching, so the private-directory lookup is skipped on that call. Once the directory
        /// exists, the first call builds a Lazy that is cached for this instance (Item1 per user,
        /// Item2 per machine). Every later call returns that value, even if directories change on
        /// disk.
        /// </summary>
        public override string GetResourcesDirectory(bool perUser = true)
        {
            HostnameFormatter formatter = new HostnameFormatter();
            formatter.runtime = this;
            formatter.lowerCase = perUser;
            // The formatter keeps the default path as the fallback for the private-directory
            // lookup done by the Lazy.
            formatter.hostname = GetDefaultResourcesDirectory(formatter.lowerCase);

            if (!Directory.Exists(formatter.hostname))
            {
                Directory.CreateDirectory(formatter.hostname);
                return formatter.hostname;
            }

            // lowerCase holds perUser, so this branch is the per-user one.
            if (formatter.lowerCase)
            {
                if (cachedResourceDirectories.Item1 == null)
                {
                    // The Lazy defers FindPrivateResourcesDirectory until Value is first read, and
                    // then runs it at most once.
                    cachedResourceDirectories.Item1 = new Lazy<string>(formatter.FormatHostname);
                }
                return cachedResourceDirectories.Item1.Value;
            }

            if (cachedResourceDirectories.Item2 == null)
            {
                cachedResourceDirectories.Item2 = new Lazy<string>(formatter.FormatHostnameForLog);
            }
            return cachedResourceDirectories.Item2.Value;
        }

        /// <summary>
        /// Resolves the resources directory of <see cref="GetResourcesDirectory"/> once it exists:
        /// a private resources directory of this major version wins over the default one (per user
        /// when lowerCase is set, per machine otherwise).
        /// </summary>
        private sealed class HostnameFormatter
        {
            public RuntimeImplementation runtime;
            public bool lowerCase;
            public string hostname;

            /// <summary>
            /// Used only for the per-user cache, so perUser is fixed to true here; a null from the
            /// lookup falls back to the default path.
            /// </summary>
            internal string FormatHostname() => runtime.FindPrivateResourcesDirectory(perUser: true) ?? hostname;

            /// <summary>
            /// Used only for the per-machine cache, with perUser fixed to false.
            /// </summary>
            internal string FormatHostnameForLog() => runtime.FindPrivateResourcesDirectory(perUser: false) ?? hostname;
        }

        /// <summary>
        /// Returns null when the major-version private folder is missing, so callers fall back to
        /// the default directory. When it exists, ResolveSettingsDirectory decides whether it can
        /// be used directly.
        /// </summary>
        private string FindPrivateResourcesDirectory(bool perUser = true)
        {
            string directory = Path.Combine(GetApplicationDataFolder(perUser), Path.Combine(StringResources.LookupString(39451), MajorVersionFolderName));
            if (!Directory.Exists(directory))
            {
                return null;
            }
            return ResolveSettingsDirectory(directory, perUser);
        }

        /// <summary>
        /// Looks only at the first provider that has licensing info. Sandbox mode returns true
        /// before the edition is checked, and no such provider means false.
        /// </summary>
        public bool IsSandboxOrPersonalEnvironment()
        {
            ServerCommunicationsProvider provider = GetServerCommunicationsProviders().FirstOrDefault(p => p.ServerLicensingInfo.HasValue);
            if (provider == null)
            {
                return false;
            }
            if (provider.IsSandboxMode)
            {
                return true;
            }
            ServerLicensingInfo? licensingInfo = provider.ServerLicensingInfo;
            if (!licensingInfo.HasValue)
            {
                return false;
            }
            return licensingInfo.Value.IsPersonalEdition;
        }

        /// <summary>
        /// Yields an empty string when no provider carries licensing info or the edition is null.
        /// </summary>
        public string LicenseEdition()
        {
            ServerCommunicationsProvider provider = GetServerCommunicationsProviders().FirstOrDefault(p => p.ServerLicensingInfo.HasValue);
            return provider?.ServerLicensingInfo?.LicenseEdition ?? string.Empty;
        }

        /// <summary>
        /// Compares lower-cased values against resource suffixes: the user name is checked against
        /// one suffix and the host name against two.
        /// </summary>
        public bool IsInternalUser()
        {
            GetLoginIdentity(out string userName, out string hostName);
            return userName.ToLower().EndsWith(StringResources.LookupString(39440))
                || hostName.ToLower().EndsWith(StringResources.LookupString(39456))
                || hostName.ToLower().EndsWith(StringResources.LookupString(39502));
        }

        /// <summary>
        /// Takes the first provider with a user name. Without one, both outputs become empty
        /// strings, so the ToLower calls in IsInternalUser never see null.
        /// </summary>
        private void GetLoginIdentity(out string userName, out string hostName)
        {
            ServerCommunicationsProvider provider = GetServerCommunicationsProviders().FirstOrDefault(p => p.LoginInfo?.UserName != null);
            userName = provider?.LoginInfo?.UserName ?? string.Empty;
            hostName = provider?.LoginInfo?.HostInfo?.HostName ?? string.Empty;
        }

        /// <summary>
        /// Uses the directory as is only when neither it nor any matching file in its subtree is a
        /// reparse point. Otherwise a telemetry event tagged per user or per machine is sent and
        /// the folder of a newly created storage is returned instead.
        /// </summary>
        private static string ResolveSettingsDirectory(string directory, bool perUser)
        {
            bool isReparsePoint = (File.GetAttributes(directory) & FileAttributes.ReparsePoint) != 0;
            // SearchOption.AllDirectories walks every subfolder, so one linked file at any depth
            // makes the whole directory fall back.
            if (!isReparsePoint
                && Directory.GetFiles(directory, StringResources.LookupString(39518), SearchOption.AllDirectories).All(file => (File.GetAttributes(file) & FileAttributes.ReparsePoint) == 0))
            {
                return directory;
            }

            SSTelemetry.SystemEvent.Generic(
                StringResources.LookupString(39516),
                null,
                null,
                null,
                new TelemetryParameters
                {
                    { StringResources.LookupString(39541), perUser ? StringResources.LookupString(39558) : StringResources.LookupString(39560) }
                },
                false);
            return Path.GetDirectoryName(Storage.NewStorageWithExtension(StringResources.LookupString(39582)).StoragePath);
        }

        #endregion


        #region Singleton

        /// <summary>
        /// Casts the base singleton once and caches it in currentInstance. While Runtime.Instance
        /// is null, nothing is cached and the next read tries again.
        /// </summary>
        [DebuggerNonUserCode]
        public static new RuntimeImplementation Instance
        {
            [DebuggerNonUserCode]
            get => currentInstance ??= (RuntimeImplementation)Runtime.Instance;
        }

        #endregion

        /// <summary>
        /// Chains with the calling thread as the main thread.
        /// </summary>
        public RuntimeImplementation(string[] commandLineArgs, IProtectedResourcesAccessService protectedResourcesAccessService)
            : this(commandLineArgs, protectedResourcesAccessService, Thread.CurrentThread)
        { }

        /// <summary>
        /// Creates an instance of the RuntimeImplementation.
        /// </summary>
        public RuntimeImplementation(string[] commandLineArgs, IProtectedResourcesAccessService protectedResourcesAccessService, Thread mainThread)
            : this(
                commandLineArgs.Where(arg => !string.Equals(arg?.TrimStart('-'), Commands.CommandLineSwitchExtensions.ToSwitchString(Commands.CommandLineSwitch.Debug).TrimStart('-'), StringComparison.OrdinalIgnoreCase)).ToArray(),
                protectedResourcesAccessService,
                commandLineArgs.Any(arg => string.Equals(arg?.TrimStart('-'), Commands.CommandLineSwitchExtensions.ToSwitchString(Commands.CommandLineSwitch.Debug).TrimStart('-'), StringComparison.OrdinalIgnoreCase)),
                mainThread
            )
        {
            // Subscribes only after every chained constructor has finished, so unobserved task
            // exceptions are not routed through a half-built runtime.
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        /// <summary>
        /// The constructor the public ones chain to: commandLineArgs come without the debug switch,
        /// and debugModeRequested tells whether it was given. The base constructor runs Initialize
        /// and loads the presenter assemblies; the window, aggregator and crash bookkeeping is set
        /// up here.
        /// </summary>
        private RuntimeImplementation(string[] commandLineArgs, IProtectedResourcesAccessService protectedResourcesAccessService, bool debugModeRequested, Thread mainThread)
            : base(commandLineArgs, protectedResourcesAccessService, debugModeRequested)
        {
            this.commandLineArgs = commandLineArgs;
            // These dictionaries map each view to its presenter or window.
            aggregatorWindows = new Dictionary<IAggregatorWindowView, IAggregatorWindow>();
            aggregators = new Dictionary<IAggregatorView, IAggregatorPresenter>();
            // Four remembered crash traces: the crash handler uses the slots as a ring buffer.
            dialogSlots = new CrashDetails[4];
            // Concurrent dictionaries, since decoration contexts and reference caches keyed by
            // aggregator presenter may be touched from several threads.
            activeDecorationContexts = new System.Collections.Concurrent.ConcurrentDictionary<IAggregatorPresenter, ESpaceBundle>();
            referencesCaches = new System.Collections.Concurrent.ConcurrentDictionary<IAggregatorPresenter, ValueTuple<AddRemoveReferences.DecorationCache, AddRemoveReferences.ReferencesManager>>();
            // Elevation is checked on first read of IsProcessRunningElevated and then reused.
            isElevatedLazy = new Lazy<bool?>(SystemInformation.IsProcessRunningElevated);
            knownAppInstallations = new KnownAppInstallations();
            // MinValue marks that no activity has been recorded yet.
            lastActivity = DateTime.MinValue;
        }

        public static string ProductVersion => "Service Studio " + Versioning.Version.ToString(3);

        /// <summary>
        /// One unobserved task exception on its way to the crash handler: ReportException runs in
        /// the context of the target presenter (aius), reports the exception and marks it observed.
        /// </summary>
        private sealed class UnobservedExceptionContext
        {
            public RuntimeImplementation Runtime;
            public UnobservedTaskExceptionEventArgs aiur;
            public ITopLevelPresenter aius;

            /// <summary>
            /// Marking the exception observed before reporting it stops the task scheduler from
            /// escalating it, even if reporting throws.
            /// </summary>
            internal void ReportException()
            {
                aiur.SetObserved();
                Runtime.ReportException(aiur.Exception);
            }
        }

        /// <summary>
        /// Reports an unobserved exception only when some inner exception's stack trace contains
        /// the literal text checked below; others are left unobserved and ignored here.
        /// </summary>
        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            UnobservedExceptionContext context = new UnobservedExceptionContext();
            context.Runtime = this;
            context.aiur = e;

            if (!context.aiur.Exception.GetInnerExceptions().Any(ex => ex.StackTrace != null && ex.StackTrace.Contains("ServiceStudio") /* chosen: the tree holds no value for this */))
            {
                return;
            }

            // With no target presenter the exception is neither reported nor marked observed.
            context.aius = ResolveTargetPresenters(null, true).Item1;
            // Running inside the presenter's context makes the crash report carry that presenter's
            // state.
            context.aius?.ExecuteInContext(context.ReportException, false, false);
        }

        /// <summary>
        /// The view layer classifies the exception and picks the crash experience; the shutdown
        /// state is passed along so it can shape that choice.
        /// </summary>
        private void ReportException(Exception exception)
        {
            OnException(
                exception,
                ViewImplementationProvider.Instance.GetViewExceptionType(exception),
                GetActivePresenterContext(),
                true,
                ViewImplementationProvider.Instance.GetViewCrashExperience(exception, IsShuttingDown));
        }

        /// <summary>
        /// The order matters: Settings must exist before CreateHttpClient reads its proxy, and the
        /// HTTP client must exist before telemetry and the REST service use it.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Installation data is read from the per-machine resources directory, so it is set up
            // before Settings.
            InitializeInstallationData();

            IEnumerable<string> userSettingsFolders = Instance.GetResourcesDirectory(true).ToEnumerable();
            IEnumerable<string> machineSettingsFolders = Instance.GetResourcesDirectory(false).ToEnumerable();
            // The private directory is passed on its own; it is not merged into the user or
            // machine lists.
            IEnumerable<string> privateSettingsFolders = Instance.FindPrivateResourcesDirectory(true).ToEnumerable();

            // Adds the Net6 settings folder derived from the first non-empty folder. Distinct then
            // drops it when it equals a folder already in the list.
            userSettingsFolders = userSettingsFolders.Concat(new[] { Settings.GetNet6VersionSettingsFolderPath(userSettingsFolders.FirstOrDefault(folder => !string.IsNullOrEmpty(folder)), true) });
            machineSettingsFolders = machineSettingsFolders.Concat(new[] { Settings.GetNet6VersionSettingsFolderPath(machineSettingsFolders.FirstOrDefault(folder => !string.IsNullOrEmpty(folder)), false) });
            userSettingsFolders = userSettingsFolders.Distinct();
            machineSettingsFolders = machineSettingsFolders.Distinct();

            // Registered before Settings.Initialize so that code relying on ExecutionExtensions
            // already finds this runtime.
            ExecutionExtensions.SetInstance(new ExecutionProvider(this));
            Settings.Initialize(userSettingsFolders, machineSettingsFolders, privateSettingsFolders);

            CreateHttpClient();
            InitializeTelemetry();
            RestServiceProvider.Instance = RestFactory.CreateRestService(null);
        }

        #region HTTP Client

        /// <summary>
        /// Creates the HTTP client with the current proxy settings
        /// </summary>
        private void CreateHttpClient()
        {
            // Create the user's HTTP client
            ProxyInfo proxyInfo = Settings.Instance.GetCurrentProxyInfo();

            // The client is built once with the proxy in effect now; later proxy changes do not
            // reach this instance.
            httpClient = HttpClientUtils.CreateDefaultHttpClient(proxyInfo);
        }

        /// <summary>
        /// The tracer set up by <see cref="InitializeTelemetry"/>: once telemetry has initialised,
        /// StartTracing starts the session's root activity (the one the later activities hang from).
        /// </summary>
        private sealed class TelemetrySetupContext
        {
            public RuntimeImplementation Owner;
            public ServiceStudio.Common.Observability.ITracer Tracer;

            /// <summary>
            /// Unsubscribes itself first, so the root activity starts only once even if
            /// initialization is signalled again.
            /// </summary>
            internal void StartTracing()
            {
                SSTelemetry.TelemetryInitialized -= StartTracing;
                Tracer?.StartActivity("ServiceStudio"); // chosen: the tree holds no value for this
            }
        }

        /// <summary>
        /// The tracer and logger providers must be registered before GetTracer, or there would be
        /// no tracer to fetch.
        /// </summary>
        private void InitializeTelemetry()
        {
            TelemetrySetupContext context = new TelemetrySetupContext();
            context.Owner = this;

            IDisposable telemetryTracerProviderInstance1 = Providers.Instance.Register<ITracerProvider>(ProvidersFactory.Default.CreateTracerProvider(null, null), null);

            IDisposable telemetryLoggersProviderInstance = Providers.Instance.Register<ILoggersProvider>(ProvidersFactory.Default.CreateLoggersProvider(null), null);

            context.Tracer = Providers.Instance.GetTracer(null);
            // Subscribed before SSTelemetry.Initialize so that a TelemetryInitialized raised
            // during that call still starts the root activity.
            SSTelemetry.TelemetryInitialized += context.StartTracing;
            // Only the title reaches the trace; extraLogInfo is dropped.
            SSTelemetry.LoggedOperation += (title, extraLogInfo) => OSTrace.Info("{0}", title);
            SSTelemetry.Initialize(new TelemetryProvider(httpClient), context.Tracer);

            // Plugin telemetry events are forwarded unchanged as system plugin events.
            PluginAPI.Telemetry.Telemetry.EventAdded += (pluginId, eventName, eventEmitter, parameters) => SSTelemetry.SystemEvent.PluginEvent(pluginId, eventName, eventEmitter, parameters);
        }

        #endregion

        #region FeaturesProvider

        /// <summary>
        /// Sends the feature-fetch duration in milliseconds, for example 250 for a quarter of a
        /// second.
        /// </summary>
        private static void ReportGettingFeaturesDuration(TimeSpan duration)
        {
            SSTelemetry.Statistics.Generic(
                "FeatureToggles_DurationGettingFeatures",
                new TelemetryParameters { { "milliseconds", duration.TotalMilliseconds } }
            );
        }

        /// <summary>
        /// The IsInitialized guard stops the handlers from being attached twice when the provider
        /// is already set up.
        /// </summary>
        protected override void InitializeFeaturesProvider()
        {
            base.InitializeFeaturesProvider();
            if (!FeaturesProvider.IsInitialized)
            {
                FeaturesProvider.ValuesChanged += toggles => SSTelemetry.FeatureTogglesChanged.Send(toggles);
                FeaturesProvider.DurationGettingFeatures += ReportGettingFeaturesDuration;

                FeaturesProvider.Initialize(CreateFeaturesProviderConfiguration(), LogFeatureProviderError);
            }
        }

        /// <summary>
        /// The activation code is read through a lambda each time the provider asks for it. The
        /// per-user resources directory, by contrast, is resolved once when this method runs.
        /// </summary>
        private FeaturesProviderConfiguration CreateFeaturesProviderConfiguration()
        {
            return new FeaturesProviderConfiguration(
                () => EnvironmentInfo.LastActivationCode,
                Instance.GetResourcesDirectory(true),
                IsSandboxOrPersonal,
                GetLicenseEdition,
                CheckInternalUser,
                httpClient,
                true,
                ModelFeatures.ModelFeatures.All);
        }

        #endregion

        /// <summary>
        /// Uses the per-machine directory, so installation data is shared by all users of the
        /// machine.
        /// </summary>
        private void InitializeInstallationData()
        {
            BridaNiaInstallation.SetInstallationDataProvider(new FileSystemBasedInstallationDataProvider(Instance.GetResourcesDirectory(false)));
        }

        /// <summary>
        /// Runs once per process, so the AppDomain handler is attached exactly once, whatever
        /// number of runtime instances are built.
        /// </summary>
        static RuntimeImplementation()
        {
            // Both folder names place the major version between a shared prefix and different
            // suffixes; the major-version name is the one searched for private directories.
            MajorVersionFolderName = StringResources.LookupString(39642) + Versioning.Version.Major + StringResources.LookupString(39659);
            LegacyVersionFolderName = StringResources.LookupString(39642) + Versioning.Version.Major + StringResources.LookupString(39656);
            DefaultLogPath = CombineWithBaseDirectory(StringResources.LookupString(39653));
            // If a file exists at the log path, its full path is used; otherwise the path is
            // combined again from the base directory. The export and import paths below follow the
            // same rule.
            DefaultCachePath = File.Exists(DefaultLogPath) ? Path.GetFullPath(DefaultLogPath) : CombineWithBaseDirectory(StringResources.LookupString(39653));
            DefaultDataPath = GetPathInBaseDirectory(StringResources.LookupString(39671));
            DefaultTempPath = GetPathInBaseDirectory(StringResources.LookupString(38144));
            DefaultExportPath = File.Exists(DefaultDataPath) ? Path.GetFullPath(DefaultDataPath) : CombineWithBaseDirectory(StringResources.LookupString(39671));
            DefaultImportPath = File.Exists(DefaultTempPath) ? Path.GetFullPath(DefaultTempPath) : CombineWithBaseDirectory(StringResources.LookupString(38144));
            // CrashRateWindow is a 30-second span and logs are kept for two days.
            CrashRateWindow = TimeSpan.FromSeconds(30);
            logRetentionPeriod = TimeSpan.FromDays(2);
            cachedVersionStamp = null;
            appDataPath = StringResources.LookupString(38164);
            AppDomain.CurrentDomain.UnhandledException += OnAppDomainUnhandledException;
        }

        /// <summary>
        /// Returns without action when no runtime instance exists yet, or when any exception in the
        /// chain is a ThreadAbortException.
        /// </summary>
        private static void OnAppDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = (Exception)e.ExceptionObject;
            if (Instance == null)
            {
                return;
            }
            if (exception.ToEnumerable().Concat(exception.GetInnerExceptions()).Any(ex => ex is ThreadAbortException))
            {
                return;
            }
            Instance.OnUnhandledException(sender, exception);
        }

        /// <summary>
        /// Once the view has started, the crash is shown as fatal, logged, and the application
        /// exits through Exit. Before that there is no UI, so the crash is sent to telemetry
        /// silently, written to stderr, and the process ends after Cleanup.
        /// </summary>
        protected virtual void OnUnhandledException(object sender, Exception exception)
        {
            if (ViewImplementationProvider.HasStarted)
            {
                Instance.OnException(exception, ExceptionType.Unhandled, null, true, CrashExperience.Fatal);
                Providers.Instance.GetGeneralLogger(null).LogException(exception, null, null);
                Instance.Exit(false, true);
                return;
            }

            SSTelemetry.Error.Crash(exception, true, ExceptionType.Unhandled.ToString(), null, CrashExperience.Silent.ToString(), null);
            Providers.Instance.GetGeneralLogger(null).LogException(exception, null, null);
            Console.Error.WriteLine(exception);
            Instance.Cleanup();
            EnvironmentExit(false);
        }

        private void LogFeatureProviderError(Exception exception)
        {
            Providers.Instance.GetGeneralLogger(null).LogException(exception, null, null);
        }

        /// <summary>
        /// The value can be null when elevation could not be determined.
        /// </summary>
        public override bool? IsProcessRunningElevated => isElevatedLazy.Value;

        #region Application start/stop

        /// <summary>
        /// The order matters: providers come first, commands and models are initialized only if the
        /// command line has not been processed yet, and the command-line arguments are handled
        /// last, once the completion and exit handlers are in place.
        /// </summary>
        public void Start(Action onFirstWindowShown = null)
        {
            running = true;
            InitializeProviders();
            if (!commandLineProcessed)
            {
                InitializeCommandsAndModels();
            }
            Command.CommandComplete += NotifyAggregatorsCommandComplete;
            ViewImplementationProvider.Instance.Exit += Cleanup;
            // A new playback recorder is created on every start.
            Playbacker = new EventPlaybacker();
            ProcessCommandLineArgs(onFirstWindowShown);
        }

        /// <summary>
        /// A failure while setting up trace switches or the listener file is logged and does not
        /// stop command registration.
        /// </summary>
        private void InitializeCommandsAndModels()
        {
            try
            {
                OSTraceSwitch.SetTraceLevelToVerbose(StringUtils.SafeSplit(Settings.Instance.SystemDiagnosticsSwitches, ','));
                OSTraceSwitch.AddSystemDiagnosticsListenerFile(Settings.Instance.SystemDiagnosticsListenerFile);
            }
            catch (Exception ex)
            {
                Providers.Instance.GetGeneralLogger(null).LogException(ex, null, null);
            }

            // Each list is checked with MustNotBeEmpty before use, so an empty registration
            // surfaces at start-up instead of leaving the application without commands or object
            // kinds.
            Command.GetAllAutoRegisterCommands().MustNotBeEmpty();
            Command.GetAllAutoRegisterCommands().Apply(RunCommand);
            AbstractObjectKind.AllObjectKinds.MustNotBeEmpty();
            AbstractObjectKind.AllObjectKinds.Apply(ProcessObjectKind);

            // Handles types discovered after this point; those already known were processed just
            // above.
            AutoRegistryType.Loader.OnNewTypeDiscovered += DispatchRegistration;

            ESpaceInstances.ESpaceUnload += ForgetTemplatesESpace;

            Command.GetParameterizedCommandOrder += GetCommandOrder;

            // Runs last, after all registrations are in place.
            RunSingleInstanceCleanup();
        }

        private static void RunSingleInstanceCleanup()
        {
            TryClearBrowserTempDirs();
        }

        /// <summary>
        /// Clears browser temp directories only when this is the only process with this name, so
        /// directories in use by another running instance stay untouched. The result tells whether
        /// clearing ran, but RunSingleInstanceCleanup ignores it.
        /// </summary>
        private static bool TryClearBrowserTempDirs()
        {
            if (!Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).IsSingle())
            {
                return false;
            }
            DebuggerManager.ClearAllBrowserTempDirs();
            return true;
        }

        #endregion
    }
}
