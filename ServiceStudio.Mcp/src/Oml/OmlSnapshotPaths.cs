using System;

namespace ServiceStudio.Mcp.Oml
{
    /// <summary>
    /// Paths allocated for one OML snapshot round. <see cref="InputPath"/> is always present;
    /// <see cref="OutputPath"/> is only allocated when the caller actually needs one (i.e. when an
    /// edit will follow).
    /// </summary>
    /// <param name="runId">Shared by the input and output paths.</param>
    /// <param name="inputPath">Absolute path of the cached live-model snapshot.</param>
    /// <param name="outputPath">Absolute path for the edited output; <c>null</c> when no edit will
    /// follow.</param>
    public class OmlSnapshotPaths
    {
        public OmlSnapshotPaths(string runId, string inputPath, string? outputPath)
        {
            // A null run id or input path throws here; only the output path may be null.
            RunId = runId ?? throw new ArgumentNullException(nameof(runId));
            InputPath = inputPath ?? throw new ArgumentNullException(nameof(inputPath));
            OutputPath = outputPath;
        }

        public string RunId { get; }
        public string InputPath { get; }

        /// <summary>Nullable because it is only allocated when <c>needsOutPath=true</c>; the read-only
        /// path leaves it <c>null</c>.</summary>
        public string? OutputPath { get; }

        /// <summary>
        /// Returns <see cref="OutputPath"/> for the branch where it is required, throwing when it was
        /// not allocated.
        /// </summary>
        public string RequireOutputPath()
        {
            // Throws instead of returning null, so the edit branch fails at once when it was given
            // read-only paths.
            return OutputPath ?? throw new InvalidOperationException(
                "OmlSnapshotPaths was allocated without an output path.");
        }
    }
}
