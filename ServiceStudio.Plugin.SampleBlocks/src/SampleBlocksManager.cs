/*
 * Shares one templates manager that turns template bundles into sample-block toolbox entries and
 * resolves a chosen block inside its bundle module. GetSampleBlocks builds entries from the
 * filtered bundles only when a feature flag is on, and starts loading in the background the
 * bundles that hold suggested blocks. GetSampleBlock later loads or reuses the bundle module
 * through the base class and finds the block by its global key.
 */
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ServiceStudio.Plugin.SampleBlocks
{
    // Not implementing IDisposable to avoid disposing the templates manager in our tests.
    internal class SampleBlocksManager : AbstractTemplatesManager
    {
        /// <summary>
        /// Single shared instance, created with a new TemplatesService.
        /// </summary>
        internal static SampleBlocksManager Instance { get; } = new(new TemplatesService());

        static SampleBlocksManager()
        {
            
        }

        /// <summary>
        /// Passes the calling assembly's name, or null, to the base manager.
        /// </summary>
        private SampleBlocksManager(TemplatesService service) : base(service, System.Reflection.Assembly.GetCallingAssembly()?.GetName()?.Name) { }

        public IEnumerable<SampleBlock> GetSampleBlocks(IWorkspace workspace)
        {
            // With the feature flag off, no entries are listed.
            if (WorkspaceProvider.Features.IsFeatureEnabled("aa1aa12b-8d51-5f64-a0ca-ba8c64656bdf"))
            {
                var filteredTemplateBundles = GetFilteredTemplatesBundlesList(workspace, SegmentationKind.DesignPatterns);
                var templates = filteredTemplateBundles.SelectMany(bundle => bundle.SampleBlocks)?.ToArray();
                var blockTemplates = templates?.Select(t => BuildSampleBlocks(workspace, t)).ToList();
                // Bundle keys holding at least one suggested block, each listed once.
                var bundlesToLoad = blockTemplates?.Where(t => t.IsSuggestion).Select(b => b.BundleKey).Distinct().ToList();

                // Not awaited, so the entries return at once while those bundles load.
                LoadBlockModulesInMemoryAsync(workspace, bundlesToLoad);
                return blockTemplates;
            }

            return Enumerable.Empty<SampleBlock>();
        }
        
        /// <summary>
        /// Returns null after showing an error dialog when the bundle module cannot be found, and
        /// returns null without a message when no block matches blockKey; duration covers the whole
        /// lookup, including any module load.
        /// </summary>
        public IMobileBlock GetSampleBlock(IWorkspace workspace, string blockKey, string bundleKey, out TimeSpan duration)
        {
            Stopwatch sw = Stopwatch.StartNew();

            IMobileBlock lvSampleBlock = null;

            var bundleModule = GetBundleModule(bundleKey, workspace);
            if (bundleModule == null)
            {
                workspace.ShowMessage("Accelerator not found", "Something went wrong while loading the Accelerator.", DialogMessageType.Error);
            }
            else
            {
                // We need to get exact same representation of the sample block
                lvSampleBlock =
                    ((IObjectSignature)bundleModule)
                    .GetAllDescendantsOfType<IMobileBlock>()
                    .FirstOrDefault(mobileBlock => ((IObjectSignature)mobileBlock).GlobalKey.ToString() == blockKey);
            }

            sw.Stop();
            duration = sw.Elapsed;

            return lvSampleBlock;
        }

        /// <summary>
        /// A bundle's module is loadable only if the bundle lists at least one sample block.
        /// </summary>
        protected override bool CanLoadTemplateModule(TemplatesBundle templateBundle)
        {
            return templateBundle.SampleBlocks.Any();
        }

        protected override void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
        {
            Telemetry.Event(eventName, "Sample Blocks Manager", parameters);
        }

        private void LoadBlockModulesInMemoryAsync(IWorkspace workspace, IEnumerable<string> bundleKeys)
        {
            // Calls GetBundleModule for each key on a started Task and discards the result;
            // nothing waits on the Task or observes its exceptions.
            var task = new Task(() =>
            {
                foreach (var bundleKey in bundleKeys)
                {
                    GetBundleModule(bundleKey, workspace);
                }
            });
            task.Start();
        }

        private SampleBlock BuildSampleBlocks(IWorkspace workspace, BlockTemplate blockTemplate)
        {
            // IsSuggestion is true only when the workspace's use case is non-empty and equals the
            // template's use case; the icon is decoded from base64, or stays null when the string
            // is empty.
            var appUseCase = workspace.GetAppUseCase();

            return new SampleBlock
            {
                BlockKey = blockTemplate.Key,
                BundleKey = blockTemplate.Parent.Key,
                Name = blockTemplate.Title,
                Description = blockTemplate.Description,
                Icon = string.IsNullOrEmpty(blockTemplate.IconBase64)
                    ? null
                    : Convert.FromBase64String(blockTemplate.IconBase64),
                Workspace = workspace,
                IsSuggestion = !string.IsNullOrEmpty(appUseCase) && workspace.GetAppUseCase() == blockTemplate.UseCase
            };
        }
    }
}
