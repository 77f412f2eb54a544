using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.ToolEntries;

namespace ServiceStudio.Plugin.SampleBlocks
{
    /// <summary>
    /// Provides the instance of the <see cref="SampleBlock"/> to add to the toolbox.
    /// </summary>
    public class SampleBlockProvider : ToolEntriesProvider<SampleBlockProvider>
    {
        /// <summary>
        /// This method returns a list of <see cref="SampleBlock"/> Entries
        /// </summary>
        /// <param name="workspace">Service Studio API to interact with the current open Workspace.</param>
        /// <returns>Enumerable of <see cref="SampleBlock"/></returns>
        public override IEnumerable<IToolEntry> GetToolEntries(IWorkspace workspace)
        {
            // Returns an empty sequence when the feature flag is off.
            return SampleBlocksManager.Instance.GetSampleBlocks(workspace);
        }

        /// <summary>
        /// Unloads the template modules kept in memory.
        /// </summary>
        /// <param name="workspace">Service Studio API to interact with the current open Workspace.</param>
        public override void CleanupToolEntriesCache(IWorkspace workspace)
        {
            // Not awaited, so this returns before the modules are unloaded.
            SampleBlocksManager.Instance.UnloadModulesAsync();
        }
    }
}
