/*
 * Keeps a process-wide registry of what plugins contribute: implementations, commands, suggestion
 * providers, editors, browser adapter factories, tool entry providers, guided tour operators,
 * template validators, model features and smart assistants. It also finds the plugin assemblies to
 * load. Every registry lives in one PluginsStorage instance held in Storage; the register methods
 * change it under one shared lock, while the lookups read it without locking. Clone and Restore
 * let a caller snapshot the whole state and swap it back in. LoadAssemblies scans the plugin
 * folders beside this assembly, installs a resolver for their dependencies and appends assemblies
 * from registered loaders.
 */
namespace ServiceStudio.PluginAPI
{
    using ServiceStudio.PluginAPI.AI;
    using BridaNia.MetaModel.ModelFeatures;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.Debugger;
    using ServiceStudio.PluginAPI.Descriptors;
    using ServiceStudio.PluginAPI.Editors;
    using ServiceStudio.PluginAPI.GuidedTour;
    using ServiceStudio.PluginAPI.Model;
    using ServiceStudio.PluginAPI.Suggestions;
    using ServiceStudio.PluginAPI.Templates;
    using ServiceStudio.PluginAPI.ToolEntries;
    using BridaNia.Model;
    using BridaNia.Model.Plugins;
    using BridaNia.RuntimeCommon;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using ServiceStudio.PluginAPI.SampleBlocks;

    public static class PluginProvider
    {
        private const string DllExtension = ".dll";
        /// <summary>
        /// Relative segment that is combined with a directory. For a location of C:\App\X.dll it
        /// yields C:\App\.\Plugins\ServiceStudio.
        /// </summary>
        private static readonly string PluginsDirectory = Path.Combine(".", "Plugins", "ServiceStudio");

        /// <summary>
        /// The single lock taken by every register method and by the loader run in LoadAssemblies;
        /// getters do not take it.
        /// </summary>
        private static readonly object PluginProviderTypeLock = typeof(PluginProvider);

        // This is the type which every Diagram Plugin must implement in a DLL to be identified as such.
        public static readonly Type DiscoverableType = typeof(IDiscoverable);

        /// <summary>
        /// Replaced as a whole by Restore, so each getter reads whichever instance is current at
        /// the moment of the call.
        /// </summary>
        internal static PluginsStorage Storage { get; private set; } = new PluginsStorage();

        /// <summary>
        /// Groups every registry collection so the whole state can be copied and swapped as one
        /// unit.
        /// </summary>
        internal class PluginsStorage
        {
            public Dictionary<Guid, CustomObjectDescriptor> Implementations { get; private set; } = new Dictionary<Guid, CustomObjectDescriptor>();
            public Dictionary<Assembly, AbstractPluginDescriptor> PluginDescriptors { get; private set; } = new Dictionary<Assembly, AbstractPluginDescriptor>();
            public Dictionary<string, CustomCommand> Commands { get; private set; } = new Dictionary<string, CustomCommand>();
            public Dictionary<Type, SuggestionsProvider> SuggestionsProviders { get; private set; } = new Dictionary<Type, SuggestionsProvider>();
            public HashSet<BrowserAdapterFactory> BrowserAdapterFactories { get; private set; } = new HashSet<BrowserAdapterFactory>();
            public Dictionary<Type, Editor> Editors { get; private set; } = new Dictionary<Type, Editor>();
            public HashSet<ModelFeature> PluginsFeatures { get; private set; } = new HashSet<ModelFeature>();

            public HashSet<SmartAssistant> SmartAssistants { get; private set; } = new HashSet<SmartAssistant>();

            public List<Func<IEnumerable<Assembly>>> PluginLoaders
            {
                get;
                private set;
            } = new List<Func<IEnumerable<Assembly>>>();

            public Dictionary<GuidedTourType, GuidedTourOperator> GuidedTourOperators { get; private set; } = new Dictionary<GuidedTourType, GuidedTourOperator>();

            public HashSet<ToolEntriesProvider> ToolEntriesProviders
            {
                get;
                private set;
            } = new HashSet<ToolEntriesProvider>();

            public HashSet<TutorialTemplateValidateProvider> TutorialTemplateValidateProviders
            {
                get;
                private set;
            } = new HashSet<TutorialTemplateValidateProvider>();

