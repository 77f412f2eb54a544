/*
 * Merges an agent-edited OML working copy back into an open module after a chain of guards: the
 * module must be open, and the path must be non-empty, inside the snapshot sandbox, equal to the
 * path tracked for that module, present on disk, still readable through the session state, and
 * hash to the SHA-256 recorded for it. Each failed guard throws a ToolException before the merge
 * provider is touched. The verified bytes and the auto-merge permission then go to the provider,
 * and on success the file is deleted unless the edit session is still open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using ModelContextProtocol.Server;
using BridaNia.Model;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Merge;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using ServiceStudio.Mcp.Tools.Schemas;
using System.Text.Json.Serialization;
using ServiceStudio.Mcp.Host;
using ServiceStudio.CrashAPI;

namespace ServiceStudio.Mcp.Tools
{
    /// <summary>
    /// Merges a working copy of the module in Service Studio.
    ///
    /// Call this any number of times to sync progress into the live module while
    /// continuing to edit the same working copy with <c>applyModelApiCode</c>:
    /// a merge only reads the working copy and deletes it for a session that is
    /// not still open, so merging part way through an OML edit session does not
    /// interrupt it.
    /// </summary>
    [McpServerToolType]
    public sealed class OmlMergeTool
    {
        private readonly IModelSource modelSource;
        private readonly IOmlMergeProvider mergeProvider;
        private readonly IOmlSessionState sessionState;
        private readonly IOmlSnapshotSink snapshotSink;
        private readonly IMcpWritePermissions writePermissions;

        public OmlMergeTool(IModelSource modelSource, IOmlMergeProvider mergeProvider, IOmlSessionState sessionState, IOmlSnapshotSink snapshotSink, IMcpWritePermissions writePermissions)
        {
            // Each dependency is required; a null argument fails at construction.
            this.modelSource = modelSource ?? throw new ArgumentNullException(nameof(modelSource));
            this.mergeProvider = mergeProvider ?? throw new ArgumentNullException(nameof(mergeProvider));
            this.sessionState = sessionState ?? throw new ArgumentNullException(nameof(sessionState));
            this.snapshotSink = snapshotSink ?? throw new ArgumentNullException(nameof(snapshotSink));
            this.writePermissions = writePermissions ?? throw new ArgumentNullException(nameof(writePermissions));
        }

        [McpServerTool(Name = "omlMerge",
            ReadOnly = false)]
        [Description("Merge the mutated OML from applyModelApiCode into the module identified by eSpaceName and wait for it to resolve. "
            + "Whether this opens the Compare-and-Merge window for the user or auto-accepts with no dialog is the user's setting, not yours. "
            + "If the changes cannot all be auto-resolved, nothing is merged and merged is false. "
            + "Does NOT end an OML edit session started via startOmlEditSession and does not touch its working copy: "
            + "call this any number of times to sync progress into the live module while continuing to edit the same working copy with applyModelApiCode. "
            + "Call endOmlEditSession separately, once you are completely done with the module, to discard the working copy.")]
        public OmlMergeResponse Execute(OmlMergeInput input, [McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            // Read before any validation and handed to the merge provider; unlike omlPublish, the
            // tool itself does not refuse the merge when this is false.
            var allowed = writePermissions.IsAutoMergeAndPublishAllowed;

            var openModules = modelSource.GetOpenModules();
            // A missing name and a name mapped to null both raise MODULE_NOT_LOADED.
            var eSpace = openModules.GetValueOrDefault(input.ESpaceName)
                ?? throw new ToolException(
                    "MODULE_NOT_LOADED",
                    $"Module '{input.ESpaceName}' is not open in Service Studio. Open it before calling omlMerge.");

            // IsNullOrWhiteSpace also rejects a path made only of spaces before it reaches the
            // sandbox check.
            if (string.IsNullOrWhiteSpace(input.MutatedOmlPath))
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    "'mutatedOmlPath' must be a non-empty string.");
            }

            // Confines merges to files inside the snapshot directory, before any comparison with
            // session state or any disk access.
            if (!snapshotSink.IsWithinSnapshotDirectory(input.MutatedOmlPath))
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    "'mutatedOmlPath' must be a file inside the MCP server's own snapshot sandbox.");
            }

            var instanceId = CommonUtils.ResolveInstanceId(eSpace);
            var entry = sessionState.GetOrCreate(instanceId);
            // Ordinal comparison: a path that differs from the tracked one only in letter case or
            // separator style is rejected.
            if (!string.Equals(entry.CurrentOmlPath, input.MutatedOmlPath, StringComparison.Ordinal))
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    $"'mutatedOmlPath' does not match the working copy currently tracked for module '{input.ESpaceName}'.");
            }

            // Checked before the read so a missing file gets its own message; a file deleted after
            // this check is handled by the IOException branch.
            if (!File.Exists(input.MutatedOmlPath))
            {
                throw new ToolException("INVALID_ARGUMENT", $"File not found: {input.MutatedOmlPath}");
            }

            byte[]? bytes;
            try
            {
                // The session state reads through the sink's ReadBytes; an IOException is reported
                // as removed and a null result as superseded, and both tell the agent to run
                // applyModelApiCode again.
                bytes = sessionState.TryReadTrackedFile(instanceId, input.MutatedOmlPath, snapshotSink.ReadBytes);
            }
            catch (IOException)
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    $"'mutatedOmlPath' was removed by a concurrent change to module '{input.ESpaceName}'. Call applyModelApiCode again before retrying omlMerge.");
            }

            if (bytes == null)
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    $"'mutatedOmlPath' was superseded by a concurrent change to module '{input.ESpaceName}'. Call applyModelApiCode again before retrying omlMerge.");
            }

            // Convert.ToHexString yields uppercase hex, so the recorded hash is compared ignoring
            // case; a single changed byte gives a different hash and stops the merge.
            var contentHash = Convert.ToHexString(SHA256.HashData(bytes));
            if (!string.Equals(contentHash, entry.ContentHash, StringComparison.OrdinalIgnoreCase))
            {
                throw new ToolException(
                    "INVALID_ARGUMENT",
                    "'mutatedOmlPath' contents no longer match what was recorded when the file was produced.");
            }

            // Merge receives the bytes that were just hashed, so the content merged is the content
            // verified, not a fresh read of the path.
            var outcome = mergeProvider.Merge(bytes, input.MutatedOmlPath, instanceId, allowed);

            // The working copy is kept after a failed merge or while the edit session is open, so
            // the agent can keep editing it; a delete failure goes to the silent error handler and
            // the response still reports the merge outcome.
            if (outcome.Success && !entry.IsOpen)
            {
                Safe.Action(() => File.Delete(input.MutatedOmlPath)).ExecuteWithSilentErrorHandling(
                    "Failed to delete merged MCP OML file");
            }

            // An unsuccessful merge returns normally with merged false and the provider's message
            // rather than throwing.
            return new OmlMergeResponse { Merged = outcome.Success, Message = outcome.Message };
        }
    }

    public sealed class OmlMergeResponse
    {
        [JsonPropertyName("merged")]
        [Description("True when all of the agent's changes were merged into the module.")]
        public bool Merged { get; init; }

        [JsonPropertyName("message")]
        [Description("Detail on the outcome, especially when merged is false.")]
        public required string Message { get; init; }
    }
}
