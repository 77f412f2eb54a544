/*
 * Refreshes all references of an open module through the references provider and then resets the
 * module's tracked OML session entry. The module is resolved by name from the open modules, its
 * instance id goes to the provider, and the provider's RefreshReferencesResult is returned as is.
 * Unlike omlPublish, no write permission is consulted.
 */
using System;
using System.ComponentModel;
using System.Text.Json.Serialization;
using ModelContextProtocol.Server;
using BridaNia.Model;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.References;
using ServiceStudio.Mcp.Tools.Schemas;

namespace ServiceStudio.Mcp.Tools
{
    /// <summary>
    /// Refreshes every reference of the module currently loaded in Service
    /// Studio to its latest version, the headless equivalent of the Manage
    /// Dependencies window's "Refresh All" action.
    ///
    /// References and versions come from the module <i>as currently loaded</i>
    /// in the live session, not from the module on disk.
    /// </summary>
    [McpServerToolType]
    public sealed class OmlRefreshReferencesTool
    {
        private readonly IModelSource modelSource;
        private readonly IRefreshReferencesProvider referencesProvider;
        private readonly IOmlSessionState sessionState;

        public OmlRefreshReferencesTool(IModelSource modelSource, IRefreshReferencesProvider referencesProvider, IOmlSessionState sessionState)
        {
            this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
            this.referencesProvider = referencesProvider
                ?? throw new ArgumentNullException(nameof(referencesProvider));
            this.sessionState = sessionState
                ?? throw new ArgumentNullException(nameof(sessionState));
        }

        [McpServerTool(Name = "omlRefreshReferences",
            ReadOnly = false)]
        [Description("Refresh the open module's references to their latest version, like the Manage Dependencies \"Refresh All\" action.")]
        public RefreshReferencesResult Execute(BaseInput input)
        {
            var openModules = modelSource.GetOpenModules();
            // An absent name or a null entry raises MODULE_NOT_LOADED before the provider runs.
            if (!openModules.TryGetValue(input.ESpaceName, out var eSpace) || eSpace == null)
            {
                throw new ToolException(
                    "MODULE_NOT_LOADED",
                    $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling omlRefreshReferences.");
            }

            var instanceId = CommonUtils.ResolveInstanceId(eSpace);
            var result = referencesProvider.RefreshAllReferences(instanceId);

            // Runs whatever the result reports, so the tracked entry is reset after every refresh
            // that returns, whether or not HasErrors is set.
            sessionState.Reset(CommonUtils.ResolveInstanceId(eSpace));

            return result;
        }
    }

    /// <summary>
    /// Both flags default to false and Message to an empty string.
    /// </summary>
    public sealed class RefreshReferencesResult
    {
        [JsonPropertyName("hasErrors")]
        public bool HasErrors { get; init; }

        [JsonPropertyName("hasWarnings")]
        public bool HasWarnings { get; init; }

        [JsonPropertyName("message")]
        public string Message { get; init; } = string.Empty;
    }
}
