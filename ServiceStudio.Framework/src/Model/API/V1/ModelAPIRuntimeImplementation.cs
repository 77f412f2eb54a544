/*
 * Sets up a standalone runtime, built on Runtime.DummyImplementation, for using the Model API
 * outside the full IDE. Init runs once per process: it stores the configuration in a static field,
 * constructs the runtime and then initializes the services provider in standalone mode. The
 * initialization hooks replace IDE behaviour with simpler versions: plugins are found among loaded
 * assemblies and DLLs next to the application, plugin telemetry is ignored, executions run without
 * telemetry, and feature management gets empty identity values. The clipboard is a pair of
 * in-memory fields, and templates are read from an embedded resource of the loader assembly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BridaNia.RuntimeCommon;
using System.IO;

using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Oml;
using BridaNia.Model.Implementation.Oml.Upgrader;
using ServiceStudio.PluginAPI;
using ServiceStudio.Telemetry;
using ServiceStudio.CrashAPI;

using PluginTelemetry = ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Model.API.V1
{
    internal sealed class ModelAPIRuntimeImplementation : Runtime.DummyImplementation
    {
        private const string PluginsBaseAssemblyName = "ServiceStudio.Plugin";

        /// <summary>
        /// Static so that GetDeveloperId can reach it; Init sets it before the instance is built,
        /// and it stays null if Init never ran.
        /// </summary>
        private static BridaNia.Model.Configuration config;

        /// <summary>
        /// Clipboard contents are held only in this process, and CopyToClipboard overwrites both
        /// fields at once.
        /// </summary>
        private byte[] clipboardOmlData;
        private string clipboardTextData;

        protected override IEnumerable<string> AssembliesToLoad
        {
            get
            {
                var assemblies = base.AssembliesToLoad
                                     .Concat(new[] { "BridaNia.Model.Implementation.Extensions" })
                                     // These bootstrap plugins must be initiated before anything else in the implementation.
                                     // Otherwise, any replacement of the core implementation may lead to unexpected behavior.
                                     .Concat(new[] {"BridaNia.Model.Implementation.Applications"});

                // Each name is yielded twice, first plain and then with a .Private suffix, so
                // BridaNia.Model.Implementation.Applications is followed directly by
                // BridaNia.Model.Implementation.Applications.Private.
                foreach (var name in assemblies)
                {
                    yield return name;
                    yield return name + ".Private"; // needs to be last
                }
            }
        }

        public static void Init(BridaNia.Model.Configuration config)
        {
            if (Runtime.Instance != null)
            {
                return; // This runtime is already initialized (we don't end up loading the assemblies twice).
            }

            string[] args = Array.Empty<string>();
            ModelAPIRuntimeImplementation.config = config;
            new ModelAPIRuntimeImplementation(args, Assembly.GetCallingAssembly());
            BridaNia.Model.ServicesProvider.Instance.StandaloneInitialize(null);
        }

        private ModelAPIRuntimeImplementation(string[] args, Assembly entryAssembly)
            : base(args, _ => true)
        {
        }

        protected override void Initialize()
        {
            // The loader merges the already loaded assemblies whose names start with
            // ServiceStudio.Plugin. with the ServiceStudio.Plugin.*.dll files in the application
            // base directory. The HashSet keeps a single entry when a file's assembly was already
            // loaded, because GetOrLoadAssembly returns that same Assembly object.
            PluginProvider.RegisterPluginLoader(() =>
            {
                var pluginAssemblies = new HashSet<Assembly>();

                var alreadyLoadedAssemblies = AppDomain.CurrentDomain.GetAssemblies();
                pluginAssemblies.AddRange(alreadyLoadedAssemblies.Where(a => a.GetName().Name.StartsWith($"{PluginsBaseAssemblyName}.")));

                var files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory!, $"{PluginsBaseAssemblyName}.*.dll");
                pluginAssemblies.AddRange(files.Select(file => GetOrLoadAssembly(alreadyLoadedAssemblies, file)));

                return pluginAssemblies;
            });

            PluginTelemetry.Telemetry.EventAdded += (pluginId, eventName, eventEmitter, parameters) =>
            {
                // Don't care for telemetry events on Model API instance, UAT handles them for us.
            };

            // From here on, every execution runs its delegate directly, with no telemetry and no
            // error handling.
            ExecutionExtensions.SetInstance(new NoTelemetryExecutionProvider());
        }

        protected override void InitializeFeaturesProvider()
        {
            // User id, product name and authentication code are empty, no feature is ever
            // finalized and telemetry is not disabled; only the HTTP client takes a real setting,
            // the current proxy from user settings.
            var featuresProviderConfiguration = new ServiceStudio.Common.FeatureManagement.FeaturesProviderConfiguration(
                () => string.Empty, // do not specify the user id
                string.Empty, // do not specify the product name
                () => false, // never consider a feature finalized
                () => string.Empty, // do not specify the authentication code
                () => false, // do not disable telemetry
                ServiceStudio.Common.HttpClientUtils.CreateDefaultHttpClient(ServiceStudio.UserSettings.Settings.Instance.GetCurrentProxyInfo()));

            // Exceptions reported by the features provider go to OnExceptionOccurred, which
            // discards them.
            ServiceStudio.Common.FeatureManagement.FeaturesProvider.Initialize(featuresProviderConfiguration, OnExceptionOccurred);
        }

        private static void OnExceptionOccurred(Exception e)
        {
        }

        protected override void InitializeIsUnsupportedVersion()
        {
        }

        [Obsolete("Use template from intelliwarp provider")]
        public override ESpace GetTemplatesESpace()
        {
            // Loaded once and cached in templatesESpace, so later calls return the same read-only
            // eSpace.
            if (templatesESpace == null)
            {
                templatesESpace = LoadESpaceResource("Templates.dat");
            }

            return templatesESpace;
        }

        public override ESpace LoadESpaceResource(string filename)
        {
            // The resource is searched for only in the loaded "BridaNia.ModelAPILoader" assembly;
            // First throws if that assembly is not loaded.
            var resource = LookupEmbeddedResource(filename);

            // If no resource name ends with filename, resource.Second is null and
            // GetManifestResourceStream throws ArgumentNullException.
            using (var res = resource.First.GetManifestResourceStream(resource.Second))
            {
                return ESpace.LoadUnregisteredAndReadOnly(res.ToArray());
            }
        }

        private Pair<Assembly, string> LookupEmbeddedResource(string resourceName)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().First(a => a.GetName().Name == "BridaNia.ModelAPILoader");
            var names = type.GetManifestResourceNames();
            // Matches by suffix, so a manifest name such as Some.Namespace.Templates.dat is found
            // for Templates.dat; when several names match, the first one listed wins.
            var candidate = names.FirstOrDefault(r => r.EndsWith(resourceName));
            return Pair.Create(type, candidate);
        }

        private static Assembly GetOrLoadAssembly(Assembly[] alreadyLoadedAssemblies, string file)
        {
            var assemblyName = Path.GetFileNameWithoutExtension(file);
            var assembly = alreadyLoadedAssemblies.FirstOrDefault(a => a.GetName().Name == assemblyName);
            // Reuses an already loaded assembly with the same simple name, and otherwise loads one
            // by the name read from the file.
            return assembly ?? AppDomain.CurrentDomain.Load(AssemblyName.GetAssemblyName(file));
        }

        public override void CopyToClipboard(byte[] omlData, string textData, string htmlData)
        {
            // htmlData is not kept, so only the OML and the text can be read back.
            clipboardOmlData = omlData;
            clipboardTextData = textData;
        }

        public override byte[] GetClipboardOmlData()
        {
            return clipboardOmlData;
        }

        public override string GetClipboardTextData()
        {
            return clipboardTextData;
        }

        public override bool HasClipboardTextData()
        {
            // True when either OML or text was stored, not only when text was.
            return clipboardOmlData != null || clipboardTextData != null;
        }

        public override byte[] PeekClipboardOmlData()
        {
            // Behaves like GetClipboardOmlData, and reading does not clear the stored data.
            return clipboardOmlData;
        }

        public override bool IsStandalone => true;
        
        /// <summary>
        /// Null when Init has not stored a configuration.
        /// </summary>
        public override string? GetDeveloperId(ESpace eSpace) => config?.DeveloperId;

        /// <summary>
        /// Ignores onError, context and the telemetry arguments, so an exception thrown by the
        /// action or function reaches the caller unchanged.
        /// </summary>
        internal class NoTelemetryExecutionProvider : IExecutionProvider
        {
            public void Execute(
                Action action,
                Action<Exception> onError,
                string context,
                CrashExperience crashExperience,
                IExecutionContext executionContext,
                ExceptionType exceptionType = ExceptionType.OsCrash,
                string telemetryLabel = null,
                Dictionary<string, string> telemetryParameters = null,
                Func<Exception, bool> isExpectedError = null
                )
            {
                action();
            }

            public TResult Execute<TResult>(
                Func<TResult> function,
                Func<Exception, TResult> onError,
                string context,
                CrashExperience crashExperience,
                IExecutionContext executionContext,
                ExceptionType exceptionType = ExceptionType.OsCrash,
                string telemetryLabel = null,
                Dictionary<string, string> telemetryParameters = null,
                Func<Exception, bool> isExpectedError = null)
            {
                return function();
            }
        }
    }
}
