/*
 * Builds a map from module name to model object for every module open in the running process, and
 * returns an empty map after logging to telemetry if reading them throws.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Applications;
using ServiceStudio.Commands;
using ServiceStudio.Presenter;

namespace ServiceStudio.Mcp.Host
{
    public static class OpenModuleResolver
    {
        private const string TelemetryResolveModules = "ConfigureAIAgent.ResolveModules";

        public static Dictionary<string, IESpace> GetActiveOpenModules()
        {
            try
            {
                // A null runtime yields an empty map. ToArray snapshots the aggregators before
                // enumerating. DistinctBy keeps the first module per name, so ToDictionary never
                // meets a duplicate key.
                return RuntimeImplementation.Instance?.Aggregators
                    .ToArray()
                    .Select(aggregator => ((ICommandTarget)aggregator).OwnerESpace)
                    .Where(eSpace => eSpace is not null)
                    .DistinctBy(eSpace => ((IModule)eSpace!).Name)
                    .ToDictionary(eSpace => ((IModule)eSpace!).Name, eSpace => (IESpace)eSpace!)
                    ?? new Dictionary<string, IESpace>();
            }
            catch (System.Exception ex)
            {
                // A throwing resolver on a long-lived Studio session must not kill discovery
                // without a telemetry footprint.
                McpTelemetry.LogFailure(TelemetryResolveModules, nameof(OpenModuleResolver), ex);
                return new Dictionary<string, IESpace>();
            }
        }
    }
}
