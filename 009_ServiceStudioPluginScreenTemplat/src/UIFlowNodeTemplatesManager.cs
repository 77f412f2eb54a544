using BridaNia.Model;
using BridaNia.Model.UI;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;

namespace ServiceStudio.Plugin.ScreenTemplates
{
    internal abstract class UIFlowNodeTemplatesManager<TNode> : AbstractTemplatesManager where TNode : BridaNia.Model.UI.IUIFlowNode
    {
        protected internal abstract string NodeName { get; }
        protected internal abstract TNode CreateNode(BridaNia.Model.UI.IUIFlow targetFlow, string name);
        protected abstract IEnumerable<TNode> InnerInstantiateTemplateNodes(BridaNia.Model.UI.IUIFlow targetFlow, IEnumerable<TNode> templateNodes);
        protected UIFlowNodeTemplatesManager(TemplatesService service, string pluginId) : base(service, pluginId) { }

        protected override void SendTelemetryEvent(string eventName, TelemetryParameters parameters = null)
            => Telemetry.Event(eventName, NodeName + " Templates Manager", parameters);


        public virtual IEnumerable<TNode> InstantiateTemplateNodes(IWorkspace workspace, IEnumerable<ScreenTemplate> templates, IUIFlow targetFlow)
        {
            // Materialized once so the null check below and the merge see the same nodes; this
            // also runs the whole bundle read before timing starts.
            List<TNode> templateNodes = GetTemplateNodes(workspace, templates).ToList();

            Log($"Instantiating {NodeName.ToLower()} {string.Join(",", templates.Select(t => $"'{t.Title}' ({t.Key})"))}");
            Stopwatch elapsedTime = new Stopwatch();
            elapsedTime.Start();
            IEnumerable<TNode> nodes = Enumerable.Empty<TNode>();
            // Merges only when every template yielded a node; an empty list or any null returns no
            // nodes at all.
            if (templateNodes.Any() && templateNodes.All(node => node != null))
            {
                nodes = InnerInstantiateTemplateNodes(targetFlow, templateNodes);
            }
            elapsedTime.Stop();

            // The elapsed time covers only the merge, not the bundle reading done before the
            // stopwatch started.
            SendTelemetryEvent("Time to merge an " + NodeName + " Template", new TelemetryParameters {
                    { "elapsedTimeMs", elapsedTime.ElapsedMilliseconds.ToString() },
                    { "templateKey", string.Join(",", templates.Select(t => t.Key)) },
                    { "hasPerformanceImprovementsEnabled", true }});
            return nodes;
        }

        public void LoadModules(IWorkspace workspace, IEnumerable<ScreenTemplate> templatesBundles)
        {
            // The returned iterator is never enumerated here, so no bundle is opened and no
            // templates are unregistered by this call.
            var templateNodesEnumeration = GetTemplateNodes(workspace, templatesBundles, false);
        }

        /// <summary>
        /// Lazy iterator: bundles are read only while the caller enumerates. When one template
        /// fails, the iteration stops with yield break and skips the unregister step at the end.
        /// </summary>
        private IEnumerable<TNode> GetTemplateNodes(IWorkspace workspace, IEnumerable<ScreenTemplate> templates, bool showErrorOnMissingTemplate = true)
        {
            var templateIndex = new Dictionary<string, ScreenTemplate>();
            // Groups by parent bundle so each bundle stream is fetched and opened once for all of
            // its templates.
            foreach (var bundleGroup in templates.GroupBy(template => template.Parent.Key))
            {
                var bundleStream = TemplatesBundlesProvider.GetBundle(workspace, bundleGroup.Key);
                try
                {
                    using ZipArchive archive = new ZipArchive(bundleStream, ZipArchiveMode.Read, true);
                    foreach (var template in bundleGroup)
                    {
                        // TryAdd keeps the first template for a duplicate key instead of throwing.
                        _ = templateIndex.TryAdd(template.Key, template);

                        // Avoid loading the service action templates from screen template bundles
                        if (showErrorOnMissingTemplate && TemplatesHelper.GetTemplateNodeName(template) != NodeName )
                        {
                            continue;
                        }
                        using var templateNodeEnum = TemplatesHelper.GetModelNodeFromTemplateBundleAsync(archive, template);
                        TNode templateNode = default;

                        // MoveNext returns both a success flag and an optional error, so a failed
                        // read can be reported through that error's own handler.
                        var (success, errorResult) = templateNodeEnum.MoveNext();
                        if (success && templateNodeEnum.Current != null)
                        {
                            templateNode = (TNode)templateNodeEnum.Current;
                        }
                        else
                        {
                            if (showErrorOnMissingTemplate)
                            {
                                if (errorResult == null)
                                {
                                    // No error, and no template found (shouldn't happen).
                                    Error(string.Format(Resources.ErrorGetDataSourceFromTemplate, template.Key));
                                }
                                else
                                {
                                    errorResult.Value.Handle(this);
                                }
                            }
                            // One unreadable template ends the whole sequence, including the
                            // remaining templates and bundles.
                            yield break;
                        }
                        yield return templateNode;
                    }
                }
                finally
                {
                    // Runs when the consumer disposes the iterator early, so the bundle stream is
                    // released even when enumeration stops partway.
                    bundleStream.Dispose();
                }
            }
            // Reached only after every bundle has been enumerated in full.
            TemplatesBundlesProvider.UnregisterTemplates(templateIndex.Values);
        }

        private string LogComponentName => NodeName + " Templates Manager";

        private void Log(string message)
            => TemplatesHelper.Log(LogComponentName, message);
    }
}