            public PluginsStorage()
            {
            }

            /// <summary>
            /// Copies each collection into a new one holding the same element references. Later
            /// adds or removes on the clone leave the source untouched, but the registered objects
            /// themselves are shared.
            /// </summary>
            private PluginsStorage(PluginsStorage other)
            {
                Implementations = new Dictionary<Guid, CustomObjectDescriptor>(other.Implementations);
                PluginDescriptors = new Dictionary<Assembly, AbstractPluginDescriptor>(other.PluginDescriptors);
                Commands = new Dictionary<string, CustomCommand>(other.Commands);
                SuggestionsProviders = new Dictionary<Type, SuggestionsProvider>(other.SuggestionsProviders);
                BrowserAdapterFactories = new HashSet<BrowserAdapterFactory>(other.BrowserAdapterFactories);
                Editors = new Dictionary<Type, Editor>(other.Editors);
                PluginsFeatures = new HashSet<ModelFeature>(other.PluginsFeatures);
                SmartAssistants = new HashSet<SmartAssistant>(other.SmartAssistants);
                PluginLoaders = new List<Func<IEnumerable<Assembly>>>(other.PluginLoaders);
                GuidedTourOperators = new Dictionary<GuidedTourType, GuidedTourOperator>(other.GuidedTourOperators);
                ToolEntriesProviders = new HashSet<ToolEntriesProvider>(other.ToolEntriesProviders);
                TutorialTemplateValidateProviders = new HashSet<TutorialTemplateValidateProvider>(other.TutorialTemplateValidateProviders);
            }

            /// <summary>
            /// Paired with Restore, this lets a caller save the registry and later put that copy
            /// back.
            /// </summary>
            public PluginsStorage Clone() => new PluginsStorage(this);
        }

        /// <summary>
        /// Swaps in the given storage without taking the lock. Anything registered into the
        /// previous instance after it was cloned is no longer visible.
        /// </summary>
        internal static void Restore(PluginsStorage storage)
        {
            Storage = storage;
        }

        /// <summary>
        /// Returns null when the key is absent. Because objects with an empty Guid are never
        /// indexed, a lookup with Guid.Empty also returns null.
        /// </summary>
        public static Descriptors.CustomObjectDescriptor GetImplementation(Guid key)
        {
            Storage.Implementations.TryGetValue(key, out Descriptors.CustomObjectDescriptor value);
            return value;
        }

        public static IEnumerable<Descriptors.CustomObjectDescriptor> Implementations => Storage.Implementations.Values;

        /// <summary>
        /// Disabled objects are ignored completely and get no owner plugin. Enabled ones are
        /// indexed by Guid and have OwnerPlugin set from a descriptor that is cached per defining
        /// assembly.
        /// </summary>
        public static void RegisterImplementation(Descriptors.CustomObjectDescriptor obj)
        {
            if (!obj.IsEnabled)
                return;

            lock (PluginProviderTypeLock)
            {
                // An empty Guid skips indexing but still gets an owner below. A Guid that is
                // already present makes Add throw ArgumentException.
                if (obj.GetGuid() != Guid.Empty)
                    Storage.Implementations.Add(obj.GetGuid(), obj);

                var assembly = obj.GetType().Assembly;

                // Set plugin descriptor
                if (!Storage.PluginDescriptors.TryGetValue(assembly, out AbstractPluginDescriptor pluginDescriptor))
                {
                    // The first object seen from an assembly decides its descriptor: one instance
                    // of the attribute's DescriptorType made through its parameterless
                    // constructor, or null when the attribute is missing. Null is cached too, so
                    // each assembly's attribute is read once.
                    var pluginAttribute = (PluginAttribute)assembly.GetCustomAttributes(typeof(PluginAttribute), false).FirstOrDefault();
                    if (pluginAttribute != null)
                        pluginDescriptor = (AbstractPluginDescriptor)System.Activator.CreateInstance(pluginAttribute.DescriptorType);
                    Storage.PluginDescriptors.Add(assembly, pluginDescriptor);
                }
                obj.OwnerPlugin = pluginDescriptor;
            }
        }


        public static IEnumerable<CustomCommand> Commands => Storage.Commands.Values;

