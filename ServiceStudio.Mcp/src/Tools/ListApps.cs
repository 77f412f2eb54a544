/*
 * Builds the listApps answer from the live model: AppListProjection walks the open modules and
 * their loaded references and maps each to an AppEntry, and ListAppsTool runs that projection
 * inside a read operation on the lock resolved for the open module. Open modules come first,
 * flagged isOpen; references follow, deduplicated and sorted by name, flagged isReference.
 * AppListResponse and its nested AppEntry fix the JSON property names the client sees.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ModelContextProtocol.Server;
using ServiceStudio.Common.Observability;
using BridaNia.Model;
using ServiceStudio.Common.Concurrency;
using ServiceStudio.Model;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Model;
using ServiceStudio.Mcp.Oml;
using System.Text.Json.Serialization;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;

namespace ServiceStudio.Mcp.Tools
{
    /// <summary>
    /// Pure projection from <see cref="IModelSource"/> to <see cref="AppListResponse"/>.
    /// Split out from the tool so it can be unit-tested without a live Service
    /// Studio session.
    /// </summary>
    public sealed class AppListProjection
    {
        public AppListResponse Project(IModelSource source)
        {
            // A null source is treated as a caller error rather than as an empty list.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var response = new AppListResponse();

            // No open modules, whether the map is null or empty, yields a response with an empty
            // apps list, and references are never consulted.
            var open = source.GetOpenModules();
            if (open == null || open.Count == 0)
            {
                return response;
            }

            // Open modules are always returned, in the projection's
            // iteration order.
            var openList = new List<IESpace>(open.Values);
            // Each open module becomes an entry with isOpen true and isReference false; a value
            // that is not a concrete ESpace still gets an entry, with null key, name, version and
            // description.
            response.Apps.AddRange(openList.Select(open => BuildEntry(open, true, false)));

            // Then subordinate references not already covered by an open
            // module, deduplicated by InstanceId and alpha-sorted.
            var openInstanceIds = openList
                .Select(GetInstanceId)
                .Where(id => id.HasValue)
                .Select(id => id.Value)
                .ToHashSet();

            // References are fetched per open module by name. One with no InstanceId is tested as
            // Guid.Empty, and all such references share the null group, so at most one of them
            // survives. Example: open A references B and C, open D references B and A; A is
            // dropped as already open, the two B entries collapse to the first, leaving B then C,
            // sorted ignoring case.
            var references = openList
                .SelectMany(open => source.GetLoadedReferences(GetName(open)))
                .Where(r => !openInstanceIds.Contains(GetInstanceId(r) ?? Guid.Empty))
                .GroupBy(GetInstanceId)
                .Select(g => g.First())
                .OrderBy(GetName, StringComparer.OrdinalIgnoreCase);

            response.Apps.AddRange(references.Select(r => BuildEntry(r, false, true)));
            return response;
        }

        /// <summary>
        /// Kind is the fixed string "eSpace"; the descriptive fields come from the concrete ESpace
        /// and are null when the value is not one, while ModuleType is resolved from the interface
        /// value itself.
        /// </summary>
        private static AppListResponse.AppEntry BuildEntry(IESpace eSpace, bool isOpen, bool isReference)
        {
            var concrete = eSpace as ESpace;
            return new AppListResponse.AppEntry
            {
                Key = concrete?.InstanceId.ToString(),
                Name = concrete?.Name,
                Kind = "eSpace",
                Version = concrete?.Version.ToString(),
                Description = concrete?.Description,
                IsOpen = isOpen,
                IsReference = isReference,
                ModuleType = ModuleTypeResolver.ResolveModuleType(eSpace),
            };
        }

        /// <summary>
        /// Values that are not a concrete ESpace get an empty name, which sorts ahead of every
        /// non-empty name and is the name GetLoadedReferences is asked for.
        /// </summary>
        private static string GetName(IESpace eSpace) => (eSpace as ESpace)?.Name ?? string.Empty;

        /// <summary>
        /// Null for values that are not a concrete ESpace; Project filters or groups on that null.
        /// </summary>
        private static Guid? GetInstanceId(IESpace eSpace) => (eSpace as ESpace)?.InstanceId;
    }

    [McpServerToolType]
    public sealed class ListAppsTool : ToolBase
    {
        /// <summary>
        /// Holds no state, so one instance serves every call.
        /// </summary>
        private readonly AppListProjection projection;

        public ListAppsTool(IModelSource modelSource, IOmlSnapshotSink omlSnapshotSink, IOpenModuleSerializer openModuleSerializer, IOmlSessionState omlSessionState, IProcessWrapper processWrapper, ILogger logger)
            : base(modelSource, omlSnapshotSink, openModuleSerializer, omlSessionState, processWrapper, logger)
        {
            projection = new AppListProjection();
        }

        [McpServerTool(Name = "listApps",
            ReadOnly = true)]
        [Description("List the BridaNia modules currently loaded in Service Studio (open module + references).")]
        public AppListResponse Execute([McpHeader("SessionToken"), Description("The session token returned by createSessionToken at the start of this agent session.")] string sessionToken)
        {
            // The read lock comes from the single module returned by GetOpenModule, while the
            // projection reads all open modules and their references inside that read operation.
            var modelLock = CommonUtils.ResolveReadLock(modelSource.GetOpenModule());
            return modelLock.DoReadOperation(() => projection.Project(modelSource));
        }
    }

    /// <summary>
    /// Wire envelope for the <c>listApps</c> MCP tool.
    /// </summary>
    public sealed class AppListResponse
    {
        /// <summary>
        /// Starts as an empty list, so a response with nothing loaded still carries an apps array.
        /// </summary>
        [JsonPropertyName("apps")]
        public List<AppEntry> Apps { get; init; } = new();

        public sealed class AppEntry
        {
            [JsonPropertyName("key")]
            public string? Key { get; init; }

            [JsonPropertyName("name")]
            public string? Name { get; init; }

            /// <summary>
            /// Required, so an entry cannot be built without a kind.
            /// </summary>
            [JsonPropertyName("kind")]
            public required string Kind { get; init; }

            [JsonPropertyName("version")]
            public string? Version { get; init; }

            [JsonPropertyName("description")]
            public string? Description { get; init; }

            [JsonPropertyName("isOpen")]
            public bool IsOpen { get; init; }

            [JsonPropertyName("isReference")]
            public bool IsReference { get; init; }

            /// <summary>
            /// Required like Kind; the projection fills it from ModuleTypeResolver.
            /// </summary>
            [JsonPropertyName("moduleType")]
            public required string ModuleType { get; init; }
        }
    }
}
