/*
 * Publishes an open module on request, gated by the user's write permission: without it the call
 * records a telemetry event and returns a PublishResult with status 'blocked' instead of throwing.
 * With permission, the module is looked up by name, published through the publish provider by
 * instance id, and on a 'success' status its tracked OML session entry is reset. PublishResult
 * carries the outcome and defaults to a failure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json.Serialization;
using ModelContextProtocol.Server;
using BridaNia.Model;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Publish;
using ServiceStudio.Mcp.Tools.Schemas;
using ServiceStudio.Mcp.Host;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Mcp.Tools
{
    /// <summary>
    /// Publishes (1-Click Publish) the module currently loaded in Service Studio
    /// and reports the result.
    ///
    /// Publishes the module's in-memory model, so anything pending from
    /// applyModelApiCode must be merged into the module before calling this tool.
    /// </summary>
    [McpServerToolType]
    public sealed class OmlPublishTool
    {
        /// <summary>
        /// Telemetry label sent each time a publish is refused for lack of permission.
        /// </summary>
        private const string PublishRefusedLabel = "Mcp.PublishRefused";
        /// <summary>
        /// Returned to the client as the reason of a blocked result.
        /// </summary>
        private const string PublishRefusedReason = "Publishing requires a write permission the user has not granted. Ask the user to publish from Service Studio, or to allow automatic merge and publish in the MCP Server dialog.";

        private readonly IModelSource modelSource;
        private readonly IPublishProvider publishProvider;
        private readonly IOmlSessionState sessionState;
        private readonly IMcpWritePermissions writePermissions;

        public OmlPublishTool(IModelSource modelSource, IPublishProvider publishProvider, IOmlSessionState sessionState, IMcpWritePermissions writePermissions)
        {
            this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
            this.publishProvider = publishProvider ?? throw new ArgumentNullException(nameof(publishProvider));
            this.sessionState = sessionState ?? throw new ArgumentNullException(nameof(sessionState));
            this.writePermissions = writePermissions ?? throw new ArgumentNullException(nameof(writePermissions));
        }

        [McpServerTool(Name = "omlPublish",
            ReadOnly = false)]
        [Description("Publish (1-Click Publish) the module currently open in Service Studio and wait for the result. "
            + "Depends on a write permission the user grants in the MCP Server dialog; while it is withheld this returns "
            + "status 'blocked' without publishing.")]
        public PublishResult Execute(BaseInput input)
        {
            // The permission check runs before the module lookup, so a refused call reports
            // blocked even for a module that is not open.
            if (!writePermissions.IsAutoMergeAndPublishAllowed)
            {
                SSTelemetry.SystemEvent.Generic(PublishRefusedLabel);
                return new PublishResult
                {
                    Published = false,
                    Status = "blocked",
                    Reason = PublishRefusedReason,
                };
            }

            // Resolve the target module.
            var openModules = modelSource.GetOpenModules();
            // Both an absent name and a null entry raise MODULE_NOT_LOADED.
            if (!openModules.TryGetValue(input.ESpaceName, out var eSpace) || eSpace == null)
            {
                throw new ToolException(
                    "MODULE_NOT_LOADED",
                    $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling omlPublish.");
            }

            var instanceId = CommonUtils.ResolveInstanceId(eSpace);
            // The provider's result is returned unchanged, whatever its status.
            PublishResult result = publishProvider.Publish(instanceId);

            // A successful publish makes the merged model the live baseline, so
            // the tracked OML entry for the module is reset.
            if (result.Status == "success")
            {
                // The reset keys on the exact string "success"; any other status, including a
                // different casing, leaves the tracked entry in place, and the Published flag is
                // not consulted.
                sessionState.Reset(instanceId);
            }

            return result;
        }
    }

    /// <summary>
    /// Defaults describe a failed publish with no reason or messages, so a provider that never sets
    /// Status yields "failure".
    /// </summary>
    public sealed class PublishResult
    {
        [JsonPropertyName("published")]
        public bool Published { get; init; }

        [JsonPropertyName("status")]
        public string Status { get; init; } = "failure";

        [JsonPropertyName("reason")]
        public string Reason { get; init; } = string.Empty;

        [JsonPropertyName("messages")]
        public IReadOnlyList<string> Messages { get; init; } = Array.Empty<string>();
    }
}