        public static CustomCommand GetCommand(string name)
        {
            Storage.Commands.TryGetValue(name, out CustomCommand value);
            return value;
        }

        /// <summary>
        /// Keyed by the command's runtime type full name, so GetCommand needs that name.
        /// Registering a second instance of the same class makes Add throw.
        /// </summary>
        public static void RegisterCommand(CustomCommand cmd)
        {
            lock (PluginProviderTypeLock)
            {
                Storage.Commands.Add(cmd.GetType().FullName, cmd);
            }
        }

        /// <summary>
        /// Loaders are not run here. LoadAssemblies invokes every stored loader on each of its
        /// calls.
        /// </summary>
        public static void RegisterPluginLoader(Func<IEnumerable<Assembly>> loader)
        {
            lock (PluginProviderTypeLock)
            {
                Storage.PluginLoaders.Add(loader);
            }
        }

        #region Suggestions

        /// <summary>
        /// Both suggestion getters share one slot per applicable type. The result is null when
        /// nothing is registered, and the cast throws InvalidCastException when the stored provider
        /// was built with other type arguments.
        /// </summary>
        public static SuggestionsProvider<TApplicableType, ActionSuggestion<TSuggestionReturnType>> GetActionSuggestionsProvider<TApplicableType, TSuggestionReturnType>()
        {
            Storage.SuggestionsProviders.TryGetValue(typeof(TApplicableType), out var provider);
            return (SuggestionsProvider<TApplicableType, ActionSuggestion<TSuggestionReturnType>>)provider;
        }

        public static SuggestionsProvider<TApplicableType, IValueSuggestion<TSuggestionReturnType>> GetValueSuggestionsProvider<TApplicableType, TSuggestionReturnType>()
        {
            Storage.SuggestionsProviders.TryGetValue(typeof(TApplicableType), out var provider);
            return (SuggestionsProvider<TApplicableType, IValueSuggestion<TSuggestionReturnType>>)provider;
        }

        /// <summary>
        /// Unlike commands, a second provider for the same ApplicableType silently replaces the
        /// first.
        /// </summary>
        public static void RegisterSuggestionsProvider(SuggestionsProvider suggestionsProvider)
        {
            lock (PluginProviderTypeLock)
            {
                Storage.SuggestionsProviders[suggestionsProvider.ApplicableType] = suggestionsProvider;
            }
        }

        #endregion

        /// <summary>
        /// Sorted by Order on every enumeration; OrderBy is stable, so ties keep the set's own
        /// enumeration order.
        /// </summary>
        public static IEnumerable<BrowserAdapterFactory> BrowserAdapterFactories => Storage.BrowserAdapterFactories.OrderBy(b => b.Order);

        public static void RegisterBrowserAdapterFactory(BrowserAdapterFactory adapterFactory)
        {
            lock (PluginProviderTypeLock)
            {
                // Because of the short-circuit, a factory whose Guid is empty is never added at
                // all. A factory the set already holds, by its own equality, throws.
                if (adapterFactory.GetGuid() != Guid.Empty && !Storage.BrowserAdapterFactories.Add(adapterFactory))
                    throw new ArgumentException($"{adapterFactory.GetType().Name} has been already registered");
            }
        }

        #region ToolEntries

        public static void RegisterToolEntriesProvider(ToolEntriesProvider toolEntriesProvider)
        {
            lock (PluginProviderTypeLock)
            {
                if (!Storage.ToolEntriesProviders.Add(toolEntriesProvider))
                {
                    throw new ArgumentException($"{toolEntriesProvider.GetType().Name} has been already registered");
                }
            }
        }

        public static event Action TemplatesUpdated;
        /// <summary>
        /// Runs the subscribers synchronously on the caller's thread; with no subscribers it does
        /// nothing.
        /// </summary>
        public static void RaiseTemplatesUpdated()
        {
            TemplatesUpdated?.Invoke();
        }
        /// <summary>
        /// Returns a new list of every provider's entries, concatenated in set order, so callers
        /// can keep it after the providers change.
        /// </summary>
        public static IEnumerable<IToolEntry> GetPluginToolEntries(IWorkspace workspace)
        {
            var toolEntries = new List<IToolEntry>();
            foreach (var provider in Storage.ToolEntriesProviders)
            {
                toolEntries.AddRange(provider.GetToolEntries(workspace));
            }
            return toolEntries;
        }

