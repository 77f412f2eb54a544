using BridaNia.Model;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.ToolEntries;
using System.Collections.Generic;
using System.Diagnostics;

namespace ServiceStudio.Plugin.SampleBlocks
{
    /// <summary>
    /// Provides configurable features and actions that you want to make available
    /// as pre-configured tools of the Service Studio.
    /// </summary>
    public class SampleBlock : IToolEntry
    {
        /// <summary>
        /// Service Studio API to interact with the current open Workspace.
        /// </summary>
        public IWorkspace Workspace { get; set; }

        /// <summary>Gets the identifier of the Block.</summary>
        public string BlockKey { get; set; }

        /// <summary>Gets the identifier of the bundle that holds the Block.</summary>
        public string BundleKey { get; set; }

        /// <summary>Gets the description of the Block.</summary>
        public string Description { get; set; }

        /// <summary>Gets the icon in byte[] format, to be shown in the toolbox entry for the Block.</summary>
        public byte[] Icon { get; set; }

        /// <summary>Gets the name that will be shown in the toolbox entry.</summary>
        public string Name { get; set; }

        /// <summary>Gets whether the toolbox entry should be shown as suggested entry on top of the other options.</summary>
        public bool IsSuggestion { get; set; }

        /// <summary>
        /// Gets whether Service Studio should skip one of 2 "Convert to native" behaviors that it has when dropping a Block on ODC widgets.
        /// In the context of this plugin, we should always skip this retry, because, in case the object being dropped cannot accept the dropped block the current behavior is to do nothing instead of copying/pasting the block.
        /// </summary>
        public bool ShouldSkipDragDropRetry { get; } = true;

        /// <summary>
        /// Add the selected Block to the current Workspace editing point.
        /// </summary>
        /// <param name="parent">Target object to add the Sample Block</param>
        /// <returns>IObject created in the instatiation of an Drag and Drop, null otherwise.</returns>
        public IObject Instantiate(IObject parent)
        {
            // The total time covers lookup, copy, merge, move and tagging, but not the telemetry
            // send or the animation that follow.
            Stopwatch swInstantiate = Stopwatch.StartNew();
            var statistics = new SampleBlockTelemetry.InstantiationStatistics();

            // A null result means the bundle module or the block key was not found; nothing is
            // added to the model and the drop does nothing.
            var sampleBlock = SampleBlocksManager.Instance.GetSampleBlock(Workspace, BlockKey, BundleKey, out var getOriginalBlockDuration);
            if (sampleBlock == null) return null;

            // When the parent is a widget inside a screen or block, content is first copied to
            // that ancestor's root and only later moved under the parent.
            var targetScreenOrBlock = FindScreenOrBlock(parent);
            var createdObjects = SampleBlockInstantiateHelper.CopyBlockContentToScreen(parent, targetScreenOrBlock, sampleBlock,
                statistics, out var widgetInParent);

            swInstantiate.Stop();
            statistics.TotalDuration = swInstantiate.Elapsed;
            statistics.GetOriginalBlockDuration = getOriginalBlockDuration;
            SampleBlockTelemetry.SendInstantiationTelemetry(sampleBlock, createdObjects, statistics);

            // Runs after telemetry so the animation time is not counted in TotalDuration.
            StartStarsAnimation(Workspace, createdObjects);

            // This is the widget now under the parent, not the copy left at the root, so the
            // caller gets the visible object.
            return widgetInParent;
        }

        /// <summary>
        /// Walks up the Parent chain to the nearest screen or block. Returns null when neither
        /// exists; the type test comes before the null test, so a null obj simply ends the walk.
        /// </summary>
        private IObject FindScreenOrBlock(IObjectSignature obj)
        {
            if (obj is IMobileScreen or IMobileBlock)
                return (IObject)obj;
            if (obj == null)
                return null;

            return FindScreenOrBlock(obj.Parent);
        }

        /// <summary>
        /// Every created object is cast to IModelObject, so each item must implement it or the cast
        /// throws.
        /// </summary>
        private void StartStarsAnimation(IWorkspace workspace, IEnumerable<IObjectSignature> objects)
        {
            foreach (var obj in objects)
            {
                workspace.StartStarsAnimation((IModelObject)obj);
            }
        }
    }
}
