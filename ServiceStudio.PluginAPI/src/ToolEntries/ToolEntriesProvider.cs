/*
 * Base for plugin units that list a workspace's tool entries and clear their cache; each
 * constructed instance registers itself with PluginProvider.
 */
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.ToolEntries {
    public abstract class ToolEntriesProvider : IDiscoverable {

        public abstract IEnumerable<IToolEntry> GetToolEntries(IWorkspace workspace);

        public abstract void CleanupToolEntriesCache(IWorkspace workspace);

        public ToolEntriesProvider() {
            PluginProvider.RegisterToolEntriesProvider(this);
        }

    }

    public abstract class ToolEntriesProvider<ConcreteType> : ToolEntriesProvider where ConcreteType : ToolEntriesProvider<ConcreteType>, new() {

        /// <summary>
        /// Initializing this field runs the base constructor, which registers this single shared
        /// instance.
        /// </summary>
        public static readonly ConcreteType Instance = new ConcreteType();

        protected ToolEntriesProvider() { }

    }
}