        public static void CleanupPluginToolEntries(IWorkspace workspace)
        {
            foreach (var provider in Storage.ToolEntriesProviders)
            {
                provider.CleanupToolEntriesCache(workspace);
            }
        }

        #endregion

        #region Editors

        /// <summary>
        /// The lookup key is typeof(ReturnType) only, so TContext must match the stored editor or
        /// the cast throws. Registration keys by the editor's ReturnType property, and the two must
        /// agree for a hit.
        /// </summary>
        public static Editor<ReturnType, TContext> GetEditor<ReturnType, TContext>() where TContext : class
        {
            Storage.Editors.TryGetValue(typeof(ReturnType), out var editor);
            return (Editor<ReturnType, TContext>)editor;
        }

        public static void RegisterEditor<ReturnType, TContext>(Editor<ReturnType, TContext> editor) where TContext : class
        {
            lock (PluginProviderTypeLock)
            {
                // Last registration wins: a second editor with the same ReturnType replaces the
                // first whatever its context type.
                Storage.Editors[editor.ReturnType] = editor;
            }
        }

        #endregion

        #region Guided Tour
        /// <summary>
        /// Returns null when no operator is registered for the tour type.
        /// </summary>
        public static GuidedTourOperator GetGuidedTourOperator(GuidedTourType guidedTourType)
        {
            Storage.GuidedTourOperators.TryGetValue(guidedTourType, out var guidedTourOperator);
            return guidedTourOperator;
        }

        public static void RegisterGuidedTourOperator(GuidedTourOperator guidedTourOperator)
        {
            lock (PluginProviderTypeLock)
            {
                // Overwrites any operator already registered for the same tour type.
                Storage.GuidedTourOperators[guidedTourOperator.GuidedTourType] = guidedTourOperator;
            }
        }
        #endregion

        #region TutorialTemplates
        /// <summary>
        /// Only each provider's Message is read, appended in set order with no separator. With no
        /// providers the fresh ValidationResult comes back unchanged.
        /// </summary>
        public static ValidationResult ValidateTutorialTempate(IESpace espace)
        {
            var validationResult = new ValidationResult();
            foreach (var validator in Storage.TutorialTemplateValidateProviders)
            {
                validationResult.Message += validator.ValidateTemplateBundle(espace).Message;
            }
            return validationResult;
        }

        /// <summary>
        /// Stops at the first provider that recognises the module; returns false when none does or
        /// none is registered.
        /// </summary>
        public static bool IsTutorialTemplateBundle(IESpace espace)
        {
            foreach (var validator in Storage.TutorialTemplateValidateProviders)
            {
                if (validator.IsTutorialTemplate(espace))
                {
                    return true;
                }
            }
            return false;
        }

        public static void RegisterTutorialTemplateValidateProvider(TutorialTemplateValidateProvider tutorialTemplateValidateProvider)
        {
            lock (PluginProviderTypeLock)
            {
                // A duplicate validator throws, unlike model features and smart assistants, which
                // ignore duplicates.
                if (!Storage.TutorialTemplateValidateProviders.Add(tutorialTemplateValidateProvider))
                {
                    throw new ArgumentException($"{tutorialTemplateValidateProvider.GetType().Name} has been already registered");
                }
            }
        }
        #endregion

        #region ModelFeatures
        public static IEnumerable<ModelFeature> ModelFeatures => Storage.PluginsFeatures;

        public static void RegisterModelFeature(ModelFeature feature)
        {
            lock (PluginProviderTypeLock)
            {
                // HashSet.Add returns false on a duplicate, so registering the same feature twice
                // is silently a no-op.
                Storage.PluginsFeatures.Add(feature);
            }
        }
        #endregion

        #region Smart Assistant
        public static IEnumerable<SmartAssistant> SmartAssistants => Storage.SmartAssistants;
        public static void RegisterSmartAssistant(SmartAssistant adapterFactory)
        {
            lock (PluginProviderTypeLock)
            {
                // Duplicates are silently ignored here as well.
                Storage.SmartAssistants.Add(adapterFactory);
            }
        }
        #endregion

