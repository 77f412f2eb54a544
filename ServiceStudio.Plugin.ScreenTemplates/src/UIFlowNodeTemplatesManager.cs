/*
 * Reads template nodes of one UI flow node type out of their template bundles and merges them into
 * a target flow, leaving the merge itself to subclasses. GetTemplateNodes groups the requested
 * templates by parent bundle key and fetches each bundle module once. It lazily yields the node
 * whose global key equals each template key, stopping the whole sequence at the first template it
 * cannot read. InstantiateTemplateNodes materializes that sequence, times only the subclass merge,
 * then logs and sends telemetry. LoadModules runs the same read without error messages.
 */
using BridaNia.Model;
using BridaNia.Model.UI;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    internal abstract class UIFlowNodeTemplatesManager<TNode> : AbstractTemplatesManager where TNode : BridaNia.Model.UI.IUIFlowNode
    {
        protected internal abstract string NodeName { get; }
        protected internal abstract TNode CreateNode(BridaNia.Model.UI.IUIFlow targetFlow, string name);
        protected abstract IEnumerable<TNode> InnerInstantiateTemplateNodes(BridaNia.Model.UI.IUIFlow targetFlow, IEnumerable<TNode> templateNodes);
        protected UIFlowNodeTemplatesManager(TemplatesService service, string pluginId) : base(service, pluginId) { }

        /// <summary>
        /// Tags every event with the same component name that Log uses, built from NodeName.
        /// </summary>
        protected override void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
            => Telemetry.Event(eventName, NodeName + " Templates Manager", parameters);


        public virtual IEnumerable<TNode> InstantiateTemplateNodes(IWorkspace workspace, IEnumerable<ScreenTemplate> templates, IUIFlow targetFlow)
        {
            // ToList runs the lazy read, including bundle fetching and any error message, before
            // the stopwatch starts, so the measured time covers only the merge.
            List<TNode> templateNodes = GetTemplateNodes(workspace, templates).ToList();

            Log($"Instantiating {NodeName.ToLower()} {string.Join(",", templates.Select(t => $"'{t.Title}' ({t.Key})"))}");
            Stopwatch elapsedTime = new Stopwatch();
            elapsedTime.Start();
            IEnumerable<TNode> nodes = Enumerable.Empty<TNode>();
            // The merge runs only when at least one node was read. If the first template is
            // missing, nothing is merged, but a template missing later still lets the nodes read
            // before it through.
            if (templateNodes.Any() && templateNodes.All(node => node != null))
            {
                nodes = InnerInstantiateTemplateNodes(targetFlow, templateNodes);
            }
            elapsedTime.Stop();

            // For a NodeName of Screen the event is named 'Time to merge an Screen Template'. Keys
            // are comma-joined in input order, and the last flag is always true.
            SendTelemetryEvent("Time to merge an " + NodeName + " Template", new TelemetryParameters {
                    { "elapsedTimeMs", elapsedTime.ElapsedMilliseconds.ToString() },
                    { "templateKey", string.Join(",", templates.Select(t => t.Key)) },
                    { "hasPerformanceImprovementsEnabled", true }});
            return nodes;
        }

        public void LoadModules(IWorkspace workspace, IEnumerable<ScreenTemplate> templatesBundles)
        {
            // The iterator is enumerated here, so the chosen templates' bundles are loaded into
            // memory now, up to the first template that cannot be read.
            var templateNodesEnumeration = GetTemplateNodes(workspace, templatesBundles, false).ToList();
        }

        /// <summary>
        /// Lazy iterator: nothing happens, not even bundle fetching, until the result is
        /// enumerated, and each enumeration repeats all the work.
        /// </summary>
        private IEnumerable<TNode> GetTemplateNodes(IWorkspace workspace, IEnumerable<ScreenTemplate> templates, bool showErrorOnMissingTemplate = true)
        {
            var templateIndex = new Dictionary<string, ScreenTemplate>();
            // GroupBy keeps groups in order of each key's first appearance, so templates A (bundle
            // b1), B (b2) and C (b1) come out as A, C, B rather than in input order.
            foreach (var bundleGroup in templates.GroupBy(template => template.Parent.Key))
            {
                // The bundle is the template module that ServiceStudio.Plugins.Templates.Common keeps per bundle key (loaded into
                // memory, read from the local cache or downloaded from the server).
                var bundleModule = GetBundleModule(bundleGroup.Key, workspace);
                foreach (var template in bundleGroup)
                {
                    // Records each distinct key, even for nodes skipped below. A repeated key is
                    // not counted again, but its node is still yielded again.
                    _ = templateIndex.TryAdd(template.Key, template);

                    // A template node is the module's node whose global key is the template key.
                    var node = ((IObjectSignature)bundleModule)?.GetAllDescendantsOfType<IUIFlowNode>()
                        .FirstOrDefault(n => n.GlobalKey.ToString() == template.Key);

                    // Avoid loading the service action templates from screen template bundles
                    if (showErrorOnMissingTemplate && node != null && node is not TNode)
                    {
                        // This skip applies only when errors are shown. When called from
                        // LoadModules, a node of another type falls to the else branch and ends
                        // the read.
                        continue;
                    }
                    if (node is TNode templateNode)
                    {
                        yield return templateNode;
                    }
                    else
                    {
                        if (showErrorOnMissingTemplate)
                        {
                            workspace.ShowMessage($"{NodeName} template not found",
                                $"The {NodeName.ToLower()} template '{template.Key}' could not be read from its bundle.", DialogMessageType.Error);
                        }
                        // Leaves every remaining bundle group unread, not just this one, and skips
                        // the final log line.
                        yield break;
                    }
                }
            }
            // Reached only when no template ended the read early; the count is of distinct keys,
            // including skipped ones.
            Log($"Read {templateIndex.Count} {NodeName.ToLower()} template(s) from their bundles");
        }

        private string LogComponentName => NodeName + " Templates Manager";

        /// <summary>
        /// Writes through TemplatesHelper under this manager's component name.
        /// </summary>
        private void Log(string message)
            => TemplatesHelper.Log(LogComponentName, message);
    }
}
