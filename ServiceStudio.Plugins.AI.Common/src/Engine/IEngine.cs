/*
 * Declares suggestion engines: a non-generic base for availability and outcome reports, and a
 * generic one producing suggestions from a context.
 */
using System;
using System.Threading.Tasks;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine;

public interface IEngine
{
    bool IsAvailable { get; }

    void ReportEnginePresented();

    void ReportEngineDiscardedDueToTimeout();
}

/// <summary>
/// The contravariant context type lets an engine accept contexts of derived types.
/// </summary>
public interface IEngine<in TContextType, TSuggestionReturnType> : IEngine
{
    Task<Results<TSuggestionReturnType>> GetSuggestions(
        TContextType context,
        Action<string> logOperation,
        IWorkspace workspace);

    TelemetryParameters GetFeatureContextForTroubleshooting(TContextType context);
}