        /// <summary>
        /// An iterator that runs again on each enumeration, including every dependency-resolve
        /// request. It yields nothing when this assembly has no location on disk.
        /// </summary>
        private static IEnumerable<string> PluginDirectoryPaths
        {
            get
            {
                var assembly = typeof(PluginProvider).Assembly;

                // The plugin directory is at first located where the Plugin.dll (or this DLL) itself resides
                string currentDllLocation = assembly.Location;
                if (!StringUtils.IsEmpty(currentDllLocation))
                    yield return Path.Combine(Path.GetDirectoryName(currentDllLocation), PluginsDirectory);

                // It could be located elsewhere as well if it was loaded from other places (eg. some Tests, etc)
                if (StringUtils.IsEmpty(currentDllLocation))
                    yield break;
                // A second folder is yielded only when the location, read as a URI, gives an
                // existing local file whose path differs case-insensitively from the location
                // string.
                var otherPath = new Uri(currentDllLocation).LocalPath;
                if (File.Exists(otherPath) && !currentDllLocation.Equals(otherPath, StringComparison.InvariantCultureIgnoreCase))
                    yield return Path.Combine(Path.GetDirectoryName(otherPath), PluginsDirectory);
            }
        }

        /// <summary>
        /// Lists only top-level *.dll files of the folders that exist, sorted by full path with the
        /// default string comparer, so the load order is the same across runs.
        /// </summary>
        private static string[] ListAssemblyFiles()
        {
            return PluginDirectoryPaths
                .Where(pluginsPath => Directory.Exists(pluginsPath))
                .SelectMany(
                    pluginsPath =>
                        Directory.GetFiles(
                            pluginsPath,
                            $"*{DllExtension}",
                            SearchOption.TopDirectoryOnly
                        ),
                    (pluginsPath, file) => new {pluginsPath, file}
                )
                .OrderBy(b => b.file)
                .Select(b => b.file)
                .ToArray();
        }

        /// <summary>
        /// Returns the plugin DLLs loaded through the caller's loadAssembly, followed by the
        /// assemblies every registered loader yields. Per-file failures are passed to logException
        /// and do not stop the scan.
        /// </summary>
        public static Assembly[] LoadAssemblies(Func<AssemblyName, Assembly> loadAssembly, Action<Exception> logException)
        {
            List<Assembly> assemblies = new List<Assembly>();

            // Make this AssemblyResolver-dependent
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                try
                {
                    var checkedAssemblyName = new AssemblyName(args.Name).Name;
                    foreach (var pluginsPath in PluginDirectoryPaths)
                    {
                        string checkedAssemblyPath = Path.Combine(pluginsPath, checkedAssemblyName + DllExtension);
                        if (File.Exists(checkedAssemblyPath))
                            return Assembly.LoadFrom(checkedAssemblyPath);
                    }
                }
                catch (Exception e)
                {
                    logException(e);
                }

                return null;
            };


            var assemblyFiles = ListAssemblyFiles();
            foreach (var file in assemblyFiles)
            {
                try
                {
                    // The test runs on the lowercased full path. For example ...\Foo.Plugin.dll is
                    // loaded directly, while ...\Helpers.dll is left for the resolver above to
                    // load on demand.
                    if (file.ToLowerInvariant().Contains("plugin."))
                    {
                        // GetAssemblyName reads only the file's identity; the caller's delegate
                        // decides how the assembly is actually loaded.
                        assemblies.Add(loadAssembly(AssemblyName.GetAssemblyName(file)));
                    }
                }
                catch (Exception e)
                {
                    logException(e);
                }
            }

            lock (PluginProviderTypeLock)
            {
                // Loaders run under the lock, after the file scan. An exception from a loader is
                // not caught here and ends the call.
                assemblies.AddRange(Storage.PluginLoaders.SelectMany(loader => loader()));
            }

            return assemblies.ToArray();
        }

        /// <summary>
        /// Both hooks are settable by the host; until set they return null.
        /// </summary>
        public static IModelServices ModelServices { get; set; }

        public static Func<IObjectSignature, IContext> GetContext { get; set; }
    }
}
