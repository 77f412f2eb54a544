/*
 * Gives static access to workspace services taken from ServicesRegistry, plus an event raised when
 * an eSpace loads. Settings, resources and features are each looked up once, on first access, and
 * then cached, so the registry must be populated before that first access.
 */
namespace ServiceStudio.PluginAPI
{
    using System;
    using Features;
    using BridaNia.Model;
    using Services;

    public static class WorkspaceProvider
    {
        static readonly Lazy<ISettingsProvider> SettingsProvider = new(() => ServicesRegistry.GetService<ISettingsProvider>());

        public static ISettingsProvider Settings { get => SettingsProvider.Value; }

        public static event Action<IESpace, IWorkspace> ESpaceLoaded;
        static readonly Lazy<IResourcesProvider> ResourcesProvider = new(() => ServicesRegistry.GetService<IResourcesProvider>());

        public static IResourcesProvider Resources { get => ResourcesProvider.Value; }

        static readonly Lazy<IFeaturesProvider> FeaturesProvider = new(() => ServicesRegistry.GetService<IFeaturesProvider>());

        public static IFeaturesProvider Features { get => FeaturesProvider.Value; }

        //This needs to be a lazy because in unit tests the WorkSpaceProvider.Setting are accessed before the ServicesRegistry is populated
        private static Lazy<IWorkspaceOperationsProvider> WorkspaceOperationsProvider { get => new(() => ServicesRegistry.GetService<IWorkspaceOperationsProvider>()); }

        public static IWorkspaceOperationsProvider WorkspaceOperations { get => WorkspaceOperationsProvider.Value; }

        /// <summary>
        /// Raises ESpaceLoaded synchronously for all subscribers; with none it does nothing.
        /// </summary>
        internal static void TriggerESpaceLoadedEvent<T1, T2> (T1 eSpace, T2 workspace) where T1 : IESpace where T2 : IWorkspace {
            ESpaceLoaded?.Invoke(eSpace, workspace);
        }
    }
}
